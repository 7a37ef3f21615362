/*
 * Adapts the shared Chromium cleaner to Brave by passing Brave's browser definition to the base
 * class and reading install state and version from the registry by executable name. Both Clean
 * overloads forward to the base Clean with the static Nodes array, which all instances share.
 */
using System.Windows.Forms;
using BrowsersExtensions.Browsers;

namespace VelroTro.Applications.Browsers
{
    public class Brave : Chromium, IApplicationBase
    {
        public const string ProcessName = "brave";
        public const string ClearedMessage = @"Brave cleared";

        public static TreeNode[] Nodes { get; set; }

        public static bool IsInstalled => ValsaTo.Core.ModifyRegistry.IsAppInstalled("brave.exe");

        public static string Version => ValsaTo.Core.ModifyRegistry.GetAppVersion("brave.exe");

        public Brave() : base(BrowsersExtensions.Browsers.Brave.BraveBrowser)
        {
        }

        public new void Clean()
        {
            // Turns on all seven categories, in parameter order from cache through sessions.
            Clean(Nodes, true, true, true, true, true, true, true);
        }

        public new void Clean(bool cache = true, bool cookies = true, bool databases = true,
            bool formInfo = true, bool history = true, bool passwords = true, bool sessions = true)
        {
            Clean(Nodes, cache, cookies, databases, formInfo, history, passwords, sessions);
        }
    }
}
