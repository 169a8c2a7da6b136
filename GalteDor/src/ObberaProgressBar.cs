/*
 * A progress bar that takes ObberaProgressBarStyle from resources on construction, also in
 * design mode.
 */
using System.Windows.Controls;
using System.Windows;

namespace GalteDor
{
    public class ObberaProgressBar : ProgressBar
    {
        public ObberaProgressBar()
        {
            this.Style = (Style)this.TryFindResource("ObberaProgressBarStyle");
        }
    }
}
