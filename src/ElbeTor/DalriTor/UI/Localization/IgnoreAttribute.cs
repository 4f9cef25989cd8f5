/*
 * Attribute carrying two boolean flags, InnerText and OuterText, both false unless set.
 */
using System;

namespace ElbeTor.DalriTor.UI.Localization
{
    public class IgnoreAttribute : Attribute
    {
        public bool InnerText { get; set; }

        public bool OuterText { get; set; }
    }
}
