using System;
using Microsoft.Win32;
using ValsaTo.Core;

namespace VelroTro.Applications
{
    /// <summary>
    /// Clears the Google Toolbar search history.
    /// </summary>
    public class GoogleToolbar : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                ModifyRegistry.DeleteSubKeyTree(Registry.CurrentUser, @"Software\Google\NavClient\1.1\History");
                MakeStep();
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }
    }
}
