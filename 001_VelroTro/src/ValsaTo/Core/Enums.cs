/*
 * Holds the shared enumerations, constants and delegate types of the core library: the
 * clean-or-analyze mode, the tool list, shell appbar values for SHAppBarMessage, and result codes
 * kept in the nested Enums namespace. The global alias makes the short name RegistryBackup refer
 * to ValsaTo.Core.RegistryBackup in every file of the project.
 */
global using RegistryBackup = ValsaTo.Core.RegistryBackup;

namespace ValsaTo.Core
{
    public enum CleaningState
    {
        /// <summary>
        /// Modify.CleanState holds one of these values, and the Firefox cleaner uses it only to
        /// pick its prompt texts.
        /// </summary>
        Clean,
        Analyze
    }
    
    public enum CleaningTools
    {
        Browsers,
        Applications,
        Windows,
        RealTimeCleaner,
        RegistryCleaner,
        Shredder,
        LargeFiles,
        Settings,
        All,
        RegistryBackup,
        Toolbars,
        Plugins,
        ProgramUninstaller
    }

    /// <summary>
    /// Shell Application Desktop Toolbar States
    /// </summary>
    public static class ABS
    {
        /// <summary>
        /// autohide
        /// </summary>
        public const int Autohide = 0x0000001;
        /// <summary>
        /// Always on top
        /// </summary>
        public const int AlwaysOnTop = 0x0000002;
    }

    /// <summary>
    /// Enum for positioning the Task Bar
    /// </summary>
    public enum TaskbarPosition
    {
        /// <summary>
        /// Unknown is -1, so the four edges are numbered 0 to 3 in the same order as ABE, and a
        /// cast between the two keeps the edge.
        /// </summary>
        Unknown = -1,
        Left,
        Top,
        Right,
        Bottom,
    }
    /// <summary>
    /// Shell Application Desktop Toolbar API message IDs for use in p/invokes
    /// </summary>
    public enum ABM : uint
    {
        /// <summary>
        /// These are the dwMessage codes that Shell32.SHAppBarMessage takes, with a uint base type
        /// to match that native parameter.
        /// </summary>
        New = 0x00000000,
        Remove = 0x00000001,
        QueryPos = 0x00000002,
        SetPos = 0x00000003,
        GetState = 0x00000004,
        GetTaskbarPos = 0x00000005,
        Activate = 0x00000006,
        GetAutoHideBar = 0x00000007,
        SetAutoHideBar = 0x00000008,
        WindowPosChanged = 0x00000009,
        SetState = 0x0000000a,
    }
    /// <summary>
    /// Shell Application Desktop Toolbar API Edges
    /// </summary>
    public enum ABE : uint
    {
        Left = 0,
        Top = 1,
        Right = 2,
        Bottom = 3
    }

    public delegate void DelegateProgressBar();

    public delegate void DelegateNoParams();

    public delegate void DelegateStringParam(string message);

    /// <summary>
    /// Inside ValsaTo.Core, Enums resolves to the nested ValsaTo.Core.Enums namespace declared
    /// below.
    /// </summary>
    public delegate void DelegateShredderResultParam(Enums.ShredderResult result);
}

namespace ValsaTo.Core.Enums
{
    public enum ReadSettingsXMLFileResult
    {
        Success,
        FileNotFoundError,
        OtherError
    }

    public enum RegistryResult
    {
        True,
        False,
        AbortByUser
    }

    public enum ShredderResult
    {
        Success,
        CancelShred,
        UnknownError,
        AccessError,
        AlreadyOpenError,
        FileIsReadonly
    }

    public enum Styles
    {
        New2012,
        System,
        SparkleBlue,
        SparklePurple,
        Silver2007,
        Silver2010,
        Hazel
    }
}
