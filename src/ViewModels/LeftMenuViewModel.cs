/*
 * Drives the side menu: its visibility, the back button and logo, and the open, save and save-as
 * commands that move the selected configuration between disk and ConfigurationService. Visibility
 * arrives through Prism events that page view models publish. The back-button event also refreshes
 * Configuration and SelectedDevice from the services, because the constructor copies them only
 * once. Open deserializes a file into a VectorOneConfiguration, stores it as the selected
 * configuration and navigates ContentRegion to the view of the device whose type matches the
 * configuration's DeviceType. Save writes JSON to the stored Path and falls back to SaveAs when
 * there is none.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using Configurator.Events;
using Configurator.Models;
using Configurator.Services;
using Configurator.Views;
using CommonServiceLocator;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Microsoft.Win32;

namespace Configurator.ViewModels
{
    public class LeftMenuViewModel : BindableBase
    {
        protected Visibility _logotypeVisibility;

        protected Visibility _menuVisibility;

        protected Visibility _comeBackButtonVisibility;

        protected DelegateCommand _comeBackButtonCommand;

        protected Device _selectedDevice;

        protected Configuration _configuration;

        protected DelegateCommand _saveAsCommand;

        protected DelegateCommand _saveCommand;

        protected DelegateCommand _openCommand;

        public Visibility LogotypeVisibility
        {
            get => _logotypeVisibility;
            set => SetProperty(ref _logotypeVisibility, value);
        }

        public Visibility MenuVisibility
        {
            get => _menuVisibility;
            set => SetProperty(ref _menuVisibility, value);
        }

        public Visibility ComeBackButtonVisibility
        {
            get => _comeBackButtonVisibility;
            set => SetProperty(ref _comeBackButtonVisibility, value);
        }

        public DelegateCommand ComeBackButtonCommand
        {
            get => _comeBackButtonCommand;
            set => SetProperty(ref _comeBackButtonCommand, value);
        }

        public Device SelectedDevice
        {
            get => _selectedDevice;
            set => SetProperty(ref _selectedDevice, value);
        }

        public Configuration Configuration
        {
            get => _configuration;
            set => SetProperty(ref _configuration, value);
        }

        public DelegateCommand SaveAsCommand
        {
            get => _saveAsCommand;
            set => SetProperty(ref _saveAsCommand, value);
        }

        public DelegateCommand SaveCommand
        {
            get => _saveCommand;
            set => SetProperty(ref _saveCommand, value);
        }

        public DelegateCommand OpenCommand
        {
            get => _openCommand;
            set => SetProperty(ref _openCommand, value);
        }

        /// <summary>
        /// Configuration and SelectedDevice are snapshots of the services' current values; later
        /// changes reach this view model only through OnComeBackButtonVisibilityChanged.
        /// </summary>
        public LeftMenuViewModel(IEventAggregator eventAgregator, DeviceService deviceService, ConfigurationService configurationService)
        {
            ComeBackButtonCommand = new DelegateCommand(ComeBack);
            Configuration = configurationService.SelectedConfiguration;
            SaveAsCommand = new DelegateCommand(SaveAs);
            OpenCommand = new DelegateCommand(Open);
            SaveCommand = new DelegateCommand(Save);
            SelectedDevice = deviceService.SelectedDevice;

            eventAgregator.GetEvent<OnLeftMenuVisibilityChangedEvent>().Subscribe(OnLeftMenuVisibilityChanged);
            eventAgregator.GetEvent<OnComeBackButtonVisibilityChangedEvent>().Subscribe(OnComeBackButtonVisibilityChanged);
        }

        private void Open()
        {
            var openFileDialog = new OpenFileDialog
            {
                Filter = "Vector One Configuration Files (.vectorone)|*.vectorone",
            };

            var result = openFileDialog.ShowDialog();

            // ShowDialog returns a nullable bool, and only an explicit true (the user confirmed a
            // file) goes on, so cancelling or closing the dialog does nothing.
            if (result.HasValue && result.Value == true)
            {
                var configurationService = ServiceLocator.Current.GetInstance<ConfigurationService>();
                // An empty or malformed file is reported and leaves the open configuration as it is.
                VectorOneConfiguration configuration = null;
                try
                {
                    // A JsonException needs no handling beyond the catch, because configuration
                    // stays null and the check below turns that into the message dialog.
                    configuration = (VectorOneConfiguration)JsonConvert.DeserializeObject(File.ReadAllText(openFileDialog.FileName), typeof(VectorOneConfiguration));
                }
                catch (JsonException)
                {
                }
                if (configuration == null)
                {
                    new MessageView()
                    {
                        Owner = Application.Current.MainWindow,
                        DataContext = new MessageViewModel()
                        {
                            Title = "Помилка відкриття файлу",
                            Message = "Файл не містить конфігурації"
                        }
                    }.ShowDialog();
                    return;
                }
                // Replacing the service's configuration first makes the lookups below use the new
                // DeviceType.
                configurationService.SelectedConfiguration = configuration;

                var regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();

                // The device whose runtime type equals the configuration's DeviceType supplies the
                // view type. That view is registered with ContentRegion only when no view of that
                // type is already in it, so repeated opens do not add duplicates.
                if (regionManager.Regions["ContentRegion"].Views.SingleOrDefault(x => x.GetType() == ServiceLocator.Current.GetInstance<DeviceService>().Devices.Where(y => y.GetType() == ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration.DeviceType).SingleOrDefault().ViewType) == null)
                {
                    regionManager.RegisterViewWithRegion("ContentRegion", ServiceLocator.Current.GetInstance<DeviceService>().Devices.Where(y => y.GetType() == ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration.DeviceType).SingleOrDefault().ViewType);
                }

                // Navigation targets the view by the string from Type.ToString, which is the
                // namespace-qualified type name.
                ServiceLocator.Current.GetInstance<IRegionManager>().RequestNavigate("ContentRegion", ServiceLocator.Current.GetInstance<DeviceService>().Devices.Where(y => y.GetType() == ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration.DeviceType).SingleOrDefault().ViewType.ToString());
            }
        }

        /// <summary>
        /// A configuration without a Path yet, such as a new one, goes through SaveAs, which asks
        /// for a file name.
        /// </summary>
        private void Save()
        {
            if (ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration.Path == null)
            {
                SaveAs();
                return;
            }
            // Save and SaveAs write the same form: the whole SelectedConfiguration serialized with
            // Newtonsoft's default settings, replacing the file's contents.
            File.WriteAllText(ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration.Path, JsonConvert.SerializeObject(ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration));


            // ProgressBarViewModel shows this status text and clears it again ten seconds later.
            ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Message = "Збережено";
        }

        private void SaveAs()
        {
            // DefaultExt comes from the configuration's Type and is appended when the user types a
            // name without an extension.
            var saveFileDialog = new SaveFileDialog
            {
                DefaultExt = ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration.Type
            };

            saveFileDialog.Filter = "Vector One Configuration Files (.vectorone)|*.vectorone";

            var result = saveFileDialog.ShowDialog();


            if (result.HasValue && result.Value == true)
            {
                var configurationService = ServiceLocator.Current.GetInstance<ConfigurationService>();

                // Path is set before writing, so later Save calls overwrite this file directly
                // without asking again.
                configurationService.SelectedConfiguration.Path = saveFileDialog.FileName;


                File.WriteAllText(saveFileDialog.FileName, JsonConvert.SerializeObject(ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration));
            }
        }

        private void ComeBack()
        {
            // Steps back one entry in ContentRegion's navigation journal; page view models use the
            // journal's CanGoBack to decide whether this button is shown.
            ServiceLocator.Current.GetInstance<IRegionManager>().Regions["ContentRegion"].NavigationService.Journal.GoBack();
        }

        /// <summary>
        /// Visible hides the logo and Collapsed shows it, so the logo and the back button take
        /// turns; Hidden leaves the logo as it is.
        /// </summary>
        private void OnComeBackButtonVisibilityChanged(Visibility obj)
        {
            ComeBackButtonVisibility = obj;

            // The services are re-read here because the page being entered may have changed the
            // selected configuration or device.
            Configuration = ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration;

            SelectedDevice = ServiceLocator.Current.GetInstance<DeviceService>().SelectedDevice;

            switch (obj)
            {
                case Visibility.Visible:
                    LogotypeVisibility = Visibility.Collapsed;
                    break;

                case Visibility.Collapsed:
                    LogotypeVisibility = Visibility.Visible;
                    break;

            }

        }

        private void OnLeftMenuVisibilityChanged(Visibility obj)
        {
            MenuVisibility = obj;
        }
    }
}
