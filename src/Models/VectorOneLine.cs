/*
 * Holds one four-line text entry for a device address and moves it over the serial port.
 * ReadRequest and WriteRequest send a framed request that carries the address as two bytes. The
 * caller then polls ReadResponse or WriteResponse, which return null until a complete answer that
 * passes the check is buffered. Text is kept in four properties that raise change notification,
 * and is converted between Windows-1251 and single-byte wire characters.
 */
using Configurator.ViewModels;
using Prism.Mvvm;
using System;
using System.IO.Ports;
using System.Text;

namespace Configurator.Models
{
    public class VectorOneLine : BindableBase
    {
        public VectorOneLine()
        {
        }

        public bool ReadRequest(SerialPort port)
        {
            // The read request is "GT", command byte 0x01, then the high and low bytes of Address.
            // For example, address 0x0102 gives the bytes 01 02.
            string data = "GT" + '\x01' + (char)(Address >> 8) + (char)(Address & 0xff);
            data = CRC16.CRC_make(data);
            try
            {
                port.Write(data);
                return true;
            }
            catch (InvalidOperationException)
            {
                // Send errors are written to the console and reported as false. The VectorOne
                // ticks ignore the result, so the item then times out.
                Console.WriteLine("InvalidOperationException in VectorOneLine ReadRequest");
                return false;
            }
            catch (ArgumentNullException)
            {
                Console.WriteLine("ArgumentNullException in VectorOneLine ReadRequest");
                return false;
            }
            catch (TimeoutException)
            {
                Console.WriteLine("TimeoutException in VectorOneLine ReadRequest");
                return false;
            }
        }

        public string ReadResponse(SerialPort port)
        {
            try
            {
                // The answer is taken only when exactly 82 bytes are buffered; fewer means polling
                // again on the next tick. After the check the last three characters are removed,
                // leaving 79 that split into 20+20+20+19.
                if (port.BytesToRead != 82)
                    return null;
                if (port.BytesToRead == 82)
                {
                    string resp = port.ReadExisting();
                    if (CRC16.CRC_check(resp) == true)
                    {
                        resp = resp.Remove(resp.Length - 3, 3);
                        // Each Latin-1 character is turned back into its byte, and the bytes are
                        // decoded as Windows-1251 so Cyrillic text reads correctly.
                        resp = Encoding.GetEncoding(1251).GetString(Encoding.GetEncoding(28591).GetBytes(resp.ToCharArray()));
                        // Null padding becomes spaces so that TrimEnd drops it from each line.
                        resp = resp.Replace('\0', ' ');
                        Line0 = resp.Substring(0, 20).TrimEnd(' ');
                        Line1 = resp.Substring(20, 20).TrimEnd(' ');
                        Line2 = resp.Substring(40, 20).TrimEnd(' ');
                        Line3 = resp.Substring(60, 19).TrimEnd(' ');
                        return resp;
                    }
                }
            }
            catch (InvalidOperationException)
            {
                return null;
            }
            return null;
        }

        public bool WriteRequest(SerialPort port, string data)
        {
            // This reverses the read conversion. Text is encoded as Windows-1251 bytes and each
            // byte is carried as one Latin-1 character. Every branch then pads with nulls to at
            // least 80 characters, and longer text is not cut.
            data = Encoding.GetEncoding(28591).GetString(Encoding.GetEncoding(1251).GetBytes(data.ToCharArray()));
            if (!string.IsNullOrEmpty(data))
                while (data.Length < 80)
                    data += '\0';
            else
                data = string.Empty;
            while (data.Length < 80)
                data += '\0';
            // The write frame is "GT", 0x02, the two address bytes, then the 80 data characters.
            string series = "GT\x02" + (char)(Address >> 8) + (char)(Address & 0xff) + data;

            series = CRC16.CRC_make(series);
            try
            {
                port.Write(series);
                return true;
            }
            catch (InvalidOperationException)
            {
                Console.WriteLine("InvalidOperationException in VectorOneLine WriteRequest");
                return false;
            }
            catch (ArgumentNullException)
            {
                Console.WriteLine("ArgumentNullException in VectorOneLine WriteRequest");
                return false;
            }
            catch (TimeoutException)
            {
                Console.WriteLine("TimeoutException in VectorOneLine WriteRequest");
                return false;
            }
        }

        public string WriteResponse(SerialPort port)
        {
            try
            {
                // A write counts as acknowledged only when exactly 3 bytes are buffered and they
                // pass CRC16.CRC_check. Anything else yields null and is polled again.
                if (port.BytesToRead == 3)
                {
                    string resp = port.ReadExisting();
                    if (CRC16.CRC_check(resp) == true)
                        return resp;
                    else
                        return null;
                }
            }
            catch (InvalidOperationException)
            {
                return null;
            }
            return null;
        }

        public long Address {
            get {
                return _address;
            }
            set {
                _address = value;
            }
        }

        protected long _address;

        public string Line0 { get { return _line0; }set { SetProperty(ref _line0, value); } }

        protected string _line0 = string.Empty;

        public string Line1 { get { return _line1; }set { SetProperty(ref _line1, value); } }

        protected string _line1 = string.Empty;

        public string Line2 { get { return _line2; } set { SetProperty(ref _line2, value); } }

        protected string _line2 = string.Empty;

        public string Line3 { get { return _line3; } set { SetProperty(ref _line3, value); } }

        protected string _line3 = string.Empty;

        /// <summary>
        /// Detectors may be null, in which case VectorOne adds none of them to its work list.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<VectorOneDetector> Detectors { get { return _detectors; } set { SetProperty(ref _detectors, value); } }

        protected System.Collections.ObjectModel.ObservableCollection<VectorOneDetector> _detectors;
    }
}
