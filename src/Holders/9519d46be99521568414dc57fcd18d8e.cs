/*
 * Seven sealed classes each hold one internal static field named Value, typed as a bitmap, a
 * filter, two predicates, a delegate, an XML node or a WMI result set.
 */
using System;
using System.Management;
using System.Windows.Media.Imaging;
using System.Xml;
using ElbeTor.DMUpdates.RSS;

namespace Holders
{
    internal sealed class BitmapSourceHolder
    {
        /// <summary>
        /// Static, so one value is shared across the app domain; it stays null until some caller
        /// assigns it.
        /// </summary>
        internal static BitmapSource Value;
    }
    internal sealed class ItemFilterHolder
    {
        /// <summary>
        /// Invoking this filter while it is unset throws NullReferenceException.
        /// </summary>
        internal static Func<AttachedFile, bool> Value;
    }
    internal sealed class XmlItemPredicateHolder
    {
        internal static Predicate<XMLItem> Value;
    }
    internal sealed class ObjectPredicateHolder
    {
        internal static Predicate<object> Value;
    }
    internal sealed class DelegateHolder
    {
        internal static Delegate Value;
    }
    internal sealed class XmlNodeHolder
    {
        internal static XmlNode Value;
    }
    internal sealed class ManagementResultHolder
    {
        internal static ManagementObjectCollection Value;
    }
}
