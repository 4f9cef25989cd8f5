namespace ElbeTor.DMFeedback.UI
{
    /// <summary>
    /// Rating values of the feedback window.
    /// </summary>
    public static class Const
    {
        /// <summary>
        /// No rating: the value StarControl leaves in OldRatingLevel when no hover is in progress.
        /// </summary>
        public const int INTEREST_DEFAULT = 0;
    }
}
