/*
 * Holds process-wide feedback settings in static members, so any code can read or change them
 * without an instance: a shared dictionary of named values and three string properties.
 */
using System.Collections.Generic;

namespace ElbeTor.DMFeedback.API
{
    public class DMFeedbackFrameworkSettings
    {
        #region Properties
        /// <summary>
        /// The readonly field keeps one dictionary for the whole process; callers change its
        /// entries, never the instance.
        /// </summary>
        static readonly Dictionary<string, object> _applicationSettings = new Dictionary<string, object>();
        public static Dictionary<string, object> ApplicationSettings => _applicationSettings;

        static string _additionalInformation;
        public static string AdditionalInformation
        {
            get { return _additionalInformation; }
            set { _additionalInformation = value; }
        }

        static string _logFilePath;
        public static string LogFilePath
        {
            get { return _logFilePath; }
            set { _logFilePath = value; }
        }

        static string _logs;
        public static string Logs
        {
            get { return _logs; }
            set { _logs = value; }
        }
        #endregion
    }
}
