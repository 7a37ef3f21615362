/*
 * Adapts the shared Chromium cleaning logic to Edge. The constructor hands the MSEdge value to the
 * base, and both Clean overloads forward the static Nodes array and the category flags to the
 * inherited Clean. Installed state and version are looked up in the registry by the msedge.exe
 * name.
 */
using BrowsersExtensions.Browsers;
using ValsaTo.Core;
using Microsoft.Win32;
using System;
using System.Windows.Forms;

namespace VelroTro.Applications.Browsers
{
    public sealed class MicrosoftEdge : Chromium, IApplicationBase
    {
        public static TreeNode[] Nodes { get; set; }

        public static bool IsInstalled { get { return ModifyRegistry.IsAppInstalled("msedge.exe"); } }

        public static string Version { get { return ModifyRegistry.GetAppVersion("msedge.exe"); } }

        public MicrosoftEdge() : base(BrowsersExtensions.Browsers.MicrosoftEdge.MSEdge) { }

        public const string ProcessName = "msedge";
        public const string ClearedMessage = "MSEdge cleared";

        /// <summary>
        /// Turns on all seven categories. Nodes is static, so whatever array was last assigned is
        /// passed.
        /// </summary>
        public void Clean()
        {
            Clean(Nodes, true, true, true, true, true, true, true);
        }
        public void Clean(bool cache = true, bool cookies = true, bool databases = true, bool formInfo = true,
            bool history = true, bool passwords = true, bool sessions = true)
        {
            Clean(Nodes, cache, cookies, databases, formInfo,
                history, passwords, sessions);
        }
    }
}
