/*
 * Starts the program: it registers one shared instance each of the event aggregator, the region
 * manager, three services and two view models in a Unity container. It then makes that container
 * available through ServiceLocator, shows the main window and navigates its ContentRegion to the
 * device selection screen.
 */
using System;
using System.IO;
using System.Windows;
using CommonServiceLocator;
using Configurator.Models;
using Configurator.Services;
using Configurator.ViewModels;
using Configurator.Views;
using Newtonsoft.Json;
using Prism.Events;
using Prism.Regions;
using Unity;

namespace Configurator
{
    public partial class App : Application
    {
        /// <summary>
        /// Builds the container before the main window, because its views resolve their view models
        /// and register their region through ServiceLocator while they load.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var container = new UnityContainer();
            // RegisterSingleton makes every resolve of these types return the same object. For
            // example, the configuration a screen stores in ConfigurationService is the one
            // VectorOneViewModel later reads.
            container.RegisterSingleton<IEventAggregator, EventAggregator>();
            container.RegisterSingleton<IRegionManager, RegionManager>();
            container.RegisterSingleton<ConfigurationService>();
            container.RegisterSingleton<DeviceService>();
            container.RegisterSingleton<OutputService>();
            container.RegisterSingleton<ProgressBarViewModel>();
            container.RegisterSingleton<SerialPortViewModel>();
            // Every new configuration starts from the default configuration file.
            container.RegisterFactory<VectorOneConfiguration>(c => JsonConvert.DeserializeObject<VectorOneConfiguration>(
                File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VectorOne.vectorone"))));

            var serviceLocator = new UnityServiceLocatorAdapter(container);
            ServiceLocator.SetLocatorProvider(() => serviceLocator);

            MainWindow = new MainWindow();
            MainWindow.Show();

            var regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            regionManager.RegisterViewWithRegion("ContentRegion", typeof(SelectDeviceView));
            // The target is the registered view's type name, so nameof keeps the two in step if
            // the class is renamed.
            regionManager.RequestNavigate("ContentRegion", nameof(SelectDeviceView));
        }
    }
}
