using System;
using Microsoft.Win32;
using ValsaTo.Core;

namespace VelroTro.Applications.Windows
{
    /// <summary>
    /// Clears the search box history of Explorer (Vista and later) and of the XP Search Assistant.
    /// </summary>
    public class SearchHistory : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                ModifyRegistry.DeleteSubKeyTree(Registry.CurrentUser, @"Software\Microsoft\Windows\CurrentVersion\Explorer\WordWheelQuery");
                ModifyRegistry.DeleteSubKeyTree(Registry.CurrentUser, @"Software\Microsoft\Search Assistant\ACMru");
                MakeStep();
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
