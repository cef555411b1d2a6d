/*
 * Main shell window; App creates and shows it before navigating ContentRegion.
 */
using System.Windows;

namespace Configurator.Views
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            this.InitializeComponent();
        }
    }
}
