/*
 * Keeps all settings in memory as case-insensitive sections of case-insensitive keys, loaded from
 * an ini file by Initialize and read back through GetSetting. SaveSetting changes one value and,
 * once Initialize has set the path, rewrites the whole file from memory. One lock guards the
 * dictionary and the path, so calls from several threads don't interleave. GetAppSetting is
 * separate and reads the application's config file instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ConfigurationReader
{
    /// <summary>
    /// Reads and writes the program's settings.ini in the user's documents folder, one
    /// [Section] with Key=Value lines each. Every save writes the whole file.
    /// </summary>
    public static class ConfigurationReader
    {
        private static readonly object _lock = new object();
        /// <summary>
        /// Section names ignore case, so [Main] and [main] in the file merge into one section,
        /// which is written back under the first spelling seen.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, string>> _sections =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Stays null until Initialize runs; until then SaveSetting only changes memory and writes
        /// no file.
        /// </summary>
        private static string _settingsPath = null;

        public static string SettingsPath
        {
            get { return _settingsPath; }
        }

        public static void Initialize(string appName)
        {
            lock (_lock)
            {
                // The file is settings.ini in a folder named after appName under the Personal
                // (Documents) folder.
                _settingsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), appName, "settings.ini");
                // Clearing first means a second Initialize replaces every value, and a missing
                // file leaves no settings at all.
                _sections.Clear();

                if (File.Exists(_settingsPath))
                {
                    Dictionary<string, string> section = null;

                    foreach (var rawLine in File.ReadAllLines(_settingsPath))
                    {
                        var line = rawLine.Trim();

                        // "[Main]" selects section "Main"; "[]" selects a section with an empty
                        // name.
                        if (line.StartsWith("[") && line.EndsWith("]"))
                        {
                            section = GetSection(line.Substring(1, line.Length - 2));
                        }
                        else if (section != null && line.Contains("="))
                        {
                            // The line splits at its first '=', so "a=b=c" stores key "a" with
                            // value "b=c". Spaces around '=' are kept: "a = b" gives key "a " and
                            // value " b". A later duplicate key overwrites an earlier one, and
                            // lines before any header or without '=' are dropped.
                            section[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
                        }
                    }
                }
            }
        }

        public static string GetSetting(string section, string key, string defaultValue)
        {
            lock (_lock)
            {
                Dictionary<string, string> values;
                string value;

                // A missing section and a missing key both give the default, and reading never
                // creates a section.
                if (_sections.TryGetValue(section, out values) && values.TryGetValue(key, out value))
                {
                    return value;
                }

                return defaultValue;
            }
        }

        public static string GetSetting(string section, string key)
        {
            return GetSetting(section, key, string.Empty);
        }

        public static void SaveSetting(string section, string key, string value)
        {
            lock (_lock)
            {
                var values = GetSection(section);
                string current;

                // Saving every setting at once is common; the file only changes with a value.
                if (values.TryGetValue(key, out current) && current == (value ?? string.Empty))
                {
                    return;
                }

                values[key] = value ?? string.Empty;

                if (_settingsPath != null)
                {
                    // Creates the appName folder on the first save.
                    Directory.CreateDirectory(Path.GetDirectoryName(_settingsPath));
                    // Each section is written as its header, then one Key=Value line per entry,
                    // then a blank line, which Initialize reads back as the same values.
                    File.WriteAllLines(_settingsPath, _sections.SelectMany(pair =>
                        new[] { string.Format("[{0}]", pair.Key) }
                            .Concat(pair.Value.Select(entry => string.Format("{0}={1}", entry.Key, entry.Value)))
                            .Concat(new[] { string.Empty })));
                }
            }
        }

        public static string GetAppSetting(string key)
        {
            // A key missing from the config file gives an empty string, not null.
            return System.Configuration.ConfigurationManager.AppSettings[key] ?? string.Empty;
        }

        /// <summary>
        /// Callers must already hold _lock, as Initialize and SaveSetting do. A missing section is
        /// created with case-insensitive keys.
        /// </summary>
        private static Dictionary<string, string> GetSection(string name)
        {
            Dictionary<string, string> section;

            if (!_sections.TryGetValue(name, out section))
            {
                section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                _sections[name] = section;
            }

            return section;
        }
    }
}
