/*
 * Stand-in for the cs_IniHandlerDevelop INI library, which no registry serves. It keeps only the
 * members the add-in calls and hands the reading and writing on to the ini-parser-netstandard
 * package, which keeps a section's keys in file order.
 */
using System.IO;
using System.Linq;
using IniParser;
using IniParser.Model;

namespace cs_IniHandlerDevelop
{
    public class IniStructure
    {
        private readonly IniData data;

        private IniStructure(IniData data)
        {
            this.data = data;
        }

        /// <summary>Reads the file, or returns null when there is none.</summary>
        public static IniStructure ReadIni(string path)
        {
            if (!File.Exists(path))
                return null;
            return new IniStructure(new FileIniDataParser().ReadFile(path));
        }

        public static void WriteIni(IniStructure ini, string path)
        {
            new FileIniDataParser().WriteFile(path, ini.data);
        }

        /// <summary>Writes the plainest readable settings file: one empty SETTINGS section.</summary>
        public static void WriteDefaultIni(string path)
        {
            File.WriteAllText(path, "[SETTINGS]\n");
        }

        /// <summary>The section's keys in file order; none when the section is missing.</summary>
        public string[] GetKeys(string section)
        {
            KeyDataCollection keys = data[section];
            return keys == null ? new string[0] : keys.Select(k => k.KeyName).ToArray();
        }

        /// <summary>The key's value, or null when the section or the key is missing.</summary>
        public string GetValue(string section, string key)
        {
            KeyDataCollection keys = data[section];
            return keys == null ? null : keys[key];
        }

        public void AddValue(string section, string key, string value)
        {
            data[section].AddKey(key, value);
        }

        public void ModifyValue(string section, string key, string value)
        {
            data[section][key] = value;
        }
    }
}
