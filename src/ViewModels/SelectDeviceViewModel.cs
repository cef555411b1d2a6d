/*
 * View model of the device selection page. It exposes DeviceService's device collection and, each
 * time the page is navigated to, publishes events that set up the shell for this page. The back
 * button is shown only when the ContentRegion journal can go back. The output button, output pane,
 * head menu and save button are collapsed, and the left menu is shown.
 */
using Configurator.Events;
using Configurator.Models;
using Configurator.Services;
using CommonServiceLocator;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System.Collections.ObjectModel;
using System.Windows;

namespace Configurator.ViewModels
{
    public class SelectDeviceViewModel : BindableBase, INavigationAware
    {
        protected ObservableCollection<Device> _devices;

        public ObservableCollection<Device> Devices
        {
            get => _devices;
            set => SetProperty(ref _devices, value);
        }

        public SelectDeviceViewModel(DeviceService deviceService)
        {
            // The service's ObservableCollection instance is shared rather than copied, so changes
            // there appear in the list.
            Devices = deviceService.Devices;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {

            if (navigationContext.NavigationService.Journal.CanGoBack == true) 
            {
                ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<OnComeBackButtonVisibilityChangedEvent>().Publish(Visibility.Visible);
            }
            else
            {
                ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<OnComeBackButtonVisibilityChangedEvent>().Publish(Visibility.Collapsed);
            }

            ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<OnOutputButtonVisibilityChangedEvent>().Publish(Visibility.Collapsed);

            ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<OnOutputVisibilityChangedEvent>().Publish(Visibility.Collapsed);

            ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<OnLeftMenuVisibilityChangedEvent>().Publish(Visibility.Visible);

            ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<OnHeadMenuVisibilityChangedEvent>().Publish(Visibility.Collapsed);

            ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<OnSaveButtonVisibilityChangedEvent>().Publish(Visibility.Collapsed);
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets Prism reuse this instance for every navigation to the page
            // instead of creating a new one.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }

}
