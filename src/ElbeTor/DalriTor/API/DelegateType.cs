namespace ElbeTor.DalriTor.API
{
    /// <summary>
    /// Constants are compiled into calling assemblies, so a changed value reaches a caller only
    /// when that caller is rebuilt.
    /// </summary>
    public class DelegateType
    {
        public const int IsActivated = 14027587;
        public const int LicenseInformation = 2798078;
        public const int Activate = 965432;
        public const int Validate = 10515707;
        public const int Deactivate = 15346283;
        public const int StartTrial = 2349407;
        public const int GetTrial = 10496848;
        public const int GetRawTrialValue = 7071411;
        public const int GetTrialTimeRemained = 6715107;
        public const int GetStoreLink = 10420860;
        public const int AddToStoreValue = 1246814;
        public const int GetStoreValue = 3477182;
        public const int RemoveStoreValue = 247022;
        public const int AddToStoreOrIncrementValue = 7790994;
    }
}
