/*
 * Checks a detached license against a file, and wraps a Rijndael cipher for streams.
 * VerifyFileSignature cleans a text public key into base64 and parses it through DsaKeyReader. It
 * then decodes the license with BufferReader into two stripped blobs that become the signature,
 * hashes the file twice with SHA-1, and checks that digest against the signature, with every
 * failure becoming false. IsKeyWellFormed repeats only the key-parsing half. RijndaelCipher
 * exposes two shared instances that differ in cipher mode and padding, and sends all its public
 * calls into one byte-level Transform.
 */
using System;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Remoting;

namespace Holders
{
    /// <summary>
    /// Holds no state. Both methods decode the public key text with the same steps, so a change to
    /// one cleanup sequence must be copied to the other or a key could pass one check and fail the
    /// other.
    /// </summary>
    internal class LicenseVerifier
    {
        #region Methods

        /// <summary>
        /// Returns true only when every step completes and the deformatter accepts the signature.
        /// The outer catch turns bad base64, a short or malformed license, a missing or unreadable
        /// file and any crypto error into false, so callers never see an exception from here.
        /// </summary>
        public static bool VerifyFileSignature(
                        string filePath, 
                        string license, 
                        string publicKey)
        {
            try
            {
                // The same two pooled strings mark the key's surrounding text in IsKeyWellFormed.
                string keyHeader = StringPool.ReadString(9800);
                string keyFooter = StringPool.ReadString(9853);
                byte[] licenseBytes = Convert.FromBase64String(license);
                // Both delimiters are removed wherever they occur, not only at the ends. The
                // license is decoded before this line, so a license that is not base64 fails
                // before the key is touched.
                string keyText = publicKey.Replace(keyHeader, "").Replace(keyFooter, "");

                // Remove line defination, linefeed and carriage return
                keyText = keyText.Replace(StringPool.ReadString(3026), "");
                keyText = keyText.Replace("\n", "");
                keyText = keyText.Replace("\r", "");

                // Throws FormatException if anything other than base64 characters and padding is
                // left, and the outer catch turns that into false.
                byte[] keyBytes = Convert.FromBase64String(keyText);

                System.Security.Cryptography.DSAParameters keyParameters
                    = new DsaKeyReader(keyBytes).ReadParameters();

                // Decode magic license string
                BufferReader licenseReader = 
                    new BufferReader(licenseBytes);

                // This read has to come first so that the reader sits at the first length-prefixed
                // blob; the two blobs after it are consumed in a fixed order.
                int licenseTag
                    = licenseReader.ReadTaggedInt();

                // The first blob, after StripLeadingZero, produces the List<byte> that the next
                // call receives together with the second stripped blob. The list is then turned
                // into signatureBytes, so swapping the two reads would change the signature.
                System.Collections.Generic.List<byte> signature
                    = Probe093
                        .c7a1a9740546d30ca00a756c9557b3f31(
                            DsaKeyReader
                            .StripLeadingZero(
                            licenseReader
                                .ReadLengthPrefixedBlob()));

                SingletonHolder26
                    .c8a685312a744e0d10a534aae220781ef(
                    signature,
                    DsaKeyReader
                        .StripLeadingZero(
                        licenseReader
                            .ReadLengthPrefixedBlob()));

                byte[] signatureBytes
                    = Probe021
                        .c8a685312a744e0d10a534aae220781ef(
                        signature);

                // Create DSA Crypto provider
                System.Security.Cryptography.CspParameters cspParameters
                    = Probe111.c7a1a9740546d30ca00a756c9557b3f31();

                cspParameters.ProviderType = 13;
                cspParameters.KeyNumber = 0xffff;
                // These settings are fixed on cspParameters before it is used to build the
                // provider, because the provider takes them at construction.
                cspParameters.KeyContainerName = StringPool.ReadString(9902);

                System.Security.Cryptography.DSACryptoServiceProvider dsaProvider
                    = SingletonHolder74.c7a1a9740546d30ca00a756c9557b3f31(cspParameters);

                SingletonHolder006.c8a685312a744e0d10a534aae220781ef(dsaProvider, true);

                // The key parsed earlier is handed to the provider only after the provider is
                // created and configured. The deformatter built further down uses this same
                // provider.
                SingletonHolder90.c8a685312a744e0d10a534aae220781ef(dsaProvider, keyParameters);

                byte[] fileBytes = KeyBytesHolder.KeyBytes;

                System.IO.BinaryReader fileReader
                    = SingletonHolder1532
                        .c7a1a9740546d30ca00a756c9557b3f31(
                        SingletonHolder001
                            .c7a1a9740546d30ca00a756c9557b3f31(
                                filePath, 
                                System.IO.FileMode.Open, 
                                System.IO.FileAccess.Read));
                // The inner try/finally makes sure the reader reaches Holder67 even when sizing or
                // reading the file throws. That exception still propagates to the outer catch and
                // becomes false.
                try
                {
                    System.IO.FileInfo fileInfo
                        = Probe020.c7a1a9740546d30ca00a756c9557b3f31(filePath);

                    // The read length is the file's length from FileInfo cast to int, so the file
                    // is read in one call and hashed as a single buffer.
                    fileBytes
                        = SingletonHolder50.c8a685312a744e0d10a534aae220781ef(
                        fileReader,
                        (int)Probe104
                            .c8a685312a744e0d10a534aae220781ef(
                            fileInfo));
                }
                finally
                {
                    if (fileReader != null)
                    {
                        Holder67.c8a685312a744e0d10a534aae220781ef(fileReader);
                    }
                }

                // Create SHA1 Crypto provider
                System.Security.Cryptography.SHA1 fileHasher
                    = Holder071.c7a1a9740546d30ca00a756c9557b3f31();

                // The file bytes are hashed once here, and each SHA1 instance is handed to
                // SingletonHolder83 right after its single use.
                byte[] fileHash
                    = ProtectedSingletonHolder123.c8a685312a744e0d10a534aae220781ef(fileHasher, fileBytes);

                SingletonHolder83.c8a685312a744e0d10a534aae220781ef(fileHasher);

                // Create SHA1 Crypto provider
                System.Security.Cryptography.SHA1 hashHasher
                    = Holder071.c7a1a9740546d30ca00a756c9557b3f31();

                // The signature is checked against SHA-1 of the file's SHA-1 digest, not of the
                // file itself, so a valid license must sign this double hash. For example, the
                // 20-byte file digest is hashed again into a second 20-byte value, and only that
                // value goes to the deformatter.
                byte[] doubleHash
                    = ProtectedSingletonHolder123.c8a685312a744e0d10a534aae220781ef(hashHasher, fileHash);

                SingletonHolder83.c8a685312a744e0d10a534aae220781ef(hashHasher);

                // Create DSA signature deformatter
                System.Security.Cryptography.DSASignatureDeformatter deformatter
                    = SharedHolder40.c7a1a9740546d30ca00a756c9557b3f31(dsaProvider);

                // The deformatter's algorithm is set to SHA1 to match the 20-byte doubleHash
                // passed to it next.
                Probe113.c8a685312a744e0d10a534aae220781ef(deformatter, @"SHA1");

                // Verify signature within license
                bool isValid = ProtectedSingletonHolder036.c8a685312a744e0d10a534aae220781ef(deformatter, doubleHash, signatureBytes);

                ProtectedHolder18.c8a685312a744e0d10a534aae220781ef(dsaProvider);

                return isValid;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Runs the same key cleanup and DSA parameter parse as VerifyFileSignature and reports
        /// only whether that finished without an exception. It says nothing about whether any
        /// license or file is valid.
        /// </summary>
        public static bool IsKeyWellFormed(string publicKey)
        {
            try
            {
                string keyHeader = StringPool.ReadString(9800);
                string keyFooter = StringPool.ReadString(9853);
                string keyText = publicKey.Replace(keyHeader, "").Replace(keyFooter, "");

                // Remove line defination, linefeed and carriage return
                keyText = keyText.Replace(StringPool.ReadString(3026), "");
                keyText = keyText.Replace("\n", "");
                keyText = keyText.Replace("\r", "");

                byte[] keyBytes = Convert.FromBase64String(keyText);

                System.Security.Cryptography.DSAParameters keyParameters
                    = new DsaKeyReader(keyBytes).ReadParameters();

                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion
    }

    /// <summary>
    /// Every public call goes through the byte-level Transform. Each instance carries its own key,
    /// cipher mode and padding, and a fresh cipher object is built on every call.
    /// </summary>
    internal class RijndaelCipher
    {
        #region Fields

        /// <summary>
        /// Both instances are built once in the static constructor and shared. Setting Key on one
        /// therefore changes it for every caller that reads the same property.
        /// </summary>
        private static RijndaelCipher defaultInstance;
        private static RijndaelCipher alternateInstance;

        private string key = "<encryption-key>";
        private System.Security.Cryptography.CipherMode cipherMode = System.Security.Cryptography.CipherMode.ECB;
        private System.Security.Cryptography.PaddingMode? paddingMode = System.Security.Cryptography.PaddingMode.PKCS7;

        #endregion

        #region Constructor

        /// <summary>
        /// Default keeps the field initializers. Alternate starts from the same defaults, then
        /// takes its mode from the constant pool and has its padding passed by reference to
        /// PaddingModeResetter, which may change it.
        /// </summary>
        static RijndaelCipher()
        {
            defaultInstance = new RijndaelCipher();

            RijndaelCipher alternate = new RijndaelCipher();
            alternate.cipherMode = (System.Security.Cryptography.CipherMode)ConstantPool.ReadInt32(2940);

            PaddingModeResetter.ResetPaddingMode(ref alternate.paddingMode);

            alternateInstance = alternate;
        }

        #endregion

        #region Properties

        public static RijndaelCipher Default
        {
            get
            {
                return defaultInstance;
            }
        }

        public static RijndaelCipher Alternate
        {
            get
            {
                return alternateInstance;
            }
        }

        /// <summary>
        /// Used only by Encrypt and by the Decrypt overload that takes just a stream; the overload
        /// that takes keyBytes ignores it.
        /// </summary>
        public string Key
        {
            get
            {
                return key;
            }
            set
            {
                key = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Errors are not rethrown. The exception and a message go to Probe070, and the caller gets
        /// a MemoryStream from SingletonHolder0032 instead, so a failed call is not signalled by
        /// null or by an exception.
        /// </summary>
        public System.IO.Stream Encrypt(
                                        System.IO.Stream input)
        {
            try
            {
                byte[] inputBytes = StreamHelper.ReadAllBytes(input, false);

                byte[] outputBytes
                    = Transform(
                            inputBytes,
                            key,
                            true);

                System.IO.MemoryStream outputStream
                    = SingletonHolder0232.c7a1a9740546d30ca00a756c9557b3f31(outputBytes);

                return outputStream;
            }
            catch (System.Exception ex)
            {
                Probe070.c7a1a9740546d30ca00a756c9557b3f31(
                        SingletonHolder772.c7a1a9740546d30ca00a756c9557b3f31(@"Encryption error: ", ex));

                return SingletonHolder0032.c7a1a9740546d30ca00a756c9557b3f31();
            }
        }

        /// <summary>
        /// Mirrors Encrypt with the direction flag set to false, and reports failures the same way.
        /// </summary>
        public System.IO.Stream Decrypt(
                                        System.IO.Stream input)
        {
            try
            {
                byte[] inputBytes = StreamHelper.ReadAllBytes(input, false);

                byte[] outputBytes
                    = Transform(
                            inputBytes,
                            key,
                            false);

                System.IO.MemoryStream outputStream
                    = StreamHelper.CreateMemoryStream(outputBytes);

                return outputStream;
            }
            catch (System.Exception ex)
            {
                Probe070.c7a1a9740546d30ca00a756c9557b3f31(
                        SingletonHolder772.c7a1a9740546d30ca00a756c9557b3f31(@"Decryption error: ", ex));

                return SingletonHolder0032.c7a1a9740546d30ca00a756c9557b3f31();
            }
        }

        /// <summary>
        /// Takes raw key bytes and skips the text-to-bytes step, so the bytes must already be in
        /// the form the cipher accepts; a wrong length surfaces as an exception inside Transform
        /// and is logged here.
        /// </summary>
        public System.IO.Stream Decrypt(
                                        System.IO.Stream input,
                                        byte[] keyBytes)
        {
            try
            {
                byte[] inputBytes = StreamHelper.ReadAllBytes(input, false);

                byte[] outputBytes
                    = Transform(
                            inputBytes,
                            keyBytes,
                            false);

                System.IO.MemoryStream outputStream
                    = StreamHelper.CreateMemoryStream(outputBytes);

                return outputStream;
            }
            catch (System.Exception ex)
            {
                Probe070.c7a1a9740546d30ca00a756c9557b3f31(
                        SingletonHolder772.c7a1a9740546d30ca00a756c9557b3f31(@"Decryption error: ", ex));

                return SingletonHolder0032.c7a1a9740546d30ca00a756c9557b3f31();
            }
        }

        /// <summary>
        /// Configures a new cipher with two settings of 128, an IV whose length comes from the
        /// constant pool, the key bytes and this instance's cipher mode. It then streams data
        /// through an encryptor or a decryptor into a MemoryStream. Exceptions are not caught here;
        /// they reach the public caller's catch.
        /// </summary>
        private byte[] Transform(
                                    byte[] data,
                                    byte[] keyBytes,
                                    bool encrypt)
        {
            byte[] initVector = ByteArrayFactory.CreateByteArray(ConstantPool.ReadInt32(2908));

            // Define Rijndael (AES) encrypt provider
            System.Security.Cryptography.RijndaelManaged rijndael = Holder75.c7a1a9740546d30ca00a756c9557b3f31();

            ProtectedHolder38.c8a685312a744e0d10a534aae220781ef(rijndael, 128);
            ProtectedSingletonHolder153.c8a685312a744e0d10a534aae220781ef(rijndael, 128);
            StaticHolder02.c8a685312a744e0d10a534aae220781ef(rijndael, initVector);
            Holder001.c8a685312a744e0d10a534aae220781ef(rijndael, keyBytes);
            ProtectedHolder10.c8a685312a744e0d10a534aae220781ef(rijndael, cipherMode);
            
            // Padding is set only when the check on the nullable paddingMode passes; otherwise the
            // cipher keeps whatever padding it was created with.
            if (SingletonHolder0452.c7a1a9740546d30ca00a756c9557b3f31(ref paddingMode))
            {
                StaticHolder95
                    .c8a685312a744e0d10a534aae220781ef(
                    rijndael, 
                    SharedHolder50
                        .c7a1a9740546d30ca00a756c9557b3f31(ref paddingMode));
            }

            System.IO.MemoryStream outputStream = SingletonHolder0032.c7a1a9740546d30ca00a756c9557b3f31();
            // The encrypt flag alone picks the direction; the rest of the pipeline is the same for
            // both directions.
            System.Security.Cryptography.ICryptoTransform transform
                    = encrypt
                        ? ProtectedSingletonHolder027.c8a685312a744e0d10a534aae220781ef(rijndael)
                        : SingletonHolder70.c8a685312a744e0d10a534aae220781ef(rijndael);

            System.Security.Cryptography.CryptoStream cryptoStream
                    = SharedHolder10
                        .c7a1a9740546d30ca00a756c9557b3f31(
                        outputStream,
                        transform,
                        System.Security.Cryptography.CryptoStreamMode.Write);

            // The whole array is written from offset zero in one call.
            Probe033.c8a685312a744e0d10a534aae220781ef(cryptoStream, data, 0, (int)ByteArrayLength.CountOfBytes(data));
            SingletonHolder482.c8a685312a744e0d10a534aae220781ef(cryptoStream);

            // Writing left outputStream at its end, so it is read from the start.
            byte[] result
                = StreamHelper.ReadAllBytes(outputStream, true);

            return result;
        }

        /// <summary>
        /// Turns the key text into bytes with the helper pair and then delegates, so both Transform
        /// overloads share one cipher pipeline.
        /// </summary>
        private byte[] Transform(
                                    byte[] data,
                                    string keyText,
                                    bool encrypt)
        {
            byte[] keyBytes
                = SingletonHolder622
                    .c8a685312a744e0d10a534aae220781ef(
                    Probe024.c7a1a9740546d30ca00a756c9557b3f31(),
                    keyText);

            return Transform(data, keyBytes, encrypt);
        }
        #endregion
    }

    internal partial class DsaKeyReader
    {
        #region Fields

        /// <summary>
        /// Each DsaKeyReader wraps one key buffer in its own BufferReader, which keeps the read
        /// position between calls.
        /// </summary>
        private BufferReader reader;

        #endregion

        #region Constructor

        internal DsaKeyReader(byte[] keyData)
        {
            reader = new BufferReader(keyData);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the array from ByteArrayFactory in both branches. When the first byte is zero
        /// and the length exceeds the pooled threshold, one zero byte is dropped; otherwise the
        /// bytes are copied unchanged. For example, a 21-byte value starting with 0x00 comes back
        /// as 20 bytes when 21 is above the threshold. {0,0,5} loses only its first zero, and an
        /// empty array fails at value[0] with IndexOutOfRangeException.
        /// </summary>
        internal static byte[] StripLeadingZero(
                            byte[] value)
        {
            byte[] result = KeyBytesHolder.KeyBytes;

            if (value[0] == 0 && (int)ByteArrayLength.CountOfBytes(value) > ConstantPool.ReadInt32(2948))
            {
                result
                    = ByteArrayFactory.CreateByteArray((int)ByteArrayLength.CountOfBytes(value) - 1);

                SharedHolder69.c7a1a9740546d30ca00a756c9557b3f31(
                        value,
                        1,
                        result,
                        0,
                        (int)ByteArrayLength.CountOfBytes(value) - 1);
            }
            else
            {
                result = ByteArrayFactory.CreateByteArray((int)ByteArrayLength.CountOfBytes(value));

                SingletonHolder0342.c7a1a9740546d30ca00a756c9557b3f31(
                        value,
                        result,
                        (int)ByteArrayLength.CountOfBytes(value));
            }

            return result;
        }

        /// <summary>
        /// Returns false at the first length mismatch or differing byte, and true only after every
        /// index matches; two empty arrays compare equal. For example, {1,2,3} against {1,2,4}
        /// passes the length check and stops at index 2.
        /// </summary>
        internal static bool BytesEqual(
                                    byte[] first,
                                    byte[] second)
        {
            if ((int)ByteArrayLength.CountOfBytes(first) != (int)ByteArrayLength.CountOfBytes(second))
                return false;

            for (int index = 0; index < (int)ByteArrayLength.CountOfBytes(first); index += 1)
            {
                if (first[index] != second[index])
                    return false;
            }

            return true;
        }

        #endregion
    }
}
