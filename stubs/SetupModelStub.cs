// Stand-in for the driver installer: it reports progress up to 100, writes the configuration it
// was given to the log file, and then returns the result set in the stub settings (IsSuccessful,
// NeedReboot, Errors) or fails with the exceptions set under Exception. All of that happens
// before the task is handed back.
using Interfaces;
using Interfaces.Core;
using Interfaces.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Stubs
{
    public class SetupModelStub : ISetupModel
    {
        private readonly StubSettings _settings;
        private readonly ILogger _logger;

        public SetupModelStub(StubSettings settings, ILogger logger)
        {
            _settings = settings;
            _logger = logger;
        }

        public event EventHandler<int> ProgressChanged;

        public Task<ISetupResult> RunSetup(ISetupConfig setupConfig)
        {
            for (var progress = 25; progress <= 100; progress += 25)
            {
                ProgressChanged?.Invoke(this, progress);
            }

            File.WriteAllLines(_logger.LogPath, new[]
            {
                $"{nameof(setupConfig.ConfiguredMode)}={setupConfig.ConfiguredMode}",
                $"{nameof(setupConfig.IsUiInstallationScheduled)}={setupConfig.IsUiInstallationScheduled}"
            });

            var messages = _settings.List(nameof(Exception));
            if (messages.Length == 1)
            {
                return Task.FromException<ISetupResult>(new InvalidOperationException(messages[0]));
            }
            if (messages.Length > 1)
            {
                return Task.FromException<ISetupResult>(
                    new AggregateException(messages.Select(message => new InvalidOperationException(message))));
            }

            return Task.FromResult<ISetupResult>(new SetupResult(
                _settings.Flag(nameof(ISetupResult.IsSuccessful)),
                _settings.Flag(nameof(ISetupResult.NeedReboot)),
                _settings.Values<InternalErrorCode>(nameof(ISetupResult.Errors)).ToList()));
        }

        private record SetupResult(bool IsSuccessful, bool NeedReboot, IEnumerable<InternalErrorCode> Errors) : ISetupResult;
    }
}
