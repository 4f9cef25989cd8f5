/*
 * Drives a WPF update dialog. It checks for a newer version, shows its description and release
 * notes, downloads it on request, and then hands off to installation. The constructor sets the
 * first state and starts the check. DidCheckForUpdates moves the dialog on according to the
 * result. The install command subscribes to the download events and starts the download, and
 * DownloadCompleted decides between installing and showing an error. CurrentState is the value the
 * view follows through each step. The commands end the dialog through the shared _view window.
 */
using System;
using System.ComponentModel;
using ElbeTor.DMUpdates.API;
using ElbeTor.AllaRo.UI.Common.MVVM;
using System.Windows.Input;
using ElbeTor.DMUpdates.RSS;
using System.Windows;
using System.Windows.Threading;
using ElbeTor.DMUpdates.UI.Localization;
using ElbeTor.DMUpdates.API.Args;
using System.Diagnostics;

namespace Holders
{
    internal class UpdateViewModel : PropertyChangedClass
    {
        #region Private Fields

        /// <summary>
        /// The item that install, skip and more-info act on. It stays null until the constructor
        /// receives one or a check reports UpdateExist.
        /// </summary>
        private XMLItem _currentUpdateInfo;
        /// <summary>
        /// A single framework instance serves the check, release notes, download, cancel, skip and
        /// install calls, and all of its events are subscribed on it.
        /// </summary>
        private UpdatesFramework _framework = new UpdatesFramework();
        private Window _view;
        private SlotMode _currentUpdateState;
        private string _releaseNotesLink;
        private string _releaseNotes;
        private string _updateDescription;
        private double _downloadProgress;
        private bool _downloadInProgress;
        private string _error;
        private bool _hasDownloadingError;
        /// <summary>
        /// Starts as the constructing thread's dispatcher and is replaced by the view's dispatcher
        /// in the constructor. It is used only when Application.Current is null.
        /// </summary>
        private Dispatcher _uiDispatcher = Dispatcher.CurrentDispatcher;
        private bool _automaticallyCheck;
        private bool _showMoreInfoButton;

        #endregion

        #region Constructor

