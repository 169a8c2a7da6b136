/*
 * A text box that caches the first character of the current culture's decimal separator and
 * negative sign, read once when the type initializes.
 */
using System.Globalization;
using System.Windows.Controls;

namespace GalteDor
{
    public class ObberaSpinButtonTextBox : TextBox
    {
        static char decimalSeparator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator[0];
        static char negativSign = NumberFormatInfo.CurrentInfo.NegativeSign[0];
    }
}
