// Stand-in for Prism.Commands.DelegateCommand and DelegateCommand<T> (Prism.Core is not served here).
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    public class DelegateCommand : ICommand
    {
        private readonly Action _executeMethod;

        public DelegateCommand(Action executeMethod) { _executeMethod = executeMethod; }

        /// <summary>
        /// Handlers are discarded in this stub, unlike Prism, whose RaiseCanExecuteChanged notifies
        /// subscribers.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _executeMethod();
    }

    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _executeMethod;

        public DelegateCommand(Action<T> executeMethod) { _executeMethod = executeMethod; }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _executeMethod((T)parameter);
    }
}
