/*
 * Forwards INameScope calls from an element to a real name scope and maps an element back to its
 * registered name. Each forwarded call runs GetVisualOrLogicalTreeNameScope afresh from the stored
 * owner, so it follows tree changes. With no scope found, FindName returns null and register and
 * unregister do nothing. FindElementName stands apart: it reads the element's Name, or else
 * searches a NameScope's internal name map by reflection.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

namespace ElbeTor.AllaRo.UI.Common.Helpers
{
    /// <summary>
    /// An INameScope that holds no names itself. Every call goes to the nearest name scope found
    /// from the owner upward, including the owner's own, other than this helper.
    /// </summary>
    public class NameScopeHelper : INameScope
    {
        /// <summary>
        /// The element every search starts from; only the constructor assigns it.
        /// </summary>
        private DependencyObject m_owner;

        public NameScopeHelper(DependencyObject owner)
        {
            this.m_owner = owner;
        }

        object INameScope.FindName(string name)
        {
            INameScope nameScope = GetVisualOrLogicalTreeNameScope();

            if (null == nameScope)
            {
                return null;
            }

            return nameScope.FindName(name);
        }

        void INameScope.RegisterName(string name, object scopedElement)
        {
            INameScope nameScope = GetVisualOrLogicalTreeNameScope();

            if (null != nameScope)
            {
                nameScope.RegisterName(name, scopedElement);
            }
        }

        void INameScope.UnregisterName(string name)
        {
            INameScope nameScope = GetVisualOrLogicalTreeNameScope();

            if (null != nameScope)
            {
                nameScope.UnregisterName(name);
            }
        }


        /// <summary>
        /// Checks FrameworkElement.Name, then FrameworkContentElement.Name, and searches a scope
        /// only when the name is empty. A Button with an empty Name registered as "ok" in a
        /// Window's scope returns "ok" when the Window is passed. The first entry whose value is
        /// the same object wins, and an empty string means no match.
        /// </summary>
        public static string FindElementName(object element, DependencyObject elementFromSameNameScope = null)
        {
            string foundName = string.Empty;

            var frameworkElement = element as FrameworkElement;
            if (frameworkElement != null)
            {
                if (!string.IsNullOrEmpty(frameworkElement.Name))
                {
                    return frameworkElement.Name;
                }
            }

            var frameworkContentElement = element as FrameworkContentElement;
            if (frameworkContentElement != null)
            {
                if (!string.IsNullOrEmpty(frameworkContentElement.Name))
                {
                    return frameworkContentElement.Name;
                }
            }

            // Without elementFromSameNameScope, the element itself is used when it is a
            // DependencyObject. GetNameScope reads only the scope attached to that object, not one
            // on its ancestors.
            if (elementFromSameNameScope != null ||
                (elementFromSameNameScope = element as DependencyObject) != null)
            {
                NameScope nameScopeFromSearchScope = NameScope.GetNameScope(elementFromSameNameScope) as NameScope;
                // Only the concrete NameScope class is searched; any other INameScope
                // implementation gives the empty string.
                if (nameScopeFromSearchScope != null)
                {
                    Type type = typeof(NameScope);
                    // Reads NameScope's non-public _nameMap field by reflection. If the field is
                    // missing or not a HybridDictionary, the empty string is returned.
                    FieldInfo dictionaryFieldInfo = type.GetField("_nameMap", BindingFlags.Instance | BindingFlags.NonPublic);

                    if (dictionaryFieldInfo != null)
                    {
                        HybridDictionary nameDictionary = (dictionaryFieldInfo.GetValue(nameScopeFromSearchScope)) as HybridDictionary;

                        if (nameDictionary != null)
                        {
                            foreach (DictionaryEntry nameEntry in nameDictionary)
                            {
                                if (nameEntry.Value == element)
                                {
                                    foundName = nameEntry.Key.ToString();
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return foundName;
        }

        /// <summary>
        /// Walks up from the owner, preferring the logical parent and using the visual parent only
        /// when there is none; returns null at the root.
        /// </summary>
        private INameScope GetVisualOrLogicalTreeNameScope()
        {
            DependencyObject element = m_owner;
            while (null != element)
            {
                INameScope nameScope = NameScope.GetNameScope(element);
                // This helper set as a scope is passed over, as forwarding to itself never ends.
                if (nameScope != null && nameScope != this)
                {
                    return nameScope;
                }
                var parent = LogicalTreeHelper.GetParent(element);
                element = (null != parent) ? parent : VisualTreeHelper.GetParent(element);
            }

            return null;
        }
    }
}
