/*
 * Builds an encrypted activation request and handles the signed reply. Each read of Token makes a
 * fresh seed and sends it encrypted under the RSA public key from Holder023. It fills an
 * ActivationRequest from the serial, app key and secret, machine and system data, and outside Idle
 * from the stored license. It then serializes the request to JSON, encrypts that under the seed
 * and formats the parts into one string. A reply can be split into payload and signature, checked
 * with VerifySignature and decrypted with DecryptPayload.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using Newtonsoft.Json;

namespace Holders
{
    class LicenseToken
    {
        private ActivationRequest request;
        private StatusCode status;
        private string serialNumber;
        private string appKey;
        private string appSecret;
        /// <summary>
        /// Null until a result is assigned through Verified.
        /// </summary>
        private bool? verified;
        private string nonce;
        private string seed;
        private string reserved;
        internal LicenseToken(string serialNumber, string appKey, string appSecret, StatusCode status = StatusCode.Idle)
        {
            this.verified = new bool?();
            this.serialNumber = serialNumber;
            this.appKey = appKey;
            this.appSecret = appSecret;
            this.status = status;
        }
        internal bool? Verified
        {
            get
            {
                return this.verified;
            }
            set
            {
                this.verified = value;
            }
        }
        public string Token
        {
            get
            {
                // Must come first, because it sets seed, which later becomes the cipher key; both
                // seed and nonce are replaced on every read.
                string encryptedSeed = this.BuildEncryptedSeed();
                this.nonce = SingletonHolder64.Call();
                ActivationRequest activationRequest = new ActivationRequest();
                string serial;
                // Outside Idle the serial comes from TextHolder.Text instead of the stored serial
                // number.
                if (this.status != StatusCode.Idle)
                {
                    serial = TextHolder.Text;
                }
                else
                {
                    serial = this.serialNumber;
                }
                Holder078.Invoke(activationRequest, serial);
                // The key and the secret are each replaced by TextHolder.Text when
                // SingletonHolder13 returns true for them.
                ProtectedHolder04.Invoke(activationRequest, SingletonHolder13.Call(this.appKey) ? TextHolder.Text : this.appKey);
                StaticHolder112.Invoke(activationRequest, SingletonHolder13.Call(this.appSecret) ? TextHolder.Text : this.appSecret);
                Probe067.Invoke(activationRequest, MachineIdProvider.MachineId);
                StaticHolder06.Invoke(activationRequest, SystemInfoProvider.Value);
                // The saved license is read only outside Idle; device and processor ids are added
                // only when it loads and deserializes, while the status int is added regardless.
                if (this.status != StatusCode.Idle)
                {
                    byte[] licenseData = LicenseManager.Instance.LoadLicense();
                    if (licenseData != null)
                    {
                        LicenseDocument document = JsonConvert.DeserializeObject<LicenseDocument>(SingletonHolder562.Invoke(Probe024.Call(), licenseData));
                        if (document != null)
                        {
                            Holder42.Invoke(activationRequest, document.DeviceId);
                            SingletonHolder146.Invoke(activationRequest, document.ProcessorId);
                        }
                    }
                    Holder45.Invoke(activationRequest, new int?((int)this.status));
                }
                // Copied to a local because a property can't be passed by ref.
                bool? currentVerified = this.Verified;
                if (SharedHolder26.Call(ref currentVerified))
                {
                    UpdatePreferences preferences = new UpdatePreferences();
                    bool? verifiedValue = this.Verified;
                    ProtectedHolder44.Invoke(preferences, Probe112.Call(SharedHolder72.Call(ref verifiedValue)));
                    SingletonHolder32.Invoke(activationRequest, preferences);
                }
                string content = Probe075.Call();
                if (SharedHolder39.Call())
                {
                    content = StaticHolder109.Call(content, StringPool.ReadString(3050));
                }
                ProtectedSingletonHolder081.Invoke(activationRequest, content);
                string json = SingletonHolder019.Call(activationRequest);
                // Set before Encrypt so the JSON is encrypted under the seed just made, which goes
                // out RSA-encrypted as encryptedSeed.
                RijndaelCipher.Alternate.Key = this.seed;
                Stream stream = RijndaelCipher.Alternate.Encrypt(StreamHelper.CreateMemoryStream(json, SingletonHolder025.TextEncoding));
                string payload = Holder73.Call(StreamHelper.ReadAllBytes(stream, ConstantPool.ReadInt32(1112) != 0));
                string format = StringPool.ReadString(3053);
                // Four slots, at constant-pool indices, receive the encoded payload, the encoded
                // nonce, the encrypted seed and Holder083's result.
                object[] args = ObjectArrayFactory.CreateObjectArray(ConstantPool.ReadInt32(1116));
                args[ConstantPool.ReadInt32(1120)] = ActivationClient.EncodeText(payload);
                args[ConstantPool.ReadInt32(1124)] = ActivationClient.EncodeText(this.nonce);
                args[ConstantPool.ReadInt32(1128)] = encryptedSeed;
                args[ConstantPool.ReadInt32(1132)] = Holder083.Call();
                return Probe122.Call(format, args);
            }
        }
        private string BuildEncryptedSeed()
        {
            // Probe092's value as text, passed through two helpers with pool arguments, becomes
            // the seed; its bytes are then RSA-encrypted and encoded.
            this.seed = ProtectedSingletonHolder121.Invoke(ProtectedSingletonHolder151.Invoke(Probe092.Call().ToString(), StringPool.ReadString(2024), string.Empty), ConstantPool.ReadInt32(1136), ConstantPool.ReadInt32(1140));
            string content = this.EncryptWithPublicKey(SingletonHolder622.Invoke(Probe024.Call(), this.seed));
            return ActivationClient.EncodeText(content);
        }
        private string EncryptWithPublicKey(byte[] data)
        {
            RsaKeyFactory keyFactory = new RsaKeyFactory();
            // Same public key as VerifySignature and the reply split use.
            RSACryptoServiceProvider provider = keyFactory.CreateProvider(Holder023.Call());
            byte[] input = ProtectedHolder48.Invoke(provider, data, ConstantPool.ReadInt32(1144) != 0);
            return Holder73.Call(input);
        }
        public bool VerifySignature(string data, string signature)
        {
            // The data is turned into bytes with the Probe024 result, as elsewhere, and the
            // signature text goes through SingletonHolder138.
            return this.VerifySignature(SingletonHolder622.Invoke(Probe024.Call(), data), SingletonHolder138.Call(signature));
        }
        public bool VerifySignature(byte[] data, byte[] signature)
        {
            byte[] buffer = data;
            byte[] rgbSignature = signature;
            SHA1Managed managed = Holder76.Call();
            // The deformatter checks this SHA-1 hash against the signature after its hash
            // algorithm is set from the string pool.
            byte[] hash = ProtectedSingletonHolder123.Invoke(managed, buffer);
            RsaKeyFactory keyFactory = new RsaKeyFactory();
            RSACryptoServiceProvider keyEx = keyFactory.CreateProvider(Holder023.Call());
            RSAPKCS1SignatureDeformatter deformatter = SharedHolder59.Call(keyEx);
            Probe113.Invoke(deformatter, StringPool.ReadString(3189));
            return ProtectedSingletonHolder036.Invoke(deformatter, hash, rgbSignature);
        }
        /// <summary>
        /// Unpacks the server's reply: Base64 text of the encrypted payload followed by its RSA
        /// signature, which is as long as the public key. Item1 is false when the reply is too
        /// short to hold both.
        /// </summary>
        internal Tuple<bool, byte[], byte[]> c350d01794b2efe2c5671b15e8ba569f5(Stream reply)
        {
            byte[] data = Convert.FromBase64String(StreamHelper.ReadAllText(reply));
            // KeySize is in bits: a 2048-bit key gives 256 bytes, so a 300-byte reply splits into
            // 44 and 256, and a 256-byte reply is rejected because it leaves no payload.
            int signatureLength = new RsaKeyFactory().CreateProvider(Holder023.Call()).KeySize / 8;
            if (data.Length <= signatureLength)
            {
                return new Tuple<bool, byte[], byte[]>(false, null, null);
            }
            byte[] payload = new byte[data.Length - signatureLength];
            byte[] signature = new byte[signatureLength];
            // The payload is the front of data and the signature is the tail.
            Array.Copy(data, payload, payload.Length);
            Array.Copy(data, payload.Length, signature, 0, signatureLength);
            return Tuple.Create(true, payload, signature);
        }
        internal string DecryptPayload(byte[] data)
        {
            HashAlgorithm algorithm = Probe057.Call();
            byte[] bytes = SingletonHolder622.Invoke(Probe024.Call(), SingletonHolder64.Call());
            // SingletonHolder115 receives the hash algorithm, the bytes of a fresh
            // SingletonHolder64 result, a constant-pool value and their byte count; its result is
            // the decryption key.
            byte[] key = SingletonHolder115.Invoke(algorithm, bytes, ConstantPool.ReadInt32(1232), (int)ByteArrayLength.CountOfBytes(bytes));
            Stream stream = RijndaelCipher.Alternate.Decrypt(StreamHelper.CreateMemoryStream(data), key);
            // The decrypted bytes become text through the same Probe024 result used elsewhere.
            return SingletonHolder562.Invoke(Probe024.Call(), StreamHelper.ReadAllBytes(stream, ConstantPool.ReadInt32(1236) != 0));
        }
    }
}
