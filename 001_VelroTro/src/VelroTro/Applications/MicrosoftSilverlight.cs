/*
 * Clears the Silverlight "is" folder under the LocalLow path, then reports one progress step. If
 * clearing throws, the error is logged and no step is reported.
 */
using System;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;
using Log = ValsaTo.Core.Helper.Log;
using LogMessages = ValsaTo.Core.Helper.LogMessages;


namespace VelroTro.Applications
{
    public class MicrosoftSilverlight : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                ModifyFileSystem.ClearDirectory(ValsaTo.Core.Helper.LocalLow + @"\Microsoft\Silverlight\is\", true, true);

                MakeStep();
            }
            catch (Exception ex)
            {
                Log.Error(LogMessages.UnknownException, ex);
            }
        }
    }
}
