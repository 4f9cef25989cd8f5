/*
 * Holds the translated strings for the update UI in one shared instance. LoadLocalization picks an
 * embedded XML resource that matches the current UI culture, falling back to en-US, and
 * deserializes it into the shared instance. It then puts Environment.NewLine in place of {0} in
 * every public string property that lacks MarkupText. Current builds an empty instance, with all
 * strings null, if it is read before LoadLocalization runs. A later LoadLocalization call replaces
 * that instance, so callers should load first and read afterwards.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using System.Reflection;
using System.IO;
using Holders;

namespace ElbeTor.DMUpdates.UI.Localization
{
    public class Texts
    {
        /// <summary>
        /// Shared instance, set lazily by Current or replaced by LoadLocalization.
        /// </summary>
        static Texts _current;

        public static Texts Current
        {
            get
            {
                if (_current != null) return _current;
                _current = new Texts();
                return _current;
            }
        }

        public static void LoadLocalization()
        {
            // The culture name decides the lookup path. A five-character name such as "de-DE"
            // tries an exact file first and then a two-letter file. A two-letter name such as "de"
            // tries an exact file and then scans for a regional file. Any other length, such as ""
            // or "zh-Hans", keeps en-US.
            var languageFromCulture = CultureInfo.CurrentUICulture.ToString();
            var res = "en-US";
            var resourceNames = typeof(Texts).Assembly.GetManifestResourceNames();
            if (languageFromCulture.Length == 5)
            {
                string langFile = string.Format(@"ElbeTor.DMUpdates.UI.Localization.Texts.{0}.xml", languageFromCulture);
                if (resourceNames.Contains(langFile))
                {
                    res = languageFromCulture;
                }
                else
                {
                    // Example: with "de-DE" missing, this looks for Texts.de.xml; if that is also
                    // missing, res stays en-US.
                    var partialLang = languageFromCulture.Substring(0, 2);
                    langFile = string.Format(@"ElbeTor.DMUpdates.UI.Localization.Texts.{0}.xml", partialLang);
                    if (resourceNames.Contains(langFile))
                    {
                        res = partialLang;
                    }
                }
            }
            else if (languageFromCulture.Length == 2)
            {
                string langFile = string.Format(@"ElbeTor.DMUpdates.UI.Localization.Texts.{0}.xml", languageFromCulture);
                if (resourceNames.Contains(langFile))
                {
                    res = languageFromCulture;
                }
                else
                {
                    // The first resource found wins. With the prefix removed, "de-AT.xml" starts
                    // with "de", so res becomes "de-AT".
                    foreach (var resourceName in resourceNames)
                    {
                        var lang = resourceName.Replace(@"ElbeTor.DMUpdates.UI.Localization.Texts.", string.Empty);
                        if (lang.Substring(0, 2) == languageFromCulture)
                        {
                            res = lang.Substring(0, 5);
                            break;
                        }
                    }
                }
            }

            var serializer = new XmlSerializer(typeof(Texts));

            string finalLangFile = string.Format(@"ElbeTor.DMUpdates.UI.Localization.Texts.{0}.xml", res);
            using (Stream xmlLang = typeof(Texts).Assembly.GetManifestResourceStream(finalLangFile))
                _current = serializer.Deserialize(xmlLang) as Texts;

            // Convert.ToString turns a null value into an empty string. Any text without
            // MarkupText is used as a format string, so literal braces in it must be written
            // doubled. For example, "Line one{0}Line two" becomes two lines.
            var props = typeof(Texts).GetProperties(BindingFlags.Public | BindingFlags.Instance);

            foreach (var prop in props)
            {
                if (!prop.GetCustomAttributes(typeof(MarkupTextAttribute), true).Any())
                {
                    var val = Convert.ToString(prop.GetValue(_current, null));
                    prop.SetValue(_current, string.Format(val, Environment.NewLine), null);
                }
            }
        }

        public string WindowTitle_Updates { get; set; }

        public string ButtonTitle_OK { get; set; }

        public string ButtonTitle_Close { get; set; }

        public string ButtonTitle_Cancel { get; set; }

        public string ButtonTitle_SkipThisVersion { get; set; }

        public string ButtonTitle_RemindMeLater { get; set; }

        public string ButtonTitle_InstallUpdate { get; set; }

        public string ButtonTitle_MoreInfo { get; set; }

        public string LatestVersionState_YouHaveLateste { get; set; }

        public string CheckUpdates_MainText { get; set; }

        public string ReleaseNotes_NewVersion { get; set; }

        [MarkupText]
        public string ReleaseNotes_Description { get; set; }

        public string ReleaseNotes_Label { get; set; }

        public string ReleaseNotes_Downloading { get; set; }

        public string ReleaseNotes_AutoCheck { get; set; }

        public string Errors_DownloadError { get; set; }

        public string Errors_DownloadValidationError { get; set; }

        public string Errors_CheckError { get; set; }

        public string Errors_NoInternetConnectionError { get; set; }

        public string Errors_GuestPermissions { get; set; }

        public string Errors_CouldNotRunUpdate { get; set; }
    }
}
