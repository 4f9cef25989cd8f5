using ElbeTor.AllaRo;

namespace ElbeTor.Utils
{
    /// <summary>
    /// The host application's name, as a folder name, and version, as set in AllaRoSettings.
    /// </summary>
    internal static class ApplicationInfo
    {
        internal static string Name { get { return AllaRoSettings.ApplicationNameDirectory; } }
        internal static string Version { get { return AllaRoSettings.ApplicationVersion; } }
    }
}
