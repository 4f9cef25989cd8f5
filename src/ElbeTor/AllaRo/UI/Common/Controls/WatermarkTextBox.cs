using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ElbeTor.AllaRo.UI.Common.Controls
{
    /// <summary>
    /// A TextBox that shows its Watermark text, greyed, while it is empty.
    /// </summary>
    public class WatermarkTextBox : TextBox
    {
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.Register("Watermark", typeof(string), typeof(WatermarkTextBox),
                new PropertyMetadata(null, (d, e) => ((WatermarkTextBox)d).UpdateWatermark()));

        public string Watermark
        {
            get { return (string)GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            UpdateWatermark();
        }

        /// <summary>
        /// The watermark is drawn as the background, so typing hides it and clearing shows it again.
        /// </summary>
        private void UpdateWatermark()
        {
            if (!string.IsNullOrEmpty(Text) || string.IsNullOrEmpty(Watermark))
            {
                ClearValue(BackgroundProperty);
                return;
            }
            var label = new TextBlock { Text = Watermark, Foreground = Brushes.Gray, Margin = new Thickness(3, 0, 0, 0) };
            Background = new VisualBrush(label) { Stretch = Stretch.None, AlignmentX = AlignmentX.Left, AlignmentY = AlignmentY.Center };
        }
    }
}
