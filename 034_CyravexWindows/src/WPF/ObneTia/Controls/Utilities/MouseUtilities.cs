/*
 * Reads the cursor position through the Win32 API and converts it into coordinates relative to a
 * WPF visual.
 */
namespace WPF.ObneTia.Controls.Utilities
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Media;
    public class MouseUtilities
    {
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetCursorPos(ref Win32Point pt);

        [StructLayout(LayoutKind.Sequential)]
        private struct Win32Point
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        private static extern bool ScreenToClient(IntPtr hwnd, ref Win32Point pt);

        public static Point GetMousePosition(Visual relativeTo)
        {
            Win32Point pt = new Win32Point();
            // GetCursorPos fills the struct with screen pixel coordinates. PointFromScreen then
            // maps them into relativeTo's coordinate space, which needs that visual to be
            // connected to a presentation source.
            GetCursorPos(ref pt);

            return relativeTo.PointFromScreen(new Point(pt.X, pt.Y));
        }
    }
}
