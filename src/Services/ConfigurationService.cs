/*
 * Shared singleton holder of the open configuration; VectorOneViewModel reads
 * SelectedConfiguration on each visit and casts it.
 */
using Configurator.Models;
using Prism.Mvvm;

namespace Configurator.Services
{
    /// <summary>
    /// Holds the configuration that is open.
    /// </summary>
    public class ConfigurationService : BindableBase
    {
        protected Configuration _selectedConfiguration;

        public Configuration SelectedConfiguration
        {
            get => _selectedConfiguration;
            set => SetProperty(ref _selectedConfiguration, value);
        }
    }
}
