/*
 * Defines integer codes that identify activation operations, from activation checks and trial
 * queries to reading and writing store values. It also defines an enum that gives each code a
 * second name.
 */
namespace ElbeTor.DalriTor.API
{
    public class DelegateType
    {
        /// <summary>
        /// All fourteen values are distinct, so each code picks out a single operation.
        /// </summary>
        public const int IsActivated = 14027587;
        public const int LicenseInformation = 2798078;
        public const int Activate = 965432;
        public const int Validate = 10515707;
        public const int Deactivate = 15346283;
        public const int StartTrial = 2349407;
        public const int GetTrial = 10496848;
        public const int GetRawTrialValue = 7071411;
        public const int GetTrialTimeRemained = 6715107;
        public const int GetStoreLink = 10420860;
        public const int AddToStoreValue = 1246814;
        public const int GetStoreValue = 3477182;
        public const int RemoveStoreValue = 247022;
        public const int AddToStoreOrIncrementValue = 7790994;
    }
}
namespace ElbeTor.DalriTor.API
{
    /// <summary>
    /// The names FindDelegate switches on, each the DelegateType constant that a host passes in.
    /// </summary>
    public enum ActivationDelegateType
    {
        /// <summary>
        /// Each member takes its value from a DelegateType constant; for example,
        /// kDMActivator_Destroy equals GetTrial, 10496848. The fourteen members use all fourteen
        /// constants once each, so an int code maps to exactly one member.
        /// </summary>
        kDMActivator_Activate = DelegateType.Activate,
        kDMActivator_IsRegistered = DelegateType.LicenseInformation,
        kDMActivator_IsTrial = DelegateType.StartTrial,
        kDMActivator_CheckIfNeedsUpdate = DelegateType.IsActivated,
        kDMActivator_Destroy = DelegateType.GetTrial,
        kDMActivator_IsRegisteredVersion = DelegateType.GetStoreLink,
        kDMActivator_ApplyUpdate = DelegateType.AddToStoreValue,
        kDMActivator_IsTrialValid = DelegateType.GetStoreValue,
        kDMActivator_StaticGetStoresInformation = DelegateType.AddToStoreOrIncrementValue,
        kDMActivator_Create = DelegateType.RemoveStoreValue,
        kDMActivator_ResetActivation_1 = DelegateType.Validate,
        kDMActivator_ResetActivation_2 = DelegateType.Deactivate,
        kDMActivator_CleanActivation = DelegateType.GetTrialTimeRemained,
        kDMActivator_CleanActivation_1 = DelegateType.GetRawTrialValue
    }
}
