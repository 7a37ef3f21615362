using System;
using Microsoft.Win32;
using ValsaTo.Core;

namespace VelroTro.Applications
{
    /// <summary>
    /// Clears the Yahoo! Toolbar search history.
    /// </summary>
    public class YahooToolbar : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                ModifyRegistry.DeleteSubKeyTree(Registry.CurrentUser, @"Software\Yahoo\Companion\SearchHistory");
                MakeStep();
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
