/*
 * Maps an activation server reply: an error code, optional error details and an optional license
 * document.
 */
using Newtonsoft.Json;

namespace Holders
{
    [JsonObject()]
    class ActivationResponse
    {
        /// <summary>
        /// ErrorCode is a plain int, so it stays 0 when the reply has no error_code or a null one.
        /// </summary>
        [JsonProperty("error_code", NullValueHandling = NullValueHandling.Ignore)]
        public int ErrorCode;

        [JsonProperty("error_info", NullValueHandling = NullValueHandling.Ignore)]
        public ErrorDetails ErrorInfo;

        [JsonProperty("license", NullValueHandling = NullValueHandling.Ignore)]
        public LicenseDocument License;

    }
}
