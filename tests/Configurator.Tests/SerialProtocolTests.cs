/*
 * Exercises the VectorOne request and response classes over real serial ports. ReplyTests write
 * raw bytes themselves on one end of a SerialPair and read them with VectorOneDetector on the
 * other, checking the CRC, the code-page decoding, that a partial reply stays in the buffer, and
 * that every request and response method gives false or null on a port that was never opened.
 * DeviceTests share one DeviceFixture, so its device process and port serve all three tests, and
 * each test writes a value at an address and reads it back. Responses give null until a full reply
 * has arrived, so each one is read through SerialPair.Poll.
 */
using System.IO.Ports;
using System.Text;
using Configurator.Models;
using Xunit;

namespace Configurator.Tests
{
    /// <summary>
    /// Replies written by the test itself on the other end of a pty pair.
    /// </summary>
    public class ReplyTests
    {
        // A detector reply: 12 data bytes in code page 1251, one char a byte, then their
        // CRC-16/MODBUS, low byte first.
        private static readonly string DetectorReply =
            Encoding.GetEncoding(28591).GetString(Encoding.GetEncoding(1251).GetBytes("Детектор 7\0\0")) + "\x32\xB3";

        [Fact]
        public void DetectorReplyIsCheckedAndDecodedFromCodePage1251()
        {
            using var pair = new SerialPair();
            using var device = SerialPair.Open(pair.A);
            using var port = SerialPair.Open(pair.B);
            var detector = new VectorOneDetector();

            device.Write(DetectorReply);
            // Poll calls ReadResponse again until the whole reply has arrived. The first non-null
            // result is the decoded name, and it also sets Data.
            Assert.Equal("Детектор 7", SerialPair.Poll(() => detector.ReadResponse(port)));
            Assert.Equal("Детектор 7", detector.Data);

            // Swapping the char at index 4 for X keeps the length at 14 (12 data bytes and 2 CRC
            // bytes) but breaks the CRC.
            device.Write(DetectorReply.Substring(0, 4) + "X" + DetectorReply.Substring(5));
            // Waiting for all 14 bytes means the null below comes from the failed CRC check, not
            // from a reply that is still incomplete.
            SerialPair.WaitForBytes(port, 14);
            Assert.Null(detector.ReadResponse(port));
            // A reply that fails the check leaves Data at the last good value.
            Assert.Equal("Детектор 7", detector.Data);
        }

        [Fact]
        public void IncompleteReplyGivesNullAndStaysBuffered()
        {
            using var pair = new SerialPair();
            using var device = SerialPair.Open(pair.A);
            using var port = SerialPair.Open(pair.B);
            var detector = new VectorOneDetector();

            // Only 10 of the 14 bytes are sent, so the reply cannot be complete.
            device.Write(DetectorReply.Substring(0, 10));
            SerialPair.WaitForBytes(port, 10);
            Assert.Null(detector.ReadResponse(port));
            // The failed read consumed nothing, so the remaining 4 bytes written next complete the
            // same reply.
            Assert.Equal(10, port.BytesToRead);

            device.Write(DetectorReply.Substring(10));
            Assert.Equal("Детектор 7", SerialPair.Poll(() => detector.ReadResponse(port)));
        }

        [Fact]
        public void ClosedPortGivesFalseFromRequestsAndNullFromResponses()
        {
            // The port is never opened, so every call below meets a closed port.
            using var port = new SerialPort("closed") { Encoding = Encoding.GetEncoding(28591) };
            var detector = new VectorOneDetector();
            var line = new VectorOneLine();
            var config = new VectorOneConfig();

            Assert.False(detector.ReadRequest(port));
            Assert.False(detector.WriteRequest(port, "Детектор"));
            Assert.Null(detector.ReadResponse(port));
            Assert.Null(detector.WriteResponse(port));
            Assert.False(line.ReadRequest(port));
            Assert.False(line.WriteRequest(port, "Рядок"));
            Assert.Null(line.ReadResponse(port));
            Assert.Null(line.WriteResponse(port));
            Assert.False(config.ReadRequest(port));
            // 120 chars, the same length as the configuration block in ConfigRoundTrip.
            Assert.False(config.WriteRequest(port, new string('\0', 120)));
            Assert.Null(config.ReadResponse(port));
            Assert.Null(config.WriteResponse(port));
        }
    }

    /// <summary>
    /// Writes and reads against the device stand-in, with the addresses of the default
    /// configuration file.
    /// </summary>
    public class DeviceTests : IClassFixture<DeviceFixture>
    {
        /// <summary>
        /// One fixture serves every test in the class, so values written by one test stay on the
        /// device for the others.
        /// </summary>
        private readonly SerialPort _port;

        public DeviceTests(DeviceFixture device) { _port = device.Port; }

        [Fact]
        public void DetectorNameRoundTrip()
        {
            var written = new VectorOneDetector { Address = 0x2001 };
            Assert.True(written.WriteRequest(_port, "Гамма-2"));
            // A non-null WriteResponse means the device acknowledged the write.
            Assert.NotNull(SerialPair.Poll(() => written.WriteResponse(_port)));

            var read = new VectorOneDetector { Address = 0x2001 };
            Assert.True(read.ReadRequest(_port));
            Assert.Equal("Гамма-2", SerialPair.Poll(() => read.ReadResponse(_port)));
            Assert.Equal("Гамма-2", read.Data);
        }

        [Fact]
        public void LineRoundTrip()
        {
            // Padded as WriteTick pads them: 20, 20, 20 and 19 characters.
            var written = new VectorOneLine { Address = 0x1003 };
            // The four fields come to 79 chars, and the assert below shows they are read back
            // without their padding spaces.
            Assert.True(written.WriteRequest(_port, "Пост 1".PadRight(20) + "Зона А".PadRight(20) + "".PadRight(20) + "Кінець рядка".PadRight(19)));
            Assert.NotNull(SerialPair.Poll(() => written.WriteResponse(_port)));

            var read = new VectorOneLine { Address = 0x1003 };
            Assert.True(read.ReadRequest(_port));
            Assert.NotNull(SerialPair.Poll(() => read.ReadResponse(_port)));
            Assert.Equal(new[] { "Пост 1", "Зона А", "", "Кінець рядка" }, new[] { read.Line0, read.Line1, read.Line2, read.Line3 });
        }

        [Fact]
        public void ConfigRoundTrip()
        {
            // The configuration number is the char at index 20 of the block.
            var block = new string('ÿ', 20) + (char)2 + new string('ÿ', 99);
            var config = new VectorOneConfig { Address = 0 };
            Assert.True(config.WriteRequest(_port, block));
            Assert.NotNull(SerialPair.Poll(() => config.WriteResponse(_port)));

            Assert.True(config.ReadRequest(_port));
            Assert.NotNull(SerialPair.Poll(() => config.ReadResponse(_port)));
            // Data holds the configuration number as decimal text, taken from char 2 at index 20.
            Assert.Equal("2", config.Data);
        }
    }
}
