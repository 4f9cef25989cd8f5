/*
 * Holds one log record as three independently settable values: a priority level, the message text
 * and the module name. Nothing is validated or defaulted, so each property stays null or the
 * enum's zero value until it is set.
 */
namespace Holders
{
    internal class LogEntry
    {
        private PriorityLevel logType;
        private string message;
        private string module;

        public PriorityLevel LogType
        {
            get
            {
                return logType;
            }
            set
            {
                logType = value;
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

        public string Module
        {
            get
            {
                return module;
            }
            set
            {
                module = value;
            }
        }
    }
}
