/*
 * Holds the state of the status-bar progress bar and its message: range, current value,
 * visibility, the name of the running operation and the serial port in use. A non-empty Message
 * starts or restarts a ten-second DispatcherTimer whose tick empties the message, so each status
 * text stays up for ten seconds after it was last set. StatusBarViewModel reads Operation to
 * decide which device operation to stop.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Prism.Mvvm;

namespace Configurator.ViewModels
{
    public class ProgressBarViewModel : BindableBase
    {
        protected long _maximum;

        protected string _message;

        protected long _minimum;

        protected int _value;

        protected Visibility _visibility = Visibility.Collapsed;

        protected string _operation = string.Empty;

        protected string _serialPort;

        private DispatcherTimer timer;

        public ProgressBarViewModel()
        {
            timer = new DispatcherTimer();

            timer.Tick += TimerTick;

            // TimeSpan(hours, minutes, seconds), so this is a ten-second interval.
            timer.Interval = new TimeSpan(0, 0, 10);
        }

        private void TimerTick(object sender, EventArgs e)
        {
            Message = string.Empty;
        }


        public long Maximum
        {
            get => _maximum;
            set => SetProperty(ref _maximum, value);
        }

        public string Message
        {
            get => _message;
            set
            {
                SetProperty(ref _message, value);

                // Setting an empty message, which the tick itself does, returns before touching
                // the timer.
                if (value.Equals(string.Empty)) { return; }

                // Stop followed by Start resets the countdown, so a new message gets the full ten
                // seconds even while an older one is still showing.
                if (timer.IsEnabled)
                {
                    timer.Stop();
                    timer.Start();
                }
                else
                {
                    timer.Start(); 
                }
            }
        }

        public long Minimum
        {
            get => _minimum;
            set => SetProperty(ref _minimum, value);
        }

        public int Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        public Visibility Visibility
        {
            get => _visibility;
            set => SetProperty(ref _visibility, value);
        }

        public string Operation
        {
            get => _operation;
            set => SetProperty(ref _operation, value);
        }

        public string SerialPort
        {
            get => _serialPort;
            set => SetProperty(ref _serialPort, value);
        }
    }
}
