/*
 * Output panel that keeps its text scrolled to the newest line. When the panel is shown or hidden,
 * it resizes the fourth row of an ancestor Grid and shows or collapses the splitter in that grid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Configurator.Views
{
    public partial class OutputView : UserControl
    {
        public OutputView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Scrolling to the end on every change keeps appended output in view.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((TextBox)sender).ScrollToEnd();
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Assumes the control sits three visual levels below the Grid and that the Grid's
            // third child is the splitter; otherwise the as-casts yield null and the row access
            // below throws.
            var grid = VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(VisualTreeHelper.GetParent((UserControl)sender))) as Grid;
            var splitter = VisualTreeHelper.GetChild(grid, 2) as GridSplitter;
            var isVisible = (bool)e.NewValue;

            if (isVisible)
            {
                grid.RowDefinitions[3].MinHeight = 100;
                grid.RowDefinitions[3].MaxHeight = 300;
                grid.RowDefinitions[3].Height = new GridLength(200, GridUnitType.Pixel);
                splitter.Visibility = Visibility.Visible;
            }
            else
            {
                grid.RowDefinitions[3].Height = new GridLength(0, GridUnitType.Pixel);
                grid.RowDefinitions[3].MinHeight = 0;
                grid.RowDefinitions[3].MaxHeight = 0;
                splitter.Visibility = Visibility.Collapsed;
            }
        }
    }
}
