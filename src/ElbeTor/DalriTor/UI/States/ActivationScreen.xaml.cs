/*
 * Code-behind that takes over text pastes into inputBox: it keeps at most 20 characters, trims
 * them, writes them into the box and passes them to the view model's pasted-code command.
 */
using ElbeTor.AllaRo.UI.Common.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;


namespace ElbeTor.DalriTor.UI.States
{
    /// <summary>
    ///     Interaction logic for ActivationScreen.xaml
    /// </summary>
    public partial class ActivationScreen : UserControl
    {
        public ActivationScreen()
        {
            InitializeComponent();
            // Registered after InitializeComponent, which creates inputBox.
            DataObject.AddPastingHandler(inputBox, OnPaste);
        }

        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            var isText = e.SourceDataObject.GetDataPresent(DataFormats.Text, true);
            if (!isText)
            {
                // A non-text paste is left uncancelled and follows default behaviour.
                return;
            }

            var text = e.SourceDataObject.GetData(DataFormats.Text) as string;
            if (text.Length > 20)
            {
                // Truncation runs before Trim, so a 25-character paste with 3 leading spaces keeps
                // 17 code characters.
                text = text.Substring(0, 20);
            }
            // Cancelling stops the default paste, so only the text set below reaches the box.
            e.CancelCommand();


            inputBox.Text = text.Trim();

            // The view model checks the pasted code and activates at once when it needs nothing more.
            var viewModel = DataContext as DalriTorWindowViewModel;
            if (viewModel != null)
            {
                viewModel.ActivationCodePastedCommand.Execute(inputBox.Text);
            }
        }
    }
}
