/*
 * Newtonsoft.Json attributes map a JSON object of launch count, activation status, install flag
 * and optional trial details onto this class.
 */
namespace Holders
{
  using Newtonsoft.Json;

  [JsonObject]
  internal class ProductActivationInfo
  {
    [JsonProperty("dm_launch_count")]
    internal int dm_launch_count { get; set; }
    [JsonProperty("dm_activation_status")]
    internal int dm_activation_status { get; set; }
    /// <summary>
    /// Left out of serialized output when null.
    /// </summary>
    [JsonProperty("dm_trial_info", NullValueHandling = NullValueHandling.Ignore)]
    internal TrialInfo2 dm_trial_info { get; set; }
    [JsonProperty("dm_is_install")]
    internal int dm_is_install { get; set; }
  }
}
