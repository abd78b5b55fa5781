/*
 * Declares the contracts between the steps, the router and the factory. The router exposes one
 * property per fixed step and switches the shown step with MoveToStep. The factory builds each
 * step with the router and, for steps that record choices, the setup config. Warning and failure
 * steps are not router properties; the factory builds them from result codes or an exception.
 */
using Interfaces;
using Interfaces.Core;
using Interfaces.Core.SystemApi;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Interfaces.ViewModels
{
    /// <summary>
    /// How the wizard closes from a step: with or without a prompt, which prompt text, and which
    /// exit code. A new reason asks for the general close prompt and reports a user exit.
    /// </summary>
    public class CloseReason
    {
        /// <summary>
        /// The defaults give a prompted close that exits as a user exit. A step can change them,
        /// and the tests show the finish step's key is CLOSE_RESTART_APP_PROMPT.
        /// </summary>
        public bool ShouldPromptOpened { get; set; } = true;
        public WindowsError CloseRetCode { get; set; } = WindowsError.ERROR_INSTALL_USEREXIT;
        public string CloseInformationKey { get; set; } = "CLOSE_APP_PROMPT";
    }

    public interface ISetupStepViewModel
    {
        /// <summary>
        /// The console shell reads CloseInformationKey from here when the close dialog opens.
        /// </summary>
        CloseReason CloseReason { get; }
        string DataTemplate { get; }
        /// <summary>
        /// The shell refuses Close while this is false, for example on the progress and safe-mode
        /// restart steps.
        /// </summary>
        bool IsCloseEnabled { get; }
    }

    public interface IMainViewModel
    {
    }

    public interface IWizardRouter
    {
        ISetupStepViewModel WelcomeViewModel { get; }
        ISetupStepViewModel LicenseStepViewModel { get; }
        ISetupStepViewModel ModeChooseStepViewModel { get; }
        ISetupStepViewModel DriverSetupWarningNoteViewModel { get; }
        ISetupStepViewModel UiInstallationViewModel { get; }
        ISetupStepViewModel ProgressViewModel { get; }
        ISetupStepViewModel FinishViewModel { get; }
        ISetupStepViewModel FinishWithoutRestartViewModel { get; }
        ISetupStepViewModel RestartFailedViewModel { get; }
        ISetupStepViewModel RestartToSafeModeViewModel { get; }

        /// <summary>
        /// Program calls this once with WelcomeViewModel to show the first step.
        /// </summary>
        void MoveToStep(ISetupStepViewModel step);
        Task AfterSetup(Task<ISetupResult> setupTask, ISetupStepViewModel finishView);
        Task AfterSetup(Task<ISetupResult> setupTask);
        void Close();
    }

    public interface ISetupStepViewModelsFactory
    {
        ISetupStepViewModel CreateWelcomeViewModel(IWizardRouter router);
        ISetupStepViewModel CreateLicenseStepViewModel(IWizardRouter router, ISetupConfig setupConfig);
        ISetupStepViewModel CreateModeChooseStepViewModel(IWizardRouter router, ISetupConfig setupConfig);
        ISetupStepViewModel CreateDriverSetupWarningNoteViewModel(IWizardRouter router, ISetupConfig setupConfig);
        ISetupStepViewModel CreateUiInstallationViewModel(IWizardRouter router, ISetupConfig setupConfig);
        ISetupStepViewModel CreateProgressViewModel(IWizardRouter router);
        ISetupStepViewModel CreateFinishViewModel(IWizardRouter router);
        ISetupStepViewModel CreateFinishSetupWithoutRestartViewModel(IWizardRouter router);
        ISetupStepViewModel CreateRestartFailedViewModel(IWizardRouter router);
        ISetupStepViewModel CreateRestartToSafeModeViewModel(IWizardRouter router);
        /// <summary>
        /// needReboot picks the finish step shown after the last warning, as the warnings test
        /// shows.
        /// </summary>
        ISetupStepViewModel CreateSetupWarningsViewModel(IWizardRouter router, bool needReboot, IEnumerable<InternalErrorCode> warningCodes);
        /// <summary>
        /// Failure steps get a close action instead of the router.
        /// </summary>
        ISetupStepViewModel CreateSetupFailedViewModel(Exception exception, Action closeAction);
        ISetupStepViewModel CreateSetupFailedViewModel(IEnumerable<InternalErrorCode> codes, Action closeAction);
    }
}
