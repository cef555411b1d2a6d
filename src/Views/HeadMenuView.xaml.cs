/*
 * Handles the top menu's clicks: toggling a device item's attached open flag, showing help as a
 * modal window over the main window, and running the serial port picker as a modal dialog whose
 * chosen port, if any, is pushed into the shared SerialPortViewModel afterwards.
 */
using System.Windows;
using System.Windows.Controls;

using CommonServiceLocator;
using Configurator.Models;
using Configurator.ViewModels;

namespace Configurator.Views
{
    public partial class HeadMenuView : UserControl
    {
        public HeadMenuView()
        {
            this.InitializeComponent();
        }

        private void OnDeviceClick(object sender, RoutedEventArgs e)
        {
            // Flips the attached IsOpened value on the clicked element itself, so successive
            // clicks alternate between open and closed.
            Extensions.SetIsOpened((DependencyObject)sender, !Extensions.GetIsOpened((DependencyObject)sender));
        }

        private void OnHelpClick(object sender, RoutedEventArgs e)
        {
            new VectorOneHelpView { Owner = Application.Current.MainWindow }.ShowDialog();
        }

        private void OnSerialPortClick(object sender, RoutedEventArgs e)
        {
            var selectSerialPortView = new SelectSerialPortView { Owner = Application.Current.MainWindow };
            selectSerialPortView.ShowDialog();

            // The title bar's close clears the choice, which keeps the port as it was.
            var serialPort = ((SelectSerialPortViewModel)selectSerialPortView.DataContext).SerialPort;
            if (serialPort != null)
            {
                ServiceLocator.Current.GetInstance<SerialPortViewModel>().Selected = serialPort;
            }
        }
    }
}
