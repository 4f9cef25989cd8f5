/*
 * Event data reporting download progress as a double that is set once at construction.
 */
using System;

namespace ElbeTor.DMUpdates.API.Args
{
    public class DownloadProgressEventArgs : EventArgs
    {
        private readonly double _percent;

        public DownloadProgressEventArgs(double percent)
        {
            _percent = percent;
        }

        public double Percent
        {
            get { return _percent; }
        }
    }
}
