/*
 * Event data carrying the HTML of downloaded release notes, exposed read-only through the HTML
 * property.
 */
using System;

namespace ElbeTor.DMUpdates.API.Args
{
	public class ReleaseNotesDownloadCompletedEventArgs : EventArgs
	{
        private readonly string _htmlValue;

		public ReleaseNotesDownloadCompletedEventArgs (string htmlValue)
		{
            _htmlValue = htmlValue;
		}

        public string HTML
        {
            get { return _htmlValue; }
        }
	}
}
