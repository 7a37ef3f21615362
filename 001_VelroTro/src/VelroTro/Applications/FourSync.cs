using ValsaTo.Core;
using System;

namespace VelroTro.Applications
{
    /// <summary>
    /// Deletes the 4Sync error log.
    /// </summary>
    public class FourSync : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                // A failure is logged and the progress step is skipped.
                ModifyFileSystem.DeleteFile(Helper.AppData + @"\4Sync\errors.log");
                ApplicationBase.MakeStep(1);
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
