/*
 * Maps a bound error text to a brush. A non-empty string gives orange; null, empty text or any
 * non-string value gives white. ConvertBack always throws.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace GalteDor
{
    public sealed class ErrorColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            SolidColorBrush color = Brushes.White;
            if (value is string && ((string)value).Length > 0)
            {
                color = Brushes.Orange;
            }

            return color;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
