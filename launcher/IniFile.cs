using System;
using System.Collections.Generic;
using System.IO;

namespace launcher
{
    /// <summary>
    /// Reads and writes one INI file of "[SECTION]" and "key=value" lines. Section and key names
    /// match without regard to case. The file is read anew on every call.
    /// </summary>
    public class IniFile
    {
        private readonly string path;

        public IniFile(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// Returns the value, or "" when the file, the section or the key is missing.
        /// </summary>
        public string Read(string key, string section)
        {
            List<string> lines = Load();
            int keyLine, sectionEnd;
            Find(lines, key, section, out keyLine, out sectionEnd);
            if (keyLine < 0)
            {
                return "";
            }

            string line = lines[keyLine];
            return line.Substring(line.IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// Replaces the key's value inside its section, or adds the key, and the section, when
        /// absent. The file is created when missing.
        /// </summary>
        public void Write(string key, string value, string section)
        {
            List<string> lines = Load();
            int keyLine, sectionEnd;
            Find(lines, key, section, out keyLine, out sectionEnd);

            string entry = key + "=" + value;
            if (keyLine >= 0)
            {
                lines[keyLine] = entry;
            }
            else if (sectionEnd >= 0)
            {
                lines.Insert(sectionEnd, entry);
            }
            else
            {
                lines.Add("[" + section + "]");
                lines.Add(entry);
            }

            File.WriteAllLines(path, lines);
        }

        private List<string> Load()
        {
            return File.Exists(path) ? new List<string>(File.ReadAllLines(path)) : new List<string>();
        }

        /// <summary>
        /// keyLine is the index of the key's line inside the section, or -1. sectionEnd is the
        /// index just after the section's last non-empty line, or -1 when the section is missing.
        /// </summary>
        private static void Find(List<string> lines, string key, string section, out int keyLine, out int sectionEnd)
        {
            keyLine = -1;
            sectionEnd = -1;
            bool inSection = false;

            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    inSection = SameName(line.Substring(1, line.Length - 2), section);
                    if (inSection && sectionEnd < 0)
                    {
                        sectionEnd = i + 1;
                    }
                    continue;
                }

                if (!inSection || line.Length == 0)
                {
                    continue;
                }

                sectionEnd = i + 1;
                int equals = line.IndexOf('=');
                if (keyLine < 0 && equals > 0 && SameName(line.Substring(0, equals), key))
                {
                    keyLine = i;
                }
            }
        }

        private static bool SameName(string a, string b)
        {
            return string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
