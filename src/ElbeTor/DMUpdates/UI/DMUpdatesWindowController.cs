/*
 * A static entry point builds a DMUpdatesWindow with the shared feed, repeats the window's text
 * call with a different argument, and shows it modally.
 */
namespace ElbeTor.DMUpdates.UI
{
  using Holders;

  using System.Windows;

  public static class DMUpdatesWindowController
  {
    /// <summary>
    /// Runs once before the class is first used, with the same pooled string the window's text
    /// setup reads.
    /// </summary>
    static DMUpdatesWindowController()
    {
      Holder058.Invoke(StringPool.ReadString(161));
    }

    internal static Window CurrentWindow { get; set; }

    public static string BigIconSource { get; set; }

    public static void ShowUpdateWindow()
    {
      DMUpdatesWindow window = new DMUpdatesWindow();
      Holder1142.Call(window, Holder002.Invoke(Probe150.Invoke(SingletonHolder18.Invoke())));
      // ShowDialog blocks the caller until the window closes.
      window.ShowDialog();
    }
  }
}
