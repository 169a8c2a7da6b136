using System.Windows.Controls;

namespace GalteDor
{
    /// <summary>
    /// An expander that opens sideways, to its left, beside the content it explains
    /// </summary>
    public class ObberaVerticalExpander : Expander
    {
        public ObberaVerticalExpander()
        {
            ExpandDirection = ExpandDirection.Left;
        }
    }
}
