/*
 * Code-behind for a borderless message window with its own title bar, which handles dragging,
 * restoring from maximized while dragging, minimizing and closing.
 */
using System.Windows;
using System.Windows.Input;

namespace Configurator.Views
{
    public partial class MessageView
    {
        public MessageView()
        {
            this.InitializeComponent();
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
            // Dragging a maximized window first places the restored window under the cursor: with
            // a restored width of 400 and the cursor at x 1000, Left becomes 780, and Top sits 20
            // pixels above the cursor.
            if (e.LeftButton == MouseButtonState.Pressed && WindowState == WindowState.Maximized)
            {
                var point = this.PointToScreen(e.MouseDevice.GetPosition(this));
                Left = point.X - (RestoreBounds.Width * 0.55);
                Top = point.Y - 20;
                // Leaves maximized state before dragging.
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
            this.Close();
        }
    }
}
