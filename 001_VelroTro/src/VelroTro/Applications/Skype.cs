/*
 * Clears Skype data under roaming application data in three optional parts: profiles clears the
 * whole Skype folder, temp deletes files matching "temp-" there, and history clears chatsync
 * folders. It reports a step after each part and checks for cancellation between parts. It can
 * also run from a real-time cleaner that reads three tree-node checkboxes.
 */
using System;
using System.Windows.Forms;
using ValsaTo.Core;
using ValsaTo.Core.RegistryBackup;
using Log = ValsaTo.Core.Helper.Log;
using LogMessages = ValsaTo.Core.Helper.LogMessages;


namespace VelroTro.Applications
{
    public class Skype : ApplicationBase, IApplicationBase, IApplicationRealTimeCleaner
    {
        public static readonly string ProcessName = "Skype";
        public static readonly string ClearedMessage = "Skype cleared";

        /// <summary>
        /// These must be set before CleanForRealTimeCleaner runs. A null node throws there, outside
        /// Clean's catch.
        /// </summary>
        public static TreeNode tempRTC;
        public static TreeNode historyRTC;
        public static TreeNode profilesRTC;

        public void Clean()
        {
            // Profiles is off here, so a plain Clean keeps the profile folders.
            Clean(true, true, false);
        }

        public void Clean(bool temp = true, bool history = true, bool profiles = false)
        {
            try
            {
                if (profiles)
                {
                    ModifyFileSystem.ClearDirectory(ValsaTo.Core.Helper.AppData + @"\Skype\", true, true);
                    MakeStep();
                    if (Cancel()) return;
                }

                if (temp)
                {
                    ModifyFileSystem.DeleteFilesInDirectory(ValsaTo.Core.Helper.AppData + @"\Skype\", "temp-");
                    MakeStep();
                    if (Cancel()) return;
                }

                if (history)
                {
                    foreach (string directory in System.IO.Directory.GetDirectories(ValsaTo.Core.Helper.AppData + @"\Skype\"))
                    {
                        foreach (string subDirectory in System.IO.Directory.GetDirectories(directory))
                        {
                            if ("chatsync" == System.IO.Path.GetFileName(subDirectory))
                            {
                                ModifyFileSystem.ClearDirectory(subDirectory, true, true);
                            }
                        }
                    }
                    MakeStep();
                }
            }
            catch (Exception ex)
            {
                Log.Error(LogMessages.UnknownException, ex);
            }
        }

        public void CleanForRealTimeCleaner()
        {
            Clean(tempRTC.Checked, historyRTC.Checked, profilesRTC.Checked);
        }
    }
}
