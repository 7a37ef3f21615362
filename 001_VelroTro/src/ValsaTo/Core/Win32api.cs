using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ValsaTo.Core
{
    /// <summary>
    /// URL and file time helpers for the Internet Explorer history, and the shell's file
    /// information (Windows only) for the shredder's list.
    /// </summary>
    public static class Win32api
    {
        public enum shlwapi_URL : uint
        {
            URL_UNESCAPE = 0x10000000
        }

        /// <summary>
        /// With URL_UNESCAPE, the %XX escapes of the URL are decoded.
        /// </summary>
        public static string CanonicalizeURL(string pszUrl, shlwapi_URL dwFlags) =>
            (dwFlags & shlwapi_URL.URL_UNESCAPE) != 0 ? Uri.UnescapeDataString(pszUrl) : pszUrl;

        /// <summary>
        /// The FILETIME as a UTC time.
        /// </summary>
        public static DateTime FileTimeToDateTime(System.Runtime.InteropServices.ComTypes.FILETIME filetime) =>
            DateTime.FromFileTimeUtc(((long)filetime.dwHighDateTime << 32) | (uint)filetime.dwLowDateTime);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode, EntryPoint = "SHGetFileInfoW")]
        private static extern IntPtr SHGetFileInfoNative(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        /// <summary>
        /// Where there is no shell (Mono), no icon and the type name Windows gives an unregistered extension.
        /// </summary>
        public static IntPtr SHGetFileInfoW(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags)
        {
            try
            {
                return SHGetFileInfoNative(pszPath, dwFileAttributes, ref psfi, cbFileInfo, uFlags);
            }
            catch (DllNotFoundException)
            {
                string extension = System.IO.Path.GetExtension(pszPath).TrimStart('.').ToUpperInvariant();
                psfi.szTypeName = extension.Length > 0 ? extension + " File" : "File";
                return IntPtr.Zero;
            }
        }

        [DllImport("user32.dll")]
        internal static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// The shell's small icon for a file or folder, or null when it has none.
        /// </summary>
        public static Icon GetSystemIconSmall(string path)
        {
            var info = new SHFILEINFO();
            // SHGFI_ICON | SHGFI_SMALLICON
            SHGetFileInfoW(path, 0, ref info, (uint)Marshal.SizeOf(info), 0x100 | 0x1);
            if (info.hIcon == IntPtr.Zero) return null;
            var icon = (Icon)Icon.FromHandle(info.hIcon).Clone();
            DestroyIcon(info.hIcon);
            return icon;
        }
    }
}
