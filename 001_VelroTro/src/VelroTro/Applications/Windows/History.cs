using System;
using Microsoft.Win32;
using ValsaTo.Core;

namespace VelroTro.Applications.Windows
{
    /// <summary>
    /// Clears Explorer's typed paths and the history of the Open and Save dialogs.
    /// </summary>
    public class History : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                const string explorer = @"Software\Microsoft\Windows\CurrentVersion\Explorer\";
                foreach (var key in new[] { "TypedPaths", @"ComDlg32\OpenSavePidlMRU", @"ComDlg32\LastVisitedPidlMRU", @"ComDlg32\OpenSaveMRU", @"ComDlg32\LastVisitedMRU" })
                {
                    ModifyRegistry.DeleteSubKeyTree(Registry.CurrentUser, explorer + key);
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
