namespace ProgramUninstaller.Core
{
    /// <summary>
    /// Registry key names never collected as program leftovers. They must match exactly.
    /// </summary>
    public static class RegistryRules
    {
        public static string[] SystemRegistryNames = { //this name is not allow
            "Microsoft" 
        };
    }
}
