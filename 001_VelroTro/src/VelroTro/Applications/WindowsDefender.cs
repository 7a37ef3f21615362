using System;
using ValsaTo.Core;

namespace VelroTro.Applications
{
    /// <summary>
    /// Removes Windows Defender support logs and quick-scan history.
    /// </summary>
    public class WindowsDefender : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                // Delete log files in ProgramData folder
                ModifyFileSystem.DeleteFilesInDirectory(Helper.ProgramData + @"\Microsoft\Windows Defender\Support\", new string[] { ".log" });

                // Clear scan history folders
                ModifyFileSystem.ClearDirectory(Helper.ProgramData + @"\Microsoft\Windows Defender\Scans\History\Results\Quick\", true, true);

                ApplicationBase.MakeStep(1);
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
