/*
 * Keeps the wizard step currently on screen and decides how a close request ends the application.
 * SwitchStep replaces the step and raises a change notice so the view can rebind. CloseCommand and
 * InvokeApplicationClose both read the current step's CloseReason: they either open a confirmation
 * dialog or call the injected close action at once with the step's return code. The dialog's Yes
 * closes with that same code, and No only hides the dialog. A step must be set before any close is
 * requested, because both close paths dereference CurrentStep.
 */
using Interfaces.Core.SystemApi;
using Interfaces.ViewModels;
using System;
using System.Windows.Input;
using ViewModels.Base;

namespace ViewModels
{
    public class MainViewModel : NotifyPropertyChanged, IMainViewModel
    {
        /// <summary>
        /// Receives the Windows error code the process should end with; what closing actually does
        /// is up to whoever supplies this action.
        /// </summary>
        private readonly Action<WindowsError> _closeAction;

        private ISetupStepViewModel _currentStep;

        private bool _isCloseDialogOpened;
        private bool _isLoadingPanelOpened;

        public MainViewModel(Action<WindowsError> closeAction)
        {
            _closeAction = closeAction;

            YesCommand = new RelayCommand(CloseApp);
            NoCommand = new RelayCommand(() => IsCloseDialogOpened = false);
            CloseCommand = new RelayCommand(OpenCloseDialog);
        }

        public ISetupStepViewModel CurrentStep
        {
            get => _currentStep;
            private set
            {
                if (_currentStep != value)
                {
                    _currentStep = value;
                    OnPropertyChanged(nameof(CurrentStep));
                }
            }
        }

        public bool IsCloseDialogOpened
        {
            get => _isCloseDialogOpened;

            set
            {
                if (_isCloseDialogOpened != value)
                {
                    _isCloseDialogOpened = value;
                    OnPropertyChanged(nameof(IsCloseDialogOpened));
                }
            }
        }

        public bool IsLoadingPanelOpened
        {
            get => _isLoadingPanelOpened;

            set
            {
                if (_isLoadingPanelOpened != value)
                {
                    _isLoadingPanelOpened = value;
                    OnPropertyChanged(nameof(IsLoadingPanelOpened));
                }
            }
        }

        public ICommand CloseCommand { get; }
        public ICommand YesCommand { get; }
        public ICommand NoCommand { get; }

        public void InvokeApplicationClose()
        {
            OpenCloseDialog();
        }

        public void SwitchStep(ISetupStepViewModel nextStepViewModel)
        {
            CurrentStep = nextStepViewModel;
        }

        private void CloseApp()
        {
            // The code is read when Yes is pressed, not when the dialog was opened, so a step that
            // changes its CloseReason in between closes with the newer code.
            _closeAction(CurrentStep.CloseReason.CloseRetCode);
        }

        private void OpenCloseDialog()
        {
            // When a prompt is wanted, only the dialog flag is set here, and the close action
            // waits for YesCommand.
            if (CurrentStep.CloseReason.ShouldPromptOpened)
            {
                IsCloseDialogOpened = true;
            }
            else
            {
                _closeAction(CurrentStep.CloseReason.CloseRetCode);
            }
        }
    }
}
