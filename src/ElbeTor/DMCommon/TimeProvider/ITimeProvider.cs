/*
 * Declares a single-method contract for reading the current time as a DateTimeOffset.
 */
using System;
namespace ElbeTor.DMCommon.TimeProvider
{
    public interface ITimeProvider
    {
        DateTimeOffset UtcNow();
    }
}
