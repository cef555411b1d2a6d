// Stand-in for Prism.Mvvm.ViewModelLocator (Prism.Wpf is not served here): AutoWireViewModel sets the
// DataContext of a view X.Views.NameView to X.ViewModels.NameViewModel resolved through ServiceLocator.
using System.Windows;
using System.Windows.Markup;
using CommonServiceLocator;

[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Mvvm")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Regions")]

namespace Prism.Mvvm
{
    /// <summary>
    /// Always appends Model, throwing on a missing type; Prism adds ViewModel to names not ending
    /// in View and skips missing types.
    /// </summary>
    public static class ViewModelLocator
    {
        public static readonly DependencyProperty AutoWireViewModelProperty = DependencyProperty.RegisterAttached(
            "AutoWireViewModel", typeof(bool), typeof(ViewModelLocator), new PropertyMetadata(false, OnAutoWireViewModelChanged));

        public static bool GetAutoWireViewModel(DependencyObject obj) => (bool)obj.GetValue(AutoWireViewModelProperty);

        public static void SetAutoWireViewModel(DependencyObject obj, bool value) => obj.SetValue(AutoWireViewModelProperty, value);

        private static void OnAutoWireViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue || !(d is FrameworkElement view)) return;
            var viewType = view.GetType();
            var viewModelType = viewType.Assembly.GetType(viewType.FullName.Replace(".Views.", ".ViewModels.") + "Model", true);
            view.DataContext = ServiceLocator.Current.GetInstance(viewModelType);
        }
    }
}
