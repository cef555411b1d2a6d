/*
 * Pairs a VectorOne address with the currently selected configuration so that a formula view can
 * bind to both through change-notifying properties.
 */
using Prism.Mvvm;
using Configurator.Models;
using Configurator.Services;
using CommonServiceLocator;

namespace Configurator.ViewModels
{
    public class EditFormulaViewModel : BindableBase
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


        public EditFormulaViewModel(VectorOneAbstractAddress address)
        {
            Address = address;
            // Taken once at construction; the cast throws when the selected configuration is of
            // another type, and a null selection leaves Configuration null.
            Configuration = (VectorOneConfiguration)ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration;
        }
    }
}
