/*
 * Reads and writes the text stored at one key address of a VectorOne device over a serial port,
 * and shows read text in a shared RichTextBox with its operator tokens coloured. Each operation is
 * a request and response pair: ReadRequest then ReadResponse, or WriteRequest then WriteResponse.
 * The response methods return null until exactly the expected byte count is waiting. Requests pick
 * the device address from Addresses by the selected configuration's Number and are framed by
 * CRC16. Text travels as Latin two-letter codes on the wire and is shown with Cyrillic pairs, and
 * the read and write conversions are inverses of each other.
 */
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Documents;
using System.Windows.Media;
using CommonServiceLocator;
using Configurator.Services;
using Prism.Mvvm;
using Xceed.Wpf.Toolkit;

namespace Configurator.Models
{
    public class VectorOneKey : BindableBase
    {
        /// <summary>
        /// Each entry pairs a configuration number string at index 0 with a long device address at
        /// index 1. Exactly one entry must match the selected configuration's Number.
        /// </summary>
        protected List<object[]> _addresses;
        public List<object[]> Addresses { get => _addresses; set => _addresses = value; }
        /// <summary>
        /// Placed between the "01" prefix and "=" in every written payload.
        /// </summary>
        public string AbstractAddress;
        protected string _data;

        /// <summary>
        /// Shown text of the key; ReadResponse assigns it again from the RichTextBox's Text after
        /// each colouring pass.
        /// </summary>
        public string Data { get => _data; set => SetProperty(ref _data, value); }
        /// <summary>
        /// Tokens found in the last read, each with its text, position and kind; the list is
        /// cleared and rebuilt on each read that passes the checksum and header-length checks.
        /// </summary>
        protected List<Operator> _operators;
        public List<Operator> Operators { get => _operators; set => SetProperty(ref _operators, value); }
        public VectorOneKey() { Operators = new List<Operator>(); }

