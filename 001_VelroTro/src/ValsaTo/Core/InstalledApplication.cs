namespace ValsaTo.Core
{
    /// <summary>
    /// A program of the Uninstall list, as ModifyRegistry.GetListOfInstalledSoftware reads it.
    /// </summary>
    public class InstalledApplication
    {
        public string DisplayName { get; set; }
        public string Version { get; set; }
    }
}
