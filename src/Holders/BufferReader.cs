/*
 * Decodes tagged, length-prefixed values from a byte array by consuming them from the front of an
 * internal list, so the list shrinks as reading proceeds. The tagged readers share one pattern:
 * they read a tag byte, compare it with a pooled constant, decode a length with ReadLength, check
 * it against the bytes still left, and then return either the length or the content bytes. The
 * IsNextTag methods peek at a list element without consuming it, so callers can test which reader
 * to call next. Bounds and tag failures raise IndexOutOfRangeException, and list failures are
 * rethrown as ArgumentOutOfRangeException with a pooled message and the original as inner
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Holders
{
    internal class BufferReader
    {
        /// <summary>
        /// Holds the bytes not yet read; every read removes what it returns from the front, and
        /// nothing is added after construction.
        /// </summary>
        private List<byte> buffer;
        /// <summary>
        /// Count at construction, kept so GetPosition can work out how much has been consumed.
        /// </summary>
        private Int32 initialLength;

        /// <summary>
        /// Copies the caller's bytes into the list, so later reads leave the caller's array
        /// unchanged; the capacity is taken from ByteArrayLength.CountOfBytes and cast to Int32.
        /// </summary>
        internal BufferReader(Byte[] data)
        {
            this.buffer = new List<Byte>((Int32)ByteArrayLength.CountOfBytes(data));
            this.buffer.AddRange(data);
            this.initialLength = this.buffer.Count;
        }

        /// <summary>
        /// Since the list only shrinks, the initial count minus the current count equals the number
        /// of bytes consumed so far.
        /// </summary>
        internal Int32 GetPosition()
        {
            return this.initialLength - this.buffer.Count;
        }

        internal Int32 GetRemaining()
        {
            return this.buffer.Count;
        }

        /// <summary>
        /// Decodes a length in two forms chosen by the first byte: if masking it with a pooled
        /// constant leaves it unchanged, that byte itself is the length; otherwise a second pooled
        /// mask gives a byte count, and that many following bytes are folded into the result.
        /// </summary>
        private Int32 ReadLength()
        {
            Int32 length = ConstantPool.ReadInt32(2996);
            try
            {
                Byte first = this.ReadByte();
                if (first == (first & ConstantPool.ReadInt32(3000)))
                    return first;

                Int32 count = first & ConstantPool.ReadInt32(3004);
                // Counts above a pooled limit are rejected before any further bytes are read,
                // which keeps the shifted result within the limit this check enforces.
                if (count > ConstantPool.ReadInt32(3008))
                {
                    StringBuilder message = new StringBuilder(StringPool.ReadString(10439));
                    message.AppendFormat(StringPool.ReadString(10490), count.ToString(CultureInfo.InvariantCulture));
                    throw new IndexOutOfRangeException(message.ToString());
                }

                // The test uses the value before the decrement, so the loop ends as soon as the
                // count reaches zero; each pass shifts the result left and ORs the next byte into
                // the low bits, most significant byte first.
                while (true)
                {
                    Int32 current = count;
                    count = current - ConstantPool.ReadInt32(3016);
                    if (current == 0)
                        break;

                    length = length << ConstantPool.ReadInt32(3012);
                    length |= this.ReadByte();
                }
            }
            catch (ArgumentOutOfRangeException ex)
            {
                throw new ArgumentOutOfRangeException(StringPool.ReadString(10535), ex);
            }
            return length;
        }

        /// <summary>
        /// Discards the first byte without checking it, unlike the tagged readers, then reads a
        /// length and returns that many content bytes.
        /// </summary>
        internal Byte[] ReadByteArray()
        {
            try
            {
                this.ReadByte();
                Int32 length = this.ReadLength();
                // Checked here so that a too-long length gives a message that reports both the
                // requested and the remaining counts, rather than relying on ReadBytes alone.
                if (length > this.GetRemaining())
                {
                    StringBuilder message = new StringBuilder(StringPool.ReadString(10570));
                    message.AppendFormat(StringPool.ReadString(10189), length.ToString(CultureInfo.InvariantCulture), this.GetRemaining().ToString(CultureInfo.InvariantCulture));
                    throw new IndexOutOfRangeException(message.ToString());
                }
                return this.ReadBytes(length);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                throw new ArgumentOutOfRangeException(StringPool.ReadString(10535), ex);
            }
        }

        /// <summary>
        /// Tests for an empty buffer first so the caller gets the descriptive
        /// IndexOutOfRangeException instead of a list error; the byte returned is taken from the
        /// array that ReadBytes produces, using pooled count and index values.
        /// </summary>
        internal Byte ReadByte()
        {
            if (this.GetRemaining() == 0)
            {
                StringBuilder message = new StringBuilder(StringPool.ReadString(10570));
                Int32 requested = ConstantPool.ReadInt32(3020);
                message.AppendFormat(StringPool.ReadString(10189), requested.ToString(CultureInfo.InvariantCulture), this.GetRemaining().ToString(CultureInfo.InvariantCulture));
                throw new IndexOutOfRangeException(message.ToString());
            }

            Byte value = this.ReadBytes(ConstantPool.ReadInt32(3024))[ConstantPool.ReadInt32(3028)];
            return value;
        }

        /// <summary>
        /// Copies the requested bytes into a new array and then removes the same range from the
        /// list; both steps use pooled offsets, and the removal is what advances the position.
        /// </summary>
        internal Byte[] ReadBytes(Int32 count)
        {
            // A request larger than what remains is rejected before anything is copied or removed,
            // so the buffer is left unchanged.
            if (count > this.GetRemaining())
            {
                StringBuilder message = new StringBuilder(StringPool.ReadString(10570));
                message.AppendFormat(StringPool.ReadString(10189), count.ToString(CultureInfo.InvariantCulture), this.GetRemaining().ToString(CultureInfo.InvariantCulture));
                throw new IndexOutOfRangeException(message.ToString());
            }

            Byte[] result = ByteArrayFactory.CreateByteArray(count);
            try
            {
                this.buffer.CopyTo(ConstantPool.ReadInt32(3032), result, ConstantPool.ReadInt32(3036), count);
                this.buffer.RemoveRange(ConstantPool.ReadInt32(3040), count);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                throw new ArgumentOutOfRangeException(StringPool.ReadString(10535), ex);
            }

            return result;
        }

        /// <summary>
        /// Peeks without consuming; on an empty buffer the List indexer throws
        /// ArgumentOutOfRangeException, which this method does not catch or rewrap.
        /// </summary>
        internal bool IsNextTagA()
        {
            return ConstantPool.ReadInt32(3044) == this.buffer[ConstantPool.ReadInt32(3048)];
        }

        /// <summary>
        /// Checks that the tag matches a pooled value and that the byte after it is zero. The value
        /// returned is a pooled constant and is not read from the data.
        /// </summary>
        internal Int32 ReadSmallInt()
        {
            try
            {
                Byte tag = this.ReadByte();
                if (ConstantPool.ReadInt32(3052) != tag)
                {
                    StringBuilder message = new StringBuilder(StringPool.ReadString(10603));
                    message.AppendFormat(StringPool.ReadString(10634), tag.ToString(CultureInfo.InvariantCulture));
                    throw new IndexOutOfRangeException(message.ToString());
                }

                tag = this.ReadByte();
                if (0 != tag)
                {
                    StringBuilder message = new StringBuilder(StringPool.ReadString(10685));
                    message.AppendFormat(StringPool.ReadString(10734), tag.ToString(CultureInfo.InvariantCulture));
                    throw new IndexOutOfRangeException(message.ToString());
                }

                return ConstantPool.ReadInt32(3056);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                throw new ArgumentOutOfRangeException(StringPool.ReadString(10535), ex);
            }
        }

        internal Boolean IsNextTagB()
        {
            return ConstantPool.ReadInt32(3060) == this.buffer[ConstantPool.ReadInt32(3064)];
        }

        /// <summary>
        /// Returns the decoded length but leaves the content bytes in the buffer, so the caller
        /// reads them next; the check only makes sure they are all present.
        /// </summary>
        internal Int32 ReadTaggedInt()
        {
            try
            {
                Byte tag = this.ReadByte();
                if (ConstantPool.ReadInt32(3068) != tag)
                {
                    StringBuilder message = new StringBuilder(StringPool.ReadString(10753));
                    message.AppendFormat(StringPool.ReadString(10634), tag.ToString(CultureInfo.InvariantCulture));
                    throw new IndexOutOfRangeException(message.ToString());
                }

                Int32 length = this.ReadLength();
                if (length > this.GetRemaining())
                {
                    StringBuilder message = new StringBuilder(StringPool.ReadString(10138));
                    message.AppendFormat(StringPool.ReadString(10189), length.ToString(CultureInfo.InvariantCulture), this.GetRemaining().ToString(CultureInfo.InvariantCulture));
                    throw new IndexOutOfRangeException(message.ToString());
                }

                return length;
            }
            catch (ArgumentOutOfRangeException ex)
            {
                throw new ArgumentOutOfRangeException(StringPool.ReadString(10535), ex);
            }
        }

        internal Boolean IsNextTagC()
        {
            return ConstantPool.ReadInt32(3072) == this.buffer[ConstantPool.ReadInt32(3076)];
        }

        /// <summary>
        /// Same steps as ReadTaggedInt, with its own tag constant and error messages; the content
        /// bytes are likewise left for the caller to read.
        /// </summary>
        internal Int32 ReadTaggedIndex()
        {
            try
            {
                Byte tag = this.ReadByte();
                if (ConstantPool.ReadInt32(3080) != tag)
                {
                    StringBuilder message = new StringBuilder(StringPool.ReadString(10792));
                    message.AppendFormat(StringPool.ReadString(10634), tag.ToString(CultureInfo.InvariantCulture));
                    throw new IndexOutOfRangeException(message.ToString());
                }

                Int32 length = this.ReadLength();
                if (length > this.GetRemaining())
                {
                    StringBuilder message = new StringBuilder(StringPool.ReadString(10839));
                    message.AppendFormat(StringPool.ReadString(10189), length.ToString(CultureInfo.InvariantCulture), this.GetRemaining().ToString(CultureInfo.InvariantCulture));
                    throw new IndexOutOfRangeException(message.ToString());
                }

                return length;
            }
            catch (ArgumentOutOfRangeException ex)
            {
                throw new ArgumentOutOfRangeException(StringPool.ReadString(10535), ex);
            }
        }

        internal Boolean IsNextTagD()
        {
            return ConstantPool.ReadInt32(3084) == this.buffer[ConstantPool.ReadInt32(3088)];
        }

        /// <summary>
        /// Unlike the other readers, there is no check that the length fits the remaining bytes.
        /// </summary>
        internal Int32 ReadPaddedInt()
        {
            try
            {
                Byte tag = this.ReadByte();
                if (ConstantPool.ReadInt32(3092) != tag)
                {
                    StringBuilder message = new StringBuilder(StringPool.ReadString(10898));
                    message.AppendFormat(StringPool.ReadString(10634), tag.ToString(CultureInfo.InvariantCulture));
                    throw new IndexOutOfRangeException(message.ToString());
                }

                Int32 length = this.ReadLength();
                // The byte after the length is read through the list indexer rather than ReadByte,
                // so an empty buffer here gives an ArgumentOutOfRangeException that is rewrapped
                // below.
                tag = this.buffer[ConstantPool.ReadInt32(3096)];
                // This byte is removed before it is tested, so even when the exception below is
                // thrown it has already been consumed.
                this.buffer.RemoveAt(ConstantPool.ReadInt32(3100));
                // The returned length is adjusted by a pooled amount to account for the extra byte
                // just consumed.
                length -= ConstantPool.ReadInt32(3104);
                if (0 != tag)
                {
                    throw new IndexOutOfRangeException(StringPool.ReadString(10941));
                }

                return length;
            }
            catch (ArgumentOutOfRangeException ex)
            {
                throw new ArgumentOutOfRangeException(StringPool.ReadString(10535), ex);
            }
        }

        internal Boolean IsNextTagE()
        {
            return ConstantPool.ReadInt32(3108) == this.buffer[ConstantPool.ReadInt32(3112)];
        }

        /// <summary>
        /// Reads a tag, decodes a length, checks it against what remains, and returns that many
        /// bytes through ReadBytes, which also removes them from the buffer.
        /// </summary>
        internal Byte[] ReadLengthPrefixedBlob()
        {
            try
            {
                Byte tag = this.ReadByte();
                if (ConstantPool.ReadInt32(3116) != tag)
                {
                    StringBuilder message = new StringBuilder(StringPool.ReadString(11018));
                    message.AppendFormat(StringPool.ReadString(10634), tag.ToString(CultureInfo.InvariantCulture));
                    throw new IndexOutOfRangeException(message.ToString());
                }

                Int32 length = this.ReadLength();
                if (length > this.GetRemaining())
                {
                    StringBuilder message = new StringBuilder(StringPool.ReadString(11055));
                    message.AppendFormat(StringPool.ReadString(10189), length.ToString(CultureInfo.InvariantCulture), this.GetRemaining().ToString(CultureInfo.InvariantCulture));
                    throw new IndexOutOfRangeException(message.ToString());
                }

                return this.ReadBytes(length);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                throw new ArgumentOutOfRangeException(StringPool.ReadString(10535), ex);
            }
        }

        /// <summary>
        /// Produces the same kind of result as ReadLengthPrefixedBlob, but copies the bytes one at
        /// a time with its own tag and error messages.
        /// </summary>
        internal Byte[] ReadFixedBytes()
        {
            try
            {
                Byte tag = this.ReadByte();
                if (ConstantPool.ReadInt32(3120) != tag)
                {
                    StringBuilder message = new StringBuilder(StringPool.ReadString(11104));
                    message.AppendFormat(StringPool.ReadString(10634), tag.ToString(CultureInfo.InvariantCulture));
                    throw new IndexOutOfRangeException(message.ToString());
                }

                Int32 length = this.ReadLength();
                if (length > this.GetRemaining())
                {
                    StringBuilder message = new StringBuilder(StringPool.ReadString(11161));
                    message.AppendFormat(StringPool.ReadString(10189), length.ToString(CultureInfo.InvariantCulture), this.GetRemaining().ToString(CultureInfo.InvariantCulture));
                    throw new IndexOutOfRangeException(message.ToString());
                }

                Byte[] result = ByteArrayFactory.CreateByteArray(length);
                // Each pass takes the list element at a pooled index and removes it, so the front
                // of the buffer moves forward as the array fills; start and step are pooled
                // values.
                for (Int32 index = ConstantPool.ReadInt32(3124); index < length; index += ConstantPool.ReadInt32(3136))
                {
                    result[index] = this.buffer[ConstantPool.ReadInt32(3128)];
                    this.buffer.RemoveAt(ConstantPool.ReadInt32(3132));
                }

                return result;
            }
            catch (ArgumentOutOfRangeException ex)
            {
                throw new ArgumentOutOfRangeException(StringPool.ReadString(10535), ex);
            }
        }
    }
}
