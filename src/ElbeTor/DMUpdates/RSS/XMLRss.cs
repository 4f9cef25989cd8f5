/*
 * Wraps an RSS document loaded from a file path or stream and reads channel fields and items from
 * it with XPath. Both constructors load the whole document once, and every property reads that
 * shared XmlDocument. Items builds its XMLItem list on first access and caches it.
 */
using System.Collections.Generic;
using System.Xml;
using System.IO;
namespace ElbeTor.DMUpdates.RSS
{
    public class XMLRss
    {
        private XmlDocument xmlDoc;
        private List<XMLItem> items;
        public XMLRss(string XMLfile)
        {
            xmlDoc = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(XMLfile);
        }
        public XMLRss(Stream XMLstream)
        {
            xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(XMLstream);
        }
        public string Title
        {
            get
            {
                // A channel without this element makes SelectSingleNode return null, so reading
                // InnerText throws; the other channel properties behave the same.
                return xmlDoc.SelectSingleNode("/rss/channel/title").InnerText;
            }
        }
        public string Link
        {
            get
            {
                return xmlDoc.SelectSingleNode("/rss/channel/link").InnerText;
            }
        }
        public string Description
        {
            get
            {
                return xmlDoc.SelectSingleNode("/rss/channel/description").InnerText;
            }
        }
        public string Language
        {
            get
            {
                return xmlDoc.SelectSingleNode("/rss/channel/language").InnerText;
            }
        }
        public List<XMLItem> Items
        {
            get
            {
                // Built only once, so later calls return the same list instance, and changes
                // callers make to it persist.
                if (items == null)
                {
                    items = new List<XMLItem>();
                    XmlNodeList itemNodes = xmlDoc.SelectNodes("/rss/channel/item");
                    foreach (XmlNode node in itemNodes)
                    {
                        items.Add(new XMLItem(node));
                    }
                }
                return items;
            }
        }
    }
}
