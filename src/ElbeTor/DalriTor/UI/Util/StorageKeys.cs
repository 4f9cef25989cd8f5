namespace ElbeTor.DalriTor.UI.Util
{
    /// <summary>
    /// Names that an activation URL may carry before its values; the window strips them.
    /// </summary>
    internal static class StorageKeys
    {
        public const string LicenseKeyKey = "LicenseKey";
        public const string RegisteredEmail = "RegisteredEmail";
        public const string RegisteredName = "RegisteredName";
    }
}
