/*
 * A WPF window shows an update feed through an UpdateViewModel set as its DataContext, and
 * repositions itself from the desktop work area whenever its size changes. Both constructors run
 * the same steps in the same order. A static call comes first, then InitializeComponent so the
 * XAML elements exist, then image and text setup, and last the view model. Image and text setup
 * swallow every exception, so a failure there leaves the window without them instead of stopping
 * it from opening.
 */
namespace ElbeTor.DMUpdates.UI
{
  using ElbeTor.DMUpdates.RSS;
  using Holders;
  using System;
  using System.Windows;

  using System.Windows.Media.Imaging;

  public partial class DMUpdatesWindow : Window
  {
    /// <summary>
    /// Takes its feed from StaticHolder120.Feed when no feed item is passed in.
    /// </summary>
    public DMUpdatesWindow()
    {
      StaticHolder72.Invoke();
      this.InitializeComponent();
      this.InitializeImage();
      this.InitializeText();
      this.DataContext = new UpdateViewModel(this, StaticHolder120.Feed);
    }
    /// <summary>
    /// Same setup as the parameterless constructor, but the view model is built from the given feed
    /// item.
    /// </summary>
    public DMUpdatesWindow(XMLItem xmlRss)
    {
      StaticHolder72.Invoke();
      this.InitializeComponent();
      this.InitializeImage();
      this.InitializeText();
      this.DataContext = new UpdateViewModel(this, xmlRss);
    }

    /// <summary>
    /// When no value has been set, the property returns StateHolder144.State.
    /// </summary>
    public static readonly DependencyProperty BigIconSourceProperty = DependencyProperty.Register(StringPool.ReadString(671), typeof(BitmapSource), typeof(DMUpdatesWindow), new PropertyMetadata(StateHolder144.State));
    public BitmapSource BigIconSource
    {
      get
      {
        return (BitmapSource)this.GetValue(BigIconSourceProperty);
      }
      set
      {
        this.SetValue(BigIconSourceProperty, value);
      }
    }
    private void InitializeImage()
    {
      try
      {
        // The UriKind is read from the constant pool as an integer and cast.
        Uri uri = new Uri(SingletonHolder108.Invoke(), (UriKind)ConstantPool.ReadInt32(8028));
        SingletonHolder1012.Invoke(this, Holder60.Invoke(uri));
      }
      catch
      {
      }
    }
    private void InitializeText()
    {
      try
      {
        Holder1142.Invoke(this, Holder002.Invoke(Probe150.Invoke(StringPool.ReadString(161))));
      }
      catch
      {
      }
    }
    private void DMUpdatesWindow_OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
      DMUpdatesWindow dmUpdatesWindow = this;
      Rect rect = SystemParameters.WorkArea;
      double horizontal = Probe125.Invoke(ref rect);
      Size size = e.NewSize;
      double width = size.Width;
      // Left is the work area's horizontal extent minus the new width, divided by a pooled
      // constant. Top below follows the same rule using the height, and both use e.NewSize so they
      // follow the size just applied.
      dmUpdatesWindow.Left = (horizontal - width) / ConstantPool.ReadDouble(8032);
      DMUpdatesWindow dmUpdatesWindow2 = this;
      Rect rect2 = SystemParameters.WorkArea;
      double vertical = SharedHolder49.Invoke(ref rect2);
      Size size2 = e.NewSize;
      double height = size2.Height;
      dmUpdatesWindow2.Top = (vertical - height) / ConstantPool.ReadDouble(8040);
    }
  }
}
