using System;
using ValsaTo.Core;

namespace VelroTro.Applications.Windows
{
    /// <summary>
    /// Clears the .log files of Windows' own folders (setup, debug, component servicing).
    /// </summary>
    public class Logs : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                foreach (var folder in new[] { "", @"\Debug", @"\Logs\CBS", @"\Panther" })
                {
                    ModifyFileSystem.DeleteFilesInDirectory(Helper.WindowsDirectory + folder, ".log");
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
