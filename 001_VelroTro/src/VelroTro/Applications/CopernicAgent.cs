using ValsaTo.Core;
using System;

namespace VelroTro.Applications
{
    /// <summary>
    /// Deletes the saved searches of Copernic Agent.
    /// </summary>
    public class CopernicAgent : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                // A failure here is logged and the progress step is not reported.
                ModifyFileSystem.ClearDirectory(Helper.AppData + @"\Copernic\Agent\Searches\", true, true);
                ApplicationBase.MakeStep(1);
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
