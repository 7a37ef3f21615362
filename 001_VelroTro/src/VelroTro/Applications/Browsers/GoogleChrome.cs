/*
 * Binds the shared Chromium cleaning to Google Chrome. The constructor passes Chrome's browser
 * info to the base class, and both Clean overloads forward to the base Clean along with the static
 * Nodes array.
 */
using System.Windows.Forms;
using BrowsersExtensions.Browsers;
using ValsaTo.Core;

namespace VelroTro.Applications.Browsers
{
    public class GoogleChrome : Chromium, IApplicationBase
    {
        /// <summary>
        /// Static, so all instances share one set of tree nodes. While it is null or has no checked
        /// node, every Clean call returns without doing anything.
        /// </summary>
        public static TreeNode[] Nodes { get; set; }

        /// <summary>
        /// Each access queries the registry again by executable name; nothing is cached.
        /// </summary>
        public static bool IsInstalled => ModifyRegistry.IsAppInstalled("chrome.exe");
        public static string Version => ModifyRegistry.GetAppVersion("chrome.exe");
        public const string ProcessName = "chrome";
        public const string ClearedMessage = "Google Chrome cleared";

        public GoogleChrome() : base(BrowsersExtensions.Browsers.GoogleChrome.Chrome)
        {
        }

        /// <summary>
        /// A call with no arguments binds to this overload, which enables all seven categories.
        /// </summary>
        public void Clean()
        {
            Clean(cache: true, cookies: true, databases: true, formInfo: true, history: true, passwords: true, sessions: true);
        }

        public void Clean(bool cache = true, bool cookies = true, bool databases = true, bool formInfo = true, bool history = true, bool passwords = true, bool sessions = true)
        {
            Clean(Nodes, cache, cookies, databases, formInfo, history, passwords, sessions);
        }
    }
}
