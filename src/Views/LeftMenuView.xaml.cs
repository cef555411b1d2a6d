/*
 * Code-behind for the left menu; it only loads its XAML markup.
 */
using System.Windows.Controls;

namespace Configurator.Views
{
    public partial class LeftMenuView : UserControl
    {
        public LeftMenuView()
        {
            this.InitializeComponent();
        }
    }
}
