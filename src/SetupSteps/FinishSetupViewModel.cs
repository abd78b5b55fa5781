/*
 * Final step after a successful setup that needs a reboot. Its close reason starts as "prompt,
 * then exit with reboot required", so closing without restarting asks for confirmation. Restart
 * asks the system to reboot. If that fails, it moves to the restart-failed step. If it succeeds,
 * it switches to no prompt and reboot initiated, then closes.
 */
using Interfaces.Core.SystemApi;
using Interfaces.ViewModels;
using System.ComponentModel;
using System.Windows.Input;
using ViewModels.Base;

namespace ViewModels.SetupSteps
{
    public class FinishSetupViewModel : StepViewModelBase, ISetupStepViewModel, INotifyPropertyChanged
    {
        private const string _dataTemplate = "FinishSetupDataTemplate";
        private const string _closeWarningResourceKey = "CLOSE_RESTART_APP_PROMPT";

        private readonly ISystemRestartApi _systemRestartApi;

        private readonly IWizardRouter _router;

        public FinishSetupViewModel(ISystemRestartApi systemRestartApi, IWizardRouter router)
        {
            _router = router;
            _systemRestartApi = systemRestartApi;

            CloseReason.CloseInformationKey = _closeWarningResourceKey;
            CloseReason.CloseRetCode = WindowsError.ERROR_SUCCESS_REBOOT_REQUIRED;
            CloseReason.ShouldPromptOpened = true;

            RestartCommand = new RelayCommand(Restart);
        }

        public string DataTemplate => _dataTemplate;
        public ICommand RestartCommand { get; }

        private void Restart()
        {
            if (!_systemRestartApi.RestartSystem())
            {
                _router.MoveToStep(_router.RestartFailedViewModel);
                return;
            }

            // This is updated before Close, so anything that reads CloseReason while closing sees
            // reboot initiated and no prompt.
            CloseReason.ShouldPromptOpened = false;
            CloseReason.CloseRetCode = WindowsError.ERROR_SUCCESS_REBOOT_INITIATED;

            _router.Close();
        }
    }
}
