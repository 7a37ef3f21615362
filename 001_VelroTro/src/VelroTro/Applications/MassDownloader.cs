/*
 * Clears the Mass Downloader folder under roaming application data, then reports one progress
 * step. An exception is logged and skips the step.
 */
using System;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;
using LogMessages = ValsaTo.Core.Helper.LogMessages;


namespace VelroTro.Applications
{
    public class MassDownloader : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                ModifyFileSystem.ClearDirectory(ValsaTo.Core.Helper.AppData + @"\MetaProducts\Mass Downloader\", true, true);
                MakeStep();
            }
            catch (Exception ex)
            {
                ValsaTo.Core.Helper.Log.Error(LogMessages.UnknownException, ex);
            }
        }
    }
}
