using System;
using System.Globalization;
using System.Linq;
using System.Xml;
using Holders;


namespace ElbeTor.DMUpdates.RSS
{
		/// <summary>
		/// Provides information about a release
		/// </summary>
		public class XMLItem
		{
			XmlNode itemNode;
			XmlNamespaceManager namespaceManager;

			/// <summary>
			/// Initializes a new instance of the <see cref="XMLItem"/> class.
			/// </summary>
			/// <param name="xmlNode">The XML node.</param>
			public XMLItem(XmlNode xmlNode)
			{
				itemNode = xmlNode;
				// Shares the owner document's name table so prefixed queries resolve; itemNode
				// must belong to a document, since OwnerDocument is null on an XmlDocument itself.
				namespaceManager = new XmlNamespaceManager(itemNode.OwnerDocument.NameTable);
				// Every query below that passes namespaceManager relies on this prefix
				// registration.
				namespaceManager.AddNamespace(StringPool.ReadString(24636), StringPool.ReadString(24651));
			}

			/// <summary>
			/// Gets the title.
			/// </summary>
			/// <value>The title.</value>
			public string Title
			{
				get
				{
					XmlNode xmlNode = itemNode.SelectSingleNode(StringPool.ReadString(24405));
					if (xmlNode != null)
					{
						return xmlNode.InnerText;
					}
					return string.Empty;
				}
			}

			/// <summary>
			/// Gets the publication date.
			/// </summary>
			/// <value>The publication date.</value>
			public string PubDate
			{
				get
				{
					XmlNode xmlNode = itemNode.SelectSingleNode(StringPool.ReadString(24416));
					if (xmlNode != null)
					{
						return xmlNode.InnerText;
					}
					return string.Empty;
				}
			}

			/// <summary>
			/// Gets the description.
			/// </summary>
			/// <value>The description.</value>
			public string Description
			{
				get
				{
					XmlNode xmlNode = itemNode.SelectSingleNode(StringPool.ReadString(24431));
					if (xmlNode != null)
					{
						return xmlNode.InnerText;
					}
					return string.Empty;
				}
			}

			/// <summary>
			/// Gets the minimum system version.
			/// </summary>
			/// <value>The minimum system version.</value>
			public string MinimumSystemVersion
			{
				get
				{
					XmlNode xmlNode = itemNode.SelectSingleNode(StringPool.ReadString(24454), namespaceManager);
					if (xmlNode != null)
					{
						return xmlNode.InnerText;
					}
					return string.Empty;
				}
			}

