using System;
using System.Text;

namespace Holders
{
	/// <summary>
	/// The text escaping of ActivationClient, which HeaderBuilder and LicenseToken also use.
	/// </summary>
	internal partial class ActivationClient
	{
		public static String EncodeText(String text)
		{
			if (text == null)
			{
				return null;
			}

			byte[] bytes = Encoding.UTF8.GetBytes(text);

			return SingletonHolder061.c7a1a9740546d30ca00a756c9557b3f31().GetString(Escape(bytes, 0, bytes.Length, true));
		}

		public static String EncodeBytes(byte[] buffer)
		{
			if (buffer == null)
			{
				return null;
			}

			return SingletonHolder061.c7a1a9740546d30ca00a756c9557b3f31().GetString(Escape(buffer, 0, buffer.Length, true));
		}

		/// <summary>
		/// Callers never get the input array itself back; when nothing needed escaping, a clone is
		/// returned.
		/// </summary>
		private static byte[] Escape(byte[] buffer, int offset, int count, bool alwaysCopy)
		{
			byte[] escaped = EscapeBytes(buffer, offset, count);

			if (alwaysCopy && escaped != null && escaped == buffer)
			{
				return (byte[])escaped.Clone();
			}

			return escaped;
		}

		private static byte[] EscapeBytes(byte[] buffer, int offset, int count)
		{
			int replacedCount = 0;

			int unsafeCount = 0;

			for (int i = 0; i < count; i++)
			{
				// A byte maps to the char of the same value, so UTF-8 bytes of 0x80 and above
				// never pass the letter and digit ranges.
				var character = (char)buffer[offset + i];

				if (character == ConstantPool.ReadInt32(4436))
				{
					replacedCount++;
				}
				else
				if (!IsSafeChar(character))
				{
					unsafeCount++;
				}
			}

			// Nothing to change returns the input array as is.
			if (replacedCount == 0 && unsafeCount == 0)
			{
				return buffer;
			}

			// Only escaped bytes grow; replaced bytes stay one byte. Ten input bytes with two
			// escaped give 10 + 2 * the pool factor.
			byte[] result = new byte[count + unsafeCount * ConstantPool.ReadInt32(4452)];
			int position = 0;
			for (int i = 0; i < count; ++i)
			{
				byte value = buffer[offset + i];
				var character = (char)value;

				if (IsSafeChar(character))
				{
					result[position++] = value;
				}
				else
				if (character == ConstantPool.ReadInt32(4468))
				{
					result[position++] = (byte)ConstantPool.ReadInt32(4476);
				}
				else
				{
					// An escaped byte becomes a marker and two hex digits; for 0x25 the digits are
					// '2' and '5'.
					result[position++] = (byte)ConstantPool.ReadInt32(4484);
					result[position++] = (byte)ToHexDigit((value >> 4) & 0xF);
					result[position++] = (byte)ToHexDigit(value & 0xF);
				}
			}

			return result;
		}

		private static bool IsSafeChar(char character)
		{
			// ASCII letters and digits are always safe; everything else is decided by the pool
			// values below.
			if (
				((character >= '0') && (character <= '9'))
				|| ((character >= 'A') && (character <= 'Z'))
				||  ((character >= 'a') && (character <= 'z'))
			     )
			{
				return true;
			}

			if (character != ConstantPool.ReadInt32(4540))
			{
				// Cases 0 to 6 cover seven consecutive characters starting at the pool base.
				switch (character - ConstantPool.ReadInt32(4544))
				{
					case 0:
					case 1:
					case 2:
					case 5:
					case 6:
						return ConstantPool.ReadInt32(4548) != 0;
					case 3:
					case 4:
						return ConstantPool.ReadInt32(4560) != 0;
					default:
						if (character != ConstantPool.ReadInt32(4552))
						{
							return ConstantPool.ReadInt32(4560) != 0;
						}
						return ConstantPool.ReadInt32(4556) != 0;
				}
			}

			return ConstantPool.ReadInt32(4564) != 0;
		}

		/// <summary>
		/// Expects 0 to 15. Values up to 9 give '0' to '9', and 10 to 15 count up from the pool
		/// base.
		/// </summary>
		private static char ToHexDigit(int value)
		{
			if (value <= 9)
			{
				return (char)(('0' + value));
			}

			return (char)(value - 10 + ConstantPool.ReadInt32(4580));
		}

		/// <summary>
		/// A null buffer with zero count gives null, and with any other count it throws. offset may
		/// equal Length only when count is 0.
		/// </summary>
		private static byte[] EscapeRange(byte[] buffer, int offset, int count)
		{
			if (buffer == null)
			{
				if (count == 0)
				{
					return null;
				}
			}

			if (buffer == null)
			{
				throw new ArgumentNullException("buffer");
			}

			if ((offset < 0) || (offset > buffer.Length))
			{
				throw new ArgumentOutOfRangeException("index");
			}

			if ((count < 0) || (offset + count > buffer.Length))
			{
				throw new ArgumentOutOfRangeException("size");
			}

			return Escape(buffer, offset, count, true);
		}
	}
}
