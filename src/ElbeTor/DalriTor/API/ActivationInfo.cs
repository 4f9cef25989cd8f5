/*
 * Pairs a success flag with an untyped result value, both set by the constructor.
 */
namespace ElbeTor.DalriTor.API
{
    public struct ActivationInfo
    {
        public object Value;
        public bool Success;

        public ActivationInfo(bool success, object value)
        {
            this.Success = success;
            this.Value = value;
        }
    }
}
