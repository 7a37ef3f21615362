using ValsaTo.Core;
using Microsoft.Win32;
using System;

namespace VelroTro.Applications
{
    /// <summary>
    /// Clears UltraISO's per-letter values that hold paths of previously mounted images.
    /// </summary>
    public class UltraISO : ApplicationBase, IApplicationBase
    {
        public void Clean()
        {
            try
            {
                // Delete registry key paths to previously mounted image files
                ModifyRegistry.DeleteKeys(Registry.CurrentUser, @"Software\EasyBoot Systems\UltraISO\5.0\",
                    RegistryBackup.RegistryKeySource.UltraIso, new string[] { "a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l", "m", "n", "o", "p", "q", "r", "s", "t", "u", "v", "w", "x", "y", "z" });

                ApplicationBase.MakeStep(1);
            }
            catch (Exception e)
            {
                Helper.Log.Error(Helper.LogMessages.UnknownException, e);
            }
        }


    }
}
