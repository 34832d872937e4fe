/*
 * Reads the whole file again on each call, tracking whether the current line lies in the wanted
 * section, and returns the trimmed value of the first matching key found there.
 */
using System;
using System.IO;

namespace Priledor
{
    /// <summary>
    /// Reads values from an .ini file ([section] and key=value lines). A missing file, section
    /// or key gives an empty string.
    /// </summary>
    public class IniReader
    {
        private readonly string _fileName;

        public IniReader(string fileName)
        {
            _fileName = fileName;
        }

        public string ReadString(string section, string key)
        {
            if (!File.Exists(_fileName))
                return "";

            bool inSection = false;
            foreach (string rawLine in File.ReadAllLines(_fileName))
            {
                string line = rawLine.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    // Section names compare without regard to case after trimming; a later header
                    // with the same name opens the section again.
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    continue;
                }

                int pos = line.IndexOf('=');
                // pos > 0 skips lines with no '=' or an empty key; lines before any header never
                // match, and "a=b=c" gives "b=c" for key "a".
                if (inSection && pos > 0 && string.Equals(line.Substring(0, pos).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return line.Substring(pos + 1).Trim();
            }
            return "";
        }
    }
}
