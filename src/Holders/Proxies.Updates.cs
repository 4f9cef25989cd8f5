using System;
using System.Windows;
using System.Windows.Media;
using ElbeTor.DMUpdates.RSS;
using ElbeTor.DMUpdates.UI;
using ElbeTor.DMUpdates.UI.Localization;

namespace Holders
{
    /// <summary>
    /// The update the parameterless updates window starts from: none, so it checks first.
    /// </summary>
    internal static class StaticHolder120
    {
        internal static readonly XMLItem Feed;
    }

    /// <summary>
    /// Each proxy forwards to one call the updates window, its controller and its converter make;
    /// its forms are the names its callers use.
    /// </summary>
    internal static class StaticHolder72
    {
        internal static void Invoke() { Texts.LoadLocalization(); }
    }
    internal static class Holder1142
    {
        internal static void Invoke(Window window, ImageSource icon) { window.Icon = icon; }
        internal static void Call(Window window, ImageSource icon) { window.Icon = icon; }
    }
    internal static class Holder058
    {
        internal static void Invoke(string value) { DMUpdatesWindowController.BigIconSource = value; }
    }
    internal static class SingletonHolder18
    {
        internal static string Invoke() { return DMUpdatesWindowController.BigIconSource; }
    }
    internal static class Probe125
    {
        internal static double Invoke(ref Rect rect) { return rect.Width; }
    }
    internal static class SharedHolder49
    {
        internal static double Invoke(ref Rect rect) { return rect.Height; }
    }
    internal static class Holder099
    {
        internal static NotSupportedException Invoke() { return new NotSupportedException(); }
    }
}
