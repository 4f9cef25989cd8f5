/*
 * Enumerates feedback categories as numbered values.
 */
namespace ElbeTor.DMFeedback.API
{
    public enum FeedbackTypes
    {
        /// <summary>
        /// Starts at 1, so default(FeedbackTypes) is 0 and matches no member; later members count
        /// up to 8.
        /// </summary>
        CrashReport = 1,
        Exception,
        Feedback,
        BugReport,
        SupportRequest,
        CustomerService,
        FeatureSuggestion,
        Other
    }
}
