using Newtonsoft.Json;
using Prism.Mvvm;

namespace Configurator.Models
{
    /// <summary>
    /// The file a configuration was saved to, its file extension and the device type it belongs to.
    /// </summary>
    public class Configuration : BindableBase
    {
        protected string _path;
        public string Path { get => _path; set => SetProperty(ref _path, value); }

        protected string _type;
        [JsonIgnore] public string Type { get => _type; set => SetProperty(ref _type, value); }

        protected System.Type _deviceType;
        [JsonIgnore] public System.Type DeviceType { get => _deviceType; set => SetProperty(ref _deviceType, value); }
    }
}
