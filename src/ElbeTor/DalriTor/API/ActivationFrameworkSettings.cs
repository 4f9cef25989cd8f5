/*
 * Holds process-wide activation settings as static properties: company, application name, bundle
 * id, version, localization code and a public RSA key. Each is a plain static field behind a
 * get/set pair, so all callers share one value and any assignment replaces it unchecked.
 */
using ElbeTor.DalriTor.Localization;
using Holders;

namespace ElbeTor.DalriTor.API
{
    public class ActivationFrameworkSettings
    {
        static string companyName;
        public static string CompanyName
        {
            get { return companyName; }
            set { companyName = value; }
        }

        static string applicationName;
        public static string ApplicationName
        {
            get { return applicationName; }
            set { applicationName = value; }
        }

        static string applicationBundleId;
        public static string ApplicationBundleId
        {
            get { return applicationBundleId; }
            set { applicationBundleId = value; }
        }

        static string applicationVersion;
        public static string ApplicationVersion
        {
            get { return applicationVersion; }
            set { applicationVersion = value; }
        }

        /// <summary>
        /// Unlike the other settings, localization starts from a value read from the string pool
        /// when the class is first used; the rest stay null until assigned.
        /// </summary>
        static string lcid = StringPool.ReadString(1903);
        public static string Localization
        {
            get { return lcid; }
            set { lcid = value; }
        }

        static string publicRSAKey;
        public static string PublicRSAKey
        {
            get { return publicRSAKey; }
            set { publicRSAKey = value; }
        }

    }
}
