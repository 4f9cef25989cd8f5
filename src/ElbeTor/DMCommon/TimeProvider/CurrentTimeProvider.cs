/*
 * Returns the system clock's current UTC time, read afresh on each call.
 */
using System;

namespace ElbeTor.DMCommon.TimeProvider
{
    public class CurrentTimeProvider : ITimeProvider
    {
        public DateTimeOffset UtcNow()
        {
            return DateTimeOffset.UtcNow;
        }
    }
}
