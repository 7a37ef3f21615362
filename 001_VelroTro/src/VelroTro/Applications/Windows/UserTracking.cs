/*
 * Reads and writes the per-user NoInstrumentation policy value under the Explorer policies key to
 * report and switch user tracking. On interprets the value that NoInstrumentation returns. Clean
 * writes "1" to turn tracking off or "0" to turn it on, setting Modify.CleanState to Clean during
 * the write and restoring the earlier state afterwards.
 */
using Microsoft.Win32;

namespace VelroTro.Applications.Windows
{
    public class UserTracking : ApplicationBase, IApplicationBase
    {
        public static readonly string Enable = "Enable";
        public static readonly string Enabled = "Enabled";
        public static readonly string Disable = "Disable";
        public static readonly string Disabled = "Disabled";

        private const string ValueNameNoInstrumentation = "NoInstrumentation";
        private const string SubKeyPathNoInstrumentation =
            @"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\Explorer";

        /// <summary> True while user tracking is on (value missing or "0"); false when the value is "1" </summary>
        public static bool On
        {
            get
            {
                var noInstrumentation = NoInstrumentation();
                var result = true;

                // A missing or empty value counts as tracking on, and any value other than "0" or
                // "1" also keeps the default of true.
                if ("0" == noInstrumentation || string.IsNullOrEmpty(noInstrumentation))
                {
                    result = true;
                }
                else if ("1" == noInstrumentation)
                {
                    result = false;
                }

                return result;
            }
        }

        public static string NoInstrumentation()
        {
            return ValsaTo.Core.ModifyRegistry.Read(Registry.CurrentUser, SubKeyPathNoInstrumentation,
                ValueNameNoInstrumentation);
        }

        public void Clean()
        {
            Clean(true);
        }

        public void Clean(bool disable)
        {
            var cached = Modify.CleanState;
            try
            {
                Modify.CleanState = ValsaTo.Core.CleaningState.Clean;

                var val = disable ? "1" : "0";

                ValsaTo.Core.ModifyRegistry.Write(Registry.CurrentUser, SubKeyPathNoInstrumentation,
                    ValueNameNoInstrumentation,
                    val, RegistryValueKind.DWord);
            }
            catch (System.Exception ex)
            {
                // Errors are logged rather than rethrown, so callers get no failure signal.
                ValsaTo.Core.Helper.Log.Error(ValsaTo.Core.Helper.LogMessages.UnknownException, ex);
            }

            // Runs after the catch, so the earlier state comes back whether or not the write
            // failed.
            Modify.CleanState = cached;
        }
    }
}
