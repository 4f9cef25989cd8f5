using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;
using ElbeTor.AllaRo;
using ElbeTor.DalriTor.Store;
using Newtonsoft.Json;

namespace Holders
{
    /// <summary>
    /// Each of these slots holds null: the value a caller starts from or falls back to.
    /// </summary>
    internal static class TextHolder
    {
        internal static readonly string Text;
    }
    internal static class AppVersionHolder
    {
        internal static readonly Version AppVersion;
    }
    internal static class SingletonHolder112
    {
        internal static readonly ActivationResponse Handler;
    }
    internal static class StateHolder144
    {
        internal static readonly object State;
    }

    /// <summary>
    /// The application's identity as the host set it in AllaRoSettings.
    /// </summary>
    internal static class c8c548d34cf911e03b5b59d6e348e3c9f
    {
        internal static string ca73326aa2dd42cb2dd1cbe71fd481abc { get { return AllaRoSettings.ApplicationName; } }
    }
    internal static class AppIdProvider
    {
        /// <summary>
        /// Gives the same value as
        /// c8c548d34cf911e03b5b59d6e348e3c9f.ca73326aa2dd42cb2dd1cbe71fd481abc.
        /// </summary>
        internal static string AppId { get { return AllaRoSettings.ApplicationName; } }
    }
    /// <summary>
    /// The product's Guid, made from its bundle id the way EncryptedSettingsStore makes its names.
    /// </summary>
    internal static class ProductIdentity
    {
        /// <summary>
        /// Each read hashes again with a new MD5, and the same bundle id always yields the same
        /// Guid.
        /// </summary>
        internal static Guid Value
        {
            get
            {
                using (MD5 md5 = MD5.Create())
                {
                    // MD5 always gives exactly the 16 bytes this Guid constructor needs. The first
                    // three fields read bytes little-endian, so hash bytes 00 01 02 03 … print as
                    // "03020100-…", not as the hash's hex in order.
                    return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(AllaRoSettings.ApplicationBundleId)));
                }
            }
        }
    }
    internal static class SystemInfoProvider
    {
        internal static string Value { get { return SystemInfo.Instance.MacAddress; } }
    }
    internal static class SingletonHolder64
    {
        internal static string c7a1a9740546d30ca00a756c9557b3f31() { return AllaRoSettings.ApplicationBundleId; }
        internal static string Call() { return AllaRoSettings.ApplicationBundleId; }
        internal static string Invoke() { return AllaRoSettings.ApplicationBundleId; }
    }
    internal static class Probe075
    {
        internal static string c7a1a9740546d30ca00a756c9557b3f31() { return AllaRoSettings.ApplicationVersion; }
        internal static string Call() { return AllaRoSettings.ApplicationVersion; }
    }
    internal static class StaticHolder43
    {
        internal static string c7a1a9740546d30ca00a756c9557b3f31() { return AllaRoSettings.CompanyName; }
        internal static string Invoke() { return AllaRoSettings.CompanyName; }
    }
    internal static class Holder94
    {
        internal static string c7a1a9740546d30ca00a756c9557b3f31() { return AllaRoSettings.ApplicationNameDirectory; }
        internal static string Invoke() { return AllaRoSettings.ApplicationNameDirectory; }
    }
    internal static class SharedHolder39
    {
        internal static bool c7a1a9740546d30ca00a756c9557b3f31() { return AllaRoSettings.IsBeta; }
        internal static bool Call() { return AllaRoSettings.IsBeta; }
    }
    internal static class SingletonHolder632
    {
        internal static Dictionary<string, string> c7a1a9740546d30ca00a756c9557b3f31() { return AllaRoSettings.StoreAdditionalParameters; }
    }
    internal static class Holder023
    {
        internal static string Call() { return AllaRoSettings.PublicRSAKey; }
    }
    internal static class Holder083
    {
        internal static string Call() { return AllaRoSettings.Localization; }
    }

    /// <summary>
    /// The trial flags and period of the TrialType a caller marshalled.
    /// </summary>
    internal static class Holder48
    {
        internal static bool c7a1a9740546d30ca00a756c9557b3f31(ref TrialType trial) { return trial.DMTrialDay; }
    }
    internal static class SingletonHolder12
    {
        internal static bool c7a1a9740546d30ca00a756c9557b3f31(ref TrialType trial) { return trial.DMTrialWeek; }
    }
    internal static class SharedHolder68
    {
        internal static bool c7a1a9740546d30ca00a756c9557b3f31(ref TrialType trial) { return trial.DMTrialTwoWeeks; }
    }
    internal static class Holder039
    {
        internal static bool c7a1a9740546d30ca00a756c9557b3f31(ref TrialType trial) { return trial.DMTrialMonth; }
    }
    internal static class SingletonHolder077
    {
        internal static bool c7a1a9740546d30ca00a756c9557b3f31(ref TrialType trial) { return trial.DMCustom; }
    }
    internal static class SingletonHolder1183
    {
        internal static long c7a1a9740546d30ca00a756c9557b3f31(ref TrialType trial) { return trial.DMTrialPeriod; }
    }

    /// <summary>
    /// Each proxy forwards to one call of the trial store.
    /// </summary>
    internal static class SingletonHolder1503
    {
        internal static Tuple<long, long> c8a685312a744e0d10a534aae220781ef(ITimeStampStore store) { return store.LoadData(); }
    }
    internal static class StaticHolder86
    {
        internal static void c8a685312a744e0d10a534aae220781ef(ITimeStampStore store, long timeStamp, long period, bool rewrite) { store.SaveData(timeStamp, period, rewrite); }
    }
    internal static class ProtectedSingletonHolder122
    {
        internal static void c8a685312a744e0d10a534aae220781ef(ITimeStampStore store) { store.ExpireTrial(); }
    }
    internal static class StaticHolder62
    {
        internal static long c8a685312a744e0d10a534aae220781ef(ITimeStampStore store) { return store.GetTrialTimeRemained(); }
    }

    /// <summary>
    /// Each proxy sets one field of the activation request.
    /// </summary>
    internal static class Holder078
    {
        internal static void Invoke(ActivationRequest request, string value) { request.key = value; }
    }
    internal static class ProtectedHolder04
    {
        internal static void Invoke(ActivationRequest request, string value) { request.name = value; }
    }
    internal static class StaticHolder112
    {
        internal static void Invoke(ActivationRequest request, string value) { request.email = value; }
    }
    internal static class Probe067
    {
        internal static void Invoke(ActivationRequest request, string value) { request.identifier1 = value; }
    }
    internal static class StaticHolder06
    {
        internal static void Invoke(ActivationRequest request, string value) { request.identifier2 = value; }
    }
    internal static class Holder42
    {
        internal static void Invoke(ActivationRequest request, string value) { request.reactivation = value; }
    }
    internal static class SingletonHolder146
    {
        internal static void Invoke(ActivationRequest request, string value) { request.reactivation_identifier = value; }
    }
    internal static class Holder45
    {
        internal static void Invoke(ActivationRequest request, int? value) { request.action = value; }
    }
    internal static class SingletonHolder32
    {
        internal static void Invoke(ActivationRequest request, UpdatePreferences value) { request.additional = value; }
    }
    internal static class ProtectedSingletonHolder081
    {
        internal static void Invoke(ActivationRequest request, string value) { request.version = value; }
    }
    internal static class ProtectedHolder44
    {
        internal static void Invoke(UpdatePreferences preferences, int value) { preferences.keep_up_to_date = value; }
    }

    /// <summary>
    /// Each proxy forwards to one logging, text, conversion, date or hash call; its forms are the
    /// names its callers use.
    /// </summary>
    internal static class Probe012
    {
        /// <summary>
        /// Debug.WriteLine is conditional on DEBUG, so in a build without that symbol these calls
        /// do nothing.
        /// </summary>
        internal static void c7a1a9740546d30ca00a756c9557b3f31(string message) { Debug.WriteLine(message); }
        internal static void Invoke(string message) { Debug.WriteLine(message); }
    }
    internal static class StaticHolder147
    {
        /// <summary>
        /// Trace.WriteLine is kept only in builds that define TRACE.
        /// </summary>
        internal static void c7a1a9740546d30ca00a756c9557b3f31(string message) { Trace.WriteLine(message); }
    }
    internal static class SingletonHolder242
    {
        /// <summary>
        /// Throws FormatException when a placeholder index has no argument: "{0}-{1}" with one
        /// argument fails.
        /// </summary>
        internal static string c7a1a9740546d30ca00a756c9557b3f31(string format, object[] args) { return string.Format(format, args); }
    }
    internal static class Probe122
    {
        internal static string Call(string format, object[] args) { return string.Format(format, args); }
    }
    internal static class Probe087
    {
        /// <summary>
        /// Percent-encodes every character outside the unreserved set: "a b&amp;c" gives
        /// "a%20b%26c".
        /// </summary>
        internal static string c7a1a9740546d30ca00a756c9557b3f31(string text) { return Uri.EscapeDataString(text); }
    }
    internal static class SingletonHolder13
    {
        /// <summary>
        /// True for both null and an empty string.
        /// </summary>
        internal static bool Call(string text) { return string.IsNullOrEmpty(text); }
    }
    internal static class StaticHolder109
    {
        /// <summary>
        /// Null parts are treated as empty instead of throwing.
        /// </summary>
        internal static string Call(string first, string second) { return string.Concat(first, second); }
    }
    internal static class SharedHolder47
    {
        internal static string Invoke(string first, string second, string third) { return string.Concat(first, second, third); }
    }
    internal static class ProtectedSingletonHolder151
    {
        /// <summary>
        /// Each occurrence is replaced; a null newValue removes matches, and a null oldValue throws
        /// ArgumentNullException.
        /// </summary>
        internal static string Invoke(string text, string oldValue, string newValue) { return text.Replace(oldValue, newValue); }
    }
    internal static class ProtectedSingletonHolder121
    {
        /// <summary>
        /// Throws ArgumentOutOfRangeException unless start + length &lt;= Length: "abcdef" with 2,
        /// 3 gives "cde".
        /// </summary>
        internal static string Invoke(string text, int start, int length) { return text.Substring(start, length); }
        internal static string InvokeInstance(string text, int start, int length) { return text.Substring(start, length); }
        internal static string InvokeVirtual(string text, int start, int length) { return text.Substring(start, length); }
    }
    internal static class SingletonHolder095
    {
        /// <summary>
        /// Removes only the given characters, from both ends; a null array trims white space
        /// instead.
        /// </summary>
        internal static string c8a685312a744e0d10a534aae220781ef(string text, char[] trimChars) { return text.Trim(trimChars); }
    }
    internal static class SingletonHolder032
    {
        /// <summary>
        /// The comparison is ordinal and case-sensitive; a null value throws ArgumentNullException.
        /// </summary>
        internal static bool c8a685312a744e0d10a534aae220781ef(string text, string value) { return text.Contains(value); }
        internal static bool Invoke(string text, string value) { return text.Contains(value); }
    }
    internal static class SingletonHolder0082
    {
        /// <summary>
        /// Ordinal and case-sensitive; two nulls compare equal.
        /// </summary>
        internal static bool Invoke(string first, string second) { return string.Equals(first, second); }
    }
    internal static class SingletonHolder1483
    {
        /// <summary>
        /// Uses the current culture: under Turkish, "i" becomes "İ", so upper-cased text can differ
        /// from machine to machine.
        /// </summary>
        internal static string InvokeInstance(string text) { return text.ToUpper(); }
    }
    internal static class SingletonHolder0102
    {
        internal static StringBuilder Invoke() { return new StringBuilder(); }
    }
    internal static class Holder23
    {
        /// <summary>
        /// Returns the same builder, so calls chain; a null string appends nothing.
        /// </summary>
        internal static StringBuilder InvokeInstance(StringBuilder builder, string text) { return builder.Append(text); }
    }
    internal static class Holder55
    {
        /// <summary>
        /// Throws NullReferenceException for null.
        /// </summary>
        internal static string InvokeInstance(object value) { return value.ToString(); }
        internal static string InvokeVirtual(object value) { return value.ToString(); }
    }
    internal static class SharedHolder54
    {
        /// <summary>
        /// The caller picks the format: with "X2", 10 gives "0A", and with "x2", 255 gives "ff".
        /// </summary>
        internal static string Invoke(ref byte value, string format) { return value.ToString(format); }
    }
    internal static class ObjectArrayFactory
    {
        /// <summary>
        /// Every element starts out null.
        /// </summary>
        internal static object[] CreateObjectArray(int length) { return new object[length]; }
    }
    internal static class Holder73
    {
        /// <summary>
        /// Every 3 bytes become 4 characters: a 20-byte SHA1 hash gives 28 characters ending in one
        /// '='.
        /// </summary>
        internal static string Call(byte[] bytes) { return Convert.ToBase64String(bytes); }
        internal static string Invoke(byte[] bytes) { return Convert.ToBase64String(bytes); }
    }
    internal static class SingletonHolder138
    {
        /// <summary>
        /// Throws FormatException for characters outside Base64 or a length that is not a multiple
        /// of 4.
        /// </summary>
        internal static byte[] Call(string text) { return Convert.FromBase64String(text); }
        internal static byte[] Invoke(string text) { return Convert.FromBase64String(text); }
    }
    internal static class Probe112
    {
        /// <summary>
        /// True gives 1, false gives 0.
        /// </summary>
        internal static int Call(bool value) { return Convert.ToInt32(value); }
    }
    internal static class StaticHolder93
    {
        /// <summary>
        /// Null gives false, and numbers are true when non-zero; strings must read "true" or
        /// "false" in any case, and any other string throws FormatException.
        /// </summary>
        internal static bool c7a1a9740546d30ca00a756c9557b3f31(object value) { return Convert.ToBoolean(value); }
    }
    internal static class SharedHolder26
    {
        /// <summary>
        /// Check this before SharedHolder72, whose Value read throws InvalidOperationException when
        /// empty.
        /// </summary>
        internal static bool Call(ref bool? value) { return value.HasValue; }
    }
    internal static class SharedHolder72
    {
        internal static bool Call(ref bool? value) { return value.Value; }
    }
    internal static class SingletonHolder019
    {
        /// <summary>
        /// Uses the default settings; a null value gives the text "null".
        /// </summary>
        internal static string Call(object value) { return JsonConvert.SerializeObject(value); }
        internal static string Invoke(object value) { return JsonConvert.SerializeObject(value); }
    }
    internal static class SingletonHolder025
    {
        /// <summary>
        /// GetBytes on this encoding never adds a byte order mark; only GetPreamble returns one.
        /// </summary>
        internal static Encoding TextEncoding { get { return Encoding.UTF8; } }
    }
    internal static class Probe092
    {
        internal static Guid Call() { return Guid.NewGuid(); }
    }
    internal static class Holder004
    {
        /// <summary>
        /// Rounds halves to the even neighbour: 2.5 gives 2 and 3.5 gives 4.
        /// </summary>
        internal static double c7a1a9740546d30ca00a756c9557b3f31(double value) { return Math.Round(value); }
    }
    internal static class StaticHolder127
    {
        /// <summary>
        /// Rounds toward positive infinity: 2.1 gives 3 and -2.1 gives -2.
        /// </summary>
        internal static double c7a1a9740546d30ca00a756c9557b3f31(double value) { return Math.Ceiling(value); }
    }
    internal static class SingletonHolder1203
    {
        /// <summary>
        /// Keeps fractions: 1500 ms gives 1.5.
        /// </summary>
        internal static double c7a1a9740546d30ca00a756c9557b3f31(ref TimeSpan span) { return span.TotalSeconds; }
    }
    internal static class Probe148
    {
        /// <summary>
        /// The day count becomes a double; a result past DateTime.MaxValue throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal static DateTime c7a1a9740546d30ca00a756c9557b3f31(ref DateTime date, long days) { return date.AddDays(days); }
    }
    internal static class SharedHolder30
    {
        /// <summary>
        /// Only ticks are compared and Kind is ignored, so a UTC and a local value compare as if
        /// they were in the same zone.
        /// </summary>
        internal static bool c7a1a9740546d30ca00a756c9557b3f31(DateTime first, DateTime second) { return first > second; }
    }
    internal static class SingletonHolder45
    {
        internal static bool c7a1a9740546d30ca00a756c9557b3f31(DateTime first, DateTime second) { return first < second; }
    }
    internal static class Holder76
    {
        /// <summary>
        /// Each call makes a new instance, which the caller must dispose.
        /// </summary>
        internal static SHA1Managed Call() { return new SHA1Managed(); }
        internal static SHA1Managed Invoke() { return new SHA1Managed(); }
    }
    internal static class Probe057
    {
        internal static HashAlgorithm Call() { return MD5.Create(); }
        internal static HashAlgorithm Invoke() { return MD5.Create(); }
    }
    internal static class SingletonHolder115
    {
        /// <summary>
        /// Hashes only the given range: offset 4 and count 16 hash bytes 4 to 19.
        /// </summary>
        internal static byte[] Invoke(HashAlgorithm algorithm, byte[] data, int offset, int count) { return algorithm.ComputeHash(data, offset, count); }
    }
    internal static class ProtectedHolder48
    {
        /// <summary>
        /// The input is limited by key size and padding: a 2048-bit key takes at most 245 bytes
        /// with PKCS#1 v1.5 (false) and 214 with OAEP (true); more throws CryptographicException.
        /// </summary>
        internal static byte[] Invoke(RSACryptoServiceProvider provider, byte[] data, bool oaep) { return provider.Encrypt(data, oaep); }
    }
    internal static class SharedHolder59
    {
        /// <summary>
        /// SetHashAlgorithm must be called on it before VerifySignature.
        /// </summary>
        internal static RSAPKCS1SignatureDeformatter Call(AsymmetricAlgorithm key) { return new RSAPKCS1SignatureDeformatter(key); }
    }
}
