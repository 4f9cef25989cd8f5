/*
 * Holds process-wide settings in static fields, with a value struct that describes the trial kind.
 * Callers must set CompanyName, ApplicationName, ApplicationBundleId and ApplicationVersion before
 * reading them, because their getters throw while the backing field is still empty. Names that
 * will be used as folder names go through ToDirectoryName. Localization is checked against a fixed
 * list of cultures with help from DMLocalizationHelper. TrialType is read and written as a whole
 * copy, and its setters keep at most one of the named period flags set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeTor.AllaRo
{
    public class AllaRoSettings
    {
        /// <summary>
        /// Empty until the CompanyName setter runs, so the getter throws until then.
        /// </summary>
        private static string _CompanyName = "";
        private static string _ApplicationName = "";
        private static string _ApplicationBundleId = "";
        private static string _ApplicationVersion = "";
        /// <summary>
        /// This field and _PublicRSAKey start as null, and their properties pass values through
        /// with no checks.
        /// </summary>
        private static string _ApplicationIcon;
        private static string _URLActivationSchema = "";
        /// <summary>
        /// This default is returned until a localization is set, and it is never run through the
        /// supported-list check.
        /// </summary>
        private static string _Localization = "en-US";
        private static Dictionary<string, string> _StoreAdditionalParameters = new Dictionary<string, string>();
        private static bool _IsFirstRun = false;
        public static bool _allowContinueAtEndOfTrial = false;
        private static string _PublicRSAKey;
        private static TrialType _TrialType = new TrialType();
        private static bool _IsBeta;

        /// <summary>
        /// Replaces each reserved path character and each space one-for-one with '_', so the length
        /// never changes. For example, "My App: v2" becomes "My_App__v2". An empty input gives an
        /// empty result. A null input fails on the first Replace call.
        /// </summary>
        private static string ToDirectoryName(string name)
        {
            char[] invalidChars = new char[]
            {
                '/',
                '|',
                '\\',
                '*',
                '<',
                '>',
                ':',
                '?',
                '"',
                '\t',
                '\n'
            };
            char[] spaceChars = new char[]
            {
                ' '
            };
            // Replace returns a new string, so each pass reassigns result and builds on the one
            // before.
            string result = name;
            char[] array = invalidChars;
            for (int k = 0; k < array.Length; k++)
            {
                char c = array[k];
                result = result.Replace(c, '_');
            }
            // Spaces are handled in a second pass with the same replacement, so they end up the
            // same as the invalid characters.
            char[] array2 = spaceChars;
            for (int j = 0; j < array2.Length; j++)
            {
                char c2 = array2[j];
                result = result.Replace(c2, '_');
            }
            return result;
        }

        public static string CompanyName
        {
            get
            {
                if (string.IsNullOrEmpty(_CompanyName))
                    throw new Exception("Invalid Settting value for CompanyName");
                return _CompanyName;
            }
            set
            {
                // The converted name is what gets stored. Because the conversion keeps the length,
                // the empty check below trips only when the value itself is "".
                string directoryName = AllaRoSettings.ToDirectoryName(value);
                if (string.IsNullOrEmpty(directoryName))
                {
                    throw new Exception("CompanyName is not valid directory name and cannot be converted into one.");
                }
                _CompanyName = directoryName;
            }
        }


        /// <summary>
        /// Name of application
        /// </summary>
        public static string ApplicationName
        {
            get
            {
                if (string.IsNullOrEmpty(_ApplicationName))
                    throw new Exception("Invalid Settting value for ApplicationName");
                return _ApplicationName;
            }
            set
            {
                // The converted name is only checked here, and the raw value is stored.
                // ApplicationNameDirectory converts it again on every read.
                if (string.IsNullOrEmpty(AllaRoSettings.ToDirectoryName(value)))
                {
                    throw new Exception("ApplicationName is not valid directory name and cannot be converted into one.");
                }
                _ApplicationName = value;
            }
        }

        public static string ApplicationNameDirectory
        {
            get
            {
                // Reads through the ApplicationName getter, so it also throws while no name is
                // set.
                return AllaRoSettings.ToDirectoryName(ApplicationName);
            }
        }


        /// <summary>
        /// Application Bundle ID
        /// </summary>
        public static string ApplicationBundleId
        {
            get
            {
                if (string.IsNullOrEmpty(_ApplicationBundleId))
                    throw new Exception("Invalid Settting value for ApplicationName");
                return _ApplicationBundleId;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new Exception("Invalid ApplicationBundleId");
                }
                _ApplicationBundleId = value;
            }
        }

        /// <summary>
        /// Version of Application
        /// </summary>
        public static string ApplicationVersion
        {
            get
            {
                Version version = new Version();
                if (string.IsNullOrEmpty(_ApplicationVersion) || !Version.TryParse(_ApplicationVersion, out version))
                    throw new Exception("Invalid value for ApplicationVersion");

                return _ApplicationVersion;
            }
            set
            {
                Version version = new Version();
                // Uses the same check as the getter, so a bad value is rejected on assignment and
                // the stored field is left unchanged.
                if (string.IsNullOrEmpty(value) || !Version.TryParse(value, out version))
                    throw new Exception("Invalid value for ApplicationVersion");

                _ApplicationVersion = value;
            }
        }

        public static string ApplicationIcon
        {
            get
            {
                return _ApplicationIcon;
            }
            set
            {
                _ApplicationIcon = value;
            }
        }

        public static string URLActivationSchema
        {
            get
            {
                return _URLActivationSchema;
            }
            set
            {
                _URLActivationSchema = value;
            }
        }

        public static TrialType TrialType
        {
            get
            {
                // TrialType is a struct, so this returns a copy. Changing a flag on that copy has
                // no effect on the stored setting.
                return _TrialType;
            }
            set
            {
                _TrialType = value;
            }
        }

        /// <summary>
        /// Set current localization for internal messages. Uses 'en-US' if not defined.
        /// </summary>
        public static string Localization
        {
            get
            {
                return _Localization;

            }
            set
            {
                // The list of cultures that are allowed. It is compared against the neutral name
                // worked out from value, not against value itself.
                string[] supportedLocalizations = new string[]
                {
                    "de-DE",
                    "en-US",
                    "es-ES",
                    "fr-FR",
                    "it-IT",
                    "ja-JP",
                    "ko-KR",
                    "nl-NL",
                    "pl-PL",
                    "pt-BR",
                    "pt-PT",
                    "ru-RU",
                    "sv-SE",
                    "tr-TR",
                    "zh-CN",
                    "zh-TW"
                };
                string neutralName = DMLocalizationHelper.GetNeutralName(value);
                string errorFormat = "Unsupported localization {0} Try other localization or contact developer.";
                // There are two paths. If the helper reports neutralName as a defined neutral
                // culture that is not in the list, a second name from GetNeutralName(neutralName,
                // true, true) gets one more chance. Otherwise neutralName must be in the list. On
                // either path the raw value is stored, not the name that matched.
                if (DMLocalizationHelper.IsNeutralCultureDefined(neutralName))
                {
                    if (!supportedLocalizations.Contains(neutralName))
                    {
                        if (!supportedLocalizations.Contains(DMLocalizationHelper.GetNeutralName(neutralName, true, true)))
                        {
                            throw new Exception(string.Format(errorFormat, value));
                        }
                        // Returns early so that the plain list check below does not reject a value
                        // that was accepted through the second name.
                        _Localization = value;
                        return;
                    }
                }
                if (!supportedLocalizations.Contains(neutralName))
                {
                    throw new Exception(string.Format(errorFormat, value));
                }
                _Localization = value;

            }
        }

        public static string PublicRSAKey
        {
            get
            {
                return _PublicRSAKey;
            }
            set
            {
                _PublicRSAKey = value;
            }
        }

        public static Dictionary<string, string> StoreAdditionalParameters
        {
            get
            {
                // The getter hands back the same dictionary every time, and there is no setter.
                // Callers add or remove entries on the shared instance.
                return _StoreAdditionalParameters;
            }
        }

        public static bool IsFirstRun
        {
            get
            {
                return _IsFirstRun;
            }
            set
            {
                _IsFirstRun = value;
            }
        }

        public static bool IsBeta
        {
            get
            {
                return _IsBeta;
            }
            set
            {
                _IsBeta = value;
            }
        }

        public static bool AllowContinueAtEndOfTrial
        {
            get
            {
                return _allowContinueAtEndOfTrial;
            }
            set
            {
                _allowContinueAtEndOfTrial = value;
            }
        }

    }

    /// <summary>
    /// Value type: the TrialType property hands out a copy, so setting one flag through
    /// AllaRoSettings.TrialType does not compile. Build a TrialType locally and assign the
    /// whole value back. The default value has every flag false and a period of 0.
    /// </summary>
    public struct TrialType
    {
        private bool _DMTrialDay;
        private bool _DMTrialWeek;
        private bool _DMTrialTwoWeeks;
        private bool _DMTrialMonth;
        private bool _DMCustom;
        private long _DMTrialPeriod;

        /// <summary>
        /// Setting any of the four period flags clears the other three and DMCustom, even when the
        /// new value is false. For example, setting DMTrialWeek to true and then DMTrialDay to
        /// false leaves every flag false.
        /// </summary>
        public bool DMTrialDay
        {
            get
            {
                return _DMTrialDay;
            }
            set
            {
                _DMTrialWeek = false;
                _DMTrialTwoWeeks = false;
                _DMTrialMonth = false;
                _DMCustom = false;
                _DMTrialDay = value;
            }
        }

        public bool DMTrialWeek
        {
            get
            {
                return _DMTrialWeek;
            }
            set
            {
                _DMTrialDay = false;
                _DMTrialTwoWeeks = false;
                _DMTrialMonth = false;
                _DMCustom = false;
                _DMTrialWeek = value;
            }
        }

        public bool DMTrialTwoWeeks
        {
            get
            {
                return _DMTrialTwoWeeks;
            }
            set
            {
                _DMTrialDay = false;
                _DMTrialWeek = false;
                _DMTrialMonth = false;
                _DMCustom = false;
                _DMTrialTwoWeeks = value;
            }
        }

        public bool DMTrialMonth
        {
            get
            {
                return _DMTrialMonth;
            }
            set
            {
                _DMTrialDay = false;
                _DMTrialWeek = false;
                _DMTrialTwoWeeks = false;
                _DMCustom = false;
                _DMTrialMonth = value;
            }
        }

        public bool DMCustom
        {
            get
            {
                return _DMCustom;
            }
            // This setter also resets _DMTrialPeriod to 0, so set DMTrialPeriod after DMCustom, or
            // the period is lost.
            set
            {
                _DMTrialDay = false;
                _DMTrialWeek = false;
                _DMTrialTwoWeeks = false;
                _DMTrialMonth = false;
                _DMTrialPeriod = 0;
                _DMCustom = value;
            }
        }

        public long DMTrialPeriod
        {
            // No other flag's setter touches this period, and any long value is accepted,
            // including zero and negative ones.
            get { return _DMTrialPeriod; }
            set { _DMTrialPeriod = value; }
        }
    }

}
