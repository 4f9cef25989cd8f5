/*
 * A gate that blocks waiters while it is set, with a flag and a manual-reset event updated
 * together under one lock so IsSet always matches the event's state. The Wait overloads block on
 * the event no matter what the flag says. The WaitIfSet overloads check the flag first and wait
 * only when it is set. The lock is released before any wait, so a gate cleared in the meantime
 * simply lets the wait return at once.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Holders
{
    /// <summary>
    /// Setting IsSet to true resets the event so waiting threads block; false sets it and releases
    /// them. A new gate reports false and its event starts signaled, so waits on it return.
    /// </summary>
    internal class SignalGate
    {
        public SignalGate()
        {
            syncRoot = new object();
            gateEvent = new ManualResetEvent(true);
        }
        public bool IsSet
        {
            get
            {
                var lockTaken = false;
                try
                {
                    // Enter with a ref flag lets the finally block call Exit only when the lock
                    // was actually taken, even if Enter is interrupted.
                    System.Threading.Monitor.Enter(syncRoot, ref lockTaken);
                    var result = isSet;
                    return result;
                }
                finally
                {
                    if (lockTaken)
                        System.Threading.Monitor.Exit(syncRoot);
                }
            }
            set
            {
                var lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(syncRoot, ref lockTaken);
                    isSet = value;
                    if (isSet)
                        gateEvent.Reset();
                    else
                        gateEvent.Set();
                }
                finally
                {
                    if (lockTaken)
                        System.Threading.Monitor.Exit(syncRoot);
                }
            }
        }

        public void Wait()
        {
            gateEvent.WaitOne();
        }

        /// <summary>
        /// Returns true if the gate opens within the timeout and false if it expires;
        /// Timeout.Infinite (-1) waits with no limit.
        /// </summary>
        public bool Wait(int millisecondsTimeout)
        {
            return gateEvent.WaitOne(millisecondsTimeout);
        }

        public bool Wait(TimeSpan timeout)
        {
            return gateEvent.WaitOne(timeout);
        }

        /// <summary>
        /// The flag check and the wait are not one atomic step. If the gate clears between them,
        /// the event is already signaled and Wait returns immediately.
        /// </summary>
        public void WaitIfSet()
        {
            if (IsSet)
                Wait();
        }

        public bool WaitIfSet(int millisecondsTimeout)
        {
            if (IsSet)
                return Wait(millisecondsTimeout);
            // A clear gate returns false without waiting, the same value a timeout gives.
            return false;
        }

        public bool WaitIfSet(TimeSpan timeout)
        {
            if (IsSet)
                return Wait(timeout);
            return false;
        }
        private object syncRoot;
        private bool isSet;
        private ManualResetEvent gateEvent;
    }
}
