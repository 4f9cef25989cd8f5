/*
 * Backs a feedback and crash report window: it holds the form fields the view binds to, reports
 * field errors through IDataErrorInfo, keeps a list of attached files and hands the finished
 * report to FeedbackFramework. The constructor restores a saved form through UserInfosSetter,
 * loads system info, logs and preferences, and creates the commands. SendFeedback validates the
 * form, checks the attachments, sets IsSending, starts the timer and calls SendReport. The outcome
 * comes back through framework_SendFeedbackCompleted, which saves the form and either closes the
 * window or offers a retry. The timer later offers sending in the background, and ContentRendered
 * releases the wait that holds back the restored-report message until the window has rendered.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using ElbeTor.DMFeedback.API;
using ElbeTor.DMFeedback.API.Args;
using ElbeTor.DMFeedback.Data;
using ElbeTor.AllaRo.UI.Common;
using ElbeTor.AllaRo.UI.Common.MVVM;
using ElbeTor.AllaRo.UI.Common.ValidationRules;
using ElbeTor.DalriTor.Tools;
using ElbeTor.DMFeedback.UI;
using ElbeTor.DMFeedback.UI.Localization;
using Microsoft.Win32;

namespace Holders
{
    internal partial class FeedbackViewModel : PropertyChangedClass, IDataErrorInfo
    {
    	#region Fields and Consts
        /// <summary>
        /// 5 * 1024 * 1024 = 5,242,880 bytes, so a file of exactly that size is accepted and one
        /// byte more is rejected. The limit is checked when a file is picked in AttachFile and
        /// again in SendFeedback, since a file already in the list can change on disk before it is
        /// sent.
        /// </summary>
        private const long MaxAttachedFileSize = 5 * 1024 * 1024; // 5 mo
        private const long TimeToWaitWhenAlreadySent = 5000; // 5 sec

        /// <summary>
        /// Started by SendFeedback and stopped both in timer_Elapsed and when a send fails, so each
        /// send raises Elapsed at most once; its interval comes from ConstantPool in the
        /// constructor.
        /// </summary>
        private System.Timers.Timer alllowSendInBackgroundTimer;
        private Window windowControl;
        /// <summary>
        /// Fallback target for queued UI work when Application.Current is null; the constructor
        /// ends up pointing it at the window's own Dispatcher.
        /// </summary>
        private Dispatcher dispatcher;
        /// <summary>
        /// Set by SendInBackground after the window has been hidden; when true, a failed send saves
        /// the form and closes the window instead of asking the user what to do.
        /// </summary>
        private bool shouldSendInBackGround = false;
        private bool mustClose = false;
        /// <summary>
        /// Set by SaveForm when the user saves during a send, and cleared at the start of each
        /// send; the completion handler reads it to save quietly after a failure rather than show
        /// the retry prompt.
        /// </summary>
        private bool sendingCanceled = false;
        /// <summary>
        /// Starts unsignalled and is set by ContentRendered. ShowNotSentMessageWhenAllowed blocks
        /// on it, so the restored-report message shows only after the window content has rendered;
        /// as an AutoResetEvent it releases one waiter and then resets.
        /// </summary>
        private AutoResetEvent permissionToSendFeedback;
        /// <summary>
        /// The only instance whose SendReportCompleted is handled, so every send and cancel goes
        /// through it; the constructor loads system info, logs and preferences through a separate
        /// instance.
        /// </summary>
        private readonly FeedbackFramework framework;
        private FeedbackTypes internalFeedbackType;
    	private int internalRatingLevel; 
        /// <summary>
        /// These three flags mean that errors should now be shown for the field, not that the field
        /// is valid. The indexer checks a field only once its flag is true, so an untouched empty
        /// form shows no errors. The UserName and FeedbackText setters raise their flags on any
        /// assignment, while the email flag is raised only by UserEmailLostFocus and by a failed
        /// SendFeedback.
        /// </summary>
        protected bool isUserNameValid = false;
    	private string internalUserName;
    	protected bool isUserEmailValid = false;
    	private string internalUserEmail;
    	protected bool isFeedbackTextValid = false;
    	private string internalFeedbackText;
    	private string internalSendReportText;
    	private string internalWindowsTitle;
    	private string internalFormTitle;
    	private string internalFormDescription;
    	private string internalTextPlaceholder;
    	private bool isPopupOpened;
        private bool internalSendAnonymousInfo;
        private bool canAttachFile;
        private ObservableCollection<AttachedFile> attachedFiles;
        private string systemInfo;
        private string logs;
        private string preferences;
        private string exceptionText;
        private bool isSending;
        private bool showSendInBackGround;
        private bool shouldFocusUserName;
        private bool shouldFocusUserEmail;
        private bool shouldFocusFeedbackText;
        private bool shouldFocusSendButton;
        #endregion
    	
        #region Init and dispose
        public FeedbackViewModel(Window windowControl, FeedbackTypes feedbackType = FeedbackTypes.Feedback, string exceptionText = "")
        {
            // The interval is read from ConstantPool; the timer is started only by SendFeedback.
            alllowSendInBackgroundTimer = new System.Timers.Timer(ConstantPool.ReadDouble(6728));
            dispatcher = Dispatcher.CurrentDispatcher;
            permissionToSendFeedback = new AutoResetEvent(false);
            framework = new FeedbackFramework();

			internalUserName = string.Empty;
			internalUserEmail = string.Empty;
			internalFeedbackText = string.Empty;
			// Defaults are read from ConstantPool. UserInfosSetter may overwrite SendAnonymousInfo
			// with the saved value, and CanAttachFile is recomputed whenever AttachedFiles
			// changes.
			internalSendAnonymousInfo = ConstantPool.ReadInt32(6740) != 0;
			canAttachFile = ConstantPool.ReadInt32(6744) != 0;
			attachedFiles = new ObservableCollection<AttachedFile>();
            this.windowControl = windowControl;
            // Replaces the CurrentDispatcher set above, so fallback BeginInvoke calls go to the
            // thread that owns the window.
            dispatcher = this.windowControl.Dispatcher;

            // Subscribed before any send can start, so every SendReport result from this framework
            // reaches framework_SendFeedbackCompleted.
            framework.SendReportCompleted += framework_SendFeedbackCompleted;

            // Closing the application's main window cancels any send in progress through
            // window_Closing; without an Application there is no main window to watch, and no such
            // cancel happens.
            if (Application.Current != null)
            {
                Window lWindow = Application.Current.MainWindow;
            	CancelEventHandler lWindowClosing = window_Closing;
            	lWindow.Closing += lWindowClosing;
            	// Unsubscribed when this window closes, so the main window doesn't keep it alive.
            	windowControl.Closed += delegate { lWindow.Closing -= lWindowClosing; };
            }
            
            ElapsedEventHandler lTimerElapsed = timer_Elapsed;
            alllowSendInBackgroundTimer.Elapsed += lTimerElapsed;
            NotifyCollectionChangedEventHandler lAttachedFilesCollectionChanged = AttachedFiles_CollectionChanged;
            // Subscribed before UserInfosSetter runs, so attachments restored from a saved form
            // also get a FileId and update CanAttachFile.
            attachedFiles.CollectionChanged += lAttachedFilesCollectionChanged;
            
            // Set before the saved form is read, which fills the titles and button text for the
            // requested type; UserInfosSetter may then replace the type with a saved one.
            FeedbackType = feedbackType;

            UserInfosSetter();

            // These three loads run once here and are not refreshed afterwards.
            var lFeedbackFramework = new FeedbackFramework();
            SystemInfo = lFeedbackFramework.LoadSystemInfo();
            Logs = lFeedbackFramework.LoadLogs();
            Preferences = lFeedbackFramework.LoadPreferences();
            ExceptionText = exceptionText;
            
            SendFeedbackCommand = new DelegateCommand(SendFeedback);
            ShowInfoPopupCommand = new DelegateCommand(ShowInfoPopup);
            AttachFileCommand = new DelegateCommand(AttachFile);
            DeleteAttachedFileCommand = new DelegateCommand(DeleteAttachedFile);
            CloseInfoPopupCommand = new DelegateCommand(CloseInfoPopup);
            ActivationCodePastedCommand = new DelegateCommand(ActivationCodePasted);
            SaveFormCommand = new DelegateCommand(SaveForm);
            SendInBackgroundCommand = new DelegateCommand(SendInBackground);
            ContentRenderedCommand = new DelegateCommand(ContentRendered);
            UserNameLostFocusCommand = new DelegateCommand(UserNameLostFocus);
            UserEmailLostFocusCommand = new DelegateCommand(UserEmailLostFocus);
            FeedbackTextLostFocusCommand = new DelegateCommand(FeedbackTextLostFocus);
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Defines the feedbac type like Feedbac / Propsal / BugReport
        /// </summary>
        public FeedbackTypes FeedbackType
        {
        	get { return internalFeedbackType; }
        	set 
        	{ 
        		internalFeedbackType = value;
        		OnPropertyChanged(() => FeedbackType);
        		
                // Sets the button text for the new type. BugReport gets the send-report label,
                // while Feedback, CrashReport, FeatureSuggestion and Exception all get the
                // send-feedback label. A value outside these cases leaves the previous texts in
                // place.
                switch (value)
                {
                    case FeedbackTypes.BugReport:
                        SendReportText = Texts.Current.ButtonTitle_SendReport;
                        break;
                    case FeedbackTypes.Feedback:
                    case FeedbackTypes.CrashReport:
                    case FeedbackTypes.FeatureSuggestion:
                        SendReportText = Texts.Current.ButtonTitle_SendFeedback;
                        break;
                    case FeedbackTypes.Exception:
                        SendReportText = Texts.Current.ButtonTitle_SendFeedback;
                        break;
                }

                // Picks the window title, form title, description and placeholder. BugReport,
                // CrashReport and Exception use the crash-report texts, while Feedback and
                // FeatureSuggestion use the feedback texts. For example, FeatureSuggestion gives
                // the feedback titles with the send-feedback button, and BugReport gives the crash
                // titles with the send-report button.
                switch (value)
                {
                    case FeedbackTypes.BugReport:
                    case FeedbackTypes.CrashReport:
                    case FeedbackTypes.Exception:
                        WindowsTitle = Texts.Current.WindowTitleStringValue_CrashReport;
                        FormTitle = Texts.Current.TextViewStringValue_CrashReportForm;
                        FormDescription = Texts.Current.TextFieldStringValue_CrashReportDescription;
                        TextPlaceholder = Texts.Current.TextViewPlaceholderString_CrashReport;
                        break;
                    case FeedbackTypes.Feedback:
                    case FeedbackTypes.FeatureSuggestion:
                        WindowsTitle = Texts.Current.WindowTitleStringValue_Feedback;
                        FormTitle = Texts.Current.TextViewStringValue_FeedbackForm;
                        FormDescription = Texts.Current.TextFieldStringValue_FeedbackDescription;
                        TextPlaceholder = Texts.Current.TextViewPlaceholderString_Feedback;
                        break;
                }
        	}
        }

        public int RatingLevel
        {
        	get { return internalRatingLevel; }
        	set 
        	{ 
        		internalRatingLevel = value;
        		OnPropertyChanged(() => RatingLevel);
        	}
        }

        public string UserName
        {
        	get { return internalUserName; }
        	set 
        	{ 
        		internalUserName = value;
        		OnPropertyChanged(() => UserName);
                // Any assignment, including the one UserInfosSetter makes from a saved form, turns
                // on error display for this field.
                isUserNameValid = true;
        		// Asks WPF to re-query CanExecute on its commands now that the form content has
        		// changed.
        		CommandManager.InvalidateRequerySuggested();
        	}
        }

        public string UserEmail
        {
        	get { return internalUserEmail; }
        	set 
        	{ 
        		// Unlike the other two text setters, this one does not raise isUserEmailValid, so
        		// email errors appear only after the field loses focus or a send fails validation.
        		internalUserEmail = value;
        		OnPropertyChanged(() => UserEmail);
        		CommandManager.InvalidateRequerySuggested();
        	}
        }

        public string FeedbackText
        {
        	get { return internalFeedbackText; }
        	set 
        	{ 
        		internalFeedbackText = value;
        		OnPropertyChanged(() => FeedbackText);
                isFeedbackTextValid = true;
        		CommandManager.InvalidateRequerySuggested();
        	}
        }

        public string SendReportText
        {
        	get { return internalSendReportText; }
        	set 
        	{ 
        		internalSendReportText = value;
        		OnPropertyChanged(() => SendReportText);
        	}
        }

        public string WindowsTitle
        {
        	get { return internalWindowsTitle; }
        	set 
        	{ 
        		internalWindowsTitle = value;
        		OnPropertyChanged(() => WindowsTitle);
        	}
        }

        public string FormTitle
        {
        	get { return internalFormTitle; }
        	set 
        	{ 
        		internalFormTitle = value;
        		OnPropertyChanged(() => FormTitle);
        	}
        }

        public string FormDescription
        {
        	get { return internalFormDescription; }
        	set 
        	{ 
        		internalFormDescription = value;
        		OnPropertyChanged(() => FormDescription);
        	}
        }

        public string TextPlaceholder
        {
        	get { return internalTextPlaceholder; }
        	set 
        	{ 
        		internalTextPlaceholder = value;
        		OnPropertyChanged(() => TextPlaceholder);
        	}
        }

        public bool IsPopupOpened
        {
        	get { return isPopupOpened; }
        	set 
        	{ 
        		isPopupOpened = value;
        		OnPropertyChanged(() => IsPopupOpened);
        	}
        }

        public bool SendAnonymousInfo
        {
        	get { return internalSendAnonymousInfo; }
        	set 
        	{ 
        		internalSendAnonymousInfo = value;
        		OnPropertyChanged(() => SendAnonymousInfo);
        	}
        }

        /// <summary>
        /// Allow the user to add a file as attachment
        /// </summary>
        public bool CanAttachFile
        {
        	get { return canAttachFile; }
        	set 
        	{ 
        		canAttachFile = value;
        		OnPropertyChanged(() => CanAttachFile);
        	}
        }

        /// <summary>
        /// Files to attach to the feedback
        /// </summary>
        public ObservableCollection<AttachedFile> AttachedFiles
        {
        	get { return attachedFiles; }
        	set 
        	{ 
        		attachedFiles = value;
        		OnPropertyChanged(() => AttachedFiles);
        	}
        }

        public string SystemInfo
        {
        	get { return systemInfo; }
        	set 
        	{ 
        		systemInfo = value;
        		OnPropertyChanged(() => SystemInfo);
        	}
        }

        public string Logs
        {
        	get { return logs; }
        	set 
        	{ 
        		logs = value;
        		OnPropertyChanged(() => Logs);
        	}
        }

        public string Preferences
        {
        	get { return preferences; }
        	set 
        	{ 
        		preferences = value;
        		OnPropertyChanged(() => Preferences);
        	}
        }

        public string ExceptionText
        {
        	get { return exceptionText; }
        	set 
        	{ 
        		exceptionText = value;
        		OnPropertyChanged(() => ExceptionText);
        	}
        }

        public bool IsSending
        {
        	get { return isSending; }
        	set 
        	{
        		isSending = value;
        		OnPropertyChanged(() => IsSending);
				// Attaching is turned off while sending. Once sending ends, it is allowed again
				// only if the attachment count is below a limit read from ConstantPool.
				if (value)
                {
                    CanAttachFile = false;
                    return;
                }
                CanAttachFile = AttachedFiles.Count < ConstantPool.ReadInt32(6360);
        	}
        }

        public bool ShowSendInBackGround
        {
        	get { return showSendInBackGround; }
        	set 
        	{ 
        		showSendInBackGround = value;
        		OnPropertyChanged(() => ShowSendInBackGround);
        	}
        }

        public bool ShouldFocusUserName
        {
        	get { return shouldFocusUserName; }
        	set 
        	{ 
        		shouldFocusUserName = value;
        		OnPropertyChanged(() => ShouldFocusUserName);
        	}
        }

        public bool ShouldFocusUserEmail
        {
        	get { return shouldFocusUserEmail; }
        	set 
        	{ 
        		shouldFocusUserEmail = value;
        		OnPropertyChanged(() => ShouldFocusUserEmail);
        	}
        }

        public bool ShouldFocusFeedbackText
        {
        	get { return shouldFocusFeedbackText; }
        	set 
        	{ 
        		shouldFocusFeedbackText = value;
        		OnPropertyChanged(() => ShouldFocusFeedbackText);
        	}
        }

        public bool ShouldFocusSendButton
        {
        	get { return shouldFocusSendButton; }
        	set 
        	{ 
        		shouldFocusSendButton = value;
        		OnPropertyChanged(() => ShouldFocusSendButton);
        	}
        }

        public ICommand SendFeedbackCommand { get; set; }

        public ICommand ShowInfoPopupCommand { get; set; }

        public ICommand AttachFileCommand { get; set; }

        public ICommand DeleteAttachedFileCommand { get; set; }

        public ICommand CloseInfoPopupCommand { get; set; }

        public ICommand ActivationCodePastedCommand { get; set; }

        public ICommand SaveFormCommand { get; set; }

        public ICommand SendInBackgroundCommand { get; set; }

        public ICommand ContentRenderedCommand { get; set; }

        public ICommand UserNameLostFocusCommand { get; set; }

        public ICommand UserEmailLostFocusCommand { get; set; }

        public ICommand FeedbackTextLostFocusCommand { get; set; }
        #endregion

        #region Commands Methods
        /// <summary>
        /// Validates the form, settles missing and oversized attachments, then hands everything to
        /// SendReport. Any early return leaves IsSending untouched and the window open, so the user
        /// can correct the form and try again. ShowSendFailedMessage calls this method again with
        /// null for a retry, which repeats every check.
        /// </summary>
        private void SendFeedback(object obj)
        {
            string lValue;
            // When the form is invalid, each field is set to empty and then back to its value. The
            // two assignments raise PropertyChanged twice and turn on the error-display flags, so
            // the bound view asks the IDataErrorInfo indexer again and every empty or bad field
            // shows its message at once.
            if (!ValidateForm(obj))
            {
                lValue = UserName;
                UserName = string.Empty;
                UserName = lValue;
                lValue = UserEmail;
                // The email setter does not raise this flag, so it is set here before the
                // reassignment.
                isUserEmailValid = true;
                UserEmail = string.Empty;
                UserEmail = lValue;
                lValue = FeedbackText;
                FeedbackText = string.Empty;
                FeedbackText = lValue;
                return;
            }

            // The rating sent defaults to a value from ConstantPool; only Exception reports send
            // the RatingLevel the user set.
            int lRatingLevel = ConstantPool.ReadInt32(6368);
            if (FeedbackType == FeedbackTypes.Exception)
            {
                lRatingLevel = RatingLevel;
            }

            // If any attached file is gone from disk, a warning names the first missing one.
            // Answering No cancels the send; any other answer removes every missing file and
            // carries on with the rest.
            if (AttachedFiles.Any(aFile => !File.Exists(aFile.FilePath)))
            {
                AttachedFile lMissingFile = AttachedFiles.First(aFile => !File.Exists(aFile.FilePath));
                string lMissingFileName = Path.GetFileName(lMissingFile.FilePath);
                var lMessageBox = new DMMessageBox(string.Format(Texts.Current.Error_FileIssue_Deleted, lMissingFileName), "", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                lMessageBox.Title = Texts.Current.WindowTitleStringValue_Feedback;
                lMessageBox.YesButtonText = Texts.Current.ButtonTitle_Continue;
                lMessageBox.ShowDialog();
                if (lMessageBox.Result == MessageBoxResult.No)
                {
                    return;
                }

                // Paths are copied into a list first, because removing from AttachedFiles while
                // enumerating it would throw InvalidOperationException.
                List<string> lMissingFilePaths = AttachedFiles.Where(aFile => !File.Exists(aFile.FilePath)).Select(aFile => aFile.FilePath).ToList();
                foreach (string lFilePath in lMissingFilePaths)
                {
                    // Removal goes by path, the same key the delete command receives.
                    DeleteAttachedFile(lFilePath);
                }
            }

            // Sizes are checked again because a file may have grown since it was attached. The
            // first file over 5,242,880 bytes is named and the send stops; the file stays in the
            // list for the user to remove.
            if (AttachedFiles.Any(aFile => new FileInfo(aFile.FilePath).Length > MaxAttachedFileSize))
            {
                AttachedFile lTooLargeFile = AttachedFiles.First(aFile => new FileInfo(aFile.FilePath).Length > MaxAttachedFileSize);
                string lTooLargeFileName = Path.GetFileName(lTooLargeFile.FilePath);
                var lMessageBox = new DMMessageBox(string.Format(Texts.Current.Error_FileIssue_Large, lTooLargeFileName), "", MessageBoxButton.OK, MessageBoxImage.Warning);
                lMessageBox.Title = Texts.Current.WindowTitleStringValue_Feedback;
                lMessageBox.ShowDialog();
                return;
            }

            // The paths are copied to a plain list, so the framework gets a fixed snapshot rather
            // than the observable collection.
            List<string> lAttachedFilePaths = AttachedFiles.Select(aFile => aFile.FilePath).ToList();
            ShowSendInBackGround = false;
            // A cancel from an earlier send must not turn this send's failure into a silent save.
            sendingCanceled = false;
            // Turns off attaching through the IsSending setter for the duration of the send.
            IsSending = true;
            // If no result has arrived when the timer fires, timer_Elapsed shows the
            // send-in-background option.
            alllowSendInBackgroundTimer.Start();
            // The cast passes the FeedbackTypes value as its number. The outcome is not returned
            // here; it arrives through SendReportCompleted in framework_SendFeedbackCompleted.
            framework.SendReport(UserName, UserEmail, FeedbackText, ExceptionText, (int)FeedbackType, lRatingLevel, lAttachedFilePaths, SendAnonymousInfo);
        }

        /// <summary>
        /// Validate the form
        /// find any remaning error
        /// </summary>
        private bool ValidateForm(object param)
        {
            // Crash and exception reports need no name, email or text; the error indexer skips
            // them the same way.
            if (FeedbackType == FeedbackTypes.Exception ||
                FeedbackType == FeedbackTypes.CrashReport)
                return true;
            // A feedback form passes only when the name, email and text are all non-empty and the
            // email also passes EmailValidationRule. For example, an empty text fails the form
            // whatever the email check returns.
            var lErrorValidatonRule = new EmailValidationRule();
            ValidationResult lValidationResult = lErrorValidatonRule.Validate(UserEmail, null);

            if (!string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(UserEmail) && !string.IsNullOrEmpty(FeedbackText))
                return lValidationResult.IsValid;

            return false;
        }

        private void ShowInfoPopup(object obj)
        {
            IsPopupOpened = true;
        }

        private void CloseInfoPopup(object obj)
        {
            IsPopupOpened = false;
        }

        private void AttachFile(object obj)
        {
            // Offers the user one existing file to pick. A picked file within the size limit whose
            // full path is not yet attached is added, and the collection handler then gives it a
            // FileId. Picking the same path twice is ignored without a message, a file over the
            // limit gets a warning, and a cancelled dialog does nothing.
            var lOpenFileDialog = new OpenFileDialog();
            lOpenFileDialog.Multiselect = false;
            lOpenFileDialog.CheckFileExists = true;
            lOpenFileDialog.CheckPathExists = true;
            bool? lDialogResult = lOpenFileDialog.ShowDialog();
            if (lDialogResult.HasValue && lDialogResult.Value)
            {
                var lFileInfo = new FileInfo(lOpenFileDialog.FileName);
                string lFileName = Path.GetFileName(lOpenFileDialog.FileName);
                if (lFileInfo.Length <= MaxAttachedFileSize)
                {
                    if (!AttachedFiles.Any(aFile => aFile.FilePath == lOpenFileDialog.FileName))
                    {
                        var lAttachedFile = new AttachedFile();
                        lAttachedFile.FileName = lFileName;
                        lAttachedFile.FilePath = lOpenFileDialog.FileName;
                        AttachedFiles.Add(lAttachedFile);
                        return;
                    }
                }

                // Reached both for an oversized file and for an already attached one; only the
                // oversized case shows a message.
                if (lFileInfo.Length > MaxAttachedFileSize)
                {
                    var lMessageBox = new DMMessageBox(string.Format(Texts.Current.Error_FileIssue_Large, lFileName), "", MessageBoxButton.OK, MessageBoxImage.Warning);
                    lMessageBox.Title = Texts.Current.WindowTitleStringValue_Feedback;
                    lMessageBox.ShowDialog();
                }
            }
        }

        private void DeleteAttachedFile(object obj)
        {
            // The parameter is the attachment's path, not the file name as shown, since two
            // attachments may share a name; AttachFile keeps paths unique.
            if (obj == null)
            {
                return;
            }

            string lFilePath = obj.ToString();
            // Paths are unique in the list, so at most one entry matches; an unknown path changes
            // nothing.
            AttachedFile lAttachedFile = AttachedFiles.FirstOrDefault(aFile => aFile.FilePath == lFilePath);
            if (lAttachedFile != null)
            {
                AttachedFiles.Remove(lAttachedFile);
            }
        }

        private void ActivationCodePasted(object obj)
        {
            // The command parameter is appended to the current text. If the result is longer than
            // a length read from ConstantPool, it is replaced by the substring whose start and
            // length are also read from ConstantPool.
            string lText = string.Concat(FeedbackText, obj.ToString());
            if (lText.Length > ConstantPool.ReadInt32(6508))
            {
                lText = lText.Substring(ConstantPool.ReadInt32(6512), ConstantPool.ReadInt32(6516));
            }
            FeedbackText = lText;
        }

        private void SaveForm(object obj)
        {
            // During a send, the cancel flag is set before the framework is asked to stop, so that
            // when the failure result comes back the handler saves quietly instead of prompting.
            // The form is then saved here in either case, with flags read from ConstantPool.
            if (isSending)
            {
                sendingCanceled = true;
                framework.CancelSendingFeedback();
            }
            SaveFormData(ConstantPool.ReadInt32(6524) != 0, ConstantPool.ReadInt32(6528) != 0);
        }

        private void SendInBackground(object obj)
        {
            // The window is hidden, not closed, so this view model and its completion handler stay
            // alive to finish the send, and the controller keeps a reference to the hidden window.
            // The flag then tells framework_SendFeedbackCompleted to save and close on failure
            // without prompting.
            Logging.Info(StringPool.ReadString(18351));
            windowControl.Hide();
            DMFeedbackWindowController.CurrentWindow = windowControl;
            shouldSendInBackGround = true;
        }

        private void ContentRendered(object obj)
        {
            // Signals that the window has rendered, which lets a waiting
            // ShowNotSentMessageWhenAllowed show its message.
            permissionToSendFeedback.Set();
        }

        private void UserNameLostFocus(object obj)
        {
            // Setting the name to empty and back raises PropertyChanged twice, so the binding
            // re-reads the indexer and the field's error shows as soon as the user leaves it.
            string lUserName = UserName;
            UserName = string.Empty;
            UserName = lUserName;
        }

        private void UserEmailLostFocus(object obj)
        {
            // Raised first because the UserEmail setter never raises it; from here on, every
            // re-read checks the email with EmailValidationRule.
            isUserEmailValid = true;
            string lUserEmail = UserEmail;
            UserEmail = string.Empty;
            UserEmail = lUserEmail;
        }

        private void FeedbackTextLostFocus(object obj)
        {
            // Uses the same empty-and-back reassignment as the name field, so a cleared text shows
            // its error when focus leaves.
            string lFeedbackText = FeedbackText;
            FeedbackText = string.Empty;
            FeedbackText = lFeedbackText;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Restores the last saved form and picks the field to focus. With no saved form, only the
        /// name field gets focus. A saved name and email are restored when non-empty, and the first
        /// one missing gets focus; lFocusIsSet keeps a later field from taking focus from an
        /// earlier one.
        /// </summary>
        private void UserInfosSetter()
        {
            bool lFocusIsSet = false;
            FeedbackFormData lFeedbackFormData = framework.LoadForm();
            if (lFeedbackFormData == null)
            {
                ShouldFocusUserName = true;
                return;
            }

            if (!string.IsNullOrEmpty(lFeedbackFormData.UserName))
            {
                UserName = lFeedbackFormData.UserName;
            }
            else if (!lFocusIsSet)
            {
                ShouldFocusUserName = true;
                lFocusIsSet = true;
            }

            if (!string.IsNullOrEmpty(lFeedbackFormData.UserEmail))
            {
                UserEmail = lFeedbackFormData.UserEmail;
            }
            else if (!lFocusIsSet)
            {
                ShouldFocusUserEmail = true;
                lFocusIsSet = true;
            }

            SendAnonymousInfo = lFeedbackFormData.SendAnonymousInfo;

            // A form from a failed send, or one saved when closing, brings back its text. A failed
            // send also starts a background task that shows the restored-report message once the
            // window has rendered.
            if (!lFeedbackFormData.IsSuccessful || lFeedbackFormData.IsFromClose)
            {
                if (!lFeedbackFormData.IsSuccessful)
                {
                    Logging.Info(StringPool.ReadString(18284));
                    Task.Factory.StartNew(ShowNotSentMessageWhenAllowed);
                }

                // Text, rating, type and attachments are restored together, and only when the
                // saved description is non-empty. The saved type is applied unless it equals one
                // of two values read from ConstantPool.
                if (!string.IsNullOrEmpty(lFeedbackFormData.Description))
                {
                    FeedbackText = lFeedbackFormData.Description;
                    if (!lFocusIsSet)
                    {
                        // Focus goes to the text only when the name and email were both present.
                        ShouldFocusFeedbackText = true;
                    }
                    RatingLevel = lFeedbackFormData.Rating;
                    if (lFeedbackFormData.FeedbackType != ConstantPool.ReadInt32(6568) &&
                        lFeedbackFormData.FeedbackType != ConstantPool.ReadInt32(6572))
                    {
                        FeedbackType = (FeedbackTypes)lFeedbackFormData.FeedbackType;
                    }
                    if (lFeedbackFormData.AttachedFiles != null)
                    {
                        // Each saved path goes through AddAttachedFile, which does not look at the
                        // file on disk; SendFeedback checks existence and size before any send.
                        lFeedbackFormData.AttachedFiles.ForEach(AddAttachedFile);
                    }
                }

                // If the text did not take focus, the Send button gets it.
                if (!ShouldFocusFeedbackText)
                {
                    ShouldFocusSendButton = true;
                }
            }
            else if (lFeedbackFormData.IsSuccessful && !lFocusIsSet)
            {
                // After a successful earlier send with the name and email known, the user starts
                // on the feedback text.
                ShouldFocusFeedbackText = true;
            }
        }

        private void ShowNotSentMessageWhenAllowed()
        {
            // Runs on a Task, so waiting on the event does not block the UI thread while the
            // window is built. After the signal, the message is queued onto the application
            // dispatcher, or onto the window's when there is no Application, because the message
            // box is a window and belongs on the UI thread.
            permissionToSendFeedback.WaitOne();
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(ShowNotSentMessage));
                return;
            }
            dispatcher.BeginInvoke(new Action(ShowNotSentMessage));
        }

        private static void ShowNotSentMessage()
        {
            var lMessageBox = new DMMessageBox(Texts.Current.Error_Restored, "", MessageBoxButton.OK, MessageBoxImage.Information);
            lMessageBox.Title = Texts.Current.WindowTitleStringValue_Feedback;
            lMessageBox.ShowDialog();
        }

        private void AddAttachedFile(string filePath)
        {
            // Builds the same AttachedFile shape that AttachFile does; the collection handler
            // fills in the FileId on Add.
            string lFileName = Path.GetFileName(filePath);
            var lAttachedFile = new AttachedFile();
            lAttachedFile.FileName = lFileName;
            lAttachedFile.FilePath = filePath;
            AttachedFiles.Add(lAttachedFile);
        }

        /// <summary>
        /// Offers Try Again on Yes and Save and Close on No. Yes calls SendFeedback again with all
        /// its checks, and No saves and closes. A box closed without an answer (None) also saves
        /// and closes, with its own pair of flags, while any other result does nothing.
        /// </summary>
        private void ShowSendFailedMessage()
        {
            var lMessageBox = new DMMessageBox(Texts.Current.Error_Internet, "", MessageBoxButton.YesNo, MessageBoxImage.Error);
            lMessageBox.Title = Texts.Current.WindowTitleStringValue_Feedback;
            lMessageBox.YesButtonText = Texts.Current.ButtonTitle_TryAgain;
            lMessageBox.NoButtonText = Texts.Current.ButtonTitle_SaveAndClose;
            lMessageBox.ShowDialog();
            MessageBoxResult lResult = lMessageBox.Result;
            if (lResult != MessageBoxResult.None)
            {
                switch (lResult)
                {
                    case MessageBoxResult.Yes:
                        SendFeedback(null);
                        return;
                    case MessageBoxResult.No:
                        SaveFormData(ConstantPool.ReadInt32(6656) != 0, ConstantPool.ReadInt32(6660) != 0);
                        windowControl.Close();
                        return;
                    default:
                        return;
                }
            }

            SaveFormData(ConstantPool.ReadInt32(6664) != 0, ConstantPool.ReadInt32(6668) != 0);
            windowControl.Close();
        }
        #endregion
        
        #region Event delegates        
        private void window_Closing(object sender, CancelEventArgs e)
        {
            // Any send still running is asked to stop when the main application window starts
            // closing.
            framework.CancelSendingFeedback();
        }

        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopped first so the timer fires only once per send; the option to continue in the
            // background then appears.
            alllowSendInBackgroundTimer.Stop();
            ShowSendInBackGround = true;
        }

        void framework_SendFeedbackCompleted(object sender, SendFeedbackCompletedEventArgs e)
        {
            // On success, the form is saved, the controller's window reference is cleared and the
            // window is closed. Close is queued through BeginInvoke on the application dispatcher,
            // or on the window's own when there is no Application, so it runs on the thread that
            // owns the window.
            if (e.Successful)
            {
                Logging.Info(StringPool.ReadString(18084));
                SaveFormData(ConstantPool.ReadInt32(6404) != 0, ConstantPool.ReadInt32(6408) != 0);
                DMFeedbackWindowController.CurrentWindow = null;

                if (Application.Current != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => windowControl.Close()));
                    return;
                }
                dispatcher.BeginInvoke(new Action(() => windowControl.Close()));
                return;
            }

            System.Diagnostics.Debug.WriteLine(StringPool.ReadString(18133));
            // On failure the timer is stopped, so the send-in-background option does not appear
            // after the fact.
            alllowSendInBackgroundTimer.Stop();

            // With the window still shown, IsSending is cleared so the form can be edited again. A
            // cancel from SaveForm ends here quietly, with the form saved and the window left
            // open; any other failure gets the retry prompt on the UI thread.
            if (!shouldSendInBackGround)
            {
                IsSending = false;
                if (sendingCanceled)
                {
                    Logging.Info(StringPool.ReadString(18172));
                    SaveFormData(ConstantPool.ReadInt32(6424) != 0, ConstantPool.ReadInt32(6428) != 0);
                    return;
                }

                if (Application.Current != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(ShowSendFailedMessage));
                    return;
                }
                dispatcher.BeginInvoke(new Action(ShowSendFailedMessage));
                return;
            }

            // A failed background send has no visible window to prompt from, so the form is saved
            // and the hidden window is closed.
            Logging.Info(StringPool.ReadString(18217));
            SaveFormData(ConstantPool.ReadInt32(6440) != 0, ConstantPool.ReadInt32(6444) != 0);
            DMFeedbackWindowController.CurrentWindow = null;

            if (Application.Current != null)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => windowControl.Close()));
                return;
            }
            dispatcher.BeginInvoke(new Action(() => windowControl.Close()));
        }

        private void AttachedFiles_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Each added batch gives a fresh Guid string as FileId to the new item at an index
            // read from ConstantPool.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems.Count == 0)
                {
                    return;
                }

                var lLastAttachedFile = e.NewItems[ConstantPool.ReadInt32(6604)] as AttachedFile;
                if (lLastAttachedFile != null)
                {
                    lLastAttachedFile.FileId = Guid.NewGuid().ToString();
                }
            }

            // Runs on every change, removals included, so deleting an attachment can allow
            // attaching again. Attaching is off once the count exceeds a value read from
            // ConstantPool.
            if (attachedFiles.Count > ConstantPool.ReadInt32(6608))
            {
                CanAttachFile = false;
                return;
            }
            CanAttachFile = true;
        }
        #endregion

        #region IDataErrorInfo Members

        /// <summary>
        /// Always null: no column check in the indexer matches a null name, so errors are reported
        /// only per property.
        /// </summary>
        public string Error
        {
            get { return this[null]; }
        }

        /// <summary>
        /// Returns the message for one bound property, or null. Exception and CrashReport forms
        /// report nothing, which matches ValidateForm. Each field is checked only once its flag is
        /// on: an empty UserName after the user has left the field returns the form-fill message,
        /// while the same empty name on a fresh form returns null.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (FeedbackType == FeedbackTypes.Exception ||
                FeedbackType == FeedbackTypes.CrashReport)
                    return null;

                if (columnName == "UserName" && isUserNameValid)
                {
                    if (string.IsNullOrEmpty(UserName))
                    {
                        return Translation.FormValidation_FormFill;
                    }
                }

                if (columnName == "UserEmail" && isUserEmailValid)
                {
                    var lErrorValidatonRule = new EmailValidationRule();
                    ValidationResult lValidationResult = lErrorValidatonRule.Validate(UserEmail, null);
                    if (!lValidationResult.IsValid)
                    {
                        return Translation.FormValidation_Email;
                    }
                }

                if (columnName == "FeedbackText" && isFeedbackTextValid)
                {
                    if (string.IsNullOrEmpty(FeedbackText))
                    {
                        return Translation.FormValidation_FormFill;
                    }
                }

                return null;
            }
        }
        #endregion
    }
}
