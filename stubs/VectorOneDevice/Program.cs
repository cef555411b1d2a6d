// Stand-in for the Vector One device, which can't be had here. It opens a serial port (9600 baud,
// one char a byte), learns from a configuration file which addresses hold a config block, a line,
// a detector or a key, and answers the frames the Configurator sends: a read gets what the address
// holds, a write is stored and acknowledged, a frame whose CRC fails is ignored. Memory starts
// zeroed but for configuration number 1 at index 20 of each config block.
//   dotnet run --project stubs/VectorOneDevice -- <port> <configuration file>
using System.IO.Ports;
using System.Text;
using System.Text.Json;
using Configurator.Models;

// address -> (bytes a write carries, bytes a read returns)
var sizes = new Dictionary<int, (int Write, int Read)>();
var memory = new Dictionary<int, char[]>();

void Learn(JsonElement address, int write, int read)
{
    sizes[address.GetInt32()] = (write, read);
    memory[address.GetInt32()] = new char[write];
}

using (var document = JsonDocument.Parse(File.ReadAllText(args[1])))
{
    foreach (var config in document.RootElement.GetProperty("Configs").EnumerateArray())
    {
        Learn(config.GetProperty("Address"), 120, 120);
        memory[config.GetProperty("Address").GetInt32()][20] = (char)1;
    }
    foreach (var address in document.RootElement.GetProperty("Addresses").EnumerateArray())
    {
        if (address.TryGetProperty("Line", out var line) && line.ValueKind == JsonValueKind.Object)
        {
            Learn(line.GetProperty("Address"), 80, 80);
            if (line.TryGetProperty("Detectors", out var detectors) && detectors.ValueKind == JsonValueKind.Array)
                foreach (var detector in detectors.EnumerateArray())
                    Learn(detector.GetProperty("Address"), 14, 12);
        }
        if (address.TryGetProperty("Key", out var key) && key.ValueKind == JsonValueKind.Object)
            foreach (var entry in key.GetProperty("Addresses").EnumerateArray())
                Learn(entry[1], 120, 120);
    }
}

var port = new SerialPort(args[0], 9600) { Encoding = Encoding.GetEncoding(28591) };
port.Open();
Console.WriteLine("ready");

var buffer = string.Empty;
while (true)
{
    var received = port.ReadExisting();
    if (received.Length == 0)
    {
        Thread.Sleep(5);
        continue;
    }
    buffer += received;
    while (buffer.Length >= 3)
    {
        // "GT", the command, for a read or write the address high and low bytes, for a write the
        // data, then the CRC.
        var address = buffer.Length >= 5 ? buffer[3] << 8 | buffer[4] : -1;
        var length = buffer[2] switch
        {
            '\x01' => 7,
            '\x02' when sizes.ContainsKey(address) => 7 + sizes[address].Write,
            '\x02' when address < 0 => int.MaxValue,
            '\x03' or '\x04' => 5,
            _ => 0,
        };
        if (!buffer.StartsWith("GT") || length == 0)
        {
            buffer = buffer.Substring(1);
            continue;
        }
        if (buffer.Length < length) break;
        var frame = buffer.Substring(0, length);
        if (!CRC16.CRC_check(frame))
        {
            buffer = buffer.Substring(1);
            continue;
        }
        buffer = buffer.Substring(length);
        if (frame[2] == '\x01' && memory.TryGetValue(address, out var cell))
            port.Write(CRC16.CRC_make(new string(cell, 0, sizes[address].Read)));
        if (frame[2] == '\x02')
        {
            memory[address] = frame.Substring(5, sizes[address].Write).ToCharArray();
            port.Write(CRC16.CRC_make("\x06"));
        }
    }
}
