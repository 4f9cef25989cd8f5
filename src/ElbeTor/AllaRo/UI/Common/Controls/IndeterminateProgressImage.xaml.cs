/*
 * Spins an image as a busy indicator by running one of two storyboard resources on the control.
 * Changes to IsClockwise and to visibility both lead to RunStoryboard, which gets a visibility
 * flag and a direction flag. When the control is not visible it stops and removes both
 * storyboards; otherwise it begins LoadedStoryboard for true and UnloadedStoryboard for false.
 * WidthHeight, RotateDuration and ImageSource have no callbacks and default to 28, one second and
 * null.
 */
#region

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;

#endregion

namespace ElbeTor.AllaRo.UI.Common.Controls
{
    /// <summary>
    ///     不确定进度条类
    /// </summary>
    public partial class IndeterminateProgressImage : Image, IComponentConnector
    {
        /// <summary>
        ///     图片源的依赖属性
        /// </summary>
        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register("ImageSource", typeof (ImageSource), typeof (IndeterminateProgressImage),
                new PropertyMetadata(null));

        /// <summary>
        ///     宽/高的依赖属性
        /// </summary>
        public static readonly DependencyProperty WidthHeightProperty =
            DependencyProperty.Register("WidthHeight", typeof (double), typeof (IndeterminateProgressImage),
                new PropertyMetadata((double) 28));

        /// <summary>
        ///     旋转用时的依赖属性
        /// </summary>
        public static readonly DependencyProperty RotateDurationProperty =
            DependencyProperty.Register("RotateDuration", typeof (Duration), typeof (IndeterminateProgressImage),
                new PropertyMetadata(new Duration(TimeSpan.FromSeconds(1))));

        /// <summary>
        ///     是否顺时针旋转的依赖属性
        /// </summary>
        public static readonly DependencyProperty IsClockwiseProperty =
            DependencyProperty.Register("IsClockwise", typeof (bool), typeof (IndeterminateProgressImage),
                new PropertyMetadata(true, OnIsClockwiseChanged));

        /// <summary>
        ///     初始化 <see cref="IndeterminateProgressImage" /> 类的新实例.
        /// </summary>
        public IndeterminateProgressImage()
        {
            InitializeComponent();
        }

        /// <summary>
        ///     获取或设置图片源
        /// </summary>
        public ImageSource ImageSource
        {
            get { return (ImageSource) (GetValue(ImageSourceProperty)); }
            set { SetValue(ImageSourceProperty, value); }
        }

        /// <summary>
        ///     获取或设置宽/高
        /// </summary>
        public double WidthHeight
        {
            get { return (double) (GetValue(WidthHeightProperty)); }
            set { SetValue(WidthHeightProperty, value); }
        }

        /// <summary>
        ///     获取或设置旋转一周所用的时间
        /// </summary>
        public Duration RotateDuration
        {
            get { return (Duration) (GetValue(RotateDurationProperty)); }
            set { SetValue(RotateDurationProperty, value); }
        }

        /// <summary>
        ///     获取或设置是否顺时针旋转
        /// </summary>
        public bool IsClockwise
        {
            get { return (bool) (GetValue(IsClockwiseProperty)); }
            set { SetValue(IsClockwiseProperty, value); }
        }

        /// <summary>
        /// WPF calls this only when the stored value actually changes, so setting the same
        /// IsClockwise again starts nothing.
        /// </summary>
        private static void OnIsClockwiseChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Any other sender type gives null here and is ignored.
            var progressImg = sender as IndeterminateProgressImage;
            if (progressImg != null)
            {
                var val = (bool) (e.NewValue);
                var oldVal = (bool) (e.OldValue);
                // Example: on a visible control, setting IsClockwise from true to false calls
                // UpdateStoryboard(false, true), which calls RunStoryboard(true, false), and
                // UnloadedStoryboard begins.
                progressImg.UpdateStoryboard(val, oldVal);
            }
        }

        private void UpdateStoryboard(bool isVisible, bool oldIsClockwise)
        {
            // The control's current IsVisible, not a parameter, becomes the first flag, so a
            // direction change on a hidden control only stops and removes the storyboards.
            RunStoryboard(IsVisible, isVisible);
        }

        /// <summary>
        /// Begin passes isControllable true, which Stop(this) and Remove(this) need in order to act
        /// on that storyboard later. SnapshotAndReplace starts the new animation from the current
        /// animated values and replaces any animation already running on those properties.
        /// </summary>
        private void RunStoryboard(bool isOldVisible, bool isNewVisible)
        {
            // FindResource searches this element, its ancestors and the application resources, and
            // throws if a key is missing. Remove after Stop detaches the storyboard clocks from
            // this element, so the animated properties return to their base values.
            if (!isOldVisible)
            {
                ((Storyboard) (FindResource("LoadedStoryboard"))).Stop(this);
                ((Storyboard) (FindResource("UnloadedStoryboard"))).Stop(this);
                ((Storyboard) (FindResource("LoadedStoryboard"))).Remove(this);
                ((Storyboard) (FindResource("UnloadedStoryboard"))).Remove(this);
            }
            else
            {
                ((Storyboard) (FindResource(isNewVisible ? "LoadedStoryboard" : "UnloadedStoryboard"))).Begin(this,
                    HandoffBehavior.SnapshotAndReplace, true);
            }
        }

        /// <summary>
        /// Shown, the image turns the way IsClockwise says; hidden, both storyboards stop.
        /// </summary>
        private void RotatedImg_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Visibility is taken from the event arguments here instead of being read from
            // IsVisible.
            RunStoryboard((bool) e.NewValue, IsClockwise);
        }
    }
}
