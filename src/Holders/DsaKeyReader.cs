using System.Security.Cryptography;

namespace Holders
{
    internal partial class DsaKeyReader
    {
        /// <summary>
        /// Reads a DER public key: SEQUENCE { SEQUENCE { OID, SEQUENCE { P, Q, G } }, BIT STRING { Y } }.
        /// </summary>
        internal DSAParameters ReadParameters()
        {
            DSAParameters parameters = new DSAParameters();
            reader.ReadTaggedInt();
            reader.ReadTaggedInt();
            reader.ReadFixedBytes();
            reader.ReadTaggedInt();
            parameters.P = StripLeadingZero(reader.ReadLengthPrefixedBlob());
            parameters.Q = StripLeadingZero(reader.ReadLengthPrefixedBlob());
            parameters.G = StripLeadingZero(reader.ReadLengthPrefixedBlob());
            reader.ReadPaddedInt();
            parameters.Y = StripLeadingZero(reader.ReadLengthPrefixedBlob());
            return parameters;
        }
    }
}
