// Stands in for the COM class WshShell of IWshRuntimeLibrary (Windows Script Host), as there is no COM here:
// a shortcut is kept as INI-style text ("[Shortcut]" then Name=Value lines, like a Windows .url file).
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IWshRuntimeLibrary
{
    /// <summary>
    /// Opens shortcut files.
    /// </summary>
    public class WshShell
    {
        /// <summary>
        /// Returns the shortcut at <paramref name="pathLink"/>, read back when the file exists; nothing is
        /// written until <see cref="WshShortcut.Save"/>.
        /// </summary>
        public object CreateShortcut(string pathLink)
        {
            return new WshShortcut(pathLink);
        }
    }

    /// <summary>
    /// A shortcut held in memory with the file it is saved to.
    /// </summary>
    public class WshShortcut : IWshShortcut
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public WshShortcut(string fullName)
        {
            this.FullName = fullName;
            if (!File.Exists(fullName))
            {
                return;
            }

            foreach (var line in File.ReadAllLines(fullName))
            {
                var index = line.IndexOf('=');
                if (index > 0)
                {
                    this.values[line.Substring(0, index)] = line.Substring(index + 1);
                }
            }
        }

        public string FullName { get; }

        public string Arguments { get => this.Get(nameof(this.Arguments)); set => this.values[nameof(this.Arguments)] = value; }

        public string TargetPath { get => this.Get(nameof(this.TargetPath)); set => this.values[nameof(this.TargetPath)] = value; }

        public string WorkingDirectory { get => this.Get(nameof(this.WorkingDirectory)); set => this.values[nameof(this.WorkingDirectory)] = value; }

        public string Description { get => this.Get(nameof(this.Description)); set => this.values[nameof(this.Description)] = value; }

        /// <summary>
        /// Writes the shortcut to <see cref="FullName"/>, replacing any file there.
        /// </summary>
        public void Save()
        {
            File.WriteAllLines(this.FullName, new[] { "[Shortcut]" }.Concat(this.values.Select(pair => pair.Key + "=" + pair.Value)));
        }

        private string Get(string name)
        {
            return this.values.TryGetValue(name, out var value) ? value : string.Empty;
        }
    }
}
