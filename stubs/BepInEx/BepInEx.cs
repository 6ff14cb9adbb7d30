// Stand-in for the BepInEx 5 mod loader: the plugin base class and attribute, the console
// logger and the config, kept in the plugin's file BepInEx/config/<GUID>.cfg under the working
// directory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BepInPlugin : Attribute
    {
        /// <summary>
        /// This stub ignores Version; BepInEx keeps it as the plugin's parsed version.
        /// </summary>
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
        }

        public string GUID { get; }

        public string Name { get; }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            var info = GetType().GetCustomAttribute<BepInPlugin>();
            Logger = new ManualLogSource(info.Name);
            Config = new ConfigFile(Path.Combine("BepInEx", "config", info.GUID + ".cfg"));
        }

        protected ManualLogSource Logger { get; }

        protected ConfigFile Config { get; }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        private readonly string _sourceName;

        public ManualLogSource(string sourceName)
        {
            _sourceName = sourceName;
        }

        public void LogInfo(object data) => Write("Info", data);

        public void LogWarning(object data) => Write("Warning", data);

        private void Write(string level, object data) => Console.WriteLine($"[{level,-7}:{_sourceName}] {data}");
    }
}

namespace BepInEx.Configuration
{
    /// <summary>
    /// <c>[Section]</c> headers and <c>Key = value</c> lines; <c>#</c> starts a comment. Values are
    /// written in the invariant culture, enums by name.
    /// </summary>
    public class ConfigFile
    {
        private static readonly ManualLogSource Log = new("BepInEx");

        private readonly string _path;
        private readonly Dictionary<(string section, string key), string> _saved = new();
        private readonly List<(string section, string key, Func<string> text)> _bound = new();

        public ConfigFile(string configPath)
        {
            _path = configPath;
            if (!File.Exists(configPath))
            {
                return;
            }

            var section = string.Empty;
            foreach (var line in File.ReadAllLines(configPath).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith('#')))
            {
                var equals = line.IndexOf('=');
                if (line.StartsWith('[') && line.EndsWith(']'))
                {
                    section = line[1..^1].Trim();
                }
                else if (equals > 0)
                {
                    _saved[(section, line[..equals].Trim())] = line[(equals + 1)..].Trim();
                }
            }
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) =>
            Bind(section, key, defaultValue, new ConfigDescription(description));

        /// <summary>The saved value, or the default when there is none or it cannot be read.</summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription)
        {
            var value = defaultValue;
            if (_saved.TryGetValue((section, key), out var text))
            {
                try
                {
                    value = typeof(T).IsEnum ? (T)Enum.Parse(typeof(T), text, true) : (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
                }
                catch (Exception e) when (e is FormatException or ArgumentException or OverflowException)
                {
                    Log.LogWarning($"Ignored [{section}] {key} = {text} in {_path} ({e.Message}); using {Write(defaultValue)}.");
                }
            }

            var entry = new ConfigEntry<T>(this, value, configDescription);
            _bound.Add((section, key, () => Write(entry.Value)));
            return entry;
        }

        /// <summary>Writes every bound entry back, section by section.</summary>
        internal void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            var lines = _bound.GroupBy(entry => entry.section)
                .SelectMany(group => group.Select(entry => $"{entry.key} = {entry.text()}").Prepend($"[{group.Key}]").Append(string.Empty));
            File.WriteAllLines(_path, lines);
        }

        // BepInEx writes booleans in lower case.
        private static string Write(object value) => value is bool flag ? (flag ? "true" : "false") : Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    public sealed class ConfigEntry<T>
    {
        private readonly ConfigFile _file;
        private readonly ConfigDescription _description;
        private T _value;

        internal ConfigEntry(ConfigFile file, T value, ConfigDescription description)
        {
            _file = file;
            _description = description;
            _value = Clamp(value);
        }

        /// <summary>Kept within the entry's acceptable range, as BepInEx does; setting it saves the file.</summary>
        public T Value
        {
            get => _value;
            set
            {
                _value = Clamp(value);
                // This stub saves on every set, even an unchanged value; BepInEx returns early
                // when the value is unchanged.
                _file.Save();
            }
        }

        private T Clamp(T value) => _description.AcceptableValues != null ? (T)_description.AcceptableValues.Clamp(value) : value;
    }

    public class ConfigDescription
    {
        /// <summary>
        /// The description text is dropped here, so the saved file has no descriptions; BepInEx
        /// writes them into the file as comments.
        /// </summary>
        public ConfigDescription(string description, AcceptableValueBase acceptableValues = null)
        {
            AcceptableValues = acceptableValues;
        }

        public AcceptableValueBase AcceptableValues { get; }
    }

    public abstract class AcceptableValueBase
    {
        public abstract object Clamp(object value);
    }

    public class AcceptableValueRange<T> : AcceptableValueBase where T : IComparable
    {
        private readonly T _min;
        private readonly T _max;

        /// <summary>
        /// This stub does not check that the minimum is below the maximum; BepInEx throws on that.
        /// </summary>
        public AcceptableValueRange(T minValue, T maxValue)
        {
            _min = minValue;
            _max = maxValue;
        }

        public override object Clamp(object value)
        {
            if (_min.CompareTo(value) > 0)
            {
                return _min;
            }

            return _max.CompareTo(value) < 0 ? _max : value;
        }
    }
}
