/*
 * Builds the feedback window. The constructor runs two setup calls, loads the icon and resources,
 * and routes pastes into DescriptionBox through OnPaste. It then hands a new FeedbackViewModel,
 * made from the window, the feedback type and the exception text, to a setup call. Later handlers
 * fetch an object from the window and cast it; that object exposes the commands run on closing,
 * first render, paste and focus loss, each with the same StateHolder144.State argument.
 */
namespace ElbeTor.DMFeedback.UI
{
    using ElbeTor.DMFeedback.API;
    using Holders;
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Media.Imaging;

    public partial class DMFeedbackWindow : Window
    {
        /// <summary>
        /// Backs BigIconSource with a default of null, so the getter yields null until something
        /// sets it.
        /// </summary>
        public static readonly DependencyProperty BigIconSourceProperty = DependencyProperty.Register("BigIconSource", typeof(BitmapSource), typeof(DMFeedbackWindow), new PropertyMetadata(null));

        public DMFeedbackWindow(FeedbackTypes feedbackType = FeedbackTypes.Feedback, string exception = "")
        {
            SharedHolder60.Invoke();
            SharedHolder24.Invoke(this);
            // Icon and resources load before the view model is attached, and both swallow any
            // exception, so construction still finishes when either fails.
            this.LoadIcon();
            this.ApplyResources();
            StaticHolder36.Invoke(this.DescriptionBox, new DataObjectPastingEventHandler(this.OnPaste));
            SharedHolder21.Invoke(this, new FeedbackViewModel(this, feedbackType, exception));
        }

        private void LoadIcon()
        {
            try
            {
                // The UriKind comes from a pooled number, and the empty catch discards any
                // exception from building the URI or setting the icon.
                Uri iconUri = StaticHolder01.Invoke(SingletonHolder108.Invoke(), (UriKind)ConstantPool.ReadInt32(6304));
                SingletonHolder1012.Invoke(this, Holder60.Invoke(iconUri));
            }
            catch
            {
            }
        }

        private void ApplyResources()
        {
            try
            {
                // Passes pooled string 161, the same one the controller's static constructor uses.
                SingletonHolder86.Invoke(this, Holder002.Invoke(Probe150.Invoke(StringPool.ReadString(161))));
            }
            catch (Exception)
            {
            }
        }

        private void DMFeedbackWindow_OnLocationChanged(object sender, EventArgs e)
        {
        }

        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            // Checks for text data, with a pooled flag as the third argument; a paste without text
            // is left alone.
            bool isText = ProtectedHolder06.InvokeVirtual(ProtectedHolder20.InvokeVirtual(e), DataFormats.Text, ConstantPool.ReadInt32(6308) != 0);
            if (!isText)
            {
                return;
            }
            string text = StringCaster.AsString(Holder107.InvokeVirtual(ProtectedHolder20.InvokeVirtual(e), DataFormats.Text));
            // Text whose measured size exceeds a pooled limit is replaced by the result of a call
            // with two more pooled numbers, so an overlong paste arrives shortened.
            if (ProtectedSingletonHolder124.InvokeVirtual(text) > ConstantPool.ReadInt32(6312))
            {
                text = ProtectedSingletonHolder121.InvokeVirtual(text, ConstantPool.ReadInt32(6316), ConstantPool.ReadInt32(6320));
            }
            // The event args go through one more call before the possibly shortened text is passed
            // to a command of the cast object.
            ProtectedSingletonHolder104.InvokeVirtual(e);
            Holder27.InvokeVirtual(ProtectedSingletonHolder019.InvokeVirtual(LocalTypeCaster.AsLocalType(SingletonHolder046.Invoke(this))), text);
        }

        private void DMFeedbackWindow_OnClosing(object sender, CancelEventArgs e)
        {
            // Closing and first render each run their own command with the shared state argument,
            // and this handler leaves the cancel flag untouched.
            Holder27.InvokeVirtual(Holder125.InvokeVirtual(LocalTypeCaster.AsLocalType(SingletonHolder046.Invoke(this))), StateHolder144.State);
        }

        private void DMFeedbackWindow_OnContentRendered(object sender, EventArgs e)
        {
            Holder27.InvokeVirtual(Holder64.InvokeVirtual(LocalTypeCaster.AsLocalType(SingletonHolder046.Invoke(this))), StateHolder144.State);
        }

        /// <summary>
        /// Leaving a field has the view model check it again.
        /// </summary>
        private void SubjectBox_OnLostFocus(object sender, RoutedEventArgs e)
        {
            Holder27.InvokeVirtual(LocalTypeCaster.AsLocalType(SingletonHolder046.Invoke(this)).UserNameLostFocusCommand, StateHolder144.State);
        }

        private void EmailBox_OnLostFocus(object sender, RoutedEventArgs e)
        {
            Holder27.InvokeVirtual(LocalTypeCaster.AsLocalType(SingletonHolder046.Invoke(this)).UserEmailLostFocusCommand, StateHolder144.State);
        }

        private void DescriptionBox_OnLostFocus(object sender, RoutedEventArgs e)
        {
            Holder27.InvokeVirtual(LocalTypeCaster.AsLocalType(SingletonHolder046.Invoke(this)).FeedbackTextLostFocusCommand, StateHolder144.State);
        }

        public BitmapSource BigIconSource
        {
            get
            {
                return BitmapSourceCaster.ToBitmapSource(DualSingletonHolder105.Invoke(this, BigIconSourceProperty));
            }
            set
            {
                Probe098.Invoke(this, BigIconSourceProperty, value);
            }
        }
    }
}
