// Stand-in for the list of installed products: whether an older product is installed, as the
// stub setting named by the key (RstInstalled or OptaneInstalled) says.
using Interfaces.Core.LegacyUninstaller;

namespace Stubs
{
    public class LegacyUninstallerStub : ILegacyUninstaller
    {
        private readonly StubSettings _settings;
        private readonly string _key;

        public LegacyUninstallerStub(StubSettings settings, string key)
        {
            _settings = settings;
            _key = key;
        }

        public bool IsInstalled => _settings.Flag(_key);
    }
}
