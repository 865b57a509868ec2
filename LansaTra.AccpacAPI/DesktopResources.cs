using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace LansaTra.AccpacAPI
{
    /// <summary>
    /// The desktop's string table for one language, read from the runtime folder of the host:
    /// Runtime\&lt;LANG&gt;\desktop.str, one "id=text" line per string; lines starting with ';' are
    /// comments. A missing language, file or id gives an empty string.
    /// </summary>
    public class DesktopResources
    {
        public const string RESOURCE_FILE = "desktop.str";

        private Dictionary<uint, string> strings = new Dictionary<uint, string>();

        public string Language { get; private set; }

        public DesktopResources(string language)
        {
            this.Language = language;
            try
            {
                string runtimePath = AccpacConfig.GetInstance().RuntimePath;
                if (String.IsNullOrEmpty(runtimePath) || String.IsNullOrEmpty(language)) return;
                this.Load(Path.Combine(Path.Combine(runtimePath, language.ToUpperInvariant()), RESOURCE_FILE));
            }
            catch (Exception ex)
            {
                Logger.LogError("Unable to read the desktop strings for language " + language + "." + Environment.NewLine + "   Exception: " + ex.Message);
            }
        }

        private void Load(string file)
        {
            if (!File.Exists(file)) return;
            foreach (string rawLine in File.ReadAllLines(file, System.Text.Encoding.UTF8))
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line[0] == ';') continue;
                int i = line.IndexOf('=');
                uint id;
                if (i < 1 || !UInt32.TryParse(line.Substring(0, i).Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out id)) continue;
                // The first line for an id wins, as in a resource string table that holds each id once.
                if (!this.strings.ContainsKey(id))
                {
                    this.strings.Add(id, line.Substring(i + 1).Trim());
                }
            }
        }

        public string GetResString(uint id)
        {
            string value;
            return this.strings.TryGetValue(id, out value) ? value : String.Empty;
        }
    }
}
