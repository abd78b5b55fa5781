/*
 * Backs the setup step that reports whether the operating system and platform are supported: both
 * values are read once from the platform configuration at construction, and Next, Back and Cancel
 * route through the wizard router to the license step, the welcome step, or closing the wizard.
 */
namespace ViewModels.SetupSteps
{
    using Base;
    using Interfaces.ViewModels;
    using System.ComponentModel;
    using System.Windows.Input;
    using Interfaces.Core.Platform;

    public class UnsupportedProductDetectionViewModel : StepViewModelBase, ISetupStepViewModel, INotifyPropertyChanged
    {
        private const string _dataTemplate = "UnsupportedProductDetectionDataTemplate";
        private readonly IWizardRouter _router;
        private readonly IPlatformConfiguration _platformConfiguration;

        public UnsupportedProductDetectionViewModel(IWizardRouter router, IPlatformConfiguration platformConfiguration)
        {
            this._router = router;
            this._platformConfiguration = platformConfiguration;
            this.NextCommand = new RelayCommand(this.Next);
            this.BackCommand = new RelayCommand(this.Back);
            // Cancel calls the router's Close directly, with no step-specific handling.
            this.CancelCommand = new RelayCommand(_router.Close);
            // Both flags are read only here and have getters alone, so the step keeps its
            // construction-time values.
            this.IsOsSupported = _platformConfiguration.IsOsSupported();
            this.IsPlatformSupported = _platformConfiguration.IsPlatformSupported;
        }

        public string DataTemplate { get { return _dataTemplate; } }

        public bool IsOsSupported { get; }

        public bool IsPlatformSupported {get;}

        public ICommand NextCommand { get; }

        public ICommand BackCommand { get; }

        public ICommand CancelCommand { get; }

        private void Next()
        {
            _router.MoveToStep(_router.LicenseStepViewModel);
        }

        private void Back()
        {
            _router.MoveToStep(_router.WelcomeViewModel);
        }
    }
}
