namespace ProgramUninstaller
{
    /// <summary>
    /// A Windows Installer product as WMI's Win32_Product class reports it: the product code and
    /// the folder it was installed to.
    /// </summary>
    public class Win32_Product
    {
        public string IdentifyingNumber { get; set; }

        public string InstallLocation { get; set; }
    }
}
