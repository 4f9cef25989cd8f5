using System.Text.RegularExpressions;

namespace ElbeTor.DalriTor.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Keeps only the letters A-Z, a-z and the digits 0-9.
        /// </summary>
        public static string RemoveNonEnglishAlphaNumeric(this string text)
        {
            return Regex.Replace(text, "[^A-Za-z0-9]", string.Empty);
        }
    }
}
