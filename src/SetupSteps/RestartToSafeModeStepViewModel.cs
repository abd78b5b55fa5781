/*
 * Step whose only action is a restart, with IsCloseEnabled set to false. Its close reason stays at
 * whatever the base step provides until a restart succeeds. On success it switches to reboot
 * initiated with no prompt and closes. On failure it routes to the restart-failed step.
 */
using Interfaces.Core.SystemApi;
using Interfaces.ViewModels;
using System.ComponentModel;
using System.Windows.Input;
using ViewModels.Base;

namespace ViewModels.SetupSteps
{
    public class RestartToSafeModeStepViewModel : StepViewModelBase, ISetupStepViewModel, INotifyPropertyChanged
    {
        private const string _dataTemplate = "RestartToSafeModeDataTemplate";

        private readonly IWizardRouter _router;
        private readonly ISystemRestartApi _systemRestartApi;

        public RestartToSafeModeStepViewModel(IWizardRouter router, ISystemRestartApi systemRestartApi)
        {
            _router = router;
            _systemRestartApi = systemRestartApi;

            IsCloseEnabled = false;

            RestartCommand = new RelayCommand(Restart);
        }

        public string DataTemplate => _dataTemplate;
        public ICommand RestartCommand { get; }

        private void Restart()
        {
            if (_systemRestartApi.RestartSystem())
            {
                // These are set before Close, so the closing path reads reboot initiated and skips
                // the prompt.
                CloseReason.CloseRetCode = WindowsError.ERROR_SUCCESS_REBOOT_INITIATED;
                CloseReason.ShouldPromptOpened = false;

                _router.Close();
            }
            else
            {
                _router.MoveToStep(_router.RestartFailedViewModel);
            }
        }
    }
}
