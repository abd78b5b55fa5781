/*
 * Builds each wizard step view model on demand. Each step gets the router that will navigate away
 * from it and only the services it uses. Services are held as Lazy values, so each one is created
 * the first time a step that needs it is built, and later steps reuse that same instance. Every
 * Create call returns a new step object, and the router's step properties call these on every
 * read, so returning to a step gives a fresh instance instead of the old one. The failure step has
 * two overloads: one builds it from an exception and one from error codes.
 */
using Interfaces;
using Interfaces.Core;
using Interfaces.Core.LegacyUninstaller;
using Interfaces.Core.Platform;
using Interfaces.Core.SystemApi;
using Interfaces.Logging;
using Interfaces.SetupProcedures;
using Interfaces.ViewModels;
using System;
using System.Collections.Generic;
using ViewModels.SetupSteps;

namespace ViewModels
{
    public class SetupStepViewModelsFactory : ISetupStepViewModelsFactory
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Shown on the welcome step through Version.ToString, which prints only the components
        /// that were supplied, so 1.2.3 prints three parts.
        /// </summary>
        private readonly Version _kitVersion;
        private readonly Lazy<ILicenseLoader> _licenseLoader;
        /// <summary>
        /// These two uninstallers share one interface and are told apart only by their place in the
        /// constructor, so swapping the arguments would still compile.
        /// </summary>
        private readonly Lazy<ILegacyUninstaller> _rstUninstaler;
        private readonly Lazy<ILegacyUninstaller> _optaneUninstaler;
        private readonly Lazy<ISetupModel> _setupModel;
        private readonly Lazy<ISystemRestartApi> _systemRestartApi;
        private readonly Lazy<IPlatformConfiguration> _platformConfiguration;
        private readonly Lazy<IErrorCodesHandler> _errorMessageCreator;
     
        public SetupStepViewModelsFactory(Lazy<ISetupModel> setupModel,
                                          Lazy<ILicenseLoader> licenseLoader,
                                          Lazy<ISystemRestartApi> systemRestartApi,
                                          Lazy<IPlatformConfiguration> platformConfiguration,
                                          Lazy<ILegacyUninstaller> rstUninstaller,
                                          Lazy<ILegacyUninstaller> optaneUninstaller,
                                          ILogger logger,
                                          Version kitVersion,
                                          Lazy<IErrorCodesHandler> errorMessageCreator)
        {
            _licenseLoader = licenseLoader;
            _kitVersion = kitVersion;
            _logger = logger;
            _setupModel = setupModel;
            _systemRestartApi = systemRestartApi;
            _platformConfiguration = platformConfiguration;
            _rstUninstaler = rstUninstaller;
            _optaneUninstaler = optaneUninstaller;
            _errorMessageCreator = errorMessageCreator;
        }

        public ISetupStepViewModel CreateWelcomeViewModel(IWizardRouter router)
        {
            var kitVersion = _kitVersion.ToString();
            // Reading Value here creates the platform configuration if no earlier step has done
            // so.
            var versionChange = _platformConfiguration.Value.VersionChange;
            // A null Lazy or a null Value counts as not installed instead of throwing. Because ||
            // short-circuits, the second uninstaller is not created when the first already reports
            // installed.
            var isObsoleteApplicationPresent = _rstUninstaler?.Value?.IsInstalled == true ||
                                               _optaneUninstaler?.Value?.IsInstalled == true;

            return new WelcomeStepViewModel(kitVersion, versionChange, isObsoleteApplicationPresent, router);
        }

        public ISetupStepViewModel CreateLicenseStepViewModel(IWizardRouter router, ISetupConfig setupConfig)
        {
            // The setup config passed in is the same object later steps read, so the mode this
            // step writes carries forward to the driver warning note.
            return new LicenseStepViewModel(_licenseLoader.Value, _platformConfiguration.Value, setupConfig, router);
        }

        public ISetupStepViewModel CreateModeChooseStepViewModel(IWizardRouter router, ISetupConfig setupConfig)
        {
            return new ChooseModeStepViewModel(setupConfig, router);
        }

        public ISetupStepViewModel CreateDriverSetupWarningNoteViewModel(IWizardRouter router, ISetupConfig setupConfig)
        {
            return new DriverSetupWarningNoteViewModel(setupConfig, _platformConfiguration.Value, router);
        }

        public ISetupStepViewModel CreateUiInstallationViewModel(IWizardRouter router, ISetupConfig setupConfig)
        {
            return new UserInterfaceRequestViewModel(_setupModel.Value, setupConfig, router);
        }

        public ISetupStepViewModel CreateProgressViewModel(IWizardRouter router)
        {
            return new SetupProgressViewModel(_setupModel.Value, router);
        }

        public ISetupStepViewModel CreateFinishViewModel(IWizardRouter router)
        {
            // The finish step and the safe-mode restart step share the one restart service created
            // by the Lazy.
            return new FinishSetupViewModel(_systemRestartApi.Value, router);
        }

        public ISetupStepViewModel CreateFinishSetupWithoutRestartViewModel(IWizardRouter router)
        {
            return new FinishWithoutRestartSetupViewModel(router);
        }

        public ISetupStepViewModel CreateRestartFailedViewModel(IWizardRouter router)
        {
            return new RestartFailedViewModel(router);
        }

        public ISetupStepViewModel CreateRestartToSafeModeViewModel(IWizardRouter router)
        {
            return new RestartToSafeModeStepViewModel(router, _systemRestartApi.Value);
        }

        public ISetupStepViewModel CreateSetupWarningsViewModel(
            IWizardRouter router, 
            bool needReboot,
            IEnumerable<InternalErrorCode> warningCodes)
        {
            return new SetupWarningsViewModel(router, _errorMessageCreator.Value, needReboot, warningCodes);
        }

        /// <summary>
        /// Failure steps get a plain close action instead of a router, so from them the user can
        /// only quit.
        /// </summary>
        public ISetupStepViewModel CreateSetupFailedViewModel(Exception exception, Action closeAction)
        {
            return new SetupFailedViewModel(_logger, exception, _errorMessageCreator.Value, closeAction);
        }

        public ISetupStepViewModel CreateSetupFailedViewModel(IEnumerable<InternalErrorCode> codes, Action closeAction)
        {
            return new SetupFailedViewModel(_logger, codes, _errorMessageCreator.Value, closeAction);
        }
    }
}
