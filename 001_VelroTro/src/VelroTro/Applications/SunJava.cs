using ValsaTo.Core;
using System;

namespace VelroTro.Applications
{
    /// <summary>
    /// Clears the Java deployment cache and the Java Web Start cache.
    /// </summary>
    public class SunJava : ApplicationBase, IApplicationBase
    {
        #region Methods
        #region Public Methods

        public void Clean()
        {
            try
            {
                // Both folders are cleared in one try block, so a failure in the first skips the
                // second and the progress step.
                ModifyFileSystem.ClearDirectory(Helper.AppData + @"\Sun\Java\Deployment\cache\", true, true);
                ModifyFileSystem.ClearDirectory(Helper.AppData + @"\Sun\Java\Deployment\javaws\cache", true, true);

                ApplicationBase.MakeStep(1);
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
        #endregion
        #endregion
    }
}
