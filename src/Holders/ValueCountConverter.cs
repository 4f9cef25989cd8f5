/*
 * Formats a character count into the localized UsedCharacters text for display; ConvertBack
 * throws, so binding only flows toward the view.
 */
using System;
using System.Windows.Data;
using ElbeTor.DMFeedback.UI.Localization;

namespace Holders
{
    class ValueCountConverter : IValueConverter
    {
        public const int MAX_SYMBOLS = 10000;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var count = System.Convert.ToInt32(value);
            // The count is the single format argument, and the pattern comes from whichever
            // language Texts.Current currently holds.
            return string.Format(Texts.Current.UsedCharacters, count);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new InvalidOperationException();
        }
    }
}
