/*
 * Drives a licence activation window through screens held in CurrentState, which the view reads to
 * decide what to show. The constructor picks the trial screens when trial support is on and fills
 * the trial figures from a stats callback. Buttons are commands that either switch CurrentState or
 * close the window. Activation hands the code, name, email and update choice to a callback on a
 * background task, then reads a native result structure to pick the success or error screen. Field
 * errors come from the IDataErrorInfo indexer and only appear once a field has been assigned.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ElbeTor.DalriTor.API;
using ElbeTor.DalriTor.Tools;
using ElbeTor.DalriTor.UI.Localization;
using ElbeTor.DalriTor.UI.States;
using ElbeTor.DalriTor;
using ElbeTor.AllaRo.UI.Common.MVVM;
using ElbeTor.AllaRo.UI.Common.ValidationRules;
using ElbeTor.AllaRo;

namespace ElbeTor.DalriTor.UI
{
	/// <summary>
	/// Implements IDataErrorInfo so WPF bindings on UserName, UserEmail and ActivationCode can ask
	/// the indexer for a per-field error message.
	/// </summary>
	public class DalriTorWindowViewModel : PropertyChangedClass, IDataErrorInfo
	{
		private readonly Window _dalriTorWindow;
		/// <summary>
		/// Fixed at construction; it only decides whether the trial screens are set up.
		/// </summary>
		private readonly bool _supportTrial;
		private ActivationStates _currentState;

		public ICommand WelcomeScreenEnterCodeCommand { get; set; }
		public ICommand WelcomeScreenBuyLicenseCommand { get; set; }
		public ICommand WelcomeScreenCancelCommand { get; set; }

		public ICommand TrialScreenStartTrialCommand { get; set; }
		public ICommand TrialScreenContinueTrialCommand { get; set; }
		public ICommand TrialScreenQuitTrialCommand { get; set; }

		public ICommand ActivationCancelCommand { get; set; }
		public ICommand ActivationActivateCommand { get; set; }
		public ICommand ActivationCodePastedCommand { get; set; }

		public ICommand SuccessQuitCommand { get; set; }

		public ICommand ErrorCancelCommand { get; set; }
		public ICommand ErrorTryAgainCommand { get; set; }

		/// <summary>
		/// The setter raises the change notification even when the new state equals the old one.
		/// </summary>
		public ActivationStates CurrentState
		{
			get { return _currentState; }
			set
			{
				_currentState = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Stays false until ActivationCode is first assigned, so a fresh activation form shows no
		/// "enter your code" error before any input.
		/// </summary>
		private bool _validateActivationCode;
		private bool _hasActivationCodeErrors;

		private string _activationCode = string.Empty;
		public string ActivationCode
		{
			get { return _activationCode; }
			set
			{
				// The raw text is stored as typed; only a normalized copy is checked, so validity
				// does not depend on the user's own formatting.
				_activationCode = value;
				OnPropertyChanged();
				_validateActivationCode = true;
				var activationCode = DMApplicationInfo.Instance.NormalizeActivationCode(ActivationCode);
				if (DMApplicationInfo.Instance.IsActivationCodeValid(activationCode))
				{
					// ShowAdditionalFields is only ever set to true in this class, so once a code
					// needing user info has been seen, the name and email fields stay visible.
					if (DMApplicationInfo.Instance.IsUserInfoRequired(activationCode))
					{
						ShowAdditionalFields = true;
					}
					// Makes WPF query CanExecuteActivationActivateCommand again so the Activate
					// button's enabled state follows the new code.
					CommandManager.InvalidateRequerySuggested();
				}
			}
		}

		/// <summary>
		/// The code an activation URL carries; it fills the activation screen's code field.
		/// </summary>
		public string UrlActivation
		{
			get { return ActivationCode; }
			set { ActivationCode = value; }
		}

		public bool HasActivationCodeErrors
		{
			get { return _hasActivationCodeErrors; }
			set
			{
				_hasActivationCodeErrors = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Backs KeeUpToDate; its value only reaches the activation callback when the extra fields
		/// are shown.
		/// </summary>
		private bool kekUpToDate = false;

		private bool _showAdditionalFields = false;
		public bool ShowAdditionalFields
		{
			get { return _showAdditionalFields; }
			set
			{
				_showAdditionalFields = value;
				OnPropertyChanged();
			}
		}

		private bool _validateUserName;

		private string _userName = string.Empty;
		public string UserName
		{
			get
			{
				return _userName;
			}
			set
			{
				_userName = value;
				OnPropertyChanged();
				// Like the code flag, this turns on the name error only after the user has touched
				// the field.
				_validateUserName = true;
				CommandManager.InvalidateRequerySuggested();
			}
		}

		private bool _validateUserEmail;

		private string _userEmail = string.Empty;
		public string UserEmail
		{
			get
			{
				return _userEmail;
			}
			set
			{
				_userEmail = value;
				OnPropertyChanged();
				_validateUserEmail = true;
				// The email rule is checked in CanExecuteActivationActivateCommand, so the button
				// must be requeried after every edit.
				CommandManager.InvalidateRequerySuggested();
			}
		}

		public bool KeeUpToDate
		{
			get { return kekUpToDate; }
			set
			{
				kekUpToDate = value;
				OnPropertyChanged();
			}
		}

		private string _errorText;
		public string ErrorText
		{
			get { return _errorText; }
			set
			{
				_errorText = value;
				OnPropertyChanged();
			}
		}

		private bool _showStartTrial;
		public bool ShowStartTrial
		{
			get
			{
				return _showStartTrial;
			}
			set
			{
				_showStartTrial = value;
				OnPropertyChanged();
			}
		}
		private bool _showContinueTrial;
		public bool ShowContinueTrial
		{
			get
			{
				return _showContinueTrial;
			}
			set
			{
				_showContinueTrial = value;
				OnPropertyChanged();
			}
		}
		private bool _showQuitTrial;
		public bool ShowQuitTrial
		{
			get
			{
				return _showQuitTrial;
			}
			set
			{
				_showQuitTrial = value;
				OnPropertyChanged();
			}
		}

		private int _trialPeriod;
		public int TrialPeriod
		{
			get
			{
				return _trialPeriod;
			}
			set
			{
				_trialPeriod = value;
				OnPropertyChanged();

			}
		}

		private int _passedTrial;
		public int PassedTrial
		{
			get
			{
				return _passedTrial;
			}
			set
			{
				_passedTrial = value;
				OnPropertyChanged();

			}
		}

		private string _leftDaysString;
		public string LeftDaysString
		{
			get
			{
				return _leftDaysString;
			}
			set
			{
				_leftDaysString = value;
				OnPropertyChanged();

			}
		}

		/// <summary>
		/// Starting colour; InitTrial sets the same colour again for an expired trial.
		/// </summary>
		private Brush _progressColor = new BrushConverter().ConvertFromString("#E0605E") as Brush;
		public Brush ProgressColor
		{
			get
			{
				return _progressColor;
			}
			set
			{
				_progressColor = value;
				OnPropertyChanged();

			}
		}

		/// <summary>
		/// Without trial support CurrentState keeps the enum's default value. With it, InitTrial
		/// may replace the TrialScreen state set just before it.
		/// </summary>
		public DalriTorWindowViewModel(Window dalriTorWindow, bool supportTrial = false)
		{
			_dalriTorWindow = dalriTorWindow;
			_supportTrial = supportTrial;
			if (_supportTrial)
			{
				CurrentState = ActivationStates.TrialScreen;
				InitTrial();
			}
			WelcomeScreenEnterCodeCommand = new DelegateCommand(c => ExecuteWelcomeScreenEnterCodeCommand(c));
			WelcomeScreenBuyLicenseCommand = new DelegateCommand(ExecuteWelcomeScreenBuyLicenseCommand);
			WelcomeScreenCancelCommand = new DelegateCommand(c => ExecuteWelcomeScreenCancelCommand(c));
			TrialScreenStartTrialCommand = new DelegateCommand(ExecuteTrialScreenStartTrialCommand);
			TrialScreenContinueTrialCommand = new DelegateCommand(c => ExecuteTrialScreenContinueTrialCommand(c));
			TrialScreenQuitTrialCommand = new DelegateCommand(c => ExecuteTrialScreenQuitTrialCommand(c));
			ActivationCancelCommand = new DelegateCommand(ExecuteActivationCancelCommand);
			// The only command with a CanExecute check, so the Activate button is disabled until
			// the inputs pass it.
			ActivationActivateCommand = new DelegateCommand(ExecuteActivationActivateCommand, CanExecuteActivationActivateCommand);
			ActivationCodePastedCommand = new DelegateCommand(ExecuteActivationCodePastedCommand);
			SuccessQuitCommand = new DelegateCommand(ExecuteSuccessQuitCommand);
			ErrorCancelCommand = new DelegateCommand(c => ExecuteErrorCancelCommand(c));
			ErrorTryAgainCommand = new DelegateCommand(c => ExecuteErrorTryAgainCommand(c));
		}

		private void ExecuteWelcomeScreenEnterCodeCommand(object param)
		{
			CurrentState = ActivationStates.ActivationScreen;
		}
		private void ExecuteWelcomeScreenBuyLicenseCommand(object param)
		{
			// The cast gives null when no ProductWebsite callback of this shape is registered. The
			// call then throws inside the task, the task faults, and the continuation below is
			// skipped, so no browser opens.
			var productWebsiteFunc = DMApplicationInfo.Instance.GetCallback(DMCallbackType.ProductWebsite) as Func<string>;
			var t = Task.Factory.StartNew(() => productWebsiteFunc());
			// OpenProductWebsite runs only if the callback returned without throwing, so
			// task.Result is safe to read there.
			t.ContinueWith(OpenProductWebsite, TaskContinuationOptions.OnlyOnRanToCompletion);
		}

		/// <summary>
		/// The browser process last opened to buy a licence; the window releases it when it
		/// closes without activation.
		/// </summary>
		public static Process BuyAProcess { get; private set; }

		private static void OpenProductWebsite(Task<string> task)
		{
			// Static, so each purchase click replaces the process held by any earlier click across
			// all instances.
			BuyAProcess = Process.Start(task.Result);
		}

		private void ExecuteWelcomeScreenCancelCommand(object param)
		{

			_dalriTorWindow.Close();

		}

		private void ExecuteTrialScreenStartTrialCommand(object param)
		{
			// The value StartTrial returns is ignored; the window closes either way.
			StartTrial();
			_dalriTorWindow.Close();
		}

		private void ExecuteTrialScreenContinueTrialCommand(object param)
		{
			_dalriTorWindow.Close();
		}

		private void ExecuteTrialScreenQuitTrialCommand(object param)
		{
			_dalriTorWindow.Close();
		}

		private void ExecuteActivationCancelCommand(object param)
		{
			_dalriTorWindow.Close();
		}

		/// <summary>
		/// Without extra fields only the normalized code must be valid. With them, the code must be
		/// valid, the name non-blank and the email must pass EmailValidationRule. For example, a
		/// valid code with name "A" and a malformed email gives false.
		/// </summary>
		private bool CanExecuteActivationActivateCommand(object param)
		{
			if (!ShowAdditionalFields)
			{
				return DMApplicationInfo.Instance.IsActivationCodeValid(DMApplicationInfo.Instance.NormalizeActivationCode(ActivationCode));
			}
			var userEmailErrorValidation = new EmailValidationRule();
			var userEmailValidationResult = userEmailErrorValidation.Validate(UserEmail, CultureInfo.InvariantCulture);
			if (DMApplicationInfo.Instance.IsActivationCodeValid(DMApplicationInfo.Instance.NormalizeActivationCode(ActivationCode)))
			{
				if (!string.IsNullOrWhiteSpace(UserName))
				{
					return userEmailValidationResult.IsValid;
				}
			}
			return false;
		}

		private void ExecuteActivationActivateCommand(object param)
		{
			PerformActivation();

		}

		private void ExecuteActivationCodePastedCommand(object param)
		{
			// Pasted text is normalized before it is stored, unlike typed text. The setter then
			// runs its own check as well.
			ActivationCode = DMApplicationInfo.Instance.NormalizeActivationCode(MiscellaneousUtils.SafeString(param));
			if (DMApplicationInfo.Instance.IsActivationCodeValid(ActivationCode))
			{
				// A code that needs user info waits for the name and email to be entered; any
				// other valid code activates at once, and an invalid paste does nothing more.
				if (DMApplicationInfo.Instance.IsUserInfoRequired(ActivationCode))
				{
					ShowAdditionalFields = true;
					return;
				}
				PerformActivation();
			}
		}

		private void ExecuteSuccessQuitCommand(object param)
		{
			_dalriTorWindow.Close();
		}

		private void ExecuteErrorCancelCommand(object param)
		{
			_dalriTorWindow.Close();
		}

		private void ExecuteErrorTryAgainCommand(object param)
		{
			CurrentState = ActivationStates.ActivationScreen;
		}


		private void PerformActivation()
		{
			Logging.Info("ActivationAttempt");
			// The progress screen is shown before the callback is looked up.
			CurrentState = ActivationStates.ActivationInProgress;

			var del = DMApplicationInfo.Instance.GetCallback(DMCallbackType.Activate) as Func<string, string, string, bool?, long>;
			if (del == null)
			{
				Logging.Info("DataSyncActivateDelegate is null");
				return;
			}
			// Name and email are passed in both branches, but KeeUpToDate is sent only when the
			// extra fields are shown; otherwise null marks the choice as absent.
			Task.Factory.StartNew(() => ShowAdditionalFields
					? del(ActivationCode, UserName, UserEmail, KeeUpToDate)
					: del(ActivationCode, UserName, UserEmail, null))
				.ContinueWith(OnActivationCompleted);
		}

		private void OnActivationCompleted(Task<long> task)
		{
			Logging.Info("ActivationCompleted");
			// The callback's long is read as the address of a native ActivationResult. The
			// continuation has no completion filter, so task.Result rethrows here if the callback
			// failed.
			var result = (ActivationResult)Marshal.PtrToStructure(new IntPtr(task.Result), typeof(ActivationResult));
			if (result.Success)
			{
				CurrentState = ActivationStates.SuccessScreen;
				return;
			}
			// ErrorText is set before the state change, so the error screen appears with its
			// message already filled in.
			ErrorText = result.Error;
			CurrentState = ActivationStates.ErrorScreen;
		}

		#region Trial

		private bool StartTrial()
		{
			Logging.Info("StartTrial");

			var needToShowTrialFunc = DMApplicationInfo.Instance.GetCallback(DMCallbackType.NeedToShowTrial) as Func<long, bool>;
			if (needToShowTrialFunc != null)
			{
				Logging.Info("StartTrial: Got trial callback");

				// TrialType holds the time-based kinds (day, week, two weeks, month) and custom.
				TrialType trialType = DMApplicationInfo.CurrentTrialType;
				// Only the day, week, two-week, month and custom flags are accepted; a TrialType
				// with none of them set stops the trial with an exception.
				if (!trialType.DMTrialDay
					&& !trialType.DMTrialWeek
					&& !trialType.DMTrialTwoWeeks
					&& !trialType.DMTrialMonth
					&& !trialType.DMCustom)
				{
					throw new InvalidOperationException("Unsupported trial type");
				}
				// The callback takes a long rather than a struct, so the TrialType is copied into
				// unmanaged memory and its address is passed.
				IntPtr trialTypePtr = Marshal.AllocHGlobal(Marshal.SizeOf(trialType));
				Marshal.StructureToPtr(trialType, trialTypePtr, false);
				long trialTypeAddress = trialTypePtr.ToInt64();
				bool needToShowTrial = needToShowTrialFunc(trialTypeAddress);
				Logging.Info("StartTrial: trial started");
				return needToShowTrial;
			}
			Logging.Warning("StartTrial: trial callback is not set");
			// With no trial callback registered this reports true and only logs a warning.
			return true;
		}

		private void InitTrial()
		{
			Logging.Info("InitTrial");

			// Item1 is the time already used and Item2 the whole trial length, in the same unit as
			// DM_TRIAL_DAY_IN_SECONDS.
			var fill = DMApplicationInfo.Instance.GetCallback(DMCallbackType.TrialStats) as Func<Tuple<int, int>>;
			if (fill != null)
			{
				Logging.Info("InitTrial: Got trial info");
				var stats = fill();
				// -1 in either value means no trial has begun, so only the start-trial screen is
				// offered.
				if (stats.Item1 == -1 || stats.Item2 == -1)
				{
					CurrentState = ActivationStates.StartTrialScreen;
					ShowStartTrial = true;
				}
				else
				{
					TrialPeriod = stats.Item2;
					PassedTrial = stats.Item1;
					// A negative elapsed time is treated like an expired trial.
					if (PassedTrial >= TrialPeriod || PassedTrial < 0)
					{
						CurrentState = ActivationStates.TrialExpiredScreen;
						LeftDaysString = string.Format(Texts.Current.TrialExpiredFormat, AllaRoSettings.ApplicationName);
						ProgressColor = new BrushConverter().ConvertFromString("#E0605E") as Brush;
						// The expired screen offers either Continue or Quit, never both, depending
						// on CanContinueExpiredTrial.
						if (DMApplicationInfo.CanContinueExpiredTrial)
						{
							ShowContinueTrial = true;
						}
						else
						{
							ShowQuitTrial = true;
						}
					}
					else
					{
						CurrentState = ActivationStates.TrialScreen;
						if (TrialPeriod - PassedTrial >= DMConstants.DM_TRIAL_DAY_IN_SECONDS)
						{
							// Whole days are taken by dividing each value separately. With D for
							// DM_TRIAL_DAY_IN_SECONDS, a period of 14D with 3.5D used gives 14 - 3
							// = 11 days.
							LeftDaysString = PluralRule.GetPluralStringForDays(TrialPeriod / DMConstants.DM_TRIAL_DAY_IN_SECONDS - PassedTrial / DMConstants.DM_TRIAL_DAY_IN_SECONDS, true, false);
						}
						else
						{
							// Under one day left, the raw difference is passed with the first flag
							// false instead of a day count.
							LeftDaysString = PluralRule.GetPluralStringForDays(TrialPeriod - PassedTrial, false, false);
						}
						ShowContinueTrial = true;
					}
				}
			}
			Logging.Info("InitTrial: done");
		}

		#endregion
		/// <summary>
		/// Always null: there is no object-level error, only per-field ones from the indexer.
		/// </summary>
		public string Error
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the message for the named property, or null when it is valid or not yet edited.
		/// Names other than the three fields always get null.
		/// </summary>
		public string this[string columnName]
		{
			get
			{
				if (string.Equals(columnName, nameof(UserName)))
				{
					if (_validateUserName)
					{
						if (string.IsNullOrWhiteSpace(UserName))
						{
							return Texts.Current.UserNameIsRequired;
						}
					}
				}
				if (string.Equals(columnName, nameof(UserEmail)) && _validateUserEmail)
				{
					var emailErrorValidation = new EmailValidationRule();
					var emailValidationResult = emailErrorValidation.Validate(UserEmail, CultureInfo.InvariantCulture);
					if (!emailValidationResult.IsValid)
					{
						return Texts.Current.EmailIsInvalid;
					}
				}
				if (string.Equals(columnName, nameof(ActivationCode)) && _validateActivationCode)
				{
					// Checked on the normalized code, matching the setter and CanExecute, so the
					// message and the button state agree.
					if (!DMApplicationInfo.Instance.IsActivationCodeValid(DMApplicationInfo.Instance.NormalizeActivationCode(ActivationCode)))
					{
						return Texts.Current.PleaseEnterYourActivationCode;
					}
				}
				return null;
			}
		}
	}
}
