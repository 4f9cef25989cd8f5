/*
 * Event data for a finished update check: a result code, an optional exception, and, when an
 * update was found, the feed item describing it. Every property is set only by the constructors.
 */
using System;
using ElbeTor.DMUpdates.RSS;

namespace ElbeTor.DMUpdates.API.Args
{
    public class UpdateCheckCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// When no exception is passed, Error stays null and FinalUpdateRss is also left null.
        /// </summary>
        public UpdateCheckCompletedEventArgs(UpdateCheckResults reason, Exception ex = null)
        {
            Reason = reason;
            Error = ex;
        }

        /// <summary>
        /// This overload always reports UpdateExist and leaves Error null.
        /// </summary>
        public UpdateCheckCompletedEventArgs(XMLItem finalUpdateRss)
        {
            Reason = UpdateCheckResults.UpdateExist;
            FinalUpdateRss = finalUpdateRss;
        }
        
        public UpdateCheckResults Reason { get; private set; }
        
        public XMLItem FinalUpdateRss { get; private set; }
        
        public Exception Error { get; private set; }
    }
}
