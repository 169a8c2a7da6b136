/*
 * Inverts the usual boolean-to-visibility mapping: true collapses the target, while false or any
 * non-boolean value shows it. Converting back returns true for anything other than Visible,
 * including null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace GalteDor
{
	public sealed class RevertedBooleanToVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var isVisible = false;

			if (value is bool)
				isVisible = (bool)value;
			else if (value is bool?)
				isVisible = ((bool?)value).Value;

			return isVisible ? Visibility.Collapsed : Visibility.Visible;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var visibility = value as Visibility?;

			return (visibility == null || visibility.Value != Visibility.Visible);
		}
	}
}
