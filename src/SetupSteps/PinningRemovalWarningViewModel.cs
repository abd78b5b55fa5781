/*
 * Backs a warning step that sits between the driver-setup warning note and the UI installation
 * step. It gives the view a fixed data template name and sends Next forward, Back to the note and
 * Cancel to closing through the injected router.
 */
using System.Runtime.CompilerServices;
using System.Windows.Input;
using ViewModels.Base;
using Interfaces.ViewModels;

namespace ViewModels.SetupSteps
{
    public class PinningRemovalWarningViewModel : StepViewModelBase
    {
        private readonly IWizardRouter _router;

        private const string _dataTemplate = "PinningRemovalWarningDataTemplate";
        public string DataTemplate => _dataTemplate;

        public ICommand NextCommand { get; }

        public ICommand BackCommand { get; }

        public ICommand CancelCommand { get; }

        public PinningRemovalWarningViewModel(IWizardRouter router)
        {
            _router = router;

            NextCommand = new RelayCommand(
                       () => { _router.MoveToStep(_router.UiInstallationViewModel); });

            BackCommand = new RelayCommand(
                         () => { _router.MoveToStep(_router.DriverSetupWarningNoteViewModel); });

            // Cancel binds the router's Close method directly, so it stays tied to the
            // constructor's router.
            CancelCommand = new RelayCommand(_router.Close);
        }
    }
}
