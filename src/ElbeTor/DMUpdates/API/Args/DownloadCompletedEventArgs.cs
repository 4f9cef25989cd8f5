/*
 * Event data for a finished download, carrying one flag fixed when it is constructed.
 */
using System;

namespace ElbeTor.DMUpdates.API.Args
{
	public class DownloadCompletedEventArgs : EventArgs
	{
        private readonly bool _isValid;

		public DownloadCompletedEventArgs (bool isValid)
		{
            _isValid = isValid;
		}

        public bool IsValid {
            get { return _isValid; }
        }
	}
}
