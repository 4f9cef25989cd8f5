/*
 * XAML-backed control whose constructor only loads its markup through InitializeComponent, adding
 * no behavior of its own.
 */
using System.Windows.Controls;

namespace ElbeTor.AllaRo.UI.Common.Controls 
{
    /// <summary>
    /// Interaction logic for TimeTrialProgressBar.xaml
    /// </summary>
    public partial class TimeTrialProgressBar
    {
        #region constructors

        public TimeTrialProgressBar()
        {
            InitializeComponent();
        }

        #endregion
    }
}
