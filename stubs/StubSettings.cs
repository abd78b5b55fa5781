// Stand-in support: the answers of the host that these machines lack (storage hardware, driver
// installer, restart, installed products), read from one key=value settings file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Stubs
{
    public class StubSettings
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public StubSettings(IEnumerable<string> lines)
        {
            foreach (var line in lines)
            {
                var parts = line.Split('=', 2, StringSplitOptions.TrimEntries);
                if (parts.Length == 2)
                {
                    _values[parts[0]] = parts[1];
                }
            }
        }

        public static StubSettings Load(string path) => new StubSettings(File.ReadAllLines(path));

        /// <summary>
        /// A missing key reads as false.
        /// </summary>
        public bool Flag(string key) => _values.TryGetValue(key, out var value) && bool.Parse(value);

        /// <summary>
        /// The comma-separated entries of a key; a missing key has none.
        /// </summary>
        public string[] List(string key) =>
            _values.TryGetValue(key, out var value)
                ? value.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                : new string[0];

        public IEnumerable<T> Values<T>(string key) where T : struct, Enum => List(key).Select(Enum.Parse<T>);
    }
}
