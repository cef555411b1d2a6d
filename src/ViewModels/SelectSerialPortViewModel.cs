/*
 * Lists serial ports for a selection window and keeps that list current by polling. The timer
 * starts in the constructor and runs until StopTimer is called. CloseCommand takes the window
 * itself as its parameter and closes it.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Prism.Commands;
using Prism.Mvvm;

namespace Configurator.ViewModels
{
    /// <summary>
    /// Port picker that polls the system port list every second while its window is open.
    /// </summary>
    public class SelectSerialPortViewModel : BindableBase
    {
        protected string[] _serialPortNames;

        protected long _selectedIndex;

        protected string _serialPort;

        protected DelegateCommand<object> _closeCommand;

        private readonly DispatcherTimer _timer;

        public string[] SerialPortNames
        {
            get => _serialPortNames;
            set => SetProperty(ref _serialPortNames, value);
        }

        public long SelectedIndex
        {
            get => _selectedIndex;
            set => SetProperty(ref _selectedIndex, value);
        }

        public string SerialPort
        {
            get => _serialPort;
            set => SetProperty(ref _serialPort, value);
        }

        public DelegateCommand<object> CloseCommand
        {
            get => _closeCommand;
            set => SetProperty(ref _closeCommand, value);
        }

        public SelectSerialPortViewModel()
        {
            // The list is read once here so that the first Tick has a list to compare against.
            SerialPortNames = System.IO.Ports.SerialPort.GetPortNames();

            _timer = new DispatcherTimer
            {
                Interval = new TimeSpan(0, 0, 1)
            };

            _timer.Tick += Tick;

            _timer.Start();

            CloseCommand = new DelegateCommand<object>(Close);
        }

        /// <summary>
        /// The command parameter must be the Window to close; any other object fails the cast.
        /// </summary>
        private void Close(object obj)
        {
            ((Window)obj).Close();
        }

        public void StopTimer()
        {
            _timer.Stop();
        }

        private void Tick(object sender, EventArgs e)
        {
            // SequenceEqual is order-sensitive, so a reordered port list also counts as a change.
            var result = System.IO.Ports.SerialPort.GetPortNames().SequenceEqual(_serialPortNames);

            if (result == false)
            {
                // Any change resets the selection to the first entry, since the old index may now
                // point at another port or past the end of the list.
                SelectedIndex = 0;
            }

            SerialPortNames = System.IO.Ports.SerialPort.GetPortNames();

        }
    }
}
