/*
 * Builds and uploads feedback reports, and keeps a saved feedback form in the current user's
 * registry. SubmitFeedback fills a ReportPayload from its arguments and the environment,
 * gzip-compresses the JSON as the "_feedback" part next to any screenshot streams, and hands a
 * multipart body to the shared client. The handler wired in the constructor receives the upload's
 * outcome and raises SendFeedbackCompleted. Form data is stored as gzip-compressed JSON in a
 * binary registry value, together with a SHA-1 hex digest in Hash. LoadFormData returns the record
 * only when that digest still matches.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using System.IO;
using ElbeTor;
using ElbeTor.DMFeedback;
using ElbeTor.DMFeedback.API;
using ElbeTor.DMFeedback.Data;
using System.IO.Compression;
using System.Security.Cryptography;
using ElbeTor.DMFeedback.API.Args;
using Microsoft.Win32;

namespace Holders
{
    internal class FeedbackSubmitter
    {
        #region "Properties"

        /// <summary>
        /// Raised from the client's completion handler with the upload's success flag, and raised
        /// whether the upload succeeded or failed.
        /// </summary>
        public event EventHandler<SendFeedbackCompletedEventArgs> SendFeedbackCompleted;

        /// <summary>
        /// One client serves every submission from this instance; CancelSending also goes through
        /// it.
        /// </summary>
        private ActivationClient _mWebUtils = new ActivationClient();

        private string ServerAddress = "https://feedback.mirotra.com";
        private string FormDataSecretKey = "FORM_DATA_SECRET_KEY";
        /// <summary>
        /// Every "com." is removed, not just a leading one, e.g. "com.example.app" becomes
        /// "example.app"; the result is used under Software\ in HKEY_CURRENT_USER.
        /// </summary>
        public string RegistrySubKey = DMEnvironment.Instance.ApplicationID.Replace("com.", "");
        /// <summary>
        /// Serves both as the registry value name for saved form data and as the last segment of
        /// the upload URL.
        /// </summary>
        private string FormDataFileName = "fdata.sav";
        #endregion

        #region "constructeur"

        public FeedbackSubmitter()
        {
            // Subscribed once per instance, so every upload this instance starts reports through
            // mWebUtils_DownloadDataCompleted.
            _mWebUtils.DownloadCompleted += mWebUtils_DownloadDataCompleted;
        }
        #endregion

        #region "Méthodes"
        protected virtual void OnSendFeedbackCompleted(SendFeedbackCompletedEventArgs e)
        {
            // Copying to a local first means a handler that unsubscribes between the check and the
            // call cannot cause a null invocation.
            EventHandler<SendFeedbackCompletedEventArgs> handler = SendFeedbackCompleted;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Results are not returned; callers learn the outcome only from SendFeedbackCompleted.
        /// Screenshots are keyed by file name, so two paths with the same name make Dictionary.Add
        /// throw before anything is sent, and a missing file throws from the FileStream
        /// constructor.
        /// </summary>
        public void SubmitFeedback(string name, string email, string title, string message, int kind, int reportedVersion = 0, List<string> screenshots = null, bool addUserInfo = true)
        {
            Dictionary<string, Stream> files = new Dictionary<string, Stream>();
            ReportPayload payload = new ReportPayload();
            payload.additional_info = DMEnvironment.Instance.DeviceIdentifier;
            payload.appName = DMEnvironment.Instance.ApplicationID;
            payload.user = name;
            payload.email = email;
            payload.desc = title;
            payload.report_type = kind.ToString();
            payload.issue_data = string.Empty;

            // For example, kind 2 with reportedVersion 5 sends the message as issue_data and "5"
            // as appVer, while kind 1 sends empty issue_data and "release".
            if (kind == 2 || kind == 4)
            {
                payload.issue_data = message;
            }
            payload.appVer = "release";
            if (kind == 2)
            {
                payload.appVer = reportedVersion.ToString();
            }

            if (addUserInfo)
            {
                // The field names do not describe their contents: log carries the stored contact,
                // sysinfo the system info report JSON, and preferences the serialized SystemInfo.
                payload.log = ReadStoredContact();
                payload.sysinfo = GetAppVersion();
                payload.preferences = SerializeSystemInfo();
            }
            else
            {
                payload.log = "";
                payload.sysinfo = "";
                payload.preferences = "";
            }

            // Elapsed time since the Unix epoch (UTC) truncated to whole milliseconds and sent as
            // text, e.g. 1.5 s gives "1500".
            TimeSpan t = DateTimeOffset.Now - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            long timestamp = (long) t.TotalMilliseconds;

            payload.date = timestamp.ToString();
            string reqString = JsonConvert.SerializeObject(payload);

            // The part holds gzip-compressed bytes, not plain JSON text.
            files.Add("_feedback", StringToMemoryStream(reqString));

            if (screenshots != null)
            {
                // FileShare.ReadWrite lets the screenshot be opened even while another handle
                // still has it open for writing.
                foreach (string s in screenshots)
                    files.Add(Path.GetFileName(s), new FileStream(s, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
            }

            MultipartFormBuilder req = new MultipartFormBuilder(ServerAddress, null, files);
            byte[] postData = req.Build();
            _mWebUtils.SetContentType(ServerAddress);
	        // Kinds 1 and 3 pass true as the client's final upload flag; all other kinds pass
	        // false.
	        bool sendByGet = kind == 1 || kind == 3;

	        // The target is ServerAddress + "/packages/" + application ID + "/fdata.sav".
	        _mWebUtils.StartUploadBytes(ServerAddress + "/packages/" + DMEnvironment.Instance.ApplicationID + "/" + FormDataFileName, postData, sendByGet);
        }

        public string GetAppVersion()
        {
            // The name says version, but it returns the whole system info report as JSON.
            string json = new HeaderBuilder.SystemInfoReport().Json;
            return json;
        }

        public string ReadStoredContact()
        {
            // Precedence: the contact file's full text if the file exists; on a read error, empty
            // without falling back; otherwise ContactEmail; otherwise empty.
            string contactFile = DMEnvironment.Instance.ContactFilePath;
            if (!string.IsNullOrEmpty(contactFile) && File.Exists(contactFile))
            {
                try
                {
                    using (FileStream stream = new FileStream(contactFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            return reader.ReadToEnd();
                        }
                    }
                }
                catch (Exception)
                {
                    System.Diagnostics.Debug.WriteLine("Failed to read the stored contact");
                    return string.Empty;
                }
            }

            string contact = DMEnvironment.Instance.ContactEmail;
            if (!string.IsNullOrEmpty(contact))
                return contact;

            return string.Empty;
        }

        public string SerializeSystemInfo()
        {
            return JsonConvert.SerializeObject(DMEnvironment.Instance.SystemInfo, Formatting.None);
        }

        internal void SaveFormData(FeedbackFormData formData)
        {
            // Hash is assigned before serializing, so the stored JSON carries the value
            // LoadFormData checks.
            formData.Hash = GetFormDataFamily(formData);
            // The caller's object is changed: its Hash is overwritten.
            string json = JsonConvert.SerializeObject(formData);
            // Uses the same gzip helper as uploads, so the registry value holds compressed bytes
            // that LoadFormData must decompress.
            byte[] aFileData = StringToMemoryStream(json).ToArray();
            SetRegistryKey(FormDataFileName, aFileData);
        }

        internal FeedbackFormData LoadFormData()
        {
            byte[] aFileData = GetRegistryKey(FormDataFileName);

            // Null means the subkey or value is missing, or the value is not binary, since "as
            // byte[]" yields null for other kinds.
            if (aFileData == null)
                return null;

            string json = Decompress(aFileData);
            FeedbackFormData feedbackFormData = JsonConvert.DeserializeObject<FeedbackFormData>(json);
            string familyShouldBe = GetFormDataFamily(feedbackFormData);
            // A stored Hash that differs from the recomputed one rejects the whole record rather
            // than returning partly matching data.
            return familyShouldBe == feedbackFormData.Hash ? feedbackFormData : null;
        }

        private string Decompress(byte[] str)
        {
            using (MemoryStream msStream = new MemoryStream(str))
            {
                using (GZipStream zipStream = new GZipStream(msStream, CompressionMode.Decompress))
                {
                    // Reads in 4096-byte chunks until Read returns 0, since the decompressed
                    // length is not known in advance.
                    byte[] buffer = new byte[4096];
                    using (MemoryStream memstrm = new MemoryStream())
                    {
                        int length;
                        do
                        {
                            length = zipStream.Read(buffer, 0, 4096);
                            if (length > 0)
                                memstrm.Write(buffer, 0, length);
                        } while (length > 0);

                        // UTF-8 matches the encoding StringToMemoryStream used when compressing.
                        return Encoding.UTF8.GetString(memstrm.ToArray());
                    }
                }
            }
        }

        private string GetFormDataFamily(FeedbackFormData p)
        {
            // The digest input is the object's ToString, then the fixed key field, then the
            // object's SignatureKey, so changing any of them invalidates stored records.
            string s = p.ToString() + FormDataSecretKey + p.SignatureKey;
            byte[] bytes =  Encoding.UTF8.GetBytes(s);
            HashAlgorithm hashFunction = SHA1.Create();
            byte[] data = hashFunction.ComputeHash(bytes);
            StringBuilder sBuilder = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                // "x2" gives two lowercase hex digits per byte, so the 20-byte SHA-1 result
                // becomes a 40-character string.
                sBuilder.Append(data[i].ToString("x2"));
            }
            return sBuilder.ToString();
        }

        private void SetRegistryKey(string key, byte[] content)
        {
            // Opens for writing and creates the subkey if it is absent. A failure is only logged,
            // so the save then does nothing without telling the caller.
            RegistryKey registry = Registry.CurrentUser.OpenSubKey("Software\\" + RegistrySubKey, true);
            if (registry == null)
            {
                try
                {
                    registry = Registry.CurrentUser.CreateSubKey("Software\\" + RegistrySubKey);
                }
                catch
                {
                    System.Diagnostics.Debug.WriteLine("Failed to create MiroTra store");
                }
            }

            if (registry != null)
            {
                try
                {
                    // A failed write is only logged; finally closes the key in both cases.
                    registry.SetValue(key, content, RegistryValueKind.Binary);
                }
                catch
                {
                    System.Diagnostics.Debug.WriteLine("Failed to store feedback in the MiroTra store");
                }
                finally
                {
                    registry.Close();
                }
            }
        }

        private byte[] GetRegistryKey(string key)
        {
            // Opened read-only, since loading never writes.
            RegistryKey registry = Registry.CurrentUser.OpenSubKey("Software\\" + RegistrySubKey, false);
            if (registry == null)
                return null;

            byte[] result = registry.GetValue(key, null) as byte[];
	        registry.Close();

            return result;
        }

        public void CancelSending()
        {
            _mWebUtils.SetStopped();
        }

        #endregion

        #region "Events"
        private void mWebUtils_DownloadDataCompleted(object sender, StreamResultEventArgs e)
        {
            // Failures are shown to the user with the client's error before completion is raised.
            if (!e.Succeeded)
            {
                object[] lastError = new object[] { e.Error };
                ElbeTorMessages.Error(ElbeTorMessages.CannotUploadFeedback, lastError);
            }

            OnSendFeedbackCompleted(new SendFeedbackCompletedEventArgs(e.Succeeded));
        }
        #endregion

        private MemoryStream StringToMemoryStream(string str)
        {
            byte[] compressedBuffer = Encoding.UTF8.GetBytes(str);
            MemoryStream ms = new MemoryStream();
            // leaveOpen is true so that closing the gzip stream flushes its remaining data and
            // footer without disposing ms; the bytes are complete only after that Close.
            GZipStream zipStream = new GZipStream(ms, CompressionMode.Compress, true);
            zipStream.Write(compressedBuffer, 0, compressedBuffer.Length);
            zipStream.Close();
            // Rewinding lets callers read from the start; ToArray, used by SaveFormData, ignores
            // the position anyway.
            ms.Seek(0, SeekOrigin.Begin);
            return ms;
        }
    }
}
