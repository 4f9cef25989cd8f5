/*
 * Loads the activation and trial screen strings from an embedded XML resource chosen by the
 * current UI culture, and shares them through one cached instance. The Current getter loads on
 * first use. LoadLocalization scans the assembly's manifest resource names and picks a language
 * code. It then deserializes the matching stream with XmlSerializer and replaces the cache.
 * Deserialization fills the instance through the public string properties, each backed by a
 * private field of the same name with a leading underscore. After loading, every public instance
 * property without an Ignore attribute is read and written back through its own setter.
 */
using System;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Xml.Serialization;
using System.Globalization;
using ElbeTor;

namespace ElbeTor.DalriTor.UI.Localization
{
    /// <summary>
    /// XmlSerializer maps the class name to the XML root element and each public read/write
    /// property to a child element of the same name, so renaming the class or any property changes
    /// what every resource XML must contain.
    /// </summary>
    public class Texts
    {
        /// <summary>
        /// Shared cache behind Current. It is null until the first Current read or LoadLocalization
        /// call, and each later LoadLocalization call overwrites it.
        /// </summary>
        static Texts _current;
        
        /// <summary>
        /// Backing stores for the public properties below. They are private, so XmlSerializer fills
        /// them only through the setters. A field whose element is absent from the chosen XML keeps
        /// its default of null.
        /// </summary>
        string _ButtonTitle_Quit;
        string _ButtonTitle_EnterCode;
        string _ButtonTitle_Activate;
        string _ButtonTitle_TryAgain;
        string _ButtonTitle_Cancel;
        
        string _ViewTitle_TrialExpired;
        string _ViewTitle_Activation;
        string _ViewTitle_ActivationExpired;
        string _ViewTitle_ActivationError;
        string _ViewTitle_ThankYou;
        
        string _ViewDescription_Welcome;
        string _ViewDescription_ActivationSuccess;
        string _ViewDescription_ActivationExpired;
        string _ViewDescription_TrialStart;
        string _ViewDescription_ManualTrialExpired;
        string _ViewDescription_TimeTrialExpired;
        string _WindowTitle_Activation;
        string _ButtonTitle_BuyLicense;
        string _ButtonTitle_StartTrial;
        string _ButtonTitle_ContinueTrial;
        string _ButtonTitle_Done;
        string _ButtonTitle_KeepUpToDate;
        string _FieldPlaceholder_Activation;
        string _FieldPlaceholder_UserName;
        string _FieldPlaceholder_UserEmail;
        string _ViewTitle_Welcome;
        string _ViewTitle_Trial;
        string _ViewTitle_TimeReminder_PluralForm0;
        string _ViewTitle_TimeReminder_PluralForm1;
        string _ViewTitle_TimeReminder_PluralForm2;
        string _ViewTitle_DaysReminder_PluralForm0;
        string _ViewTitle_DaysReminder_PluralForm1;
        string _ViewTitle_DaysReminder_PluralForm2;
        string _ViewTitle_HoursReminder_PluralForm0;
        string _ViewTitle_HoursReminder_PluralForm1;
        string _ViewTitle_HoursReminder_PluralForm2;
        string _ViewTitle_ZeroDaysReminder;
        string _ViewDescription_ActivationLicenseCaption;
        string _ViewDescription_ActivationLicenseDescription;
        string _ViewDescription_ActivationAdditionalInfoCaption;
        string _ViewDescription_ManualTrialContinue;
        string _ViewDescription_TimeTrialContinue;
        string _TrialExpiredFormat;
        string _UserNameIsRequired;
        string _EmailIsInvalid;
        string _PleaseEnterYourActivationCode;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the instance it fills.
        /// Without one, constructing the serializer in LoadLocalization throws
        /// InvalidOperationException.
        /// </summary>
        public Texts()
        {
        }

        /// <summary>
        /// Lazily loaded instance shared by all callers.
        /// </summary>
        public static Texts Current
        {
            get
            {
                // A loaded instance is reused as is, so later UI culture changes have no effect
                // until LoadLocalization is called again.
                if (_current != null)
                    return _current;
                // LoadLocalization assigns _current as a side effect instead of returning it,
                // which is why the field is read again below. If it throws, the exception reaches
                // the caller and _current stays null for the next attempt.
                LoadLocalization();

                return _current;
            }
        }

