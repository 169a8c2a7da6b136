/*
 * Code-behind for a resource dictionary whose template buttons forward clicks to the
 * ObberaGridSplitter they are templated into, setting its ButtonDirection before raising its
 * event.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalteDor
{
    public partial class ObberaGridSplitterDictionary : ResourceDictionary
        {
            public ObberaGridSplitterDictionary()
            {
            }

            private void Cmd_ButtonUp_Click(object sender, RoutedEventArgs e)
            {
                Button cmd = sender as Button;
                // The sender must be a Button whose TemplatedParent is a ObberaGridSplitter, or
                // the cast throws.
                ObberaGridSplitter splitter = (ObberaGridSplitter)cmd.TemplatedParent;
                // The up button records Down, and the down button records Up, before the event is
                // raised, so handlers read that value.
                splitter.ButtonDirection = GridSplitterButtonDirection.Down;
                splitter.ThrowButtonUpEvent();
               
            }

            private void Cmd_ButtonDown_Click(object sender, RoutedEventArgs e)
            {
                Button cmd = sender as Button;
                ObberaGridSplitter splitter = (ObberaGridSplitter)cmd.TemplatedParent;
                splitter.ButtonDirection = GridSplitterButtonDirection.Up;
                splitter.ThrowButtonDownEvent();
               
            }
        }
}
