using System;
using ValsaTo.Core;

namespace VelroTro.Applications
{
    /// <summary>
    /// Clears BitSpirit's logs and cache.
    /// </summary>
    public class Bitspirit : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                ModifyFileSystem.ClearDirectory(Helper.AppData + @"\BitSpirit\Log\", true, true);
                ModifyFileSystem.ClearDirectory(Helper.AppData + @"\BitSpirit\Cache\", true, true);
                MakeStep();
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
