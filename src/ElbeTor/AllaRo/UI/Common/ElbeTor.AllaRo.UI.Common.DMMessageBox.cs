/*
 * A WPF window that stands in for the standard message box. The public constructor stores the
 * message and caption in dependency properties, shows or collapses the Yes, No and Cancel buttons
 * for the requested MessageBoxButton, and loads a system icon for the MessageBoxImage. Each click
 * handler stores a MessageBoxResult in Result and closes the window, so callers read Result once
 * the window has closed. YesButton, NoButton, CancelButton and IconImage are named elements of the
 * window's markup that InitializeComponent connects, so it must run before InitButton and
 * InitImage touch them.
 */
using System.CodeDom.Compiler;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media.Imaging;

namespace ElbeTor.AllaRo.UI.Common
{
    /// <summary>
    /// DMMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class DMMessageBox : Window, IComponentConnector
    {
        /// <summary>
        /// Only loads the markup, so Caption and Text stay null and the buttons keep whatever
        /// visibility the markup gives them.
        /// </summary>
        private DMMessageBox()
        {
            InitializeComponent();
        }

        public DMMessageBox(string message, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            InitializeComponent();
            this.Text = message;
            this.Caption = caption;
            // A null or empty caption is replaced by the product name the WinForms Application
            // reports for the running program, so the title is never left blank.
            if (string.IsNullOrEmpty(this.Caption))
            {
                this.Caption = System.Windows.Forms.Application.ProductName;
            }
            // The buttons are set before the icon, and both steps need the elements created by
            // InitializeComponent above.
            InitButton(button);
            InitImage(image);
        }

        /// <summary>
        /// These properties are registered as dependency properties with a null default so the
        /// markup can bind to them.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register("Caption", typeof(string), typeof(DMMessageBox),
                                        new PropertyMetadata(null));

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(DMMessageBox),
                                        new PropertyMetadata(null));

        public static readonly DependencyProperty YesButtonTextProperty =
            DependencyProperty.Register("YesButtonText", typeof(string), typeof(DMMessageBox),
                                        new PropertyMetadata(null));

        public static readonly DependencyProperty NoButtonTextProperty =
            DependencyProperty.Register("NoButtonText", typeof(string), typeof(DMMessageBox),
                                        new PropertyMetadata(null));

        public static readonly DependencyProperty CancelButtonTextProperty =
            DependencyProperty.Register("CancelButtonText", typeof(string), typeof(DMMessageBox),
                                        new PropertyMetadata(null));

        
        /// <summary>
        /// A plain CLR property rather than a dependency property. If the window is closed without
        /// a button click, it keeps its default value of MessageBoxResult.None.
        /// </summary>
        public MessageBoxResult Result { get; set; }

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        public string Text
        {
            get { return (string) GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string YesButtonText
        {
            get { return (string)GetValue(YesButtonTextProperty); }
            set { SetValue(YesButtonTextProperty, value); }
        }

        public string NoButtonText
        {
            get { return (string)GetValue(NoButtonTextProperty); }
            set { SetValue(NoButtonTextProperty, value); }
        }

        public string CancelButtonText
        {
            get { return (string)GetValue(CancelButtonTextProperty); }
            set { SetValue(CancelButtonTextProperty, value); }
        }


        /// <summary>
        /// 初始化按钮状态
        /// </summary>
        /// <param name="button">The button.</param>
        private void InitButton(MessageBoxButton button)
        {
            switch (button)
            {
                // OK and OKCancel share this branch, so YesButton stands for OK and a click reports
                // MessageBoxResult.Yes; CancelButton shows only for OKCancel.
                case MessageBoxButton.OK:
                case MessageBoxButton.OKCancel:
                    this.YesButton.Visibility = Visibility.Visible;
                    var t1 = this.YesButton.Focus();
                    this.NoButton.Visibility = Visibility.Collapsed;
                    // For example, OK shows only YesButton, while OKCancel shows YesButton and
                    // CancelButton.
                    this.CancelButton.Visibility = button == MessageBoxButton.OKCancel ? Visibility.Visible : Visibility.Collapsed;
                    break;
                case MessageBoxButton.YesNo:
                    this.YesButton.Visibility = Visibility.Visible;
                    this.NoButton.Visibility = Visibility.Visible;
                    this.CancelButton.Visibility = Visibility.Collapsed;
                    var t2 = this.YesButton.Focus();
                    break;
                // This branch covers YesNoCancel and any other value, and it shows all three
                // buttons with focus on YesButton.
                default:
                    this.YesButton.Visibility = Visibility.Visible;
                    var t3= this.YesButton.Focus();
                    this.NoButton.Visibility = Visibility.Visible;
                    this.CancelButton.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// 初始化消息框样式
        /// </summary>
        /// <param name="image">The image.</param>
        private void InitImage(MessageBoxImage image)
        {
            Icon icon;
            // Warning, Information, Hand and Stop are enum aliases of Exclamation, Asterisk and
            // Error, so they reach the same cases. None falls through to the default branch and
            // gets the information icon.
            switch (image)
            {
                case MessageBoxImage.Exclamation:
                    icon = SystemIcons.Warning;
                    break;
                case MessageBoxImage.Question:
                    icon = SystemIcons.Question;
                    break;
                case MessageBoxImage.Asterisk:
                    icon = SystemIcons.Information;
                    break;
                case MessageBoxImage.Error:
                    icon = SystemIcons.Error;
                    break;
                default:
                    icon = SystemIcons.Information;
                    break;
            }
            // Converts the Win32 icon handle into a WPF BitmapSource. Int32Rect.Empty takes the
            // whole icon instead of a cropped region.
            var bimgs = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            IconImage.Source = bimgs;
            // The icon is made visible for every image value, MessageBoxImage.None included.
            IconImage.Visibility = Visibility.Visible;
        }

        #region Button Event

        /// <summary>
        /// The Button YES On Click event.
        /// </summary>
        private void Button_Yes_OnClick(object sender, RoutedEventArgs e)
        {
            // MessageBoxResult.Yes
            this.Result = MessageBoxResult.Yes;
            // Result is set before Close, so it is already in place when code waiting on the
            // window resumes.
            this.Close();
        }

        /// <summary>
        /// The Button No On Click event.
        /// </summary>
        private void Button_No_OnClick(object sender, RoutedEventArgs e)
        {
            // MessageBoxResult.No
            this.Result = MessageBoxResult.No;
            this.Close();
        }

        /// <summary>
        /// The Button Cancel On Click event.
        /// </summary>
        private void Button_Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            // MessageBoxResult.Cancel
            this.Result = MessageBoxResult.Cancel;
            this.Close();
        }

        #endregion
    }
}
