/*
 * Feeds the Vector One screen: each navigation here calls OnNavigatedTo, which takes the open
 * configuration from the shared ConfigurationService, derives Groups from its addresses and
 * publishes visibility events. Services are resolved through ServiceLocator, so the container App
 * builds must exist first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CommonServiceLocator;
using Configurator.Events;
using Configurator.Models;
using Configurator.Services;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;

namespace Configurator.ViewModels
{
    /// <summary>
    /// Device screen of the Vector One. Each visit takes the open configuration and shows the parts
    /// of the shell that this screen uses.
    /// </summary>
    public class VectorOneViewModel : BindableBase, INavigationAware
    {
        protected VectorOneConfiguration _configuration;

        protected List<string> _groups;

        public VectorOneConfiguration Configuration
        {
            get => _configuration;
            set => SetProperty(ref _configuration, value);
        }

        /// <summary>
        /// "Всі групи", then "Група № " with each group, the first character of an address.
        /// </summary>
        public List<string> Groups
        {
            get => _groups;
            set => SetProperty(ref _groups, value);
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // A configuration of another type throws InvalidCastException; a null one passes the
            // cast and then fails on Configuration.Addresses below.
            Configuration = (VectorOneConfiguration)ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration;
            // Example: addresses "101", "105" and "203" give "Всі групи", "Група № 1" and "Група №
            // 2"; Distinct drops the repeated group.
            Groups = new[] { "Всі групи" }.Concat(Configuration.Addresses.Select(x => "Група № " + x.Address[0]).Distinct()).ToList();

            var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            eventAggregator.GetEvent<OnComeBackButtonVisibilityChangedEvent>().Publish(navigationContext.NavigationService.Journal.CanGoBack ? Visibility.Visible : Visibility.Collapsed);
            eventAggregator.GetEvent<OnLeftMenuVisibilityChangedEvent>().Publish(Visibility.Visible);
            eventAggregator.GetEvent<OnHeadMenuVisibilityChangedEvent>().Publish(Visibility.Visible);
            eventAggregator.GetEvent<OnOutputButtonVisibilityChangedEvent>().Publish(Visibility.Visible);
            eventAggregator.GetEvent<OnSaveButtonVisibilityChangedEvent>().Publish(Visibility.Visible);
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always true, so Prism reuses this view and view model on every visit rather than
            // creating new ones.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }
}
