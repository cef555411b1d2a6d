using System.Windows;
using System.Windows.Controls;

using Configurator.Models;

namespace Configurator.Views
{
    public partial class HeadMenuView : UserControl
    {
        public HeadMenuView()
        {
            this.InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the IsOpened attached value stored on the clicked button itself, so each
            // button keeps its own open state.
            Extensions.SetIsOpened((DependencyObject)sender, !Extensions.GetIsOpened((DependencyObject)sender));
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Owning the dialog by the main window keeps it above that window.
            new VectorOneHelpView { Owner = Application.Current.MainWindow }.ShowDialog();
        }
    }
}
