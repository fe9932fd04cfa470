// Stand-in for R2API: the host reads LanguageAPI.strings.
namespace R2API
{
    public static class LanguageAPI
    {
        public static Dictionary<string, string> strings = new();
        public static void Add(string key, string text) => strings[key] = text;
    }
}

namespace R2API.Utils
{
    public enum CompatibilityLevel { EveryoneMustHaveMod }
    public enum VersionStrictness { EveryoneNeedSameModVersion }
    public class R2APISubmoduleDependency(params string[] submodules) : Attribute { }
    public class NetworkCompatibility(CompatibilityLevel level, VersionStrictness strictness) : Attribute { }
}
