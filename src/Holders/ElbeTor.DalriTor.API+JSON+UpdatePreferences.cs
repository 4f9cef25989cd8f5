/*
 * Serializes the keep_up_to_date preference that requests send under "additional"; it is 0 when
 * unset.
 */
using Newtonsoft.Json;

namespace Holders
{
    [JsonObject("additional")]
    class UpdatePreferences
    {
        [JsonProperty("keep_up_to_date")]
        internal int keep_up_to_date { get; set; }
    }
}
