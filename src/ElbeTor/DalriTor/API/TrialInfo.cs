/*
 * Has the same shape as ActivationInfo, a success flag plus an untyped value, used here for trial
 * results.
 */
namespace ElbeTor.DalriTor.API
{
    public struct TrialInfo
    {
        public object Value;
        public bool Success;

        public TrialInfo(bool success, object value)
        {
            this.Success = success;
            this.Value = value;
        }
    }
}
