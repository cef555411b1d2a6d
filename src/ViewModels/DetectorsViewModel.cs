/*
 * Holds a VectorOne address together with the configuration selected in ConfigurationService, both
 * as bindable properties that raise change notification through SetProperty.
 */
using Prism.Mvvm;
using Configurator.Models;
using Configurator.Services;
using CommonServiceLocator;

namespace Configurator.ViewModels
{
    public class DetectorsViewModel : BindableBase
    {
        protected VectorOneAbstractAddress _address;
        protected VectorOneConfiguration _configuration;

        public VectorOneAbstractAddress Address
        {
            get { return _address; }
            set { SetProperty(ref _address, value); }
        }
        public VectorOneConfiguration Configuration
        {
            get { return _configuration; }
            set { SetProperty(ref _configuration, value); }
        }

        public DetectorsViewModel(VectorOneAbstractAddress address)
        {
            // The configuration is read once here, so a later change of selection does not reach
            // this instance; the explicit cast throws if the selection is not a
            // VectorOneConfiguration.
            Configuration = (VectorOneConfiguration)ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration;
            Address = address;
        }
    }
}