        /// <summary>
        /// Picks one embedded XML resource for the current UI culture, deserializes it and replaces
        /// the cached instance returned by Current. Matching tries three candidates in turn: the
        /// current UI culture's two-letter language, the two-letter language of its specific culture,
        /// then the full specific culture name.
        /// </summary>
        public static void LoadLocalization()
        {
            // Example: with a UI culture of fr-CA this is fr, so the first check looks for .fr.
            // inside a resource name.
            var lang = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            // A lazy query over the resource names that each check below runs again. Its i18n.resw
            // match is case-sensitive, unlike the language-code matches, which ignore case.
            var locale = typeof(Texts).Assembly.GetManifestResourceNames().Where(s => s.IndexOf("i18n.resw") > -1);
            var langOfAssembliesDefault = "";    // default language eg fr-FR or es-419 

            // A candidate counts only if a resource name contains both "DalriTor" and the code, as
            // a case-insensitive dot-delimited part of the name (eg ".fr-FR.").
            if (locale.Where(l => l.IndexOf("DalriTor") > -1).Where(l => l.IndexOf("." + lang + ".", StringComparison.OrdinalIgnoreCase) > -1).Count() > 0)
            {
                // An exact match on the two-letter code wins, and both fallbacks are skipped.
                langOfAssembliesDefault = lang;
            }
            else
            {
                var culture2 = CultureInfo.CreateSpecificCulture(lang);     // culture2 = fr-FR or es-419
                var twoLetters = culture2.TwoLetterISOLanguageName;         // TwoLetterISOLanguageName = fr or es

                // Second candidate: the two-letter language of the specific culture built from
                // lang.
                if (locale.Where(l => l.IndexOf("DalriTor") > -1).Where(l => l.IndexOf("." + twoLetters + ".", StringComparison.OrdinalIgnoreCase) > -1).Count() > 0)
                {
                    langOfAssembliesDefault = twoLetters;
                }
                else if (locale.Where(l => l.IndexOf("DalriTor") > -1).Where(l => l.IndexOf("." + culture2.ToString() + ".", StringComparison.OrdinalIgnoreCase) > -1).Count() > 0)
                {
                    // Third candidate: the full culture name, eg .fr-FR. in a resource named with
                    // a region. If this also fails, the code stays empty and the query below takes
                    // the first DalriTor resource instead.
                    langOfAssembliesDefault = culture2.ToString();
                }
            }

            // Takes the "DalriTor" resource matched above; with no code chosen, the first "DalriTor"
            // "i18n.resw" resource in manifest order. First throws InvalidOperationException if
            // there is none.
            Stream xmlZZZZZZZZZZZ = typeof(Texts).Assembly.GetManifestResourceStream(locale.First(l => l.IndexOf("DalriTor") > -1 && (langOfAssembliesDefault == "" || l.IndexOf("." + langOfAssembliesDefault + ".", StringComparison.OrdinalIgnoreCase) > -1)));

            XmlSerializer serializer = new XmlSerializer(typeof(Texts));

            // Overwrites any instance already cached, so callers of Current see the newly loaded
            // language from here on. The stream is closed afterwards, also when this throws.
            using (xmlZZZZZZZZZZZ)
                _current = (Texts)serializer.Deserialize(xmlZZZZZZZZZZZ);

            // Only instance properties are listed, so the static Current is left out. Each
            // property returned is one of the string properties declared in this class.
            PropertyInfo[] properties = typeof(Texts).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (var property in properties)
            {
                // Skips the nine PluralForm properties, which carry an Ignore attribute. Passing
                // false means attributes inherited from a base declaration are not looked at.
                if (!property.GetCustomAttributes(typeof(IgnoreAttribute), false).Any())
                {
                    // The cast relies on every non-ignored public instance property being a
                    // string. Adding a public property of another type without Ignore would make
                    // this throw InvalidCastException after the cache was already replaced. A null
                    // value passes the cast and is written back as null.
                    var value = (string)property.GetValue(_current, null);
                    property.SetValue(_current, value, null);
                }
            }
        }

        /// <summary>
        /// Each property below only passes through to its field. Its name is also the XML element
        /// name that deserialization looks for in the resource.
        /// </summary>
        public string WindowTitle_Activation
        {
            get { return _WindowTitle_Activation; }
            set { _WindowTitle_Activation = value; }
        }

        public string ButtonTitle_Quit
        {
            get { return _ButtonTitle_Quit; }
            set { _ButtonTitle_Quit = value; }
        }

        public string ButtonTitle_BuyLicense
        {
            get { return _ButtonTitle_BuyLicense; }
            set { _ButtonTitle_BuyLicense = value; }
        }

        public string ButtonTitle_EnterCode
        {
            get { return _ButtonTitle_EnterCode; }
            set { _ButtonTitle_EnterCode = value; }
        }

