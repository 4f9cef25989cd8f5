/*
 * Carries the results of stream-based operations to event handlers as immutable argument objects.
 * One reports the outcome together with the response stream and any exception, one reports
 * progress counts, and one marks completion with no data. Every value is fixed in the constructor
 * and exposed only through getters.
 */
using System;
using System.IO;

namespace Holders
{
    internal class StreamResultEventArgs : EventArgs
    {
        private bool succeeded;
        private Exception error;
        private Stream responseStream;

        public StreamResultEventArgs(Stream responseStream, bool succeeded)
        {
            this.responseStream = responseStream;
            this.succeeded = succeeded;
        }

        /// <summary>
        /// Succeeded is not passed in but derived. It is true only when error is the very same
        /// object as StaticHolder38.LastError, because Exception does not overload == and the
        /// comparison is by reference. A null error gives true only if LastError is also null.
        /// </summary>
        public StreamResultEventArgs(Stream responseStream, Exception error)
            : this(responseStream, error == StaticHolder38.LastError)
        {
            this.error = error;
        }

        public bool Succeeded
        {
            get
            {
                return succeeded;
            }
        }

        public Exception Error
        {
            get
            {
                return error;
            }
        }

        public Stream ResponseStream
        {
            get
            {
                return responseStream;
            }
        }
    }

    internal class ProgressEventArgs : EventArgs
    {
        private long bytesReceived;
        private long totalBytes;

        public ProgressEventArgs(long bytesReceived, long totalBytes)
        {
            this.bytesReceived = bytesReceived;
            this.totalBytes = totalBytes;
        }

        public long BytesReceived
        {
            get
            {
                return bytesReceived;
            }
        }

        public long TotalBytes
        {
            get
            {
                return totalBytes;
            }
        }
    }

    internal class CompletedEventArgs : EventArgs
    {
    }
}
