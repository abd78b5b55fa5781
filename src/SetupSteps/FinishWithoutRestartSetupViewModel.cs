/*
 * Final step when setup succeeded without needing a reboot. Its close reason exits with success
 * and no confirmation prompt, and OK only asks the router to close, so leaving this step never
 * opens the close dialog.
 */
using Interfaces.Core.SystemApi;
using Interfaces.ViewModels;
using System.ComponentModel;
using System.Windows.Input;
using ViewModels.Base;

namespace ViewModels.SetupSteps
{
    public class FinishWithoutRestartSetupViewModel : StepViewModelBase, ISetupStepViewModel, INotifyPropertyChanged
    {
        private const string _dataTemplate = "FinishWithoutRestartDataTemplate";
        private readonly  IWizardRouter _router;

        
        public FinishWithoutRestartSetupViewModel(IWizardRouter router)
        {
            _router = router;

            CloseReason.ShouldPromptOpened = false;
            CloseReason.CloseRetCode = WindowsError.ERROR_SUCCESS;

            OkCommand = new RelayCommand(_router.Close);
        }

        public string DataTemplate => _dataTemplate;
        public ICommand OkCommand { get; }
       
    }
}
