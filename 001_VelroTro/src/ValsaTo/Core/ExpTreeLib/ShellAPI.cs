// The find-file calls are written over System.IO: kernel32's FindFirstFile does not exist under Mono.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace ValsaTo.Core.ExpTreeLib.Interop
{
    public static class ShellAPI
    {
        /// <summary>
        /// One entry of a folder listing, filled by FindFirstFile and FindNextFile.
        /// </summary>
        public class W32Find_Data
        {
            public int dwFileAttributes;
            public string cFileName;
            /// <summary>The folder being listed.</summary>
            public readonly string Folder;
            internal FileSystemInfo Info;

            public W32Find_Data(string folder)
            {
                Folder = folder;
            }

            public string Name { get { return cFileName; } }

            internal void Fill(FileSystemInfo info)
            {
                Info = info;
                dwFileAttributes = (int)info.Attributes;
                cFileName = info.Name;
            }
        }

        /// <summary>
        /// An open listing. It is invalid when the folder cannot be read or nothing matches.
        /// </summary>
        public sealed class SafeFindHandle : IDisposable
        {
            internal IEnumerator<FileSystemInfo> Entries;

            public bool IsInvalid { get { return Entries == null; } }

            public void Close()
            {
                if (Entries != null) Entries.Dispose();
                Entries = null;
            }

            public void Dispose()
            {
                Close();
            }
        }

        /// <summary>
        /// Opens the listing of a pattern such as "C:\Folder\*" and fills data with its first entry.
        /// </summary>
        public static SafeFindHandle FindFirstFile(string fileName, W32Find_Data data)
        {
            var handle = new SafeFindHandle();
            int split = Math.Max(fileName.LastIndexOf('\\'), fileName.LastIndexOf('/'));
            try
            {
                string folder = split > 0 ? fileName.Substring(0, split) : fileName.Substring(0, split + 1);
                handle.Entries = new DirectoryInfo(folder).EnumerateFileSystemInfos(fileName.Substring(split + 1)).GetEnumerator();
                if (!FindNextFile(handle, data)) handle.Close();
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
            {
                handle.Close();
            }
            return handle;
        }

        /// <summary>
        /// Fills data with the next entry; false when there is none.
        /// </summary>
        public static bool FindNextFile(SafeFindHandle hFindFile, W32Find_Data data)
        {
            if (hFindFile.IsInvalid || !hFindFile.Entries.MoveNext()) return false;
            data.Fill(hFindFile.Entries.Current);
            return true;
        }

        // The shell's context-menu and data-object types that the COM interfaces in DragDropHelperTypes.cs name.

        [Flags]
        public enum CMF : uint
        {
            NORMAL = 0x0,
            DEFAULTONLY = 0x1,
            VERBSONLY = 0x2,
            EXPLORE = 0x4,
            NOVERBS = 0x8,
            CANRENAME = 0x10
        }

        [Flags]
        public enum GCS : uint
        {
            VERBA = 0x0,
            HELPTEXTA = 0x1,
            VALIDATEA = 0x2,
            UNICODE = 0x4
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CMInvokeCommandInfoEx
        {
            public int cbSize;
            public uint fMask;
            public IntPtr hwnd;
            public IntPtr lpVerb;
            [MarshalAs(UnmanagedType.LPStr)] public string lpParameters;
            [MarshalAs(UnmanagedType.LPStr)] public string lpDirectory;
            public int nShow;
            public int dwHotKey;
            public IntPtr hIcon;
            [MarshalAs(UnmanagedType.LPStr)] public string lpTitle;
            public IntPtr lpVerbW;
            [MarshalAs(UnmanagedType.LPWStr)] public string lpParametersW;
            [MarshalAs(UnmanagedType.LPWStr)] public string lpDirectoryW;
            [MarshalAs(UnmanagedType.LPWStr)] public string lpTitleW;
            public int ptInvokeX;
            public int ptInvokeY;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct FORMATETC
        {
            public short cfFormat;
            public IntPtr ptd;
            public int dwAspect;
            public int lindex;
            public int tymed;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct STGMEDIUM
        {
            public int tymed;
            public IntPtr hGlobal;
            public IntPtr pUnkForRelease;
        }
    }
}
