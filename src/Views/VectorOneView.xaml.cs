/*
 * Vector One device screen. Both button handlers open a modal dialog owned by the main window, and
 * each dialog gets a new view model built from the address bound to the clicked button's row.
 */
using System.Windows;
using System.Windows.Controls;
using Configurator.Models;
using Configurator.ViewModels;

namespace Configurator.Views
{
    public partial class VectorOneView : UserControl
    {
        public VectorOneView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The button's DataContext is the address of its row.
        /// </summary>
        private void OnEditFormulaClick(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks until the dialog closes, and the cast throws if the button's
            // DataContext is not a VectorOneAbstractAddress.
            new EditFormulaView
            {
                Owner = Application.Current.MainWindow,
                DataContext = new EditFormulaViewModel((VectorOneAbstractAddress)((Button)sender).DataContext)
            }.ShowDialog();
        }

        private void OnDetectorsClick(object sender, RoutedEventArgs e)
        {
            new DetectorsView
            {
                Owner = Application.Current.MainWindow,
                DataContext = new DetectorsViewModel((VectorOneAbstractAddress)((Button)sender).DataContext)
            }.ShowDialog();
        }
    }
}