			/// <summary>
			/// Gets the release notes link.
			/// </summary>
			/// <value>The release notes link.</value>
			public string ReleaseNotesLink
			{
				get
				{
					// Fallback order: an exact match of the language attribute to the UI culture
					// name, then a shortened culture name, then a node with a set attribute count,
					// then the first node found. Returns empty when the query matches nothing.
					XmlNodeList xmlNodeList = itemNode.SelectNodes(StringPool.ReadString(24511), namespaceManager);
					string attributeName = StringPool.ReadString(24560);
					// Uses the UI culture, so the notes follow the display language rather than
					// formatting settings.
					string expectedValue = CultureInfo.CurrentUICulture.Name.ToLower().Replace(StringPool.ReadString(2021), StringPool.ReadString(2024));
					Func<XmlNode, bool> predicate = delegate(XmlNode node)
					{
						if (node != null && node.Attributes != null && node.Attributes[attributeName] != null)
						{
							return node.Attributes[attributeName].Value.ToLower() == expectedValue;
						}
						return ConstantPool.ReadInt32(8728) != 0;
					};
					// Built once so every fallback pass scans the same nodes without rerunning the
					// query.
					XmlNode[] array = xmlNodeList.Cast<XmlNode>().ToArray<XmlNode>();
					XmlNode xmlNode = array.FirstOrDefault(predicate);
					// The shortened name is tried only when the culture name is long enough; the
					// invariant culture's name is empty, so it goes on to the later fallbacks.
					if (xmlNode == null && expectedValue.Length >= ConstantPool.ReadInt32(8476) + ConstantPool.ReadInt32(8480))
					{
						expectedValue = expectedValue.Substring(ConstantPool.ReadInt32(8476), ConstantPool.ReadInt32(8480));
						Func<XmlNode, bool> predicate2 = delegate(XmlNode node)
						{
							if (node != null && node.Attributes != null && node.Attributes[attributeName] != null)
							{
								return node.Attributes[attributeName].Value.ToLower() == expectedValue;
							}
							return ConstantPool.ReadInt32(8732) != 0;
						};
						xmlNode = array.FirstOrDefault(predicate2);
					}
					if (xmlNode == null)
					{
						Func<XmlNode, bool> predicate3 = delegate(XmlNode node)
						{
							if (node != null && node.Attributes != null)
							{
								return node.Attributes.Count == ConstantPool.ReadInt32(8528);
							}
							return ConstantPool.ReadInt32(8532) != 0;
						};
						xmlNode = array.FirstOrDefault(predicate3);
					}
					if (xmlNode == null)
					{
						xmlNode = itemNode.SelectSingleNode(StringPool.ReadString(24511), namespaceManager);
					}
					if (xmlNode != null)
					{
						return xmlNode.InnerText;
					}
					return string.Empty;
				}
			}
			/// <summary>
			/// Gets the enclosure.
			/// </summary>
			/// <value>The enclosure.</value>
			public XMLEnclosure Enclosure
			{
				get
				{
					// Each read builds a new XMLEnclosure and runs the query twice, and
					// RealVersion and IsBeta read this property twice per call.
					XmlNode xmlNode = itemNode.SelectSingleNode(StringPool.ReadString(24577));
					if (xmlNode != null)
					{
						return new XMLEnclosure(itemNode.SelectSingleNode(StringPool.ReadString(24577)));
					}
					return null;
				}
			}
			/// <summary>
			/// Gets the link.
			/// </summary>
			/// <value>The link.</value>
			public string Link
			{
				get
				{
					XmlNode xmlNode = itemNode.SelectSingleNode(StringPool.ReadString(24596));
					if (xmlNode != null)
					{
						return xmlNode.InnerText;
					}
					return string.Empty;
				}
			}
			/// <summary>
			/// Gets the real version.
			/// </summary>
			/// <value>
			/// The real version.
			/// </value>
			public string RealVersion
			{
				get
				{
					string result;
					// An enclosure takes precedence; the namespaced element is read only when the
					// item has none.
					if (Enclosure != null)
					{
						result = Enclosure.EnclosureRealVersion;
						return result;
					}
					XmlNode xmlNode = itemNode.SelectSingleNode(StringPool.ReadString(24605), namespaceManager);
					string text = (xmlNode == null) ? string.Empty : xmlNode.InnerText;
					int num = ConstantPool.ReadInt32(8484);
					for (int i = ConstantPool.ReadInt32(8488); i < text.Length; i += ConstantPool.ReadInt32(8492))
					{
						char c = text[i];
						if (char.IsDigit(c))
						{
							num = i;
							break;
						}
					}
					if (num != ConstantPool.ReadInt32(8496))
					{
						result = text.Substring(ConstantPool.ReadInt32(8500), num);
						return result;
					}
					result = text;
					return result;
				}
			}
			/// <summary>
			/// Gets a value indicating whether this instance is beta.
			/// </summary>
			/// <value><c>true</c> if this instance is beta; otherwise, <c>false</c>.</value>
			public bool IsBeta
			{
				get
				{
					bool result;
					if (Enclosure != null)
					{
						result = Enclosure.EnclosureIsBeta;
						return result;
					}
					// Same precedence as RealVersion: the enclosure decides whenever one exists.
					XmlNode xmlNode = itemNode.SelectSingleNode(StringPool.ReadString(24605), namespaceManager);
					if (xmlNode == null)
					{
						result = (ConstantPool.ReadInt32(8504) != 0);
						return result;
					}
					string text = xmlNode.InnerText;
					for (int i = ConstantPool.ReadInt32(8508); i < text.Length; i += ConstantPool.ReadInt32(8516))
					{
						char c = text[i];
						if (char.IsDigit(c))
						{
							result = (ConstantPool.ReadInt32(8512) != 0);
							return result;
						}
					}
					result = (ConstantPool.ReadInt32(8520) != 0);
					return result;
				}
			}

			/// <summary>
			/// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
			/// </summary>
			/// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
			/// <returns>
			///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
			/// </returns>
			public override bool Equals (object obj)
			{
				if (obj != null) {
					if ((obj as XMLItem) != null) {
						// Equality rests on RealVersion alone, so items with different titles or
						// links but the same version compare equal; subclasses also pass the as
						// check.
						return (obj as XMLItem).RealVersion == RealVersion;
					}
				}
				return ConstantPool.ReadInt32 (8524) != 0;
			}
		}
	}
