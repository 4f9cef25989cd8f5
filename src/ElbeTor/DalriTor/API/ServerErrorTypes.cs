/*
 * Enumerates error kinds reported by a licensing server; Unknown is 0 and the rest are numbered
 * from 2.
 */
namespace ElbeTor.DalriTor.API
{
    public enum ServerErrorTypes
    {
        Unknown,
        /// <summary>
        /// Set explicitly to 2, so no member has value 1 and casting 1 yields an unnamed value;
        /// later members count up, ending at 21 for SubscriptionChargeFailed.
        /// </summary>
        NoSuchProduct = 2,
        AbsentUsername,
        AbsentActivationCode,
        NeedProductUpgrade,
        OldKeyUsed,
        WrongActivationNumber,
        AlreadyActivated,
        FailedToReactivate,
        KeyExpired,
        InternalServerError,
        KeyForOtherProduct,
        UFOTookServer,
        ReactivationKeyNotFound,
        BetaOnlyKeyError,
        ProductVersionExpired,
        ValidationErrorOnServer,
        LicenseWasDeactivated,
        OrderRefunded,
        SubscriptionWasCanceled,
        SubscriptionChargeFailed
    }
}
