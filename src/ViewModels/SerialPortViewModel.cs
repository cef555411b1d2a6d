/*
 * Keeps a list of serial port names refreshed once a second and selects the first port when none
 * has been chosen yet.
 */
using Prism.Events;
using Prism.Mvvm;
using System;
using System.IO.Ports;
using System.Windows.Threading;

namespace Configurator.ViewModels
{
    public class SerialPortViewModel : BindableBase
    {
        protected string[] _serialPortNames;

        protected string _selected;

        protected DispatcherTimer _timer;

        public string[] SerialPortNames
        {
            get => _serialPortNames;
            set => SetProperty(ref _serialPortNames, value);
        }

        public string Selected
        {
            get => _selected;
            set => SetProperty(ref _selected, value);
        }

        public SerialPortViewModel()
        {
            // TimeSpan(days, hours, minutes, seconds), so this is a one-second poll that starts
            // along with the object.
            _timer = new DispatcherTimer
            {
                Interval = new TimeSpan(0, 0, 0, 1),
            };
            _timer.Tick += OnTimerTick;
            _timer.Start();
        }

        protected void OnTimerTick(object sender, EventArgs e)
        {
            SerialPortNames = SerialPort.GetPortNames();
            // Only an empty selection is filled: once a port is chosen, later polls leave Selected
            // as it is, and with no ports it stays null.
            if (Selected == null)
            {
                if (SerialPortNames.Length > 0)
                {
                    Selected = SerialPortNames[0];
                }
            }
        }
    }
}
