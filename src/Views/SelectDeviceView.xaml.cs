/*
 * Switches the content area to the clicked device's screen. When no configuration is open, it sets
 * the shared configuration to a cleared VectorOneConfiguration, registers the device's view type
 * with ContentRegion if no view of that type is there, sets the selected device and navigates.
 * When a configuration is open, a modal confirmation dialog runs first. Result -1 does the same
 * switch without saving. Result 1 asks for a file, writes the encrypted JSON of the configuration
 * there and then switches. Any other result leaves everything as it was.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using CommonServiceLocator;

using Configurator.Models;
using Configurator.Services;
using Configurator.ViewModels;

using Newtonsoft.Json;

using Microsoft.Win32;
using Prism.Regions;
using System.Linq;

namespace Configurator.Views
{
    public partial class SelectDeviceView : UserControl
    {
        public SelectDeviceView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The sender is the clicked ListBoxItem, whose DataContext must be a Device; its ViewType
        /// decides which view is registered and navigated to.
        /// </summary>
        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var selectedConfiguration = ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration;

            if (selectedConfiguration == null)
            {
                // Clear is called on whatever instance the locator returns, so the new device
                // screen starts from cleared values.
                ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration = ServiceLocator.Current.GetInstance<VectorOneConfiguration>();
                ((IConfiguration)ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration).Clear();

                // Registering only when the region has no view of this exact type keeps repeated
                // clicks on the same device from adding it again.
                if (ServiceLocator.Current.GetInstance<IRegionManager>().Regions["ContentRegion"].Views.SingleOrDefault(x=> x.GetType() == ((Device)((ListBoxItem)sender).DataContext).ViewType) == null)
                {
                    ServiceLocator.Current.GetInstance<IRegionManager>().RegisterViewWithRegion("ContentRegion", ((Device)((ListBoxItem)sender).DataContext).ViewType);
                }
                // The selected device is set before navigating, so the device screen's head menu
                // shows it.
                ServiceLocator.Current.GetInstance<DeviceService>().SelectedDevice = (Device)((ListBoxItem)sender).DataContext;
                // Navigation targets the view by its full type name from ToString.
                ServiceLocator.Current.GetInstance<IRegionManager>().RequestNavigate("ContentRegion", ((Device)((ListBoxItem)sender).DataContext).ViewType.ToString());
            }
            else
            {
                var confirmationView = new ConfirmationView { Owner = Application.Current.MainWindow };
                var confirmationViewModel = new ConfirmationViewModel { Title = "Конфігуратор", Message = "Бажаєте зберегти відкриту конфігурацію?" };

                confirmationView.DataContext = confirmationViewModel;
                confirmationView.ShowDialog();

                // Only -1 and 1 are handled; any other value keeps the open configuration and the
                // current screen.
                switch (confirmationViewModel.Result)
                {
                    // Discards the open configuration without writing it, then switches device
                    // exactly as in the path with no open configuration.
                    case -1:
                        ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration = ServiceLocator.Current.GetInstance<VectorOneConfiguration>();
                        ((IConfiguration)ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration).Clear();

                        if (ServiceLocator.Current.GetInstance<IRegionManager>().Regions["ContentRegion"].Views.SingleOrDefault(x => x.GetType() == ((Device)((ListBoxItem)sender).DataContext).ViewType) == null)
                        {
                            ServiceLocator.Current.GetInstance<IRegionManager>().RegisterViewWithRegion("ContentRegion", ((Device)((ListBoxItem)sender).DataContext).ViewType);
                        }
                        ServiceLocator.Current.GetInstance<DeviceService>().SelectedDevice = (Device)((ListBoxItem)sender).DataContext;
                        ServiceLocator.Current.GetInstance<IRegionManager>().RequestNavigate("ContentRegion", ((Device)((ListBoxItem)sender).DataContext).ViewType.ToString());

                        break;

                    case 1:

                        // The default extension comes from the configuration's Type, while the
                        // filter offers only .vectorone files.
                        var saveFileDialog = new SaveFileDialog
                        {
                            DefaultExt = ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration.Type,
                            Filter = "Vector One Configuration Files (.vectorone)|*.vectorone"
                        };
                        var result = saveFileDialog.ShowDialog();

                        // ShowDialog returns a nullable bool; only true, meaning a file was
                        // picked, leads to saving and switching, so cancelling leaves the
                        // configuration open and the screen unchanged.
                        if (result.HasValue)
                        {
                            if (result == true)
                            {
                                // The configuration's Path is updated to the chosen file first;
                                // the file then receives its JSON, encrypted by StringCipher with
                                // a fixed passphrase rather than stored as plain text.
                                ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration.Path = saveFileDialog.FileName;
                                File.WriteAllText(saveFileDialog.FileName, StringCipher.Encrypt(JsonConvert.SerializeObject(ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration), "<CONFIGURATION_PASSPHRASE>"));

                                // The configuration is replaced only after the write returns; if
                                // WriteAllText throws, the switch never happens.
                                ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration = ServiceLocator.Current.GetInstance<VectorOneConfiguration>();
                                ((IConfiguration)ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration).Clear();

                                if (ServiceLocator.Current.GetInstance<IRegionManager>().Regions["ContentRegion"].Views.SingleOrDefault(x => x.GetType() == ((Device)((ListBoxItem)sender).DataContext).ViewType) == null)
                                {
                                    ServiceLocator.Current.GetInstance<IRegionManager>().RegisterViewWithRegion("ContentRegion", ((Device)((ListBoxItem)sender).DataContext).ViewType);
                                }
                                ServiceLocator.Current.GetInstance<DeviceService>().SelectedDevice = (Device)((ListBoxItem)sender).DataContext;
                                ServiceLocator.Current.GetInstance<IRegionManager>().RequestNavigate("ContentRegion", ((Device)((ListBoxItem)sender).DataContext).ViewType.ToString());
                            }
                        }
                        break;
                }
            }
        }
    }
}
