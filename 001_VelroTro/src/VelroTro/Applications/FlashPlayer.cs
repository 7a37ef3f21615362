using System;
using ValsaTo.Core;

namespace VelroTro.Applications
{
    /// <summary>
    /// Clears Flash Player's local shared objects (Flash cookies) and per-site settings.
    /// </summary>
    public class FlashPlayer : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                ModifyFileSystem.ClearDirectory(Helper.AppData + @"\Macromedia\Flash Player\#SharedObjects\", true, true);
                ModifyFileSystem.ClearDirectory(Helper.AppData + @"\Macromedia\Flash Player\macromedia.com\support\flashplayer\sys\", true, true);
                MakeStep();
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
