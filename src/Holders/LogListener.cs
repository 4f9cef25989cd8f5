/*
 * Holds a replaceable collection of log entries for binding, raising PropertyChanged with the name
 * "LogList" whenever the whole collection is swapped out. Changes made inside the collection are
 * reported by ObservableCollection's own CollectionChanged, not through this class. Handlers
 * attach and detach through a lock-free compare-and-swap loop, and OnPropertyChanged reads the
 * handler field once before calling it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Threading;

namespace Holders
{
    internal class LogListener : TraceListener, INotifyPropertyChanged
    {
        public LogListener()
        {
        }

        public ObservableCollection<LogEntry> LogList
        {
            get { return logList; }
            set
            {
                logList = value;
                OnPropertyChanged("LogList");
            }
        }

        public override void Write(string message)
        {
        }

        public override void WriteLine(string message)
        {
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                var handler = propertyChanged;
                // CompareExchange stores the combined list only if the field still holds the
                // snapshot, and returns what the field held. If another thread changed it in
                // between, the returned value becomes the new snapshot and the loop retries.
                for (;;)
                {
                    var curHandler = handler;
                    var combinedHandler = (PropertyChangedEventHandler)Delegate.Combine(curHandler, value);
                    handler = Interlocked.CompareExchange(ref propertyChanged, combinedHandler, curHandler);
                    if ((object)handler == (object)curHandler) break;
                }
            }
            remove
            {
                var handler = propertyChanged;
                for (;;)
                {
                    var curHandler = handler;
                    // Removing a handler that is not attached leaves the list unchanged, and
                    // removing the last one yields null.
                    var combinedHandler = (PropertyChangedEventHandler)Delegate.Remove(curHandler, value);
                    handler = Interlocked.CompareExchange(ref propertyChanged, combinedHandler, curHandler);
                    if ((object)handler == (object)curHandler) break;
                }
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying to a local means a concurrent removal cannot null the field between the null
            // check and the call.
            var handler = propertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        private ObservableCollection<LogEntry> logList;
        private PropertyChangedEventHandler propertyChanged;
    }
}
