/*
 * Marker attribute that makes Texts.LoadLocalization skip newline formatting for a property.
 */
using System;

namespace ElbeTor.DMFeedback.UI.Localization
{
    public class IgnoreAttribute : Attribute
    {
        public bool InnerText { get; set; }
        public bool OuterText { get; set; }
    }
}
