using System;
using ValsaTo.Core;

namespace VelroTro.Applications.Windows
{
    /// <summary>
    /// Clears memory dumps, application crash dumps and archived Windows error reports.
    /// </summary>
    public class Dumps : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                ModifyFileSystem.ClearDirectory(Helper.WindowsDirectory + @"\Minidump\", true, false);
                ModifyFileSystem.DeleteFile(Helper.WindowsDirectory + @"\MEMORY.DMP");
                ModifyFileSystem.ClearDirectory(Helper.LocalAppData + @"\CrashDumps\", true, false);
                ModifyFileSystem.ClearDirectory(Helper.LocalAppData + @"\Microsoft\Windows\WER\ReportArchive\", true, false);
                ModifyFileSystem.ClearDirectory(Helper.ProgramData + @"\Microsoft\Windows\WER\ReportArchive\", true, false);
                MakeStep();
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
