/*
 * Holds activation results as plain value types. ActivationError groups a server error kind, a
 * local error kind, a recoverable flag and a message, and TrialLicenseInfo groups trial-length
 * flags with a period value. Both are mutable structs, so every assignment or by-value pass copies
 * them, and a setter called on a copy leaves the original unchanged.
 */
using ElbeTor.DalriTor.API;
using ElbeTor.DalriTor.Localization;
using System.Runtime.InteropServices;

namespace Holders
{
    /// <summary>
    /// Field order matters because a struct is laid out sequentially by default. Reordering or
    /// adding fields changes the layout that the UTF-8 marshalled message sits in.
    /// </summary>
    internal struct ActivationError
    {
        private ServerErrorTypes serverErrorType;
        private ErrorTypes errorType;
        private bool isRecoverable;
        /// <summary>
        /// Marshalled as UTF-8, as DalriTor's ActivationResult reads this layout back.
        /// </summary>
        [MarshalAs(UnmanagedType.LPUTF8Str)]
        private string message;

        public ServerErrorTypes ServerErrorType
        {
            get
            {
                return serverErrorType;
            }
            set
            {
                serverErrorType = value;
            }
        }

        public ErrorTypes ErrorType
        {
            get
            {
                return errorType;
            }
            set
            {
                errorType = value;
            }
        }

        public bool IsRecoverable
        {
            get
            {
                return isRecoverable;
            }
            set
            {
                isRecoverable = value;
            }
        }

        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                message = value;
            }
        }
    }

    /// <summary>
    /// Nothing keeps the flags exclusive: any number of the five can be true together, and none of
    /// them is checked against trialPeriod.
    /// </summary>
    internal struct TrialLicenseInfo
    {
        private bool trialDay;
        private bool trialWeek;
        private bool trialTwoWeeks;
        private bool trialMonth;
        private bool custom;
        private long trialPeriod;

        public bool DMTrialDay
        {
            get
            {
                return trialDay;
            }
            set
            {
                trialDay = value;
            }
        }

        public bool DMTrialWeek
        {
            get
            {
                return trialWeek;
            }
            set
            {
                trialWeek = value;
            }
        }

        public bool DMTrialTwoWeeks
        {
            get
            {
                return trialTwoWeeks;
            }
            set
            {
                trialTwoWeeks = value;
            }
        }

        public bool DMTrialMonth
        {
            get
            {
                return trialMonth;
            }
            set
            {
                trialMonth = value;
            }
        }

        public bool DMCustom
        {
            get
            {
                return custom;
            }
            set
            {
                custom = value;
            }
        }

        /// <summary>
        /// The property name is kept as it stands. It reads and writes trialPeriod directly with no
        /// range check, so zero or negative values pass through.
        /// </summary>
        public long DMTrialPeriond
        {
            get
            {
                return trialPeriod;
            }
            set
            {
                trialPeriod = value;
            }
        }
    }
}
