/*
 * Title bar menu control whose code-behind only loads its XAML.
 */
using System.Windows.Controls;

namespace Configurator.Views
{
    public partial class TitleBarMenuView : UserControl
    {
        public TitleBarMenuView()
        {
            this.InitializeComponent();
        }
    }
}
