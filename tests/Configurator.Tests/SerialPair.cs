using System.Diagnostics;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Text;

// VectorOneLine names this namespace; its view models are WPF and stay out of the tests.
namespace Configurator.ViewModels { }

namespace Configurator.Tests
{
    /// <summary>
    /// Two serial ports joined by socat, opened as the program opens its port.
    /// </summary>
    public sealed class SerialPair : IDisposable
    {
        private readonly Process _socat;

        private readonly string _folder = Directory.CreateTempSubdirectory("vectorone").FullName;

        public string A => Path.Combine(_folder, "A");

        public string B => Path.Combine(_folder, "B");

        [ModuleInitializer]
        internal static void RegisterCodePages() => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        public SerialPair()
        {
            _socat = Process.Start("socat", $"pty,raw,echo=0,link={A} pty,raw,echo=0,link={B}");
            for (var i = 0; i < 250 && !(File.Exists(A) && File.Exists(B)); i++) Thread.Sleep(20);
        }

        public static SerialPort Open(string name)
        {
            var port = new SerialPort(name, 9600) { Encoding = Encoding.GetEncoding(28591) };
            port.Open();
            return port;
        }

        /// <summary>
        /// Polls a response as the program's timer does, until it is not null or 3 s have passed.
        /// </summary>
        public static string Poll(Func<string> response)
        {
            string result = null;
            for (var i = 0; i < 150 && (result = response()) == null; i++) Thread.Sleep(20);
            return result;
        }

        public static void WaitForBytes(SerialPort port, int count)
        {
            for (var i = 0; i < 150 && port.BytesToRead < count; i++) Thread.Sleep(20);
        }

        public void Dispose()
        {
            _socat.Kill();
            _socat.WaitForExit();
            Directory.Delete(_folder, true);
        }
    }

    /// <summary>
    /// The device stand-in on one end of a pair, with the default configuration; Port is the other
    /// end.
    /// </summary>
    public sealed class DeviceFixture : IDisposable
    {
        private readonly SerialPair _pair = new SerialPair();

        private readonly Process _device;

        public SerialPort Port { get; }

        public DeviceFixture()
        {
            var root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Configurator.sln"))) root = Path.GetDirectoryName(root.TrimEnd('/'));
            _device = Process.Start(new ProcessStartInfo("dotnet")
            {
                ArgumentList = { "run", "--no-build", "--project", Path.Combine(root, "stubs", "VectorOneDevice"), "--", _pair.A, Path.Combine(root, "src", "VectorOne.vectorone") },
                RedirectStandardOutput = true,
            });
            string line;
            while ((line = _device.StandardOutput.ReadLine()) != "ready")
                if (line == null) throw new InvalidOperationException("The device stand-in did not start.");
            Port = SerialPair.Open(_pair.B);
        }

        public void Dispose()
        {
            Port.Close();
            _device.Kill(true);
            _device.WaitForExit();
            _pair.Dispose();
        }
    }
}
