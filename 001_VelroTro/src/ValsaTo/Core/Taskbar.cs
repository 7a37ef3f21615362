using System;
using System.Drawing;
using System.Security.Permissions;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace ValsaTo.Core
{
    /// <summary>
    /// Represents the Windows XP Taskbar.
    /// </summary>
    public sealed class Taskbar
    {
        #region Constants
        /// <summary>
        /// Window class of the taskbar, passed to FindWindow.
        /// </summary>
        private const string ClassName = "Shell_TrayWnd";

        #endregion

        #region Fields
        /// <summary>
        /// Gets the bounds of the taskbar.
        /// </summary>
        /// <value>A <see cref="Rectangle"/> structure that represents the taskbar's bounds.</value>
        public Rectangle Bounds { get; private set; }

        /// <summary>
        /// Gets the position of the taskbar on the desktop.
        /// </summary>
        /// <value>One of the <see cref="TaskbarPosition"/> values.</value>
        public TaskbarPosition Position { get; private set; }

        /// <summary>
        /// Gets the location of the taskbar.
        /// </summary>
        /// <value>A <see cref="Point"/> structure that represents the taskbar's location.</value>
        public Point Location { get { return Bounds.Location; } }

        /// <summary>
        /// Gets the size of the taskbar.
        /// </summary>
        /// <value>A <see cref="Size"/> structure that represents the taskbar's size.</value>
        public Size Size { get { return Bounds.Size; } }

        /// <summary>
        /// Gets a value indicating whether the taskbar is always visible.
        /// </summary>
        /// <value>true if the taskbar is always visible; otherwise, false.</value>
        public bool AlwaysOnTop
        { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the taskbar automatically hides when not in use.
        /// </summary>
        /// <value>true if the taskbar automatically hides; otherwise, false.</value>
        public bool AutoHide
        { get; private set; }

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Taskbar"/> class.
        /// </summary>
        /// <exception cref="InvalidOperationException">The taskbar can't be detected.</exception>
        public Taskbar()
        {
            //Get the TrayWnd handle.
            IntPtr handle = User32.FindWindow(ClassName, null);
            // SHAppBarMessage requires cbSize to equal the marshalled APPBARDATA size, or the call
            // fails.
            APPBARDATA data = new APPBARDATA();
            data.cbSize = (uint)Marshal.SizeOf(typeof(APPBARDATA));
            data.hWnd = handle;

            //Gets the position
            IntPtr result = Shell32.SHAppBarMessage(ABM.GetTaskbarPos, ref data);
            // A zero result means the position could not be read, which the constructor reports as
            // InvalidOperationException.
            if (result == IntPtr.Zero)
                throw new InvalidOperationException();

            // The cast relies on TaskbarPosition values matching the numeric uEdge codes.
            Position = (TaskbarPosition)data.uEdge;
            // rc holds edges, so FromLTRB turns them into a location plus width and height.
            Bounds = Rectangle.FromLTRB(data.rc.left, data.rc.top, data.rc.right, data.rc.bottom);

            //Gets the state
            data.cbSize = (uint)Marshal.SizeOf(typeof(APPBARDATA));
            // For GetState the answer is a bit mask in the return value, not in data.
            result = Shell32.SHAppBarMessage(ABM.GetState, ref data);
            int state = result.ToInt32();
            // Bit 2 means always on top and bit 1 means auto-hide; both can be set at once.
            AlwaysOnTop = (state & ABS.AlwaysOnTop) == ABS.AlwaysOnTop;
            AutoHide = (state & ABS.Autohide) == ABS.Autohide;
        }

        #endregion
    }
}
