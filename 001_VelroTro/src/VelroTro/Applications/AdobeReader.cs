using ValsaTo.Core;
using System;

namespace VelroTro.Applications
{
    /// <summary>
    /// Removes Adobe Reader's recent-file registry entries for every installed version and its
    /// search caches under the 10.0 and 11.0 folders.
    /// </summary>
    public class AdobeReader : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            this.Clean(true, true);
        }

        /// <summary>
        /// Either part can be switched off; the progress step is reported only when no exception
        /// escapes.
        /// </summary>
        public void Clean(bool recentFiles = true, bool cacheSearch = true)
        {
            try
            {
                // Delete registry keys of recently opened files
                if (recentFiles == true)
                {
                    ModifyRegistry regUtils = new ModifyRegistry();

                    regUtils.BaseRegistryKey = Microsoft.Win32.Registry.CurrentUser;
                    string sApplicationKey = @"Software\Adobe\Acrobat Reader";

                    // Keys are opened read-only here, only to list names; deletion goes through
                    // regUtils.
                    Microsoft.Win32.RegistryKey currentUser = Microsoft.Win32.Registry.CurrentUser;
                    Microsoft.Win32.RegistryKey key = currentUser.OpenSubKey(sApplicationKey);

                    if (key != null)
                    {
                        string[] sVersionNumbers = key.GetSubKeyNames();

                        // Each subkey of the application key is treated as a version; versions
                        // without a cRecentFiles key are skipped.
                        foreach (string sVersionNumber in sVersionNumbers)
                        {
                            // This reassigns key, so after the first pass it no longer refers to
                            // the application key.
                            key = currentUser.OpenSubKey(sApplicationKey + "\\" + sVersionNumber + @"\AVGeneral\cRecentFiles");

                            if (key == null)
                            {
                                continue;
                            }

                            string[] sRecentFilesNumbers = key.GetSubKeyNames();

                            foreach (string sRecentFilesNumber in sRecentFilesNumbers)
                            {
                                // Each numbered entry under cRecentFiles is deleted as its own
                                // tree, so cRecentFiles itself stays.
                                regUtils.SubKeyPath = sApplicationKey + "\\" + sVersionNumber + @"\AVGeneral\cRecentFiles\" + sRecentFilesNumber;
                                regUtils.DeleteSubKeyTree(RegistryBackup.RegistryKeySource.None);
                            }
                        }
                    }
                }

                if (cacheSearch == true)
                {
                    ModifyFileSystem.ClearDirectory(Helper.LocalAppData + @"\Adobe\Acrobat\10.0\Cache\Search\", true, true);
                    ModifyFileSystem.ClearDirectory(Helper.LocalLow + @"\Acrobat\11.0\Search\", true, true);
                    ModifyFileSystem.ClearDirectory(Helper.LocalAppData + @"\Adobe\Acrobat\11.0\Cache\Search\", true, true);
                }

                ApplicationBase.MakeStep(1);
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
