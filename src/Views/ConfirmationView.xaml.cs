using System.Windows;
using System.Windows.Controls;
using Configurator.ViewModels;

namespace Configurator.Views
{
    public partial class ConfirmationView : Window
    {
        public ConfirmationView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Each button's Tag is its answer: 1 save, -1 don't save, 0 cancel.
        /// </summary>
        private void OnAnswerClick(object sender, RoutedEventArgs e)
        {
            ((ConfirmationViewModel)DataContext).Result = int.Parse((string)((Button)sender).Tag);
            this.Close();
        }
    }
}
