using System;
using System.IO;

namespace LansaTra.AccpacAPI
{
    /// <summary>
    /// Reads values from a Windows style INI file in managed code. Section and key names compare
    /// without regard to case, and blanks around names and values are ignored. Lines starting with
    /// ';' or '#' are comments. The first matching key in the first matching section wins.
    /// </summary>
    public class IniFile
    {
        public string Path { get; private set; }

        public IniFile(string path)
        {
            this.Path = path;
        }

        /// <summary>
        /// Returns an empty string when the file, the section or the key is absent. A value in
        /// double quotes loses the quotes.
        /// </summary>
        public string IniReadValue(string section, string key)
        {
            if (!File.Exists(this.Path)) return String.Empty;

            bool inSection = false;
            foreach (string rawLine in File.ReadAllLines(this.Path, System.Text.Encoding.Default))
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line[0] == ';' || line[0] == '#') continue;

                if (line[0] == '[')
                {
                    int end = line.IndexOf(']');
                    string name = (end > 0) ? line.Substring(1, end - 1) : line.Substring(1);
                    inSection = String.Equals(name.Trim(), section, StringComparison.OrdinalIgnoreCase);
                    continue;
                }

                if (!inSection) continue;

                int i = line.IndexOf('=');
                if (i < 0) continue;
                if (!String.Equals(line.Substring(0, i).Trim(), key, StringComparison.OrdinalIgnoreCase)) continue;

                string value = line.Substring(i + 1).Trim();
                if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
                {
                    value = value.Substring(1, value.Length - 2);
                }
                return value;
            }
            return String.Empty;
        }
    }
}
