namespace ElbeTor.Localization
{
    /// <summary>
    /// Messages of the library's API.
    /// </summary>
    internal static class MainApi
    {
        public const string DSA_KEY_IS_NULL_OR_EMPTY = "The public DSA key is null or empty, or is not a well-formed key.";
    }
}
