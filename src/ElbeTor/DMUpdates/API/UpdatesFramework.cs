using System;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using System.Text;
using System.Diagnostics;
using System.Security.Principal;
using System.Windows;
using System.Windows.Threading;
using System.Runtime.Serialization.Json;
namespace ElbeTor.DMUpdates.API
{
    public class UpdatesFramework
    {
        private string _updateFilePath;
        private FileStream _updateFileStream;
        public event EventHandler<ElbeTor.DMUpdates.API.Args.UpdateCheckCompletedEventArgs> CheckUpdateCompleted;
        protected virtual void RaiseCheckUpdateCompleted(ElbeTor.DMUpdates.API.Args.UpdateCheckCompletedEventArgs e)
        {
            // The handler list is copied first, so an unsubscribe between the null check and the
            // call cannot cause a null invocation. The same applies to the other Raise methods.
            EventHandler<ElbeTor.DMUpdates.API.Args.UpdateCheckCompletedEventArgs> temp = CheckUpdateCompleted;
            if (temp != null)
                temp(this, e);
        }

        public event EventHandler<ElbeTor.DMUpdates.API.Args.DownloadProgressEventArgs> DownloadProgressChanged;
        protected virtual void RaiseDownloadProgressChanged(ElbeTor.DMUpdates.API.Args.DownloadProgressEventArgs e)
        {
            EventHandler<ElbeTor.DMUpdates.API.Args.DownloadProgressEventArgs> temp = DownloadProgressChanged;
            if (temp != null)
                temp(this, e);
        }

        public event EventHandler<ElbeTor.DMUpdates.API.Args.DownloadCompletedEventArgs> DownloadCompleted;
        protected virtual void RaiseDownloadCompleted(ElbeTor.DMUpdates.API.Args.DownloadCompletedEventArgs e)
        {
            EventHandler<ElbeTor.DMUpdates.API.Args.DownloadCompletedEventArgs> temp = DownloadCompleted;
            if (temp != null)
                temp(this, e);
        }

        public event EventHandler<ElbeTor.DMUpdates.API.Args.ReleaseNotesDownloadCompletedEventArgs> ReleaseNotesDownloadCompleted;
        protected virtual void RaiseReleaseNotesDownloadCompleted(ElbeTor.DMUpdates.API.Args.ReleaseNotesDownloadCompletedEventArgs e)
        {
            EventHandler<ElbeTor.DMUpdates.API.Args.ReleaseNotesDownloadCompletedEventArgs> temp = ReleaseNotesDownloadCompleted;
            if (temp != null)
                temp(this, e);
        }

        public event EventHandler<ElbeTor.DMUpdates.API.Args.DownloadCanceldEventArgs> DownloadCanceled;
        protected virtual void RaiseDownloadCanceled(ElbeTor.DMUpdates.API.Args.DownloadCanceldEventArgs e)
        {
            EventHandler<ElbeTor.DMUpdates.API.Args.DownloadCanceldEventArgs> temp = DownloadCanceled;
            if (temp != null)
                temp(this, e);
        }

        Holders.ActivationClient _downloader = new Holders.ActivationClient();
        /// <summary>
        /// Check update the app.
        /// </summary>
        public void CheckUpdates()
        {
            Holders.UpdateChecker _appcaster = new Holders.UpdateChecker();
            // The handler is attached before the check starts, so a completion raised during
            // CheckUpdates is not missed.
            _appcaster.UpdateCheckCompleted += (sender, e) =>
            {
                RaiseCheckUpdateCompleted(e);
            };
            _appcaster.CheckUpdates();
        }

        /// <summary>
        /// Download release notes from URL.
        /// </summary>
        public void DownloadReleaseNotes(string link)
        {
            //Start download
            var stream = new MemoryStream();
            _downloader = new Holders.ActivationClient();
            _downloader.DownloadCompleted += (sender, e) =>
            {
                // An empty body is reported as null notes, not as an empty string.
                if (stream.Length > 0)
                    RaiseReleaseNotesDownloadCompleted(new Args.ReleaseNotesDownloadCompletedEventArgs(
                        Encoding.UTF8.GetString(stream.ToArray())));
                else
                    RaiseReleaseNotesDownloadCompleted(new Args.ReleaseNotesDownloadCompletedEventArgs(null));
            };
            _downloader.StartDownloadData(link, stream);
        }

