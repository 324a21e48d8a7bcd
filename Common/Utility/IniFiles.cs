using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Utility
{
    /// <summary>
    /// Reads and writes the instrument ini at ApplicationSettings.iniPathInstrument: UTF-8,
    /// [Section] and Key=Value lines, names compared without regard to case.
    /// </summary>
    public static class IniFiles
    {
        /// <summary>
        /// Returns the value, or null when the file, the section or the key is missing.
        /// </summary>
        public static string ReadInstrumentIni(string section, string key)
        {
            if (!File.Exists(ApplicationSettings.iniPathInstrument))
            {
                return null;
            }
            List<string> lines = File.ReadAllLines(ApplicationSettings.iniPathInstrument).ToList();
            int keyLine = FindKey(lines, section, key);
            return keyLine < 0 ? null : lines[keyLine].Substring(lines[keyLine].IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// Sets the value. A null key deletes the whole section and a null value deletes the key.
        /// The file and its folder are created when needed.
        /// </summary>
        public static void WriteInstrumentIni(string section, string key, string value)
        {
            string path = ApplicationSettings.iniPathInstrument;
            List<string> lines = File.Exists(path) ? File.ReadAllLines(path).ToList() : new List<string>();
            int start = FindSection(lines, section);
            int end = start;
            while (start >= 0 && end + 1 < lines.Count && !IsSection(lines[end + 1]))
            {
                end++;
            }

            if (key == null)
            {
                if (start >= 0)
                {
                    lines.RemoveRange(start, end - start + 1);
                }
            }
            else
            {
                int keyLine = FindKey(lines, section, key);
                if (value == null)
                {
                    if (keyLine >= 0)
                    {
                        lines.RemoveAt(keyLine);
                    }
                }
                else if (keyLine >= 0)
                {
                    lines[keyLine] = key + "=" + value;
                }
                else if (start >= 0)
                {
                    lines.Insert(end + 1, key + "=" + value);
                }
                else
                {
                    lines.Add("[" + section + "]");
                    lines.Add(key + "=" + value);
                }
            }

            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllLines(path, lines);
        }

        private static bool IsSection(string line)
        {
            return line.Trim().StartsWith("[");
        }

        private static int FindSection(List<string> lines, string section)
        {
            return lines.FindIndex(line => string.Equals(line.Trim(), "[" + section + "]", StringComparison.OrdinalIgnoreCase));
        }

        private static int FindKey(List<string> lines, string section, string key)
        {
            int start = FindSection(lines, section);
            for (int i = start + 1; start >= 0 && i < lines.Count && !IsSection(lines[i]); i++)
            {
                int equals = lines[i].IndexOf('=');
                if (equals > 0 && string.Equals(lines[i].Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
