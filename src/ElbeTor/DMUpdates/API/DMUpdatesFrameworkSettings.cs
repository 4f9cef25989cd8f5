/*
 * Holds process-wide update settings in static fields, except the automatic-check flag, which is
 * stored under a per-application key in the current user's registry hive. The
 * CheckForUpdatesAutomatically getter uses the stored registry value when one can be read and
 * otherwise falls back to a ConstantPool value; its setter writes to the registry. The other
 * properties are plain static slots, except PublicDSAKey, whose getter and setter both validate.
 */
using System;
using Microsoft.Win32;
using ElbeTor.DMUpdates.Common;
using ElbeTor.Localization;
using Holders;

namespace ElbeTor.DMUpdates.API
{
    public static class DMUpdatesFrameworkSettings
    {
        private static bool _CheckForBetaUpdates;
        private static bool _CheckForTestUpdates;
        private static String _UpdateArguments;
        private static Action _ActionBeforeStartUpdater;
        private static String _PublicDSAKey = String.Empty;
        private static String _FeedURL;

        public static bool CheckForBetaUpdates
        {
            get { return _CheckForBetaUpdates; }
            set { _CheckForBetaUpdates = value; }
        }

        public static bool CheckForTestUpdates
        {
            get { return _CheckForTestUpdates; }
            set { _CheckForTestUpdates = value; }
        }

        public static bool CheckForUpdatesAutomatically
        {
            get
            {
                // A null result covers a missing key, a missing value and any read or parse
                // failure, so all of these reach the fallback below.
                var res = GetIsSilentlyCheckForUpdate();

                if (res.HasValue)
                    return res.Value;

                // Any nonzero integer counts as enabled.
                return ConstantPool.ReadInt32(8256) != 0;
            }
            set
            {
                setIsSilentlyCheckForUpdate(value);
            }
        }

        public static String PublicDSAKey
        {
            get
            {
                // Throws while the stored key is null or empty, so read this only after a key has
                // been accepted by the setter.
                if (String.IsNullOrEmpty(_PublicDSAKey))
                    throw new NotImplementedException(Localization.MainApi.DSA_KEY_IS_NULL_OR_EMPTY);

                return _PublicDSAKey;
            }
            set
            {
                // Validation comes before assignment, so a rejected key leaves the previous value
                // in place.
                if (!LicenseVerifier.IsKeyWellFormed(value))
                    throw new NotImplementedException(Localization.MainApi.DSA_KEY_IS_NULL_OR_EMPTY);

                _PublicDSAKey = value;
            }
        }

        /// <summary>
        /// Address of the update feed the update check reads.
        /// </summary>
        public static String FeedURL
        {
            get { return _FeedURL; }
            set { _FeedURL = value; }
        }

        public static String UpdateArguments
        {
            get { return _UpdateArguments; }
            set { _UpdateArguments = value; }
        }

        public static Action ActionBeforeStartUpdater
        {
            get { return _ActionBeforeStartUpdater; }
            set { _ActionBeforeStartUpdater = value; }
        }

        private static void setIsSilentlyCheckForUpdate(bool value)
        {
            // The second argument, taken from ConstantPool, decides whether an existing key is
            // opened writable.
            RegistryKey key = Registry.CurrentUser.OpenSubKey(GlobalSettings.SetupRegistryKey + "\\" + AppIdProvider.AppId, ConstantPool.ReadInt32(8260) != 0);
            if (key == null)
                key = Registry.CurrentUser.CreateSubKey(GlobalSettings.SetupRegistryKey + "\\" + AppIdProvider.AppId);
            if (key != null)
            {
                // Storing the bool with the String kind writes "True" or "False", which the
                // bool.Parse in the reader accepts.
                key.SetValue("IsSilentlyCheckForUpdates", value, RegistryValueKind.String);
                key.Close();
            }
        }

        private static bool? GetIsSilentlyCheckForUpdate()
        {
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(GlobalSettings.SetupRegistryKey + "\\" + AppIdProvider.AppId, ConstantPool.ReadInt32(8268) != 0);
                if (key == null)
                {
                    return null;
                }
                else
                {
                    object res = key.GetValue("IsSilentlyCheckForUpdates");
                    key.Close();
                    if (res == null)
                        return null;
                    else
                    {
                        // The cast throws for a non-string value and Parse throws for other text;
                        // the catch turns both into null.
                        return bool.Parse((String)res);
                    }
                }
            }
            catch (Exception)
            {
                System.Diagnostics.Debug.WriteLine("Can not read value");
                return null;
            }      
        }
    }

}
