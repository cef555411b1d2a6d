namespace Configurator.Models
{
    /// <summary>
    /// CRC-16/MODBUS over frames of one character per byte, appended low byte first.
    /// </summary>
    public static class CRC16
    {
        private static int Compute(string data)
        {
            var crc = 0xFFFF;
            foreach (var c in data)
            {
                crc ^= (byte)c;
                for (var i = 0; i < 8; i++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
            }
            return crc;
        }

        /// <summary>
        /// Returns the frame with its two checksum characters appended.
        /// </summary>
        public static string CRC_make(string data)
        {
            var crc = Compute(data);
            return data + (char)(crc & 0xFF) + (char)(crc >> 8);
        }

        /// <summary>
        /// Says whether the last two characters are the checksum of the rest.
        /// </summary>
        public static bool CRC_check(string data)
        {
            return data != null && data.Length >= 2 && CRC_make(data.Substring(0, data.Length - 2)) == data;
        }
    }
}
