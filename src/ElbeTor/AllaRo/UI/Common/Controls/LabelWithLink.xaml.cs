/*
 * Renders a string in which link names are wrapped in <a>...</a> as a row of TextBlocks in
 * ContentPanel. Link text is underlined, painted with LinkColor and raises Click when pressed.
 * Setting Text runs TextChanged, which clears the panel and calls ProcessLinks to split the string
 * into link names and the plain fragments around them. It then adds blocks in the order fragment,
 * link, fragment, link, and so on, with any non-empty trailing fragment last.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Markup;

namespace ElbeTor.AllaRo.UI.Common.Controls
{
    /// <summary>
    /// Interaction logic for LabelWithLink.xaml
    /// </summary>
    public partial class LabelWithLink
    {
        public LabelWithLink()
        {
            InitializeComponent();
        }

        #region Routed Events

        /// <summary>
        /// Raised through InvokeClick when any link block gets a left mouse button down; the sender
        /// is this LabelWithLink, not the pressed TextBlock.
        /// </summary>
        public event MouseButtonEventHandler Click;

        public void InvokeClick(MouseButtonEventArgs e)
        {
            // Copying the delegate to a local before the null check means a handler removed
            // between the check and the call cannot cause a null invocation.
            MouseButtonEventHandler handler = Click;
            if (handler != null) handler(this, e);
        }

        #endregion

        /// <summary>
        /// Plain text with link names wrapped in &lt;a&gt; and &lt;/a&gt;; every change rebuilds
        /// the whole panel via TextChanged.
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Text.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(LabelWithLink),
            new UIPropertyMetadata(string.Empty, TextChanged));

        /// <summary>
        /// Read only while TextChanged builds links, so a new color shows only after Text next
        /// changes.
        /// </summary>
        public System.Windows.Media.Brush LinkColor
        {
            get { return (System.Windows.Media.Brush)GetValue(LinkColorProperty); }
            set { SetValue(LinkColorProperty, value); }
        }

        // Using a DependencyProperty as the backing store for LinkColor.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty LinkColorProperty =
            DependencyProperty.Register("LinkColor", typeof(System.Windows.Media.Brush), typeof(LabelWithLink),
            new UIPropertyMetadata(System.Windows.SystemColors.HotTrackBrush));

        #region Event Handlers

        private static void TextChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {

            LabelWithLink labelWithLink = dependencyObject as LabelWithLink;

            if (labelWithLink != null)
            {
                // Stop the current display
                labelWithLink.ContentPanel.Children.Clear();

                // Null becomes empty, which yields no links and a single empty fragment, so the
                // panel stays empty.
                string input = dependencyPropertyChangedEventArgs.NewValue as string ?? string.Empty;

                List<string> links = new List<string>();
                List<string> fragments = new List<string>();

                ProcessLinks(input, links, fragments);

                // ProcessLinks leaves fragments one longer than links, so fragments[counter] is
                // the text just before links[counter].
                int counter = 0;
                for (; counter < links.Count; counter++)
                {
                    string fragment = fragments[counter];

                    TextBlock finalTextBlock = new TextBlock();
                    finalTextBlock.Text = fragment;
                    labelWithLink.ContentPanel.Children.Add(finalTextBlock);

                    string link = links[counter];

                    TextBlock textBlock1 = new TextBlock();
                    textBlock1.Text = link;
                    textBlock1.Foreground = labelWithLink.LinkColor;
                    textBlock1.Cursor = System.Windows.Input.Cursors.Hand;
                    textBlock1.TextDecorations = TextDecorations.Underline;
                    textBlock1.TextTrimming = TextTrimming.CharacterEllipsis;

                    var textBlock = textBlock1;

                    var uri = textBlock;

                    // Fires on mouse down rather than on a full press-and-release.
                    uri.MouseLeftButtonDown += (sender, e) => { labelWithLink.InvokeClick(e); };

                    labelWithLink.ContentPanel.Children.Add(uri);
                }

                //Adding any margin end text
                if (fragments.Count > links.Count)
                {
                    // The last fragment is the text after the final link, or the whole input if
                    // there were no links; an empty one adds no block.
                    string ending = fragments[fragments.Count - 1];

                    if (string.IsNullOrEmpty(ending) == false)
                    {
                        TextBlock lastTextBlock = new TextBlock();
                        lastTextBlock.Text = ending;
                        lastTextBlock.TextTrimming = TextTrimming.CharacterEllipsis;
                        labelWithLink.ContentPanel.Children.Add(lastTextBlock);
                    }
                }
            }
        }

        /// <summary>
        /// Appends to the given lists without clearing them; links gets each link's inner text in
        /// order, fragments the text before each link plus the remainder.
        /// </summary>
        public static void ProcessLinks(string aboutText, List<string> links, List<string> fragments)
        {
            // The lazy group makes "<a>x</a> y <a>z</a>" two links rather than one; '.' skips
            // newlines, so a link spanning lines is not matched.
            Regex regex = new Regex("<a>(.*?)</a>"); // <a> is any arbitrary token representing Link

            MatchCollection linkMatches = regex.Matches(aboutText);

            int endingIndex = 0;

            foreach (Match linkMatch in linkMatches)
            {
                string match = linkMatch.Groups[0].Value;

                string name = linkMatch.Groups[1].Value;

                links.Add(name); // Just Adding name of link

                // Index refers to the original string while aboutText has been cut, so endingIndex
                // (characters already consumed) is subtracted; for "Go <a>here</a> now", Index 3
                // and length 11 give "Go ", remainder " now" and endingIndex 14.
                string beforeLink = aboutText.Substring(0, linkMatch.Index - endingIndex);
                fragments.Add(beforeLink);

                aboutText = aboutText.Substring(linkMatch.Index - endingIndex + match.Length);

                endingIndex += beforeLink.Length + match.Length;
            }

            // The remainder after the last link, possibly empty.
            fragments.Add(aboutText); // Arbitary ending 
        }

        #endregion

    }
}
