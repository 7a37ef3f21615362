using System;
using ValsaTo.Core;

namespace VelroTro.Applications
{
    /// <summary>
    /// Clears the logs of AIMP (the AIMP and AIMP3 data folders).
    /// </summary>
    public class Aimp : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                ModifyFileSystem.DeleteFilesInDirectory(Helper.AppData + @"\AIMP\", ".log");
                ModifyFileSystem.DeleteFilesInDirectory(Helper.AppData + @"\AIMP3\", ".log");
                MakeStep();
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
