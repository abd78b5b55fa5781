/*
 * Backs a warning step that sits between the welcome and license steps. It gives the view a fixed
 * data template name and support link, and sends Next to the license step, Back to the welcome
 * step and Cancel to closing, all through the injected router.
 */
using Interfaces.ViewModels;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using ViewModels.Base;


namespace ViewModels.SetupSteps
{
    public class NGSAWarningViewModel : StepViewModelBase
    {

        private readonly IWizardRouter _router;

        private const string _dataTemplate = "NGSAWarningDataTemplate";
        private const string _supportHyperlink = "https://support.example/articles/000057951";
        public string DataTemplate => _dataTemplate;
        public string SupportHyperlink => _supportHyperlink;
        public ICommand NextCommand { get; }

        public ICommand BackCommand { get; }

        public ICommand CancelCommand { get; }

        public NGSAWarningViewModel(IWizardRouter router)
        {
            _router = router;

            NextCommand = new RelayCommand(
                       () => { _router.MoveToStep(_router.LicenseStepViewModel); });

            BackCommand = new RelayCommand(
                         () => { _router.MoveToStep(_router.WelcomeViewModel); });

            // Close is bound as a method group, so it is tied to the router passed in at
            // construction.
            CancelCommand = new RelayCommand(_router.Close);

        }
    }
}
