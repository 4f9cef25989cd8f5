using System;
using System.Windows;
using System.Windows.Media.Imaging;
using ElbeTor.AllaRo.UI.Common.Helpers;
using ElbeTor.DalriTor.UI;
using ElbeTor.DalriTor.UI.Util;

namespace ElbeTor.DalriTor.UI
{
    /// <summary>
    /// Interaction logic for DalriTorWindow.xaml
    /// </summary>
	public partial class DalriTorWindow
	{
        /// <summary>
        /// Only the bool constructor sets this; the other constructors leave it false, so their
        /// close log always says "Activation Window Closed".
        /// </summary>
        private Boolean _allowTrial;
        private Boolean _showEnterActivationNumberScreenAtStart;

        #region DependencyProperty

        /// <summary>
        /// Identifies the <see cref="BigIconSource"/> dependency property.
        /// </summary>
        public readonly static DependencyProperty BigIconSourceProperty = DependencyProperty.Register(
            "BigIconSource",
            typeof(BitmapSource),
            typeof(DalriTorWindow),
            new UIPropertyMetadata(
                null // default value
            )
        );

        /// <summary>
        /// Gets or sets the big icon source.
        /// Used for the activation window
        /// </summary>
        /// <value>The source.</value>
        public BitmapSource BigIconSource
        {
            get { return (BitmapSource)GetValue(BigIconSourceProperty); }
            set { SetValue(BigIconSourceProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the window should display the enter activation number screen at start
        /// </summary>
        /// <value>The source.</value>
        public Boolean ShowEnterActivationNumberScreenAtStart
        {
            get { return _showEnterActivationNumberScreenAtStart; }
            // Once a view model is the DataContext, every assignment switches it to the activation
            // screen; before that only the field is stored.
            set
            { 
                _showEnterActivationNumberScreenAtStart = value;

                var viewModel = DataContext as DalriTorWindowViewModel;
                if (viewModel != null) // if the activation window has already opened, then the user has changed this value after it was opened, so change the state to activation
                {
                    viewModel.CurrentState = UI.States.ActivationStates.ActivationScreen;
                }
            }
        }

        #endregion // DependencyProperty

		public DalriTorWindow()
		{
            System.Diagnostics.Debug.WriteLine("Activation Window Opened");

            InitializeComponent();

            WindowHelper.ActivateWindow(this);

            SetBigIconSource();
            SetIcon();

            // The parameterless window still allows the trial.
            DataContext = new DalriTorWindowViewModel(this, true);
        }

        public DalriTorWindow(string urlActivation)
        {
            System.Diagnostics.Debug.WriteLine("Activation Window Opened From URL");

            InitializeComponent();

            WindowHelper.ActivateWindow(this);

            SetBigIconSource();
            SetIcon();

            // There's an activation URL so set the viewModel properties.

            if (!string.IsNullOrEmpty(urlActivation))
            {
                urlActivation = urlActivation.Replace(StorageKeys.LicenseKeyKey, string.Empty);
                urlActivation = urlActivation.Replace(StorageKeys.RegisteredEmail, string.Empty);
                urlActivation = urlActivation.Replace(StorageKeys.RegisteredName, string.Empty);
            }

            var viewModel = new DalriTorWindowViewModel(this, true);
            viewModel.UrlActivation = urlActivation;
            DataContext = viewModel;

            // Must come after the DataContext assignment so the setter finds the view model and
            // the window opens on the activation screen.
            ShowEnterActivationNumberScreenAtStart = true;
        }

        public DalriTorWindow(bool allowTrial)
        {
            if (allowTrial)
            {
                System.Diagnostics.Debug.WriteLine("Trial Window Opened");
            }
            else
            {
                System.Diagnostics.Debug.WriteLine("Activation Window Opened");
            }

            _allowTrial = allowTrial;

            InitializeComponent();

            WindowHelper.ActivateWindow(this);

            SetBigIconSource();
            SetIcon();

            DataContext = new DalriTorWindowViewModel(this, allowTrial);
        }

        /// <summary>
        /// Sets the applicaiton icon
        /// </summary>
        void SetIcon()
        {
            // Icon loading failures are ignored so the window still opens; the controller sets
            // Icon again after construction anyway.
            try
            {
                Icon = BitmapFrame.Create(new Uri(DalriTorWindowController.DefaultIconSource));
            }
            catch
            {
                // swallow the exception
            }
        }

        /// <summary>
        /// Sets the big icon source
        /// </summary>
        void SetBigIconSource()
        {
            try
            {
                // RelativeOrAbsolute lets a relative BigIconSource load here, unlike the
                // absolute-only Uri in SetIcon.
                Uri imageUri = new Uri(DalriTorWindowController.BigIconSource, UriKind.RelativeOrAbsolute);
                BigIconSource = new BitmapImage(imageUri);
            }
            catch
            {
                // swallow the exception
            }
        }

        private void DalriTorWindow_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Recentres on the work area after every resize, e.g. a 1920-wide work area and a
            // 600-wide window give Left 660.
            Left = (System.Windows.SystemParameters.WorkArea.Width - e.NewSize.Width) / 2;
            Top = (System.Windows.SystemParameters.WorkArea.Height - e.NewSize.Height) / 2;
        }

        private void DalriTorWindow_OnClosed(object sender, EventArgs e)
        {
            System.Diagnostics.Debug.WriteLine(_allowTrial ? "Trial Window Closed" : "Activation Window Closed");

            // if the window closes without activation we sohuld check if started a new Process (Buy web Site) and if so close the process so it will release the resources it holds.
            var viewModel = DataContext as DalriTorWindowViewModel;
            // Only a window closed without activation closes the buy process; the process is
            // static, so it is shared by every window.
            if (viewModel != null && viewModel.CurrentState != UI.States.ActivationStates.SuccessScreen)
            {
                if (DalriTorWindowViewModel.BuyAProcess != null)
                {
                    DalriTorWindowViewModel.BuyAProcess.Close();
                }
            }
        }
    }
}
