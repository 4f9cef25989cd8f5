using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace ElbeTor.DalriTor.UI.States
{
    /// <summary>
    ///     Interaction logic for ErrorScreen.xaml
    /// </summary>
    public partial class ErrorScreen : UserControl
    {
        /// <summary>
        /// Screen for a failed activation; its markup binds to the window's view model.
        /// </summary>
        public ErrorScreen()
        {
            InitializeComponent();
        }
    }
}
