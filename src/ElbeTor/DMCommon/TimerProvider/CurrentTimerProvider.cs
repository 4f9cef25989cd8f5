/*
 * Wraps a System.Threading.Timer so that a caller registers one action and then starts or stops
 * the timer. Each tick runs whichever action was set last, and does nothing if no action has been
 * set.
 */
using System;
using System.Threading;
using Holders;

namespace ElbeTor.DMCommon.TimerProvider
{
    public class CurrentTimerProvider : ITimer
    {
        private Timer timer;
        private  bool enabled;
        private Action TimerAction = null;
        public CurrentTimerProvider()
        {
            timer = new Timer(this.TimerCallback, null, ConstantPool.ReadInt32(5320), ConstantPool.ReadInt32(5324));
        }

        /// <summary>
        /// The interval is cast to int, so any fractional part is dropped before it is used as the
        /// due time.
        /// </summary>
        public void Start(double interval)
        {
            bool a =timer.Change((int)(interval), ConstantPool.ReadInt32(5308));
        }

        public void Stop()
        {
            bool s = timer.Change(ConstantPool.ReadInt32(5312), ConstantPool.ReadInt32(5316));
        }

        public void Action(Action action)
        {
            TimerAction = action;
        }
        /// <summary>
        /// System.Threading.Timer calls this on a thread-pool thread, so the action can run at the
        /// same time as the caller's own code.
        /// </summary>
        private void TimerCallback(object o)
        {
            if(TimerAction != null)
            {
                TimerAction();
            }
        }
    }
}
