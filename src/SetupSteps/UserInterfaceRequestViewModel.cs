/*
 * Asks whether the UI should also be installed, stores the answer in the setup configuration and
 * starts setup. Next writes the checkbox state to the configuration. For a reinstall it keeps this
 * step showing while setup runs; otherwise it first moves the router to the progress step. In both
 * cases the task from RunSetup is handed to the router's AfterSetup. Back returns to the driver
 * setup warning note step, and Cancel closes the wizard.
 */
using System;
using System.Windows.Input;

using Interfaces;
using Interfaces.Core;
using Interfaces.ViewModels;

using ViewModels.Base;

namespace ViewModels.SetupSteps
{
    /// <summary>
    /// View model for the UserInterfaceRequestView.
    /// </summary>
    /// <seealso cref="ViewModels.SetupSteps.StepViewModelBase" />
    /// <seealso cref="Interfaces.ViewModels.ISetupStepViewModel" />
    public class UserInterfaceRequestViewModel : StepViewModelBase, ISetupStepViewModel
    {
        private const string _dataTemplate = "UserInterfaceRequestDataTemplate";
        private readonly ISetupConfig _setupConfig;
        private readonly ISetupModel _setupModel;
        private readonly IWizardRouter _router;
        /// <summary>
        /// Nullable, so the value can also be null; it starts as true.
        /// </summary>
        private bool? _isUIInstallationChecked = true;
        private bool _isNextEnabled = true;

        public UserInterfaceRequestViewModel(ISetupModel setupModel, ISetupConfig setupConfig, IWizardRouter router)
        {
            _setupConfig = setupConfig;
            _setupModel = setupModel;
            _router = router;
            NextCommand = new RelayCommand(Next);
            BackCommand = new RelayCommand(() => _router.MoveToStep(_router.DriverSetupWarningNoteViewModel));
            CancelCommand = new RelayCommand(_router.Close);
        }

        public string DataTemplate => _dataTemplate;

        public bool? IsUiInstallationChecked
        {
            get => _isUIInstallationChecked;
            set
            {
                if (_isUIInstallationChecked != value)
                {
                    _isUIInstallationChecked = value;
                    OnPropertyChanged(nameof(IsUiInstallationChecked));
                }
            }
        }

        /// <summary>
        /// Only Next changes this, and nothing in this class sets it back to true.
        /// </summary>
        public bool IsNextEnabled
        {
            get => _isNextEnabled;
            private set
            {
                if (_isNextEnabled != value)
                {
                    _isNextEnabled = value;
                    OnPropertyChanged(nameof(IsNextEnabled));
                }
            }
        }

        public ICommand NextCommand { get; private set; }

        public ICommand BackCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        /// <summary>
        /// Being async void, the command returns as soon as the first await yields, and it does not
        /// wait for setup to finish.
        /// </summary>
        private async void Next()
        {
            // Only an explicit true schedules the UI; false and null both leave it unscheduled.
            _setupConfig.IsUiInstallationScheduled = IsUiInstallationChecked == true;

            // Reinstall skips the progress step and stays here while setup runs. After setup, the
            // router is given the restart-to-safe-mode step. Next is disabled while it runs, so a
            // second click cannot start another setup.
            if (_setupConfig.ConfiguredMode == SetupMode.Reinstall)
            {
                IsNextEnabled = false;
                // RunSetup is evaluated as an argument, so setup has already started before
                // AfterSetup receives its task.
                await _router.AfterSetup(_setupModel.RunSetup(_setupConfig), _router.RestartToSafeModeViewModel);
            }
            else
            {
                // The progress step is shown before RunSetup is called, and AfterSetup is given no
                // explicit next step on this path.
                _router.MoveToStep(_router.ProgressViewModel);
                await _router.AfterSetup(_setupModel.RunSetup(_setupConfig));
            }
        }
    }
}
