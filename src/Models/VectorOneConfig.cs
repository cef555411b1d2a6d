/*
 * Exchanges the configuration block at Address with the device over a serial port. Each Request
 * method sends a frame sealed by CRC16.CRC_make, and the matching Response method checks what
 * arrived. A response method gives null for a wrong byte count, a failed checksum or a port that
 * throws InvalidOperationException. Call a response method only once the whole reply is buffered,
 * and only once per reply, because ReadExisting empties the port's buffer.
 */
using System;
using System.IO.Ports;
using Prism.Mvvm;

namespace Configurator.Models
{
    /// <summary>
    /// The device's 120-character configuration block. Data is the configuration number: the code
    /// of the character at index 20 of the block.
    /// </summary>
    public class VectorOneConfig : BindableBase
    {
        protected long _address;
        public long Address { get => _address; set => _address = value; }

        protected string _data;
        public string Data { get => _data; set => SetProperty(ref _data, value); }

        public bool ReadRequest(SerialPort port)
        {
            // The read frame is G, T, command 1, Address high byte then low byte, then two CRC
            // characters; for example, Address 0x0102 gives the header GT, \x01, \x01, \x02.
            return Send(port, CRC16.CRC_make("GT" + "\x01" + (char)(Address >> 8) + (char)(Address & 0xff)));
        }

        public string ReadResponse(SerialPort port)
        {
            try
            {
                // 120 data characters and the checksum.
                if (port.BytesToRead != 122) return null;
                // An early return above leaves the bytes buffered, so the caller can poll again
                // until all 122 have arrived.
                var response = port.ReadExisting();
                if (!CRC16.CRC_check(response)) return null;
                Data = ((int)response[20]).ToString();
                return response.Remove(response.Length - 2, 2);
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>
        /// data is the whole block, already one character per byte.
        /// </summary>
        public bool WriteRequest(SerialPort port, string data)
        {
            return Send(port, CRC16.CRC_make("GT" + "\x02" + (char)(Address >> 8) + (char)(Address & 0xff) + data));
        }

        public string WriteResponse(SerialPort port)
        {
            try
            {
                // One reply character plus its two CRC characters.
                if (port.BytesToRead != 3) return null;
                var response = port.ReadExisting();
                return CRC16.CRC_check(response) ? response : null;
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        private bool Send(SerialPort port, string request)
        {
            try
            {
                port.Write(request);
                return true;
            }
            catch (InvalidOperationException)
            {
                Console.WriteLine("InvalidOperationException in VectorOneConfig");
                return false;
            }
            catch (TimeoutException)
            {
                Console.WriteLine("TimeoutException in VectorOneConfig");
                return false;
            }
        }
    }
}
