// Stand-in for the BepInEx 5 loader: plug-in attributes, BaseUnityPlugin and the config file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
    public class BepInPlugin(string GUID, string Name, string Version) : Attribute
    {
        public string GUID { get; } = GUID;
    }

    public class BepInProcess(string ProcessName) : Attribute
    {
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        public ConfigFile Config { get; }

        protected BaseUnityPlugin()
        {
            Config = new ConfigFile(Path.Combine("BepInEx", "config", GetType().GetCustomAttribute<BepInPlugin>().GUID + ".cfg"));
        }
    }
}

namespace BepInEx.Logging
{
    // The loader's log source; the plug-in writes no log.
    public class ManualLogSource
    {
    }
}

namespace BepInEx.Configuration
{
    // Values in the file are read when an entry is bound; binding or setting one saves the file.
    public class ConfigFile
    {
        readonly string path;
        readonly Dictionary<(string Section, string Key), string> values = new(), descriptions = new();

        public ConfigFile(string path)
        {
            this.path = path;
            string section = "";
            foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
            {
                string[] pair = line.Split('=', 2, StringSplitOptions.TrimEntries);
                if (line.StartsWith("["))
                {
                    section = line.Trim('[', ']', ' ');
                }
                else if (pair.Length == 2 && !line.StartsWith("#"))
                {
                    values[(section, pair[0])] = pair[1];
                }
            }
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) => Bind(section, key, defaultValue, new ConfigDescription(description));

        /// <summary>
        /// Each call here builds a new entry, even for a key already bound; BepInEx instead returns
        /// the existing entry for the same section and key.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription)
        {
            descriptions[(section, key)] = configDescription.Description;
            ConfigEntry<T> entry = new ConfigEntry<T>(configDescription.AcceptableValues, value => Save(section, key, value));
            entry.Value = values.TryGetValue((section, key), out string text) ? (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture) : defaultValue;
            return entry;
        }

        void Save(string section, string key, object value)
        {
            values[(section, key)] = Convert.ToString(value, CultureInfo.InvariantCulture);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Only a "##" description line is written above each key; BepInEx also writes a file
            // header and setting type and default value lines.
            File.WriteAllLines(path, values.GroupBy(v => v.Key.Section).SelectMany(group => group
                .SelectMany(v => new[] { "", "## " + descriptions.GetValueOrDefault(v.Key), $"{v.Key.Key} = {v.Value}" })
                .Prepend($"[{group.Key}]")));
        }
    }

    public class ConfigEntry<T>(AcceptableValueBase acceptableValues, Action<T> save)
    {
        T value;

        public T Value
        {
            get => value;
            set
            {
                this.value = acceptableValues == null ? value : (T)acceptableValues.Clamp(value);
                save(this.value);
            }
        }
    }

    public class ConfigDescription(string description, AcceptableValueBase acceptableValues = null)
    {
        public string Description => description;
        public AcceptableValueBase AcceptableValues => acceptableValues;
    }

    public abstract class AcceptableValueBase
    {
        public abstract object Clamp(object value);
    }

    public class AcceptableValueRange<T>(T minValue, T maxValue) : AcceptableValueBase where T : IComparable
    {
        public override object Clamp(object value) => minValue.CompareTo(value) > 0 ? minValue : maxValue.CompareTo(value) < 0 ? maxValue : value;
    }
}
