/*
 * Converts between marshaled structures and byte arrays through a temporary unmanaged buffer,
 * which each method frees in its finally block. Exceptions are swallowed: the conversions return
 * null, and BytesToStruct turns that null into default(T).
 */
using System;
using System.Runtime.InteropServices;

namespace Holders {
    internal class MarshalHelper {
        internal static byte[] StructToBytes(object structure) {
            IntPtr buffer = IntPtr.Zero;
            try {
                int size = Marshal.SizeOf(structure);
                buffer = Marshal.AllocHGlobal(size);
                // The flag tells StructureToPtr whether to release earlier contents at the
                // destination, and it is set when the pooled constant is nonzero.
                Marshal.StructureToPtr(structure, buffer, ConstantPool.ReadInt32(5328) != 0);
                byte[] bytes = new byte[size];
                Marshal.Copy(buffer, bytes, ConstantPool.ReadInt32(5332), size);
                return bytes;
            } catch {
                return null;
            } finally {
                if (buffer != IntPtr.Zero) {
                    Marshal.FreeHGlobal(buffer);
                }
            }
        }

        internal static object BytesToObject(byte[] bytes, Type type, int offset = 0) {
            IntPtr buffer = IntPtr.Zero;
            try {
                int size = Marshal.SizeOf(type);
                // The array must hold size bytes from offset onward. For example, a 10-byte array
                // with offset 4 and an 8-byte struct gives 4+8=12>10, so null is returned.
                if (bytes.Length >= offset + size) {
                    buffer = Marshal.AllocHGlobal(size);
                    Marshal.Copy(bytes, offset, buffer, size);
                    object result = Marshal.PtrToStructure(buffer, type);
                    return result;
                }
                return null;
            } catch {
                return null;
            } finally {
                if (buffer != IntPtr.Zero) {
                    Marshal.FreeHGlobal(buffer);
                }
            }
        }

        internal static T BytesToStruct<T>(byte[] bytes, int offset = 0) where T : struct {
            object result = BytesToObject(bytes, typeof(T), offset);
            // A null from the size check or from an exception becomes default(T), whose fields are
            // all zero.
            if (result == null) {
                return default(T);
            }
            return (T)result;
        }
    }
}
