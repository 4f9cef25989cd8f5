using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace ElbeTor.DalriTor.UI.States
{
    /// <summary>
    ///     Interaction logic for SuccessScreen.xaml
    /// </summary>
    public partial class SuccessScreen : UserControl
    {
        /// <summary>
        /// Screen for a successful activation; its markup binds to the window's view model.
        /// </summary>
        public SuccessScreen()
        {
            InitializeComponent();
        }
    }
}
