using Microsoft.Win32;

namespace VelroTro.Applications.Windows
{
    /// <summary>
    /// Reads and writes the ClearPageFileAtShutdown value, which makes Windows wipe the page file
    /// at shutdown.
    /// </summary>
    public class PageFileCleaning : ApplicationBase, IApplicationBase
    {
        private const string ValueName = "ClearPageFileAtShutdown";
        private const string KeyPath = @"SYSTEM\CurrentControlSet\Control\Session Manager\Memory Management";

        /// <summary> True when the page file is cleared at shutdown (the DWord is 1). </summary>
        public static bool On
        {
            get { return Equals(1, Registry.GetValue(Registry.LocalMachine.Name + @"\" + KeyPath, ValueName, 0)); }
        }

        /// <summary>
        /// With no argument, clearing at shutdown is turned on.
        /// </summary>
        public void Clean()
        {
            Clean(true);
        }

        public void Clean(bool enable)
        {
            // As in UserTracking, the clean state is forced for the write and restored afterwards.
            var cached = Modify.CleanState;
            try
            {
                Modify.CleanState = ValsaTo.Core.CleaningState.Clean;
                ValsaTo.Core.ModifyRegistry.Write(Registry.LocalMachine, KeyPath, ValueName, enable ? 1 : 0,
                    RegistryValueKind.DWord);
            }
            catch (System.Exception ex)
            {
                ValsaTo.Core.Helper.Log.Error(ValsaTo.Core.Helper.LogMessages.UnknownException, ex);
            }

            Modify.CleanState = cached;
        }
    }
}
