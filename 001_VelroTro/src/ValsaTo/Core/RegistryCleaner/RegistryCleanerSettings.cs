namespace ValsaTo.Core.RegistryCleaner
{
    /// <summary>
    /// One flag per registry-cleaning category. As a struct it is copied on assignment, so setting
    /// a flag on a copy leaves the original unchanged.
    /// </summary>
    public struct RegistryCleanerSettings
    {
        public bool MissingSharedDlls { get; set; }
        public bool UnusedFileExtension { get; set; }
        public bool ActiveXAndClassIssues { get; set; }
        public bool TypeLibraries { get; set; }
        public bool Applications { get; set; }
        public bool Fonts { get; set; }
        public bool ApplicationPaths { get; set; }
        public bool HelpFiles { get; set; }
        public bool Installer { get; set; }
        public bool ObsoleteSoftware { get; set; }
        public bool RunAtStartup { get; set; }
        public bool StartMenuOrdering { get; set; }
        public bool MUICache { get; set; }
        public bool SoundEvents { get; set; }
        public bool WindowsServices { get; set; }
        public bool EmptyRegistryKeys { get; set; }

        /// <summary>
        /// True when at least one category is enabled. It is false for a default instance, where
        /// every flag is false.
        /// </summary>
        public bool IsAny =>
            MissingSharedDlls || 
            UnusedFileExtension || 
            ActiveXAndClassIssues || 
            TypeLibraries || 
            Applications || 
            Fonts || 
            ApplicationPaths || 
            HelpFiles || 
            Installer || 
            ObsoleteSoftware || 
            RunAtStartup || 
            StartMenuOrdering || 
            MUICache || 
            SoundEvents || 
            WindowsServices ||
            EmptyRegistryKeys;
    }
}
