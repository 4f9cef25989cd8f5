/*
 * Declares storage for a timestamp and period held as longs, plus trial expiry, remaining-time and
 * current-UTC-time queries.
 */
using System;

namespace ElbeTor.DalriTor.Store
{
    public interface ITimeStampStore
    {
        Tuple<long, long> LoadData();
        void ExpireTrial();
        /// <summary>
        /// Calls that pass only two arguments get rewrite set to false.
        /// </summary>
        void SaveData(long timeStamp, long period, bool rewrite = false);
        long GetTrialTimeRemained();
        DateTime UtcNow();
    }
}
