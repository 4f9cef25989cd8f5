/*
 * Sends HTTP GET and POST requests through HttpWebRequest, either inline or on a background
 * thread, and hands each outcome to the DownloadCompleted event as a StreamResultEventArgs. The
 * private builders resolve addresses against BaseUri, apply the instance headers and timeout, and
 * stream POST bodies in BufferSize chunks; CopyResponse then copies the reply into memory or a
 * caller stream and raises ProgressChanged. All requests read shared instance state (base URI,
 * headers, timeout, cancel gate, aborted and stopped flags), so that state must be set before a
 * request starts. A license exchange is built on top: SendActivationRequest posts a token, decodes
 * and checks the reply and may save a license, and GetActivationState throttles that exchange and
 * classifies the stored license. Trial helpers read and write trial time stamps, and static
 * helpers escape bytes into text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using ElbeTor.DalriTor.Localization;
using ElbeTor.DalriTor;
using Newtonsoft.Json;
using ElbeTor.DalriTor.API;
using ElbeTor.AllaRo;

namespace Holders
{
	/// <summary>
	/// The Start* methods with runAsync true each start a new thread, so every event of an instance
	/// can be raised on a thread other than the caller's.
	/// </summary>
	internal class ActivationClient
	{
		/// <summary>
		/// Host name that HasInternetConnection probes first on TCP port 80.
		/// </summary>
		private const string DefaultHost = "www.google.com";

		/// <summary>
		/// Returns true as soon as a TCP connection to port 80 succeeds, first to DefaultHost and
		/// then to a fixed numeric address. If both fail, the system proxy decides: it returns
		/// false only when the proxy reports both targets as bypassed. Any other proxy answer, or
		/// an exception while asking, counts as connected. Each probe opens a real socket, so the
		/// call can block for the full connect timeout twice.
		/// </summary>
		public static bool HasInternetConnection
		{
			get
			{
				try
				{
					var client = new TcpClient(DefaultHost, 80);
					client.Close();
					return true;
				}
				catch
				{
					string fallbackAddress = "74.125.236.113";
					try
					{
						TcpClient fallbackClient = new TcpClient(fallbackAddress, 80);
						fallbackClient.Close();
						return true;
					}
					catch
					{
						try
						{
							var proxy = WebRequest.GetSystemWebProxy();
							if (proxy.IsBypassed(new Uri("https://" + DefaultHost))
								&& proxy.IsBypassed(new Uri("https://" + fallbackAddress)))
							{
								return false;
							}
							return true;
						}
						catch
						{
							return true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Copied into userAgent when an instance is created, but the constructor then replaces
		/// UserAgent, so this value is seen only until the constructor body runs.
		/// </summary>
		private static string defaultUserAgent = "";
		private string baseUri;
		private string userAgent = defaultUserAgent;
		/// <summary>
		/// Sent unchanged as the POST Content-Type until ContentType or SetContentType replaces it.
		/// </summary>
		private string contentType = "1";
		private Dictionary<string, string> headers = new Dictionary<string, string>();
		/// <summary>
		/// Applied to both Timeout and ReadWriteTimeout of every request after conversion to int
		/// milliseconds.
		/// </summary>
		private TimeSpan timeout = TimeSpan.FromMilliseconds(60000);
		private int bufferSize = 8192;
		/// <summary>
		/// Static and shared by all instances; GetActivationState reads and writes it only inside
		/// lock(syncRoot) to throttle activation requests.
		/// </summary>
		private static DateTime? lastActivationCheck;
		/// <summary>
		/// Once set by ResetState, CopyResponse stops at its next check. Nothing in this class
		/// clears it, so every later download on the instance ends at once.
		/// </summary>
		private bool aborted;
		/// <summary>
		/// Once set by SetStopped, CreatePostRequest stops writing between chunks, and Post and
		/// UploadBytes return an unsuccessful result. Nothing in this class clears it.
		/// </summary>
		private bool stopped;
		private static readonly object syncRoot = new Object();
		/// <summary>
		/// CopyResponse calls WaitIfSet on this gate before its first progress report and after
		/// each successful read.
		/// </summary>
		private SignalGate cancelGate = new SignalGate();

		/// <summary>
		/// Both values set here are overwritten by SendActivationRequest before it posts its token.
		/// </summary>
		public ActivationClient()
		{
			UserAgent = SingletonHolder64.c7a1a9740546d30ca00a756c9557b3f31();
			Headers = new HeaderBuilder(StringPool.ReadString(14678)).Headers;
		}

		public static string DefaultUserAgent { get { return defaultUserAgent; } set { defaultUserAgent = value; } }
		public string BaseUri { get { return baseUri; } set { baseUri = value; } }
		public string UserAgent { get { return userAgent; } set { userAgent = value; } }
		public string ContentType { get { return contentType; } set { contentType = value; } }
		public Dictionary<string, string> Headers { get { return headers; } set { headers = value; } }
		public TimeSpan Timeout { get { return timeout; } set { timeout = value; } }
		public int BufferSize { get { return bufferSize; } set { bufferSize = value; } }
		public bool CancellationRequested { get { return cancelGate.IsSet; } set { cancelGate.IsSet = value; } }
		public void RequestCancel() { cancelGate.IsSet = true; }
		public void ClearCancel() { cancelGate.IsSet = false; }
		public bool Aborted { get { return aborted; } }
		/// <summary>
		/// Sets aborted and clears the cancel flag, so a download stops after its current chunk;
		/// stopped is left unchanged.
		/// </summary>
		public void ResetState() { aborted = true; cancelGate.IsSet = false; }
		public bool Stopped { get { return stopped; } }
		/// <summary>
		/// After this, the Debug.Assert in both request builders fails in debug builds for any new
		/// request.
		/// </summary>
		public void SetStopped() { stopped = true; }
		/// <summary>
		/// The given value is the multipart boundary, stored quoted in a multipart/form-data type;
		/// ContentType is sent as is on POST.
		/// </summary>
		public void SetContentType(string value) { ContentType = "multipart/form-data; boundary=\"" + value + "\""; }

		private HttpWebRequest CreateGetRequest(string address)
		{
			Debug.Assert(!stopped);

			Uri requestUri;
			if(baseUri != null)
				requestUri = new Uri(new Uri(baseUri), address);
			else requestUri = new Uri(address);

			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(requestUri);
			// These settings change the shared ServicePoint, so they affect every request to the
			// same host, not only this one.
			request.ServicePoint.Expect100Continue = false;
			request.ServicePoint.UseNagleAlgorithm = false;
			request.UserAgent = userAgent;
			request.Method = StringPool.ReadString(12209);
			foreach (KeyValuePair<string, string> header in Headers)
			{
				// WebHeaderCollection.Add throws for restricted headers such as Content-Type. The
				// public callers catch that exception and report it as a failed result.
				request.Headers.Add(header.Key, header.Value);
			}
			// The timeout must fit in an int number of milliseconds, and the same limit covers
			// each stream read and write.
			request.Timeout = (int)( timeout.TotalMilliseconds );
			request.ReadWriteTimeout = request.Timeout;
			return request;
		}

		/// <summary>
		/// Opens the request stream and writes the whole body before returning, so the caller only
		/// has to call GetResponse. The body is copied in BufferSize pieces: for 20000 bytes and a
		/// BufferSize of 8192 the pieces are 8192, 8192 and 3616. BufferSize must be positive for
		/// written to advance.
		/// </summary>
		private HttpWebRequest CreatePostRequest(string address, byte[] data)
		{
			Debug.Assert(!stopped);

			Uri requestUri;
			if (baseUri != null)
				requestUri = new Uri(new Uri(baseUri), address);
			else requestUri = new Uri(address);

			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(requestUri);
			request.ServicePoint.Expect100Continue = false;
			request.ServicePoint.UseNagleAlgorithm = false;
			request.UserAgent = UserAgent;
			request.Method = "POST";
			foreach (KeyValuePair<string, string> header in Headers)
			{
				request.Headers.Add(header.Key, header.Value);
			}
			request.Timeout = (int)( timeout.TotalMilliseconds );
			request.ReadWriteTimeout = request.Timeout;
			request.ContentType = ContentType;
			// ContentLength is declared in advance, so a body cut short by stopped cannot simply
			// be closed; the request is aborted instead.
			request.ContentLength = data.Length;

			Stream requestStream = request.GetRequestStream();
			int written = 0;
			while (!stopped && written != data.Length)
			{
				int chunkLength = Math.Min(data.Length - written, BufferSize);
				byte[] chunk = new byte[chunkLength];
				Array.Copy(data, written, chunk, 0, chunkLength);
				if (!stopped)
				{
					requestStream.Write(chunk, 0, chunk.Length);
					written += chunkLength;
				}
			}
			// Closing the stream completes the body. On stop the request is aborted, and callers
			// check stopped before they call GetResponse.
			if (!stopped)
				requestStream.Close();
			else
				request.Abort();
			return request;
		}

		/// <summary>
		/// Buffers the whole body in memory and rewinds it to position 0, so the consumer reads
		/// from the start. bufferSize is only the initial capacity.
		/// </summary>
		private Stream ReadToMemory(HttpWebResponse response)
		{
			MemoryStream memory = new MemoryStream(this.bufferSize);
			this.CopyResponse(response, memory);
			long position = memory.Seek(0, System.IO.SeekOrigin.Begin);
			return memory;
		}

		/// <summary>
		/// Copies the body in bufferSize reads and reports progress after each write. The total is
		/// response.ContentLength, which is -1 when the server sends no length. The response is
		/// always closed in finally, but output is closed only on abort; otherwise the caller keeps
		/// ownership of it.
		/// </summary>
		private void CopyResponse(HttpWebResponse response, Stream output)
		{
			long totalLength = response.ContentLength;
			try
			{
				using (Stream responseStream = response.GetResponseStream())
				{
					byte[] buffer = new byte[bufferSize];
					int read = 8192;
					long received = 0;
					this.cancelGate.WaitIfSet();
					this.OnProgressChanged(received, totalLength);
					// aborted is checked before each read. If it becomes set while WaitIfSet is
					// blocking, continue skips the write and the loop condition then exits, so
					// that chunk is dropped.
					while (!aborted && (read = responseStream.Read(buffer, 0, buffer.Length)) > 0)
					{
						cancelGate.WaitIfSet();
						if(aborted)
							continue;
						output.Write(buffer, 0, read);
						received += read;
						this.OnProgressChanged(received, totalLength);
					}
					// TransferFinished is raised only for an aborted copy. A normal finish leaves
					// output open and relies on the Start* wrapper to raise DownloadCompleted.
					if(aborted)
					{
						output.Close();
						this.OnTransferFinished();
					}
				}
			}
			finally
			{
				response.Close();
			}
		}

		/// <summary>
		/// DownloadText reads no body, so the completed event gets only the success flag, with a
		/// null stream.
		/// </summary>
		public void StartDownloadText(string address, bool runAsync = true)
		{
			if(runAsync)
			{
				var thread = new Thread(()=>this.OnDownloadCompleted(this.DownloadText(address)));
				// As a background thread it does not keep the process alive, and DownloadCompleted
				// runs on this thread.
				thread.IsBackground = true;
				thread.Start();
			}
			else this.OnDownloadCompleted(this.DownloadText(address));
		}

		/// <summary>
		/// Success means GetResponse returned. HttpWebRequest throws WebException for error status
		/// codes, so those become failed results carrying the exception.
		/// </summary>
		public StreamResultEventArgs DownloadText(string address)
		{
			try
			{
				HttpWebRequest request = CreateGetRequest(address);
				request.GetResponse().Close();
				return new StreamResultEventArgs(null, true);
			}
			catch (Exception exception)
			{
				return new StreamResultEventArgs(null, exception);
			}
		}

		public void StartDownloadData(string address, bool runAsync = true)
		{
			if(runAsync)
			{
				var thread = new Thread(()=>this.OnDownloadCompleted(DownloadData(address)));
				thread.IsBackground = true;
				thread.Start();
			}
			else this.OnDownloadCompleted(this.DownloadData(address));
		}

		/// <summary>
		/// The whole body is buffered through ReadToMemory, and the caller gets that MemoryStream
		/// positioned at 0.
		/// </summary>
		public StreamResultEventArgs DownloadData(string address)
		{
			try
			{
				HttpWebRequest request = CreateGetRequest(address);
				HttpWebResponse response = (HttpWebResponse)request.GetResponse();
				Stream responseStream = this.ReadToMemory(response);
				return new StreamResultEventArgs(responseStream, true);
			}
			catch (Exception exception)
			{
				return new StreamResultEventArgs(null, exception);
			}
		}

		/**
		 * All write operations are done inside the request thread.
		 * After a cancel call the output stream is closed once the current write has finished.
		 */
		public void StartDownloadData(string address, Stream output, bool runAsync = true)
		{
			if(runAsync)
			{
				var thread = new Thread(()=>this.OnDownloadCompleted(this.DownloadData(address, output)));
				thread.IsBackground = true;
				thread.Start();
			}
			else this.OnDownloadCompleted(this.DownloadData(address, output));
		}

		/// <summary>
		/// Writes into the caller's stream. The result carries that same stream on success and on
		/// failure, so the caller can still close or inspect it after an error.
		/// </summary>
		public StreamResultEventArgs DownloadData(string address, Stream output)
		{
			try
			{
				HttpWebRequest request = CreateGetRequest(address);
				HttpWebResponse response = (HttpWebResponse)request.GetResponse();
				this.CopyResponse(response, output);
				return new StreamResultEventArgs(output, true);
			}
			catch (Exception exception)
			{
				return new StreamResultEventArgs(output, exception);
			}
		}

		/// <summary>
		/// Reports through DownloadCompleted like the download methods, with no response body.
		/// </summary>
		public void StartUploadBytes(string address, byte[] data, bool runAsync = true)
		{
			if(runAsync)
			{
				var thread = new Thread(()=>this.OnDownloadCompleted(this.UploadBytes(address, data)));
				thread.IsBackground = true;
				thread.Start();
			}
			else this.OnDownloadCompleted(this.UploadBytes(address, data));
		}

		/// <summary>
		/// A stop during the upload returns a failed result with no exception and skips GetResponse
		/// on the aborted request.
		/// </summary>
		public StreamResultEventArgs UploadBytes(string address, byte[] data)
		{
			try
			{
				HttpWebRequest request = CreatePostRequest(address, data);
				if(!stopped)
				{
					request.GetResponse().Close();
					return new StreamResultEventArgs(null, true);
				}
				else return new StreamResultEventArgs(null, false);
			}
			catch (Exception exception)
			{
				return new StreamResultEventArgs(null, exception);
			}
		}

		public void StartPost(string address, byte[] data, bool runAsync = true)
		{
			if(runAsync)
			{
				var thread = new Thread(()=>this.OnDownloadCompleted(this.Post(address, data)));
				thread.IsBackground = true;
				thread.Start();
			}
			else this.OnDownloadCompleted(this.Post(address, data));
		}

		/// <summary>
		/// On success the reply is fully buffered in memory. A stop during the upload returns a
		/// null stream and false.
		/// </summary>
		public StreamResultEventArgs Post(string address, byte[] data)
		{
			try
			{
				HttpWebRequest request = CreatePostRequest(address, data);
				if(!stopped)
				{
					HttpWebResponse response = (HttpWebResponse)request.GetResponse();
					Stream responseStream = this.ReadToMemory(response);
					return new StreamResultEventArgs(responseStream, true);
				}
				else return new StreamResultEventArgs(null, false);
			}
			catch (Exception exception)
			{
				return new StreamResultEventArgs(null, exception);
			}
		}

		public void StartPost(string address, byte[] data, Stream output, bool runAsync = true)
		{
			if(runAsync)
			{
				var thread = new Thread(()=>this.OnDownloadCompleted(this.Post(address, data, output)));
				thread.IsBackground = true;
				thread.Start();
			}
			else this.OnDownloadCompleted(this.Post(address, data, output));
		}

		/// <summary>
		/// Unlike the failure path, a stop returns a null stream rather than output, so a caller
		/// that needs output must keep its own reference.
		/// </summary>
		public StreamResultEventArgs Post(string address, byte[] data, Stream output)
		{
			try
			{
				HttpWebRequest request = CreatePostRequest(address, data);
				if(!stopped)
				{
					HttpWebResponse response = (HttpWebResponse)request.GetResponse();
					this.CopyResponse(response, output);
					return new StreamResultEventArgs(output, true);
				}
				else return new StreamResultEventArgs(null, false);
			}
			catch (Exception exception)
			{
				return new StreamResultEventArgs(output, exception);
			}
		}

		/// <summary>
		/// Builds "_" followed by the current SingletonHolder64 value, then every key/value pair
		/// run through FormatPair and joined with a StringPool separator. The dictionary starts
		/// with two fixed entries and adds all pairs from SingletonHolder632 when that is non-null.
		/// A key repeated there makes Dictionary.Add throw ArgumentException.
		/// </summary>
		private string BuildRequestQuery
			(bool reserved1 = false,
			 bool reserved2 = false,
			 bool reserved3 = false,
			 bool reserved4 = false,
			 bool reserved5 = false,
			 bool reserved6 = false,
			 bool reserved7 = false,
			 bool reserved8 = false)
		{
			StaticHolder147.c7a1a9740546d30ca00a756c9557b3f31(StringPool.ReadString(12225));
			string prefix = "_";
			Dictionary<string, string> values = new Dictionary<string, string>();
			values.Add(StringPool.ReadString(12329), c8c548d34cf911e03b5b59d6e348e3c9f.ca73326aa2dd42cb2dd1cbe71fd481abc);
			values.Add("AplicationVersion", Probe075.c7a1a9740546d30ca00a756c9557b3f31());
			if (SingletonHolder632.c7a1a9740546d30ca00a756c9557b3f31() != null)
			{
				foreach(KeyValuePair<string, string> pair in SingletonHolder632.c7a1a9740546d30ca00a756c9557b3f31())
				{
					values.Add(pair.Key, pair.Value);
				}
			}
			IEnumerable<string> pairs = values.Select(pair => FormatPair(pair));
			string query = string.Concat(prefix, SingletonHolder64.c7a1a9740546d30ca00a756c9557b3f31(), string.Join(StringPool.ReadString(12369), pairs));
			StaticHolder147.c7a1a9740546d30ca00a756c9557b3f31(StringPool.ReadString(12372));
			return query;
		}

		/// <summary>
		/// Runs one activation exchange and returns the address, as a long, of an unmanaged block
		/// holding the marshalled ActivationError. The block comes from Marshal.AllocHGlobal and is
		/// not freed here; the caller owns it. Every path, online or offline, ends in such a block.
		/// </summary>
		private long SendActivationRequest
				(string account,
				 string activationKey,
				 string machineId,
				 bool? verified = null,
				 int statusCode = 0,
				 int reserved = 0)
		{
			ActivationError error = default(ActivationError);
			StaticHolder147.c7a1a9740546d30ca00a756c9557b3f31(StringPool.ReadString(12429));
			if (HasInternetConnection)
			{
				StaticHolder147.c7a1a9740546d30ca00a756c9557b3f31(StringPool.ReadString(12474));
				StatusCode status = (StatusCode)ConstantPool.ReadInt32(3660);
				// A statusCode of 0 keeps the ConstantPool default. GetActivationState passes -1,
				// which is cast directly to StatusCode.
				if (statusCode != 0)
					status = (StatusCode)statusCode;
				LicenseToken token = new LicenseToken(account, activationKey, machineId, status);
				token.Verified = verified;
				string tokenText = token.Token;
				UserAgent = SingletonHolder64.c7a1a9740546d30ca00a756c9557b3f31();
				// Replaces the instance headers with ones derived from the token, so every later
				// request on this instance also carries them.
				Headers = new HeaderBuilder(tokenText).Headers;
				StaticHolder147.c7a1a9740546d30ca00a756c9557b3f31(StringPool.ReadString(12531));
				// Posts the UTF-8 token to "last200", resolved against BaseUri. With no BaseUri,
				// new Uri("last200") throws inside Post, and the exchange takes the failure branch
				// below.
				var result = Post("last200", Encoding.UTF8.GetBytes(tokenText));
				if (!result.Succeeded)
				{
					Probe070.c7a1a9740546d30ca00a756c9557b3f31(StringPool.ReadString(12724));
					error.IsRecoverable = ConstantPool.ReadInt32(3664) != 0;
					error.ErrorType = (ErrorTypes)ConstantPool.ReadInt32(3668);
					error.Message = ErrorMessageCatalog.Instance.GetLocalizedMessage((ErrorTypes)ConstantPool.ReadInt32(3672));
				}
				else
				{
					StaticHolder147.c7a1a9740546d30ca00a756c9557b3f31("Done");
					ActivationResponse response = SingletonHolder112.Handler;
					// Defaults used if decoding throws: the flag from ConstantPool, a null payload
					// and KeyBytesHolder.KeyBytes as key. response also keeps
					// SingletonHolder112.Handler in that case, so it is not necessarily null after
					// an exception.
					Tuple<bool, byte[], byte[]> decoded = new Tuple<bool, byte[], byte[]>(ConstantPool.ReadInt32(3676) != 0, null, KeyBytesHolder.KeyBytes);
					try
					{
						// The reply is read fully, passed through SingletonHolder0232, then split
						// by the token into a flag, a payload and key bytes. The payload is
						// decrypted to JSON and deserialized into ActivationResponse. Any
						// exception in this chain is swallowed and the defaults above remain.
						decoded = token.c350d01794b2efe2c5671b15e8ba569f5(SingletonHolder0232.c7a1a9740546d30ca00a756c9557b3f31(StreamHelper.ReadAllBytes(result.ResponseStream, ConstantPool.ReadInt32(3680) != 0)));
						string payload = token.DecryptPayload(decoded.Item2);
						response = JsonConvert.DeserializeObject<ActivationResponse>(payload);
					}
					catch (Exception)
					{
						Probe070.c7a1a9740546d30ca00a756c9557b3f31("Exception: ProtectionException, because"
							+ "Maybe server is returning not Base64, but NXLL heder?");
					}
					// Rejection means a false flag, no response, or a nonzero server ErrorCode.
					if (!decoded.Item1 || response == null || response.ErrorCode != 0)
					{
						Probe070.c7a1a9740546d30ca00a756c9557b3f31(StringPool.ReadString(12941));
						if ((int)status == ConstantPool.ReadInt32(3684) && LicenseManager.Instance.LoadLicense() == null)
						{
							error.IsRecoverable = ConstantPool.ReadInt32(3688) != 0;
							error.ErrorType = (ErrorTypes)ConstantPool.ReadInt32(3692);
						}
						else if (response != null && response.ErrorCode == ConstantPool.ReadInt32(3696))
						{
							// For this one server code, a file under ApplicationData is deleted.
							// Its path is combined from five parts placed at ConstantPool indices,
							// so their order comes from those indices. Any exception while
							// building the path or deleting the file moves to the catch and its
							// error values.
							Probe070.c7a1a9740546d30ca00a756c9557b3f31("App checker error!");
							try
							{
								string checkerPath
									= Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
								string[] pathParts = new string[ConstantPool.ReadInt32(3704)];
								pathParts[ConstantPool.ReadInt32(3708)] = checkerPath;
								pathParts[ConstantPool.ReadInt32(3712)] = StaticHolder43.c7a1a9740546d30ca00a756c9557b3f31();
								pathParts[ConstantPool.ReadInt32(3716)] = Holder94.c7a1a9740546d30ca00a756c9557b3f31();
								pathParts[ConstantPool.ReadInt32(3720)] = StringPool.ReadString(9192);
								pathParts[ConstantPool.ReadInt32(3724)] = ".lcheck";
								checkerPath = Path.Combine(pathParts);
								System.IO.File.Delete(checkerPath);
								error.IsRecoverable = ConstantPool.ReadInt32(3728) != 0;
							}
							catch
							{
								Probe070.c7a1a9740546d30ca00a756c9557b3f31("Error: Coudn't delete app checker file!");
								error.IsRecoverable = ConstantPool.ReadInt32(3732) != 0;
								error.ErrorType = (ErrorTypes)ConstantPool.ReadInt32(3736);
							}
						}
						else
						{
							error.IsRecoverable = ConstantPool.ReadInt32(3740) != 0;
							// ServerErrorType is set only when ErrorCode is a defined
							// ServerErrorTypes value. The message prefers LocalizedMessage, then
							// Message, then the catalog. This branch reads ErrorInfo whenever
							// response is non-null, so it expects ErrorInfo to be present.
							if (response != null && Enum.IsDefined(typeof(ServerErrorTypes), (object)response.ErrorCode))
							{
								error.ServerErrorType = (ServerErrorTypes)response.ErrorCode;
							}
							error.ErrorType = (ErrorTypes)ConstantPool.ReadInt32(3744);
							if (response == null)
								error.Message = ErrorMessageCatalog.Instance.GetLocalizedMessage((ErrorTypes)ConstantPool.ReadInt32(3748));
							else
								error.Message = !string.IsNullOrEmpty(response.ErrorInfo.LocalizedMessage) ? response.ErrorInfo.LocalizedMessage :
									(!string.IsNullOrEmpty(response.ErrorInfo.Message) ?
									  response.ErrorInfo.Message :
									  ErrorMessageCatalog.Instance.GetLocalizedMessage((ErrorTypes)ConstantPool.ReadInt32(3752)));
						}
					}
					else
					{
						StaticHolder147.c7a1a9740546d30ca00a756c9557b3f31("Last200Error: 0 Exception: No exception");
						// Even after a successful decode, a reply without a License is an error.
						var license = response.License;
						if (license == null)
						{
							Probe070.c7a1a9740546d30ca00a756c9557b3f31("Error, cuz last200 was returned null!");
							error.IsRecoverable = ConstantPool.ReadInt32(3756) != 0;
							error.ErrorType = (ErrorTypes)ConstantPool.ReadInt32(3760);
							error.Message = ErrorMessageCatalog.Instance.GetLocalizedMessage((ErrorTypes)ConstantPool.ReadInt32(3764));
						}
						else
						{
							StaticHolder147.c7a1a9740546d30ca00a756c9557b3f31("Last200 isn't null.");
							// The license is saved only when the signature over the payload checks
							// out with the returned key bytes and LicenseManager accepts the hash
							// of the license field. After saving, the trial store is passed to
							// ProtectedSingletonHolder122.
							bool signatureValid = token.VerifySignature(decoded.Item2, decoded.Item3);
							if (signatureValid && LicenseManager.Instance.VerifyHashDefault(license.c74ab57a5d9fea50b2042e7f9343201d5))
							{
								StaticHolder147.c7a1a9740546d30ca00a756c9557b3f31("Cached! ");
								LicenseManager.Instance.SaveLicense(response.License);
								ProtectedSingletonHolder122.c8a685312a744e0d10a534aae220781ef(TrialTimeStampStore.Instance);
								error.IsRecoverable = ConstantPool.ReadInt32(3768) != 0;
							}
							else
							{
								Probe070.c7a1a9740546d30ca00a756c9557b3f31("Not Cached!");
								error.IsRecoverable = ConstantPool.ReadInt32(3772) != 0;
								error.ErrorType = (ErrorTypes)ConstantPool.ReadInt32(3776);
								error.Message = ErrorMessageCatalog.Instance.GetLocalizedMessage((ErrorTypes)ConstantPool.ReadInt32(3780));
							}
						}
					}
				}
				StaticHolder147.c7a1a9740546d30ca00a756c9557b3f31("Sent!");
				// Both online outcomes, success and error, are marshalled here.
				IntPtr errorPointer = Marshal.AllocHGlobal(Marshal.SizeOf(error));
				Marshal.StructureToPtr(error, errorPointer, false);
				return errorPointer.ToInt64();
			}
			// Offline: no request is sent, and the error comes from ConstantPool and the message
			// catalog.
			Probe070.c7a1a9740546d30ca00a756c9557b3f31("I'm Offline. Last200 isn't transfered..");
			error.IsRecoverable = ConstantPool.ReadInt32(3788) != 0;
			error.ErrorType = (ErrorTypes)ConstantPool.ReadInt32(3792);
			error.Message = ErrorMessageCatalog.Instance.GetLocalizedMessage((ErrorTypes)ConstantPool.ReadInt32(3796));
			IntPtr offlinePointer = Marshal.AllocHGlobal(Marshal.SizeOf(error));
			Marshal.StructureToPtr(error, offlinePointer, false);
			return offlinePointer.ToInt64();
		}

		/// <summary>
		/// Classifies the stored license into a ConstantPool code. Before reading, it runs at most
		/// one activation exchange per 15 seconds across all instances: calls at t=0 and t=16 send,
		/// but one at t=10 does not. The timestamp is set before sending, so a failed exchange
		/// still starts a new window. The exchange runs while holding the lock, so concurrent
		/// callers wait for it, including its connection probes.
		/// </summary>
		private int GetActivationState
			(int reserved1 = -1,
			 int reserved2 = -1,
			 int reserved3 = -1,
			 int reserved4 = -1,
			 int reserved5 = -1,
			 int reserved6 = -1,
			 int reserved7 = -1)
		{
			StaticHolder147.c7a1a9740546d30ca00a756c9557b3f31(StringPool.ReadString(13639));
			bool? trialFlag = null;
			int? versionState = null;
			lock(syncRoot)
			{
				StaticHolder147.c7a1a9740546d30ca00a756c9557b3f31(StringPool.ReadString(13682));
				if(ActivationClient.lastActivationCheck == null
					 || (DateTime.Now - ActivationClient.lastActivationCheck.Value).TotalSeconds > 15)
				{
					ActivationClient.lastActivationCheck = DateTime.Now;
					var ignored = SendActivationRequest(null, null, null, null, -1, -1);
				}
				StaticHolder147.c7a1a9740546d30ca00a756c9557b3f31(StringPool.ReadString(13755));
			}

			// Each GetLicenseField call loads and deserializes the license again. No expiry field,
			// including no stored license, returns a ConstantPool code straight away.
			var expiry = GetLicenseField(ConstantPool.ReadInt32(3832));
			var trialValue = GetLicenseField(ConstantPool.ReadInt32(3864));
			var requiredVersion = GetLicenseField(ConstantPool.ReadInt32(3896));
			if (expiry == null) { return ConstantPool.ReadInt32(3928); }

			if (trialValue != null)
			{
				// trialFlag stays null when there is no trial field. Otherwise its value depends
				// on StaticHolder93's test of that field and on SharedHolder39.
				if (!StaticHolder93.c7a1a9740546d30ca00a756c9557b3f31(trialValue))
					trialFlag = ConstantPool.ReadInt32(3932) != 0;
				else if (SharedHolder39.c7a1a9740546d30ca00a756c9557b3f31())
					trialFlag = ConstantPool.ReadInt32(3936) != 0;
				else
					trialFlag = ConstantPool.ReadInt32(3940) != 0;
			}

			if (requiredVersion != null)
			{
				// Probe075 must return text that Version can parse, or this constructor throws out
				// of the method.
				Version currentVersion = new Version(Probe075.c7a1a9740546d30ca00a756c9557b3f31());
				string versionText = string.Empty;
				Version minimumVersion = AppVersionHolder.AppVersion;
				// SingletonHolder032's test against a StringPool string decides the path: either
				// the field text is trimmed as is, or that string is first replaced with another.
				// Both paths then trim one ConstantPool char.
				if (!SingletonHolder032.c8a685312a744e0d10a534aae220781ef(requiredVersion.ToString(), StringPool.ReadString(13826)))
				{
					string rawText = requiredVersion.ToString();
					char[] trimChars = new char[ConstantPool.ReadInt32(3944)];
					trimChars[ConstantPool.ReadInt32(3948)] = (char)ConstantPool.ReadInt32(3952);
					versionText = SingletonHolder095.c8a685312a744e0d10a534aae220781ef(rawText, trimChars);
				}
				else
				{
					string replacedText = requiredVersion.ToString().Replace(StringPool.ReadString(13826), StringPool.ReadString(13829));
					char[] trimChars = new char[ConstantPool.ReadInt32(3956)];
					trimChars[ConstantPool.ReadInt32(3960)] = (char)ConstantPool.ReadInt32(3964);
					versionText = SingletonHolder095.c8a685312a744e0d10a534aae220781ef(replacedText, trimChars);
				}

				// If parsing fails, versionState stays null and the outcome falls back to
				// trialFlag or the default codes.
				if (Version.TryParse(versionText, out minimumVersion))
				{
					// When SharedHolder39 is true an equal version passes (>=); otherwise it must
					// be strictly newer (>). For current 2.1 against minimum 2.1, the first branch
					// yields the 3972 code and the second the 3976 code.
					if (SharedHolder39.c7a1a9740546d30ca00a756c9557b3f31())
					{
						versionState = currentVersion >= minimumVersion
							? ConstantPool.ReadInt32(3972) : ConstantPool.ReadInt32(3968);
					}
					else
					{
						versionState = currentVersion > minimumVersion
							? ConstantPool.ReadInt32(3980) : ConstantPool.ReadInt32(3976);
					}
				}
				else
				{
					Probe070.c7a1a9740546d30ca00a756c9557b3f31(StringPool.ReadString(13848));
				}
			}

			long expiryValue = Convert.ToInt64(expiry);
			// For the ConstantPool expiry sentinel the precedence is trialFlag, then versionState,
			// then a default code. The expiry date branch below follows the same order.
			if(expiryValue == ConstantPool.ReadInt32(3984))
			{
				if (trialFlag.HasValue)
				{
					return !trialFlag.Value ? ConstantPool.ReadInt32(3988) : ConstantPool.ReadInt32(3992);
				}
				if (versionState.HasValue)
				{
					return versionState.Value;
				}
				return ConstantPool.ReadInt32(3996);
			}

			// Probe148 combines expiryValue with this fixed UTC base date, and SharedHolder30
			// compares the result with local DateTime.Now.
			var baseDate = new DateTime(1899, 12, 30, 0, 0, 0, 0, DateTimeKind.Utc);
			DateTime expiryDate = Probe148.c7a1a9740546d30ca00a756c9557b3f31(ref baseDate, expiryValue);
			if (SharedHolder30.c7a1a9740546d30ca00a756c9557b3f31(expiryDate, DateTime.Now))
			{
				if (trialFlag.HasValue)
				{
					return !trialFlag.Value ? ConstantPool.ReadInt32(4032) : ConstantPool.ReadInt32(4036);
				}
				if (versionState.HasValue)
				{
					return versionState.Value;
				}
				return ConstantPool.ReadInt32(4040);
			}
			return ConstantPool.ReadInt32(4044);
		}

		/// <summary>
		/// Maps an index to one of nine LicenseDocument fields. Index 0 is fixed and the other
		/// eight indices come from ConstantPool, tested in order with the first match winning. No
		/// stored license or an unmatched index returns null. The reserved parameters are ignored.
		/// </summary>
		private object GetLicenseField(int fieldIndex, bool reserved1 = false, bool reserved2 = false, bool reserved3 = false, bool reserved4 = false, bool reserved5 = false, bool reserved6 = false, bool reserved7 = false)
		{
			string format = StringPool.ReadString(13945);
			object[] formatArgs = new object[ConstantPool.ReadInt32(4048)];
			formatArgs[ConstantPool.ReadInt32(4052)] = fieldIndex;
			SingletonHolder242.c7a1a9740546d30ca00a756c9557b3f31(format, formatArgs);
			byte[] licenseData = LicenseManager.Instance.LoadLicense();
			if (licenseData == null)
			{
				return null;
			}
			LicenseDocument license = JsonConvert.DeserializeObject<LicenseDocument>(Encoding.UTF8.GetString(licenseData));
			if (fieldIndex == 0)
			{
				return license.ca8f42623779bff52373ecd6d19beb10d;
			}
			if (fieldIndex == ConstantPool.ReadInt32(4056))
			{
				return license.cde11b4f68c1aafa51cf16ad943f85bc0;
			}
			if (fieldIndex == ConstantPool.ReadInt32(4060))
			{
				return license.caa7ba5d52af0068287bc7a7a5653fc98;
			}
			if (fieldIndex == ConstantPool.ReadInt32(4064))
			{
				return license.cf0500819733d5cea359928fa8cb94381;
			}
			if (fieldIndex == ConstantPool.ReadInt32(4068))
			{
				return license.cd5f905e9a9ad171c1776798e6a8a8159;
			}
			if (fieldIndex == ConstantPool.ReadInt32(4072))
			{
				return license.cbcb15dd7db728a5aa93afe94c5032a2e;
			}
			if (fieldIndex == ConstantPool.ReadInt32(4076))
			{
				return license.c10d9a9d863d6e115a87f550745556f62;
			}
			if (fieldIndex == ConstantPool.ReadInt32(4080))
			{
				return license.cfb0a023694a7091616111481e84837c9;
			}
			if (fieldIndex == ConstantPool.ReadInt32(4084))
			{
				return license.cf6457ba2f17772f590f635588befa0b0;
			}
			return null;
		}

		/// <summary>
		/// Pointer values at or below the ConstantPool threshold return before anything is read.
		/// GetActivationState is called twice, and each call may start an activation exchange if 15
		/// seconds have passed, so the two calls can see different states.
		/// </summary>
		private bool UpdateTrialPeriod(long trialInfoPointer, int reserved1 = 0, int reserved2 = 0, int reserved3 = 0, int reserved4 = 0, int reserved5 = 0, int reserved6 = 0, int reserved7 = 0)
		{
			StaticHolder147.c7a1a9740546d30ca00a756c9557b3f31(StringPool.ReadString(14004));
			if (trialInfoPointer <= ConstantPool.ReadInt32(4088))
			{
				return ConstantPool.ReadInt32(4092) != 0;
			}
			if (GetActivationState() == ConstantPool.ReadInt32(4124))
			{
				Probe012.c7a1a9740546d30ca00a756c9557b3f31(StringPool.ReadString(14049));
				return ConstantPool.ReadInt32(4128) != 0;
			}
			if (GetActivationState() == ConstantPool.ReadInt32(4160))
			{
				Probe012.c7a1a9740546d30ca00a756c9557b3f31(StringPool.ReadString(14162));
				return ConstantPool.ReadInt32(4164) != 0;
			}
			object expiry = GetLicenseField(ConstantPool.ReadInt32(4168));
			if (expiry != null)
			{
				long expiryValue = Convert.ToInt64(expiry);
				DateTime baseDate = new DateTime(ConstantPool.ReadInt32(4200), ConstantPool.ReadInt32(4204), ConstantPool.ReadInt32(4208), ConstantPool.ReadInt32(4212), ConstantPool.ReadInt32(4216), ConstantPool.ReadInt32(4220), ConstantPool.ReadInt32(4224), (DateTimeKind)ConstantPool.ReadInt32(4228));
				DateTime expiryDate = Probe148.c7a1a9740546d30ca00a756c9557b3f31(ref baseDate, expiryValue);
				if (SingletonHolder45.c7a1a9740546d30ca00a756c9557b3f31(expiryDate, DateTime.Now))
				{
					Probe012.c7a1a9740546d30ca00a756c9557b3f31(StringPool.ReadString(14255));
					return ConstantPool.ReadInt32(4232) != 0;
				}
			}
			// The pointer must address a marshalled AllaRo TrialType; values at or below the pool
			// threshold were rejected above, before this read.
			TrialType trialInfo = (TrialType)Marshal.PtrToStructure(new IntPtr(trialInfoPointer), typeof(TrialType));
			// elapsed is the time since a ConstantPool base date, converted by
			// SingletonHolder1203. It anchors the end value that is stored.
			TimeSpan sinceBase = DateTime.Now - new DateTime(ConstantPool.ReadInt32(4236), ConstantPool.ReadInt32(4240), ConstantPool.ReadInt32(4244), ConstantPool.ReadInt32(4248), ConstantPool.ReadInt32(4252), ConstantPool.ReadInt32(4256), ConstantPool.ReadInt32(4260), (DateTimeKind)ConstantPool.ReadInt32(4264));
			long elapsed = (long)SingletonHolder1203.c7a1a9740546d30ca00a756c9557b3f31(ref sinceBase);
			long trialEnd = ConstantPool.ReadInt32(4268);
			long trialDuration = ConstantPool.ReadInt32(4272);
			// The five tests are independent ifs, so when several match, the last match sets
			// trialEnd and trialDuration. For example, if Holder48 and Holder039 both match,
			// Holder039's values are kept. If none match, the ConstantPool defaults are kept.
			if (Holder48.c7a1a9740546d30ca00a756c9557b3f31(ref trialInfo))
			{
				trialEnd = elapsed + ConstantPool.ReadInt32(4276);
				trialDuration = ConstantPool.ReadInt32(4280);
			}
			if (SingletonHolder12.c7a1a9740546d30ca00a756c9557b3f31(ref trialInfo))
			{
				trialEnd = elapsed + ConstantPool.ReadInt32(4284);
				trialDuration = ConstantPool.ReadInt32(4288);
			}
			if (SharedHolder68.c7a1a9740546d30ca00a756c9557b3f31(ref trialInfo))
			{
				trialEnd = elapsed + ConstantPool.ReadInt32(4292) + ConstantPool.ReadInt32(4296);
				trialDuration = ConstantPool.ReadInt32(4300);
			}
			if (Holder039.c7a1a9740546d30ca00a756c9557b3f31(ref trialInfo))
			{
				trialEnd = elapsed + ConstantPool.ReadInt32(4304);
				trialDuration = ConstantPool.ReadInt32(4308);
			}
			if (SingletonHolder077.c7a1a9740546d30ca00a756c9557b3f31(ref trialInfo))
			{
				trialEnd = elapsed + SingletonHolder1183.c7a1a9740546d30ca00a756c9557b3f31(ref trialInfo);
				trialDuration = SingletonHolder1183.c7a1a9740546d30ca00a756c9557b3f31(ref trialInfo);
			}
			// Writes the computed end and duration into TrialTimeStampStore through
			// StaticHolder86.
			StaticHolder86.c8a685312a744e0d10a534aae220781ef(TrialTimeStampStore.Instance, trialEnd, trialDuration, ConstantPool.ReadInt32(4312) != 0);
			StaticHolder147.c7a1a9740546d30ca00a756c9557b3f31(StringPool.ReadString(14348));
			return ConstantPool.ReadInt32(4316) != 0;
		}

		/// <summary>
		/// Reads the stored (end, duration) pair; if either equals its ConstantPool sentinel, a
		/// fixed pair is returned. Otherwise offset = end - elapsed and remaining = duration -
		/// offset. For end 1000, elapsed 400 and duration 900: offset 600, remaining 300. The first
		/// value is remaining scaled by one ConstantPool double, or by a second one when that
		/// rounds to 0. The second value is duration divided by a ConstantPool int, using integer
		/// division.
		/// </summary>
		private Tuple<int, int> GetTrialRemaining(int reserved1 = 0, int reserved2 = 0, int reserved3 = 0, int reserved4 = 0, int reserved5 = 0, int reserved6 = 0, int reserved7 = 0, int reserved8 = 0)
		{
			StaticHolder147.c7a1a9740546d30ca00a756c9557b3f31(StringPool.ReadString(14395));
			Tuple<long, long> times = SingletonHolder1503.c8a685312a744e0d10a534aae220781ef(TrialTimeStampStore.Instance);
			if (times.Item1 == ConstantPool.ReadInt32(4320) || times.Item2 == ConstantPool.ReadInt32(4324))
			{
				return new Tuple<int, int>(ConstantPool.ReadInt32(4328), ConstantPool.ReadInt32(4332));
			}
			TimeSpan sinceBase = DateTime.Now - new DateTime(ConstantPool.ReadInt32(4336), ConstantPool.ReadInt32(4340), ConstantPool.ReadInt32(4344), ConstantPool.ReadInt32(4348), ConstantPool.ReadInt32(4352), ConstantPool.ReadInt32(4356), ConstantPool.ReadInt32(4360), (DateTimeKind)ConstantPool.ReadInt32(4364));
			long elapsed = (long)SingletonHolder1203.c7a1a9740546d30ca00a756c9557b3f31(ref sinceBase);
			long offset = times.Item1 - elapsed;
			long remaining = times.Item2 - offset;
			int minutes = (int)Holder004.c7a1a9740546d30ca00a756c9557b3f31(remaining / ConstantPool.ReadDouble(4368));
			if (minutes == 0)
			{
				minutes = (int)StaticHolder127.c7a1a9740546d30ca00a756c9557b3f31(remaining / ConstantPool.ReadDouble(4376));
			}
			int days = (int)(times.Item2 / ConstantPool.ReadInt32(4384));
			StaticHolder147.c7a1a9740546d30ca00a756c9557b3f31(StringPool.ReadString(14436));
			return new Tuple<int, int>(minutes, days);
		}

		/// <summary>
		/// Same read as ReadTrialTimes, but a sentinel in either slot is replaced by a fixed
		/// ConstantPool pair.
		/// </summary>
		private Tuple<long, long> GetTrialTimes(int reserved1 = 0, int reserved2 = 0, int reserved3 = 0, int reserved4 = 0, int reserved5 = 0, int reserved6 = 0, int reserved7 = 0, int reserved8 = 0, int reserved9 = 0)
		{
			StaticHolder147.c7a1a9740546d30ca00a756c9557b3f31(StringPool.ReadString(14477));
			Tuple<long, long> times = SingletonHolder1503.c8a685312a744e0d10a534aae220781ef(TrialTimeStampStore.Instance);
			if (times.Item1 == ConstantPool.ReadInt32(4388) || times.Item2 == ConstantPool.ReadInt32(4392))
			{
				return new Tuple<long, long>(ConstantPool.ReadInt32(4396), ConstantPool.ReadInt32(4400));
			}
			StaticHolder147.c7a1a9740546d30ca00a756c9557b3f31(StringPool.ReadString(14524));
			return new Tuple<long, long>(times.Item1, times.Item2);
		}

		/// <summary>
		/// Returns the stored pair as is, with no sentinel check.
		/// </summary>
		private Tuple<long, long> ReadTrialTimes
			(int reserved1 = 0,
			 int reserved2 = 0,
			 int reserved3 = 0,
			 int reserved4 = 0,
			 int reserved5 = 0,
			 int reserved6 = 0,
			 int reserved7 = 0,
			 int reserved8 = 0,
			 int reserved9 = 0,
			 int reserved10 = 0,
			 int reserved11 = 0,
			 int reserved12 = 0)
			{
				var times = SingletonHolder1503.c8a685312a744e0d10a534aae220781ef(TrialTimeStampStore.Instance);
				return times;
			}

		private bool SaveCredentials(string name, string value, int reserved2 = 0, int reserved3 = 0, int reserved4 = 0, int reserved5 = 0, int reserved6 = 0, int reserved7 = 0, int reserved8 = 0, int reserved9 = 0, int reserved10 = 0, int reserved11 = 0, int reserved12 = 0)
		{
			// Only name and value are used; the other parameters are ignored, and the flag comes
			// from ConstantPool.
			return EncryptedSettingsStore.Instance.SaveSecure(name, value, ConstantPool.ReadInt32(4404) != 0);
		}

		private Tuple<string, string> LoadCredentials(string name, int reserved1 = 0, int reserved2 = 0, int reserved3 = 0, int reserved4 = 0, int reserved5 = 0, int reserved6 = 0, int reserved7 = 0, int reserved8 = 0, int reserved9 = 0, int reserved10 = 0, int reserved11 = 0, int reserved12 = 0)
		{
			return EncryptedSettingsStore.Instance.LoadCredentials(name);
		}

		private Tuple<string, int> DecodeRecord(string name, int index, int reserved2 = 0, int reserved3 = 0, int reserved4 = 0, int reserved5 = 0, int reserved6 = 0, int reserved7 = 0, int reserved8 = 0, int reserved9 = 0, int reserved10 = 0, int reserved11 = 0, int reserved12 = 0, int reserved13 = 0)
		{
			return EncryptedSettingsStore.Instance.DecodeRecord(name, index);
		}

		private Int64 GetUsageSeconds(int reserved1=0, int reserved2 = 0, int reserved3 = 0, int reserved4 = 0, int reserved5 = 0, int reserved6 = 0, int reserved7 = 0, int reserved8 = 0, int reserved9 = 0, int reserved10 = 0, int reserved11 = 0, int reserved12 = 0, int reserved13 = 0, int reserved14 = 0)
		{
			return StaticHolder62.c8a685312a744e0d10a534aae220781ef(TrialTimeStampStore.Instance);
		}

		/// <summary>
		/// Encodes the text as UTF-8, escapes it, and turns the bytes back into text with the
		/// encoding from SingletonHolder061. null gives null, and an empty string gives empty text.
		/// </summary>
		public static String EncodeText(String text)
		{
			if (text == null)
			{
				return null;
			}

			byte[] bytes = Encoding.UTF8.GetBytes(text);

			return SingletonHolder061.c7a1a9740546d30ca00a756c9557b3f31().GetString(Escape(bytes, 0, bytes.Length, true));
		}

		public static String EncodeBytes(byte[] buffer)
		{
			if (buffer == null)
			{
				return null;
			}

			return SingletonHolder061.c7a1a9740546d30ca00a756c9557b3f31().GetString(Escape(buffer, 0, buffer.Length, true));
		}

		/// <summary>
		/// EscapeBytes returns its input array when nothing needs escaping. With alwaysCopy that
		/// array is cloned, so the caller never shares the input array.
		/// </summary>
		private static byte[] Escape(byte[] buffer, int offset, int count, bool alwaysCopy)
		{
			byte[] escaped = EscapeBytes(buffer, offset, count);

			if (alwaysCopy && escaped != null && escaped == buffer)
			{
				return (byte[])escaped.Clone();
			}

			return escaped;
		}

		/// <summary>
		/// Works in two passes: the first counts bytes that need work, the second fills an array of
		/// count + unsafeCount × factor. Each byte is treated as a char from 0 to 255. A replaced
		/// char becomes one byte; other rejected bytes become a marker byte and two hex digits. For
		/// example 0xC3 gives nibbles 12 and 3, so ToHexDigit(12) and '3'.
		/// </summary>
		private static byte[] EscapeBytes(byte[] buffer, int offset, int count)
		{
			int replacedCount = 0;

			int unsafeCount = 0;

			for (int i = 0; i < count; i++)
			{
				var character = (char)buffer[offset + i];

				if (character == ConstantPool.ReadInt32(4436))
				{
					replacedCount++;
				}
				else
				if (!IsSafeChar(character))
				{
					unsafeCount++;
				}
			}

			if (replacedCount == 0 && unsafeCount == 0)
			{
				return buffer;
			}

			byte[] result = new byte[count + unsafeCount * ConstantPool.ReadInt32(4452)];
			int position = 0;
			for (int i = 0; i < count; ++i)
			{
				byte value = buffer[offset + i];
				var character = (char)value;

				if (IsSafeChar(character))
				{
					result[position++] = value;
				}
				else
				if (character == ConstantPool.ReadInt32(4468))
				{
					result[position++] = (byte)ConstantPool.ReadInt32(4476);
				}
				else
				{
					result[position++] = (byte)ConstantPool.ReadInt32(4484);
					result[position++] = (byte)ToHexDigit((value >> 4) & 0xF);
					result[position++] = (byte)ToHexDigit(value & 0xF);
				}
			}

			return result;
		}

		/// <summary>
		/// ASCII digits and letters are accepted directly. Other chars are judged by their offset
		/// from a ConstantPool base: offsets 0, 1, 2, 5 and 6 share one result, 3 and 4 another,
		/// and anything else depends on equality with one more ConstantPool char. Bytes above 0x7F
		/// are never letters or digits, so they always reach these tests.
		/// </summary>
		private static bool IsSafeChar(char character)
		{
			if (
				((character >= '0') && (character <= '9'))
				|| ((character >= 'A') && (character <= 'Z'))
				||  ((character >= 'a') && (character <= 'z'))
			     )
			{
				return true;
			}

			if (character != ConstantPool.ReadInt32(4540))
			{
				switch (character - ConstantPool.ReadInt32(4544))
				{
					case 0:
					case 1:
					case 2:
					case 5:
					case 6:
						return ConstantPool.ReadInt32(4548) != 0;
					case 3:
					case 4:
						return ConstantPool.ReadInt32(4560) != 0;
					default:
						if (character != ConstantPool.ReadInt32(4552))
						{
							return ConstantPool.ReadInt32(4560) != 0;
						}
						return ConstantPool.ReadInt32(4556) != 0;
				}
			}

			return ConstantPool.ReadInt32(4564) != 0;
		}

		/// <summary>
		/// Expects 0 to 15, which callers ensure with &amp; 0xF. Values 0 to 9 map to '0' to '9';
		/// 10 to 15 are offsets from a ConstantPool base char.
		/// </summary>
		private static char ToHexDigit(int value)
		{
			if (value <= 9)
			{
				return (char)(('0' + value));
			}

			return (char)(value - 10 + ConstantPool.ReadInt32(4580));
		}

		/// <summary>
		/// A null buffer with count 0 returns null; a null buffer with any other count throws.
		/// offset may equal Length, and offset + count must not pass Length: for Length 10, offset
		/// 8 and count 3, 11 &gt; 10 throws.
		/// </summary>
		private static byte[] EscapeRange(byte[] buffer, int offset, int count)
		{
			if (buffer == null)
			{
				if (count == 0)
				{
					return null;
				}
			}

			if (buffer == null)
			{
				throw new ArgumentNullException("buffer");
			}

			if ((offset < 0) || (offset > buffer.Length))
			{
				throw new ArgumentOutOfRangeException("index");
			}

			if ((count < 0) || (offset + count > buffer.Length))
			{
				throw new ArgumentOutOfRangeException("size");
			}

			return Escape(buffer, offset, count, true);
		}

		#region Asynchronous Event Wrappers
		public event EventHandler<StreamResultEventArgs> DownloadCompleted;
		private void OnDownloadCompleted(StreamResultEventArgs args)
		{
			// Copying the delegate first means a handler removed between the null check and the
			// call cannot cause a NullReferenceException. The same pattern is used for the other
			// two events.
			var handler = DownloadCompleted;
			if(handler != null) handler(this, args);
		}

		public event EventHandler<ProgressEventArgs> ProgressChanged;
		private void OnProgressChanged(long received, long total)
		{
			var handler = ProgressChanged;
			if(handler != null) handler(this, new ProgressEventArgs(received, total));
		}

		public event EventHandler<CompletedEventArgs> TransferFinished;
		private void OnTransferFinished()
		{
			var handler = TransferFinished;
			if(handler != null) handler(this, new CompletedEventArgs());
		}

		/// <summary>
		/// Runs key and value each through Probe087 and joins them as key=value. BuildRequestQuery
		/// then joins these pairs with its separator.
		/// </summary>
		private static string FormatPair(KeyValuePair<String, String> pair)
		{
			return string.Concat
				(Probe087.c7a1a9740546d30ca00a756c9557b3f31(pair.Key), "=",
				Probe087.c7a1a9740546d30ca00a756c9557b3f31(pair.Value));
		}
		#endregion
	}
}
