/*
 * Event data holding one Boolean, Successful, which is fixed at construction because its setter is
 * private.
 */
using System;

namespace ElbeTor.DMFeedback.API.Args
{
    public class SendFeedbackCompletedEventArgs : EventArgs
    {
        bool _successful;

        public SendFeedbackCompletedEventArgs(bool successful)
        {
            Successful = successful;
        }

        public bool Successful
        {
            get { return _successful; }
            private set { _successful = value; }
        }
    }
}
