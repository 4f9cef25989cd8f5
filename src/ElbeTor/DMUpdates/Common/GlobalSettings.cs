using ElbeTor.AllaRo;

namespace ElbeTor.DMUpdates.Common
{
    /// <summary>
    /// Where the updates part keeps its per-user values, under HKEY_CURRENT_USER.
    /// </summary>
    internal static class GlobalSettings
    {
        public static string SetupRegistryKey
        {
            get { return "Software\\" + AllaRoSettings.CompanyName; }
        }
    }
}
