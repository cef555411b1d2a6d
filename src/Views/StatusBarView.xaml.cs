/*
 * Status bar user control; this code-behind only loads its XAML.
 */
using System.Windows.Controls;

namespace Configurator.Views
{
    public partial class StatusBarView : UserControl
    {
        public StatusBarView()
        {
            this.InitializeComponent();
        }
    }
}
