/*
 * Marker attribute; LoadLocalization skips newline substitution for properties carrying it.
 */
using System;

namespace Holders
{
    internal class MarkupTextAttribute : Attribute
    {
        public MarkupTextAttribute()
        {
        }

        public bool InnerText { get; set; }

        public bool OuterText { get; set; }
    }
}
