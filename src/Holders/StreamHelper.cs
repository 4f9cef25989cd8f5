/*
 * Moves data between streams, files, byte arrays and text, and searches a byte array for a
 * subsequence. The reading routines share one step: when resetPosition is set and Holder150
 * returns true for the stream, ProtectedSingletonHolder083 is applied with a pooled constant
 * before any bytes are read. SaveStreamToFile builds on CopyStream, and ReadAllText builds on
 * ReadAllBytes. Every read goes through Probe005, whose result is used as the count of bytes read.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Holders
{
    internal class StreamHelper
    {
        public StreamHelper()
        {
        }

        internal static void SaveStreamToFile(Stream stream, string path, int bufferSize = 1048576, bool resetPosition = true)
        {
            // Assigning StreamHolder.Value before the try gives the finally block a defined value
            // to test if opening the file throws.
            Stream fileStream = StreamHolder.Value;
            try
            {
                // File mode, access and sharing all come from pooled constants, so they are not
                // visible at this call site.
                fileStream = SingletonHolder1482.Invoke(path, (FileMode)ConstantPool.ReadInt32(6108), (FileAccess)ConstantPool.ReadInt32(6112), (FileShare)ConstantPool.ReadInt32(6116));
                if (resetPosition)
                {
                    if (Holder150.Call(stream))
                    {
                        ProtectedSingletonHolder083.Call(stream, ConstantPool.ReadInt32(6120));
                    }
                }
                CopyStream(stream, fileStream, bufferSize);
            }
            finally
            {
                if (fileStream != null)
                {
                    // Holder142 is applied to the file stream whether the copy finished or threw,
                    // and any exception still propagates after it runs.
                    Holder142.Call(fileStream);
                }
            }
        }

        internal static byte[] ReadAllBytes(Stream stream, bool resetPosition = true)
        {
            if (resetPosition)
            {
                if (Holder150.Call(stream))
                {
                    ProtectedSingletonHolder083.Call(stream, ConstantPool.ReadInt32(6124));
                }
            }
            // The array is sized once from the result of SingletonHolder54. The checked cast
            // throws OverflowException when that value exceeds int.MaxValue, rather than wrapping
            // to a negative size.
            byte[] buffer = ByteArrayFactory.CreateByteArray(checked((int)SingletonHolder54.Call(stream)));
            int bytesRead = Probe005.Call(stream, buffer, ConstantPool.ReadInt32(6128), (int)ByteArrayLength.CountOfBytes(buffer));
            // A single read may return fewer bytes than asked, as network and buffered streams do,
            // so reading goes on until the buffer is full or the stream ends.
            for (int read = bytesRead; read > 0 && bytesRead < buffer.Length; bytesRead += read)
            {
                // Example: with a 10-byte buffer and a first read of 4, this call asks for 6 bytes
                // at the pooled offset plus 4. bytesRead then becomes 10 and the loop stops. A
                // read returning 0 also ends the loop.
                read = Probe005.Call(stream, buffer, ConstantPool.ReadInt32(6128) + bytesRead, (int)ByteArrayLength.CountOfBytes(buffer) - bytesRead);
            }
            return buffer;
        }

        internal static byte[] ReadBytesChunked(Stream stream, int bufferSize = 1048576, bool resetPosition = true)
        {
            List<byte> result = SharedHolder84.Invoke();
            if (resetPosition)
            {
                if (Holder150.Call(stream))
                {
                    ProtectedSingletonHolder083.Call(stream, ConstantPool.ReadInt32(6132));
                }
            }
            byte[] buffer = ByteArrayFactory.CreateByteArray(bufferSize);
            int read = ConstantPool.ReadInt32(6136);
            // Reading stops once Probe005 returns a count not above a pooled constant, and each
            // pass reuses the same bufferSize array.
            while ((read = Probe005.Call(stream, buffer, ConstantPool.ReadInt32(6140), bufferSize)) > ConstantPool.ReadInt32(6144))
            {
                byte[] chunk;
                // A short read is copied into an array of exactly that length, so only the bytes
                // read are added. A full read passes the working buffer itself to
                // SingletonHolder26.
                if (read < bufferSize)
                {
                    chunk = ByteArrayFactory.CreateByteArray(read);
                    SingletonHolder0342.Invoke(buffer, chunk, read);
                }
                else
                {
                    chunk = buffer;
                }
                SingletonHolder26.Call(result, chunk);
            }
            // Probe021 turns the accumulated list into the returned array.
            return Probe021.Call(result);
        }

        internal static void CopyStream(Stream source, Stream destination, int bufferSize = 4096)
        {
            byte[] buffer = ByteArrayFactory.CreateByteArray(bufferSize);
            int read;
            // Copying ends only when a read returns 0. Each write passes exactly the count just
            // read, so a short final read writes no leftover bytes from earlier passes.
            while ((read = Probe005.Call(source, buffer, ConstantPool.ReadInt32(6152), (int)ByteArrayLength.CountOfBytes(buffer))) != 0)
            {
                Probe033.Call(destination, buffer, ConstantPool.ReadInt32(6148), read);
            }
        }

        internal static string ReadAllText(Stream stream, Encoding encoding = null, bool resetPosition = true)
        {
            byte[] bytes = ReadAllBytes(stream, resetPosition);
            Encoding textEncoding = encoding;
            // A null encoding is replaced by the result of Probe024 before decoding.
            if (encoding == null)
            {
                textEncoding = Probe024.Invoke();
            }
            return SingletonHolder562.Call(textEncoding, bytes);
        }

        internal static MemoryStream CreateMemoryStream(string text, Encoding encoding = null)
        {
            // Any exception while encoding, building or seeking is swallowed and
            // BufferHolder.Buffer is returned instead, so callers see that value rather than an
            // error.
            try
            {
                if (encoding == null)
                {
                    encoding = Probe024.Invoke();
                }
                MemoryStream memoryStream;
                byte[] bytes = SingletonHolder622.Call(encoding, text);
                memoryStream = SingletonHolder0232.Invoke(bytes);
                long position = SingletonHolder29.Call(memoryStream, ConstantPool.ReadInt32(6156), (SeekOrigin)ConstantPool.ReadInt32(6160));
                return memoryStream;
            }
            catch
            {
                return BufferHolder.Buffer;
            }
        }

        internal static MemoryStream CreateMemoryStream(byte[] bytes)
        {
            // This byte-array overload falls back to BufferHolder.Buffer in the same way on any
            // exception.
            try
            {
                MemoryStream memoryStream = SingletonHolder0232.Invoke(bytes);
                long position = SingletonHolder29.Call(memoryStream, ConstantPool.ReadInt32(6164), (SeekOrigin)ConstantPool.ReadInt32(6168));
                return memoryStream;
            }
            catch
            {
                return BufferHolder.Buffer;
            }
        }

        internal static int FindSequence(byte[] source, byte[] pattern)
        {
            int notFound = ConstantPool.ReadInt32(6172);
            // A pattern longer than the source cannot match, so a pooled constant is returned at
            // once without scanning.
            if ((int)ByteArrayLength.CountOfBytes(pattern) > (int)ByteArrayLength.CountOfBytes(source))
            {
                return ConstantPool.ReadInt32(6176);
            }
            int index = ConstantPool.ReadInt32(6180);
            // The last start tried is the source length minus the pattern length. For a 5-byte
            // source and a 2-byte pattern, the scan stops after start 3, which keeps index plus
            // offset inside the source.
            while (index <= (int)ByteArrayLength.CountOfBytes(source) - (int)ByteArrayLength.CountOfBytes(pattern))
            {
                bool matches = ConstantPool.ReadInt32(6184) != 0;
                int offset = ConstantPool.ReadInt32(6188);
                while (offset < (int)ByteArrayLength.CountOfBytes(pattern))
                {
                    // Every pattern byte is compared even after a mismatch, because matches is
                    // only folded with and. The first start where all bytes compare equal is
                    // returned.
                    matches &= source[index + offset] == pattern[offset];
                    offset += ConstantPool.ReadInt32(6192);
                }
                if (matches)
                {
                    return index;
                }
                index += ConstantPool.ReadInt32(6196);
            }
            return notFound;
        }
    }
}
