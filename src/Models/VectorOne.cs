/*
 * Runs a read or write pass between the selected configuration and a device over one serial port,
 * one item per exchange. Read and Write close and reconfigure the port, flatten the configuration
 * into a work list, set the shared progress bar value to 1, open the port, send 0x03 start frames
 * and start a DispatcherTimer. Each ReadTick or WriteTick sends the request for the item at
 * progress value minus one, then polls for its response and moves the value on when one arrives.
 * An unanswered item ends the attempt and restarts the whole pass, up to six attempts in all. When
 * the last item is answered, two 0x04 frames are sent and the port is closed.
 */
using CommonServiceLocator;
using Configurator.Services;
using Configurator.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;

namespace Configurator.Models
{
    public class VectorOne : Device, IDevice
    {
        public VectorOne()
        {
            // Reading polls every 200 ms and writing every 100 ms. With the timeout of 7 ticks set
            // on each send, an unanswered item gives up after about 1.4 s when reading and 0.7 s
            // when writing.
            ReadTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 0, 200) };
            WriteTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 0, 100) };
            ReadTimer.Tick += ReadTick;
            WriteTimer.Tick += WriteTick;
            SerialPort = new SerialPort();
        }

        /// <summary>
        /// On the first tick for an item it sends that item's write request, and on later ticks it
        /// counts down the timeout. On every tick it then polls the item's write response. The
        /// current item is list[Value - 1], read from the progress bar view model each time, so
        /// Value must stay between 1 and list.Count while the timer runs.
        /// </summary>
        private void WriteTick(object sender, EventArgs e)
        {
            if (!sent)
            {
                //if no response, connection failure 7*10=700ms
                timeout = 7;
                // A config item gets a fixed payload that carries one byte taken from the selected
                // configuration's Number. The second character of Number is parsed as a decimal
                // digit and that value is sent as the byte, so Number "05" gives the byte 5.
                // int.Parse throws if that character isn't a digit.
                if (list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1] is VectorOneConfig)
                {
                    ((VectorOneConfig)list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1]).WriteRequest(SerialPort, "4\x12\0\0Ò\x04â\x9C\x14\0þ\0ÿ\0ÿÿÿÿÿÿ" + ((char)int.Parse(((VectorOneConfiguration)ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration).Number[1].ToString())).ToString() + "\0ÿÿ\x01\0ÿÿ\0\0ÿÿ\x01\0ÿÿÿÿÿÿÀ\0ÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿ");
                }
                if (list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1] is VectorOneLine)
                {
                    // The four display lines are gathered so they can be padded to fixed widths
                    // and sent as one string.
                    string[] lines = { ((VectorOneLine)list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1]).Line0, ((VectorOneLine)list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1]).Line1, ((VectorOneLine)list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1]).Line2, ((VectorOneLine)list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1]).Line3 };
                    for (int i = 0; i < 4; i++)
                    {
                        if (i != 3)
                            while (lines[i].Length < 20)
                                lines[i] += " ";
                        else
                            while (lines[i].Length < 19)
                                lines[i] += " ";
                    }
                    ((VectorOneLine)list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1]).WriteRequest(SerialPort, lines[0] + lines[1] + lines[2] + lines[3]);
                }
                // Detector and key items send their own Data unchanged.
                if (list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1] is VectorOneDetector)
                    ((VectorOneDetector)list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1]).WriteRequest(SerialPort, ((VectorOneDetector)list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1]).Data);
                if (list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1] is VectorOneKey)
                    ((VectorOneKey)list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1]).WriteRequest(SerialPort, ((VectorOneKey)list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1]).Data);
                // Marks the request as issued, so later ticks count down instead of sending it
                // again.
                sent = true;
            }
            else
            {
                // Counting starts on the tick after the send, so seven more ticks without an
                // answer end the attempt.
                timeout--;
                if (timeout == 0)//failed to connect
                {
                    WriteTimer.Stop();
                    // count holds the failed attempts of this pass and is reset only by a call
                    // made with auto false. Six timeouts in a row end the pass, and the first five
                    // are each followed by a restart.
                    count++;
                    if (count < 6)
                    {
                        // auto = true keeps count across the restart. Write takes its items from
                        // ConfigurationService, so the null argument isn't read. It rebuilds the
                        // list and sets Value back to 1, so the whole pass is sent again from the
                        // first item.
                        auto = true;
                        Write(null, SerialPort.PortName);
                    }
                    else
                    {
                        // On the sixth timeout the pass is abandoned: the progress bar is hidden,
                        // the port is closed and the device error is reported.
                        ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Operation = string.Empty;
                        ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Visibility = Visibility.Collapsed;
                        auto = false;
                        SerialPort.Close();
                        ServiceLocator.Current.GetInstance<OutputService>().AddLine("Помилка: Прилад не функціонує належним чином");
                    }
                }
            }
            // The response is polled on every tick, including the send tick, so an answer can be
            // taken in the same tick its request goes out. An item of none of these four types
            // leaves s empty rather than null, so it is skipped as if answered.
            string s = String.Empty;
            if (list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1] is VectorOneConfig)
                s = ((VectorOneConfig)list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1]).WriteResponse(SerialPort);
            if (list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1] is VectorOneLine)
                s = ((VectorOneLine)list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1]).WriteResponse(SerialPort);
            if (list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1] is VectorOneDetector)
                s = ((VectorOneDetector)list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1]).WriteResponse(SerialPort);
            if (list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1] is VectorOneKey)
                s = ((VectorOneKey)list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1]).WriteResponse(SerialPort);
            // A non-null response clears sent, so the next tick sends the next item's request.
            if (s != null)
            {
                sent = false;
                ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value++;
            }
            // Value reaches list.Count + 1 only after the last item is answered. For example, with
            // 3 items the pass ends when Value goes from 3 to 4.
            if (ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value == list.Count() + 1)//finished
            {
                auto = false;
                ServiceLocator.Current.GetInstance<OutputService>().AddLine("Запис завершено. Записано " + list.Count() + " записів");
                ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Operation = string.Empty;
                ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Visibility = Visibility.Collapsed;
                WriteTimer.Stop();
                // Two 0x04 frames follow the last item, the same pair that StopRead and StopWrite
                // send, before the port closes.
                WriteChar(SerialPort, (char)0x04);
                WriteChar(SerialPort, (char)0x04);
                SerialPort.Close();
            }
        }

        /// <summary>
        /// Runs the same send, countdown and poll cycle as WriteTick, but for a read pass using
        /// ReadRequest and ReadResponse. A config answer also updates the selected configuration's
        /// Number.
        /// </summary>
        private void ReadTick(object sender, EventArgs e)
        {
            if (!sent)
            {
                timeout = 7;
                if (list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1] is VectorOneConfig)
                    ((VectorOneConfig)list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1]).ReadRequest(SerialPort);
                if (list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1] is VectorOneLine)
                    ((VectorOneLine)list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1]).ReadRequest(SerialPort);
                if (list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1] is VectorOneDetector)
                    ((VectorOneDetector)list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1]).ReadRequest(SerialPort);
                if (list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1] is VectorOneKey)
                    ((VectorOneKey)list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1]).ReadRequest(SerialPort);
                sent = true;
            }
            else
            {
                timeout--;
                if (timeout == 0)
                {
                    ReadTimer.Stop();
                    // The retry rules match WriteTick. Read, called with auto true, keeps count,
                    // rebuilds the list and starts again at item 1.
                    count++;
                    if (count < 6)
                    {
                        auto = true;
                        Read(SerialPort.PortName);
                    }
                    else
                    {
                        auto = false;
                        SerialPort.Close();
                        ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Visibility = Visibility.Collapsed;
                        ServiceLocator.Current.GetInstance<OutputService>().AddLine("Помилка: Прилад не функціонує належним чином");
                        ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Operation = string.Empty;
                    }
                }
            }
            // As in WriteTick, an item that matches none of the types leaves s empty and is
            // skipped.
            string s = String.Empty;
            if (list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1] is VectorOneConfig)
            {
                s = ((VectorOneConfig)list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1]).ReadResponse(SerialPort);
                // Number becomes "0" followed by the config's Data, so its second character is the
                // first character of Data. WriteTick parses that character when it writes a
                // config.
                if (s != null)
                {
                    ((VectorOneConfiguration)ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration).Number =
                    "0" + ((VectorOneConfig)list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1]).Data;
                }
            }
            if (list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1] is VectorOneLine)
                s = ((VectorOneLine)list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1]).ReadResponse(SerialPort);
            if (list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1] is VectorOneDetector)
                s = ((VectorOneDetector)list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1]).ReadResponse(SerialPort);
            if (list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1] is VectorOneKey)
                s = ((VectorOneKey)list[ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value - 1]).ReadResponse(SerialPort);
            if (s != null)
            {
                sent = false;
                ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value++;
            }
            // Finishing mirrors WriteTick: reading stops before the closing 0x04 pair is sent and
            // the port is closed.
            if (ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value == list.Count + 1)//finished
            {
                auto = false;
                ReadTimer.Stop();
                WriteChar(SerialPort, (char)0x04);
                WriteChar(SerialPort, (char)0x04);
                SerialPort.Close();
                ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Operation = string.Empty;
                ServiceLocator.Current.GetInstance<OutputService>().AddLine("Зчитування завершено. Зчитано " + list.Count() + " записів");
                ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Handlers are attached only in the constructor, so a timer assigned through these setters
        /// has no tick handler.
        /// </summary>
        private DispatcherTimer _readTimer { get; set; }
        public DispatcherTimer ReadTimer { get { return _readTimer; } set { _readTimer = value; } }

        private DispatcherTimer _writeTimer { get; set; }
        public DispatcherTimer WriteTimer { get { return _writeTimer; } set { _writeTimer = value; } }

        /// <summary>
        /// One SerialPort instance is reused for every pass. Read and Write only close it and
        /// change its settings.
        /// </summary>
        private SerialPort _serialPort { get; set; }
        public SerialPort SerialPort { get { return _serialPort; } set { _serialPort = value; } }

        /// <summary>
        /// Sends a "GT" frame carrying one control character. Only IOException is handled, by
        /// hiding the progress bar, reporting the device error and returning false.
        /// </summary>
        public bool WriteChar(SerialPort port, char symbol)
        {
            var data = CRC16.CRC_make("GT" + symbol);
            try
            {
                port.Write(data);
            }
            catch (IOException)
            {
                // When false is returned, Read and Write close the port themselves. The tick paths
                // ignore the result.
                ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Visibility = Visibility.Collapsed;
                ServiceLocator.Current.GetInstance<OutputService>().AddLine("Помилка: Прилад не функціонує належним чином");
                ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Operation = string.Empty;
                return false;
            }
            return true;
        }

        public IConfiguration Read(string serialPort)
        {
            // A user-started call starts a fresh count of failed attempts. Tick-started retries
            // come in with auto true and keep the count.
            if (auto == false)
                count = 0;
            // The work list holds this configuration's own line objects, so answers parsed by
            // VectorOneLine.ReadResponse land directly on them.
            VectorOneConfiguration configuration = (VectorOneConfiguration)ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration;
            // sent = false makes the first tick send the request for item 1.
            sent = false;
            timeout = 7;
            try
            {
                // PortName can't be changed on an open port, so any earlier session is closed
                // first. Errors from closing are ignored.
                if (SerialPort.IsOpen == true)
                {
                    try
                    {
                        SerialPort.Close();
                    }
                    catch (IOException)
                    {
                    }
                }
            }
            catch (SystemException)
            {
            }
            SerialPort.PortName = serialPort;
            // Code page 28591 (ISO-8859-1) maps characters 0 to 255 one to one onto single bytes,
            // so frame strings built from chars go out as exactly those bytes.
            SerialPort.Encoding = Encoding.GetEncoding(28591);
            SerialPort.BaudRate = 9600;
            SerialPort.ReadTimeout = 10000;
            SerialPort.WriteTimeout = 10000;
            // The same list object is reused, and Clear empties it for the new pass.
            if (list == null)
                list = new List<object>();
            else
                list.Clear();
            // Work list order is all config items first, then for each checked address its line
            // followed by its detectors and its key, if any. The ticks walk the list in this order;
            // configs come first because a key's address depends on the configuration number.
            foreach (var config in configuration.Configs)
            {
                list.Add(config);
            }
            // Only checked addresses are included. Each adds its line, then its detectors when the
            // collection is not null, then its key when set.
            foreach (VectorOneAbstractAddress address in configuration.Addresses.Where(x => x.IsChecked))
            {
                list.Add(address.Line);
                if (address.Line.Detectors != null)
                    list.AddRange(address.Line.Detectors);
                if (address.Key != null)
                    list.Add(address.Key);
            }
            // An empty list opens no port and starts no timer.
            if (list.Count > 0)
            {
                // Value is the 1-based position of the current item, so the ticks index list[Value
                // - 1]. Maximum equals the item count.
                ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value = 1;
                ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Operation = "Зчитування";
                ServiceLocator.Current.GetInstance<ProgressBarViewModel>().SerialPort = SerialPort.PortName;
                ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Visibility = Visibility.Visible;
                ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Maximum = list.Count();

                try
                {
                    // If Open fails, for example because the port is missing or in use, control
                    // goes to the catch below and the timer is not started.
                    SerialPort.Open();
                    // Four "GT\x03" frames go out directly, then four more through WriteChar
                    // below. An IOException on these direct writes reaches the outer catch, not
                    // the early return.
                    string data = CRC16.CRC_make("GT\x03");
                    SerialPort.Write(data);
                    SerialPort.Write(data);
                    SerialPort.Write(data);
                    SerialPort.Write(data);
                    // A failed start frame ends the pass as the last failed try does.
                    if (!(WriteChar(SerialPort, (char)0x03) && WriteChar(SerialPort, (char)0x03)
                        && WriteChar(SerialPort, (char)0x03) && WriteChar(SerialPort, (char)0x03)))
                    {
                        auto = false;
                        SerialPort.Close();
                        return null;
                    }
                    // The timer starts only after every start frame has been sent without error.
                    ReadTimer.Start();
                    // The start message appears once per user-started pass and not on retries.
                    if (auto == false)
                        ServiceLocator.Current.GetInstance<OutputService>().AddLine("Розпочато зчитування " + list.Count.ToString() + " записів"); ;
                }
                catch (Exception)
                {
                    ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Visibility = Visibility.Collapsed;
                    ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Operation = string.Empty;
                    ServiceLocator.Current.GetInstance<OutputService>().AddLine("Помилка: Немає доступу до порту");
                }
            }
            else
            {
                ServiceLocator.Current.GetInstance<OutputService>().AddLine("Помилка: Не обрано жодного запису для зчитування");
                ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Visibility = Visibility.Collapsed;
                ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Operation = string.Empty;
            }
            // Read returns null on every path. Results come later, through the ticks and
            // OutputService.
            return null;
        }

        /// <summary>
        /// Mirrors Read for the write direction. The configuration argument isn't read: items come
        /// from ConfigurationService. The port is closed without an IsOpen check, ignoring
        /// IOException and UnauthorizedAccessException, and only the four WriteChar 0x03 frames are
        /// sent before WriteTimer starts. timeout is not set here; WriteTick sets it when it sends.
        /// </summary>
        public bool Write(IConfiguration configuration, string serialPort)
        {
            if (auto == false)
                count = 0;
            sent = false;
            try
            {
                SerialPort.Close();
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            SerialPort.PortName = serialPort;
            SerialPort.Encoding = Encoding.GetEncoding(28591);
            SerialPort.BaudRate = 9600;
            SerialPort.ReadTimeout = 10000;
            SerialPort.WriteTimeout = 10000;

            if (list == null)
                list = new List<object>();
            else
                list.Clear();
            foreach (VectorOneConfig config in ((VectorOneConfiguration)ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration).Configs)
            {
                list.Add(config);
            }
            foreach (VectorOneAbstractAddress address in ((VectorOneConfiguration)ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration).Addresses.Where(x => x.IsChecked))
            {
                list.Add(address.Line);
                if (address.Line.Detectors != null)
                    list.AddRange(address.Line.Detectors);
                if (address.Key != null)
                    list.Add(address.Key);
            }
            if (list.Count > 0)
            {
                ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Value = 1;
                ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Operation = "Запис";
                ServiceLocator.Current.GetInstance<ProgressBarViewModel>().SerialPort = SerialPort.PortName;
                ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Visibility = Visibility.Visible;
                ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Maximum = list.Count();

                try
                {
                    SerialPort.Open();
                    // A failed start frame ends the pass as the last failed try does.
                    if (!(WriteChar(SerialPort, (char)0x03) && WriteChar(SerialPort, (char)0x03)
                        && WriteChar(SerialPort, (char)0x03) && WriteChar(SerialPort, (char)0x03)))
                    {
                        auto = false;
                        SerialPort.Close();
                        return false;
                    }
                    WriteTimer.Start();
                    if (auto == false)
                        ServiceLocator.Current.GetInstance<OutputService>().AddLine("Розпочато запис " + list.Count.ToString() + " записів");
                }
                catch (Exception)
                {
                    ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Visibility = Visibility.Collapsed;
                    ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Operation = string.Empty;
                    ServiceLocator.Current.GetInstance<OutputService>().AddLine("Помилка: Немає доступу до порту");
                }
            }
            else
            {
                ServiceLocator.Current.GetInstance<OutputService>().AddLine("Помилка: Не обрано жодного запису");
                ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Visibility = Visibility.Collapsed;
                ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Operation = string.Empty;
            }
            // Returns false on every path, as Read returns null. The outcome is reported through
            // OutputService.
            return false;
        }

        /// <summary>
        /// Ends a read pass at once. It clears auto so the next Read resets count, stops the timer,
        /// sends the closing 0x04 pair and closes the port. The progress value stays where it
        /// stopped, and the next Read sets it back to 1.
        /// </summary>
        public bool StopRead()
        {
            auto = false;
            ReadTimer.Stop();
            WriteChar(SerialPort, (char)0x04);
            WriteChar(SerialPort, (char)0x04);
            SerialPort.Close();
            ServiceLocator.Current.GetInstance<OutputService>().AddLine("Зчитування перервано");
            ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Visibility = Visibility.Collapsed;
            ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Operation = string.Empty;
            return true;
        }

        /// <summary>
        /// Ends a write pass the same way StopRead ends a read pass.
        /// </summary>
        public bool StopWrite()
        {
            auto = false;
            WriteTimer.Stop();
            WriteChar(SerialPort, (char)0x04);
            WriteChar(SerialPort, (char)0x04);
            SerialPort.Close();
            ServiceLocator.Current.GetInstance<OutputService>().AddLine("Запис перервано");
            ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Visibility = Visibility.Collapsed;
            ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Operation = string.Empty;
            return true;
        }

        /// <summary>
        /// Work list shared by Read, Write and the ticks, holding the configuration's items in pass
        /// order.
        /// </summary>
        private List<object> list;

        /// <summary>
        /// True while the current item's request is out and its response has not yet been taken.
        /// </summary>
        protected bool sent;

        /// <summary>
        /// Ticks left before the current item counts as unanswered. It is set to 7 on each send.
        /// </summary>
        protected int timeout;

        /// <summary>
        /// Failed attempts in the current pass. The sixth ends the pass.
        /// </summary>
        protected int count;

        /// <summary>
        /// True from a tick-started retry until the pass finishes, fails or is stopped. While set,
        /// Read and Write keep count and skip the start message.
        /// </summary>
        protected bool auto;
    }
}
