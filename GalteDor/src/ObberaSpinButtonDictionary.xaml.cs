/*
 * Code-behind for a resource dictionary whose hour, minute and AM/PM boxes pass their mouse
 * presses to the ObberaTimeSpinButton whose template holds them. Each handler finds that button
 * through the sender's TemplatedParent and passes the event on unchanged.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalteDor
{
	public partial class ObberaSpinButtonDictionary : ResourceDictionary
	{
		private void Hour_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			SpinButton(sender).OnPreviewMouseDownHourValue(sender, e);
		}

		private void Minute_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			SpinButton(sender).OnPreviewMouseDownMinuteValue(sender, e);
		}

		private void AmPm_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			SpinButton(sender).OnPreviewMouseDownAmPmValue(sender, e);
		}

		/// <summary>
		/// The spin button a box of the template belongs to
		/// </summary>
		private static ObberaTimeSpinButton SpinButton(object sender)
		{
			// The casts throw if the sender is not a FrameworkElement inside an
			// ObberaTimeSpinButton template.
			return (ObberaTimeSpinButton)((FrameworkElement)sender).TemplatedParent;
		}
	}
}
