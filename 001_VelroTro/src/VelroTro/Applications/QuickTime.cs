using System;
using ValsaTo.Core;

namespace VelroTro.Applications
{
    /// <summary>
    /// Clears QuickTime's download caches and its player session (recent items).
    /// </summary>
    public class QuickTime : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                ModifyFileSystem.ClearDirectory(Helper.LocalLow + @"\Apple Computer\QuickTime\downloads\", true, true);
                ModifyFileSystem.ClearDirectory(Helper.LocalAppData + @"\Apple Computer\QuickTime\downloads\", true, true);
                ModifyFileSystem.DeleteFilesInDirectory(Helper.AppData + @"\Apple Computer\QuickTime\", "QTPlayerSession.xml");
                MakeStep();
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
