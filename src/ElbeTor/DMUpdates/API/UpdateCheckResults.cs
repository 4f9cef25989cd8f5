/*
 * Lists the outcomes an update check can report, with implicit values 0 through 5.
 */
namespace ElbeTor.DMUpdates.API
{
    public enum UpdateCheckResults
    {
        /// <summary>
        /// Being 0, this is also the value of an unset UpdateCheckResults.
        /// </summary>
        ConnectionProblem,
        CheckError,
        ValidationError,
        ParseError,
        UpdateDoesNotExist,
        UpdateExist
    }
}
