// Stand-in for Windows' restart: it prints that a restart was requested and answers done or
// refused, as the stub setting RestartSystem says.
using Interfaces.Core.SystemApi;
using System;

namespace Stubs
{
    public class SystemRestartStub : ISystemRestartApi
    {
        private readonly StubSettings _settings;

        public SystemRestartStub(StubSettings settings)
        {
            _settings = settings;
        }

        public bool RestartSystem()
        {
            var isDone = _settings.Flag(nameof(RestartSystem));
            Console.WriteLine(isDone ? "Restart requested: done." : "Restart requested: refused.");
            return isDone;
        }
    }
}
