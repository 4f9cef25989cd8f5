using System.Windows.Controls;

namespace ElbeTor.DMUpdates.UI.States
{
    /// <summary>
    /// Interaction logic for ReleaseNotesState.xaml
    /// </summary>
    public partial class ReleaseNotesState : UserControl
    {
        /// <summary>
        /// InitializeComponent builds the controls declared in ReleaseNotesState.xaml before
        /// anything uses them.
        /// </summary>
        public ReleaseNotesState()
        {
            this.InitializeComponent();
        }
    }
}
