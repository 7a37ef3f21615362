/*
 * Clears ACDSee Pro 5 data for the current user: its registry settings tree, the 50Pro catalog
 * folder and the ICMCache folder under local application data. Clean() selects all three parts,
 * and the flagged overload runs only the chosen ones before reporting one progress step.
 */
using System;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;
using LogMessages = ValsaTo.Core.Helper.LogMessages;


namespace VelroTro.Applications
{
    public class ACDSee : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            Clean(true, true, true);
        }

        public void Clean(bool settings = true, bool database = true, bool cache = true)
        {
            try
            {
                if (settings) ModifyRegistry.DeleteSubKeyTree(Microsoft.Win32.Registry.CurrentUser, @"Software\ACD Systems\ACDSee Pro 5\");

                if (database) ModifyFileSystem.ClearDirectory(ValsaTo.Core.Helper.LocalAppData + @"\ACD Systems\Catalogs\50Pro\", true, true);

                if (cache) ModifyFileSystem.ClearDirectory(ValsaTo.Core.Helper.LocalAppData + @"\ACDSee\ICMCache\", true, true);

                // Reached only when no earlier step threw, so a failure logs the error and reports
                // no progress.
                MakeStep();
            }
            catch (Exception ex)
            {
                ValsaTo.Core.Helper.Log.Error(LogMessages.UnknownException, ex);
            }
        }
    }
}
