using System;
using ValsaTo.Core;

namespace VelroTro.Applications
{
    /// <summary>
    /// Removes AVG 2013 logs, scan logs, update backups, temp files and backup files under
    /// ProgramData.
    /// </summary>
    public class AVG2013 : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                // Only files matching these extensions are deleted; the folder itself is kept.
                ModifyFileSystem.DeleteFilesInDirectory(Helper.ProgramData + @"\AVG2013\log\", new string[] { ".log", ".xml" });
                ModifyFileSystem.ClearDirectory(Helper.ProgramData + @"\AVG2013\scanlogs\", true, true);
                ModifyFileSystem.ClearDirectory(Helper.ProgramData + @"\AVG2013\update\backup\", true, true);
                ModifyFileSystem.ClearDirectory(Helper.ProgramData + @"\AVG2013\Emc\log\", true, true);
                ModifyFileSystem.ClearDirectory(Helper.ProgramData + @"\AVG2013\Temp\", true, true);
                // Only the list.zip.bak backup is targeted here, leaving the active configuration.
                ModifyFileSystem.DeleteFilesInDirectory(Helper.ProgramData + @"\AVG2013\IDS\config\", new string[] { "list.zip.bak" });
                ModifyFileSystem.DeleteFilesInDirectory(Helper.ProgramData + @"\AVG2013\IDS\profile\", new string[] { ".bak" });

                ApplicationBase.MakeStep(1);
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
