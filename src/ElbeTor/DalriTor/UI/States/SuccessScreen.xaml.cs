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
        /// Screen for a successful activation; its markup holds only an empty Grid.
        /// </summary>
        public SuccessScreen()
        {
            InitializeComponent();
        }
    }
}
