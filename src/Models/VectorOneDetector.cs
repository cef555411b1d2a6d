using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Prism.Mvvm;

namespace Configurator.Models
{
    /// <summary>
    /// Представление информации о детекторе ионизирующего излучение - векторном датчике
    /// </summary>
    public class VectorOneDetector: BindableBase
    {
        /// <summary>
        /// Наименование детектора
        /// </summary>
        protected string _name;

        /// <summary>
        /// Имя детектора для высвечивания на экране 
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        /// <summary>
        /// Адрес ячейки памяти векторного датчика содержащей название детектора
        /// </summary>
        protected Int64 _address;

        /// <summary>
        /// Адрес ячейки памяти векторного датчика содержащей название детектора
        /// </summary>
        public Int64 Address
        {
            get { return _address; }
            // Unlike Name and Data, setting Address raises no PropertyChanged.
            set { _address = value; }
        }

        /// <summary>
        /// Считанные с ячейки векторного детекторп данные
        /// </summary>
        protected string _data;

        /// <summary>
        /// Считанные в процессе работы приложения из ячейкии данные
        /// </summary>
        public string Data
        {
            get { return _data; }
            set { SetProperty(ref _data, value); }
        }

        /// <summary>
        /// Метод формирует запрос
        /// на считывание одного регистра с заданным адресом.
        /// </summary>
        /// <param name="port"> Указатель на последовательный порт, в который записывается запрос</param>
        /// <returns> Возвращает true, если запрос отправлен векторному детектору. В
        /// случае возникновения ошибки посылает сообщение в консоль и возвращает false</returns>
        public bool ReadRequest(System.IO.Ports.SerialPort port)
        {
            // Request layout: "GT", command 1 (read), then the address high byte and low byte. For
            // example, address 0x0123 gives chars 0x01 and 0x23.
            string request = "GT" + "\x01" + (char)(Address >> 8) + (char)(Address & 255);
            request = CRC16.CRC_make(request);

            try
            {
                port.Write(request);
                return true;
            }
            catch (InvalidOperationException)
            {
                System.Console.WriteLine("InvalidOperationException in VectorOneDetector ReadRequest");
                return false;
            }
            catch (ArgumentNullException)
            {
                System.Console.WriteLine("ArgumentNullException in VectorOneDetector ReadRequest");
                return false;
            }
            catch (TimeoutException)
            {
                System.Console.WriteLine("TimeoutException in VectorOneDetector ReadRequest");
                return false;
            }
        }

        /// <summary>
        /// Метод читает ответ от векторного датчика, если принят ответ получена строка,
        /// проверяет контрольную сумму принятых данных, декодирует в формат UNICODE и
        /// устанавливает свойство Data объекта класса для данного детектора. 
        /// </summary>
        /// <param name="port"> Указатель на последовательный порт, должен быть физически открыт
        /// и установлен в правильный режим работы.</param>
        /// <returns> Возвращает принятые данные. В случае возникновения ошибки
        /// возвращает null </returns>
        public string ReadResponse(System.IO.Ports.SerialPort port)
        {
            try
            {
                // The reply must be exactly 14 bytes, and its last two are the checksum. Any other
                // count reads nothing and returns null, leaving a partial reply buffered for a
                // later call.
                if (port.BytesToRead == 14)
                {
                    string response = port.ReadExisting();
                    if (CRC16.CRC_check(response) == true)
                    {
                        // The checksum is dropped only after it has passed, leaving 12
                        // data chars.
                        response = response.Remove(response.Length - 2, 2);
                        // ISO-8859-1 maps each char U+0000–U+00FF back to the byte of the
                        // same value, so the received chars become their raw bytes, which
                        // are then read as Windows-1251. For example, byte 0xC0 arrives as
                        // U+00C0 and ends up as the Cyrillic 'А'.
                        response = Encoding.GetEncoding(1251).GetString(Encoding.GetEncoding(28591/* ISO-8859-1 */).GetBytes(response.ToCharArray()));
                        // Null padding becomes spaces and trailing spaces are trimmed.
                        // Nulls in the middle stay as spaces.
                        response = response.Replace('\0', ' ');
                        response = response.TrimEnd(' ');
                        Data = response;
                        return response;
                    }
                    else return null;
                }
                else return null;
            }
            catch (InvalidOperationException)
            {
                // A closed port makes BytesToRead throw. That gives null, the same result as an
                // incomplete reply.
                return null;
            }
            return null;
        }

        /// <summary>
        /// Метод формирует запрос на запись в регистр векторного детектора.
        /// </summary>
        /// <param name="port"> Указатель на последовательный порт, в который записывается запрос</param>
        /// <param name="data">Передаваемые программой данные, для регистра
        /// векторного детектора в режиме UNICODE </param>
        /// <returns> Возвращает true, если запрос отправлен векторному детектору. В
        /// случае возникновения ошибки посылает сообщение в консоль и возвращает false</returns>
        public bool WriteRequest(System.IO.Ports.SerialPort port, string data)
        {
            if (string.IsNullOrEmpty(data)) data = "";

            // This is the reverse of the decoding in ReadResponse. Each Windows-1251 byte becomes
            // one Latin-1 char, so the char count below equals the byte count sent.
            data = Encoding.GetEncoding(28591).GetString(Encoding.GetEncoding(1251).GetBytes(data.ToCharArray()));
            // The field is always exactly 14 bytes: it is cut to 14 or padded with '\0'. Null or
            // empty data sends 14 nulls.
            if (data.Length > 14) data = data.Substring(0, 14);
            while (data.Length < 14)
            { 
                data += '\0';
            }

            // Command 2 (write) is followed by the same address bytes and the 14 data bytes, which
            // makes 19 chars before the checksum.
            string request = "GT" + "\x02" + (char)(Address >> 8) + (char)(Address & 255) + data;
            request = CRC16.CRC_make(request);

            try
            {
                port.Write(request);
                return true;
            }
            catch (InvalidOperationException)
            {
                System.Console.WriteLine("InvalidOperationException in VectorOneDetector WriteRequest");
                return false;
            }
            catch (ArgumentNullException)
            {
                System.Console.WriteLine("ArgumentNullException in VectorOneDetector WriteRequest");
                return false;
            }
            catch (TimeoutException)
            {
                System.Console.WriteLine("TimeoutException in VectorOneDetector WriteRequest");
                return false;
            }
        }

        /// <summary>
        /// Метод читает ответ векторного датчика на запрос записи и
        /// проверяет контрольную сумму принятых данных.
        /// </summary>
        /// <param name="port"> Указатель на последовательный порт, должен быть физически открыт
        /// и установлен в правильный режим работы.</param>
        /// <returns> Возвращает принятый ответ. В случае возникновения ошибки
        /// возвращает null </returns>
        public string WriteResponse(System.IO.Ports.SerialPort port)
        {
            try
            {
                // A write acknowledgement is exactly 3 bytes, and it is returned raw, without
                // decoding.
                if (port.BytesToRead == 3)
                {
                    string response = port.ReadExisting();
                    if (CRC16.CRC_check(response) == true)
                    {
                        return response;
                    }
                    else return null;
                }
            }
            catch (InvalidOperationException)
            {
                return null;
            }
            return null;
        }
    }
}
