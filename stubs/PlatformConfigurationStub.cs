// Stand-in for the PC's storage hardware: the platform's flags and the version change, as set in
// the stub settings under the members' own names.
using Interfaces.Core.Platform;
using Interfaces.SetupProcedures;
using System.Linq;

namespace Stubs
{
    public class PlatformConfigurationStub : IPlatformConfiguration
    {
        private readonly StubSettings _settings;

        public PlatformConfigurationStub(StubSettings settings)
        {
            _settings = settings;
        }

        public VersionChange VersionChange => _settings.Values<VersionChange>(nameof(VersionChange)).SingleOrDefault();
        public bool IsVmdSupported => _settings.Flag(nameof(IsVmdSupported));
        public bool IsAhciSupported => _settings.Flag(nameof(IsAhciSupported));
        public bool IsRaidSwitchAvailable => _settings.Flag(nameof(IsRaidSwitchAvailable));
        public bool IsIntelRaidClassDevicePresent => _settings.Flag(nameof(IsIntelRaidClassDevicePresent));
        public bool IsRaidSupported => _settings.Flag(nameof(IsRaidSupported));
        public bool IsPlatformSupported => _settings.Flag(nameof(IsPlatformSupported));
        public bool IsOsSupported() => _settings.Flag(nameof(IsOsSupported));
    }
}
