using System;
using ElbeTor.DMUpdates.RSS;

namespace ElbeTor.DMUpdates.API.Args
{
    public class UpdateCheckCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// FinalUpdateRss stays null with this overload; the error is optional.
        /// </summary>
        public UpdateCheckCompletedEventArgs(UpdateCheckResults reason, Exception ex = null)
        {
            Reason = reason;
            Error = ex;
        }

        /// <summary>
        /// This overload always reports UpdateAvailable and leaves Error null.
        /// </summary>
        public UpdateCheckCompletedEventArgs(XMLRss finalUpdateRss)
        {
            Reason = UpdateCheckResults.UpdateAvailable;
            FinalUpdateRss = finalUpdateRss;
        }
        
        public UpdateCheckResults Reason { get; private set; }
        
        public XMLRss FinalUpdateRss { get; private set; }
        
        public Exception Error { get; private set; }
    }
}
