/*
 * Plain holder of registry values for one installed program; GetAllDirectoriesRelatedToProgram
 * reads RootKey, ModifyPath and UninstallPath from it.
 */
namespace ProgramUninstaller
{
    public struct RegistryPathData
    {
        public string RootKey { get; set; }
        public string ModifyPath { get; set; }
        public string UninstallPath { get; set; }
        public string InstallLocation { get; set; }
        public string InstallSource { get; set; }
        public string UninstallString { get; set; }
    }
}
