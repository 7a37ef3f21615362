/*
 * Deletes FlashGet data under the user's AppData dat folder: .bak backups, the settings file,
 * three stat and UI folders and the database file, each chosen by one flag of the second Clean
 * overload. The parameterless Clean forwards to that overload with fixed flags.
 */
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
                string datFolder = ValsaTo.Core.Helper.AppData + @"\FlashGet\v3\dat\";

                if (backup) ModifyFileSystem.DeleteFilesInDirectory(datFolder, ".bak");

                if (appSettings) ModifyFileSystem.DeleteFile(datFolder + "Appsetting.cfg");

                if (statData) ModifyFileSystem.ClearDirectory(datFolder + @"stat\statdata\", true, true);

                if (advertisement) ModifyFileSystem.ClearDirectory(datFolder + @"stat\advertisement\", true, true);

                if (directUI) ModifyFileSystem.ClearDirectory(datFolder + @"directui\", true, true);

                if (flashGetDB) ModifyFileSystem.DeleteFile(datFolder + "FlashGet3db.db");

                // MakeStep is reached only if every selected deletion returned without throwing;
                // any exception jumps straight to the catch and skips it.
                MakeStep();
            }
            catch (Exception ex)
            {
                // A failing step ends the remaining ones, and the exception is logged here instead
                // of reaching the caller.
                ValsaTo.Core.Helper.Log.Error(LogMessages.UnknownException, ex);
            }
        }
    }
}
