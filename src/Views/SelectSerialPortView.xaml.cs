/*
 * Code-behind for the borderless serial port picker: it stops its view model's polling when
 * closed, supports dragging and minimizing from the title bar, and clears the selection when its
 * own close button is used.
 */
using System.Windows;
using System.Windows.Input;
using Configurator.ViewModels;

namespace Configurator.Views
{
    public partial class SelectSerialPortView
    {
        public SelectSerialPortView()
        {
            this.InitializeComponent();

            // However the picker is closed, its view model stops polling the ports.
            this.Closed += (sender, e) => ((SelectSerialPortViewModel)this.DataContext).StopTimer();
        }

        private void OnTitleBarMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void OnTitleBarMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && WindowState == WindowState.Maximized)
            {
                var point = this.PointToScreen(e.MouseDevice.GetPosition(this));
                // Same placement as the message window: the cursor lands 55% across the restored
                // width and 20 pixels below the top edge.
                Left = point.X - (RestoreBounds.Width * 0.55);
                Top = point.Y - 20;
                WindowState = WindowState.Normal;
                this.DragMove();
            }
        }

        private void MinimizeClick(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            this.SerialPortsComboBox.SelectedIndex = -1;
            this.Close();
        }
    }
}
