using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Microsoft.Win32;

namespace ProgramUninstaller
{
    /// <summary>
    /// The programs of the Uninstall keys of HKLM (both registry views) and HKCU that have a
    /// DisplayName, as a sortable list for the grid.
    /// </summary>
    public class InstalledProgramList : SortableBindingList<InstalledProgram>
    {
        private const string UninstallKey = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";

        private static readonly Bitmap BlankIcon = new Bitmap(16, 16);

        /// <summary>
        /// Reports progress in steps that add up to exactly 100: 30 for each Uninstall key and 10
        /// for the products.
        /// </summary>
        public InstalledProgramList(List<Win32_Product> products, Action<int> progress)
        {
            foreach (var baseKey in new[] { RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64), RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32), Registry.CurrentUser })
            {
                AddPrograms(baseKey);
                progress(30);
            }

            // A Windows Installer product gives its install folder to the entry keyed by its
            // product code when the key holds none.
            foreach (var product in products)
            {
                var program = this.FirstOrDefault(x => x.Path.EndsWith(@"\" + product.IdentifyingNumber, StringComparison.OrdinalIgnoreCase));
                if (program == null || !string.IsNullOrEmpty(program.RegistryPathData.InstallLocation))
                    continue;
                var data = program.RegistryPathData;
                data.InstallLocation = product.InstallLocation;
                program.RegistryPathData = data;
            }
            progress(10);
        }

        /// <summary>
        /// Writes the names, numbered in the list's order, to InstalledPrograms.txt in folder and
        /// returns that file's path.
        /// </summary>
        public string SaveListToFile(string folder)
        {
            var fileName = Path.Combine(folder, "InstalledPrograms.txt");
            File.WriteAllLines(fileName, this.Select((x, i) => $"{i + 1} - {x.Name}"));
            return fileName;
        }

        private void AddPrograms(RegistryKey baseKey)
        {
            using (var uninstall = baseKey.OpenSubKey(UninstallKey))
            {
                if (uninstall == null)
                    return;
                foreach (var keyName in uninstall.GetSubKeyNames())
                {
                    using (var key = uninstall.OpenSubKey(keyName))
                    {
                        var name = key?.GetValue("DisplayName") as string;
                        // On a 32-bit system, and under Mono, both HKLM views hold the same keys.
                        if (string.IsNullOrWhiteSpace(name) || this.Any(x => x.Path == key.Name && x.Name == name))
                            continue;
                        var uninstallString = key.GetValue("UninstallString") as string ?? string.Empty;
                        var exe = ProgramUninstaller.CleanPathStringFromArguments(uninstallString);
                        Add(new InstalledProgram
                        {
                            Icon = GetIcon(key.GetValue("DisplayIcon") as string),
                            Name = name,
                            Path = key.Name,
                            BaseKey = baseKey,
                            UninstallString = uninstallString,
                            UninstallStringWithoutArguments = exe.Length > 0 ? exe : uninstallString.Trim('"'),
                            Arguments = exe.Length > 0 ? uninstallString.Substring(uninstallString.IndexOf(exe, StringComparison.Ordinal) + exe.Length).TrimStart('"').Trim() : string.Empty,
                            RegistryPathData = new RegistryPathData
                            {
                                RootKey = key.Name,
                                ModifyPath = key.GetValue("ModifyPath") as string,
                                UninstallPath = key.GetValue("UninstallPath") as string,
                                InstallLocation = key.GetValue("InstallLocation") as string,
                                InstallSource = key.GetValue("InstallSource") as string,
                                UninstallString = uninstallString
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// DisplayIcon names a file, optionally followed by ",index"; without a readable one the
        /// icon is blank.
        /// </summary>
        private static Bitmap GetIcon(string displayIcon)
        {
            var file = displayIcon?.Split(',')[0].Trim('"');
            try
            {
                if (File.Exists(file))
                    return Icon.ExtractAssociatedIcon(file).ToBitmap();
            }
            catch
            {
                // ignored
            }
            return BlankIcon;
        }
    }
}
