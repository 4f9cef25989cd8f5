using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ElbeTor.AllaRo;
using ElbeTor.DMFeedback.UI;
using ElbeTor.DMUpdates.UI;

namespace Holders
{
    /// <summary>
    /// Each proxy forwards to one call the feedback and updates windows make for their icons; its
    /// forms are the names its callers use. SingletonHolder1012 sets a window's big icon.
    /// </summary>
    internal static class SingletonHolder108
    {
        internal static string Invoke() { return AllaRoSettings.ApplicationIcon; }
    }
    internal static class Probe150
    {
        internal static Uri Invoke(string uriString) { return new Uri(uriString); }
    }
    internal static class Holder60
    {
        internal static BitmapImage Invoke(Uri uri) { return new BitmapImage(uri); }
    }
    internal static class Holder002
    {
        internal static BitmapFrame Invoke(Uri uri) { return BitmapFrame.Create(uri); }
    }
    internal static class SingletonHolder1012
    {
        internal static void Invoke(DMFeedbackWindow window, BitmapSource source) { window.BigIconSource = source; }
        internal static void Invoke(DMUpdatesWindow window, BitmapSource source) { window.BigIconSource = source; }
    }
}
