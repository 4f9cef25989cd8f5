using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace ElbeTor.AllaRo.UI.Common.Helpers
{
    /// <summary>
    /// Helps the management of Windows
    /// </summary>
    public class WindowHelper
    {
        #region Public Methods

        /// <summary>
        /// Try to find the last shown Window and activate it.
        /// </summary>
        /// <returns>true if we have set the focus or activated a Window</returns>
        public static bool ActivateLastShownWindow()

        {
            // Walks Application.Current.Windows from the end, so later entries are checked first;
            // the first window that passes all three checks wins. With no windows, Count is 0 and
            // the loop is skipped.
            for (var i = Application.Current.Windows.Count - 1; i >= 0; i--)
            {
                var window = Application.Current.Windows[i];

                // activate the window if it's shown
                if (!window.IsVisible)
                    continue;
                if (!window.ShowInTaskbar)
                    continue;
                if (window.WindowState == WindowState.Minimized)
                    continue;

                window.Activate();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Activates a window
        /// </summary>
        /// <param name="window">The Window</param>
        public static void ActivateWindow(Window window)
        {
            // Keeps the caller's Topmost value so the temporary on-top state set below can be
            // undone.
            var topMost = window.Topmost;

            if (window.WindowState == WindowState.Minimized)
                window.WindowState = WindowState.Normal;

            // Forcing Topmost while Activate runs brings the window in front of others before it
            // takes focus.
            window.Topmost = true;

            var hasActivated = window.Activate();

            // Restores Topmost right after activation, so the window does not stay on top.
            window.Topmost = topMost;

        }


        #endregion //Public Methods
    }
}
