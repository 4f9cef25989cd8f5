using System.Linq;
using ElbeTor.DMFeedback.Data;

namespace Holders
{
    internal partial class FeedbackViewModel
    {
        /// <summary>
        /// Saves the form as it stands, with the two flags UserInfosSetter reads back when the
        /// window opens next: whether it was sent, and whether it was saved on closing.
        /// </summary>
        private void SaveFormData(bool isSuccessful, bool isFromClose)
        {
            framework.SaveForm(new FeedbackFormData
            {
                UserName = UserName,
                UserEmail = UserEmail,
                Description = FeedbackText,
                FeedbackType = (int)FeedbackType,
                Rating = RatingLevel,
                SendAnonymousInfo = SendAnonymousInfo,
                IsSuccessful = isSuccessful,
                IsFromClose = isFromClose,
                AttachedFiles = AttachedFiles.Select(aFile => aFile.FilePath).ToList()
            });
        }
    }
}
