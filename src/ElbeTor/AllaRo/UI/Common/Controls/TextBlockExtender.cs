using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.IO;

namespace ElbeTor.AllaRo.UI.Common.Controls
{
    /// <summary>
    /// Enables adding inline formatting, such as hyperlinks, within the text of a TextBlock.
    /// </summary>
    public class TextBlockExtender
    {
        #region TextForInlines DependencyProperty

        public static readonly DependencyProperty TextForInlinesProperty =
           DependencyProperty.RegisterAttached("TextForInlines", typeof(string),
           typeof(TextBlockExtender), new UIPropertyMetadata(string.Empty, OnTextForInlinesChanged));
        /// <summary>
        /// Gets the text for inlines.
        /// </summary>
        /// <param name="obj">The dependency object.</param>
        /// <returns>The text for inlines.</returns>
        public static string GetTextForInlines(DependencyObject obj)
        {
            return (string)obj.GetValue(TextForInlinesProperty);
        }

        /// <summary>
        /// Sets the text for inlines.
        /// </summary>
        /// <param name="obj">The dependency object.</param>
        /// <param name="value">The value.</param>
        public static void SetTextForInlines(DependencyObject obj, string value)
        {
            obj.SetValue(TextForInlinesProperty, value);
        }

        /// <summary>
        /// Only TextBlock targets are handled. On any other object the value is stored but has no
        /// effect.
        /// </summary>
        private static void OnTextForInlinesChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            TextBlock textBlock = d as TextBlock;

            if (textBlock != null)
            {
                string oldValue = (string)e.OldValue;
                string newValue = (string)e.NewValue;

                OnTextChanged(textBlock, oldValue, newValue);
            }
        }

        /// <summary>
        /// Wraps the markup in a TextBlock element, parses it, and replaces the target's inlines
        /// with the result. Empty text parses to no inlines and leaves the target empty.
        /// </summary>
        private static void OnTextChanged(TextBlock target, string oldValue, string newValue)
        {
            // first clean up existing inlines
            target.Inlines.Clear();

            try
            {
                // surround input xaml with mandatory TextBlock tags
                ParserContext parserContext = new ParserContext();

                // The empty prefix makes the presentation namespace the default, so tags like Bold
                // or Hyperlink resolve without an xmlns in the text.
                parserContext.XmlnsDictionary.Add("", "http://schemas.microsoft.com/winfx/2006/xaml/presentation");
                string xaml = string.Format("<TextBlock>{0}</TextBlock>", newValue);

                // parse xaml
                var stream = new MemoryStream();
                using (var sw = new StreamWriter(stream))
                {
                    sw.Write(xaml);
                    // Flush pushes the buffered text into the stream, and Seek rewinds it.
                    // Otherwise the reader would start at the end.
                    sw.Flush();
                    stream.Seek(0, SeekOrigin.Begin);

                    TextBlock textblockinlines = XamlReader.Load(stream, parserContext) as TextBlock;
                    if (textblockinlines != null)
                    {
                        // Copied into an array so the target is filled from a fixed list, not from
                        // the parsed TextBlock's live collection.
                        Inline[] toBeInlines = new Inline[textblockinlines.Inlines.Count];
                        textblockinlines.Inlines.CopyTo(toBeInlines, 0);

                        // add parsed runs to target TextBlock
                        target.Inlines.AddRange(toBeInlines);
                    }
                }

            }
            catch (Exception)
            {
                // If parsing fails for any reason, such as an unescaped & or <, the raw string is
                // shown as plain text.
                target.Text = newValue;
            }
        }
        #endregion
    }
}
