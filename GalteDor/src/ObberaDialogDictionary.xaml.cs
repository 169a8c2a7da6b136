/*
 * Code-behind for the dialog window template: it lets a window be resized from its edges and
 * corners, dragged by its title bar and closed by a button, and every handler finds the window
 * through the sender's TemplatedParent. Resizing works as a small state machine. A mouse-down
 * handler on one of the eight edge or corner rectangles sets isResizing and resizeType.
 * Window_Resize then changes the window on each mouse move while the flag is set. Window_endResize
 * clears the flag and releases the mouse capture, so a move handler does nothing until an initiate
 * handler has run.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Input;

namespace GalteDor
{
    /// <summary>
    /// Interaction logic for ObberaDialogDictionary.xaml
    /// </summary>
    public partial class ObberaDialogDictionary : ResourceDictionary
    {
        /// <summary>
        /// Names which edge or corner is being dragged; Window_Resize switches on it, and each
        /// value is set only by its matching initiate handler.
        /// </summary>
        [Flags]
        private enum ResizeType
        {
            WidthRight,
            WidthLeft,
            HeightBottom,
            HeightTop,
            WidthHeightBottomRight,
            WidthHeightBottomLeft,
            WidthHeightTopLeft,
            WidthHeightTopRight
        };

        /// <summary>
        /// Set by every initiate handler and cleared only by Window_endResize; while it is false,
        /// mouse moves over the edge rectangles change nothing.
        /// </summary>
        bool isResizing = false; // Windows mouse down resize flag
        /// <summary>
        /// Holds the value chosen by the last initiate handler and is read only while isResizing is
        /// true.
        /// </summary>
        private ResizeType resizeType; // Windows resize type

        /// <summary>
        /// Each initiate handler arms the resize for its own edge or corner in the same two steps;
        /// none captures the mouse, which Window_Resize does on the first move.
        /// </summary>
        private void Window_initiateResizeWidthRight(object sender, MouseEventArgs e)
        {
            isResizing = true;
            resizeType = ResizeType.WidthRight;
        }

        private void Window_initiateResizeHeightTop(object sender, MouseEventArgs e)
        {
            isResizing = true;
            resizeType = ResizeType.HeightTop;
        }

        private void Window_initiateResizeHeightBottom(object sender, MouseEventArgs e)
        {
            isResizing = true;
            resizeType = ResizeType.HeightBottom;
        }

        private void Window_initiateResizeWidthHeightBottomRight(object sender, MouseEventArgs e)
        {
            isResizing = true;
            resizeType = ResizeType.WidthHeightBottomRight;
        }

        private void Window_initiateResizeWidthHeightTopLeft(object sender, MouseEventArgs e)
        {
            isResizing = true;
            resizeType = ResizeType.WidthHeightTopLeft;
        }

        private void Window_initiateResizeWidthLeft(object sender, MouseEventArgs e)
        {
            isResizing = true;
            resizeType = ResizeType.WidthLeft;
        }

        private void Window_initiateResizeWidthHeightBottomLeft(object sender, MouseEventArgs e)
        {
            isResizing = true;
            resizeType = ResizeType.WidthHeightBottomLeft;
        }

        private void Window_initiateResizeWidthHeightTopRight(object sender, MouseEventArgs e)
        {
            isResizing = true;
            resizeType = ResizeType.WidthHeightTopRight;
        }

        /// <summary>
        /// Ends whichever resize is under way; the sender is tested with as, so a sender that is
        /// not a UIElement still clears the flag but releases nothing.
        /// </summary>
        private void Window_endResize(object sender, MouseEventArgs e)
        {
            isResizing = false;
            // end capture
            var p = sender as UIElement;
            if (p != null)
                p.ReleaseMouseCapture();
        }

        /// <summary>
        /// Runs on mouse move over an edge rectangle; the sender must be a Rectangle inside the
        /// window's template, because its TemplatedParent is cast to Window. Every position comes
        /// from e.GetPosition(myWindow), so it is relative to the window's top-left corner, and
        /// each case adds 5 to it before use.
        /// </summary>
        private void Window_Resize(object sender, MouseEventArgs e)
        {
            // RESIZE
            Rectangle rect = sender as Rectangle;
            Window myWindow = (Window)rect.TemplatedParent;

            if (isResizing)
            {
                // Start capturing mouse
                rect.CaptureMouse();

                // Steps depends on the case
                double newWidth, newTop, newLeft;
                double newX, newY;
                double XPos, YPos;
                double diff_ActualHeight_NewY, diff_ActualWidth_NewX;

                double newWForceH, newXForceH, newYForceW, newHForceW;

                // Right and bottom edges set the size straight from the pointer, since the
                // top-left corner stays put. Left and top edges move Left or Top by the pointer
                // offset and shrink the size by the same amount, so the opposite edge stays still.
                // A change is applied only when the new size is positive and at least MinWidth or
                // MinHeight, so a drag past the limit leaves the last accepted size.
                switch (resizeType)
                {
                    // Right border
                    case ResizeType.WidthRight:
                        // Example: a pointer at X 395 gives a width of 400.
                        newWidth = e.GetPosition(myWindow).X + 5;
                        if (newWidth > 0 && newWidth >= myWindow.MinWidth)
                        {
                            myWindow.Width = newWidth;
                        }
                        break;
                    // Top right corner
                    case ResizeType.WidthHeightTopRight:
                        // Width follows the pointer as on the right edge, while height is taken
                        // from the top as in HeightTop; both are tried only when the width and
                        // the remaining height are positive, and then each is checked against
                        // its own minimum.
                        newWidth = e.GetPosition(myWindow).X + 5; // width
                        newY = e.GetPosition(myWindow).Y + 5; // height
                        newTop = myWindow.Top + newY;
                        diff_ActualHeight_NewY = myWindow.ActualHeight - newY;

                        if (newWidth > 0 && diff_ActualHeight_NewY > 0)
                        {
                            if (newWidth >= myWindow.MinWidth)
                            {
                                myWindow.Width = newWidth;
                            }
                            if (diff_ActualHeight_NewY >= myWindow.MinHeight)
                            {
                                myWindow.Top = newTop;
                                myWindow.Height = diff_ActualHeight_NewY;
                            }
                        }
                        break;
                    // Top border
                    case ResizeType.HeightTop:
                        // Example: with Top 100, ActualHeight 300 and the pointer at Y -25, newY
                        // is -20, so Top becomes 80 and Height 320; a pointer at Y 15 gives Top
                        // 120 and Height 280.
                        newY = e.GetPosition(myWindow).Y + 5;
                        newTop = myWindow.Top + newY;
                        diff_ActualHeight_NewY = myWindow.ActualHeight - newY;
                        if (diff_ActualHeight_NewY > 0 && diff_ActualHeight_NewY >= myWindow.MinHeight)
                        {
                            // Top and Height are set together so the bottom edge stays where it
                            // was.
                            myWindow.Top = newTop;
                            myWindow.Height = diff_ActualHeight_NewY;
                        }
                        break;
                    // Bottom left corner
                    case ResizeType.WidthHeightBottomLeft:
                        // Combines the left-edge rule for width with the bottom-edge rule for
                        // height; each is checked against its own minimum once both are known to
                        // be positive.
                        newHForceW = e.GetPosition(myWindow).Y + 5; // height
                        newX = e.GetPosition(myWindow).X + 5; // width
                        newLeft = myWindow.Left + newX;
                        diff_ActualWidth_NewX = myWindow.ActualWidth - newX;

                        if (diff_ActualWidth_NewX > 0 && newHForceW > 0)
                        {
                            if (diff_ActualWidth_NewX >= myWindow.MinWidth)
                            {
                                myWindow.Left = newLeft;
                                myWindow.Width = diff_ActualWidth_NewX;
                            }
                            if (newHForceW >= myWindow.MinHeight)
                                myWindow.Height = newHForceW;
                        }
                        break;
                    // Top left corner
                    case ResizeType.WidthHeightTopLeft:
                        // Both Left and Top move, each paired with the size it changes, so only
                        // the bottom-right corner stays fixed.
                        newYForceW = e.GetPosition(myWindow).Y + 5;
                        newTop = myWindow.Top + newYForceW;
                        newXForceH = e.GetPosition(myWindow).X + 5;
                        newLeft = myWindow.Left + newXForceH;
                        diff_ActualWidth_NewX = myWindow.ActualWidth - newXForceH;
                        diff_ActualHeight_NewY = myWindow.ActualHeight - newYForceW;

                        if (diff_ActualWidth_NewX > 0 && diff_ActualHeight_NewY > 0)
                        {
                            if (diff_ActualWidth_NewX >= myWindow.MinWidth)
                            {
                                myWindow.Left = newLeft;
                                myWindow.Width = diff_ActualWidth_NewX;
                            }
                            if (diff_ActualHeight_NewY >= myWindow.MinHeight)
                            {
                                myWindow.Top = newTop;
                                myWindow.Height = diff_ActualHeight_NewY;
                            }
                        }
                        break;
                    // Left border
                    case ResizeType.WidthLeft:
                        // Example: with Left 100, ActualWidth 400 and the pointer at X -15, XPos
                        // is -10, so Left becomes 90 and Width 410.
                        XPos = e.GetPosition(myWindow).X + 5;
                        newLeft = myWindow.Left + XPos;
                        diff_ActualWidth_NewX = myWindow.ActualWidth - XPos;

                        if (diff_ActualWidth_NewX > 0 && diff_ActualWidth_NewX >= myWindow.MinWidth)
                        {
                            myWindow.Left = newLeft;
                            myWindow.Width = diff_ActualWidth_NewX;
                        }
                        break;
                    // Bottom border
                    case ResizeType.HeightBottom:
                        YPos = e.GetPosition(myWindow).Y + 5;
                        if (YPos > 0 && YPos >= myWindow.MinHeight)
                        {
                            myWindow.Height = YPos;
                        }
                        break;
                    // Bottom right corner
                    case ResizeType.WidthHeightBottomRight:
                        // No position changes here, since the top-left corner stays put; the width
                        // and height checks are independent, so one can change while the other is
                        // held at its minimum.
                        newWForceH = e.GetPosition(myWindow).X + 5;
                        newHForceW = e.GetPosition(myWindow).Y + 5;
                        if (newWForceH > 0 && newWForceH >= myWindow.MinWidth)
                        {
                            myWindow.Width = newWForceH;
                        }
                        if (newHForceW > 0 && newHForceW >= myWindow.MinHeight)
                        {
                            myWindow.Height = newHForceW;
                        }
                        break;
                }
            }
        }

      

        /// <summary>
        /// DragMove needs the left button to be down, which holds inside this MouseLeftButtonDown
        /// handler; the user can then drag the window by the title bar element.
        /// </summary>
        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Window myWindow = (Window)((FrameworkElement)sender).TemplatedParent;
            myWindow.DragMove();
        }

        /// <summary>
        /// Closes the window that owns this close button, found through TemplatedParent like in the
        /// other handlers.
        /// </summary>
        private void Cmd_Close_Click(object sender, RoutedEventArgs e)
        {
            Window myWindow = (Window)((FrameworkElement)sender).TemplatedParent;
            myWindow.Close();
        }
    }
}
