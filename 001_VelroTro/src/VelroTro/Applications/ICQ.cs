/*
 * Clears ICQ data under roaming application data in three optional parts: the Application.qdb
 * message database, the coolconfig.xml config file, and the rest of the ICQ folder. Clean()
 * selects all three, and one progress step follows.
 */
using System;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;
using Log = ValsaTo.Core.Helper.Log;
using LogMessages = ValsaTo.Core.Helper.LogMessages;


namespace VelroTro.Applications
{
    public class ICQ : ApplicationBase, IApplicationBase
    {
        public static readonly string ProcessName = "ICQ";
        public static readonly string ClearedMessage = "ICQ cleared";

        public void Clean()
        {
            Clean(true, true, true);
        }

        public void Clean(bool messagesDatabase = true, bool config = true, bool profiles = true)
        {
            try
            {

                if (messagesDatabase)
                    ModifyFileSystem.DeleteFile(ValsaTo.Core.Helper.AppData + @"\ICQ\Application.qdb");

                if (config)
                    ModifyFileSystem.DeleteFile(ValsaTo.Core.Helper.AppData + @"\ICQ\coolconfig.xml");

                // The two file names are passed as exclusions, which leaves them to the
                // messagesDatabase and config flags. For example, Clean(false, true, true) deletes
                // coolconfig.xml and clears the folder while keeping Application.qdb.
                if (profiles)
                    ModifyFileSystem.ClearDirectoryWithExclusions(ValsaTo.Core.Helper.AppData + @"\ICQ\", true,
                                                                  "coolconfig.xml", "Application.qdb");
                MakeStep();
            }
            catch (Exception ex)
            {
                Log.Error(LogMessages.UnknownException, ex);
            }
        }
    }
}
