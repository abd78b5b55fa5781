/*
 * Declares the enums and small interfaces shared by the setup, its stubs and the view models. They
 * cover setup modes, result codes, the config filled during the wizard, process exit codes, the
 * restart and platform queries, the legacy-product check and the log path. The using brings in
 * VersionChange for IPlatformConfiguration.
 */
using Interfaces.SetupProcedures;

namespace Interfaces.Core
{
    public enum SetupMode
    {
        VMD,
        AHCI,
        RST,
        RAID,
        Reinstall
    }

    /// <summary>
    /// Codes that the setup reports. ErrorCodesHandler tells which are fatal, which are warnings
    /// shown to the user and which are only logged.
    /// </summary>
    public enum InternalErrorCode
    {
        DriverInstallFailed,
        ConfigurationWriteFailed,
        UiInstallFailed,
        UiShortcutFailed,
        LegacyUninstallFailed,
        RestorePointSkipped
    }

    /// <summary>
    /// Passed to ISetupModel.RunSetup. The tests show that the license and choose-mode steps write
    /// ConfiguredMode and the interface step writes IsUiInstallationScheduled.
    /// </summary>
    public interface ISetupConfig
    {
        SetupMode ConfiguredMode { get; set; }
        bool IsUiInstallationScheduled { get; set; }
    }
}

namespace Interfaces.Core.SystemApi
{
    /// <summary>
    /// Process exit codes of the wizard.
    /// </summary>
    public enum WindowsError
    {
        /// <summary>
        /// Program passes the numeric value straight to Environment.Exit.
        /// </summary>
        ERROR_SUCCESS = 0,
        ERROR_INSTALL_USEREXIT = 1602,
        ERROR_INSTALL_FAILURE = 1603,
        ERROR_SUCCESS_REBOOT_INITIATED = 1641,
        ERROR_SUCCESS_REBOOT_REQUIRED = 3010
    }

    public interface ISystemRestartApi
    {
        /// <summary>
        /// The tests show that a false result leads to the restart-failed step, with no exit.
        /// </summary>
        bool RestartSystem();
    }
}

namespace Interfaces.Core.Platform
{
    public interface IPlatformConfiguration
    {
        VersionChange VersionChange { get; }
        bool IsVmdSupported { get; }
        bool IsAhciSupported { get; }
        bool IsRaidSwitchAvailable { get; }
        bool IsIntelRaidClassDevicePresent { get; }
        bool IsRaidSupported { get; }
        bool IsPlatformSupported { get; }
        bool IsOsSupported();
    }
}

namespace Interfaces.Core.LegacyUninstaller
{
    public interface ILegacyUninstaller
    {
        bool IsInstalled { get; }
    }
}

namespace Interfaces.Logging
{
    public interface ILogger
    {
        string LogPath { get; }
    }
}

namespace Interfaces.SetupProcedures
{
    public enum VersionChange
    {
        NoChange,
        Upgrade,
        Downgrade
    }
}
