/*
 * Backs the title-bar save button. It shows or hides the button on
 * OnSaveButtonVisibilityChangedEvent and saves the selected configuration as JSON. Save follows
 * the same rules as the side menu's Save: without a Path it asks for a file name through a save
 * dialog and records it, and with one it overwrites that file and sets a status message.
 */
using Configurator.Events;
using Configurator.Services;
using CommonServiceLocator;
using Microsoft.Win32;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.IO;
using System.Windows;

namespace Configurator.ViewModels
{
    public class TitleBarMenuViewModel : BindableBase
    {
        protected Visibility _saveButtonVisibility;

        protected DelegateCommand _saveCommand;

        public Visibility SaveButtonVisibility
        {
            get => _saveButtonVisibility;
            set => SetProperty(ref _saveButtonVisibility, value);
        }

        public DelegateCommand SaveCommand
        {
            get => _saveCommand;
            set => SetProperty(ref _saveCommand, value);
        }

        public TitleBarMenuViewModel(IEventAggregator eventAggregator)
        {
            SaveCommand = new DelegateCommand(Save);

            eventAggregator.GetEvent<OnSaveButtonVisibilityChangedEvent>().Subscribe(OnSaveButtonVisibilityChanged);
        }

        private void Save()
        {
            // A null Path means the configuration has not yet been tied to a file, so a dialog is
            // needed first.
            if (ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration.Path == null)
            {
                var saveFileDialog = new SaveFileDialog
                {
                    DefaultExt = ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration.Type
                };

                saveFileDialog.Filter = "Vector One Configuration Files (.vectorone)|*.vectorone";

                // Cancelling the dialog leaves Path null, so the next save asks again.
                var result = saveFileDialog.ShowDialog();


                if (result.HasValue && result.Value == true)
                {
                    var configurationService = ServiceLocator.Current.GetInstance<ConfigurationService>();

                    // Storing the path first means later saves take the else branch and write
                    // without a dialog.
                    configurationService.SelectedConfiguration.Path = saveFileDialog.FileName;


                    File.WriteAllText(saveFileDialog.FileName, JsonConvert.SerializeObject(ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration));
                }
            }
            else
            {
                File.WriteAllText(ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration.Path, JsonConvert.SerializeObject(ServiceLocator.Current.GetInstance<ConfigurationService>().SelectedConfiguration));

                // Only this branch sets the status text; a save through the dialog shows no
                // message.
                ServiceLocator.Current.GetInstance<ProgressBarViewModel>().Message = "Збережено";
            }
        }

        private void OnSaveButtonVisibilityChanged(Visibility obj)
        {
            SaveButtonVisibility = obj;
        }
    }
}
