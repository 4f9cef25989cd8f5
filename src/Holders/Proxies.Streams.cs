using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Holders
{
    /// <summary>
    /// Each proxy forwards to one stream, file, byte-array or text-encoding call; its forms are the
    /// names its callers use.
    /// </summary>
    internal static class ByteArrayFactory
    {
        /// <summary>
        /// A negative length throws OverflowException; a length of 0 gives an empty array.
        /// </summary>
        internal static byte[] CreateByteArray(int length) { return new byte[length]; }
    }
    internal static class ByteArrayLength
    {
        /// <summary>
        /// LongLength is a 64-bit count, so arrays over int.MaxValue bytes still report their full
        /// size.
        /// </summary>
        internal static long CountOfBytes(byte[] bytes) { return bytes.LongLength; }
    }
    internal static class SharedHolder84
    {
        internal static List<byte> Invoke() { return new List<byte>(); }
    }
    internal static class Probe093
    {
        /// <summary>
        /// The list holds its own copy of the bytes, so later changes to the array do not show in
        /// it.
        /// </summary>
        internal static List<byte> c7a1a9740546d30ca00a756c9557b3f31(byte[] bytes) { return new List<byte>(bytes); }
    }
    internal static class SingletonHolder26
    {
        /// <summary>
        /// Both forms append in order and grow the list as needed; a null array throws
        /// ArgumentNullException.
        /// </summary>
        internal static void Call(List<byte> list, byte[] bytes) { list.AddRange(bytes); }
        internal static void c8a685312a744e0d10a534aae220781ef(List<byte> list, byte[] bytes) { list.AddRange(bytes); }
    }
    internal static class Probe021
    {
        internal static byte[] Call(List<byte> list) { return list.ToArray(); }
        internal static byte[] c8a685312a744e0d10a534aae220781ef(List<byte> list) { return list.ToArray(); }
    }
    internal static class SingletonHolder0342
    {
        /// <summary>
        /// Copies from index 0 of both arrays; a length longer than either array throws
        /// ArgumentException.
        /// </summary>
        internal static void Invoke(Array source, Array destination, int length) { Array.Copy(source, destination, length); }
        internal static void c7a1a9740546d30ca00a756c9557b3f31(Array source, Array destination, int length) { Array.Copy(source, destination, length); }
    }
    internal static class SharedHolder69
    {
        /// <summary>
        /// Both ranges must lie inside their arrays. Array.Copy handles overlapping ranges in the
        /// same array as if through a temporary copy.
        /// </summary>
        internal static void c7a1a9740546d30ca00a756c9557b3f31(Array source, int sourceIndex, Array destination, int destinationIndex, int length)
        {
            Array.Copy(source, sourceIndex, destination, destinationIndex, length);
        }
    }
    internal static class Probe024
    {
        /// <summary>
        /// GetBytes on this encoding writes no byte order mark; only GetPreamble returns one.
        /// </summary>
        internal static Encoding Call() { return Encoding.UTF8; }
        internal static Encoding Invoke() { return Encoding.UTF8; }
        internal static Encoding c7a1a9740546d30ca00a756c9557b3f31() { return Encoding.UTF8; }
    }
    internal static class SingletonHolder061
    {
        /// <summary>
        /// ASCII encodes each character above 127 as '?', so text that is not ASCII does not
        /// survive a round trip.
        /// </summary>
        internal static Encoding c7a1a9740546d30ca00a756c9557b3f31() { return Encoding.ASCII; }
    }
    internal static class SingletonHolder562
    {
        internal static string Call(Encoding encoding, byte[] bytes) { return encoding.GetString(bytes); }
        internal static string Invoke(Encoding encoding, byte[] bytes) { return encoding.GetString(bytes); }
        internal static string InvokeInstance(Encoding encoding, byte[] bytes) { return encoding.GetString(bytes); }
    }
    internal static class SingletonHolder622
    {
        internal static byte[] Call(Encoding encoding, string text) { return encoding.GetBytes(text); }
        internal static byte[] Invoke(Encoding encoding, string text) { return encoding.GetBytes(text); }
        internal static byte[] InvokeInstance(Encoding encoding, string text) { return encoding.GetBytes(text); }
        internal static byte[] c8a685312a744e0d10a534aae220781ef(Encoding encoding, string text) { return encoding.GetBytes(text); }
    }
    internal static class SingletonHolder0032
    {
        internal static MemoryStream Invoke() { return new MemoryStream(); }
        internal static MemoryStream c7a1a9740546d30ca00a756c9557b3f31() { return new MemoryStream(); }
    }
    internal static class SingletonHolder0232
    {
        /// <summary>
        /// The stream writes into the given array and cannot grow: writing past its end throws
        /// NotSupportedException.
        /// </summary>
        internal static MemoryStream Invoke(byte[] bytes) { return new MemoryStream(bytes); }
        internal static MemoryStream c7a1a9740546d30ca00a756c9557b3f31(byte[] bytes) { return new MemoryStream(bytes); }
    }
    internal static class Holder150
    {
        /// <summary>
        /// When this is false, Position, Seek and Length throw NotSupportedException.
        /// </summary>
        internal static bool Call(Stream stream) { return stream.CanSeek; }
    }
    internal static class ProtectedSingletonHolder083
    {
        /// <summary>
        /// Takes an int, so positions past 2 GB cannot be set through this proxy.
        /// </summary>
        internal static void Call(Stream stream, int position) { stream.Position = position; }
    }
    internal static class SingletonHolder29
    {
        internal static long Call(Stream stream, int offset, SeekOrigin origin) { return stream.Seek(offset, origin); }
    }
    internal static class SingletonHolder54
    {
        internal static long Call(Stream stream) { return stream.Length; }
        internal static long InvokeInstance(Stream stream) { return stream.Length; }
    }
    internal static class Probe005
    {
        /// <summary>
        /// May return fewer bytes than count; 0 means the end of the stream.
        /// </summary>
        internal static int Call(Stream stream, byte[] buffer, int offset, int count) { return stream.Read(buffer, offset, count); }
        internal static int InvokeInstance(Stream stream, byte[] buffer, int offset, int count) { return stream.Read(buffer, offset, count); }
    }
    internal static class Probe033
    {
        internal static void Call(Stream stream, byte[] buffer, int offset, int count) { stream.Write(buffer, offset, count); }
        internal static void c8a685312a744e0d10a534aae220781ef(Stream stream, byte[] buffer, int offset, int count) { stream.Write(buffer, offset, count); }
    }
    internal static class Holder142
    {
        internal static void Call(Stream stream) { stream.Close(); }
        internal static void InvokeInstance(Stream stream) { stream.Close(); }
    }
    internal static class SingletonHolder1482
    {
        /// <summary>
        /// The three-argument form below uses FileShare.Read; this one lets the caller choose.
        /// </summary>
        internal static FileStream Invoke(string path, FileMode mode, FileAccess access, FileShare share) { return new FileStream(path, mode, access, share); }
    }
    internal static class SingletonHolder001
    {
        internal static FileStream c7a1a9740546d30ca00a756c9557b3f31(string path, FileMode mode, FileAccess access) { return new FileStream(path, mode, access); }
    }
    internal static class Probe020
    {
        internal static FileInfo Invoke(string path) { return new FileInfo(path); }
        internal static FileInfo c7a1a9740546d30ca00a756c9557b3f31(string path) { return new FileInfo(path); }
    }
    internal static class Probe104
    {
        /// <summary>
        /// Throws FileNotFoundException when the file does not exist.
        /// </summary>
        internal static long c8a685312a744e0d10a534aae220781ef(FileInfo file) { return file.Length; }
    }
    internal static class SingletonHolder1532
    {
        internal static BinaryReader c7a1a9740546d30ca00a756c9557b3f31(Stream stream) { return new BinaryReader(stream); }
    }
    internal static class SingletonHolder50
    {
        /// <summary>
        /// Returns fewer than count bytes at the end of the stream, and an empty array once nothing
        /// is left.
        /// </summary>
        internal static byte[] c8a685312a744e0d10a534aae220781ef(BinaryReader reader, int count) { return reader.ReadBytes(count); }
    }
    internal static class Holder67
    {
        /// <summary>
        /// Closing the reader also closes the stream it reads.
        /// </summary>
        internal static void c8a685312a744e0d10a534aae220781ef(BinaryReader reader) { reader.Close(); }
    }
}
