// Stand-in for the Infragistics UltraWinToolbars toolbars manager, which is not served here.
// It keeps the frame settings a form gives it and draws nothing: the form keeps its own frame.
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
    public enum FormDisplayStyle
    {
        Standard,
        Windows7Taskbar,
        RoundedSizable
    }

    public class UltraToolbarsManager
    {
        public bool Office2007UICompatibility { get; set; }

        public FormDisplayStyle FormDisplayStyle { get; set; }

        public ContainerControl DockWithinContainer { get; set; }
    }
}
