using System.Windows.Controls;

namespace ElbeTor.DMUpdates.UI.States
{
    /// <summary>
    /// Interaction logic for LatestVersionState.xaml
    /// </summary>
    public partial class LatestVersionState : UserControl
    {
        /// <summary>
        /// InitializeComponent builds the controls declared in LatestVersionState.xaml before
        /// anything uses them.
        /// </summary>
        public LatestVersionState()
        {
            this.InitializeComponent();
        }
    }
}
