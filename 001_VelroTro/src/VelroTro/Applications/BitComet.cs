using System;
using ValsaTo.Core;

namespace VelroTro.Applications
{
    /// <summary>
    /// Clears BitComet's logs and cache.
    /// </summary>
    public class BitComet : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                ModifyFileSystem.ClearDirectory(Helper.AppData + @"\BitComet\Logs\", true, true);
                ModifyFileSystem.ClearDirectory(Helper.AppData + @"\BitComet\Cache\", true, true);
                MakeStep();
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
