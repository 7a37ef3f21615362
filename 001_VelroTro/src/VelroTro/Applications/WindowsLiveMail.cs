using System;
using ValsaTo.Core;

namespace VelroTro.Applications
{
    /// <summary>
    /// Clears the backup copies of Windows Live Mail's store; the store itself stays. No step is
    /// reported: WindowsLive reports one for Mail and Messenger together.
    /// </summary>
    public class WindowsLiveMail : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                ModifyFileSystem.ClearDirectory(Helper.LocalAppData + @"\Microsoft\Windows Live Mail\Backup\", true, true);
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
