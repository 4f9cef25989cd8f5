/*
 * Carries the outcome of an activation call: a success flag, a server error type, a localized
 * error type, and an error message kept as a null-terminated UTF-8 buffer in unmanaged memory.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ElbeTor.DalriTor.API
{
    public struct ActivationResult
    {
        ServerErrorTypes serverErrorType;
        public ServerErrorTypes ServerErrorType
        {
            get { return serverErrorType; }
            set { serverErrorType = value; }
        }

        ElbeTor.DalriTor.Localization.ErrorTypes errorType;
        public ElbeTor.DalriTor.Localization.ErrorTypes ErrorType
        {
            get { return errorType; }
            set { errorType = value; }
        }

        bool success;
        public bool Success
        {
            get { return success; }
            set { success = value; }
        }

        /// <summary>
        /// Each Error assignment allocates a fresh unmanaged buffer and stores its pointer here; a
        /// default struct has a zero pointer, so Error reads null.
        /// </summary>
        IntPtr error;
        public string Error
        {
            get
            {
                return PtrToStringUTF8(error);
            }

            set
            {
                error = StringToPtrUTF8(value);
            }
        }

        static IntPtr StringToPtrUTF8(string value)
        {
            int byteCount = Encoding.UTF8.GetByteCount(value);
            // The extra byte stays zero and is the terminator PtrToStringUTF8 scans for; "héllo"
            // takes 6 bytes, so 7 are allocated.
            byte[] bytes = new byte[byteCount + 1];
            Encoding.UTF8.GetBytes(value, 0, value.Length, bytes, 0);
            IntPtr ptr = Marshal.AllocHGlobal(bytes.Length);
            Marshal.Copy(bytes, 0, ptr, bytes.Length);
            return ptr;
        }

        static string PtrToStringUTF8(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero)
            {
                return null;
            }

            int length = 0;
            // Counts bytes up to the first zero to get the length, so a zero byte inside the text
            // ends the string there.
            while (Marshal.ReadByte(ptr, length) != 0)
            {
                length += 1;
            }
            byte[] bytes = new byte[length];
            Marshal.Copy(ptr, bytes, 0, bytes.Length);
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
