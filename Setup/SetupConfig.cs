/*
 * Holds the chosen setup mode and whether UI installation is scheduled.
 */
using Interfaces.Core;

namespace Setup
{
    public class SetupConfig : ISetupConfig
    {
        public SetupMode ConfiguredMode { get; set; }
        public bool IsUiInstallationScheduled { get; set; }
    }
}
