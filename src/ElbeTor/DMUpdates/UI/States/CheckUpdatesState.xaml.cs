using System.Windows.Controls;

namespace ElbeTor.DMUpdates.UI.States
{
    /// <summary>
    /// Interaction logic for CheckUpdatesState.xaml
    /// </summary>
    public partial class CheckUpdatesState : UserControl
    {
        /// <summary>
        /// InitializeComponent builds the controls declared in CheckUpdatesState.xaml before
        /// anything uses them.
        /// </summary>
        public CheckUpdatesState()
        {
            this.InitializeComponent();
        }
    }
}
