using System.Globalization;
using System.Linq;

namespace ElbeTor.AllaRo
{
    /// <summary>
    /// Culture names as the framework spells them, for AllaRoSettings.Localization. An unknown name
    /// comes back as given.
    /// </summary>
    internal static class DMLocalizationHelper
    {
        public static string GetNeutralName(string name)
        {
            return GetNeutralName(name, false, false);
        }

        /// <summary>
        /// With specific, a neutral name becomes its default specific culture, so "de" gives "de-DE".
        /// </summary>
        public static string GetNeutralName(string name, bool specific, bool useUserOverride)
        {
            try
            {
                var culture = new CultureInfo(name, useUserOverride);
                return specific && culture.IsNeutralCulture ? CultureInfo.CreateSpecificCulture(culture.Name).Name : culture.Name;
            }
            catch (CultureNotFoundException)
            {
                return name;
            }
        }

        public static bool IsNeutralCultureDefined(string name)
        {
            return CultureInfo.GetCultures(CultureTypes.NeutralCultures).Any(c => c.Name == name);
        }
    }
}
