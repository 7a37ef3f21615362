using System;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;
using LogMessages = ValsaTo.Core.Helper.LogMessages;


namespace VelroTro.Applications
{
    public class FlashGet : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            // Application settings are left alone by default; every other category is cleaned.
            Clean(true, false, true, true, true, true);
        }

        public void Clean(bool backup = true, bool appSettings = false, bool statData = true, bool advertisement = true, bool directUI = true, bool flashGetDB = true)
        {
            try
            {
                // Each path below is relative to this dat folder, so it keeps its trailing
                // backslash.
                string r = ValsaTo.Core.Helper.AppData + @"\FlashGet\v3\dat\";

                if (backup) ModifyFileSystem.DeleteFilesInDirectory(r, ".bak");

                if (appSettings) ModifyFileSystem.DeleteFile(r + "Appsetting.cfg");

                if (statData) ModifyFileSystem.ClearDirectory(r + @"stat\statdata\", true, true);

                if (advertisement) ModifyFileSystem.ClearDirectory(r + @"stat\advertisement\", true, true);

                if (directUI) ModifyFileSystem.ClearDirectory(r + @"directui\", true, true);

                if (flashGetDB) ModifyFileSystem.DeleteFile(r + "FlashGet3db.db");

                MakeStep();
            }
            catch (Exception ex)
            {
                ValsaTo.Core.Helper.Log.Error(LogMessages.UnknownException, ex);
            }
        }
    }
}
