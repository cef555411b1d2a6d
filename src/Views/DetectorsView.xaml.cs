/*
 * Detectors dialog whose DataContext VectorOneView sets from a row's address; CloseClick closes
 * it.
 */
using System.Windows;

namespace Configurator.Views
{
    public partial class DetectorsView : Window
    {
        public DetectorsView()
        {
            this.InitializeComponent();
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
