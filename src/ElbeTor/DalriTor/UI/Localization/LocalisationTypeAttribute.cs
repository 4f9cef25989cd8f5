/*
 * Attribute carrying two boolean flags, Hours and Days, both false unless set.
 */
using System;

namespace ElbeTor.DalriTor.UI.Localization
{
    public class LocalisationTypeAttribute : Attribute
    {
        public bool Hours { get; set; }

        public bool Days { get; set; }
    }
}
