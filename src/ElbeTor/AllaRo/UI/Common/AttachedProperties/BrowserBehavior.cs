/*
 * Lets XAML bind HTML text to a WPF WebBrowser through two attached properties, Html and HtmlBody,
 * which act the same way. A change to either one loads its text as the browser's document and then
 * subscribes the shared static OnNavigated handler. After each navigation, that handler installs a
 * window.onerror hook that passes script errors to window.external.OnError.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Navigation;

namespace ElbeTor.AllaRo.UI.Common.AttachedProperties
{
    public class BrowserBehavior
    {
        /// <summary>
        /// The default is null, and WPF raises the change callback only when the value changes, so
        /// nothing loads until a value is first set.
        /// </summary>
        public static readonly DependencyProperty HtmlProperty = DependencyProperty.RegisterAttached("Html", typeof(string), typeof(BrowserBehavior), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnHtmlPropertyChanged)));
        public static readonly DependencyProperty HtmlBodyProperty = DependencyProperty.RegisterAttached("HtmlBody", typeof(string), typeof(BrowserBehavior), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnHtmlBodyPropertyChanged)));
        [AttachedPropertyBrowsableForType(typeof(WebBrowser))]
        public static string GetHtml(WebBrowser d) { return (string)d.GetValue(HtmlProperty); }

        public static void SetHtml(WebBrowser d, string value) { d.SetValue(HtmlProperty, value); }

        private static void OnHtmlPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var webBrowser = d as WebBrowser;
            if (webBrowser != null)
            {
                // A null value becomes an empty string, so clearing the property loads an empty
                // page.
                webBrowser.NavigateToString(e.NewValue as string ?? "");
                // Removed first, so each change leaves one handler on the browser, not one more.
                webBrowser.Navigated -= OnNavigated;
                webBrowser.Navigated += OnNavigated;
            }
        }

        private static void OnNavigated(object sender, NavigationEventArgs e)
        {
            // The cast holds because this handler is subscribed only on WebBrowser instances in
            // the two change callbacks.
            var webBrowser = (WebBrowser)sender;
            // Returning true marks the error as handled. Each new document starts without the
            // hook, so it is set again after every navigation.
            webBrowser.InvokeScript("eval", new object[] { "document.open();window.onerror = function(errorMsg, url, lineNumber) { window.external.OnError(errorMsg, url, lineNumber); return true; };", "" });
            string script = "";
            webBrowser.InvokeScript("eval", new object[] { script, "" });
        }

        [AttachedPropertyBrowsableForType(typeof(WebBrowser))]
        public static string GetHtmlBody(WebBrowser d)
        {
            return (string)d.GetValue(HtmlBodyProperty);
        }

        public static void SetHtmlBody(WebBrowser d, string value)
        {
            d.SetValue(HtmlBodyProperty, value);
        }

        private static void OnHtmlBodyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var webBrowser = d as WebBrowser;
            if (webBrowser != null)
            {
                // Html and HtmlBody each load their text as the whole document, so whichever
                // property was set last decides what is shown.
                webBrowser.NavigateToString(e.NewValue as string ?? "");
                webBrowser.Navigated -= OnNavigated;
                webBrowser.Navigated += OnNavigated;
            }
        }
    }
}
