using System.IO;
using System.Security.Cryptography;

namespace Holders
{
    /// <summary>
    /// Each proxy forwards to one hash, cipher or signature call; its forms are the names its
    /// callers use.
    /// </summary>
    internal static class Holder071
    {
        internal static SHA1 c7a1a9740546d30ca00a756c9557b3f31() { return SHA1.Create(); }
    }
    internal static class ProtectedSingletonHolder123
    {
        /// <summary>
        /// ComputeHash throws ArgumentNullException for null data and ObjectDisposedException once
        /// the algorithm has been cleared.
        /// </summary>
        internal static byte[] Invoke(HashAlgorithm algorithm, byte[] data) { return algorithm.ComputeHash(data); }
        internal static byte[] InvokeInstance(HashAlgorithm algorithm, byte[] data) { return algorithm.ComputeHash(data); }
        internal static byte[] c8a685312a744e0d10a534aae220781ef(HashAlgorithm algorithm, byte[] data) { return algorithm.ComputeHash(data); }
    }
    internal static class SingletonHolder83
    {
        /// <summary>
        /// After Clear the instance is released and must not be used to hash again.
        /// </summary>
        internal static void c8a685312a744e0d10a534aae220781ef(HashAlgorithm algorithm) { algorithm.Clear(); }
    }
    internal static class Probe111
    {
        internal static CspParameters c7a1a9740546d30ca00a756c9557b3f31() { return new CspParameters(); }
    }
    internal static class SingletonHolder74
    {
        internal static DSACryptoServiceProvider c7a1a9740546d30ca00a756c9557b3f31(CspParameters parameters) { return new DSACryptoServiceProvider(parameters); }
    }
    internal static class SingletonHolder006
    {
        /// <summary>
        /// With false, the key container is removed when the provider is cleared instead of staying
        /// stored in the CSP.
        /// </summary>
        internal static void c8a685312a744e0d10a534aae220781ef(DSACryptoServiceProvider provider, bool persist) { provider.PersistKeyInCsp = persist; }
    }
    internal static class SingletonHolder90
    {
        /// <summary>
        /// Replaces whatever key the provider held; the public values alone are enough to verify.
        /// </summary>
        internal static void c8a685312a744e0d10a534aae220781ef(DSA dsa, DSAParameters parameters) { dsa.ImportParameters(parameters); }
    }
    internal static class ProtectedHolder18
    {
        internal static void c8a685312a744e0d10a534aae220781ef(AsymmetricAlgorithm algorithm) { algorithm.Clear(); }
    }
    internal static class SharedHolder40
    {
        internal static DSASignatureDeformatter c7a1a9740546d30ca00a756c9557b3f31(AsymmetricAlgorithm key) { return new DSASignatureDeformatter(key); }
    }
    internal static class Probe113
    {
        /// <summary>
        /// DSASignatureDeformatter accepts only SHA1 here and throws
        /// CryptographicUnexpectedOperationException for any other name.
        /// </summary>
        internal static void Invoke(AsymmetricSignatureDeformatter deformatter, string hashName) { deformatter.SetHashAlgorithm(hashName); }
        internal static void c8a685312a744e0d10a534aae220781ef(AsymmetricSignatureDeformatter deformatter, string hashName) { deformatter.SetHashAlgorithm(hashName); }
    }
    internal static class ProtectedSingletonHolder036
    {
        /// <summary>
        /// Expects the hash of the signed data, not the data itself, and returns false on a
        /// mismatch; the key and the hash name must be set first.
        /// </summary>
        internal static bool Invoke(AsymmetricSignatureDeformatter deformatter, byte[] hash, byte[] signature) { return deformatter.VerifySignature(hash, signature); }
        internal static bool c8a685312a744e0d10a534aae220781ef(AsymmetricSignatureDeformatter deformatter, byte[] hash, byte[] signature) { return deformatter.VerifySignature(hash, signature); }
    }
    internal static class Holder75
    {
        internal static RijndaelManaged c7a1a9740546d30ca00a756c9557b3f31() { return new RijndaelManaged(); }
    }
    internal static class ProtectedHolder38
    {
        /// <summary>
        /// Setting KeySize drops any key already set, so sizes have to come before Key and IV.
        /// RijndaelManaged accepts 128, 192 or 256 bits; anything else throws
        /// CryptographicException.
        /// </summary>
        internal static void c8a685312a744e0d10a534aae220781ef(SymmetricAlgorithm algorithm, int keySize) { algorithm.KeySize = keySize; }
    }
    internal static class ProtectedSingletonHolder153
    {
        /// <summary>
        /// Setting BlockSize likewise drops the IV already set.
        /// </summary>
        internal static void c8a685312a744e0d10a534aae220781ef(SymmetricAlgorithm algorithm, int blockSize) { algorithm.BlockSize = blockSize; }
    }
    internal static class StaticHolder02
    {
        /// <summary>
        /// The IV length must equal BlockSize / 8, e.g. 16 bytes for a 128-bit block, or
        /// CryptographicException is thrown.
        /// </summary>
        internal static void c8a685312a744e0d10a534aae220781ef(SymmetricAlgorithm algorithm, byte[] iv) { algorithm.IV = iv; }
    }
    internal static class Holder001
    {
        /// <summary>
        /// The key length must be a legal size, and KeySize follows it: 32 bytes make KeySize 256.
        /// </summary>
        internal static void c8a685312a744e0d10a534aae220781ef(SymmetricAlgorithm algorithm, byte[] key) { algorithm.Key = key; }
    }
    internal static class ProtectedHolder10
    {
        internal static void c8a685312a744e0d10a534aae220781ef(SymmetricAlgorithm algorithm, CipherMode mode) { algorithm.Mode = mode; }
    }
    internal static class StaticHolder95
    {
        internal static void c8a685312a744e0d10a534aae220781ef(SymmetricAlgorithm algorithm, PaddingMode padding) { algorithm.Padding = padding; }
    }
    internal static class SingletonHolder0452
    {
        /// <summary>
        /// Check this before SharedHolder50, because reading Value from an empty nullable throws
        /// InvalidOperationException.
        /// </summary>
        internal static bool c7a1a9740546d30ca00a756c9557b3f31(ref PaddingMode? padding) { return padding.HasValue; }
    }
    internal static class SharedHolder50
    {
        internal static PaddingMode c7a1a9740546d30ca00a756c9557b3f31(ref PaddingMode? padding) { return padding.Value; }
    }
    internal static class PaddingModeResetter
    {
        /// <summary>
        /// The ref parameter lets this clear the caller's own variable rather than a copy.
        /// </summary>
        internal static void ResetPaddingMode(ref PaddingMode? padding) { padding = null; }
    }
    internal static class ProtectedSingletonHolder027
    {
        /// <summary>
        /// The transform captures the key, IV, mode and padding at this moment; setting them later
        /// does not affect it.
        /// </summary>
        internal static ICryptoTransform c8a685312a744e0d10a534aae220781ef(SymmetricAlgorithm algorithm) { return algorithm.CreateEncryptor(); }
    }
    internal static class SingletonHolder70
    {
        internal static ICryptoTransform c8a685312a744e0d10a534aae220781ef(SymmetricAlgorithm algorithm) { return algorithm.CreateDecryptor(); }
    }
    internal static class SharedHolder10
    {
        /// <summary>
        /// Disposing the CryptoStream also closes the stream it wraps.
        /// </summary>
        internal static CryptoStream c7a1a9740546d30ca00a756c9557b3f31(Stream stream, ICryptoTransform transform, CryptoStreamMode mode) { return new CryptoStream(stream, transform, mode); }
    }
    internal static class SingletonHolder482
    {
        /// <summary>
        /// Writes the padded last block; without it the output lacks that block. A second call
        /// throws NotSupportedException.
        /// </summary>
        internal static void c8a685312a744e0d10a534aae220781ef(CryptoStream stream) { stream.FlushFinalBlock(); }
    }
}
