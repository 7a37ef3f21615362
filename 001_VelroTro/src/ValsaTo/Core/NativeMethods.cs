/*
 * Declares the structures and P/Invoke entry points used to query the shell's application desktop
 * toolbar and to find a top-level window by class or title. APPBARDATA is passed by reference to
 * SHAppBarMessage together with an ABM code, and its cbSize must be set to the structure's size
 * first.
 */
using System;
using System.Runtime.InteropServices;

namespace ValsaTo.Core
{
    /// <summary>
    /// Shell Application Desktop Toolbar data
    /// </summary>
    public struct APPBARDATA
    {
        public uint cbSize;
        public IntPtr hWnd;
        public uint uCallbackMessage;
        public ABE uEdge;
        public RECT rc;
        public int lParam;
    }

    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    /// <summary>
    /// Both strings marshal as fixed inline buffers of 260 and 80 characters, so the managed layout
    /// matches the native structure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct SHFILEINFO
    {
        public IntPtr hIcon;
        public int iIcon;
        public uint dwAttributes;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szDisplayName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string szTypeName;
    }

    public static class Shell32
    {
        [DllImport("shell32.dll", EntryPoint = "SHAppBarMessage", SetLastError = true)]
        public static extern IntPtr SHAppBarMessage(ABM dwMessage, [In] ref APPBARDATA pData);
    }

    public static class User32
    {
        [DllImport("user32.dll", EntryPoint = "FindWindow", SetLastError = true)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
    }
}
