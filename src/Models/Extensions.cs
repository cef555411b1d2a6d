using System.Windows;

namespace Configurator.Models
{
    /// <summary>
    /// Attached IsOpened: whether the drop-down of the element it is set on is open.
    /// </summary>
    public static class Extensions
    {
        public static readonly DependencyProperty IsOpenedProperty = DependencyProperty.RegisterAttached(
            "IsOpened", typeof(bool), typeof(Extensions), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static bool GetIsOpened(DependencyObject obj) => (bool)obj.GetValue(IsOpenedProperty);

        public static void SetIsOpened(DependencyObject obj, bool value) => obj.SetValue(IsOpenedProperty, value);
    }
}
