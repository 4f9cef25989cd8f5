/*
 * Shows an element only while the bound rating level is at least the threshold given as the
 * converter parameter; the conversion is one-way.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace ElbeTor.DMFeedback.UI.Converters
{
    public class RatingLevelToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int level = System.Convert.ToInt32(value);
            int param = System.Convert.ToInt32(parameter);
            // With level 3, a parameter of 3 gives Visible and a parameter of 4 gives Collapsed.
            if (level >= param)
            {
                return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new InvalidOperationException();
        }
    }
}
