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

        /// <summary>
        /// The number of stars, the highest rating.
        /// </summary>
        public const int INTEREST_RATING_MAX = 5;

        /// <summary>
        /// The rating a StarControl starts with: all its stars.
        /// </summary>
        public const int INTEREST_RATING_HAPPY = INTEREST_RATING_MAX;
    }
}
