/*
 * Describes the JSON body of an activation request for Newtonsoft.Json. Most members are nullable
 * or reference types marked to be skipped when null, so unset fields drop out of the payload. The
 * key and identifier1 members have no such setting and are written as null when unset.
 */
using Newtonsoft.Json;

namespace Holders
{
    internal class ActivationRequest
    {
        /// <summary>
        /// Because action is an int?, an unset action is left out rather than sent as 0.
        /// </summary>
        [JsonProperty("action", NullValueHandling = NullValueHandling.Ignore)]
        internal int? action { get; set; }


        [JsonProperty("key")]
        internal string key { get; set; }
       

        [JsonProperty("activation_id", NullValueHandling = NullValueHandling.Ignore)]
        internal long? activation_id { get; set; }


        [JsonProperty("license_id", NullValueHandling = NullValueHandling.Ignore)]
        internal long? license_id { get; set; }


        [JsonProperty("version", NullValueHandling = NullValueHandling.Ignore)]
        internal string version { get; set; }

        [JsonProperty("email", NullValueHandling = NullValueHandling.Ignore)]
        internal string email { get; set; }

        [JsonProperty("name", NullValueHandling = NullValueHandling.Ignore)]
        internal string name { get; set; }

        [JsonProperty("identifier1")]
        internal string identifier1 { get; set; }

        [JsonProperty("identifier2", NullValueHandling = NullValueHandling.Ignore)]
        internal string identifier2 { get; set; }

        [JsonProperty("reactivation", NullValueHandling = NullValueHandling.Ignore)]
        internal string reactivation { get; set; }

        [JsonProperty("reactivation_identifier", NullValueHandling = NullValueHandling.Ignore)]
        internal string reactivation_identifier { get; set; }

        /// <summary>
        /// Nests UpdatePreferences as an object under "additional", and leaves it out when null.
        /// </summary>
        [JsonProperty("additional", NullValueHandling = NullValueHandling.Ignore)]
        internal UpdatePreferences additional { get; set; }
    }
}
