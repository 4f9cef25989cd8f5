using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml;
using System.Xml.Serialization;
using ElbeTor.DalriTor.Store;

namespace Holders
{
    /// <summary>
    /// Each of these slots holds null: the value a caller starts from or falls back to.
    /// </summary>
    internal static class Probe083
    {
        internal static readonly XmlReader Reader;
    }
    internal static class LicenseDataHolder
    {
        internal static readonly LicenseStoreData LicenseData;
    }
    internal static class DirectoryInfoHolder
    {
        internal static readonly DirectoryInfo Value;
    }
    internal static class TokenHolder108
    {
        internal static readonly SecurityIdentifier Token;
    }

    /// <summary>
    /// Each proxy forwards to one path, file, access-rule, XML or stored-licence call; its forms
    /// are the names its callers use.
    /// </summary>
    internal static class Holder06
    {
        internal static string Invoke(Environment.SpecialFolder folder) { return Environment.GetFolderPath(folder); }
    }
    internal static class Holder81
    {
        /// <summary>
        /// If the second path is rooted, the first is discarded: Combine(@"C:\a", @"D:\b") gives
        /// @"D:\b". A null argument throws ArgumentNullException.
        /// </summary>
        internal static string Invoke(string first, string second) { return Path.Combine(first, second); }
    }
    internal static class Holder1022
    {
        internal static string Invoke(string first, string second, string third) { return Path.Combine(first, second, third); }
    }
    internal static class StaticHolder65
    {
        internal static bool Invoke(string path) { return Directory.Exists(path); }
    }
    internal static class Probe061
    {
        /// <summary>
        /// Also creates every missing parent and returns the existing directory when it is already
        /// there.
        /// </summary>
        internal static DirectoryInfo Invoke(string path) { return Directory.CreateDirectory(path); }
    }
    internal static class SharedHolder05
    {
        internal static bool Invoke(string path) { return File.Exists(path); }
    }
    internal static class SingletonHolder1242
    {
        /// <summary>
        /// A missing file raises no exception, but a missing directory throws
        /// DirectoryNotFoundException.
        /// </summary>
        internal static void Invoke(string path) { File.Delete(path); }
    }
    internal static class SingletonHolder080
    {
        /// <summary>
        /// Creates the file or overwrites it entirely; the directory must already exist.
        /// </summary>
        internal static void Invoke(string path, byte[] bytes) { File.WriteAllBytes(path, bytes); }
    }
    internal static class Holder96
    {
        /// <summary>
        /// Copies the whole content whatever the current Position is.
        /// </summary>
        internal static byte[] InvokeInstance(MemoryStream stream) { return stream.ToArray(); }
    }
    internal static class ByteArrayConverter
    {
        /// <summary>
        /// Returns null for anything that is not a byte array.
        /// </summary>
        internal static byte[] AsByteArray(object value) { return value as byte[]; }
    }
    internal static class StaticHolder32
    {
        internal static FileSecurity InvokeInstance(FileInfo file) { return file.GetAccessControl(); }
    }
    internal static class SingletonHolder119
    {
        /// <summary>
        /// Changes made to a FileSecurity take effect only here, so the order is: read it, add
        /// rules, then set it back.
        /// </summary>
        internal static void InvokeInstance(FileInfo file, FileSecurity security) { file.SetAccessControl(security); }
    }
    internal static class Probe143
    {
        /// <summary>
        /// A rule with the same identity and access type is merged with the existing one rather
        /// than added twice.
        /// </summary>
        internal static void InvokeInstance(FileSecurity security, FileSystemAccessRule rule) { security.AddAccessRule(rule); }
    }
    internal static class SharedHolder23
    {
        internal static FileSystemAccessRule Invoke(IdentityReference identity, FileSystemRights rights, InheritanceFlags inheritance, PropagationFlags propagation, AccessControlType type)
        {
            return new FileSystemAccessRule(identity, rights, inheritance, propagation, type);
        }
    }
    internal static class SingletonHolder013
    {
        /// <summary>
        /// Domain-relative SID types need the domain argument; types such as WorldSid accept null.
        /// </summary>
        internal static SecurityIdentifier Invoke(WellKnownSidType type, SecurityIdentifier domain) { return new SecurityIdentifier(type, domain); }
    }
    internal static class LicenseStoreDataHandle
    {
        internal static RuntimeTypeHandle HandleOfLicenseStoreData() { return typeof(LicenseStoreData).TypeHandle; }
    }
    internal static class Holder151
    {
        internal static Type Invoke(RuntimeTypeHandle handle) { return Type.GetTypeFromHandle(handle); }
    }
    internal static class Probe055
    {
        internal static XmlSerializer Invoke(Type type) { return new XmlSerializer(type); }
    }
    internal static class SingletonHolder392
    {
        /// <summary>
        /// With default settings, disposing the writer leaves the stream open; the writer must be
        /// flushed or disposed before the stream holds all the XML.
        /// </summary>
        internal static XmlWriter Invoke(Stream stream) { return XmlWriter.Create(stream); }
    }
    internal static class Holder056
    {
        internal static void InvokeInstance(XmlSerializer serializer, XmlWriter writer, object value) { serializer.Serialize(writer, value); }
    }
    internal static class SingletonHolder1033
    {
        /// <summary>
        /// By default DtdProcessing is Prohibit, so a document carrying a DTD throws while it is
        /// read.
        /// </summary>
        internal static XmlReaderSettings Invoke() { return new XmlReaderSettings(); }
    }
    internal static class SingletonHolder67
    {
        internal static XmlReader Invoke(Stream stream, XmlReaderSettings settings) { return XmlReader.Create(stream, settings); }
    }
    internal static class SingletonHolder03
    {
        /// <summary>
        /// Throws InvalidOperationException when the XML is malformed or its root does not match
        /// the serializer's type.
        /// </summary>
        internal static object InvokeInstance(XmlSerializer serializer, XmlReader reader) { return serializer.Deserialize(reader); }
    }
    internal static class LicenseStoreDataCast
    {
        /// <summary>
        /// Throws InvalidCastException for any other type; null passes through.
        /// </summary>
        internal static LicenseStoreData ToLicenseStoreData(object value) { return (LicenseStoreData)value; }
    }
    internal static class StaticHolder07
    {
        internal static LicenseStoreData Invoke() { return new LicenseStoreData(); }
    }
    internal static class ProtectedSingletonHolder090
    {
        internal static void InvokeInstance(LicenseStoreData data, string value) { data.Version = value; }
    }
    internal static class ProtectedSingletonHolder015
    {
        internal static void InvokeInstance(LicenseStoreData data, string value) { data.Hash = value; }
    }
    internal static class ProtectedSingletonHolder080
    {
        internal static void InvokeInstance(LicenseStoreData data, string value) { data.Data = value; }
    }
    internal static class SingletonHolder39
    {
        internal static string InvokeInstance(LicenseStoreData data) { return data.Version; }
    }
    internal static class SingletonHolder812
    {
        internal static string InvokeInstance(LicenseStoreData data) { return data.Hash; }
    }
    internal static class ProtectedHolder56
    {
        internal static string InvokeInstance(LicenseStoreData data) { return data.Data; }
    }
}
