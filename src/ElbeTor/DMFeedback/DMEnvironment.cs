using System.Collections.Generic;
using System.Diagnostics;
using ElbeTor.AllaRo;
using ElbeTor.DMFeedback.API;
using Holders;

namespace ElbeTor.DMFeedback
{
    /// <summary>
    /// What FeedbackSubmitter sends about the application and this machine: the host's settings in
    /// AllaRoSettings and DMFeedbackFrameworkSettings, and the machine's identifier.
    /// </summary>
    internal class DMEnvironment
    {
        private static readonly DMEnvironment instance = new DMEnvironment();

        public static DMEnvironment Instance
        {
            get { return instance; }
        }

        public string ApplicationID
        {
            get { return AllaRoSettings.ApplicationBundleId; }
        }

        public string DeviceIdentifier
        {
            get { return MachineIdProvider.MachineId; }
        }

        /// <summary>
        /// The log file whose text LoadLogs returns; ContactEmail is the logs given as text.
        /// </summary>
        public string ContactFilePath
        {
            get { return DMFeedbackFrameworkSettings.LogFilePath; }
        }

        public string ContactEmail
        {
            get { return DMFeedbackFrameworkSettings.Logs; }
        }

        /// <summary>
        /// The application's preferences, which LoadPreferences returns as JSON.
        /// </summary>
        public Dictionary<string, object> SystemInfo
        {
            get { return DMFeedbackFrameworkSettings.ApplicationSettings; }
        }
    }

    /// <summary>
    /// The feedback part's error messages, written to the trace listeners.
    /// </summary>
    internal static class ElbeTorMessages
    {
        public const string CannotUploadFeedback = "Cannot upload the feedback: {0}";

        public static void Error(string format, object[] args)
        {
            Trace.TraceError(format, args);
        }
    }
}
