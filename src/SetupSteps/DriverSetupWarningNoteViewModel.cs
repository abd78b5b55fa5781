using Interfaces;
using Interfaces.Core;
using Interfaces.Core.Platform;
using Interfaces.ViewModels;
using System.ComponentModel;
using System.Windows.Input;
using ViewModels.Base;

namespace ViewModels.SetupSteps
{
    /// <summary>
    /// Last confirmation before installation starts. Back must return to the step the user actually
    /// came from.
    /// </summary>
    public class DriverSetupWarningNoteViewModel : StepViewModelBase, ISetupStepViewModel, INotifyPropertyChanged
    {
        private const string _dataTemplate = "DriverSetupWarningNoteDataTemplate";

        private readonly ISetupConfig _setupConfig;
        private readonly IWizardRouter _router;
        private readonly IPlatformConfiguration _platformConfiguration;

        public DriverSetupWarningNoteViewModel(ISetupConfig setupConfig, IPlatformConfiguration platformConfiguration, IWizardRouter router)
        {
            _setupConfig = setupConfig;
            _router = router;
            _platformConfiguration = platformConfiguration;

            NextCommand = new RelayCommand(() => _router.MoveToStep(_router.UiInstallationViewModel));
            BackCommand = new RelayCommand(Back);
            CancelCommand = new RelayCommand(_router.Close);
        }

        public string DataTemplate => _dataTemplate;
        public ICommand NextCommand { get; }
        public ICommand BackCommand { get; }
        public ICommand CancelCommand { get; }

        /// <summary>
        /// RAID, or AHCI on a platform with a RAID switch, means the mode choice step was shown, so
        /// Back returns there. VMD and RST modes, and an AHCI mode set automatically without a RAID
        /// switch, came straight from the licence step, so Back returns to it.
        /// </summary>
        private void Back()
        {
            if (_setupConfig.ConfiguredMode == SetupMode.RAID ||
                (_setupConfig.ConfiguredMode == SetupMode.AHCI && _platformConfiguration.IsRaidSwitchAvailable))
            {
                _router.MoveToStep(_router.ModeChooseStepViewModel);
                return;
            }
            _router.MoveToStep(_router.LicenseStepViewModel);
        }
    }
}
