namespace ValsaTo.Core.RegistryBackup
{
    /// <summary>
    /// Which cleaner or registry-cleaner finder a registry change comes from; Unsupport changes are not backed up.
    /// </summary>
    public enum RegistryKeySource
    {
        None, Unsupport,

        #region compression software Registry key
        SevenZip, PkZip, WinAce, WinRar, WinZip,
        #endregion

        #region pdf softraware Registry key
        FoxitReader,
        #endregion

        #region Microsoft Office Registry key
        MicrosoftOfficeFrontPage, MicrosoftOfficeDocumentImaging, MicrosoftOfficePictureManager,
        MicrosoftOfficePowerPoint, MicrosoftOfficeWord, MicrosoftOfficePublisher, MicrosoftOfficeAccess,
        MicrosoftOfficeExcel, MicrosoftOfficeInfoPath, MicrosoftOfficeProject, 
        #endregion

        #region media software Registry key
        UltraIso, KmPlayer, PlayerBase, 
        #endregion

        #region Windows Registry key
        WindowsMsManagmentConsole, WindowsRegedit, WindowsRunList, 
        #endregion

        #region Common sections Registry key
        ActiveXAndClass,  ApplicationPaths,  Applications, EmptyRegistryKeys, Fonts, 
        HelpFiles,  Installer, MissingSharedDlls, MuiCache,  ObsoleteSoftware, 
        RunAtStartup, SoundEvents, StartMenuOrdering,  TypeLibraries, UnusedFileExtensions, WindowsServices
        #endregion
    }
}
