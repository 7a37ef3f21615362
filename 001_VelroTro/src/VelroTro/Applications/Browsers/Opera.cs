/*
 * Cleans Opera on top of the shared Chromium cleaner. The cache option is handled here first, by
 * walking the Opera Stable profile tree under LocalAppData and emptying every Cache and System
 * Cache folder it finds. Every option, the cache flag included, is then passed with the static
 * Nodes to the inherited Clean. Install state and version come from registry lookups by executable
 * name.
 */
#region Imports
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ValsaTo.Core;
#endregion
namespace VelroTro.Applications.Browsers
{
    public class Opera : Chromium, IApplicationBase
    {
        #region MyRegion
        public const string ProcessName = "opera";

        public const string ClearedMessage = "Opera cleared";

        #endregion

        #region Variables

        /// <summary>
        /// Static, so it is shared by all Opera instances; it is the node set handed to the
        /// inherited Clean.
        /// </summary>
        public static TreeNode[] Nodes { get; set; }

        public static bool IsInstalled
        {
            get
            {
                return ModifyRegistry.IsAppInstalled("opera.exe");
            }
        }

        public static string Version
        {
            get
            {
                return ModifyRegistry.GetAppVersion("opera.exe");
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Hands the Opera browser identifier to the Chromium base, which handles the categories
        /// that are not specific to Opera.
        /// </summary>
        public Opera() : base(BrowsersExtensions.Browsers.Opera.OperaBrowser)
        {
        }

        public void Clean()
        {
            // Runs every category; each parameter of the overload below also defaults to true.
            Clean(true, true, true, true, true, true, true);
        }

        public void Clean(bool cache = true, bool cookies = true, bool databases = true, bool formInfo = true, bool history = true, bool passwords = true, bool sessions = true)
        {
            if (cache)
            {
                // Checked before the directory walk, so a cancel stops this method and skips the
                // inherited cleaning too.
                if (Cancel()) return;

                // Searches Opera Stable itself and every level under it, so any folder that has a
                // Cache or System Cache child is emptied. Without that folder there is no cache to
                // clear.
                var operaStable = Path.Combine(Helper.LocalAppData, @"Opera Software\Opera Stable");
                // Prepend adds the root itself, since GetDirectories with AllDirectories returns
                // only folders below it.
                foreach (var dir in Directory.Exists(operaStable) ? Directory.GetDirectories(operaStable, "*", SearchOption.AllDirectories).Prepend(operaStable) : new string[0])
                {
                    var cacheDir = Path.Combine(dir, "Cache");
                    if (Directory.Exists(cacheDir))
                    {
                        ModifyFileSystem.ClearDirectory(cacheDir, true, true);
                    }

                    var systemCacheDir = Path.Combine(dir, "System Cache");
                    if (Directory.Exists(systemCacheDir))
                    {
                        ModifyFileSystem.ClearDirectory(systemCacheDir, true, true);
                    }
                }

                // Counts as one progress step however many cache folders were found, including
                // none.
                MakeStep(1);
            }

            Clean(Nodes, cache, cookies, databases, formInfo, history, passwords, sessions);
        }

        #endregion

    }
}
