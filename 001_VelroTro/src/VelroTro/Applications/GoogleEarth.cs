using ValsaTo.Core;
using Microsoft.Win32;
using System;
using System.Linq;

namespace VelroTro.Applications
{
    /// <summary>
    /// Deletes the Google Earth cache database and its index.
    /// </summary>
    public class GoogleEarth : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                // A CachePath value in the registry overrides the default locations.
                string sPath = ModifyRegistry.Read(Registry.CurrentUser, @"Software\Google\Google Earth Plus", "CachePath");

                // Delete cache file from Application Data folder, if reg value not exists.
                if (!String.IsNullOrEmpty(sPath))
                {
                    ModifyFileSystem.DeleteFile(sPath + @"\dbcache.dat");
                    ModifyFileSystem.DeleteFile(sPath + @"\dbcache.dat.index");
                }
                else
                {
                    // Without CachePath every usual location is tried, since the cache may sit in
                    // Local, Roaming or LocalLow.
                    ModifyFileSystem.DeleteFile(Helper.LocalAppData + @"\Google\GoogleEarth\dbcache.dat");
                    ModifyFileSystem.DeleteFile(Helper.LocalAppData + @"\Google\GoogleEarth\dbcache.dat.index");
                    ModifyFileSystem.DeleteFile(Helper.AppData + @"\Google\GoogleEarth\dbcache.dat");
                    ModifyFileSystem.DeleteFile(Helper.AppData + @"\Google\GoogleEarth\dbcache.dat.index");
                    ModifyFileSystem.DeleteFile(Helper.LocalLow + @"\Google\GoogleEarth\dbcache.dat");
                    ModifyFileSystem.DeleteFile(Helper.LocalLow + @"\Google\GoogleEarth\dbcache.dat.index");
                }

                ApplicationBase.MakeStep(1);
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }

        /// <summary>
        /// Returns the currentVersion value, or an empty string when the key or value is absent;
        /// never returns null.
        /// </summary>
        public static string GetVersion()
        {
            string sVersion = "";

            Microsoft.Win32.RegistryKey key
                = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Google\Google Earth Plus");

            // If the key can't be read, an empty version is returned.
            if (key != null)
            {
                var version = key.GetValue("currentVersion");
                if (version != null)
                {
                    sVersion = version.ToString();
                }
                key.Close();
            }
            return sVersion;
        }
    }
}
