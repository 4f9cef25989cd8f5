using System.Security.Cryptography;

namespace Holders
{
    /// <summary>
    /// Makes an RSA provider from the public key the host set, an RSAKeyValue XML string.
    /// </summary>
    internal class RsaKeyFactory
    {
        internal RSACryptoServiceProvider CreateProvider(string publicKey)
        {
            RSACryptoServiceProvider provider = new RSACryptoServiceProvider();
            provider.FromXmlString(publicKey);
            return provider;
        }
    }
}
