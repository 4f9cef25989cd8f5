using System;

namespace Holders
{
    /// <summary>
    /// The code's hidden strings. This build holds none of their values: every read stops with
    /// NotSupportedException naming its index.
    /// </summary>
    internal static class StringPool
    {
        internal static string ReadString(int index)
        {
            throw new NotSupportedException("StringPool value " + index + " is hidden and not in this build.");
        }
    }

    /// <summary>
    /// The code's hidden constants; like StringPool, it holds no values.
    /// </summary>
    internal static class ConstantPool
    {
        internal static int ReadInt32(int index)
        {
            throw new NotSupportedException("ConstantPool value " + index + " is hidden and not in this build.");
        }

        internal static double ReadDouble(int index)
        {
            throw new NotSupportedException("ConstantPool value " + index + " is hidden and not in this build.");
        }
    }
}
