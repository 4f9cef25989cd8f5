/*
 * Binding converters for FeedbackTypes: one maps the enum to a zero-based index and back, and two
 * derive Visibility from the selected type. Both visibility converters are one-way and throw when
 * converting back.
 */
using System;
using System.Windows;
using System.Windows.Data;
using ElbeTor.DMFeedback.API;

namespace Holders
{
    class FeedbackTypeIndexConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var type = (FeedbackTypes)value;
            // Subtracting one makes the enum member with value 1 land on index 0, so a value of 3
            // becomes index 2.
            return (int)type - 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Adding one reverses Convert, so index 2 maps back to the member with value 3.
            var num = System.Convert.ToInt32(value) + 1;
            return (FeedbackTypes)num;
        }
    }
    class FeedbackTypeToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var type = (FeedbackTypes)value;
            // BugReport is the only type that yields Visible.
            if (type == FeedbackTypes.BugReport)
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
    class FeedbackTypeParameterVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var type = (FeedbackTypes)value;
            // For these three types an element whose parameter is "check" is shown and any other
            // element is hidden; for every other type the outcome inverts, so the two groups of
            // elements take turns being visible. A null parameter counts as not "check".
            if (type == FeedbackTypes.CustomerService || type == FeedbackTypes.FeatureSuggestion || type == FeedbackTypes.Other)
            {
                if (parameter != null)
                {
                    if (parameter.ToString().Equals("check"))
                    {
                        return Visibility.Visible;
                    }
                }
                return Visibility.Collapsed;
            }
            if (parameter != null)
            {
                if (parameter.ToString().Equals("check"))
                {
                    return Visibility.Collapsed;
                }
            }
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new InvalidOperationException();
        }
    }
}
