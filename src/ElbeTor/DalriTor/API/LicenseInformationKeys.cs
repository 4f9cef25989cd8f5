/*
 * Enumerates keys for license information entries, numbered implicitly from 0 to 8.
 */
namespace ElbeTor.DalriTor.API
{
    public enum LicenseInformationKeys
    {
        ActivationIdKey,
        UserNameKey,
        UserEmailKey,
        ActivationDateKey,
        ExpirationDateKey,
        ExpirationVersionKey,
        ActivationTagKey,
        BetaOnlyKey,
        ApplicationBundleId
    }
}