        public UpdateViewModel(Window view, XMLItem updateInfo = null)
        {
            _view = view;
            _uiDispatcher = _view.Dispatcher;
            // The backing field is set directly rather than through AutomaticallyCheck, so loading
            // the saved value neither writes it back nor raises a change notification.
            _automaticallyCheck = DMUpdatesFrameworkSettings.CheckForUpdatesAutomatically;
            this.CheckUpdatesCancelCommand = new DelegateCommand(CheckForUpdatesCancel);
            this.LatestVersionQuitCommand = new DelegateCommand(LatestVersionQuit);
            this.ReleaseNotesInstallUpdateCommand = new DelegateCommand(ReleaseNotesInstallUpdate);
            this.ReleaseNotesCancelUpdateCommand = new DelegateCommand(ReleaseNotesCancelUpdate);
            this.ReleaseNotesCloseCommand = new DelegateCommand(ReleaseNotesClose);
            this.ReleaseNotesSkipVersionCommand = new DelegateCommand(ReleaseNotesSkipVersion);
            this.ReleaseNotesMoreInfoCommand = new DelegateCommand(ReleaseNotesMoreInfo);
            // When update info is passed in, its details are shown and install, skip and more-info
            // act on it at once, but a fresh check still runs below and may replace it.
            if (updateInfo != null)
            {
                CurrentState = SlotMode.VersionDownload;
                _currentUpdateInfo = updateInfo;
                LoadInfo(updateInfo);
            }
            else
            {
                CurrentState = SlotMode.CheckingForUpdates;
            }

            // The handler is attached before the check starts, so a completion raised during
            // CheckUpdates is still handled.
            _framework.CheckUpdateCompleted += DidCheckForUpdates;
            _framework.CheckUpdates();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Maps the check result onto the dialog state. UpdateDoesNotExist goes to LatestVersion,
        /// and UpdateExist loads the new item. ConnectionProblem, CheckError and ParseError set
        /// HasDownloadError and go to the error display. ValidationError and any unlisted reason
        /// set HasDownloadError but leave the state unchanged, so the dialog stays on
        /// CheckingForUpdates or on the passed-in VersionDownload.
        /// </summary>
        private void DidCheckForUpdates(object sender, UpdateCheckCompletedEventArgs e)
        {
            if (e.Reason == UpdateCheckResults.UpdateDoesNotExist)
            {
                // When details were passed to the constructor, this replaces their VersionDownload
                // screen with LatestVersion.
                CurrentState = SlotMode.LatestVersion;
            }
            if (e.Reason == UpdateCheckResults.UpdateExist)
            {
                // Besides the constructor, this is the only place _currentUpdateInfo is assigned;
                // install, skip and more-info all read it.
                _currentUpdateInfo = e.FinalUpdateRss;
                // LoadInfo also sets the state to VersionDownload and starts the release-notes
                // download for the new item.
                LoadInfo(_currentUpdateInfo);
            }
            // Every failed result sets HasDownloadError, and all but ValidationError move to the
            // error display here.
            if (e.Reason != UpdateCheckResults.UpdateDoesNotExist)
            {
                if (e.Reason != UpdateCheckResults.UpdateExist)
                {
                    HasDownloadError = true;
                    switch (e.Reason)
                    {
                        case UpdateCheckResults.ValidationError:
                            return;
                        case UpdateCheckResults.ConnectionProblem:
                            CurrentState = SlotMode.UpdateCheckingErrorMessageDisplay;
                            return;
                        case UpdateCheckResults.CheckError:
                            break;
                        case UpdateCheckResults.ParseError:
                            break;
                        default:
                            return;
                    }
                    CurrentState = SlotMode.UpdateCheckingErrorMessageDisplay;
                }
            }
        }

        /// <summary>
        /// Settles the download outcome. A valid and requisite download goes to InstallingUpdate. A
        /// valid but not requisite one sets HasDownloadError false with the could-not-run message.
        /// An invalid one sets it true with the validation message. A null argument sets it true
        /// with the download-error message.
        /// </summary>
        private void DownloadCompleted(object sender, DownloadCompletedEventArgs e)
        {
            // Cleared first, so every outcome, install included, ends the progress display.
            DownloadInProgress = false;
            // A null argument is reported as a failed download.
            if (e != null)
            {
                if (e.IsValid)
                {
                    // A download counts as installable only when the framework calls it requisite.
                    // Otherwise the could-not-run-update message is shown.
                    if (_framework.UpdateIsRequisite(_currentUpdateInfo))
                    {
                        CurrentState = SlotMode.InstallingUpdate;
                        // Prefers the application dispatcher and falls back to the view's.
                        // BeginInvoke queues the close and InstallUpdate, so they run after this
                        // handler has returned.
                        if (Application.Current != null)
                        {
                            // Both branches queue the same work and differ only in the dispatcher
                            // used.
                            Application.Current.Dispatcher.BeginInvoke(new Action(delegate
                            {
                                // The empty catch swallows any exception from Close or
                                // InstallUpdate, and the state then stays InstallingUpdate.
                                try
                                {
                                    // The window is closed before InstallUpdate is called inside
                                    // the same queued action.
                                    _view.Close();
                                    // Start updating app
                                    if (_framework != null)
                                    {
                                        _framework.InstallUpdate();
                                    }
                                }
                                catch
                                {
                                }
                            }));
                        }
                        else
                        {
                            _uiDispatcher.BeginInvoke(new Action(delegate
                            {
                                try
                                {
                                    _view.Close();
                                    // Start updating app
                                    if (_framework != null)
                                    {
                                        _framework.InstallUpdate();
                                    }
                                }
                                catch
                                {
                                }
                            }));
                        }
                        return;
                    }
                    else
                    {
                        // The flag is false here while Error still holds a message, which tells
                        // this case apart from the two download failures.
                        HasDownloadError = false;
                        Error = Texts.Current.Errors_CouldNotRunUpdate;
                    }
                }
                else
                {
                    HasDownloadError = true;
                    Error = Texts.Current.Errors_DownloadValidationError;
                }
            }
            else
            {
                HasDownloadError = true;
                Error = Texts.Current.Errors_DownloadError;
            }
            // Reached for the legacy, invalid and failed outcomes, each with Error already set.
            CurrentState = SlotMode.DownloadCompleted;
        }

        /// <summary>
        /// The percent is stored as given, on whatever thread the framework raises the event.
        /// </summary>
        private void DownloadProgressChanged(object sender, DownloadProgressEventArgs e)
        {
            DownloadProgress = e.Percent;
        }

        /// <summary>
        /// Closes the dialog when the framework reports a cancelled download. Unlike the completion
        /// path, it uses Invoke, so the handler waits until the window has closed. It also prefers
        /// the application dispatcher.
        /// </summary>
        private void DownloadCanceled(object sender, DownloadCanceldEventArgs e)
        {
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    _view.Close();
                }));
                return;
            }
            _uiDispatcher.Invoke(new Action(() =>
            {
                _view.Close();
            }));
        }

        #endregion

        #region Bindable Properties

        /// <summary>
        /// The state the view switches on. Like every bindable property here, the setter stores the
        /// value and then raises a notification on each assignment, even for an unchanged value.
        /// The string passed must match the property name for bindings to refresh.
        /// </summary>
        public SlotMode CurrentState
        {
            get { return _currentUpdateState; }
            set
            {
                _currentUpdateState = value;
                RaisePropertyChanged("CurrentState");
            }
        }

        public string ReleaseNotesLink
        {
            get { return _releaseNotesLink; }
            set
            {
                _releaseNotesLink = value;
                RaisePropertyChanged("ReleaseNotesLink");
            }
        }

        public string ReleaseNotes
        {
            get { return _releaseNotes; }
            set
            {
                _releaseNotes = value;
                RaisePropertyChanged("ReleaseNotes");
            }
        }

        public string UpdateDescription
        {
            get { return _updateDescription; }
            set
            {
                _updateDescription = value;
                RaisePropertyChanged("UpdateDescription");
            }
        }

        public double DownloadProgress
        {
            get { return _downloadProgress; }
            set
            {
                _downloadProgress = value;
                RaisePropertyChanged("DownloadProgress");
            }
        }

        public bool DownloadInProgress
        {
            get { return _downloadInProgress; }
            set
            {
                _downloadInProgress = value;
                RaisePropertyChanged("DownloadInProgress");
            }
        }

        public string Error
        {
            get { return _error; }
            set
            {
                _error = value;
                RaisePropertyChanged("Error");
            }
        }

        /// <summary>
        /// The backing field's name differs from the property, but the notification uses the
        /// property name, which is what bindings listen for.
        /// </summary>
        public bool HasDownloadError
        {
            get
            {
                return _hasDownloadingError;
            }
            set
            {
                _hasDownloadingError = value;
                RaisePropertyChanged("HasDownloadError");
            }
        }

        public bool AutomaticallyCheck
        {
            get { return _automaticallyCheck; }
            set
            {
                _automaticallyCheck = value;
                RaisePropertyChanged("AutomaticallyCheck");
                // The choice is saved as soon as it is set. The constructor reads the saved value
                // back from DMUpdatesFrameworkSettings.
                DMUpdatesFrameworkSettings.CheckForUpdatesAutomatically = value;
            }
        }

        /// <summary>
        /// Only LoadInfo sets this, and only to true, so once shown the button is never hidden
        /// again by this code.
        /// </summary>
        public bool ShowMoreInfoButton
        {
            get { return _showMoreInfoButton; }
            set
            {
                _showMoreInfoButton = value;
                RaisePropertyChanged("ShowMoreInfoButton");
            }
        }

        #region Commands
        /// <summary>
        /// Each command is assigned once in the constructor and wraps the matching private method
        /// below.
        /// </summary>
        public ICommand CheckUpdatesCancelCommand { get; set; }
        public ICommand LatestVersionQuitCommand { get; set; }
        public ICommand ReleaseNotesInstallUpdateCommand { get; set; }
        public ICommand ReleaseNotesCancelUpdateCommand { get; set; }
        public ICommand ReleaseNotesCloseCommand { get; set; }
        public ICommand ReleaseNotesSkipVersionCommand { get; set; }
        public ICommand ReleaseNotesMoreInfoCommand { get; set; }
        #endregion

        #endregion
        #region Command Invokers

        /// <summary>
        /// Cancels the framework's work and closes at once. Unlike ReleaseNotesCancelUpdate, it
        /// does not wait for a cancel event.
        /// </summary>
        private void CheckForUpdatesCancel(object nothing)
        {
            // Cancel update checking
            _framework.CancelUpdate();
            // Close view
            _view.Close();
        }

        private void LatestVersionQuit(object nothing)
        {
            _view.Close();
        }

        /// <summary>
        /// The download handlers are attached only here, so download events reach this view model
        /// only after install is chosen. They are attached before DownloadUpdate, so events raised
        /// during that call are still handled.
        /// </summary>
        private void ReleaseNotesInstallUpdate(object nothing)
        {
            // Fire downloading event
            _framework.DownloadCompleted += DownloadCompleted;
            _framework.DownloadCanceled += DownloadCanceled;
            _framework.DownloadProgressChanged += DownloadProgressChanged;
            // Set before the download starts, and cleared again by DownloadCompleted.
            DownloadInProgress = true;

            CurrentState = SlotMode.DownloadingUpdate;
            _framework.DownloadUpdate(_currentUpdateInfo);
        }

        /// <summary>
        /// Does not close the dialog itself. Closing happens in DownloadCanceled if the framework
        /// raises that event.
        /// </summary>
        private void ReleaseNotesCancelUpdate(object nothing)
        {
            // Cancel update
            _framework.CancelUpdate();
        }

        private void ReleaseNotesClose(object nothing)
        {
            // Close view
            _view.Close();
        }

        /// <summary>
        /// Stores the current item as skipped through the framework before closing.
        /// </summary>
        private void ReleaseNotesSkipVersion(object nothing)
        {
            // Skip version
            _framework.SaveSkipThisVersion(_currentUpdateInfo);
            // Close view
            _view.Close();
        }

        private void ReleaseNotesMoreInfo(object nothing)
        {
            // Opens the release-notes link in the default handler, then closes the dialog.
            Process.Start(_currentUpdateInfo.ReleaseNotesLink);
            // Close view
            _view.Close();
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Fills the details screen for an item. It sets the description, then attaches a handler
        /// that captures this item and fills the release notes when they arrive. Non-empty HTML is
        /// shown as text; otherwise the item's link is shown. For example, an empty HTML result
        /// with a set link leaves ReleaseNotes unchanged and sets ReleaseNotesLink. The handler is
        /// attached before DownloadReleaseNotes, so a completion raised during that call is still
        /// caught.
        /// </summary>
        private void LoadInfo(XMLItem update)
        {
            // Get update description
            UpdateDescription = update.Description;
            // Get release notes
            _framework.ReleaseNotesDownloadCompleted += (sender, args) =>
            {
                if (!String.IsNullOrEmpty(args.HTML))
                {
                    // Display RTF text
                    ReleaseNotes = args.HTML;
                    return;
                }
                // No release notes text, so display URL
                ReleaseNotesLink = update.ReleaseNotesLink;
            };
            // The request is made even when the link is empty, while the more-info button depends
            // on the link being non-empty.
            _framework.DownloadReleaseNotes(update.ReleaseNotesLink);
            if (!String.IsNullOrEmpty(update.ReleaseNotesLink))
            {
                ShowMoreInfoButton = true;
            }
            // Set last, after the description and button flag. This matters for the check path,
            // where the state was CheckingForUpdates.
            CurrentState = SlotMode.VersionDownload;
        }
        #endregion
    }
}
