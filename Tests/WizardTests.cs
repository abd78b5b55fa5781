/*
 * Runs the whole wizard built by Program.CreateWizard against stub settings given as
 * space-separated Name=value words, and drives it with space-separated shell actions. The nested
 * Wizard class collects the shell's output, the SetupConfig, every step shown after construction,
 * and the exit code that the close action records instead of ending the process. Tests assert on
 * the current step's DataTemplate, on its properties read by reflection, and on the printed text.
 * They therefore check what a console user would see.
 */
using Interfaces.Core;
using Interfaces.Core.SystemApi;
using Interfaces.ViewModels;
using Setup;
using Stubs;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ViewModels;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Drives the wizard as the start builds it, through the console shell's actions.
    /// </summary>
    public class WizardTests
    {
        /// <summary>
        /// Platform setting under which the license step goes straight to the driver note with
        /// SetupMode.VMD, as the mode tests show.
        /// </summary>
        private const string Vmd = "IsVmdSupported=true";
        /// <summary>
        /// Next leaves welcome, the licence is accepted, the next Next reaches the driver note, and
        /// the last Next passes it, ending on the interface step.
        /// </summary>
        private const string ToInterfaceStep = "Next IsLicenseAccepted=true Next Next";
        /// <summary>
        /// One more Next starts setup from the interface step. The step it ends on depends on the
        /// stubbed result.
        /// </summary>
        private const string ToFinish = ToInterfaceStep + " Next";
        /// <summary>
        /// A VMD platform with a successful run that asks for a restart, which ends on
        /// FinishSetupDataTemplate.
        /// </summary>
        private const string NeedsReboot = Vmd + " IsSuccessful=true NeedReboot=true";

        private class Wizard
        {
            public readonly StringWriter Output = new StringWriter();
            public readonly SetupConfig Config = new SetupConfig();
            /// <summary>
            /// Filled by the handler added after CreateWizard returns, so the welcome step shown
            /// during construction is not in it.
            /// </summary>
            public readonly List<ISetupStepViewModel> Shown = new List<ISetupStepViewModel>();
            public readonly MainViewModel Main;
            /// <summary>
            /// Null until the close action runs, which records the code here instead of ending the
            /// process.
            /// </summary>
            public WindowsError? ExitCode;
            private readonly ConsoleShell _shell;

            public Wizard(string settings, string actions = "")
            {
                // Settings are split on single spaces without dropping empty entries, unlike
                // actions.
                Main = Program.CreateWizard(new StubSettings(settings.Split(' ')), Config, code => ExitCode = code);
                Main.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(MainViewModel.CurrentStep))
                    {
                        Shown.Add(Main.CurrentStep);
                    }
                };
                // The shell is built after the Shown handler is attached and prints the current
                // welcome step itself, so Output begins with that step.
                _shell = new ConsoleShell(Main, Output);
                Do(actions);
            }

            public string Template => Main.CurrentStep.DataTemplate;

            /// <summary>
            /// Reads a property of the current step by name. The name must be a public property,
            /// because GetProperty's result is not checked.
            /// </summary>
            public object this[string property] => Main.CurrentStep.GetType().GetProperty(property).GetValue(Main.CurrentStep);

            public void Do(string actions)
            {
                // Empty entries are dropped, so an empty action string or doubled spaces add no
                // action.
                foreach (var action in actions.Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
                {
                    _shell.Execute(action);
                }
            }
        }

        [Fact]
        public void Welcome_ShowsVersionAndWaitsForUninstallOfOlderProduct()
        {
            // With a downgrade, the welcome step sets IsDowngrade and clears IsUpgrade. KitVersion
            // is the assembly version as a string.
            var wizard = new Wizard("VersionChange=Downgrade");
            Assert.Equal(typeof(Program).Assembly.GetName().Version.ToString(), wizard["KitVersion"]);
            Assert.Equal(true, wizard["IsDowngrade"]);
            Assert.Equal(false, wizard["IsUpgrade"]);

            // With an older product installed, Next stays on welcome until the uninstall box is
            // checked. IsUpgrade reads false even though VersionChange is Upgrade.
            var olderInstalled = new Wizard("VersionChange=Upgrade OptaneInstalled=true", "Next");
            Assert.Equal("WelcomeViewDataTemplate", olderInstalled.Template);
            Assert.Equal(false, olderInstalled["IsUpgrade"]);
            olderInstalled.Do("IsUiUninstallChecked=true Next");
            Assert.Equal("LicenseViewDataTemplate", olderInstalled.Template);
        }

        [Fact]
        public void License_ShowsTextAndNeedsAcceptanceForNext()
        {
            var wizard = new Wizard(Vmd, "Next");
            // The licence text comes from LicenseLoader, which reads License.txt in the base
            // directory.
            Assert.Contains("LICENCE AGREEMENT", (string)wizard["LicenseContent"]);

            // The first Next is refused because the licence is not accepted. Accepting and then
            // unaccepting disables Next again, so the second Next is refused too.
            wizard.Do("Next IsLicenseAccepted=true IsLicenseAccepted=false Next");
            Assert.Equal("LicenseViewDataTemplate", wizard.Template);
            Assert.Contains("Refused: Next is disabled.", wizard.Output.ToString());

            wizard.Do("Back");
            Assert.Equal("WelcomeViewDataTemplate", wizard.Template);
            // After Back, the licence has to be accepted again before Next leaves it.
            wizard.Do("Next IsLicenseAccepted=true Next");
            Assert.Equal("DriverSetupWarningNoteDataTemplate", wizard.Template);
        }

        [Theory]
        [InlineData("IsVmdSupported=true IsAhciSupported=true IsIntelRaidClassDevicePresent=true IsRaidSupported=true", "DriverSetupWarningNoteDataTemplate", SetupMode.VMD)]
        [InlineData("IsAhciSupported=true IsIntelRaidClassDevicePresent=true IsRaidSupported=true", "DriverSetupWarningNoteDataTemplate", SetupMode.AHCI)]
        [InlineData("IsAhciSupported=true IsRaidSwitchAvailable=true", "ChooseModeStepDataTemplate", null)]
        [InlineData("IsIntelRaidClassDevicePresent=true IsRaidSupported=true", "DriverSetupWarningNoteDataTemplate", SetupMode.RST)]
        [InlineData("IsIntelRaidClassDevicePresent=true", "LicenseViewDataTemplate", null)]
        public void License_PicksModeByPlatform(string platform, string nextTemplate, SetupMode? mode)
        {
            // The rows show the order of choice: VMD support beats AHCI and RST, and AHCI beats
            // RST. With a RAID switch the user chooses, and with only a RAID class device and no
            // RAID support, Next stays on the license step.
            var wizard = new Wizard(platform, "Next IsLicenseAccepted=true Next");

            Assert.Equal(nextTemplate, wizard.Template);
            // The choose-mode and stay-on-license rows pass no mode, because no mode is asserted
            // for them.
            if (mode != null)
            {
                Assert.Equal(mode, wizard.Config.ConfiguredMode);
            }
        }

        [Theory]
        [InlineData("", SetupMode.RAID)]
        [InlineData("IsModeSetToAHCI=true", SetupMode.AHCI)]
        public void ChooseMode_PreselectsRaidAndOffersAhci(string choice, SetupMode mode)
        {
            // The choose step starts with RAID selected. An empty choice keeps it, giving
            // SetupMode.RAID.
            var wizard = new Wizard("IsAhciSupported=true IsRaidSwitchAvailable=true", "Next IsLicenseAccepted=true Next");
            Assert.Equal(true, wizard["IsModeSetToRAID"]);

            wizard.Do(choice + " Next");
            Assert.Equal("DriverSetupWarningNoteDataTemplate", wizard.Template);
            Assert.Equal(mode, wizard.Config.ConfiguredMode);
        }

        [Theory]
        [InlineData("IsAhciSupported=true", "", "LicenseViewDataTemplate")]
        [InlineData("IsAhciSupported=true IsRaidSwitchAvailable=true", "IsModeSetToAHCI=true Next", "ChooseModeStepDataTemplate")]
        [InlineData("IsAhciSupported=true IsRaidSwitchAvailable=true", "Next", "ChooseModeStepDataTemplate")]
        public void DriverNote_BackReturnsToTheStepShownBefore(string platform, string choice, string backTemplate)
        {
            // The note's Back returns to the choose step only when that step was shown. Without a
            // RAID switch it returns to the license step.
            var wizard = new Wizard(platform, "Next IsLicenseAccepted=true Next " + choice);
            Assert.Equal("DriverSetupWarningNoteDataTemplate", wizard.Template);

            wizard.Do("Back");
            Assert.Equal(backTemplate, wizard.Template);
        }

        [Fact]
        public void Interface_RecordsChoiceAndStartsSetup()
        {
            // Unchecking UI installation is written to the config. Next then runs setup and shows
            // only progress and finish.
            var wizard = new Wizard(NeedsReboot, ToInterfaceStep);
            Assert.Equal("UserInterfaceRequestDataTemplate", wizard.Template);
            // Counting the steps shown so far lets the assertion look only at the steps that Next
            // adds.
            var shownBefore = wizard.Shown.Count;

            wizard.Do("IsUiInstallationChecked=false Next");
            Assert.False(wizard.Config.IsUiInstallationScheduled);
            Assert.Equal(new[] { "SetupProgressDataTemplate", "FinishSetupDataTemplate" },
                         wizard.Shown.Skip(shownBefore).Select(step => step.DataTemplate));
        }

        [Fact]
        public void Progress_FollowsReportsToHundredWithCloseOff()
        {
            var wizard = new Wizard(NeedsReboot, ToFinish);

            // Single fails if the progress step was shown twice or not at all.
            var progress = wizard.Shown.Single(step => step.DataTemplate == "SetupProgressDataTemplate");
            Assert.False(progress.IsCloseEnabled);
            // Split(':')[1] takes the text after the first colon, so '  CurrentProgress: 25' gives
            // '25'. The printed values must be exactly these five, in this order.
            var reports = wizard.Output.ToString().Split('\n').Where(line => line.Contains("CurrentProgress:"));
            Assert.Equal(new[] { "0", "25", "50", "75", "100" }, reports.Select(line => line.Split(':')[1].Trim()));
        }

        [Theory]
        [InlineData("IsSuccessful=true NeedReboot=true", "FinishSetupDataTemplate")]
        [InlineData("IsSuccessful=true", "FinishWithoutRestartDataTemplate")]
        [InlineData("IsSuccessful=true Errors=RestorePointSkipped,UiInstallFailed", "SetupWarningsDataTemplate")]
        [InlineData("Errors=DriverInstallFailed", "SetupFailedDataTemplate")]
        [InlineData("Exception=DiskBusy", "SetupFailedDataTemplate")]
        public void AfterSetup_ShowsTheMatchingStep(string result, string template)
        {
            // NeedReboot picks the restart finish. RestorePointSkipped is only logged, so
            // UiInstallFailed alone leads to the warnings step. A fatal code or an exception leads
            // to the failed step.
            var wizard = new Wizard(Vmd + " " + result, ToFinish);

            Assert.Equal(template, wizard.Template);
        }

        [Theory]
        [InlineData("true", "FinishSetupDataTemplate")]
        [InlineData("false", "FinishWithoutRestartDataTemplate")]
        public void Warnings_AreWalkedInOrderThenFinish(string needReboot, string finishTemplate)
        {
            // Of the four codes, RestorePointSkipped is only logged and the two UI codes share a
            // template. Exactly two warning pages therefore come, in first-seen order, before the
            // finish step chosen by NeedReboot.
            var wizard = new Wizard($"{Vmd} IsSuccessful=true NeedReboot={needReboot} " +
                                    "Errors=UiInstallFailed,RestorePointSkipped,LegacyUninstallFailed,UiShortcutFailed", ToFinish);
            Assert.Equal("UiInstallWarningDataTemplate", wizard["CurrentWarningDataTemplate"]);

            wizard.Do("Next");
            Assert.Equal("LegacyUninstallWarningDataTemplate", wizard["CurrentWarningDataTemplate"]);

            wizard.Do("Next");
            Assert.Equal(finishTemplate, wizard.Template);
        }

        [Fact]
        public void Finish_RestartsOrReportsRebootRequired()
        {
            // When the stub allows the restart, the wizard exits with the reboot-initiated code.
            var restarted = new Wizard(NeedsReboot + " RestartSystem=true", ToFinish + " Restart");
            Assert.Equal(WindowsError.ERROR_SUCCESS_REBOOT_INITIATED, restarted.ExitCode);

            // A refused restart shows the restart-failed step with no exit yet. Quit then exits
            // with reboot-required.
            var refused = new Wizard(NeedsReboot, ToFinish + " Restart");
            Assert.Equal("RestartFailedDataTemplate", refused.Template);
            Assert.Null(refused.ExitCode);
            refused.Do("Quit");
            Assert.Equal(WindowsError.ERROR_SUCCESS_REBOOT_REQUIRED, refused.ExitCode);

            // Closing the finish step asks the restart prompt, and Yes exits with reboot-required.
            var closed = new Wizard(NeedsReboot, ToFinish + " Close");
            Assert.Contains("Prompt: CLOSE_RESTART_APP_PROMPT", closed.Output.ToString());
            closed.Do("Yes");
            Assert.Equal(WindowsError.ERROR_SUCCESS_REBOOT_REQUIRED, closed.ExitCode);
        }

        [Fact]
        public void FinishWithoutRestart_OkExitsWithSuccess()
        {
            // Ok exits with success directly, without opening the close prompt.
            var wizard = new Wizard(Vmd + " IsSuccessful=true", ToFinish + " Ok");

            Assert.False(wizard.Main.IsCloseDialogOpened);
            Assert.Equal(WindowsError.ERROR_SUCCESS, wizard.ExitCode);
        }

        [Theory]
        [InlineData("Errors=DriverInstallFailed,UiInstallFailed,ConfigurationWriteFailed",
                    "The storage driver could not be installed.|The storage configuration could not be written.")]
        [InlineData("Exception=DiskBusy,StoreLocked", "Setup failed unexpectedly. DiskBusy|Setup failed unexpectedly. StoreLocked")]
        [InlineData("Exception=DiskBusy", "Setup failed unexpectedly. DiskBusy")]
        public void SetupFailed_ShowsMessagesAndLogPathThenQuits(string result, string messages)
        {
            // Only the two fatal codes become messages, in input order, and UiInstallFailed is
            // dropped. Each exception name gets the handler's prefix.
            var wizard = new Wizard(Vmd + " " + result, ToFinish);

            Assert.Equal(messages.Split('|'), wizard["ErrorMessages"]);
            // The log path is a fixed file in the temporary folder, so a new Logger gives the same
            // value.
            Assert.Equal(new Logger().LogPath, wizard["LogPath"]);
            wizard.Do("Quit");
            Assert.Equal(WindowsError.ERROR_INSTALL_FAILURE, wizard.ExitCode);
        }

        [Theory]
        [InlineData("true", "RestartToSafeModeDataTemplate", WindowsError.ERROR_SUCCESS_REBOOT_INITIATED)]
        [InlineData("false", "RestartFailedDataTemplate", null)]
        public void Reinstall_StaysOnInterfaceStepThenRestartsToSafeMode(string restartSystem, string template, WindowsError? exitCode)
        {
            var wizard = new Wizard($"{NeedsReboot} RestartSystem={restartSystem}", ToInterfaceStep);
            // Reinstall is set after the interface step is reached, so only the following Next
            // sees it.
            wizard.Config.ConfiguredMode = SetupMode.Reinstall;
            var shownBefore = wizard.Shown.Count;
            // The output length marks where new printing starts, so the IsNextEnabled check sees
            // only text printed after it.
            var printedBefore = wizard.Output.ToString().Length;

            wizard.Do("Next Close");
            Assert.Contains("IsNextEnabled: False", wizard.Output.ToString().Substring(printedBefore));
            // Next shows only the safe-mode restart step, and Close is refused there. The outcome
            // of Restart follows the RestartSystem setting.
            Assert.Equal(new[] { "RestartToSafeModeDataTemplate" }, wizard.Shown.Skip(shownBefore).Select(step => step.DataTemplate));
            Assert.Contains("Refused: Close is disabled.", wizard.Output.ToString());

            wizard.Do("Restart");
            Assert.Equal(template, wizard.Template);
            Assert.Equal(exitCode, wizard.ExitCode);
        }

        [Fact]
        public void Cancel_PromptsAndExitsOnlyOnYes()
        {
            // Cancel on the license step opens the general prompt.
            var wizard = new Wizard(Vmd, "Next Cancel");
            Assert.Contains("Prompt: CLOSE_APP_PROMPT", wizard.Output.ToString());

            // No closes the prompt, so the Yes that follows is refused with no prompt open, and
            // the wizard stays on the license step.
            wizard.Do("No Yes");
            Assert.Equal("LicenseViewDataTemplate", wizard.Template);
            Assert.Null(wizard.ExitCode);

            // A second Cancel followed by Yes exits with the user-exit code.
            wizard.Do("Cancel Yes");
            Assert.Equal(WindowsError.ERROR_INSTALL_USEREXIT, wizard.ExitCode);
        }

        [Fact]
        public void Shell_ReportsUnknownInputAndKeepsButtonStates()
        {
            // An unknown command, a button-state flag and a non-bool value are each reported, and
            // none of them changes IsNextEnabled.
            var wizard = new Wizard(Vmd, "Next Start IsNextEnabled=true IsLicenseAccepted=maybe");

            Assert.Contains("Unknown action: Start", wizard.Output.ToString());
            Assert.Contains("Unknown action: IsNextEnabled=true", wizard.Output.ToString());
            Assert.Contains("Unknown action: IsLicenseAccepted=maybe", wizard.Output.ToString());
            Assert.Equal(false, wizard["IsNextEnabled"]);
        }
    }
}
