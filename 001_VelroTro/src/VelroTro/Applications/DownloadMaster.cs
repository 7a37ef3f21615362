/*
 * Clears Download Master data: its logs, lists and temp folders under roaming application data,
 * and its settings tree in the current user's registry. Clean() turns on all four flags. The
 * overload runs the chosen parts in that order, then reports one progress step.
 */
using System;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;
using Log = ValsaTo.Core.Helper.Log;
using LogMessages = ValsaTo.Core.Helper.LogMessages;


namespace VelroTro.Applications
{
    public class DownloadMaster : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            Clean(true, true, true, true);
        }

        public void Clean(bool logs = true, bool lists = true, bool temp = true, bool settings = true)
        {
            try
            {
                if (logs) ModifyFileSystem.ClearDirectory(ValsaTo.Core.Helper.AppData + @"\Download Master\logs", true, true);

                if (lists)
                    ModifyFileSystem.ClearDirectory(ValsaTo.Core.Helper.AppData + @"\Download Master\lists\", true, true);

                if (temp)
                    ModifyFileSystem.ClearDirectory(ValsaTo.Core.Helper.AppData + @"\Download Master\temp\", true, true);

                // The registry part runs last, so if any folder step throws, the settings tree is
                // left in place and the error is logged.
                if (settings)
                    ModifyRegistry.DeleteSubKeyTree(Microsoft.Win32.Registry.CurrentUser,
                                                    @"SOFTWARE\2VG\Download Master\");

                MakeStep();
            }
            catch (Exception ex)
            {
                Log.Error(LogMessages.UnknownException, ex);
            }
        }
    }
}
