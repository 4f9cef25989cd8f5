/*
 * Turns a bound rating level into an ImageBrush painted from an image resource compiled into the
 * ElbeTor assembly; the conversion is one-way.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ElbeTor;
using ElbeTor.DMFeedback;
using ElbeTor.DMFeedback.UI;

namespace Holders
{
    class RatingLevelToLabelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Convert.ToInt32 accepts boxed numbers and numeric strings and gives 0 for null.
            var level = System.Convert.ToInt32(value);
            if (Const.INTEREST_DEFAULT - level == 0)
            {
                // The pack URI resolves the file under DMFeedback/UI/Resources in the ElbeTor
                // assembly, and each call builds a new bitmap and brush.
                return new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/ElbeTor;component/DMFeedback/UI/Resources/FeedBackStar3.png")));
            }
            return new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/ElbeTor;component/DMFeedback/UI/Resources/FeedBackStar3.png")));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new InvalidOperationException();
        }
    }
}
