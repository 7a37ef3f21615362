using System;
using System.IO;
using System.Security.Principal;
using ValsaTo.Core;

namespace VelroTro.Applications.Windows
{
    /// <summary>
    /// Empties the current user's recycle bin on every fixed drive: $Recycle.Bin\&lt;user SID&gt;
    /// (Vista and later) and RECYCLER\&lt;user SID&gt; (XP). The bin folders themselves stay.
    /// </summary>
    public class RecycleBin : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                var sid = WindowsIdentity.GetCurrent().User.Value;
                foreach (var drive in DriveInfo.GetDrives())
                {
                    if (drive.DriveType != DriveType.Fixed || !drive.IsReady) continue;

                    var root = drive.RootDirectory.FullName.TrimEnd('\\');
                    ModifyFileSystem.ClearDirectory(root + @"\$Recycle.Bin\" + sid, true, false);
                    ModifyFileSystem.ClearDirectory(root + @"\RECYCLER\" + sid, true, false);
                }
                MakeStep();
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
