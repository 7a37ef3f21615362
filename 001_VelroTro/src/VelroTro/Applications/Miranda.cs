/*
 * Clears the whole Miranda folder under roaming application data and reports one progress step.
 * Exceptions are logged, not rethrown, and the step is then skipped.
 */
using System;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;
using LogMessages = ValsaTo.Core.Helper.LogMessages;


namespace VelroTro.Applications
{
    public class Miranda : ApplicationBase, IApplicationBase
    {
        public static readonly string ProcessName = "miranda32";
        public static readonly string ClearedMessage = "Miranda cleared";

        public void Clean()
        {
            try
            {
                ModifyFileSystem.ClearDirectory(ValsaTo.Core.Helper.AppData + @"\Miranda\", true, true);

                MakeStep();
            }
            catch (Exception ex)
            {
                ValsaTo.Core.Helper.Log.Error(LogMessages.UnknownException, ex);
            }
        }
    }
}
