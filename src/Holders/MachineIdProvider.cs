/*
 * Builds a machine identifier once per process and caches it in a static field. The first id comes
 * from a registry value, or from a property of the first instance of a WMI class when the registry
 * gives nothing. The second id comes from another property of that same instance, or from the
 * registry when only the first id was found. Both ids are hashed with MD5 and SHA-1, and the
 * digests are combined, trimmed and hashed again. The result is returned as uppercase Base64 with
 * a pooled substring removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Management;
using System.Security.Cryptography;
using Microsoft.Win32;

namespace Holders {
    internal class MachineIdProvider {
        private static string machineId;

        /// <summary>
        /// The check and the assignment are not locked, so concurrent first reads may each run
        /// GenerateMachineId.
        /// </summary>
        public static string MachineId {
            get {
                if (!string.IsNullOrEmpty(machineId)) {
                    return machineId;
                }
                machineId = GenerateMachineId();
                return machineId;
            }
        }

        private static string GenerateMachineId() {
            ManagementClass managementClass = null;
            ManagementObjectCollection instances = null;
            // If the WMI query fails, the error is logged and instances stays null, so only the
            // registry sources are used.
            try {
                managementClass = new ManagementClass(StringPool.ReadString(16670));
                instances = managementClass.GetInstances();
            } catch {
                Console.WriteLine(StringPool.ReadString(16725));
            }
            string firstId = ReadRegistryId();
            string secondId = "";
            if (instances != null) {
                if (string.IsNullOrEmpty(firstId)) {
                    // The loop body runs once at most, because the success path and both catch
                    // paths break after the first instance.
                    foreach (ManagementObject item in instances) {
                        try {
                            firstId = item.Properties[StringPool.ReadString(16786)].Value.ToString();
                        } catch {
                            Console.WriteLine(StringPool.ReadString(16795));
                        }
                        try {
                            secondId = item.Properties[StringPool.ReadString(16846)].Value.ToString();
                            break;
                        } catch {
                            Console.WriteLine(StringPool.ReadString(16881));
                            break;
                        }
                    }
                }
            }
            // If the first id came from the registry at the start, the loop was skipped and
            // secondId is still empty, so both ids end up holding the same registry value.
            if (string.IsNullOrEmpty(firstId)) {
                firstId = ReadRegistryId();
            } else if (string.IsNullOrEmpty(secondId)) {
                secondId = ReadRegistryId();
            }
            // A pooled fallback string keeps the hash input fixed when every source failed.
            if (string.IsNullOrEmpty(firstId)) {
                firstId = StringPool.ReadString(16946);
            }
            // The same MD5 and SHA-1 instances are reused for several ComputeHash calls, and each
            // call hashes only its own input.
            HashAlgorithm primaryHash = MD5.Create();
            HashAlgorithm secondaryHash = SHA1.Create();
            byte[] firstBytes = Encoding.UTF8.GetBytes(firstId);
            byte[] secondBytes = Encoding.UTF8.GetBytes(secondId);
            byte[] firstPrimary = primaryHash.ComputeHash(firstBytes);
            byte[] secondPrimary = primaryHash.ComputeHash(secondBytes);
            byte[] firstSecondary = secondaryHash.ComputeHash(firstBytes);
            byte[] secondSecondary = secondaryHash.ComputeHash(secondBytes);
            List<byte> buffer = new List<byte>();
            buffer.AddRange(firstPrimary);
            buffer.AddRange(firstSecondary);
            // This is MD5 over 16 MD5 bytes plus 20 SHA-1 bytes (36 bytes). BitConverter.ToString
            // renders the 16-byte result as 47 characters: hex pairs joined by hyphens.
            byte[] firstCombined = primaryHash.ComputeHash(buffer.ToArray());
            string hex = BitConverter.ToString(firstCombined);
            buffer.Clear();
            buffer.AddRange(secondPrimary);
            buffer.AddRange(secondSecondary);
            // This SHA-1 digest of 20 bytes adds 59 characters, so hex is 106 characters long.
            byte[] secondCombined = secondaryHash.ComputeHash(buffer.ToArray());
            hex = string.Concat(hex, BitConverter.ToString(secondCombined));
            // Joins a leading and a trailing substring of the 106-character hex. Both lengths come
            // from pooled constants, and Substring throws if either runs past the string.
            string shortened = string.Concat(hex.Substring(ConstantPool.ReadInt32(5280), ConstantPool.ReadInt32(5284)), hex.Substring(hex.Length - ConstantPool.ReadInt32(5288)));
            shortened = shortened.Replace(StringPool.ReadString(14608), string.Empty);
            byte[] shortenedBytes = Encoding.UTF8.GetBytes(shortened);
            byte[] finalHash = primaryHash.ComputeHash(shortenedBytes);
            // MD5 yields 16 bytes, which Base64 encodes as 24 characters ending in "==" before the
            // Replace and the uppercasing.
            string result = Convert.ToBase64String(finalHash).Replace(StringPool.ReadString(2024), "").ToUpper();
            return result;
        }

        /// <summary>
        /// Returns the value as a string, or an empty string when the key or value is missing or
        /// any step throws.
        /// </summary>
        private static string ReadRegistryId() {
            RegistryKey key = null;
            try {
                int hive = ConstantPool.ReadInt32(5292);
                int view;
                if (!Environment.Is64BitOperatingSystem) {
                    view = ConstantPool.ReadInt32(5296);
                } else {
                    view = ConstantPool.ReadInt32(5300);
                }
                key = RegistryKey.OpenBaseKey((RegistryHive)hive, (RegistryView)view);
                // The bool argument decides whether the subkey opens writable, and it is true when
                // the pooled constant is nonzero.
                key = key.OpenSubKey(StringPool.ReadString(17019), ConstantPool.ReadInt32(5304) != 0);
                if (key != null) {
                    object value = key.GetValue(StringPool.ReadString(17082));
                    if (value != null) {
                        return value.ToString();
                    }
                }
            } catch {
                Console.WriteLine(StringPool.ReadString(17105));
                return string.Empty;
            }
            return string.Empty;
        }
    }
}
