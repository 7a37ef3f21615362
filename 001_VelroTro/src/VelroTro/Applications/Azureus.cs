using System;
using ValsaTo.Core;

namespace VelroTro.Applications
{
    /// <summary>
    /// Clears the logs and temporary files of Vuze (Azureus).
    /// </summary>
    public class Azureus : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                ModifyFileSystem.ClearDirectory(Helper.AppData + @"\Azureus\logs\", true, true);
                ModifyFileSystem.ClearDirectory(Helper.AppData + @"\Azureus\tmp\", true, true);
                MakeStep();
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
