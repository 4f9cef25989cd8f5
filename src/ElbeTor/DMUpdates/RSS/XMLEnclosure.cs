using System;
using System.Xml;
using Holders;

namespace ElbeTor.DMUpdates.RSS
{
	/// <summary>
	/// Provides information about a release
	/// </summary>
	public class XMLEnclosure
	{
		XmlNode enclosureNode;

		/// <summary>
		/// Initializes a new instance of the <see cref="XMLEnclosure"/> class.
		/// </summary>
		/// <param name="xmlNode">The XML node.</param>
		public XMLEnclosure (XmlNode xmlNode)
		{
			enclosureNode = xmlNode;
		}

		/// <summary>
		/// Returns the text between attributeKey and the next terminator string, searching the raw
		/// OuterXml rather than the parsed attributes. Positions are found in OuterXml but cut from
		/// source, so source must be that same text, as every caller here passes.
		/// </summary>
		private string GetAttributeValue(string attributeKey, string source)
		{
			int num = enclosureNode.OuterXml.IndexOf(attributeKey);
			if (num < ConstantPool.ReadInt32(8416))
			{
				return string.Empty;
			}
			num += attributeKey.Length;
			// If no terminator follows the key, num2 is -1 and Substring throws
			// ArgumentOutOfRangeException.
			int num2 = enclosureNode.OuterXml.IndexOf(StringPool.ReadString(24256), num);
			return source.Substring(num, num2 - num);
		}

		/// <summary>
		/// Gets the enclosure real version.
		/// </summary>
		/// <value>The enclosure version.</value>
		public string EnclosureRealVersion
		{
			get
			{
				// Records where the first digit sits in the attribute value; the scan stops at the
				// first match.
				string text = GetAttributeValue(StringPool.ReadString(24259), enclosureNode.OuterXml);
				int num = ConstantPool.ReadInt32(8420);
				for (int i = ConstantPool.ReadInt32(8424); i < text.Length; i += ConstantPool.ReadInt32(8428))
				{
					char c = text[i];
					if (char.IsDigit(c))
					{
						num = i;
						break;
					}
				}
				if (num != ConstantPool.ReadInt32(8432))
				{
					return text.Substring(ConstantPool.ReadInt32(8436), num);
				}
				return text;
			}
		}

		/// <summary>
		/// Gets the DSA signature.
		/// </summary>
		/// <value>The DSA signature.</value>
		public string DsaSignature
		{
			get
			{
				return GetAttributeValue(StringPool.ReadString(24294), enclosureNode.OuterXml);
			}
		}

		/// <summary>
		/// Gets the URL.
		/// </summary>
		/// <value>The URL.</value>
		public string URL
		{
			get
			{
				return GetAttributeValue(StringPool.ReadString(24339), enclosureNode.OuterXml);
			}
		}

		/// <summary>
		/// Gets the name of the file.
		/// </summary>
		/// <value>
		/// The name of the file.
		/// </value>
		public string FileName
		{
			get
			{
				// Without a separator in the URL, each read returns a fresh random name taken from
				// a new GUID, so a caller that needs the same name twice must keep the first
				// result.
				int num = URL.LastIndexOf(StringPool.ReadString(627));
				if (num > ConstantPool.ReadInt32(8440))
				{
					return URL.Substring(num + ConstantPool.ReadInt32(8444), URL.Length - num - ConstantPool.ReadInt32(8448));
				}
				return Guid.NewGuid().ToString().Substring(ConstantPool.ReadInt32(8452), ConstantPool.ReadInt32(8456));
			}
		}

		/// <summary>
		/// Gets the length.
		/// </summary>
		/// <value>The length.</value>
		public string Length
		{
			get
			{
				return GetAttributeValue(StringPool.ReadString(24350), enclosureNode.OuterXml);
			}
		}

		/// <summary>
		/// Gets the tag.
		/// </summary>
		/// <value>The tag.</value>
		public string Tag
		{
			get
			{
				return GetAttributeValue(StringPool.ReadString(24367), enclosureNode.OuterXml);
			}
		}

		/// <summary>
		/// Gets a value indicating whether [release is beta].
		/// </summary>
		/// <value><c>true</c> if [release is beta]; otherwise, <c>false</c>.</value>
		public bool EnclosureIsBeta
		{
			get
			{
				// Reads the same attribute as EnclosureRealVersion; the result depends only on
				// whether a scanned position holds a digit.
				string text = GetAttributeValue(StringPool.ReadString(24259), enclosureNode.OuterXml);
				for (int i = ConstantPool.ReadInt32(8460); i < text.Length; i += ConstantPool.ReadInt32(8468))
				{
					char c = text[i];
					if (char.IsDigit(c))
					{
						return ConstantPool.ReadInt32(8464) != 0;
					}
				}
				return ConstantPool.ReadInt32(8472) != 0;
			}
		}

		/// <summary>
		/// Gets the key.
		/// </summary>
		/// <value>The key.</value>
		public string Key
		{
			get
			{
				return GetAttributeValue(StringPool.ReadString(24394), enclosureNode.OuterXml);
			}
		}
	}
}
