using System;
using System.Collections.Generic;
using ElbeTor.DMFeedback.API.Args;
using ElbeTor.DMFeedback.Data;
using Holders;

namespace ElbeTor.DMFeedback.API
{
    /// <summary>
    /// Facade over FeedbackSubmitter: one long-lived instance sends and cancels, while each load or
    /// save call uses a fresh instance.
    /// </summary>
    public class FeedbackFramework
    {
        readonly FeedbackSubmitter feedbackManager;

        public FeedbackFramework()
        {
            feedbackManager = new FeedbackSubmitter();
            // Subscribed once and never removed, so every completion from this submitter is
            // forwarded for the framework's whole lifetime.
            feedbackManager.SendFeedbackCompleted += OnSendReportCompleted;
        }

        /// <summary>
        /// Occurs when <see cref="SendReport"/> operation is completed.
        /// </summary>
        public event EventHandler<SendFeedbackCompletedEventArgs> SendReportCompleted;

        /// <summary>
        /// Raises the <see cref="SendReportCompleted"/> event
        /// </summary>
        /// <param name="e"><see cref="SendFeedbackCompletedEventArgs"/> object.</param>
        protected virtual void RaiseSendReportCompleted (SendFeedbackCompletedEventArgs e)
        {
            // Copying to a local means a handler removed on another thread between the check and
            // the call cannot cause a null reference.
            var handler = SendReportCompleted;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Sends user report
        /// </summary>
        /// <param name="userName">User name</param>
        /// <param name="userEmail">User email</param>
        /// <param name="description">Problem description from user</param>
        /// <param name="exception">Exception string</param>
        /// <param name="reportType">Problem type</param>
        /// <param name="appRating">User rating of the application</param>
        /// <param name="files">Screenshot or log file pathes</param>
        /// <param name="sendAnonymousInfo">Allows to send additional anonymous system information</param>
        public void SendReport(String userName, String userEmail, String description, String exception,
            int reportType, int appRating = 0, List<String> files = null, bool sendAnonymousInfo = true)
        {
            // Arguments pass through unchanged, so a null file list and a zero rating are left for
            // the submitter to handle.
            feedbackManager.SubmitFeedback(userName, userEmail, description, exception, reportType, appRating, files,
                sendAnonymousInfo);
        }

        /// <summary>
        /// loads system info
        /// </summary>
        public String LoadSystemInfo()
        {
            // This instance has no completion handler attached, so nothing it raises reaches
            // SendReportCompleted.
            var feedbackManagerSync = new FeedbackSubmitter();

            return feedbackManagerSync.GetAppVersion();
        }

        public String LoadLogs()
        {
            var feedbackManagerSync = new FeedbackSubmitter();

            return feedbackManagerSync.ReadStoredContact();
        }

        public String LoadPreferences()
        {
            var feedbackManagerSync = new FeedbackSubmitter();

            return feedbackManagerSync.SerializeSystemInfo();
        }

        public void SaveForm(FeedbackFormData feedbackFormData)
        {
            var feedbackManagerSync = new FeedbackSubmitter();

            feedbackManagerSync.SaveFormData(feedbackFormData);
        }

        public FeedbackFormData LoadForm()
        {
            var feedbackManagerSync = new FeedbackSubmitter();

            return feedbackManagerSync.LoadFormData();
        }

        public void CancelSendingFeedback()
        {
            // Targets the instance that SendReport uses, not a fresh one.
            feedbackManager.CancelSending();
        }
        /// <summary>
        /// Occurs when <see cref="FeedbackSubmitter"/> generate SendFeedbackCompleted event.
        /// </summary>
        /// <param name="sender"><see cref="FeedbackSubmitter"/> object</param>
        /// <param name="e"><see cref="SendFeedbackCompletedEventArgs"/> object; contains operation result.</param>
        void OnSendReportCompleted(object sender, SendFeedbackCompletedEventArgs e)
        {
            // Re-raised with this framework as sender, not the submitter.
            RaiseSendReportCompleted(e);
        }
    }
}
