/*
 * Configuration type that IDevice.Read returns and IDevice.Write takes, with Clear.
 */
namespace Configurator.Models
{
    public interface IConfiguration
    {
        void Clear();
    }
}
