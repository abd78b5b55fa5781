using Interfaces;
using Interfaces.Core;
using Interfaces.Core.LegacyUninstaller;
using Interfaces.Core.Platform;
using Interfaces.Core.SystemApi;
using Stubs;
using System;
using System.IO;
using ViewModels;

namespace Setup
{
    /// <summary>
    /// The program's start: creates the real classes, joins them as the window did, and lets the
    /// console shell play the window's part. The first argument names the stub settings file.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var settingsPath = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "default.settings");
            var mainViewModel = CreateWizard(StubSettings.Load(settingsPath), new SetupConfig(), Exit);
            var shell = new ConsoleShell(mainViewModel, Console.Out);

            string action;
            while ((action = Console.ReadLine()) != null)
            {
                shell.Execute(action);
            }
        }

        /// <summary>
        /// Ends the process with the code as its exit code. The code is printed first, because an
        /// exit code on Linux keeps only its low 8 bits (1641 reads as 105).
        /// </summary>
        private static void Exit(WindowsError code)
        {
            Console.WriteLine($"Exit code: {(int)code} ({code})");
            Environment.Exit((int)code);
        }

        /// <summary>
        /// Builds the wizard and shows its welcome step. The close action gets the exit code.
        /// </summary>
        public static MainViewModel CreateWizard(StubSettings settings, ISetupConfig setupConfig, Action<WindowsError> closeAction)
        {
            var logger = new Logger();
            var errorCodesHandler = new ErrorCodesHandler();
            var mainViewModel = new MainViewModel(closeAction);
            var factory = new SetupStepViewModelsFactory(
                new Lazy<ISetupModel>(() => new SetupModelStub(settings, logger)),
                new Lazy<ILicenseLoader>(() => new LicenseLoader()),
                new Lazy<ISystemRestartApi>(() => new SystemRestartStub(settings)),
                new Lazy<IPlatformConfiguration>(() => new PlatformConfigurationStub(settings)),
                new Lazy<ILegacyUninstaller>(() => new LegacyUninstallerStub(settings, "RstInstalled")),
                new Lazy<ILegacyUninstaller>(() => new LegacyUninstallerStub(settings, "OptaneInstalled")),
                logger,
                typeof(Program).Assembly.GetName().Version,
                new Lazy<IErrorCodesHandler>(() => errorCodesHandler));
            var router = new WizardRouter(factory, setupConfig, errorCodesHandler,
                                          mainViewModel.SwitchStep, mainViewModel.InvokeApplicationClose);

            router.MoveToStep(router.WelcomeViewModel);
            return mainViewModel;
        }
    }
}
