using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Prism.Runtime.Base.Win32;
using Cursor = System.Windows.Forms.Cursor;
namespace Prism.Dravovex
{
    /// <summary>
    /// Static helpers that read mouse button state, pointer position and hit status against WPF
    /// elements.
    /// </summary>
    public static class MouseTools
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct Win32Point
        {
            public int X;
            public int Y;
        };
        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(ref Win32Point pt);

        [DllImport("user32.dll")]
        private static extern bool ScreenToClient(IntPtr hwnd, ref Win32Point pt);

        /// <summary>
        /// Will return true if the current mouse has focus on a text-box type control.
        /// </summary>
        public static bool IsOverFocusedTextControl(MouseEventArgs e)
        {
            // True only when the event source is a TextBox or RichTextBox that holds keyboard
            // focus; any other source returns false.
            return ((e.Source as TextBox) != null && (e.Source as TextBox).IsKeyboardFocused ||
                    (e.Source as RichTextBox) != null && (e.Source as RichTextBox).IsKeyboardFocused);
        }

        public static Point GetDesktopPosition()
        {
            // Cursor.Position is in screen pixels, so the result is a screen coordinate, not one
            // local to any element.
            return Points.Convert(Cursor.Position);
        }

        /// <summary>
        /// Gets mouse's position relative to an element on the screen.
        /// </summary>
        public static Point GetPosition(Visual relativeTo)
        {
            // Reads the cursor directly instead of through an event, so it works outside mouse
            // handlers.
            var pt = new Win32Point();
            GetCursorPos(ref pt);
            // Points.MinPoint is returned when PointFromScreen throws, for example when the visual
            // is not connected to a presentation source.
            var localPt = Points.MinPoint;
            try
            {
                // Failures here are swallowed on purpose, so callers must treat MinPoint as
                // "position unknown".
                localPt = relativeTo.PointFromScreen(new Point(pt.X, pt.Y));                
            }
            catch
            {
            }
            return localPt;
        }

        /// <summary>
        /// Whether the right-mouse-button is pressed, only.
        /// </summary>
        public static bool IsRight(MouseEventArgs e)
        {
            if (e == null)
                return false;
            // Exactly one button: returns false if the right button is held together with any
            // other button.
            return e.RightButton == MouseButtonState.Pressed && e.LeftButton == MouseButtonState.Released && e.MiddleButton == MouseButtonState.Released &&
                   e.XButton1 == MouseButtonState.Released && e.XButton2 == MouseButtonState.Released;
        }

        /// <summary>
        /// Whether the middle-mouse-button is pressed, only.
        /// </summary>
        public static bool IsMiddle(MouseEventArgs e)
        {
            if (e == null)
                return false;
            return e.RightButton == MouseButtonState.Released && e.LeftButton == MouseButtonState.Released && e.MiddleButton == MouseButtonState.Pressed
                   && e.XButton1 == MouseButtonState.Released && e.XButton2 == MouseButtonState.Released;
        }

        /// <summary>
        /// Whether the left-mouse-button is pressed, only.
        /// </summary>
        public static bool IsLeft(this MouseEventArgs e)
        {
            if (e == null)
                return false;
            return e.LeftButton == MouseButtonState.Pressed && e.RightButton == MouseButtonState.Released && e.MiddleButton == MouseButtonState.Released
                   && e.XButton1 == MouseButtonState.Released && e.XButton2 == MouseButtonState.Released;
        }

        /// <summary>
        /// Unlike IsLeft, IsRight and IsMiddle, this does not check for null and throws on a null
        /// argument.
        /// </summary>
        public static bool AnyButtonDown(MouseEventArgs e)
        {
            return ((e.LeftButton == MouseButtonState.Pressed) ||
                    (e.RightButton == MouseButtonState.Pressed) ||
                    (e.MiddleButton == MouseButtonState.Pressed) ||
                    (e.XButton1 == MouseButtonState.Pressed) ||
                    (e.XButton2 == MouseButtonState.Pressed));
        }

        public static bool AllButtonsUp(MouseEventArgs e)
        {
            return !AnyButtonDown(e);
        }

        /// <summary>
        /// Will return true if the mouse is over an object on the screen.
        /// </summary>
        public static bool IsOver(FrameworkElement lmnt, MouseEventArgs e)
        {
            // An element that is not loaded has no valid layout size, so it never counts as
            // hovered.
            if (lmnt == null || !lmnt.IsLoaded || e == null)
                return false;

            var localCoord = e.GetPosition(lmnt);
            return IsOver(lmnt, localCoord);
        }

        /// <summary>
        /// Will return true if the mouse is over an object on the screen.
        /// </summary>
        public static bool IsOver(this FrameworkElement lmnt)
        {
            if (lmnt == null || !lmnt.IsLoaded)
                return false;
            return IsOver(lmnt, GetPosition(lmnt));
        }

        /// <summary>
        /// Will return true if the mouse is over an object on the screen.
        /// </summary>
        public static bool IsOver(FrameworkElement lmnt, Point localCoord)
        {
            if (lmnt == null || !lmnt.IsLoaded)
                return false;
            // Bounds are local to the element, so the point must already be in the element's own
            // coordinates.
            var lmntBounds = new Rect(0, 0, lmnt.ActualWidth, lmnt.ActualHeight);

            if (!lmntBounds.Contains(localCoord))
                return false;

            // Check with respect to scrollers too.
            var result = true;
            // Walks the ScrollViewer ancestors; the element counts as not hovered if it is
            // scrolled fully out of any of them.
            lmnt.FindAncestor<ScrollViewer>(s =>
                {
                    // Transforms the element's bounds into the scroller's space so the two
                    // rectangles can be compared.
                    var parentBounds = lmnt.TransformToAncestor(s).TransformBounds(lmntBounds);
                    var scrollerBounds = new Rect(0, 0, s.ActualWidth, s.ActualHeight);
                    if (!scrollerBounds.IntersectsWith(parentBounds))
                    {
                        result = false;
                        // Returning true stops the search at the first scroller that hides the
                        // element.
                        return true;
                    }
                    return false;
                });            
            return result;
        }
        
        /// <summary>
        /// Sends windows a mouse down message on the root.
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="e"></param>
        public static void SendMouseDownMessage(IntPtr handle, MouseEventArgs e)
        {
            // Mouse down
            var message = 0;
            // Only a single pressed button maps to a message; combinations send nothing.
            if (IsLeft(e))
            {
                message = VWin32.WM_LBUTTONDOWN;
            }
            else if (IsRight(e))
            {
                message = VWin32.WM_RBUTTONDOWN;
            }
            else if (IsMiddle(e))
            {
                message = VWin32.WM_MBUTTONDOWN;
            }
            if (message == 0)
                return;
            // Packs the position like lParam: Y in the high 16 bits, X in the low 16. For example,
            // X=10, Y=20 gives 0x0014000A. The coordinates are in the window's client pixels.
            var pt = new Win32Point { X = Cursor.Position.X, Y = Cursor.Position.Y };
            ScreenToClient(handle, ref pt);
            var pos = (pt.Y << 16) | (pt.X & 0xFFFF);
            // The message id is also passed as wParam.
            VWin32.SendMessage(handle, message, message, pos);
        }
    }
}
