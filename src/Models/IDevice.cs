/*
 * Reads or writes an IConfiguration through a serial port named by a string.
 */
namespace Configurator.Models
{
    public interface IDevice
    {
        IConfiguration Read(string serialPort);

        bool Write(IConfiguration configuration, string serialPort);

        bool StopRead();

        bool StopWrite();
    }
}
