using Interfaces;
using System;
using System.IO;

namespace Setup
{
    /// <summary>
    /// Reads the licence text from License.txt, which ships beside the program.
    /// </summary>
    public class LicenseLoader : ILicenseLoader
    {
        public string LicenseContent => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "License.txt"));
    }
}
