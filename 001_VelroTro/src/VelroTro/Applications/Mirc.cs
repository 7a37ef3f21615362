/*
 * Clears the mIRC Logs folder and deletes mirc.ini under roaming application data, then reports
 * one progress step.
 */
using System;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;
using Log = ValsaTo.Core.Helper.Log;
using LogMessages = ValsaTo.Core.Helper.LogMessages;


namespace VelroTro.Applications
{
    public class Mirc : ApplicationBase, IApplicationBase
    {
        public static readonly string ProcessName = "mirc";
        public static readonly string ClearedMessage = "Mirc cleared";

        public void Clean()
        {
            try
            {
                ModifyFileSystem.ClearDirectory(ValsaTo.Core.Helper.AppData + @"\mIRC\Logs", true, true);
                // Runs after the logs are cleared, so if that clearing throws, mirc.ini stays in
                // place.
                ModifyFileSystem.DeleteFile(ValsaTo.Core.Helper.AppData + @"\mIRC\mirc.ini");

                MakeStep();
            }
            catch (Exception ex)
            {
                Log.Error(LogMessages.UnknownException, ex);
            }
        }
    }
}
