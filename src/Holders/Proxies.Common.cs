using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace Holders
{
    /// <summary>
    /// Each of these slots holds null: the value a caller starts from or falls back to.
    /// </summary>
    internal static class StreamHolder
    {
        internal static readonly Stream Value;
    }
    internal static class BufferHolder
    {
        internal static readonly MemoryStream Buffer;
    }
    internal static class KeyBytesHolder
    {
        internal static readonly byte[] KeyBytes;
    }
    internal static class RegistryKeyHolder
    {
        internal static readonly RegistryKey Key;
    }
    internal static class StaticHolder38
    {
        internal static readonly Exception LastError;
    }

    /// <summary>
    /// Each proxy forwards to one logging, conversion, system-information or reflection call; its
    /// forms are the names its callers use.
    /// </summary>
    internal static class Probe070
    {
        internal static void Invoke(string message) { Console.WriteLine(message); }
        internal static void c7a1a9740546d30ca00a756c9557b3f31(string message) { Console.WriteLine(message); }
    }
    internal static class SingletonHolder772
    {
        /// <summary>
        /// A null argument adds nothing instead of throwing; any other object contributes its
        /// ToString result.
        /// </summary>
        internal static string c7a1a9740546d30ca00a756c9557b3f31(object first, object second) { return string.Concat(first, second); }
    }
    internal static class IntUnboxer
    {
        /// <summary>
        /// Unboxing needs the boxed value to be exactly an int (or an enum over int): a boxed long
        /// or short throws InvalidCastException, and null throws NullReferenceException.
        /// </summary>
        internal static int UnboxInt(object value) { return (int)value; }
    }
    internal static class StringLookupHelper
    {
        /// <summary>
        /// Gives the enum's underlying number; throws OverflowException if that number lies outside
        /// the int range.
        /// </summary>
        internal static int c20ece9193c84bf777f4da947e79e8ce5(StatusCode2 version) { return Convert.ToInt32(version); }
    }
    internal static class SingletonHolder1052
    {
        internal static VirtualMachineKind c7a1a9740546d30ca00a756c9557b3f31() { return WindowsInfo.Product; }
    }
    internal static class SingletonHolder172
    {
        internal static string c8a685312a744e0d10a534aae220781ef(VirtualMachineKind kind) { return kind.ToString(); }
    }
    internal static class MulticastDelegateHandleHolder
    {
        internal static RuntimeTypeHandle GetMulticastDelegateHandle() { return typeof(MulticastDelegate).TypeHandle; }
    }
    internal static class ConstructorInfoConverter
    {
        /// <summary>
        /// Throws InvalidCastException when the method is an ordinary MethodInfo rather than a
        /// constructor.
        /// </summary>
        internal static ConstructorInfo ToConstructorInfo(MethodBase method) { return (ConstructorInfo)method; }
    }
}
