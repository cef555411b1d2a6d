/*
 * Bindable title and message for a message window; ConfirmationViewModel derives from it and adds
 * Result.
 */
using Prism.Mvvm;

namespace Configurator.ViewModels
{
    public class MessageViewModel : BindableBase
    {
        protected string _title;

        protected string _message;

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }
    }
}
