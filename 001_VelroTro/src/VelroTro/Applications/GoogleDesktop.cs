using ValsaTo.Core;
using System;
using System.IO;

namespace VelroTro.Applications
{
    /// <summary>
    /// Clears every data subfolder of Google Desktop under the old Local Settings path.
    /// </summary>
    public class GoogleDesktop : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                // clear all sub-directories of the Google Desktop data folder
                foreach (string sDirPath in Directory.GetDirectories(Helper.UserProfile + @"\Local Settings\Application Data\Google\Google Desktop\"))
                {
                    DirectoryInfo oDirInfo = new DirectoryInfo(sDirPath);

                    // An IOException in one folder is logged without stopping the others.
                    try
                    {
                        //FIle are locked. We can only clear sub-directories.
                        ModifyFileSystem.ClearDirectoryWithExclusions(oDirInfo.FullName, true, new string[] { "sidebar_" });
                    }
                    catch (IOException ioe)
                    {
                        Helper.Log.Error(this, ioe);
                    }
                }

                ApplicationBase.MakeStep(1);
            }
            catch (Exception e)
            {
                Helper.Log.Error(this, e);
            }
        }
    }
}
