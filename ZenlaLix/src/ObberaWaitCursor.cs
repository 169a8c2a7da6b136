/*
 * Shows the wait cursor until Dispose, normally at the end of a using block. Dispose then restores
 * either the cursor that was current at construction or the default cursor.
 */
using System;
using System.Windows.Forms;

namespace ZenlaLix
{
    public class ObberaWaitCursor : IDisposable
    {
        private Cursor ResetCursor { get; set; }

        public ObberaWaitCursor(bool useCurrentCursorForReset)
        {
            if (useCurrentCursorForReset)
            {
                ResetCursor = Cursor.Current;
            }
            else
            {
                ResetCursor = Cursors.Default;
            }
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            Cursor.Current = ResetCursor;
        }
    }
}
