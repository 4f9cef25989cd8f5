using System;
using System.Globalization;
using System.IO;
using System.Threading;
using ElbeTor.AllaRo;
using ElbeTor.DMUpdates.API;
using ElbeTor.DMUpdates.RSS;
using ElbeTor.DMUpdates.UI.Localization;
using Holders;
using Xunit;

namespace ElbeTor.Tests
{
    public class UpdatesTests
    {
        [Fact]
        public void FeedFileGivesItsChannel()
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, "<rss version=\"2.0\"><channel><title>Example updates</title><link>https://example.com/</link>"
                    + "<description>Releases</description><language>en</language></channel></rss>");
                var feed = new XMLRss(path);
                Assert.Equal("Example updates", feed.Title);
                Assert.Equal("https://example.com/", feed.Link);
                Assert.Equal("Releases", feed.Description);
                Assert.Equal("en", feed.Language);
                // A channel without item elements gives an empty Items collection, not null.
                Assert.Empty(feed.Items);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void UpdateTextsLoadTheEmbeddedEnglishFileForAnyUiLanguage()
        {
            var culture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");
                Texts.LoadLocalization();
                Assert.Equal("Install Update", Texts.Current.ButtonTitle_InstallUpdate);
                // Environment.NewLine makes the expected text follow the platform's line break.
                Assert.Equal("You're up to date!" + Environment.NewLine + "You have the latest version.", Texts.Current.LatestVersionState_YouHaveLateste);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
                // Reloaded after the culture change; German still yields the English strings.
                Texts.LoadLocalization();
                Assert.Equal("Skip This Version", Texts.Current.ButtonTitle_SkipThisVersion);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void CheckerOffersOnlyNewerUnskippedVersionsAndBetasWhenAsked()
        {
            // Applies compares against this version: 1.2 is newer, 1.0 equals it.
            AllaRoSettings.ApplicationVersion = "1.0";
            Assert.True(UpdateChecker.Applies("1.2", false, null));
            Assert.False(UpdateChecker.Applies("1.0", false, null));
            // A version equal to the skipped one is not offered, while a newer one still is.
            Assert.False(UpdateChecker.Applies("1.2", false, "1.2"));
            Assert.True(UpdateChecker.Applies("1.3", false, "1.2"));
            Assert.False(UpdateChecker.Applies("v1.2", false, null));
            Assert.False(UpdateChecker.Applies("1.2", true, null));
            try
            {
                // Beta updates apply only while this setting is on.
                DMUpdatesFrameworkSettings.CheckForBetaUpdates = true;
                Assert.True(UpdateChecker.Applies("1.2", true, null));
            }
            finally
            {
                // Reset because the setting is static and would leak into later tests.
                DMUpdatesFrameworkSettings.CheckForBetaUpdates = false;
            }
        }
    }
}