        /// <summary>
        /// Downloading the update.
        /// </summary>
        /// <param name="xmlRSS">The item to be download.</param>
        public void DownloadUpdate(ElbeTor.DMUpdates.RSS.XMLItem xmlRSS)
        {
            //The Path to be save.
            string tempPath = System.IO.Path.GetTempPath();
            try
            {
                // If ResolvePath throws, the current directory is used instead.
                tempPath = Holders.AppStorage.ResolvePath("dm$tmp.private", true);
            }
            catch { tempPath = Environment.CurrentDirectory; }

            this._updateFilePath = System.IO.Path.Combine(tempPath, xmlRSS.Enclosure.FileName);
            if (File.Exists(_updateFilePath))
            {
                try
                {
                    File.Delete(_updateFilePath);
                }
                catch
                {
                    // If the old file cannot be deleted, a random number is inserted so the new
                    // download does not collide with it. For example, "setup.exe" becomes
                    // "setup.exe.0.73125.exe", because the extension is appended again after the
                    // number.
                    string trueFileName = xmlRSS.Enclosure.FileName;
                    string newFileName = trueFileName + "." + new Random().NextDouble() + Path.GetExtension(_updateFilePath);
                    this._updateFilePath = System.IO.Path.Combine(tempPath, newFileName);
                }
            }
            //Start download
            _downloader = new Holders.ActivationClient();
            _downloader.ProgressChanged += (sender, e) =>
            {
                // Reports a fraction from 0 to 1, so 512 of 2048 bytes gives 0.25. With both
                // operands as doubles, a TotalBytes of zero yields NaN or infinity rather than an
                // exception.
                RaiseDownloadProgressChanged(new Args.DownloadProgressEventArgs((double)e.BytesReceived / (double)e.TotalBytes));
            };
            _downloader.DownloadCompleted += (sender, e) =>
            {
                // A file that fails the Authenticode check, or makes the check throw, never
                // reaches DownloadCompleted. It is deleted and reported as canceled instead. The
                // write stream is closed first: the check and the delete need the whole file and
                // no open handle on it. A failed transfer is not checked: its partial file is
                // deleted and DownloadCompleted gets no arguments, which the dialog shows as a
                // download error.
                _updateFileStream.Dispose();
                bool signatureValid = false;
                try
                {
                    signatureValid = e.Succeeded && Helper.AuthenticodeTools.IsTrusted(_updateFilePath);
                }
                catch
                {
                    signatureValid = false;
                }
                if (!signatureValid)
                {
                    try
                    {
                        File.Delete(_updateFilePath);
                    }
                    catch { };
                    if (!e.Succeeded)
                        RaiseDownloadCompleted(null);
                    else
                        RaiseDownloadCanceled(new Args.DownloadCanceldEventArgs());
                    return;
                }
                RaiseDownloadCompleted(new Args.DownloadCompletedEventArgs(signatureValid));
            };
            // TransferFinished is handled as an abandoned transfer: the partial file is removed
            // and subscribers get DownloadCanceled.
            _downloader.TransferFinished += (sender, e) =>
            {
                try
                {
                    File.Delete(_updateFilePath);
                }
                catch { };
                RaiseDownloadCanceled(new Args.DownloadCanceldEventArgs());
            };
            // FileMode.Create truncates any file still at this path. The stream is kept in a field
            // so the completion handler can dispose it.
            _updateFileStream = new FileStream(_updateFilePath,
                    FileMode.Create, FileAccess.Write);
            _downloader.StartDownloadData(xmlRSS.Enclosure.URL, _updateFileStream);
        }

        /// <summary>
        /// Cancel the download.
        /// </summary>
        public void CancelUpdate()
        {
            // Acts on the downloader created most recently, whether that was for the update or for
            // release notes.
            _downloader.ResetState();
        }

        /// <summary>
        /// Install the update to the app.
        /// </summary>
        public bool InstallUpdate()
        {
            try
            {
                // Returns true as soon as the installer starts and does not wait for it to exit.
                // The host's ActionBeforeStartUpdater runs first. Before any DownloadUpdate call
                // the path is null, so the exception is logged and false is returned.
                if (DMUpdatesFrameworkSettings.ActionBeforeStartUpdater != null)
                    DMUpdatesFrameworkSettings.ActionBeforeStartUpdater();
                Process p = Process.Start(_updateFilePath, "/SELFUPDATE");
                return true;
            }
            catch (Exception e)
            {
                Trace.TraceError(@"To install the update,an exception raised.
Exception Details:" + e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Whether the update is newer than the running application, so that installing it is needed.
        /// </summary>
        public bool UpdateIsRequisite(ElbeTor.DMUpdates.RSS.XMLItem xmlRss)
        {
            return Holders.UpdateChecker.IsNewer(xmlRss.RealVersion, ElbeTor.AllaRo.AllaRoSettings.ApplicationVersion);
        }

        /// <summary>
        /// Save this version's to latest version.
        /// </summary>
        public void SaveSkipThisVersion(ElbeTor.DMUpdates.RSS.XMLItem xmlRss)
        {
            Holders.UpdateChecker checker = new Holders.UpdateChecker();
            checker.SaveSkipThisVersion(xmlRss);
        }

        /// <summary>
        /// Automatically checks for updates and pops a window asking the user if he/she wants to check.
        /// </summary>
        public void AutoCheckUpdate(Dispatcher dispatcher, Action<RSS.XMLItem> runWindowAction)
        {
            // Every call adds another handler, so calling this twice shows the window twice for
            // one update. The window action is queued on the dispatcher's thread.
            CheckUpdateCompleted += delegate(object sender, Args.UpdateCheckCompletedEventArgs e)
            {
                if (e.Reason == UpdateCheckResults.UpdateExist)
                    dispatcher.BeginInvoke(new Action(() => runWindowAction(e.FinalUpdateRss)));
            };
            // No check runs when the machine id is the empty string.
            if (!Holders.MachineIdProvider.MachineId.Equals(string.Empty))
            {
                CheckUpdates();
            }
        }

        /// <summary>
        /// Determine whether the current user is a guest user.
        /// </summary>
        public bool IsGuest()
        {
            try
            {
                // If the identity cannot be read, the user is reported as not a guest.
                return WindowsIdentity.GetCurrent().IsGuest;
            }
            catch
            {
                return false;
            }
        }
    }
}
