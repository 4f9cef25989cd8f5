/*
 * Holds the three strings of one stored license record, which LicenseManager writes and reads as
 * XML.
 */
using System;

namespace ElbeTor.DalriTor.Store
{
    public class LicenseStoreData
    {
        public LicenseStoreData() { }

        public string Version { get; set; }
        public string Hash { get; set; }
        public string Data { get; set; }
    }
}
