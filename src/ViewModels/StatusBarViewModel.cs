/*
 * Backs the status bar: it holds the shared ProgressBarViewModel for binding, a stop button for
 * the running device operation, and the output-log toggle. IsOpened publishes the output pane's
 * visibility on every set, and OutputButtonVisibility follows
 * OnOutputButtonVisibilityChangedEvent. When the button is shown, IsOpened is reset to false, so a
 * page that reveals the button starts with the log pane closed. StopOperation reads the Operation
 * text and forwards to the selected device's StopRead or StopWrite.
 */
using System;
using Configurator.Models;
using Configurator.Services;
using Configurator.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System.Windows;
using Prism.Regions;
using CommonServiceLocator;

namespace Configurator.ViewModels
{
    public class StatusBarViewModel : BindableBase, INavigationAware
    {
        protected Visibility _outputButtonVisibility;

        protected bool _isOpened;

        protected ProgressBarViewModel _progressBarViewModel;

        protected DelegateCommand _stopOperationCommand;

        public Visibility OutputButtonVisibility
        {
            get => _outputButtonVisibility;
            set => SetProperty(ref _outputButtonVisibility, value);
        }

        /// <summary>
        /// The output log follows the output button: shown while it is opened, hidden otherwise.
        /// </summary>
        public bool IsOpened
        {
            get => _isOpened;
            set
            {
                SetProperty(ref _isOpened, value);
                // The event is published even when the value did not change, so setting false
                // always collapses the pane.
                ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<OnOutputVisibilityChangedEvent>().Publish(value ? Visibility.Visible : Visibility.Collapsed);
            }
        }

        public ProgressBarViewModel ProgressBarViewModel
        {
            get => _progressBarViewModel;
            set => SetProperty(ref _progressBarViewModel, value);
        }

        public DelegateCommand StopOperationCommand
        {
            get => _stopOperationCommand;
            set => SetProperty(ref _stopOperationCommand, value);
        }

        public StatusBarViewModel(ProgressBarViewModel progressBarViewModel)
        {
            StopOperationCommand = new DelegateCommand(StopOperation);

            ProgressBarViewModel = progressBarViewModel;

            OutputButtonVisibility = Visibility.Collapsed;

            ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<OnOutputButtonVisibilityChangedEvent>().Subscribe(OnOutputButtonVisibilityChanged);
        }

        private void StopOperation()
        {
            var operation = ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Operation;

            // The operation name is matched by exact text; any other value, including the initial
            // empty string, stops nothing.
            switch (operation)
            {
                // The selected device must implement IDevice, or the cast in either branch throws.
                case string value when value.Equals("Зчитування"):
                    ((IDevice)ServiceLocator.Current.GetInstance<DeviceService>().SelectedDevice).StopRead();
                    break;
                case string value when value.Equals("Запис"):
                    ((IDevice)ServiceLocator.Current.GetInstance<DeviceService>().SelectedDevice).StopWrite();
                    break;
                default:
                    break;
            }
        }

        private void OnOutputButtonVisibilityChanged(Visibility obj)
        {

            // Only showing the button resets IsOpened, which also publishes Collapsed for the
            // output pane; hiding the button leaves the pane as it is.
            if (obj == Visibility.Visible)
            {
                IsOpened = false;
            }

            OutputButtonVisibility = obj;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {

        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }
}
