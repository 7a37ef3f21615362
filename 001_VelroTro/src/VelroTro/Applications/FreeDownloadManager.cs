/*
 * Removes Free Download Manager's download list and history files from its folder under roaming
 * application data, then reports one progress step. Errors are logged, not rethrown.
 */
using System;
using ValsaTo.Core;
using Log = ValsaTo.Core.Helper.Log;
using LogMessages = ValsaTo.Core.Helper.LogMessages;


namespace VelroTro.Applications
{
    public class FreeDownloadManager: ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                // The first entry ends with a dot, while the other four are full file names. How
                // each is matched is decided by DeleteFilesInDirectory.
                ModifyFileSystem.DeleteFilesInDirectory(ValsaTo.Core.Helper.AppData + @"\Free Download Manager\",
                                                        new[]
                                                            {
                                                                "downloads.", "history.sav", "sites.sav", "dlmgrsi.sav",
                                                                "spider.sav"
                                                            });
                MakeStep();
            }
            catch (Exception ex)
            {

                Log.Error(LogMessages.UnknownException, ex);
            }
        }
    }
}
