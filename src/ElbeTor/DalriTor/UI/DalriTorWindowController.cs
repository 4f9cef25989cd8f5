using System;
using System.Windows;
using System.Windows.Media.Imaging;
using ElbeTor.DalriTor.UI.Util;

namespace ElbeTor.DalriTor.UI
{
    /// <summary>
    /// Use this class to show or close the activation window
    /// </summary>
    public static class DalriTorWindowController
    {
        /// <summary>
        /// Absolute pack URI, so new Uri(...) accepts it without a UriKind.
        /// </summary>
        internal const string DefaultIconSource = "pack://application:,,,/ElbeTor;component/Resources/icon.png";

        // keeps track of the open activatiion window
        internal static Window CurrentWindow { get; set; }

        /// <summary>
        /// Callers replacing this must give an absolute URI, because the show methods parse it
        /// without a UriKind and throw otherwise.
        /// </summary>
        public static string   BigIconSource { get; set; } 

        static DalriTorWindowController()
        {
            BigIconSource = DefaultIconSource;
        }

        /// <summary>
        /// Opens the activation window
        /// </summary>
        public static void ShowActivationWindow()
        {
            var window = new DalriTorWindow();
            // Replaces the icon the constructor set; ShowDialog blocks until the window closes.
            window.Icon = BitmapFrame.Create(new Uri(BigIconSource));
            window.ShowDialog();
        }


        /// <summary>
        /// Opens the activation window with an URL activation
        /// </summary>
        public static void ShowActivationWindow(string urlActivation)
        {
            var window = new DalriTorWindow(urlActivation);
            window.Icon = BitmapFrame.Create(new Uri(BigIconSource));
            window.ShowDialog();
        }

        /// <summary>
        /// Opens the trial expired window
        /// </summary>
        public static void ShowTrialWindow()
        {
            // open the window
            var window = new DalriTorWindow(true);
            window.Icon = BitmapFrame.Create(new Uri(BigIconSource));
            window.ShowDialog();
        }
    }
}
