// Stand-in for the BepInEx mod loader, not the loader itself: the plugin attributes, the plugin base
// class and its config file, with only the members that the plugin calls.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string guid, string name, string version)
        {
            GUID = guid;
        }

        public string GUID { get; }
    }

    public class BepInDependency : Attribute
    {
        public enum DependencyFlags
        {
            HardDependency = 1
        }

        public BepInDependency(string dependencyGuid, DependencyFlags flags)
        {
        }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        // Each plugin gets its own file, named by its GUID, under the folder that the game runs in.
        protected BaseUnityPlugin()
        {
            Config = new ConfigFile(Path.Combine("BepInEx", "config", GetType().GetCustomAttribute<BepInPlugin>().GUID + ".cfg"));
        }

        public ConfigFile Config { get; }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigEntry<T>
    {
        public T Value { get; internal set; }
    }

    public class ConfigFile
    {
        private readonly string path;

        public ConfigFile(string path)
        {
            this.path = path;
        }

        // The value in the file wins; an entry that the file lacks is written with its default, so a
        // user changes it by editing the file.
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            var current = "";
            foreach (var line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
            {
                var text = line.Trim();
                if (text.StartsWith("["))
                {
                    current = text.Trim('[', ']');
                }
                else if (current == section && text.Split('=')[0].Trim() == key)
                {
                    var value = text.Substring(text.IndexOf('=') + 1).Trim();
                    return new ConfigEntry<T> { Value = (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture) };
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.AppendAllText(path, $"[{section}]\n\n## {description}\n{key} = {defaultValue}\n\n");
            return new ConfigEntry<T> { Value = defaultValue };
        }
    }
}
