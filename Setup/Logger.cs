using Interfaces.Logging;
using System.IO;

namespace Setup
{
    /// <summary>
    /// Names the log file of a run, in the temporary folder. The setup writes it anew each run.
    /// </summary>
    public class Logger : ILogger
    {
        public string LogPath { get; } = Path.Combine(Path.GetTempPath(), "StorageDriverSetup.log");
    }
}