        public string ButtonTitle_StartTrial
        {
            get { return _ButtonTitle_StartTrial; }
            set { _ButtonTitle_StartTrial = value; }
        }

        public string ButtonTitle_ContinueTrial
        {
            get { return _ButtonTitle_ContinueTrial; }
            set { _ButtonTitle_ContinueTrial = value; }
        }

        public string ButtonTitle_Done
        {
            get { return _ButtonTitle_Done; }
            set { _ButtonTitle_Done = value; }
        }

        public string ButtonTitle_Activate
        {
            get { return _ButtonTitle_Activate; }
            set { _ButtonTitle_Activate = value; }
        }

        public string ButtonTitle_TryAgain
        {
            get { return _ButtonTitle_TryAgain; }
            set { _ButtonTitle_TryAgain = value; }
        }

        public string ButtonTitle_Cancel
        {
            get { return _ButtonTitle_Cancel; }
            set { _ButtonTitle_Cancel = value; }
        }

        public string ButtonTitle_KeepUpToDate
        {
            get { return _ButtonTitle_KeepUpToDate; }
            set { _ButtonTitle_KeepUpToDate = value; }
        }

        public string FieldPlaceholder_Activation
        {
            get { return _FieldPlaceholder_Activation; }
            set { _FieldPlaceholder_Activation = value; }
        }

        public string FieldPlaceholder_UserName
        {
            get { return _FieldPlaceholder_UserName; }
            set { _FieldPlaceholder_UserName = value; }
        }

        public string FieldPlaceholder_UserEmail
        {
            get { return _FieldPlaceholder_UserEmail; }
            set { _FieldPlaceholder_UserEmail = value; }
        }

        public string ViewTitle_Welcome
        {
            get { return _ViewTitle_Welcome; }
            set { _ViewTitle_Welcome = value; }
        }

        public string ViewTitle_Trial
        {
            get { return _ViewTitle_Trial; }
            set { _ViewTitle_Trial = value; }
        }

        /// <summary>
        /// The three TimeReminder forms are marked Ignore with OuterText. The Days and Hours forms
        /// below use InnerText and also carry LocalisationType. The post-load loop in
        /// LoadLocalization skips all nine alike.
        /// </summary>
        [Ignore(OuterText=true)]
        public string ViewTitle_TimeReminder_PluralForm0
        {
            get { return _ViewTitle_TimeReminder_PluralForm0; }
            set { _ViewTitle_TimeReminder_PluralForm0 = value; }
        }

        [Ignore(OuterText = true)]
        public string ViewTitle_TimeReminder_PluralForm1
        {
            get { return _ViewTitle_TimeReminder_PluralForm1; }
            set { _ViewTitle_TimeReminder_PluralForm1 = value; }
        }

        [Ignore(OuterText = true)]
        public string ViewTitle_TimeReminder_PluralForm2
        {
            get { return _ViewTitle_TimeReminder_PluralForm2; }
            set { _ViewTitle_TimeReminder_PluralForm2 = value; }
        }

        /// <summary>
        /// LocalisationType sets Days on this property and the next two, while the three Hours
        /// forms below set Hours instead.
        /// </summary>
        [Ignore(InnerText = true)]
        [LocalisationType(Days = true)]
        public string ViewTitle_DaysReminder_PluralForm0
        {
            get { return _ViewTitle_DaysReminder_PluralForm0; }
            set { _ViewTitle_DaysReminder_PluralForm0 = value; }
        }

        [Ignore(InnerText = true)]
        [LocalisationType(Days = true)]
        public string ViewTitle_DaysReminder_PluralForm1
        {
            get { return _ViewTitle_DaysReminder_PluralForm1; }
            set { _ViewTitle_DaysReminder_PluralForm1 = value; }
        }

        [LocalisationType(Days = true)]
        [Ignore(InnerText = true)]
        public string ViewTitle_DaysReminder_PluralForm2
        {
            get { return _ViewTitle_DaysReminder_PluralForm2; }
            set { _ViewTitle_DaysReminder_PluralForm2 = value; }
        }

        [Ignore(InnerText = true)]
        [LocalisationType(Hours = true)]
        public string ViewTitle_HoursReminder_PluralForm0
        {
            get { return _ViewTitle_HoursReminder_PluralForm0; }
            set { _ViewTitle_HoursReminder_PluralForm0 = value; }
        }

        [LocalisationType(Hours = true)]
        [Ignore(InnerText = true)]
        public string ViewTitle_HoursReminder_PluralForm1
        {
            get { return _ViewTitle_HoursReminder_PluralForm1; }
            set { _ViewTitle_HoursReminder_PluralForm1 = value; }
        }

