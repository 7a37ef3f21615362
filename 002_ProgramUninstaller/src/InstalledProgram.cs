using System.ComponentModel;
using System.Drawing;
using Microsoft.Win32;

namespace ProgramUninstaller
{
    /// <summary>
    /// One entry of the installed programs list, read from an Uninstall registry key. Only the
    /// icon and the name are shown in the grid.
    /// </summary>
    public class InstalledProgram
    {
        public Bitmap Icon { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The full name of the program's Uninstall key; it starts with BaseKey.Name.
        /// </summary>
        [Browsable(false)]
        public string Path { get; set; }

        [Browsable(false)]
        public RegistryKey BaseKey { get; set; }

        [Browsable(false)]
        public string UninstallString { get; set; }

        [Browsable(false)]
        public string UninstallStringWithoutArguments { get; set; }

        [Browsable(false)]
        public string Arguments { get; set; }

        [Browsable(false)]
        public RegistryPathData RegistryPathData { get; set; }
    }
}
