/*
 * Backs the head menu: file, read and write commands plus a visibility that other parts of the
 * program drive through an aggregated event. Read and Write both need a selected serial port; they
 * first make sure DeviceService has a selected device, then hand the port (and, for Write, the
 * selected configuration) to that device. Without a port they show a modal message instead. The
 * File command hides the progress bar and navigates the content region back to device selection.
 */
using System;
using System.Linq;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Events;
using Configurator.Events;
using Configurator.Views;
using System.Windows;
using Prism.Commands;
using CommonServiceLocator;
using Configurator.Services;
using Configurator.Models;

namespace Configurator.ViewModels
{
    public class HeadMenuViewModel : BindableBase, INavigationAware
    {
        protected Visibility _menuVisibility;
        public Visibility MenuVisibility
        {
            get
            {
                return _menuVisibility;
            }
            set
            {
                SetProperty(ref _menuVisibility, value);
            }
        }

        protected DelegateCommand _fileCommand;
        public DelegateCommand FileCommand
        {
            get
            {
                return _fileCommand;
            }
            set
            {
                SetProperty(ref _fileCommand, value);
            }
        }


        protected Device _device;
        public Device Device
        {
            get { return _device; }
            set { SetProperty(ref _device, value); }
        }

        /// <summary>
        /// Receives its serial-port view model by injection, while the device and configuration
        /// services are looked up through ServiceLocator on each command.
        /// </summary>
        public HeadMenuViewModel(IEventAggregator eventAggregator, SerialPortViewModel serialPortViewModel)
        {
            FileCommand = new DelegateCommand(FileCommandExecute);
            SerialPortViewModel = serialPortViewModel;
            WriteCommand = new DelegateCommand(Write);
            ReadCommand = new DelegateCommand(Read);
            // Subscribing here lets any publisher of this event show or hide the menu without a
            // reference to this view model.
            eventAggregator.GetEvent<OnHeadMenuVisibilityChangedEvent>().Subscribe(OnHeadMenuVisibilityChanged);
        }

        protected SerialPortViewModel _serialPortViewModel;
        public SerialPortViewModel SerialPortViewModel
        {
            get { return _serialPortViewModel; }
            set { SetProperty(ref _serialPortViewModel, value); }
        }


        protected DelegateCommand _writeCommand;
        public DelegateCommand WriteCommand
        {
            get { return _writeCommand; }
            set { SetProperty(ref _writeCommand, value); }
        }


        protected DelegateCommand _readCommand;
        public DelegateCommand ReadCommand
        {
            get { return _readCommand; }
            set { SetProperty(ref _readCommand, value); }
        }

        /// <summary>
        /// Reads from the device over the selected port; the device is only resolved when none was
        /// chosen before.
        /// </summary>
        private void Read()
        {
            if (SerialPortViewModel.Selected != null)
            {
                if (ServiceLocator.Current.GetInstance<DeviceService>().SelectedDevice == null)
                {
                    // Picks the device whose exact runtime type equals the configuration's
                    // DeviceType; SingleOrDefault yields null when none matches and throws when
                    // more than one does.
                    ServiceLocator.Current.GetInstance<DeviceService>().SelectedDevice =
                        ServiceLocator.Current.GetInstance<DeviceService>().Devices.Where(x => x.GetType() == ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration.DeviceType).SingleOrDefault();
                }
                ((IDevice)ServiceLocator.Current.GetInstance<DeviceService>().SelectedDevice).Read(SerialPortViewModel.Selected);
            }
            else
            {
                // The dialog is owned by the main window and shown modally, so the call blocks
                // until the user closes it.
                var messageView = new MessageView()
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = new MessageViewModel()
                    {
                        Title = "Не знайдено серійних портів",
                        Message = "Програмі не вдалось знайти жоден серійний порт"
                    }
                };
                messageView.ShowDialog();
            }
        }
        /// <summary>
        /// Same lazy device resolution as Read, then sends the selected configuration to the device
        /// over the selected port.
        /// </summary>
        private void Write()
        {
            if (SerialPortViewModel.Selected != null)
            {
                if (ServiceLocator.Current.GetInstance<DeviceService>().SelectedDevice == null)
                {
                    ServiceLocator.Current.GetInstance<DeviceService>().SelectedDevice =
                        ServiceLocator.Current.GetInstance<DeviceService>().Devices
                            .Where(x => x.GetType() == ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration.DeviceType).SingleOrDefault();
                }
                ((IDevice)ServiceLocator.Current.GetInstance<DeviceService>().SelectedDevice)
                    .Write((VectorOneConfiguration)ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration, SerialPortViewModel.Selected);
            }
            else
            {
                var messageView = new MessageView()
                {
                    Owner = Application.Current.MainWindow,
                    DataContext = new MessageViewModel()
                    {
                        Title = "Не знайдено серійних портів",
                        Message = "Програмі не вдалось знайти жоден серійний порт"
                    }
                };
                messageView.ShowDialog();
            }
        }
        /// <summary>
        /// Returns to device selection, hiding the progress bar first so it does not stay visible
        /// over the new view.
        /// </summary>
        private void FileCommandExecute()
        {
            ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Visibility = Visibility.Collapsed;
            ServiceLocator.Current.GetInstance<IRegionManager>().RequestNavigate("ContentRegion", nameof(SelectDeviceView));
        }

        /// <summary>
        /// Device is refreshed only when the menu becomes visible, so the menu shows the device
        /// selected while it was hidden; hiding leaves the old value.
        /// </summary>
        private void OnHeadMenuVisibilityChanged(Visibility obj)
        {
            if (obj == Visibility.Visible)
            {
                Device = ServiceLocator.Current.GetInstance<DeviceService>().SelectedDevice;
            }
            MenuVisibility = obj;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }
        
        #region INavigationAware

        /// <summary>
        /// Returning true makes Prism reuse this instance for every navigation to this view instead
        /// of creating a new one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        #endregion
    }
}
