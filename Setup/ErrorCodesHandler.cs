/*
 * Classifies setup result codes through one static table. The table maps each code to its kind, a
 * user message and, for shown warnings only, a data template. The filter methods keep input order
 * and build their list at once. The template query returns each template once.
 */
using Interfaces;
using Interfaces.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Setup
{
    /// <summary>
    /// Each code is fatal, a warning shown to the user with its own data template, or a warning
    /// that is only logged.
    /// </summary>
    public class ErrorCodesHandler : IErrorCodesHandler
    {
        /// <summary>
        /// Kind decides which filter returns a code: Fatal goes to GetFatalErrors, ShownWarning to
        /// GetWarningCodesForUser, and LoggedWarning to neither.
        /// </summary>
        private enum Kind
        {
            Fatal,
            ShownWarning,
            LoggedWarning
        }

        /// <summary>
        /// Each of the six InternalErrorCode values has an entry; an indexer lookup of a code not
        /// in the table throws KeyNotFoundException. The two UI codes share one template.
        /// </summary>
        private static readonly Dictionary<InternalErrorCode, (Kind Kind, string Message, string DataTemplate)> Codes =
            new Dictionary<InternalErrorCode, (Kind, string, string)>
            {
                [InternalErrorCode.DriverInstallFailed] = (Kind.Fatal, "The storage driver could not be installed.", null),
                [InternalErrorCode.ConfigurationWriteFailed] = (Kind.Fatal, "The storage configuration could not be written.", null),
                [InternalErrorCode.UiInstallFailed] = (Kind.ShownWarning, "The user interface could not be installed.", "UiInstallWarningDataTemplate"),
                [InternalErrorCode.UiShortcutFailed] = (Kind.ShownWarning, "The user interface shortcut could not be created.", "UiInstallWarningDataTemplate"),
                [InternalErrorCode.LegacyUninstallFailed] = (Kind.ShownWarning, "The older application could not be removed.", "LegacyUninstallWarningDataTemplate"),
                [InternalErrorCode.RestorePointSkipped] = (Kind.LoggedWarning, "No system restore point was created.", null)
            };

        /// <summary>
        /// ToList runs the filter now, so the caller gets a fixed list. A code given twice stays
        /// twice.
        /// </summary>
        public IEnumerable<InternalErrorCode> GetFatalErrors(IEnumerable<InternalErrorCode> codes) =>
            codes.Where(code => Codes[code].Kind == Kind.Fatal).ToList();

        public IEnumerable<InternalErrorCode> GetWarningCodesForUser(IEnumerable<InternalErrorCode> codes) =>
            codes.Where(code => Codes[code].Kind == Kind.ShownWarning).ToList();

        /// <summary>
        /// Templates come from the shown warnings in input order, and Distinct keeps the first of
        /// each. UiShortcutFailed then UiInstallFailed yields the UI template once, followed by any
        /// later template.
        /// </summary>
        public IEnumerable<string> GetFilteredWarningsDataTemplates(IEnumerable<InternalErrorCode> codes) =>
            GetWarningCodesForUser(codes).Select(code => Codes[code].DataTemplate).Distinct().ToList();

        public string GetUserFriendlyMessage(InternalErrorCode code) => Codes[code].Message;

        /// <summary>
        /// Any exception gets the same prefix with its Message appended, so 'Disk busy' becomes
        /// 'Setup failed unexpectedly. Disk busy'.
        /// </summary>
        public string GetUserFriendlyMessage(Exception exception) => "Setup failed unexpectedly. " + exception.Message;
    }
}
