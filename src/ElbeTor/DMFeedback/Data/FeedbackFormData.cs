using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ElbeTor.DMFeedback.Data
{
    /// <summary>
    /// Saved and restored through SaveForm and LoadForm. The property names are the stored keys, so
    /// renaming one drops that value from forms saved earlier.
    /// </summary>
    public class FeedbackFormData
    {

        [JsonProperty]
        public String UserName { get; set; }

        [JsonProperty]
        public String UserEmail { get; set; }

        [JsonProperty]
        public String Description { get; set; }

        [JsonProperty]
        public int FeedbackType { get; set; }

        [JsonProperty]
        public int Rating { get; set; }

        [JsonProperty]
        public bool SendAnonymousInfo { get; set; }

        [JsonProperty]
        public bool IsSuccessful { get; set; }

        [JsonProperty]
        public bool IsFromClose { get; set; }

        [JsonProperty]
        public String Hash { get; set; }

        [JsonProperty]
        public List<string> AttachedFiles { get; set; }

        /// <summary>
        /// Not stored: the Hash of a form saved on another machine does not match here.
        /// </summary>
        [JsonIgnore]
        public String SignatureKey
        {
            get { return DMEnvironment.Instance.DeviceIdentifier; }
        }

        /// <summary>
        /// The text the Hash covers: every stored value but the Hash itself, one a line.
        /// </summary>
        public override String ToString()
        {
            return String.Join("\n", UserName, UserEmail, Description, FeedbackType, Rating, SendAnonymousInfo, IsSuccessful,
                IsFromClose, AttachedFiles == null ? null : String.Join("\n", AttachedFiles));
        }
    }
}
