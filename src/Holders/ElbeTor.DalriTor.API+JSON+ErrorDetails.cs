/*
 * Holds the error details a server reply may carry: a title and a message, each in plain and
 * localized form, plus a language. Every field ignores null values, so nulls are skipped when
 * reading and when writing.
 */
using Newtonsoft.Json;

namespace Holders
{
    [JsonObject()]
    class ErrorDetails
    {
        [JsonProperty("title", NullValueHandling = NullValueHandling.Ignore)]
        public string Title;

        [JsonProperty("localized_title", NullValueHandling = NullValueHandling.Ignore)]
        public string LocalizedTitle;

        [JsonProperty("message", NullValueHandling = NullValueHandling.Ignore)]
        public string Message;

        [JsonProperty("localized_message", NullValueHandling = NullValueHandling.Ignore)]
        public string LocalizedMessage;

        [JsonProperty("language", NullValueHandling = NullValueHandling.Ignore)]
        public string Language;
    }
}
