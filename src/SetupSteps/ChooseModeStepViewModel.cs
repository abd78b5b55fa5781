/*
 * Lets the user pick AHCI or RAID, writes the choice into the shared setup config, and then moves
 * to the driver warning note. RAID starts selected. Next checks AHCI first, so if both flags are
 * true AHCI wins. If neither flag is true, the configured mode is left as it was and the wizard
 * still moves on. Back returns to the licence step, and Cancel asks the router to close.
 */
using Interfaces;
using Interfaces.Core;
using Interfaces.ViewModels;
using System.ComponentModel;
using System.Windows.Input;
using ViewModels.Base;

namespace ViewModels.SetupSteps
{
    public class ChooseModeStepViewModel : StepViewModelBase, ISetupStepViewModel, INotifyPropertyChanged
    {
        private const string _dataTemplate = "ChooseModeStepDataTemplate";

        private readonly ISetupConfig _setupConfig;
        private readonly IWizardRouter _router;

        /// <summary>
        /// These are nullable so they can bind to the view, but Next only acts on a value of true,
        /// so null counts as not selected.
        /// </summary>
        private bool? _isModeSetToAHCI = false;
        private bool? _isModeSetToRAID = true;

        public ChooseModeStepViewModel(ISetupConfig setupConfig, IWizardRouter router)
        {
            _setupConfig = setupConfig;
            _router = router;

            NextCommand = new RelayCommand(Next);
            BackCommand = new RelayCommand(() => _router.MoveToStep(_router.LicenseStepViewModel));
            CancelCommand = new RelayCommand(_router.Close);
        }


        public string DataTemplate => _dataTemplate;
        public ICommand NextCommand { get; }
        public ICommand BackCommand { get; }
        public ICommand CancelCommand { get; }
        
        public bool? IsModeSetToAHCI
        {
            get => _isModeSetToAHCI;

            set
            {
                if (_isModeSetToAHCI != value)
                {
                    _isModeSetToAHCI = value;
                    OnPropertyChanged(nameof(IsModeSetToAHCI));
                }
            }
        }

        public bool? IsModeSetToRAID
        {
            get => _isModeSetToRAID;

            set
            {
                if (_isModeSetToRAID != value)
                {
                    _isModeSetToRAID = value;
                    OnPropertyChanged(nameof(IsModeSetToRAID));
                }
            }
        }

        private void Next()
        {
            if (_isModeSetToAHCI == true)
            {
                _setupConfig.ConfiguredMode = SetupMode.AHCI;
            }
            else if (_isModeSetToRAID == true)
            {
                _setupConfig.ConfiguredMode = SetupMode.RAID;
            }

            _router.MoveToStep(_router.DriverSetupWarningNoteViewModel);
        }
    }
}
