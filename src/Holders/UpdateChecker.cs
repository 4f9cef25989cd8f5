using System;
using System.Collections.Generic;
using System.Xml;
using ElbeTor.AllaRo;
using ElbeTor.DMUpdates.API;
using ElbeTor.DMUpdates.API.Args;
using ElbeTor.DMUpdates.Common;
using ElbeTor.DMUpdates.RSS;
using Microsoft.Win32;

namespace Holders
{
    /// <summary>
    /// Reads the update feed at DMUpdatesFrameworkSettings.FeedURL and reports the newest item that
    /// applies. The version the user skipped is kept beside IsSilentlyCheckForUpdates.
    /// </summary>
    internal class UpdateChecker
    {
        private const string SkippedVersionValue = "SkipThisVersion";

        public event EventHandler<UpdateCheckCompletedEventArgs> UpdateCheckCompleted;

        private static string SettingsKey
        {
            get { return GlobalSettings.SetupRegistryKey + "\\" + AppIdProvider.AppId; }
        }

        /// <summary>
        /// The feed is read on a background thread, and UpdateCheckCompleted is raised there: a
        /// failed download as ConnectionProblem, a feed that is no XML as ParseError, any other
        /// failure while choosing as CheckError.
        /// </summary>
        public void CheckUpdates()
        {
            var client = new ActivationClient();
            client.DownloadCompleted += (sender, e) =>
            {
                if (!e.Succeeded)
                {
                    OnUpdateCheckCompleted(new UpdateCheckCompletedEventArgs(UpdateCheckResults.ConnectionProblem, e.Error));
                    return;
                }
                XMLItem update;
                try
                {
                    update = ChooseUpdate(new XMLRss(e.ResponseStream).Items);
                }
                catch (XmlException exception)
                {
                    OnUpdateCheckCompleted(new UpdateCheckCompletedEventArgs(UpdateCheckResults.ParseError, exception));
                    return;
                }
                catch (Exception exception)
                {
                    OnUpdateCheckCompleted(new UpdateCheckCompletedEventArgs(UpdateCheckResults.CheckError, exception));
                    return;
                }
                OnUpdateCheckCompleted(update != null ? new UpdateCheckCompletedEventArgs(update) : new UpdateCheckCompletedEventArgs(UpdateCheckResults.UpdateDoesNotExist));
            };
            client.StartDownloadData(DMUpdatesFrameworkSettings.FeedURL);
        }

        public void SaveSkipThisVersion(XMLItem update)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SettingsKey))
            {
                key.SetValue(SkippedVersionValue, update.RealVersion);
            }
        }

        private void OnUpdateCheckCompleted(UpdateCheckCompletedEventArgs e)
        {
            var handler = UpdateCheckCompleted;
            if (handler != null) handler(this, e);
        }

        private static XMLItem ChooseUpdate(List<XMLItem> items)
        {
            string skippedVersion;
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SettingsKey))
            {
                skippedVersion = key == null ? null : key.GetValue(SkippedVersionValue) as string;
            }
            XMLItem newest = null;
            foreach (XMLItem item in items)
            {
                if (Applies(item.RealVersion, item.IsBeta, skippedVersion) && (newest == null || IsNewer(item.RealVersion, newest.RealVersion)))
                    newest = item;
            }
            return newest;
        }

        /// <summary>
        /// An item applies when its version is newer than the application's and than the version
        /// skipped before, if any; a beta only when beta or test updates are asked for.
        /// </summary>
        internal static bool Applies(string version, bool isBeta, string skippedVersion)
        {
            if (isBeta && !DMUpdatesFrameworkSettings.CheckForBetaUpdates && !DMUpdatesFrameworkSettings.CheckForTestUpdates)
                return false;
            return IsNewer(version, AllaRoSettings.ApplicationVersion)
                && (string.IsNullOrEmpty(skippedVersion) || IsNewer(version, skippedVersion));
        }

        /// <summary>
        /// False when either version does not parse, as "v2" or "" do not.
        /// </summary>
        internal static bool IsNewer(string version, string than)
        {
            Version first, second;
            return Version.TryParse(version, out first) && Version.TryParse(than, out second) && first > second;
        }
    }
}
