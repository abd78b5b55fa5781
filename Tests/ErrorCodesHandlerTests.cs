/*
 * Checks ErrorCodesHandler's classification against one list that holds each code once, so each
 * assertion also shows which order the results follow.
 */
using Interfaces.Core;
using Setup;
using System;
using Xunit;

namespace Tests
{
    public class ErrorCodesHandlerTests
    {
        /// <summary>
        /// The order differs from the enum's declaration order, so the expected arrays show that
        /// the filters keep input order, not enum order.
        /// </summary>
        private static readonly InternalErrorCode[] Codes =
        {
            InternalErrorCode.RestorePointSkipped, InternalErrorCode.UiShortcutFailed, InternalErrorCode.DriverInstallFailed,
            InternalErrorCode.LegacyUninstallFailed, InternalErrorCode.UiInstallFailed, InternalErrorCode.ConfigurationWriteFailed
        };

        private readonly ErrorCodesHandler _handler = new ErrorCodesHandler();

        [Fact]
        public void Codes_AreFatalShownOrOnlyLogged()
        {
            Assert.Equal(new[] { InternalErrorCode.DriverInstallFailed, InternalErrorCode.ConfigurationWriteFailed },
                         _handler.GetFatalErrors(Codes));
            // RestorePointSkipped is left out of both results because it is only logged.
            Assert.Equal(new[] { InternalErrorCode.UiShortcutFailed, InternalErrorCode.LegacyUninstallFailed, InternalErrorCode.UiInstallFailed },
                         _handler.GetWarningCodesForUser(Codes));
        }

        [Fact]
        public void WarningTemplates_AreInOrderEachOnce()
        {
            // UiShortcutFailed and UiInstallFailed share one template, so it appears once, before
            // the legacy template.
            Assert.Equal(new[] { "UiInstallWarningDataTemplate", "LegacyUninstallWarningDataTemplate" },
                         _handler.GetFilteredWarningsDataTemplates(Codes));
        }

        [Fact]
        public void Messages_ForCodeAndForException()
        {
            Assert.Equal("No system restore point was created.", _handler.GetUserFriendlyMessage(InternalErrorCode.RestorePointSkipped));
            Assert.Equal("Setup failed unexpectedly. Disk busy", _handler.GetUserFriendlyMessage(new InvalidOperationException("Disk busy")));
        }
    }
}
