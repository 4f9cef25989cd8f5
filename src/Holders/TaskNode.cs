/*
 * A tree of completion nodes. Complete marks a node finished exactly once, signals its event and
 * raises Completed on a new background thread, while the Wait overloads block on that event. Nodes
 * made by AddChild reuse their parent's lock object, so one monitor guards a whole tree built from
 * a single root. WaitForChildren does not block: it sets the IsCompleted flag on the node and all
 * of its descendants. That flag is separate from IsDisposed, which reports whether Complete has
 * run.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Holders
{
    internal class TaskNode
    {
        public TaskNode()
        {
            syncRoot = new object();
            // Starts unsignaled, so Wait blocks until Complete is called.
            doneEvent = new System.Threading.ManualResetEvent(false);
            children = new List<TaskNode>();
        }

        public bool IsCompleted
        {
            get
            {
                return isCompleted;
            }
        }

        public void WaitForChildren()
        {
            var lockTaken = false;
            try
            {
                // The recursive calls below enter the same shared monitor again on this thread.
                // Monitor is reentrant, so they do not deadlock.
                System.Threading.Monitor.Enter(syncRoot, ref lockTaken);
                isCompleted = true;
                for (int i = 0; i < children.Count; i++)
                {
                    // Children added after this call still get the flag, because AddChild copies
                    // isCompleted into each new child.
                    children[i].WaitForChildren();
                }
            }
            finally
            {
                if (lockTaken)
                    System.Threading.Monitor.Exit(syncRoot);
            }
        }

        public bool IsDisposed
        {
            get
            {
                var lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(syncRoot, ref lockTaken);
                    var result = isDisposed;
                    return result;
                }
                finally
                {
                    if (lockTaken)
                        System.Threading.Monitor.Exit(syncRoot);
                }
            }
        }

        public void Complete()
        {
            var lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(syncRoot, ref lockTaken);
                // Guarding on isDisposed makes Complete idempotent: a second call neither signals
                // again nor raises Completed again.
                if (!isDisposed)
                {
                    isDisposed = true;
                    doneEvent.Set();
                    // Handlers run on their own thread, so Complete returns without waiting for
                    // them and they do not run while syncRoot is held.
                    RaiseCompletedInBackground();
                }
            }
            finally
            {
                if (lockTaken)
                    System.Threading.Monitor.Exit(syncRoot);
            }
        }

        public void Wait()
        {
            doneEvent.WaitOne();
        }

        public bool Wait(int millisecondsTimeout)
        {
            // The true argument is exitContext. The result is false when the timeout expires
            // before Complete is called.
            return doneEvent.WaitOne(millisecondsTimeout, true);
        }

        public bool Wait(TimeSpan timeout)
        {
            return doneEvent.WaitOne(timeout, true);
        }

        public TaskNode AddChild()
        {
            var lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(syncRoot, ref lockTaken);
                var child = new TaskNode();
                // Sharing the lock object means that locking any node in the tree locks them all.
                child.syncRoot = syncRoot;
                // A child created after WaitForChildren has run starts with IsCompleted already
                // true.
                child.isCompleted = isCompleted;
                children.Add(child);
                return child;
            }
            finally
            {
                if (lockTaken)
                    System.Threading.Monitor.Exit(syncRoot);
            }
        }

        public event Action<TaskNode> Completed
        {
            add
            {
                // This uses the same compare-and-swap retry loop as any lock-free event:
                // CompareExchange commits only if the field is unchanged since the snapshot.
                var handler = completed;
                for (;;)
                {
                    var curHandler = handler;
                    var combinedHandler = (Action<TaskNode>)Delegate.Combine(curHandler, value);
                    handler = Interlocked.CompareExchange(ref completed, combinedHandler, curHandler);
                    if ((object)handler == (object)curHandler) break;
                }
            }
            remove
            {
                var handler = completed;
                for (;;)
                {
                    var curHandler = handler;
                    var combinedHandler = (Action<TaskNode>)Delegate.Remove(curHandler, value);
                    handler = Interlocked.CompareExchange(ref completed, combinedHandler, curHandler);
                    if ((object)handler == (object)curHandler) break;
                }
            }
        }

        private void OnCompleted()
        {
            // Runs on the background thread started by Complete; the local copy prevents a
            // concurrent removal from nulling the field between check and call.
            var handler = completed;
            if (handler != null)
                handler(this);
        }

        private void RaiseCompletedInBackground()
        {
            // Each completion starts a fresh thread. IsBackground keeps that thread from holding
            // the process open after foreground threads end.
            var thread = new Thread(OnCompleted);
            thread.IsBackground = true;
            var worker = thread;
            worker.Start();
        }
        private object syncRoot;
        /// <summary>
        /// Set by WaitForChildren and copied into children when they are created.
        /// </summary>
        private bool isCompleted;
        private ManualResetEvent doneEvent;
        /// <summary>
        /// Set only by Complete, and read under the lock to stop a second completion.
        /// </summary>
        private bool isDisposed;
        private List<TaskNode> children;
        private Action<TaskNode> completed;
    }
}
