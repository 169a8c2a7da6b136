using System.Windows;
using System.Windows.Controls;

namespace GalteDor
{
	public partial class ObberaSpinButtonDictionary : ResourceDictionary
	{
	}
}
