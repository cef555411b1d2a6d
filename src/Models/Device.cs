using System;
using Prism.Mvvm;

namespace Configurator.Models
{
    /// <summary>
    /// A device the program can configure: its name and the view that edits its configuration.
    /// </summary>
    public class Device : BindableBase
    {
        protected string _name;
        public string Name { get => _name; set => SetProperty(ref _name, value); }

        protected Type _viewType;
        public Type ViewType { get => _viewType; set => SetProperty(ref _viewType, value); }
    }
}
