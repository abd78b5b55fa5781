/*
 * Presents the welcome step with the kit version and any upgrade or downgrade. If a UI is already
 * installed, Next stays disabled until the user checks the uninstall box. Next moves to the
 * license step, and Cancel closes the wizard.
 */
using System.Windows.Input;

using Interfaces.SetupProcedures;
using Interfaces.ViewModels;

using ViewModels.Base;

namespace ViewModels.SetupSteps
{
    /// <summary>
    /// View model for the WelcomeStepView.
    /// </summary>
    /// <seealso cref="ViewModels.SetupSteps.StepViewModelBase" />
    /// <seealso cref="Interfaces.ViewModels.ISetupStepViewModel" />
    public class WelcomeStepViewModel : StepViewModelBase, ISetupStepViewModel
    {
        /// <summary>
        /// Starts as null, so with a UI installed Next begins disabled.
        /// </summary>
        private bool? _isUiUninstalChecked;

        public WelcomeStepViewModel(string kitVersion, VersionChange versionChangeState, bool isUiInstalled, IWizardRouter router)
        {
            CancelCommand = new RelayCommand(router.Close);
            NextCommand = new RelayCommand(() => router.MoveToStep(router.LicenseStepViewModel));
            KitVersion = kitVersion;
            // An installed UI hides the version change; for example, an installed UI with Upgrade
            // gives false for both flags.
            IsDowngrade = !isUiInstalled && versionChangeState == VersionChange.Downgrade;
            IsUpgrade = !isUiInstalled && versionChangeState == VersionChange.Upgrade;
            IsUiInstalled = isUiInstalled;
        }

        public string DataTemplate => "WelcomeViewDataTemplate";
        public ICommand CancelCommand { get; }
        public ICommand NextCommand { get; }
        public string KitVersion { get; }
        public bool IsDowngrade { get; }
        public bool IsUiInstalled { get; }
        public bool IsUpgrade { get; }

        public bool? IsUiUninstallChecked
        {
            get => _isUiUninstalChecked;
            set
            {
                if (_isUiUninstalChecked != value)
                {
                    _isUiUninstalChecked = value;
                    OnPropertyChanged(nameof(IsUiUninstallChecked));
                    // IsNextEnabled has no setter of its own, so the view learns of its change
                    // only from this notification.
                    OnPropertyChanged(nameof(IsNextEnabled));
                }
            }
        }

        /// <summary>
        /// No UI installed gives true; with a UI installed, the result is true only when the box
        /// holds true, not null or false.
        /// </summary>
        public bool IsNextEnabled => !IsUiInstalled || IsUiUninstallChecked == true;
    }
}
