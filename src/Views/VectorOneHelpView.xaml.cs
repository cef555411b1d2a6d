/*
 * Help window; CloseClick is a handler that closes the window without returning any result.
 */
using System.Windows;

namespace Configurator.Views
{
    public partial class VectorOneHelpView : Window
    {
        public VectorOneHelpView()
        {
            this.InitializeComponent();
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
