/*
 * Shown when a reboot request fails. Closing then exits without a prompt and with reboot required,
 * so the caller learns a reboot is still outstanding. Quit closes through the router, which is
 * checked for null at construction.
 */
using Interfaces.Core.SystemApi;
using Interfaces.ViewModels;
using System.ComponentModel;
using System.Windows.Input;
using SetupRST.Tools;
using ViewModels.Base;

namespace ViewModels.SetupSteps
{
    public class RestartFailedViewModel : StepViewModelBase, ISetupStepViewModel, INotifyPropertyChanged
    {
        private const string _dataTemplate = "RestartFailedDataTemplate";

        public RestartFailedViewModel(IWizardRouter router)
        {
            
            router.ThrowOnNull(nameof(router));

            QuitCommand = new RelayCommand(router.Close);

            CloseReason.ShouldPromptOpened = false;
            CloseReason.CloseRetCode = WindowsError.ERROR_SUCCESS_REBOOT_REQUIRED;
        }

        public string DataTemplate => _dataTemplate;
        public ICommand QuitCommand { get; }
    }
}
