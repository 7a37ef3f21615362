using System.Runtime.InteropServices;
using System;
using ValsaTo.Core.ExpTreeLib.Interop;

// ReSharper disable once CheckNamespace
namespace ValsaTo.Core.ExpTreeLib
{
    /// <summary>
    /// Represents the method that handles the DragStart event.
    /// </summary>
    public delegate void DragStartEventHandler(object sender, DragStartEventArgs e);
}

namespace ValsaTo.Core.ExpTreeLib.Interop
{
    #region IContextMenu interface

    /// <summary>
    /// An Interface for working with context menus.
    /// </summary>
    [ComImport, Guid("000214e4-0000-0000-c000-000000000046")
    , InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
    ]
    public interface IContextMenu
    {
        // *** IContextMenu methods ***
        [PreserveSig]
        Int32 QueryContextMenu(IntPtr hmenu, Int32 iMenu, Int32 idCmdFirst, Int32 idCmdLast, ShellAPI.CMF uFlags);

        void InvokeCommand(ref ShellAPI.CMInvokeCommandInfoEx pici);

        void GetCommandString(IntPtr idCmd, ShellAPI.GCS uflags, IntPtr reserved, [Out] System.Text.StringBuilder commandString, Int32 cch);
    }

    #endregion

    #region IAdviseSink interface

    /// <summary>
    /// An Interface for connection points to data objects.
    /// </summary>
    [ComImport]
    [Guid("0000010f-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAdviseSink
    {
        [PreserveSig]
        void OnDataChange(ref ShellAPI.FORMATETC pformatetcIn, ref ShellAPI.STGMEDIUM pmedium);

        [PreserveSig]
        void OnViewChange(Int32 dwAspect, Int32 lindex);

        [PreserveSig]
        void OnRename(IntPtr pmk);

        [PreserveSig]
        void OnSave();

        [PreserveSig]
        void OnClose();
    }

    #endregion

    /// <summary>
    /// Strings returned by ExplorerTree.
    /// </summary>
    public enum ESTRRET
    {
        /// <summary>
        /// Unicode string
        /// </summary>
        STRRET_WSTR,
        /// <summary>
        /// Offset into the pidl
        /// </summary>
        STRRET_OFFSET,
        /// <summary>
        /// NULL-terminated ANSI string
        /// </summary>
        STRRET_CSTR
    }
}
