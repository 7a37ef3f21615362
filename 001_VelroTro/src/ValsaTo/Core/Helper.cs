using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

namespace ValsaTo.Core
{
    /// <summary>
    /// Shared folders, path and text helpers, and the application log.
    /// </summary>
    public static class Helper
    {
        public static string AppData => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        public static string LocalAppData => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        public static string UserProfile => Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
        public static string LocalLow => Path.Combine(UserProfile, "AppData", "LocalLow");
        public static string ProgramData => Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        public static string MyDocuments => Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        // Mono has no Windows folder (an empty path): the root of the user's drive stands for it.
        public static string WindowsDirectory => Environment.GetFolderPath(Environment.SpecialFolder.Windows) is var folder && folder.Length > 0 ? folder : Path.GetPathRoot(AppData);
        public static string SystemRoot => WindowsDirectory;
        public static string InternetHistory => Environment.GetFolderPath(Environment.SpecialFolder.History);

        /// <summary>
        /// The per-user data folder of the product (settings, licence, backups, log); created on first use.
        /// </summary>
        public static string ApplicationFolderPath => Directory.CreateDirectory(Path.Combine(AppData, Application.ProductName)).FullName;

        /// <summary>
        /// The all-users data folder of the product; not created here.
        /// </summary>
        public static string CommonApplicationFolderPath => Path.Combine(ProgramData, Application.ProductName);

        public static string CurrentAssemblyVersion => Assembly.GetExecutingAssembly().GetName().Version.ToString();

        /// <summary>
        /// Screen DPI, set by the main window when it starts.
        /// </summary>
        public static float Dpi = 96;

        public static float GetValueDependsOnDpi(float value) => value * Dpi / 96;

        public static bool IsXpOr2003 => Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major == 5;

        public static void OpenUrl(string url)
        {
            try
            {
                Process.Start(url);
            }
            catch (Exception e)
            {
                Log.Error(url, e);
            }
        }

        /// <summary>
        /// Expands %VARIABLES% and drops quotes and the \??\ prefix.
        /// </summary>
        public static string GetNormalizePath(string path)
        {
            if (string.IsNullOrEmpty(path)) return string.Empty;
            path = Environment.ExpandEnvironmentVariables(path.Replace("\"", "").Trim());
            return path.StartsWith(@"\??\") ? path.Substring(4) : path;
        }

        /// <summary>
        /// The first "X:\...\name.ext" in a command line or icon reference, without arguments or ",index"; "" if none.
        /// </summary>
        public static string PrepareFilePath(string value) => FindPath(value, @"[a-z0-9]+");

        /// <summary>
        /// The first "X:\...\name.exe" in a command line; "" if none.
        /// </summary>
        public static string PrepareExePath(string value) => FindPath(value, "exe");

        private static string FindPath(string value, string extension)
        {
            if (string.IsNullOrEmpty(value)) return string.Empty;
            var match = Regex.Match(value, @"([a-z]:\\(?:[^\\/:*?""<>|\r\n]+\\)*[^\\/:*?""<>|\r\n]+?\." + extension + @")(?=$|[\s"",])", RegexOptions.IgnoreCase);
            return match.Success ? match.Groups[1].Value : string.Empty;
        }

        public static string GetCorrectTime(TimeSpan span) =>
            span.TotalMinutes >= 1 ? $"{(int)span.TotalMinutes} min {span.Seconds} sec" : $"{span.TotalSeconds:0.##} sec";

        /// <summary>
        /// Plain digits, so that RegistryBackupItem.SizeObject can parse it back.
        /// </summary>
        public static string SizeConverter(long size) => size.ToString();

        private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".tif", ".tiff", ".ico" };
        private static readonly string[] DocumentExtensions = { ".doc", ".docx", ".xls", ".xlsx", ".ppt", ".pptx", ".pdf", ".rtf", ".txt", ".odt", ".ods", ".odp", ".csv" };

        public static bool IsFileCorrectImage(string path) => ImageExtensions.Contains(Path.GetExtension(path).ToLowerInvariant()) && File.Exists(path);

        public static bool IsFileDocument(string path) => DocumentExtensions.Contains(Path.GetExtension(path).ToLowerInvariant()) && File.Exists(path);

        /// <summary>
        /// The local target path stored in a shell link (.lnk) file, or null when it has none or cannot be read.
        /// </summary>
        public static string GetTargetPathFromLnk(string lnkPath)
        {
            try
            {
                var data = File.ReadAllBytes(lnkPath);
                var flags = BitConverter.ToInt32(data, 0x14);
                var offset = 0x4C;
                if ((flags & 1) != 0) offset += 2 + BitConverter.ToUInt16(data, offset); // LinkTargetIDList
                if ((flags & 2) == 0 || (BitConverter.ToInt32(data, offset + 8) & 1) == 0) return null; // no LinkInfo with a local path
                string ReadString(int at) => at == 0 ? "" : Encoding.Default.GetString(data, offset + at, Array.IndexOf(data, (byte)0, offset + at) - offset - at);
                return ReadString(BitConverter.ToInt32(data, offset + 16)) + ReadString(BitConverter.ToInt32(data, offset + 24));
            }
            catch (Exception e)
            {
                Log.Error(lnkPath, e);
                return null;
            }
        }

        /// <summary>
        /// One line per item; a file entry is written with its size.
        /// </summary>
        public static string MoveListToString<T>(this IEnumerable<T> list) =>
            string.Concat(list.Select(item => (item is Stats.FilesWork.FilePathSize file ? file.PathAndSize : Convert.ToString(item)) + Environment.NewLine));

        /// <summary>
        /// Checks a node and all the nodes under it.
        /// </summary>
        public static void SetCheckBoxesCheckedDefault(TreeNode node)
        {
            node.Checked = true;
            foreach (TreeNode child in node.Nodes) SetCheckBoxesCheckedDefault(child);
        }

        public static class LogMessages
        {
            public const string UnknownException = "Unknown exception";
        }

        /// <summary>
        /// The application log, written through log4net to log.txt in ApplicationFolderPath.
        /// </summary>
        public static class Log
        {
            private static readonly ILog Logger = Create();

            private static ILog Create()
            {
                var layout = new PatternLayout("%date %-5level %message%newline%exception");
                layout.ActivateOptions();
                var appender = new FileAppender { File = Path.Combine(ApplicationFolderPath, "log.txt"), Layout = layout, LockingModel = new FileAppender.MinimalLock() };
                appender.ActivateOptions();
                BasicConfigurator.Configure(LogManager.GetRepository(typeof(Log).Assembly), appender);
                return LogManager.GetLogger(typeof(Log));
            }

            public static void Error(object message, Exception exception = null) => Logger.Error(message, exception);

            public static void Info(object message, Exception exception = null) => Logger.Info(message, exception);
        }
    }
}
