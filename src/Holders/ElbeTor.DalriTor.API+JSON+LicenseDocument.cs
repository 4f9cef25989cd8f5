namespace Holders
{
    /// <summary>
    /// The licence the activation server returns and LicenseManager stores as JSON. The fields
    /// GetLicenseField hands out keep the values the server sent, so they are typed object; the
    /// server's own field names are not in these files, so each is stored under its member name.
    /// </summary>
    class LicenseDocument
    {
        public string ActivationCode;
        public string DeviceId;
        public string ProcessorId;
        /// <summary>
        /// The machine-bound hash that LicenseManager.VerifyHashDefault checks.
        /// </summary>
        public string c74ab57a5d9fea50b2042e7f9343201d5;

        public object ca8f42623779bff52373ecd6d19beb10d;
        public object cde11b4f68c1aafa51cf16ad943f85bc0;
        public object caa7ba5d52af0068287bc7a7a5653fc98;
        public object cf0500819733d5cea359928fa8cb94381;
        public object cd5f905e9a9ad171c1776798e6a8a8159;
        public object cbcb15dd7db728a5aa93afe94c5032a2e;
        public object c10d9a9d863d6e115a87f550745556f62;
        public object cfb0a023694a7091616111481e84837c9;
        public object cf6457ba2f17772f590f635588befa0b0;
    }
}
