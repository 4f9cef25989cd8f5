/*
 * Declares a timer contract to start with an interval, stop, and set a callback.
 */
using System;

namespace ElbeTor.DMCommon.TimerProvider
{
    public interface ITimer
    {
        void Start(double interval);
        void Stop();
        void Action(Action action);
    }
}
