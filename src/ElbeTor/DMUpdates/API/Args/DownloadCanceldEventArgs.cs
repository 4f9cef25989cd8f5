/*
 * Event data raised when a download is cancelled; carries no values.
 */
using System;

namespace ElbeTor.DMUpdates.API.Args
{
    public class DownloadCanceldEventArgs : EventArgs
    {
        public DownloadCanceldEventArgs()
        {       
        }
	}
}
