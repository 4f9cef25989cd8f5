/*
 * Holds the user-interface strings for one culture as a lazily created shared instance.
 * LoadLocalization resolves a locale name from the current UI culture and loads the matching
 * embedded XML resource through XmlSerializer into a new instance, which replaces the shared one.
 * It then walks every public instance property not marked [Ignore] and replaces {0} in its text
 * with Environment.NewLine. Until LoadLocalization runs, Current returns an empty instance whose
 * strings are all null, so it has to be called before any text is read.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Holders;

namespace ElbeTor.DMFeedback.UI.Localization
{
    public class Texts
    {
		/// <summary>
		/// Shared instance behind Current. LoadLocalization overwrites it, so references taken
		/// earlier keep the older texts.
		/// </summary>
		static Texts _current;
        /// <summary>
        /// The backing fields are private, so XmlSerializer ignores them and fills each one only
        /// through its public property setter.
        /// </summary>
        string _windowTitleStringValueFeedback;
        string _windowTitleStringValueCrashReport;
        string _textViewStringValueFeedbackForm;
        string _textViewStringValueCrashReportForm;
        string _textFieldStringValueFeedbackDescription;
        string _textFieldStringValueCrashReportDescription;
        string _textFieldStringValueExceptionDescription;
        string _popUpItemFeedback;
        string _popUpItemSupport;
        string _popUpItemBug;
        string _buttonTitleSendSystemProfile;
        string _buttonTitleSendSystemProfileCrashReport;
        string _buttonTitleSendFeedback;
        string _buttonTitleSendRequest;
        string _buttonTitleSendReport;
        string _buttonTitleSending;
        string _buttonTitleSendInBackground;
        string _buttonTitleAttachFile;
        string _buttonTitleTryAgain;
        string _buttonTitleDiscardAndClose;
        string _buttonTitleSaveAndClose;
        string _buttonTitleOK;
        string _buttonTitleCancel;
        string _buttonTitleContinue;
        string _buttonTitleDiscard;
        string _buttonTitleStop;
        string _textFieldPlaceholderDefaultEmail;
        string _textFieldPlaceholderDefaultUserName;
		string _textViewPlaceholderStringFeedback;
        string _textViewPlaceholderStringCrashReport;
        string _textFieldStringValueRateApp;
        string _buttonTitleSystemProfileExplanation;
        string _tabViewItemLabelSystem;
        string _tabViewItemLabelConsole;
        string _tabViewItemLabelPreferences;
        string _tabViewItemLabelException;
        string _usedCharacters;
        string _errorFileIssueLarge;
        string _errorFileIssueDeleted;
        string _errorInternet;
        string _errorRestored;

        /// <summary>
        /// On first read, if LoadLocalization has not run, this creates an empty instance. Each
        /// later read returns that same object until LoadLocalization replaces it.
        /// </summary>
        public static Texts Current
        {
            get
            {
                if (_current != null)
					return _current;

				_current = new Texts ();
				return _current;
            }
        }

        /// <summary>
        /// Each call deserializes a fresh instance, so the newline formatting below runs once per
        /// instance and is never applied twice to the same text.
        /// </summary>
        public static void LoadLocalization()
        {
            // Passes the current UI culture name, a pooled string and this assembly to the
            // resolver; the returned name selects the resource loaded below.
            var locale = ResourceNameResolver.FindLocalizedName(CultureInfo.CurrentUICulture.Name, StringPool.ReadString(18459), typeof(Texts).Assembly);
            // Writes the chosen locale to standard output through a pooled format string.
            Console.WriteLine(StringPool.ReadString(2203), new object[] { locale });

            var serializer = new XmlSerializer(typeof(Texts));
            // The resource name is a pooled format string with the locale inserted, so it must
            // match an embedded resource name exactly; GetManifestResourceStream returns null when
            // no resource matches.
            var path = string.Format(StringPool.ReadString(18534), locale);
            var stream = typeof(Texts).Assembly.GetManifestResourceStream(path);

            // The stream is disposed right after deserialization. XmlSerializer maps each XML
            // element to the public property with exactly the same name, underscores included, and
            // leaves properties without an element null.
            using (stream)
                _current = (Texts)serializer.Deserialize(stream);

            // BindingFlags.Instance leaves out the static Current, so only the text properties are
            // visited, and every one of them is a string.
            var fields = typeof(Texts).GetProperties(BindingFlags.Public | BindingFlags.Instance);

            for (int index = 0; index < fields.Length; index++)
            {
                var field = fields[index];

                // Properties marked [Ignore] keep their text exactly as deserialized. Only the
                // attribute's presence is checked, not its InnerText or OuterText values, and
                // inherited attributes are not looked up.
                if (field.GetCustomAttributes(typeof(IgnoreAttribute), false).Any())
                {
                    continue;
                }

                // The cast assumes a string property, so a non-string property without [Ignore]
                // would fail here. A null value, from an element missing in the resource, makes
                // string.Format throw ArgumentNullException.
                var name = (string)field.GetValue(_current, null);
                // Replaces {0} with Environment.NewLine. For example, "Line one{0}Line two"
                // becomes "Line one" + NewLine + "Line two". Text with no placeholder is
                // unchanged. A literal brace must be written as {{ or }}, and {1} or higher throws
                // FormatException because only one argument is passed.
                field.SetValue(_current, string.Format(name, Environment.NewLine), null);
            }
        }

        /// <summary>
        /// Each property's text comes from the XML element with its exact name and has already been
        /// through the {0}-to-newline step. Both public get and public set are needed, by
        /// XmlSerializer and by the reflection loop.
        /// </summary>
        public string WindowTitleStringValue_Feedback
        {
            get
            {
                return _windowTitleStringValueFeedback;
            }
            set
            {
                _windowTitleStringValueFeedback = value;
            }
        }

        public string WindowTitleStringValue_CrashReport
        {
            get
            {
                return _windowTitleStringValueCrashReport;
            }
            set
            {
                _windowTitleStringValueCrashReport = value;
            }
        }

        public string TextViewStringValue_FeedbackForm
        {
            get
            {
                return _textViewStringValueFeedbackForm;
            }
            set
            {
                _textViewStringValueFeedbackForm = value;
            }
        }

        public string TextViewStringValue_CrashReportForm
        {
            get
            {
                return _textViewStringValueCrashReportForm;
            }
            set
            {
                _textViewStringValueCrashReportForm = value;
            }
        }

        public string TextFieldStringValue_FeedbackDescription
        {
            get
            {
                return _textFieldStringValueFeedbackDescription;
            }
            set
            {
                _textFieldStringValueFeedbackDescription = value;
            }
        }

        public string TextFieldStringValue_CrashReportDescription
        {
            get
            {
                return _textFieldStringValueCrashReportDescription;
            }
            set
            {
                _textFieldStringValueCrashReportDescription = value;
            }
        }

        public string TextFieldStringValue_ExceptionDescription
        {
            get
            {
                return _textFieldStringValueExceptionDescription;
            }
            set
            {
                _textFieldStringValueExceptionDescription = value;
            }
        }

        public string PopUpItem_Feedback
        {
            get
            {
                return _popUpItemFeedback;
            }
            set
            {
                _popUpItemFeedback = value;
            }
        }

        public string PopUpItem_Support
        {
            get
            {
                return _popUpItemSupport;
            }
            set
            {
                _popUpItemSupport = value;
            }
        }

        public string PopUpItem_Bug
        {
            get
            {
                return _popUpItemBug;
            }
            set
            {
                _popUpItemBug = value;
            }
        }

        /// <summary>
        /// Renaming a property here also changes the XML element it is read from, so every locale
        /// resource must be renamed to match or the property stays null.
        /// </summary>
        public string ButtonTitle_SendSystemProfile
        {
            get
            {
                return _buttonTitleSendSystemProfile;
            }
            set
            {
                _buttonTitleSendSystemProfile = value;
            }
        }

        public string ButtonTitle_SendSystemProfile_CrashReport
        {
            get
            {
                return _buttonTitleSendSystemProfileCrashReport;
            }
            set
            {
                _buttonTitleSendSystemProfileCrashReport = value;
            }
        }

        public string ButtonTitle_SendFeedback
        {
            get
            {
                return _buttonTitleSendFeedback;
            }
            set
            {
                _buttonTitleSendFeedback = value;
            }
        }

        public string ButtonTitle_SendRequest
        {
            get
            {
                return _buttonTitleSendRequest;
            }
            set
            {
                _buttonTitleSendRequest = value;
            }
        }

        public string ButtonTitle_SendReport
        {
            get
            {
                return _buttonTitleSendReport;
            }
            set
            {
                _buttonTitleSendReport = value;
            }
        }

        public string ButtonTitle_Sending
        {
            get
            {
                return _buttonTitleSending;
            }
            set
            {
                _buttonTitleSending = value;
            }
        }

        public string ButtonTitle_SendInBackground
        {
            get
            {
                return _buttonTitleSendInBackground;
            }
            set
            {
                _buttonTitleSendInBackground = value;
            }
        }

        public string ButtonTitle_AttachFile
        {
            get
            {
                return _buttonTitleAttachFile;
            }
            set
            {
                _buttonTitleAttachFile = value;
            }
        }

        public string ButtonTitle_TryAgain
        {
            get
            {
                return _buttonTitleTryAgain;
            }
            set
            {
                _buttonTitleTryAgain = value;
            }
        }

        public string ButtonTitle_DiscardAndClose
        {
            get
            {
                return _buttonTitleDiscardAndClose;
            }
            set
            {
                _buttonTitleDiscardAndClose = value;
            }
        }

        public string ButtonTitle_SaveAndClose
        {
            get
            {
                return _buttonTitleSaveAndClose;
            }
            set
            {
                _buttonTitleSaveAndClose = value;
            }
        }

        public string ButtonTitle_OK
        {
            get
            {
                return _buttonTitleOK;
            }
            set
            {
                _buttonTitleOK = value;
            }
        }

        public string ButtonTitle_Cancel
        {
            get
            {
                return _buttonTitleCancel;
            }
            set
            {
                _buttonTitleCancel = value;
            }
        }

        public string ButtonTitle_Continue
        {
            get
            {
                return _buttonTitleContinue;
            }
            set
            {
                _buttonTitleContinue = value;
            }
        }

        public string ButtonTitle_Discard
        {
            get
            {
                return _buttonTitleDiscard;
            }
            set
            {
                _buttonTitleDiscard = value;
            }
        }

        public string ButtonTitle_Stop
        {
            get
            {
                return _buttonTitleStop;
            }
            set
            {
                _buttonTitleStop = value;
            }
        }

        /// <summary>
        /// A value assigned through a setter after loading skips the formatting step, so a {0} set
        /// at run time stays literal.
        /// </summary>
        public string TextFieldPlaceholder_DefaultEmail
        {
            get
            {
                return _textFieldPlaceholderDefaultEmail;
            }
            set
            {
                _textFieldPlaceholderDefaultEmail = value;
            }
        }

        public string TextFieldPlaceholder_DefaultUserName
        {
            get
            {
                return _textFieldPlaceholderDefaultUserName;
            }
            set
            {
                _textFieldPlaceholderDefaultUserName = value;
            }
        }

		public string TextViewPlaceholderString_Feedback
		{
			get
			{
				return _textViewPlaceholderStringFeedback;
			}
			set
			{
				_textViewPlaceholderStringFeedback = value;
			}
		}

        public string TextViewPlaceholderString_CrashReport
        {
            get
            {
                return _textViewPlaceholderStringCrashReport;
            }
            set
            {
                _textViewPlaceholderStringCrashReport = value;
            }
        }

        public string TextFieldStringValue_RateApp
        {
            get
            {
                return _textFieldStringValueRateApp;
            }
            set
            {
                _textFieldStringValueRateApp = value;
            }
        }

        public string ButtonTitle_SystemProfileExplanation
        {
            get
            {
                return _buttonTitleSystemProfileExplanation;
            }
            set
            {
                _buttonTitleSystemProfileExplanation = value;
            }
        }

        public string TabViewItemLabel_System
        {
            get
            {
                return _tabViewItemLabelSystem;
            }
            set
            {
                _tabViewItemLabelSystem = value;
            }
        }

        public string TabViewItemLabel_Console
        {
            get
            {
                return _tabViewItemLabelConsole;
            }
            set
            {
                _tabViewItemLabelConsole = value;
            }
        }

        public string TabViewItemLabel_Preferences
        {
            get
            {
                return _tabViewItemLabelPreferences;
            }
            set
            {
                _tabViewItemLabelPreferences = value;
            }
        }

        public string TabViewItemLabel_Exception
        {
            get
            {
                return _tabViewItemLabelException;
            }
            set
            {
                _tabViewItemLabelException = value;
            }
        }

        /// <summary>
        /// [Ignore] keeps this text raw. For example, a resource value "{0} of {1}" stays exactly
        /// "{0} of {1}" here instead of making the formatting loop throw FormatException.
        /// </summary>
        [Ignore]
        public string UsedCharacters
        {
            get
            {
                return _usedCharacters;
            }
            set
            {
                _usedCharacters = value;
            }
        }

        /// <summary>
        /// Also excluded from formatting, so any placeholders in its text are left in place.
        /// </summary>
        [Ignore]
        public string Error_FileIssue_Large
        {
            get
            {
                return _errorFileIssueLarge;
            }
            set
            {
                _errorFileIssueLarge = value;
            }
        }

        /// <summary>
        /// Like the property above, this is read from XML but never passed through the newline
        /// substitution.
        /// </summary>
        [Ignore]
        public string Error_FileIssue_Deleted
        {
            get
            {
                return _errorFileIssueDeleted;
            }
            set
            {
                _errorFileIssueDeleted = value;
            }
        }

        /// <summary>
        /// There is no [Ignore] here, so unlike the three properties above, this one needs a
        /// non-null element in every locale, and any {0} in it becomes a line break.
        /// </summary>
        public string Error_Internet
        {
            get
            {
                return _errorInternet;
            }
            set
            {
                _errorInternet = value;
            }
        }

        /// <summary>
        /// The last formatted property; like Error_Internet, its text must double any brace that is
        /// meant literally.
        /// </summary>
        public string Error_Restored
        {
            get
            {
                return _errorRestored;
            }
            set
            {
                _errorRestored = value;
            }
        }
    }
}
