/*
 * Works out how long WPF timelines take to finish. GetDuration returns a timeline's own fixed
 * length. For a timeline group whose duration is Forever, it asks GetMaxEndTime for the latest end
 * among the group's children. GetMaxEndTime calls GetDuration on each child, so nested groups are
 * walked recursively, and any duration that cannot be resolved counts as zero.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Animation;

namespace ElbeTor.AllaRo.UI.Common.Helpers
{
    /// <summary>
    /// 处理动画时长的辅助类.
    /// 在WPF中, 动画Animation是继承至Timeline类的.
    /// 因此, 此辅助类的意图是让Timeline或者Animation的时长表现更有规律.
    /// GetDuration 方法特有的是, 对于无限时长的时间线组, 它会参考其子时间线.
    /// GetMaxEndTime 方法会返回所给出集合的时间线或动画执行完成所需要的时间.
    /// </summary>
    public class AnimationHelper
    {
        /// <summary>
        /// 获取给定的`<see cref="Timeline"/>`或者`<see cref="AnimationTimeline"/>` 所设置的时长总和.
        /// </summary>
        /// <param name="timeline">需要获取属性的`Timeline`或其子类`AnimationTimeline`.</param>
        public static TimeSpan GetDuration(Timeline timeline)
        {
            var duration = timeline.Duration;
            if (duration.HasTimeSpan)
            {
                return duration.TimeSpan;
            }
            // An Automatic duration skips this block and returns zero at the end, and so does a
            // Forever duration on a timeline that is not a group.
            if (duration == Duration.Forever)
            {
                var tg = timeline as TimelineGroup;
                if (tg != null)
                {
                    if (tg.Children != null)
                    {
                        // A Forever group takes the span of its children, even though the group
                        // itself would keep running.
                        return GetMaxEndTime(tg.Children);
                    }
                }
                return TimeSpan.Zero;
            }
            return TimeSpan.Zero;
        }

        /// <summary>
        ///     返回所给出集合的时间线或动画执行完成所需要的时间.
        /// </summary>
        public static TimeSpan GetMaxEndTime(IList<Timeline> collection)
        {
            // An empty collection yields TimeSpan.Zero.
            var result = TimeSpan.Zero;
            for (var i = 0; i < collection.Count; i++)
            {
                var beginTime = collection[i].BeginTime;
                // A child with a null BeginTime never starts, so it adds nothing to the end time.
                if (beginTime != null)
                {
                    var childrenTimeSpan = GetDuration(collection[i]);

                    // For example, child A begins at 1s and lasts 2s, so it ends at 3s. Child B
                    // begins at 0 and lasts 4s, so it ends at 4s, and the result is 4s.
                    var localEndTime = childrenTimeSpan + beginTime.Value;
                    if (localEndTime > result)
                    {
                        result = localEndTime;
                    }
                }
            }

            return result;
        }
    }
}
