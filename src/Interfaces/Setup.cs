/*
 * Declares what the wizard needs from the setup engine: a run that reports progress as ints and
 * ends with a result of success, reboot need and codes. It also declares the licence text and the
 * sorting of codes into fatal errors, shown warnings, templates and messages.
 */
using Interfaces.Core;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Interfaces
{
    public interface ISetupResult
    {
        bool IsSuccessful { get; }
        bool NeedReboot { get; }
        IEnumerable<InternalErrorCode> Errors { get; }
    }

    public interface ISetupModel
    {
        event EventHandler<int> ProgressChanged;

        /// <summary>
        /// Takes the config that the steps filled before setup starts.
        /// </summary>
        Task<ISetupResult> RunSetup(ISetupConfig setupConfig);
    }

    public interface ILicenseLoader
    {
        string LicenseContent { get; }
    }

    public interface IErrorCodesHandler
    {
        IEnumerable<InternalErrorCode> GetFatalErrors(IEnumerable<InternalErrorCode> codes);
        IEnumerable<InternalErrorCode> GetWarningCodesForUser(IEnumerable<InternalErrorCode> codes);
        IEnumerable<string> GetFilteredWarningsDataTemplates(IEnumerable<InternalErrorCode> codes);
        string GetUserFriendlyMessage(InternalErrorCode code);
        string GetUserFriendlyMessage(Exception exception);
    }
}
