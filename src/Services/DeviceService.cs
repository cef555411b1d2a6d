/*
 * Singleton list of the configurable devices, seeded with one Vector One entry whose ViewType is
 * VectorOneView, together with the device chosen by the user. SetProperty raises change
 * notifications so bindings follow both properties.
 */
using System.Collections.ObjectModel;
using Configurator.Models;
using Configurator.Views;
using Prism.Mvvm;

namespace Configurator.Services
{
    /// <summary>
    /// The devices the program can configure and the one chosen.
    /// </summary>
    public class DeviceService : BindableBase
    {
        protected ObservableCollection<Device> _devices;

        protected Device _selectedDevice;

        public ObservableCollection<Device> Devices
        {
            get => _devices;
            set => SetProperty(ref _devices, value);
        }

        public Device SelectedDevice
        {
            get => _selectedDevice;
            set => SetProperty(ref _selectedDevice, value);
        }

        public DeviceService()
        {
            // VectorOne must be assignable to Device to sit in this list.
            Devices = new ObservableCollection<Device> { new VectorOne { Name = "Vector One", ViewType = typeof(VectorOneView) } };
        }
    }
}
