/*
 * Maps a bound error text to a flag that is true only for a non-empty string and false for null,
 * empty text or other types. ConvertBack always throws.
 */
using System;
using System.Windows.Data;

namespace GalteDor
{
    public sealed class ErrorBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool IsVisible = false;
            if (value is string && ((string)value).Length > 0)
            {
                IsVisible = true;
            }

            return IsVisible;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
