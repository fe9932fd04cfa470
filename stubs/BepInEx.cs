// Stand-in for the BepInEx loader.
using System.Reflection;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency(string guid) : Attribute { }
    public class BepInPlugin(string guid, string name, string version) : Attribute { public string GUID = guid; }

    public class BaseUnityPlugin : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Builds a new ConfigFile on every read, unlike BepInEx, which creates one per plugin and
        /// keeps it.
        /// </summary>
        public Configuration.ConfigFile Config => new("BepInEx/config/" + GetType().GetCustomAttribute<BepInPlugin>().GUID + ".cfg");
    }
}

namespace BepInEx.Configuration
{
    public class ConfigDefinition(string section, string key) { public string Section = section, Key = key; }
    public class ConfigDescription(string description) { }
    public class ConfigEntry<T> { public T Value; }

    public class ConfigFile(string path)
    {
        public ConfigEntry<T> Bind<T>(ConfigDefinition definition, T defaultValue, ConfigDescription description)
        {
            string section = null, value = null;
            foreach (var line in File.Exists(path) ? File.ReadAllLines(path) : [])
            {
                var parts = line.Split('=');
                section = line.StartsWith("[") ? line.Trim('[', ']', ' ') : section;
                value = section == definition.Section && parts[0].Trim() == definition.Key ? parts[1].Trim() : value;
            }
            return new() { Value = value == null ? defaultValue : (T)Convert.ChangeType(value, typeof(T)) };
        }
    }
}
