using System;
using System.Globalization;
using System.Threading;
using ElbeTor.AllaRo;
using ElbeTor.DalriTor.API;
using ElbeTor.DalriTor.UI.Localization;
using Xunit;

// The tests share the library's static settings, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElbeTor.Tests
{
    public class ActivationFrameworkTests
    {
        private readonly ActivationFramework activation = ActivationFramework.Current;

        [Fact]
        public void PrepareKeyDropsSeparatorsAndLookalikesThenUpperCases()
        {
            // Separators go, and the rest is upper-cased.
            Assert.Equal("ABC1234FGH5", activation.PrepareKey("abc-12 34/fgh5"));
            // Of this key only A, B and 1 are kept.
            Assert.Equal("AB1", activation.PrepareKey("A0IQZXYDEB1"));
        }

        [Fact]
        public void KeyChecksNeedElevenCharactersAndAMarkerOrLeadingDigit()
        {
            Assert.True(activation.IsKeyValid("12345678901"));
            // These two keys differ only in their fifth character, which decides their validity.
            Assert.True(activation.IsKeyValid("ABCDH123456789"));
            Assert.False(activation.IsKeyValid("1234567890"));
            // IsKeyValid does not drop separators the way PrepareKey does.
            Assert.False(activation.IsKeyValid("1234-5678901"));
            Assert.False(activation.IsKeyValid("ABCDE123456789"));
            Assert.True(activation.IsAdditionalInfoNeeded("ABCDEG12345678"));
            Assert.False(activation.IsAdditionalInfoNeeded("ABCDH123456789"));
        }

        [Fact]
        public void AnEmptyKeyIsNeitherValidNorNeedsInfo()
        {
            Assert.Equal(string.Empty, activation.PrepareKey(string.Empty));
            Assert.False(activation.IsKeyValid(string.Empty));
            Assert.False(activation.IsAdditionalInfoNeeded(string.Empty));
        }

        [Fact]
        public void UrlSchemeIsFoundOnTheCommandLineAndStrippedFromTheKey()
        {
            string program = Environment.GetCommandLineArgs()[0];
            // The program's own directory becomes the scheme, so the command line starts with it.
            string scheme = program.Substring(0, program.LastIndexOfAny(new[] { '/', '\\' }) + 1);
            try
            {
                AllaRoSettings.URLActivationSchema = scheme;
                Assert.True(activation.IsRunUsingURLSchema());
                // The key is the rest of the path with every '/' removed.
                Assert.Equal(program.Substring(scheme.Length).Replace("/", string.Empty), activation.GetKeyFromURLSchema());

                AllaRoSettings.URLActivationSchema = "elbetor-test-unused://";
                Assert.False(activation.IsRunUsingURLSchema());
                Assert.Equal(string.Empty, activation.GetKeyFromURLSchema());
            }
            finally
            {
                // The settings are static and shared, so every test puts back what it changed.
                AllaRoSettings.URLActivationSchema = string.Empty;
            }
        }

        [Fact]
        public void SettingsRejectValuesTheyCannotUse()
        {
            AllaRoSettings.CompanyName = "My App: v2/Beta";
            // Space, ':' and '/' each become '_', so ": " gives two underscores.
            Assert.Equal("My_App__v2_Beta", AllaRoSettings.CompanyName);
            Assert.Throws<Exception>(() => AllaRoSettings.ApplicationVersion = "1");
            Assert.Throws<Exception>(() => AllaRoSettings.ApplicationBundleId = string.Empty);

            try
            {
                AllaRoSettings.Localization = "de";
                Assert.Equal("de", AllaRoSettings.Localization);
                AllaRoSettings.Localization = "PT-br";
                Assert.Throws<Exception>(() => AllaRoSettings.Localization = "en-GB");
                Assert.Throws<Exception>(() => AllaRoSettings.Localization = "xx-YY");
                // A rejected value leaves the previous one in place.
                Assert.Equal("PT-br", AllaRoSettings.Localization);
            }
            finally
            {
                AllaRoSettings.Localization = "en-US";
            }
        }

        [Fact]
        public void TextsFallBackToTheEmbeddedEnglishFile()
        {
            var culture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                // fr-FR has no language file, so the embedded English texts are loaded.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("fr-FR");
                Texts.LoadLocalization();
                Assert.Equal("Activate", Texts.Current.ButtonTitle_Activate);
                Assert.Equal("{0} days", Texts.Current.ViewTitle_DaysReminder_PluralForm1);
                Assert.Equal("Please enter your activation code.", Texts.Current.PleaseEnterYourActivationCode);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void PluralRulePicksTheFormOfTheUiLanguage()
        {
            var culture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("ru-RU");
                // In Russian, 21 takes the singular form and 3 the plural form.
                Assert.Equal("21 day left", PluralRule.GetPluralStringForDays(21));
                Assert.Equal("3 days left", PluralRule.GetPluralStringForDays(3));
                // With both flags false, units are counted instead of days.
                Assert.Equal("3 units left", PluralRule.GetPluralStringForDays(3, false, false));
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("fr-FR");
                // French treats 0 as singular.
                Assert.Equal("0 day left", PluralRule.GetPluralStringForDays(0));
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
                Assert.Equal("3 day(s) left", PluralRule.GetPluralStringForDays(3));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }
    }
}
