using System;
using ElbeTor.DalriTor.Store;

namespace Holders
{
    /// <summary>
    /// The trial's time stamp and period, with the UTC time they were saved, kept as one value in
    /// EncryptedSettingsStore. Nothing stored loads as -1, -1.
    /// </summary>
    internal class TrialTimeStampStore : ITimeStampStore
    {
        private const string StoreKey = "DalriTor.Trial";
        private static readonly TrialTimeStampStore instance = new TrialTimeStampStore();

        public static TrialTimeStampStore Instance { get { return instance; } }

        public Tuple<long, long> LoadData()
        {
            long[] values = Read();
            return Tuple.Create(values[0], values[1]);
        }

        /// <summary>
        /// Ends the trial: the stamp stays and the period becomes 0 from now.
        /// </summary>
        public void ExpireTrial()
        {
            SaveData(LoadData().Item1, 0, true);
        }

        /// <summary>
        /// Without rewrite, a value already stored stays: EncryptedSettingsStore keeps its file.
        /// </summary>
        public void SaveData(long timeStamp, long period, bool rewrite = false)
        {
            EncryptedSettingsStore.Instance.SaveSecure(StoreKey, string.Join(" ", timeStamp, period, UtcNow().Ticks), rewrite);
        }

        /// <summary>
        /// The period less the seconds passed since it was saved; -1 when nothing is stored.
        /// </summary>
        public long GetTrialTimeRemained()
        {
            long[] values = Read();
            if (values[1] == -1)
            {
                return -1;
            }
            return values[1] - (long)(UtcNow() - new DateTime(values[2], DateTimeKind.Utc)).TotalSeconds;
        }

        public DateTime UtcNow()
        {
            return DateTime.UtcNow;
        }

        private long[] Read()
        {
            string[] parts = (EncryptedSettingsStore.Instance.LoadCredentials(StoreKey).Item2 ?? string.Empty).Split(' ');
            long timeStamp, period, saved;
            if (parts.Length == 3 && long.TryParse(parts[0], out timeStamp) && long.TryParse(parts[1], out period) && long.TryParse(parts[2], out saved))
            {
                return new[] { timeStamp, period, saved };
            }
            return new long[] { -1, -1, 0 };
        }
    }
}
