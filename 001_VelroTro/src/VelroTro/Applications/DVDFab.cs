/*
 * Clears DVDFab logs under My Documents: the whole Log folder, plus .log files in three Temp
 * subfolders. It then reports one progress step, and any exception is logged.
 */
using System;
using ValsaTo.Core;
using Log = ValsaTo.Core.Helper.Log;
using LogMessages = ValsaTo.Core.Helper.LogMessages;


namespace VelroTro.Applications
{
    public class DVDFab : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                ModifyFileSystem.ClearDirectory(ValsaTo.Core.Helper.MyDocuments + @"\DVDFab\Log\", true, true);
                // Only .log files are targeted in the Temp subfolders, so their other contents
                // stay.
                ModifyFileSystem.DeleteFilesInDirectory(ValsaTo.Core.Helper.MyDocuments + @"\DVDFab\Temp\Log\", ".log");
                ModifyFileSystem.DeleteFilesInDirectory(ValsaTo.Core.Helper.MyDocuments + @"\DVDFab\Temp\AuthorTemp\", ".log");
                ModifyFileSystem.DeleteFilesInDirectory(ValsaTo.Core.Helper.MyDocuments + @"\DVDFab\Temp\ReportCrash\", ".log");

                MakeStep();
            }
            catch (Exception ex)
            {
                Log.Error(LogMessages.UnknownException, ex);
            }
        }
    }
}
