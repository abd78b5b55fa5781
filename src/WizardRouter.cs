/*
 * Drives navigation between wizard steps and sends the outcome of a setup task to the right final
 * step. Each step property asks the factory for a new view model, passing this router and the
 * shared setup config. MoveToStep and the error helpers hand the chosen step to the injected
 * switch action, and Close calls the injected close action. The AfterSetup overloads await the
 * setup task. On success they show a finish step, either the one given or one chosen from the
 * warnings and the need for a reboot. A failed result shows its fatal error codes, and a thrown
 * exception shows the failure step for it.
 */
using Interfaces;
using Interfaces.Core;
using Interfaces.Core.SystemApi;
using Interfaces.SetupProcedures;
using Interfaces.ViewModels;
using System;
using System.Threading.Tasks;
using Tools;

namespace ViewModels
{
    public class WizardRouter : IWizardRouter
    {
        private readonly Action<ISetupStepViewModel> _switchToView;
        private readonly Action _closeAction;
        private readonly ISetupConfig _setupConfig;
        private readonly ISetupStepViewModelsFactory _stepsFactory;
        private readonly IErrorCodesHandler _errorCodesHandler;

        public WizardRouter(ISetupStepViewModelsFactory stepsFactory,
                            ISetupConfig setupConfig,
                            IErrorCodesHandler errorCodesHandler,
                            Action<ISetupStepViewModel> switchToView,
                            Action closeAction)
        {
            _setupConfig = setupConfig;
            _stepsFactory = stepsFactory;
            _switchToView = switchToView;
            _closeAction = closeAction;
            _errorCodesHandler = errorCodesHandler;
        }

        /// <summary>
        /// These are expression-bodied, so every read builds a new instance; two reads never return
        /// the same object.
        /// </summary>
        public ISetupStepViewModel WelcomeViewModel => _stepsFactory.CreateWelcomeViewModel(this);
        public ISetupStepViewModel LicenseStepViewModel => _stepsFactory.CreateLicenseStepViewModel(this, _setupConfig);
        public ISetupStepViewModel ModeChooseStepViewModel => _stepsFactory.CreateModeChooseStepViewModel(this, _setupConfig);
        public ISetupStepViewModel DriverSetupWarningNoteViewModel => _stepsFactory.CreateDriverSetupWarningNoteViewModel(this, _setupConfig);
        public ISetupStepViewModel UiInstallationViewModel => _stepsFactory.CreateUiInstallationViewModel(this, _setupConfig);

        public ISetupStepViewModel ProgressViewModel => _stepsFactory.CreateProgressViewModel(this);
        public ISetupStepViewModel FinishViewModel => _stepsFactory.CreateFinishViewModel(this);
        public ISetupStepViewModel FinishWithoutRestartViewModel => _stepsFactory.CreateFinishSetupWithoutRestartViewModel(this);
        public ISetupStepViewModel RestartFailedViewModel => _stepsFactory.CreateRestartFailedViewModel(this);
        public ISetupStepViewModel RestartToSafeModeViewModel => _stepsFactory.CreateRestartToSafeModeViewModel(this);

        public void MoveToStep(ISetupStepViewModel step)
        {
            _switchToView(step);
        }

        public void MoveToErrorStep(Exception ex)
        {
            var errorView = _stepsFactory.CreateSetupFailedViewModel(ex, _closeAction);
            _switchToView(errorView);
        }

        /// <summary>
        /// Used when the caller already knows the finish step; warnings in a successful result are
        /// not examined here.
        /// </summary>
        public async Task AfterSetup(Task<ISetupResult> setupTask, ISetupStepViewModel finishView)
        {
            try
            {
                // Awaiting rethrows the task's first exception rather than an AggregateException.
                // The catch below also covers errors thrown while building or switching to the
                // next step.
                var setupResult = await setupTask;
                if (setupResult.IsSuccessful)
                {
                    MoveToStep(finishView);
                    return;
                }

                var errors = _errorCodesHandler.GetFatalErrors(setupResult.Errors);
                MoveToErrorStep(errors);
            }
            catch (Exception error)
            {
                MoveToErrorStep(error);
            }
        }

        public async Task AfterSetup(Task<ISetupResult> setupTask)
        {
            try
            {
                var setupResult = await setupTask;
         
                if (setupResult.IsSuccessful)
                {
                    
                    // For a successful result with no user warnings, NeedReboot true leads to the
                    // finish step and false leads to the finish-without-restart step. Any warnings
                    // lead to the warnings step, which carries the reboot flag.
                    var warningsCodes = _errorCodesHandler.GetWarningCodesForUser(setupResult.Errors);
                    if (warningsCodes.IsEmpty())
                    {
                        if (setupResult.NeedReboot)
                        {
                            MoveToStep(FinishViewModel);
                        }
                        else
                        {
                            MoveToStep(FinishWithoutRestartViewModel);
                        }

                    }
                    else
                    {
                        MoveToWarning(setupResult.NeedReboot, warningsCodes);
                    }

                    return;
                }

                // A result that is not successful goes to the failure step with whatever
                // GetFatalErrors returns, even if that is empty.
                var errors = _errorCodesHandler.GetFatalErrors(setupResult.Errors);
                MoveToErrorStep(errors);
            }
            catch (Exception error)
            {
                MoveToErrorStep(error);
            }
        }

        public void Close()
        {
            _closeAction();
        }
        
        private void MoveToWarning(bool needReboot, System.Collections.Generic.IEnumerable<InternalErrorCode> warnings)
        {
            // The warnings step is built before the template check, so its constructor runs even
            // when the step is not shown.
            var warningsStep = _stepsFactory.CreateSetupWarningsViewModel(this, needReboot, warnings);
            // With no template left after filtering, the step has already moved on to a finish step.
            if (!_errorCodesHandler.GetFilteredWarningsDataTemplates(warnings).IsEmpty())
            {
                MoveToStep(warningsStep);
            }
        }

        /// <summary>
        /// Mirrors the exception overload: the failure step gets this router's close action as its
        /// Quit command.
        /// </summary>
        private void MoveToErrorStep(System.Collections.Generic.IEnumerable<InternalErrorCode> codes)
        {
            var errorView = _stepsFactory.CreateSetupFailedViewModel(codes, _closeAction);
            _switchToView(errorView);
        }
    }
}
