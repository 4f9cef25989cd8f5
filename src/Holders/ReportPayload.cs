/*
 * Holds one report for JSON output under fixed lowercase keys. Json.NET writes each property under
 * the name in its attribute and leaves out most keys whose value is null.
 */
using Newtonsoft.Json;

namespace Holders
{
    /// <summary>
    /// The class and its properties are not public, so Json.NET writes a property only if it
    /// carries JsonProperty.
    /// </summary>
    [JsonObject]
    class ReportPayload
    {
        [JsonProperty(PropertyName = "email", NullValueHandling = NullValueHandling.Ignore)]
        internal string email { get; set; }

        [JsonProperty(PropertyName = "user",  NullValueHandling = NullValueHandling.Ignore)]
        internal string user { get; set; }

        [JsonProperty(PropertyName = "appName",  NullValueHandling = NullValueHandling.Ignore)]
        internal string appName { get; set; }

        [JsonProperty(PropertyName = "appVer",  NullValueHandling = NullValueHandling.Ignore)]
        internal string appVer { get; set; }

        [JsonProperty(PropertyName = "report_type",  NullValueHandling = NullValueHandling.Ignore)]
        internal string report_type { get; set; }

        [JsonProperty(PropertyName = "desc",  NullValueHandling = NullValueHandling.Ignore)]
        internal string desc { get; set; }

        [JsonProperty(PropertyName = "date",  NullValueHandling = NullValueHandling.Ignore)]
        internal string date { get; set; }

        /// <summary>
        /// Log, preferences and sysinfo keep the default null handling, so an unset value is still
        /// written, as "log": null.
        /// </summary>
        [JsonProperty(PropertyName = "log")]
        internal string log { get; set; }

        [JsonProperty(PropertyName = "preferences")]
        internal string preferences { get; set; }

        [JsonProperty(PropertyName = "sysinfo")]
        internal string sysinfo { get; set; }

        [JsonProperty(PropertyName = "issue_data",  NullValueHandling = NullValueHandling.Ignore)]
        internal string issue_data { get; set; }

        /// <summary>
        /// The rating is held as a string, so a rating of 5 is written as "5", not 5.
        /// </summary>
        [JsonProperty(PropertyName = "app_rating",  NullValueHandling = NullValueHandling.Ignore)]
        internal string app_rating { get; set; }

        [JsonProperty(PropertyName = "additional_info",  NullValueHandling = NullValueHandling.Ignore)]
        internal string additional_info { get; set; }
    }
}