        public bool ReadRequest(SerialPort port)
        {
            // Throws here, outside the try block, if no entry or more than one entry matches. The
            // long address is split into two characters, high byte then low byte: address 0x0123
            // gives characters 0x01 and 0x23.
            var readAddress = (long)Addresses.SingleOrDefault(x => ((string)x[0]).Equals(((VectorOneConfiguration)ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration).Number))[1];
            // Opcode character 1 marks a read, and CRC_make produces the frame that is sent.
            var request = "GT" + "\u0001" + ((char)(readAddress >> 8)) + ((char)(readAddress & 0xFF));
            request = CRC16.CRC_make(request);
            // Only these three exception types are turned into a false result; any other exception
            // propagates to the caller.
            try
            {
                port.Write(request);
            }
            catch (System.InvalidOperationException)
            {
                System.Console.WriteLine("InvalidOperationException in VectorOneKey ReadRequest");
                return false;
            }
            catch (System.ArgumentNullException)
            {
                System.Console.WriteLine("ArgumentNullException in VectorOneKey ReadRequest");
                return false;
            }
            catch (System.TimeoutException)
            {
                System.Console.WriteLine("TimeoutException in VectorOneKey ReadRequest");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns every overlapping window of the given length with its start index: length 2 over
        /// "a&amp;bc" yields ("a&amp;",0), ("&amp;b",1), ("bc",2). A string shorter than length
        /// yields an empty list.
        /// </summary>
        private List<object[]> GetSubstrings(int length, string str)
        {
            var substrings = new List<object[]>();
            for (var i = 0; i < str.Length; i++) if (i + length <= str.Length) substrings.Add(new object[] { str.Substring(i, length), i });
            return substrings;
        }
        /// <summary>
        /// Steps pos insertion positions forward from the first one in the document; this maps the
        /// character offsets stored in each Operator onto document positions.
        /// </summary>
        public TextPointer GetTextPoint(int pos, RichTextBox rich)
        {
            TextPointer ptr = rich.Document.ContentStart.GetNextInsertionPosition(LogicalDirection.Forward);
            for (int i = 0; i != pos; i++) ptr = ptr.GetNextInsertionPosition(LogicalDirection.Forward);
            return ptr;
        }
        public string ReadResponse(SerialPort port)
        {
            try
            {
                // Acts only when exactly 122 bytes are waiting; with any other count it returns
                // null, and the caller can poll again.
                if (port.BytesToRead == 122)
                {
                    var buf = port.ReadExisting();
                    if (true == CRC16.CRC_check(buf))
                    {
                        // Drops the two trailing checksum characters, then turns NUL padding into
                        // spaces and trims it, so an empty key reduces to its header.
                        buf = buf.Remove(buf.Length - 2, 2);
                        buf = buf.Replace('\0', ' ');
                        buf = buf.TrimEnd(' ');
                        // The first five characters are a header and are not shown. buf is still
                        // returned when it is shorter than that, with Data and Operators left
                        // unchanged.
                        if (buf.Length >= 5)
                        {
                            Operators.Clear();
                            // Wire codes are mapped to the Cyrillic pairs shown to the user;
                            // WriteRequest maps them back.
                            Data = buf.Substring(5).Replace("Fi", "Пж").Replace("Er", "Ош").Replace("Tr", "Тр").Replace("La", "Ла")
                                .Replace("Lb", "Лб").Replace("Ac", "Ак").Replace("Vk", "Вк").Replace("Vi","Вы");
                            Data = Data.Replace('ÿ', ' ');
                            Data = Data.TrimEnd();
                            // The RichTextBox is one shared instance from the service locator, so
                            // its whole content is replaced here.
                            var rich = ServiceLocator.Current.GetInstance<RichTextBox>();
                            rich.SelectAll();
                            rich.Selection.Text = Data;
                            rich.Selection.ApplyPropertyValue(TextElement.FontSizeProperty, 24.0);
                            rich.Selection.ApplyPropertyValue(TextElement.ForegroundProperty, Brushes.White);
                            rich.Selection.ApplyPropertyValue(TextElement.FontFamilyProperty, new FontFamily("Consolas"));
                            // Data now takes the control's Text with the base font and colour
                            // applied, and the colouring passes below start from it.
                            Data = rich.Text;
                            rich.SelectAll();
                            // Tokens are searched in the plain selection text, so the positions
                            // stored in each Operator are plain-character offsets.
                            var text = rich.Selection.Text;

                            var substringsLength1 = GetSubstrings(1, text);
                            var substringsLength2 = GetSubstrings(2, text);
                            // Because windows overlap, a run of five digits such as "12345" yields
                            // two DateTime tokens, at offsets 0 and 1.
                            var substringsLength4 = GetSubstrings(4, text);
                            // Parsing strings with length 2
                            substringsLength2.Where(x => x[0].Equals("Пж") || x[0].Equals("Вы") || x[0].Equals("Ош") || x[0].Equals("Тр") || x[0].Equals("Ла") || x[0].Equals("Лб") || x[0].Equals("Ак") || x[0].Equals("Вк")).ToList().ForEach(y => { Operators.Add(new Operator((string)y[0], (int)y[1], Operator.Type.Number)); });
                            // Parsing strings with length 1
                            substringsLength1.Where(x => x[0].Equals("&") || x[0].Equals("^")).ToList().ForEach(y => { Operators.Add(new Operator((string)y[0], (int)y[1], Operator.Type.Period)); });
                            // Parsing strings with length 4
                            substringsLength4.Where(x => Regex.IsMatch((string)x[0], @"\d\d\d\d")).ToList().ForEach(y => { Operators.Add(new Operator((string)y[0], (int)y[1], Operator.Type.DateTime)); });
                            substringsLength4.Where(x => x[0].Equals("****")).ToList().ForEach(y => { Operators.Add(new Operator((string)y[0], (int)y[1], Operator.Type.NoDate)); });


                            // Each pass loads Data into the control, colours one token's range and
                            // stores the result back in Data, so colours build up token by token:
                            // two-letter codes in blue, & and ^ in lime, and digit groups and ****
                            // in white.
                            Operators.Where(x => x.GetType() == Operator.Type.Number).ToList().ForEach(y =>
                            {
                                rich = ServiceLocator.Current.GetInstance<RichTextBox>();
                                rich.Text = Data;
                                var startPoint = GetTextPoint(y.GetPosition(), rich);
                                var endPoint = GetTextPoint(y.GetPosition() + y.GetLength(), rich);
                                rich.Selection.Select(startPoint, endPoint);
                                rich.Selection.ApplyPropertyValue(TextElement.ForegroundProperty, Brushes.DodgerBlue);
                                Data = rich.Text;
                            });
                            Operators.Where(x => x.GetType() == Operator.Type.Period).ToList().ForEach(y =>
                            {
                                rich = ServiceLocator.Current.GetInstance<RichTextBox>();
                                rich.Text = Data;
                                var startPoint = GetTextPoint(y.GetPosition(), rich);
                                var endPoint = GetTextPoint(y.GetPosition() + y.GetLength(), rich);
                                rich.Selection.Select(startPoint, endPoint);
                                rich.Selection.ApplyPropertyValue(TextElement.ForegroundProperty, Brushes.Lime);
                                Data = rich.Text;
                            });
                            Operators.Where(x => x.GetType() == Operator.Type.DateTime || x.GetType() == Operator.Type.NoDate).ToList().ForEach(y =>
                            {
                                rich = ServiceLocator.Current.GetInstance<RichTextBox>();
                                rich.Text = Data;
                                var startPoint = GetTextPoint(y.GetPosition(), rich);
                                var endPoint = GetTextPoint(y.GetPosition() + y.GetLength(), rich);
                                rich.Selection.Select(startPoint, endPoint);
                                rich.Selection.ApplyPropertyValue(TextElement.ForegroundProperty, Brushes.White);
                                Data = rich.Text;
                            });
                        }
                        // Returns the frame without its checksum and trimmed, header included and
                        // still in wire codes; a failed checksum gives null.
                        return buf;
                    }
                    else return null;
                }
            }
            catch (System.InvalidOperationException)
            {
                return null;
            }
            return null;
        }
        public bool WriteRequest(SerialPort port, string data)
        {
            // data is loaded into the shared RichTextBox and read back as plain selection text,
            // which drops formatting; the trailing NewLine the selection ends with is removed.
            var rich = ServiceLocator.Current.GetInstance<RichTextBox>();

            rich.Text = data;
            rich.SelectAll();
            var text = rich.Selection.Text;
            if (text.Length >= 2) if (true == text.Substring(text.Length - 2, 2).Equals(System.Environment.NewLine)) text = text.Remove(text.Length - 2, 2);
            if (true == string.IsNullOrEmpty(text)) text = string.Empty;
            // The payload is "01" + AbstractAddress + "=" + text, padded with NUL up to 120
            // characters, the same width ReadResponse is left with after removing the two checksum
            // characters; longer text is not cut.
            text = text.Insert(0, "01" + AbstractAddress + "=");
            while (text.Length < 120) text += '\0';
            // The conversion runs after padding, and each replacement swaps two characters for
            // two, so the padded length stays the same.
            text = text.Replace("Пж", "Fi");
            text = text.Replace("Ош", "Er");
            text = text.Replace("Тр", "Tr");
            text = text.Replace("Ла", "La");
            text = text.Replace("Лб", "Lb");
            text = text.Replace("Ак", "Ac");
            text = text.Replace("Вк", "Vk");
            text = text.Replace("Вы", "Vi");
            var writeAddress = (long)Addresses.SingleOrDefault(x => ((string)x[0]).Equals(((VectorOneConfiguration)ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration).Number))[1];
            // Opcode character 2 marks a write; the address is split into high and low byte as in
            // ReadRequest.
            var request = "GT" + "\u0002" + ((char)(writeAddress >> 8)) + ((char)(writeAddress & 0xFF)) + text;
            request = CRC16.CRC_make(request);
            try
            {
                port.Write(request);
            }
            catch (System.InvalidOperationException)
            {
                System.Console.WriteLine("InvalidOperationException in VectorOneKey WriteRequest");
                return false;
            }
            catch (System.ArgumentNullException)
            {
                System.Console.WriteLine("ArgumentNullException in VectorOneKey WriteRequest");
                return false;
            }
            catch (System.TimeoutException)
            {
                System.Console.WriteLine("TimeoutException in VectorOneKey WriteRequest");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Expects an acknowledgement of exactly three bytes and returns it if its checksum holds.
        /// If the checksum fails, or any other byte count is waiting, it returns null.
        /// </summary>
        public string WriteResponse(SerialPort port)
        {
            try
            {
                if (port.BytesToRead == 3)
                {
                    var buf = port.ReadExisting();
                    if (true == CRC16.CRC_check(buf)) return buf;
                    else return null;
                }
            }
            catch (System.InvalidOperationException)
            {
                System.Console.WriteLine("InvalidOperationException in VectorOneKey WriteResponse");
                return null;
            }
            return null;
        }

    }
}
