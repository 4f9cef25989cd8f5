/*
 * Trial start, end and current values are held as 64-bit integers, mapped from the dm_trial_info
 * JSON object.
 */
namespace Holders
{
  using Newtonsoft.Json;

  [JsonObject("dm_trial_info")]
  internal class TrialInfo2
  {
    [JsonProperty("dm_trial_start")]
    internal long dm_trial_start { get; set; }
    [JsonProperty("dm_trial_end")]
    internal long dm_trial_end { get; set; }
    [JsonProperty("dm_trial_current")]
    internal long dm_trial_current { get; set; }
  }
}
