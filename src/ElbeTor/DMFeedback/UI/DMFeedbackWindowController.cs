/*
 * Opens the feedback window from a static entry point. ShowDialog reuses the object Probe043
 * returns when there is one, and otherwise builds a new window with empty exception text. Both
 * crash report methods build a new window every time, from text derived from the exception. Each
 * new window gets the same resource call before it is shown, and the bool? result is discarded.
 */
namespace ElbeTor.DMFeedback.UI
{
    using ElbeTor.DMFeedback.API;
    using Holders;
    using System;
    using System.Windows;

    public static class DMFeedbackWindowController
    {
        static DMFeedbackWindowController()
        {
            // Runs once, before the class is first used, with pooled string 161, the same one the
            // window's ApplyResources uses.
            SingletonHolder15.Invoke(StringPool.ReadString(161));
        }
        private static Window currentWindow;
        /// <summary>
        /// This string is not connected to the window's BigIconSource dependency property.
        /// </summary>
        private static string bigIconSource;

        internal static Window CurrentWindow
        {
            get
            {
                return currentWindow;
            }
            set
            {
                currentWindow = value;
            }
        }

        public static string BigIconSource
        {
            get
            {
                return bigIconSource;
            }
            set
            {
                bigIconSource = value;
            }
        }

        public static void ShowDialog(FeedbackTypes feedbackType = FeedbackTypes.Feedback)
        {
            if ((object)Probe043.Invoke() == null)
            {
                DMFeedbackWindow window = StaticHolder91.Invoke(feedbackType, "");
                SingletonHolder86.InvokeVirtual(window, Holder002.Invoke(Probe150.Invoke(Holder05.Invoke())));
                bool? result = Holder89.InvokeVirtual(window);
                return;
            }
            // Instead of creating a second window, the existing object gets the same show call.
            bool? openResult = Holder89.InvokeVirtual(Probe043.Invoke());
        }

        public static void ShowCrashReportDialogString(string exception, FeedbackTypes feedback = FeedbackTypes.CrashReport)
        {
            // Unlike ShowDialog, this path never checks for an existing window, so each call
            // builds a new one.
            DMFeedbackWindow window = StaticHolder91.Invoke(feedback, Holder55.InvokeVirtual(exception));
            SingletonHolder86.InvokeVirtual(window, Holder002.Invoke(Probe150.Invoke(Holder05.Invoke())));
            bool? result = Holder89.InvokeVirtual(window);
        }

        public static void ShowCrashReportDialog(Exception exception, FeedbackTypes feedback = FeedbackTypes.CrashReport)
        {
            DMFeedbackWindow window = StaticHolder91.Invoke(feedback, Holder55.InvokeVirtual(exception));
            SingletonHolder86.InvokeVirtual(window, Holder002.Invoke(Probe150.Invoke(Holder05.Invoke())));
            bool? result = Holder89.InvokeVirtual(window);
        }
    }
}
