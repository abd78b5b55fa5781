/*
 * Shows the licence text and, once it is accepted, picks the next step from the platform's
 * capabilities. IsLicenseAccepted drives IsNextEnabled, which is true only when acceptance is
 * exactly true. Next tests VMD support first, then AHCI, then a RAID class device together with
 * RAID support. The first match sets ConfiguredMode and routes to the driver warning note. The
 * exception is AHCI with a RAID switch, which routes to the mode choice step instead. If nothing
 * matches, Next does nothing and the wizard stays here.
 */
using Interfaces;
using Interfaces.Core;
using Interfaces.Core.Platform;
using Interfaces.ViewModels;
using System.ComponentModel;
using System.Windows.Input;
using ViewModels.Base;

namespace ViewModels.SetupSteps
{
    public class LicenseStepViewModel : StepViewModelBase, ISetupStepViewModel, INotifyPropertyChanged
    {
        private const string _dataTemplate = "LicenseViewDataTemplate";

        private bool _isNextEnabled;

        private bool? _isLicenseAccepted = false;

        private readonly IWizardRouter _router;
        private readonly ISetupConfig _setupConfig;
        private readonly IPlatformConfiguration _platformConfiguration;

        public LicenseStepViewModel(
            ILicenseLoader licenseLoader,
            IPlatformConfiguration platformConfiguration,
            ISetupConfig setupConfig,
            IWizardRouter router)
        {
            // The text is read once, at construction; the property never changes afterwards.
            LicenseContent = licenseLoader.LicenseContent;

            _setupConfig = setupConfig;
            _router = router;
            _platformConfiguration = platformConfiguration;

            NextCommand = new RelayCommand(Next);
            BackCommand = new RelayCommand(() => _router.MoveToStep(router.WelcomeViewModel));
            CancelCommand = new RelayCommand(_router.Close);
        }

        public string DataTemplate => _dataTemplate;

        public string LicenseContent { get; }

        public bool IsNextEnabled
        {
            set
            {
                if (_isNextEnabled != value)
                {
                    _isNextEnabled = value;
                    OnPropertyChanged(nameof(IsNextEnabled));
                }
            }

            get => _isNextEnabled;
        }

        public bool? IsLicenseAccepted
        {
            set
            {
                if (_isLicenseAccepted != value)
                {
                    _isLicenseAccepted = value;
                    // This is derived before IsLicenseAccepted raises its own notice. For example,
                    // checking the box (true) enables Next, while unchecking it (false) or an
                    // indeterminate null disables it.
                    IsNextEnabled = (_isLicenseAccepted == true);

                    OnPropertyChanged(nameof(IsLicenseAccepted));
                }
            }

            get => _isLicenseAccepted;
        }

        public ICommand CancelCommand { get; }
        public ICommand NextCommand { get; }
        public ICommand BackCommand { get; }

        private void Next()
        {
            if (_platformConfiguration.IsVmdSupported)
            {
                _setupConfig.ConfiguredMode = SetupMode.VMD;

                _router.MoveToStep(_router.DriverSetupWarningNoteViewModel);
            }
            else if (_platformConfiguration.IsAhciSupported)
            {
                // With a RAID switch the user makes the choice, so ConfiguredMode is not written
                // here; the mode choice step writes it.
                if (_platformConfiguration.IsRaidSwitchAvailable)
                {
                    _router.MoveToStep(_router.ModeChooseStepViewModel);
                }
                else
                {
                    _setupConfig.ConfiguredMode = SetupMode.AHCI;
                    _router.MoveToStep(_router.DriverSetupWarningNoteViewModel);
                }
            }
            else if (_platformConfiguration.IsIntelRaidClassDevicePresent &&
                     _platformConfiguration.IsRaidSupported)
            {
                _setupConfig.ConfiguredMode = SetupMode.RST;

                _router.MoveToStep(_router.DriverSetupWarningNoteViewModel);
            }
        }
    }
}
