/*
 * Keeps small key and value records as encrypted blobs in two places at once: a file in a
 * per-product folder and a value under a current-user registry key, each copy serving as a backup
 * for the other. SaveSecure scatters the key and value characters into a random-filled payload,
 * stamps it with a SHA1 digest, encrypts it through the shared RijndaelCipher.Default and writes
 * it to both stores. LoadCredentials reads both copies, checks them with IsValid, repairs
 * whichever copy is missing or disagrees, and decodes the survivor with DecodePayload. Failures
 * come back as a pooled sentinel pair rather than as exceptions. DecodeRecord builds a persistent
 * counter on top of load and save.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace Holders
{
    internal sealed class EncryptedSettingsStore
    {
        private byte[] buffer;
        /// <summary>
        /// Part of both the registry key path and the folder name, so it must be set before any
        /// load or save; changing it points the store at different locations.
        /// </summary>
        public string ProductName;
        /// <summary>
        /// Prefix joined with ProductName and a pooled suffix to form the storage folder under a
        /// special folder.
        /// </summary>
        private string folderName;
        private DESCryptoServiceProvider des;
        private byte[] desKey;
        private byte[] desIv;
        /// <summary>
        /// Lookup table from a key character's index to its byte slot in the payload. SaveSecure
        /// and DecodePayload must use the same table, and its length caps how long a key can be.
        /// </summary>
        private readonly byte[] keyPositions;
        /// <summary>
        /// Same role as keyPositions but for value characters. The slots must not overlap
        /// keyPositions or the length and digest slots, or one write would clobber another.
        /// </summary>
        private readonly byte[] valuePositions;
        private static EncryptedSettingsStore instance;

        /// <summary>
        /// Creates the shared instance on first access and returns that same object afterwards.
        /// </summary>
        public static EncryptedSettingsStore Instance
        {
            get
            {
                if (instance != null)
                {
                    return instance;
                }
                instance = new EncryptedSettingsStore();
                return instance;
            }
        }

        /// <summary>
        /// Treats the stored value as an integer counter and adds increment to it. Example: a
        /// stored "3" with increment 2 saves "5" and returns (key, 5). If no record exists, the
        /// increment itself becomes the first stored value.
        /// </summary>
        public Tuple<string, int> DecodeRecord(string key, int increment)
        {
            Tuple<string, string> stored = LoadCredentials(key);
            int count = 0;
            // A key equal to the sentinel string means LoadCredentials found nothing usable, so
            // the counter starts fresh in the else branch.
            if (stored.Item1 != StringPool.ReadString(9771))
            {
                if (int.TryParse(stored.Item2, out count))
                {
                    count += increment;
                    // When the stored value does not parse as an int, or the save fails, control
                    // falls through to the fallback pair below.
                    if (SaveSecure(key, count.ToString(), ConstantPool.ReadInt32(2444) != 0))
                    {
                        return Tuple.Create(key, count);
                    }
                }
            }
            else if (SaveSecure(key, increment.ToString(), ConstantPool.ReadInt32(2448) != 0))
            {
                return Tuple.Create(key, increment);
            }
            // Fallback pair taken from the pools, returned whenever parsing or saving failed.
            return Tuple.Create(StringPool.ReadString(9782), ConstantPool.ReadInt32(2452));
        }

        /// <summary>
        /// Returns one pooled boolean on success and another when any step throws. A key or value
        /// longer than its position table throws, so it lands in the failure path. Each character
        /// is cast to byte, so only character codes up to 255 survive the round trip through
        /// DecodePayload.
        /// </summary>
        public bool SaveSecure(string key, string value, bool overwrite = false)
        {
            try
            {
                string fileName = GetFileName(key);
                string registryName = GetRegistryName(key);

                // The payload starts as random bytes rendered to text, so slots not holding key,
                // value, lengths or digest carry noise that differs on every save.
                byte[] randomBytes = new byte[ConstantPool.ReadInt32(2456)];
                RandomNumberGenerator.Create().GetBytes(randomBytes);
                string randomHex = "";
                for (int index = ConstantPool.ReadInt32(2460); index < randomBytes.Length; index += ConstantPool.ReadInt32(2464))
                {
                    randomHex = string.Concat(randomHex, randomBytes[index].ToString(StringPool.ReadString(9273)));
                }

                // From here the payload is the byte form of that text, and its length is what
                // IsValid later checks against a fixed pooled size.
                byte[] payload = Encoding.UTF8.GetBytes(randomHex);
                string keyLength = key.Length.ToString(StringPool.ReadString(9273));
                string valueLength = value.Length.ToString(StringPool.ReadString(9273));
                // Two characters of each formatted length go into fixed slots; DecodePayload reads
                // those same slots and parses them back with a pooled base.
                payload[ConstantPool.ReadInt32(2468)] = (byte)valueLength[ConstantPool.ReadInt32(2472)];
                payload[ConstantPool.ReadInt32(2476)] = (byte)valueLength[ConstantPool.ReadInt32(2480)];
                payload[ConstantPool.ReadInt32(2484)] = (byte)keyLength[ConstantPool.ReadInt32(2488)];
                payload[ConstantPool.ReadInt32(2492)] = (byte)keyLength[ConstantPool.ReadInt32(2496)];

                // Key and value characters are placed only after the length slots are written, so
                // a position table entry that collides with a length slot would overwrite it.
                for (int position = ConstantPool.ReadInt32(2500); position < key.Length; position += ConstantPool.ReadInt32(2504))
                {
                    payload[keyPositions[position]] = (byte)key[position];
                }
                for (int position = ConstantPool.ReadInt32(2508); position < value.Length; position += ConstantPool.ReadInt32(2512))
                {
                    payload[valuePositions[position]] = (byte)value[position];
                }

                // The digest is computed after key and value are in place, so IsValid can
                // recompute it over the decrypted payload and detect any change to them.
                HashAlgorithm hashAlgorithm = SHA1.Create();
                byte[] hash = hashAlgorithm.ComputeHash(payload, ConstantPool.ReadInt32(2516), ConstantPool.ReadInt32(2520));
                StringBuilder hashHex = new StringBuilder();
                for (int index = ConstantPool.ReadInt32(2524); index < hash.Length; index += ConstantPool.ReadInt32(2528))
                {
                    hashHex.Append(hash[index].ToString(StringPool.ReadString(9371)));
                }
                string hashText = hashHex.ToString();
                // The formatted digest text is copied in byte by byte from a pooled offset;
                // HexToString in IsValid turns this text back into characters for comparison.
                byte[] hashBytes = Encoding.UTF8.GetBytes(hashText);
                for (int index = ConstantPool.ReadInt32(2532); index < hashBytes.Length; index += ConstantPool.ReadInt32(2540))
                {
                    payload[ConstantPool.ReadInt32(2536) + index] = hashBytes[index];
                }

                string payloadText = Encoding.UTF8.GetString(payload);
                // The cipher key is a substring of the product identity string with a pooled
                // substring removed. It is reassigned before every encrypt or decrypt because
                // RijndaelCipher.Default is shared with DecodePayload and IsValid.
                RijndaelCipher.Default.Key = ProductIdentity.Value.ToString().Replace(StringPool.ReadString(2024), "").Substring(ConstantPool.ReadInt32(2544), ConstantPool.ReadInt32(2548));
                byte[] encrypted = StreamHelper.ReadAllBytes(RijndaelCipher.Default.Encrypt(StreamHelper.CreateMemoryStream(payloadText, SingletonHolder025.TextEncoding)), ConstantPool.ReadInt32(2552) != 0);
                // Both copies are written from the same bytes, which is what lets LoadCredentials
                // later compare them byte for byte.
                SaveBoth(encrypted, registryName, fileName, overwrite);
            }
            catch (Exception)
            {
                return ConstantPool.ReadInt32(2556) != 0;
            }
            return ConstantPool.ReadInt32(2560) != 0;
        }

        /// <summary>
        /// Returns the decoded (key, value) pair or the sentinel pair. Where both copies exist and
        /// match, that copy is used. Where they differ, a valid file copy wins and overwrites the
        /// registry, otherwise a valid registry copy is written to the file. Where only one copy
        /// exists, a valid copy is mirrored to the missing store.
        /// </summary>
        public Tuple<string, string> LoadCredentials(string key)
        {
            string fileName = GetFileName(key);
            string registryName = GetRegistryName(key);
            byte[] fileData = KeyBytesHolder.KeyBytes;
            byte[] registryData = KeyBytesHolder.KeyBytes;
            bool hasFile = ConstantPool.ReadInt32(2564) != 0;
            bool hasRegistry = ConstantPool.ReadInt32(2568) != 0;

            // The file name and the registry value name both come from MD5 hashes of key, so the
            // same key always maps to the same two locations.
            if (File.Exists(GetFilePath(fileName)))
            {
                using (FileStream stream = new FileStream(GetFilePath(fileName), (FileMode)ConstantPool.ReadInt32(2572), (FileAccess)ConstantPool.ReadInt32(2576), (FileShare)ConstantPool.ReadInt32(2580)))
                {
                    hasFile = ConstantPool.ReadInt32(2584) != 0;
                    fileData = new byte[stream.Length];
                    stream.Read(fileData, ConstantPool.ReadInt32(2588), fileData.Length);
                }
            }

            // A null result means the registry key itself is absent; only then is the registry
            // copy treated as missing.
            registryData = ReadRegistry(registryName);
            if (registryData != null)
            {
                hasRegistry = ConstantPool.ReadInt32(2592) != 0;
            }

            // Identical is combined with every byte comparison, so a single differing byte clears
            // it. When the lengths differ, the loop is skipped and sameLength alone rules the
            // copies unequal.
            if (hasFile && hasRegistry)
            {
                bool sameLength = fileData.Length == registryData.Length;
                bool identical = ConstantPool.ReadInt32(2596) != 0;
                if (sameLength)
                {
                    for (int index = ConstantPool.ReadInt32(2600); index < fileData.Length; index += ConstantPool.ReadInt32(2604))
                    {
                        identical &= registryData[index] == fileData[index];
                    }
                }
                // When matching copies fail validation, there is nothing better to fall back on,
                // so the sentinel pair is returned without repairing either store.
                if (identical && sameLength)
                {
                    if (IsValid(fileData))
                    {
                        return DecodePayload(fileData);
                    }
                    return Tuple.Create(StringPool.ReadString(9771), StringPool.ReadString(9771));
                }
                // The file is checked before the registry, so when both disagree and both are
                // valid, the file copy wins.
                if (IsValid(fileData))
                {
                    WriteRegistry(registryName, fileData);
                    return DecodePayload(fileData);
                }
                if (IsValid(registryData))
                {
                    // Repairs the file from the registry copy, with the pooled flag deciding
                    // whether an existing file is replaced.
                    WriteFile(registryData, fileName, ConstantPool.ReadInt32(2608) != 0);
                    return DecodePayload(registryData);
                }
                return Tuple.Create(StringPool.ReadString(9771), StringPool.ReadString(9771));
            }

            // Only one store has data here; the other is rebuilt from it so both copies exist
            // again.
            if (hasRegistry)
            {
                if (IsValid(registryData))
                {
                    WriteFile(registryData, fileName, ConstantPool.ReadInt32(2612) != 0);
                    return DecodePayload(registryData);
                }
                return Tuple.Create(StringPool.ReadString(9771), StringPool.ReadString(9771));
            }

            if (hasFile)
            {
                if (IsValid(fileData))
                {
                    WriteRegistry(registryName, fileData);
                    return DecodePayload(fileData);
                }
                return Tuple.Create(StringPool.ReadString(9771), StringPool.ReadString(9771));
            }

            return Tuple.Create(StringPool.ReadString(9771), StringPool.ReadString(9771));
        }

        /// <summary>
        /// The file is written first and the registry second. A file write that is skipped or fails
        /// does not stop the registry write.
        /// </summary>
        private void SaveBoth(byte[] data, string registryName, string fileName, bool overwrite = false)
        {
            WriteFile(data, fileName, overwrite);
            WriteRegistry(registryName, data);
        }

        /// <summary>
        /// Without overwrite, an existing file is left untouched. Errors are only written to debug
        /// output, so the caller cannot tell whether the file was written.
        /// </summary>
        private void WriteFile(byte[] data, string fileName, bool overwrite = false)
        {
            if (!File.Exists(GetFilePath(fileName)) || overwrite)
            {
                try
                {
                    string path = GetFilePath(fileName);
                    File.WriteAllBytes(path, data);
                    LicenseManager.SecureFile(path);
                }
                catch
                {
                    Debug.WriteLine(StringPool.ReadString(9449));
                }
            }
        }

        /// <summary>
        /// Opens the product's registry key, creating it when missing. If creation fails,
        /// registryKey stays null and the write is skipped silently apart from a debug message.
        /// </summary>
        private void WriteRegistry(string name, byte[] data)
        {
            RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(string.Format(StringPool.ReadString(9524), ProductName), ConstantPool.ReadInt32(2616) != 0);
            if (registryKey == null)
            {
                try
                {
                    registryKey = Registry.CurrentUser.CreateSubKey(string.Format(StringPool.ReadString(9524), ProductName));
                }
                catch
                {
                    Debug.WriteLine(StringPool.ReadString(9555));
                }
            }
            if (registryKey != null)
            {
                try
                {
                    registryKey.SetValue(name, data, (RegistryValueKind)ConstantPool.ReadInt32(2620));
                }
                catch
                {
                    Debug.WriteLine(StringPool.ReadString(9614));
                }
                finally
                {
                    // Closed in finally so the handle is released even when SetValue throws.
                    registryKey.Close();
                }
            }
        }

        /// <summary>
        /// Returns null only when the product key is missing. Otherwise it converts whatever
        /// GetValue yields for name, or the StateHolder144.State default, through
        /// ByteArrayConverter.AsByteArray.
        /// </summary>
        private byte[] ReadRegistry(string name)
        {
            RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(string.Format(StringPool.ReadString(9524), ProductName), ConstantPool.ReadInt32(2624) != 0);
            if (registryKey == null)
            {
                return null;
            }
            byte[] data = ByteArrayConverter.AsByteArray(registryKey.GetValue(name, StateHolder144.State));
            registryKey.Close();
            return data;
        }

        /// <summary>
        /// Walks the input in fixed-width chunks from pooled constants, parses each chunk with a
        /// pooled NumberStyles value and appends the resulting character. Text beyond the last full
        /// chunk is ignored by the loop bound.
        /// </summary>
        private string HexToString(string hex)
        {
            StringBuilder builder = new StringBuilder(ConstantPool.ReadInt32(2628));
            for (int index = ConstantPool.ReadInt32(2632); index <= hex.Length - ConstantPool.ReadInt32(2648); index += ConstantPool.ReadInt32(2644))
            {
                builder.Append(Convert.ToString(Convert.ToChar(int.Parse(hex.Substring(index, ConstantPool.ReadInt32(2636)), (NumberStyles)ConstantPool.ReadInt32(2640)))));
            }
            return builder.ToString();
        }

        /// <summary>
        /// Creates the storage folder when it is missing. A creation failure is only logged, so the
        /// later file write can still throw, which WriteFile catches.
        /// </summary>
        private string GetFilePath(string fileName)
        {
            string folder = Path.Combine(Environment.GetFolderPath((Environment.SpecialFolder)ConstantPool.ReadInt32(2664)), string.Concat(folderName, ProductName, StringPool.ReadString(9192)));
            if (!Directory.Exists(folder))
            {
                try
                {
                    Directory.CreateDirectory(folder);
                }
                catch
                {
                    Debug.WriteLine(StringPool.ReadString(9197));
                }
            }
            return Path.Combine(folder, fileName);
        }

        /// <summary>
        /// MD5 always yields 16 bytes, which is exactly what the Guid constructor needs. The key is
        /// hashed as UTF-16 here but as UTF-8 in GetRegistryName, so the file name and registry
        /// value name for the same key differ.
        /// </summary>
        private string GetFileName(string key)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.Unicode.GetBytes(key));
                Guid guid = new Guid(hash);
                return guid.ToString();
            }
        }

        private string GetRegistryName(string key)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
                Guid guid = new Guid(hash);
                return guid.ToString();
            }
        }

        /// <summary>
        /// Validates before decrypting, so a tampered or truncated blob yields the sentinel pair.
        /// Any exception during decoding is traced and turned into the same sentinel pair.
        /// </summary>
        private Tuple<string, string> DecodePayload(byte[] data)
        {
            try
            {
                if (!IsValid(data))
                {
                    return Tuple.Create(StringPool.ReadString(9771), StringPool.ReadString(9771));
                }

                RijndaelCipher.Default.Key = ProductIdentity.Value.ToString().Replace(StringPool.ReadString(2024), "").Substring(ConstantPool.ReadInt32(2668), ConstantPool.ReadInt32(2672));
                byte[] decrypted = StreamHelper.ReadAllBytes(RijndaelCipher.Default.Decrypt(StreamHelper.CreateMemoryStream(data)), ConstantPool.ReadInt32(2676) != 0);
                string text = Encoding.UTF8.GetString(decrypted);
                byte[] payload = Encoding.UTF8.GetBytes(text);

                // Reads the two length characters from the same slots SaveSecure filled. Example:
                // if they read "0" and "5" and the base parses them to 5, five value characters
                // are gathered through valuePositions.
                string valueLengthText = string.Concat(((char)payload[ConstantPool.ReadInt32(2680)]).ToString(), ((char)payload[ConstantPool.ReadInt32(2684)]).ToString());
                int valueLength = Convert.ToInt32(valueLengthText, ConstantPool.ReadInt32(2688));
                string value = "";

                string keyLengthText = string.Concat(((char)payload[ConstantPool.ReadInt32(2692)]).ToString(), ((char)payload[ConstantPool.ReadInt32(2696)]).ToString());
                int keyLength = Convert.ToInt32(keyLengthText, ConstantPool.ReadInt32(2700));
                string key = "";

                // The characters are rebuilt in index order through the same position tables
                // SaveSecure used; each byte becomes the character with that code.
                for (int index = ConstantPool.ReadInt32(2704); index < valueLength; index += ConstantPool.ReadInt32(2708))
                {
                    value = string.Concat(value, (char)payload[valuePositions[index]]);
                }
                for (int index = ConstantPool.ReadInt32(2712); index < keyLength; index += ConstantPool.ReadInt32(2716))
                {
                    key = string.Concat(key, (char)payload[keyPositions[index]]);
                }
                return Tuple.Create(key, value);
            }
            catch
            {
                Trace.WriteLine(StringPool.ReadString(9376));
                return Tuple.Create(StringPool.ReadString(9771), StringPool.ReadString(9771));
            }
        }

        /// <summary>
        /// Decrypts with the shared cipher, requires an exact pooled payload length, then compares
        /// the stored digest text against a SHA1 recomputed over the payload. Any exception yields
        /// a pooled result instead of propagating.
        /// </summary>
        private bool IsValid(byte[] data)
        {
            try
            {
                RijndaelCipher.Default.Key = ProductIdentity.Value.ToString().Replace(StringPool.ReadString(2024), "").Substring(ConstantPool.ReadInt32(2720), ConstantPool.ReadInt32(2724));
                byte[] decrypted = StreamHelper.ReadAllBytes(RijndaelCipher.Default.Decrypt(StreamHelper.CreateMemoryStream(data)), ConstantPool.ReadInt32(2728) != 0);
                string text = Encoding.UTF8.GetString(decrypted);
                byte[] payload = Encoding.UTF8.GetBytes(text);
                if (payload.Length != ConstantPool.ReadInt32(2732))
                {
                    return ConstantPool.ReadInt32(2736) != 0;
                }

                bool valid = ConstantPool.ReadInt32(2740) != 0;
                try
                {
                    byte[] hashHexBytes = new byte[ConstantPool.ReadInt32(2744)];
                    // Copies the stored digest text out of the payload at a pooled offset and
                    // length before decoding it.
                    Array.Copy(payload, ConstantPool.ReadInt32(2748), hashHexBytes, ConstantPool.ReadInt32(2752), ConstantPool.ReadInt32(2756));
                    string hashText = HexToString(Encoding.UTF8.GetString(hashHexBytes));
                    byte[] expected = new byte[ConstantPool.ReadInt32(2760)];
                    for (int index = ConstantPool.ReadInt32(2764); index < ConstantPool.ReadInt32(2772); index += ConstantPool.ReadInt32(2768))
                    {
                        expected[index] = Convert.ToByte(hashText[index]);
                    }
                    HashAlgorithm hashAlgorithm = SHA1.Create();
                    byte[] actual = hashAlgorithm.ComputeHash(payload, ConstantPool.ReadInt32(2776), ConstantPool.ReadInt32(2780));
                    for (int index = ConstantPool.ReadInt32(2784); index < ConstantPool.ReadInt32(2792); index += ConstantPool.ReadInt32(2788))
                    {
                        // Combining with &= means one mismatching byte makes the whole check fail.
                        valid &= expected[index] == actual[index];
                    }
                }
                catch
                {
                    valid = ConstantPool.ReadInt32(2796) != 0;
                }
                return valid;
            }
            catch
            {
                return ConstantPool.ReadInt32(2800) != 0;
            }
        }

        /// <summary>
        /// Formats each character's numeric code with a pooled format string and concatenates the
        /// results.
        /// </summary>
        public static string EncodeChars(string text)
        {
            string result = "";
            for (int index = ConstantPool.ReadInt32(2804); index < text.Length; index += ConstantPool.ReadInt32(2808))
            {
                int code = text[index];
                result = string.Concat(result, string.Format(StringPool.ReadString(9787), Convert.ToInt32(code.ToString())));
            }
            return result;
        }

        /// <summary>
        /// Repeatedly parses a fixed-width chunk from the front in a pooled base and appends that
        /// character. It then drops the chunk and loops until the remaining length is no longer
        /// above a pooled threshold. This is the inverse of EncodeChars only when that format
        /// yields chunks of the same width and base.
        /// </summary>
        public static string DecodeChars(string encoded)
        {
            string result = "";
            while (encoded.Length > ConstantPool.ReadInt32(2832))
            {
                char character = Convert.ToChar(Convert.ToInt32(encoded.Substring(ConstantPool.ReadInt32(2812), ConstantPool.ReadInt32(2816)), ConstantPool.ReadInt32(2820)));
                result = string.Concat(result, character.ToString());
                encoded = encoded.Substring(ConstantPool.ReadInt32(2824), encoded.Length - ConstantPool.ReadInt32(2828));
            }
            return result;
        }
    }
}
