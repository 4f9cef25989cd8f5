using System;
using System.Diagnostics;
using ElbeTor.AllaRo;
using ElbeTor.DalriTor.API;

namespace ElbeTor.DalriTor.Tools
{
    /// <summary>
    /// What the activation window asks about the application: its key checks and callbacks are
    /// ActivationFramework's, its trial settings are AllaRoSettings'.
    /// </summary>
    internal class DMApplicationInfo
    {
        private static readonly DMApplicationInfo instance = new DMApplicationInfo();

        public static DMApplicationInfo Instance
        {
            get { return instance; }
        }

        public static TrialType CurrentTrialType
        {
            get { return AllaRoSettings.TrialType; }
        }

        public static bool CanContinueExpiredTrial
        {
            get { return AllaRoSettings.AllowContinueAtEndOfTrial; }
        }

        public string NormalizeActivationCode(string activationCode)
        {
            return ActivationFramework.Current.PrepareKey(activationCode);
        }

        public bool IsActivationCodeValid(string activationCode)
        {
            return ActivationFramework.Current.IsKeyValid(activationCode);
        }

        public bool IsUserInfoRequired(string activationCode)
        {
            return ActivationFramework.Current.IsAdditionalInfoNeeded(activationCode);
        }

        /// <summary>
        /// The delegate FindDelegate makes for the type, or null when none is found.
        /// </summary>
        public Delegate GetCallback(DMCallbackType callbackType)
        {
            return ActivationFramework.Current.FindDelegate((int)callbackType);
        }
    }

    /// <summary>
    /// The callbacks the window calls, each the delegate type whose signature it casts to.
    /// </summary>
    internal enum DMCallbackType
    {
        Activate = (int)ActivationDelegateType.kDMActivator_Activate,
        NeedToShowTrial = (int)ActivationDelegateType.kDMActivator_IsTrial,
        TrialStats = (int)ActivationDelegateType.kDMActivator_Destroy,
        ProductWebsite = (int)ActivationDelegateType.kDMActivator_IsRegisteredVersion
    }

    internal static class DMConstants
    {
        public const int DM_TRIAL_DAY_IN_SECONDS = 24 * 60 * 60;
    }

    /// <summary>
    /// The window's log, written to the trace listeners.
    /// </summary>
    internal static class Logging
    {
        public static void Info(string message)
        {
            Trace.TraceInformation(message);
        }

        public static void Warning(string message)
        {
            Trace.TraceWarning(message);
        }
    }

    internal static class MiscellaneousUtils
    {
        /// <summary>
        /// The object's text, or an empty string for null.
        /// </summary>
        public static string SafeString(object value)
        {
            return Convert.ToString(value);
        }
    }
}
