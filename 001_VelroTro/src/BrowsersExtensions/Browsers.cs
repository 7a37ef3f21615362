using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ValsaTo.Core;

namespace BrowsersExtensions
{
    /// <summary>
    /// The browser an analysis is run for; None is the default.
    /// </summary>
    public enum BrowserType
    {
        None, All, IE, Firefox, Chrome, Opera, Safari, MsEdge, Brave
    }

    /// <summary>
    /// A Chromium-based browser: UserData is the folder holding its profile folders.
    /// </summary>
    public class ChromiumBrowserInfo
    {
        public ChromiumBrowserInfo(string browserName, string processName, string userData)
        {
            BrowserName = browserName;
            ProcessName = processName;
            UserData = userData;
        }

        public string BrowserName { get; }
        public string ProcessName { get; }
        public string UserData { get; }
    }
}

namespace BrowsersExtensions.Browsers
{
    /// <summary>
    /// The running processes of one program, found by process name.
    /// </summary>
    internal static class Processes
    {
        public static bool IsExist(string name) => Get(name).Any();

        /// <summary>
        /// One line naming the running processes, so that the advice to close them can follow it.
        /// </summary>
        public static string GetInfo(string name) =>
            "Running processes: " + string.Join(", ", Get(name).Select(p => $"{p.ProcessName} (PID {p.Id})")) + "." + Environment.NewLine;

        public static void Kill(string name)
        {
            foreach (var process in Get(name))
            {
                try
                {
                    process.Kill();
                    process.WaitForExit(5000);
                }
                catch (Exception e)
                {
                    Helper.Log.Error(name, e);
                }
            }
        }

        private static Process[] Get(string name) => Process.GetProcessesByName(name);
    }

    public static class Chromium
    {
        public static bool IsProcessExist(ChromiumBrowserInfo info) => Processes.IsExist(info.ProcessName);
        public static string GetProcessInfo(ChromiumBrowserInfo info) => Processes.GetInfo(info.ProcessName);
        public static void KillProcess(ChromiumBrowserInfo info) => Processes.Kill(info.ProcessName);
    }

    public static class GoogleChrome
    {
        public static readonly ChromiumBrowserInfo Chrome = new ChromiumBrowserInfo("Google Chrome", "chrome", Path.Combine(Helper.LocalAppData, @"Google\Chrome\User Data"));
    }

    public static class Brave
    {
        public static readonly ChromiumBrowserInfo BraveBrowser = new ChromiumBrowserInfo("Brave", "brave", Path.Combine(Helper.LocalAppData, @"BraveSoftware\Brave-Browser\User Data"));
    }

    /// <summary>
    /// Opera keeps its profile, "Opera Stable", directly in this folder.
    /// </summary>
    public static class Opera
    {
        public static readonly ChromiumBrowserInfo OperaBrowser = new ChromiumBrowserInfo("Opera", "opera", Path.Combine(Helper.AppData, "Opera Software"));
    }

    public static class MicrosoftEdge
    {
        public static readonly ChromiumBrowserInfo MSEdge = new ChromiumBrowserInfo("Microsoft Edge", "msedge", Path.Combine(Helper.LocalAppData, @"Microsoft\Edge\User Data"));
    }

    public static class MozillaFirefox
    {
        public static bool IsProcessExist() => Processes.IsExist("firefox");
        public static string GetProcessInfo() => Processes.GetInfo("firefox");
        public static void KillProcess() => Processes.Kill("firefox");
    }

    public static class Safari
    {
        public static bool IsProcessExist() => Processes.IsExist("Safari");
        public static string GetProcessInfo() => Processes.GetInfo("Safari");
        public static void KillProcess() => Processes.Kill("Safari");
    }

    public static class InternetExplorer
    {
        public static bool IsProcessExist() => Processes.IsExist("iexplore");
        public static string GetProcessInfo() => Processes.GetInfo("iexplore");
        public static void KillProcess() => Processes.Kill("iexplore");
    }
}
