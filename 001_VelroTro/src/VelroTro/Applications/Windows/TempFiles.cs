using System;
using ValsaTo.Core;

namespace VelroTro.Applications.Windows
{
    /// <summary>
    /// Clears the user's and the system's temporary folders; the folders themselves stay.
    /// </summary>
    public class TempFiles : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                ModifyFileSystem.ClearDirectory(Helper.LocalAppData + @"\Temp\", true, false);
                ModifyFileSystem.ClearDirectory(Helper.WindowsDirectory + @"\Temp\", true, false);
                MakeStep();
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
