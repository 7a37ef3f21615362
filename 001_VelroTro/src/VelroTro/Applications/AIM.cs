/*
 * Clears AIM data in two groups. The temp group removes .dat and .tmp files from the aim95 folder
 * under the system root and clears two acccore cache folders. The profiles group clears the AIM
 * folder under local application data. Clean() turns both groups on.
 */
using System;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;
using Log = ValsaTo.Core.Helper.Log;
using LogMessages = ValsaTo.Core.Helper.LogMessages;


namespace VelroTro.Applications
{
    public class AIM : ApplicationBase, IApplicationBase
    {
        public const string ProcessName = "aim";
        public const string ClearedMessage = "AIM cleared";

        public void Clean()
        {
            Clean(true, true);
        }

        public void Clean(bool temp = true, bool profiles = true)
        {
            try
            {

                if (temp)
                {
                    ModifyFileSystem.DeleteFilesInDirectory(ValsaTo.Core.Helper.SystemRoot + @"\aim95\", new[] { ".dat", ".tmp" });

                    ModifyFileSystem.ClearDirectory(ValsaTo.Core.Helper.AppData + @"\acccore\caches\bart\", true, true);
                    ModifyFileSystem.ClearDirectory(ValsaTo.Core.Helper.AppData + @"\acccore\caches\users\", true, true);
                }

                if (profiles)
                    ModifyFileSystem.ClearDirectory(ValsaTo.Core.Helper.LocalAppData + @"\AIM\", true, true);

                // One step is reported per call, however many groups ran. It is skipped if any
                // delete throws.
                MakeStep();
            }
            catch (Exception ex)
            {
                Log.Error(LogMessages.UnknownException, ex);
            }
        }
    }
}
