/*
 * Backs the output log pane. It exposes the injected OutputService for binding, starts collapsed,
 * and shows or hides itself when an OnOutputVisibilityChangedEvent arrives, which
 * StatusBarViewModel and SelectDeviceViewModel publish.
 */
using Configurator.Events;
using Configurator.Services;
using CommonServiceLocator;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System.Windows;

namespace Configurator.ViewModels
{
    public class OutputViewModel : BindableBase
    {
        protected Visibility _visibility;

        protected OutputService _outputService;

        protected DelegateCommand _clearAllCommand;

        public Visibility Visibility
        {
            get => _visibility;
            set => SetProperty(ref _visibility, value);
        }

        public OutputService OutputService
        {
            get => _outputService;
            set => SetProperty(ref _outputService, value);
        }

        public DelegateCommand ClearAllCommand
        {
            get => _clearAllCommand;
            set => SetProperty(ref _clearAllCommand, value);
        }

        public OutputViewModel(OutputService outputService)
        {
            OutputService = outputService;

            Visibility = Visibility.Collapsed;

            ClearAllCommand = new DelegateCommand(ClearAll);

            ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<OnOutputVisibilityChangedEvent>().Subscribe(OnOutputVisibilityChanged);
        }

        private void ClearAll()
        {
            // Clearing works by replacing the service's Text with an empty string rather than
            // removing entries one by one.
            ServiceLocator.Current.GetInstance<OutputService>().Text = string.Empty;
        }

        private void OnOutputVisibilityChanged(Visibility obj)
        {
            Visibility = obj;
        }
    }
}
