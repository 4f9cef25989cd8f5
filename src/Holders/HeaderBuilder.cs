/*
 * Builds a set of four request headers that describe the running machine for an activation
 * request. The constructor creates one Identity (MAC address, machine id, locale and a random
 * nonce) and shares it between the signature header and the EncryptedPayload header, so both are
 * derived from the same nonce. A third header carries a JSON system report and a fourth carries
 * formatted machine, domain and processor details. Every value passes through
 * ActivationClient.EncodeText before it is stored, and all header names come from StringPool.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;

namespace Holders
{
	internal class HeaderBuilder
	{
		private Dictionary<string, string> headers = new Dictionary<string, string>();
		/// <summary>
		/// Returns the live dictionary rather than a copy, so callers can add or change headers
		/// after construction.
		/// </summary>
		public Dictionary<string, string> Headers
		{
			get
			{
				return this.headers;
			}
		}
		/// <summary>
		/// The four headers are filled in order. Each call builds a fresh Identity and therefore a
		/// fresh nonce, so two builders made with the same key give different signature and payload
		/// values.
		/// </summary>
		internal HeaderBuilder(string key)
		{
			Dictionary<string, string> parameters = this.headers;
			parameters.Clear();
			HeaderBuilder.Identity identity = new HeaderBuilder.Identity();
			this.headers[StringPool.ReadString(11710)] = identity.Signature;
			// The same identity instance must be passed here; with a new one, the payload hash
			// would use a different nonce than the signature header.
			this.headers[StringPool.ReadString(11737)] = new HeaderBuilder.EncryptedPayload(key, identity).EncryptedValue;
			this.headers[StringPool.ReadString(11762)] = new HeaderBuilder.SystemInfoReport().EncodedReport;
			this.headers[StringPool.ReadString(11783)] = new HeaderBuilder.MachineFingerprint().Hash;
		}
		private struct DeviceMetadataKeys
		{
			public const string DeviceIdentifierKey = "dm-identifier";
			public const string SignatureKey = "dm-signature";
			public const string SystemInfoKey = "dm-sysinfo";
			public const string AppInfoKey = "dm-appinfo";
			public const string PartnerKey = "dm-partner";
		}
		/// <summary>
		/// The pool defaults on the fields below are overwritten in the constructor, except prefix,
		/// and countryCode when Language is null.
		/// </summary>
		private class Identity
		{
			private byte prefix = (byte)ConstantPool.ReadInt32(3436);
			private string macAddress = StringPool.ReadString(11817);
			private string machineId = StringPool.ReadString(11890);
			private string countryCode = StringPool.ReadString(11963);
			private string nonce = StringPool.ReadString(11998);
			public Identity()
			{
				this.macAddress = SystemInfo.Instance.MacAddress;
				this.machineId = MachineIdProvider.MachineId;
				this.nonce = this.GenerateNonce();
				if (SystemInfo.Instance.Language != null)
				{
					this.countryCode = SystemInfo.Instance.Language;
				}
			}
			public string Nonce
			{
				get
				{
					return this.nonce;
				}
			}
			/// <summary>
			/// The text is assembled from the prefix, the MAC address, the machine id, the country
			/// code and the nonce. DecodeHexChars turns it into characters, which are re-encoded to
			/// ASCII, Base64-encoded and run through EncodeText. The steps must stay identical to
			/// SignatureBytes, or the two headers stop agreeing.
			/// </summary>
			public string Signature
			{
				get
				{
					string text = this.prefix.ToString(StringPool.ReadString(9371));
					text = text + this.macAddress.Replace(StringPool.ReadString(2024), string.Empty);
					text = text + this.machineId.Replace(StringPool.ReadString(2024), string.Empty);
					text = text + this.countryCode.Replace(StringPool.ReadString(624), string.Empty);
					text = text + this.nonce;
					byte[] bytes = Encoding.GetEncoding(StringPool.ReadString(11804)).GetBytes(this.DecodeHexChars(text));
					byte[] converted = Encoding.Convert(Encoding.GetEncoding(StringPool.ReadString(11804)), Encoding.ASCII, bytes);
					return ActivationClient.EncodeText(Convert.ToBase64String(converted));
				}
			}
			/// <summary>
			/// Returns the same bytes as Signature, stopping before Base64 and EncodeText;
			/// EncryptedPayload hashes these raw bytes.
			/// </summary>
			public byte[] SignatureBytes
			{
				get
				{
					string text = this.prefix.ToString(StringPool.ReadString(9371));
					text = text + this.macAddress.Replace(StringPool.ReadString(2024), string.Empty);
					text = text + this.machineId.Replace(StringPool.ReadString(2024), string.Empty);
					text = text + this.countryCode.Replace(StringPool.ReadString(624), string.Empty);
					text = text + this.nonce;
					byte[] bytes = Encoding.GetEncoding(StringPool.ReadString(11804)).GetBytes(this.DecodeHexChars(text));
					byte[] converted = Encoding.Convert(Encoding.GetEncoding(StringPool.ReadString(11804)), Encoding.ASCII, bytes);
					return converted;
				}
			}
			private string GenerateNonce()
			{
				// A new unseeded Random is created on each call; the bounds and format string come
				// from the pools.
				Random random = new Random();
				int num = random.Next(ConstantPool.ReadInt32(3408), ConstantPool.ReadInt32(3412));
				return num.ToString(StringPool.ReadString(9273));
			}
			/// <summary>
			/// Walks the string in fixed-size steps and parses each slice as a number in the style
			/// read from the pool. Each number is emitted as one character. A trailing slice that
			/// is shorter than the window is dropped by the loop condition, and a slice that fails
			/// to parse throws.
			/// </summary>
			private string DecodeHexChars(string text)
			{
				StringBuilder stringBuilder = new StringBuilder();
				int num = ConstantPool.ReadInt32(3416);
				while (num <= text.Length - ConstantPool.ReadInt32(3432))
				{
					string value = text.Substring(num, ConstantPool.ReadInt32(3420));
					int num2 = int.Parse(value, (NumberStyles)ConstantPool.ReadInt32(3424));
					stringBuilder.Append(char.ToString(Convert.ToChar(num2)));
					num += ConstantPool.ReadInt32(3428);
				}
				return stringBuilder.ToString();
			}
		}
		private class EncryptedPayload
		{
			private string key;
			private HeaderBuilder.Identity identity;
			public EncryptedPayload(string key, HeaderBuilder.Identity identity)
			{
				this.key = key;
				this.identity = identity;
			}
			/// <summary>
			/// Two nonce characters are parsed into a start index and a length. The key is repeated
			/// until their sum fits. For example, with a key of length 10, a start of 7 and a
			/// length of 8, i is 15 and num3 is ceil(1.5), which is 2. A sum within the key length
			/// uses the key unchanged.
			/// </summary>
			private string SelectKeySegment()
			{
				char c = this.identity.Nonce[ConstantPool.ReadInt32(3440)];
				string text = c.ToString();
				c = this.identity.Nonce[ConstantPool.ReadInt32(3444)];
				string text2 = c.ToString();
				int num = Convert.ToInt32(text, ConstantPool.ReadInt32(3448));
				int num2 = Convert.ToInt32(text2, ConstantPool.ReadInt32(3452));
				int i = num + num2;
				string text3 = this.key;
				if (i > this.key.Length)
				{
					int num3 = (int)Math.Ceiling((double)i / (double)this.key.Length);
					for (int j = ConstantPool.ReadInt32(3456); j < num3; j += ConstantPool.ReadInt32(3460))
					{
						text3 += this.key;
					}
				}
				// Substring throws if the repeated key is still shorter than start plus length.
				return text3.Substring(num, num2);
			}
			/// <summary>
			/// The hash input is the signature bytes followed by the ASCII bytes of the key
			/// segment, and it is hashed with SHA-512. Each hash byte is formatted with the pool
			/// format string; the bytes visited depend on the pool start and step. The joined text
			/// is then Base64-encoded and passed through EncodeText.
			/// </summary>
			public string EncryptedValue
			{
				get
				{
					string text = this.SelectKeySegment();
					byte[] signatureBytes = this.identity.SignatureBytes;
					byte[] array = Encoding.ASCII.GetBytes(text);
					byte[] array2 = new byte[signatureBytes.Length + array.Length];
					Buffer.BlockCopy(signatureBytes, 0, array2, 0, signatureBytes.Length);
					Buffer.BlockCopy(array, ConstantPool.ReadInt32(3464), array2, signatureBytes.Length, array.Length);
					HashAlgorithm hashAlgorithm = SHA512.Create();
					byte[] array3 = hashAlgorithm.ComputeHash(array2);
					StringBuilder stringBuilder = new StringBuilder();
					for (int i = ConstantPool.ReadInt32(3468); i < array3.Length; i += ConstantPool.ReadInt32(3472))
					{
						stringBuilder.Append(array3[i].ToString(StringPool.ReadString(9371)));
					}
					string s = Convert.ToBase64String(Encoding.ASCII.GetBytes(stringBuilder.ToString()));
					return ActivationClient.EncodeText(s);
				}
			}
		}
		internal class SystemInfoReport
		{
			/// <summary>
			/// The report is serialized once, at construction; EncodedReport reuses this snapshot.
			/// </summary>
			private string serializedReport;
			public SystemInfoReport()
			{
				SystemReport report = this.BuildReport();
				this.serializedReport = JsonConvert.SerializeObject(report);
			}
			private SystemReport BuildReport()
			{
				SystemReport report = new SystemReport();
				report.os_family = StringPool.ReadString(12003);
				report.os_locale = SystemInfo.Instance.Language;
				report.device = WindowsIdentity.GetCurrent().Name;
				// The OS version string is chosen by whether the platform matches either of two
				// pool values.
				if ((int)Environment.OSVersion.Platform == ConstantPool.ReadInt32(3476) || (int)Environment.OSVersion.Platform == ConstantPool.ReadInt32(3480))
				{
					report.os_version = StringPool.ReadString(12018);
				}
				else
				{
					report.os_version = StringPool.ReadString(12033);
				}
				CpuInfo cpu = new CpuInfo();
				cpu.type = SystemInfo.Instance.CpuType;
				cpu.core_count = SystemInfo.Instance.CpuCount;
				cpu.frequency = SystemInfo.Instance.CpuSpeed;
				report.cpu = cpu;
				report.ram = SystemInfo.Instance.RamSize;
				// The flag is set before the loop and overwritten after the first card. The first
				// video card can therefore get a different in_use value from every card after it.
				bool flag = (byte)ConstantPool.ReadInt32(3484) != 0;
				foreach (VideoCard current in SystemInfo.Instance.VideoCards)
				{
					GpuInfo gpu = new GpuInfo();
					gpu.model = current.VideoCardName;
					gpu.vram = current.VideoMemorySize;
					gpu.in_use = flag ? ConstantPool.ReadInt32(3492) : ConstantPool.ReadInt32(3488);
					flag = (byte)ConstantPool.ReadInt32(3496) != 0;
					report.gpu.Add(gpu);
				}
				return report;
			}
			public string EncodedReport
			{
				get
				{
					byte[] array = Encoding.UTF8.GetBytes(this.serializedReport);
					return ActivationClient.EncodeText(Convert.ToBase64String(array));
				}
			}
			/// <summary>
			/// Rebuilds the report on each access with indented formatting, so it can differ from
			/// the cached serializedReport.
			/// </summary>
			public string Json
			{
				get
				{
					return JsonConvert.SerializeObject(this.BuildReport(), Formatting.Indented);
				}
			}
		}
		private class EmptyPayload
		{
			public string Text
			{
				get
				{
					return string.Empty;
				}
			}
		}
		private class MachineFingerprint
		{
			public string Hash
			{
				get
				{
					// The machine name, user domain and processor count are formatted with a pool
					// format string and encoded directly; no hash function is applied here.
					return ActivationClient.EncodeText(string.Format(StringPool.ReadString(12046), Environment.MachineName, Environment.UserDomainName, Environment.ProcessorCount));
				}
			}
		}
	}
}
