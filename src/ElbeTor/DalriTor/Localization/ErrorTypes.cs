/*
 * Enumerates error kinds used for localized messages, numbered implicitly 0 to 9.
 */
namespace ElbeTor.DalriTor.Localization
{
    public enum ErrorTypes
    {
        /// <summary>
        /// Being 0, this is also the value of an unset ErrorTypes.
        /// </summary>
        ConnectionDoesNotExist,
        ErrorWhileCommunicatingServer,
        ErrorServerFailedToProcessRequest,
        ErrorCannotParseLicense,
        ValidationError,
        AlreadyDeactivated,
        FailedToDeactivate,
        InvalidSerialNumber,
        Cancelled,
        BadVersionType
    }
}
