/*
 * A rating control that sets its level from the pointer's horizontal position: moving over it
 * previews a level, a click commits one, and leaving restores the committed level. The two
 * dependency properties share this state, with RatingLevel as the shown level and OldRatingLevel
 * as the level to fall back to. Enter saves RatingLevel into OldRatingLevel, Move overwrites
 * RatingLevel, Up writes the clicked level into both, and Leave copies OldRatingLevel back before
 * resetting it to INTEREST_DEFAULT.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ElbeTor.DMFeedback.UI.Controls
{
    /// <summary>
    /// Interaction logic for StarControl.xaml
    /// </summary>
    public partial class StarControl : UserControl
    {
        public StarControl()
        {
            InitializeComponent();
        }
        public static readonly DependencyProperty RatingLevelProperty = DependencyProperty.Register(nameof(RatingLevel), typeof (int), typeof (StarControl), new PropertyMetadata(Const.INTEREST_RATING_HAPPY));

        public static readonly DependencyProperty OldRatingLevelProperty = DependencyProperty.Register(nameof(OldRatingLevel), typeof(int), typeof(StarControl), new PropertyMetadata(Const.INTEREST_RATING_HAPPY));


        public int RatingLevel
        {
            get { return (int) GetValue(RatingLevelProperty); }
            set { SetValue(RatingLevelProperty, value); }
        }

        public int OldRatingLevel
        {
            get { return (int) GetValue(OldRatingLevelProperty); }
            set { SetValue(OldRatingLevelProperty, value); }
        }

        private void StarControl_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            var p = e.GetPosition(this);
            var interval = this.ActualWidth / Const.INTEREST_RATING_MAX;
            // The width is split into INTEREST_RATING_MAX equal slices and Ceiling maps x to a
            // 1-based slice, so with a width of 200 and five slices the interval is 40 and x = 90
            // gives Ceiling(2.25) = 3; x = 0 gives 0.
            RatingLevel = (int)Math.Ceiling(p.X / interval);
            // Storing the click in OldRatingLevel too keeps the next Leave from undoing it.
            OldRatingLevel = RatingLevel;
        }

        private void StarControl_OnMouseEnter(object sender, MouseEventArgs e)
        {
            OldRatingLevel = RatingLevel;
        }

        private void StarControl_OnMouseLeave(object sender, MouseEventArgs e)
        {
            RatingLevel = OldRatingLevel;
            OldRatingLevel = Const.INTEREST_DEFAULT;
        }

        private void StarControl_OnMouseMove(object sender, MouseEventArgs e)
        {
            var p = e.GetPosition(this);
            var interval = this.ActualWidth / Const.INTEREST_RATING_MAX;
            RatingLevel = (int)Math.Ceiling(p.X / interval);
        }
    }
}