        [LocalisationType(Hours = true)]
        [Ignore(InnerText = true)]
        public string ViewTitle_HoursReminder_PluralForm2
        {
            get { return _ViewTitle_HoursReminder_PluralForm2; }
            set { _ViewTitle_HoursReminder_PluralForm2 = value; }
        }


        /// <summary>
        /// Unlike the PluralForm properties, this one has no attributes, so the post-load loop
        /// reads and rewrites it with the other plain strings.
        /// </summary>
        public string ViewTitle_ZeroDaysReminder
        {
            get { return _ViewTitle_ZeroDaysReminder; }
            set { _ViewTitle_ZeroDaysReminder = value; }
        }

        public string ViewTitle_TrialExpired
        {
            get { return _ViewTitle_TrialExpired; }
            set { _ViewTitle_TrialExpired = value; }
        }

        public string ViewTitle_Activation
        {
            get { return _ViewTitle_Activation; }
            set { _ViewTitle_Activation = value; }
        }

        public string ViewTitle_ActivationExpired
        {
            get { return _ViewTitle_ActivationExpired; }
            set { _ViewTitle_ActivationExpired = value; }
        }

        public string ViewTitle_ActivationError
        {
            get { return _ViewTitle_ActivationError; }
            set { _ViewTitle_ActivationError = value; }
        }

        public string ViewTitle_ThankYou
        {
            get { return _ViewTitle_ThankYou; }
            set { _ViewTitle_ThankYou = value; }
        }

        public string ViewDescription_Welcome
        {
            get { return _ViewDescription_Welcome; }
            set { _ViewDescription_Welcome = value; }
        }

        public string ViewDescription_ActivationLicenseCaption
        {
            get { return _ViewDescription_ActivationLicenseCaption; }
            set { _ViewDescription_ActivationLicenseCaption = value; }
        }

        public string ViewDescription_ActivationLicenseDescription
        {
            get { return _ViewDescription_ActivationLicenseDescription; }
            set { _ViewDescription_ActivationLicenseDescription = value; }
        }

        public string ViewDescription_ActivationAdditionalInfoCaption
        {
            get { return _ViewDescription_ActivationAdditionalInfoCaption; }
            set { _ViewDescription_ActivationAdditionalInfoCaption = value; }
        }

        public string ViewDescription_ActivationSuccess
        {
            get { return _ViewDescription_ActivationSuccess; }
            set { _ViewDescription_ActivationSuccess = value; }
        }

        public string ViewDescription_ActivationExpired
        {
            get { return _ViewDescription_ActivationExpired; }
            set { _ViewDescription_ActivationExpired = value; }
        }

        public string ViewDescription_TrialStart
        {
            get { return _ViewDescription_TrialStart; }
            set { _ViewDescription_TrialStart = value; }
        }

        public string ViewDescription_ManualTrialContinue
        {
            get { return _ViewDescription_ManualTrialContinue; }
            set { _ViewDescription_ManualTrialContinue = value; }
        }

        public string ViewDescription_TimeTrialContinue
        {
            get { return _ViewDescription_TimeTrialContinue; }
            set { _ViewDescription_TimeTrialContinue = value; }
        }

        public string ViewDescription_ManualTrialExpired
        {
            get { return _ViewDescription_ManualTrialExpired; }
            set { _ViewDescription_ManualTrialExpired = value; }
        }

        public string ViewDescription_TimeTrialExpired
        {
            get { return _ViewDescription_TimeTrialExpired; }
            set { _ViewDescription_TimeTrialExpired = value; }
        }

        /// <summary>
        /// The string is stored exactly as the resource XML gives it. Nothing in this class inserts
        /// values into it.
        /// </summary>
        public string TrialExpiredFormat
        {
            get { return _TrialExpiredFormat; }
            set { _TrialExpiredFormat = value; }
        }

        public string UserNameIsRequired
        {
            get { return _UserNameIsRequired; }
            set { _UserNameIsRequired = value; }
        }

        public string EmailIsInvalid
        {
            get { return _EmailIsInvalid; }
            set { _EmailIsInvalid = value; }
        }

        /// <summary>
        /// A new string added to this class needs a field, a property and a matching element in
        /// each DalriTor i18n.resw resource. Otherwise it stays null for any culture whose resource
        /// lacks the element.
        /// </summary>
        public string PleaseEnterYourActivationCode
        {
            get { return _PleaseEnterYourActivationCode; }
            set { _PleaseEnterYourActivationCode = value; }
        }
    }
}
