using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

namespace ValsaTo.Core
{
    /// <summary>
    /// Static wrapper over VaultCmd.exe. Every call starts a process that works on the vault named
    /// by the fixed GUID in the arguments.
    /// </summary>
    public static class Vault
    {
        public struct Credentials
        {
            public string Schema;
            public string Resource;
            public string Identity;
        }

        private static readonly string VaultCmdPath = Path.Combine(System.Environment.SystemDirectory, "VaultCmd.exe");

        /// <summary>
        /// Returns the text after the first ": " on the next line. Returns null at the end of the
        /// output or when that line has no such separator, and callers treat null as the end of the
        /// listing.
        /// </summary>
        private static string ReadAndParseLine(TextReader reader)
        {
            var line = reader.ReadLine();
            if (line == null)
                return null;

            var separatorIndex = line.IndexOf(": ", System.StringComparison.Ordinal);
            if (separatorIndex == -1)
                return null;

            return line.Substring(separatorIndex + 2);
        }

        /// <summary>
        /// Applies Windows command-line quoting rules. Backslashes before a quote are doubled and
        /// the quote is escaped, so a"b becomes a\"b. Trailing backslashes are doubled so they
        /// cannot escape the closing quote the caller adds, so c:\d\ becomes c:\d\\. Null or empty
        /// input gives an empty string.
        /// </summary>
        private static string EscapeArgument(string value)
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;

            var escaped = Regex.Replace(value, "(\\\\*)\"", "$1$1\\\"");
            return Regex.Replace(escaped, "(\\\\+)$", "$1$1");
        }

        /// <summary>
        /// Keeps only entries whose fourth field is "Internet Explorer". Returns an empty list when
        /// VaultCmd.exe is absent.
        /// </summary>
        public static IEnumerable<Credentials> GetCredentials()
        {
            var result = new List<Credentials>();

            if (!File.Exists(VaultCmdPath))
                return result;

            var processStartInfo = new ProcessStartInfo(VaultCmdPath)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WindowStyle = ProcessWindowStyle.Maximized,
                CreateNoWindow = true,
                Arguments = "/listcreds:{4BF4C442-9B8A-41A0-B380-DD4A704DDB28} /all"
            };

            using (var process = Process.Start(processStartInfo))
            {
                using (StreamReader reader = process.StandardOutput)
                {
                    // Skips a single header line before the first entry.
                    reader.ReadLine();

                    // Each pass reads one leading line, four "name: value" lines and three
                    // trailing lines. A missing or unseparated field ends parsing, and the partial
                    // entry is dropped.
                    while (reader.ReadLine() != null)
                    {
                        var item = new Credentials();
                        var line = ReadAndParseLine(reader);
                        if (line == null)
                            break;
                        item.Schema = line;

                        line = ReadAndParseLine(reader);
                        if (line == null)
                            break;
                        item.Resource = line;

                        line = ReadAndParseLine(reader);
                        if (line == null)
                            break;
                        item.Identity = line;

                        line = ReadAndParseLine(reader);
                        if (line == null)
                            break;
                        if (line == "Internet Explorer")
                            result.Add(item);

                        // last
                        reader.ReadLine();
                        reader.ReadLine();
                        reader.ReadLine();
                    }
                }
                // Waits at most 10 seconds. A process still running after that is not killed.
                process.WaitForExit(10000);
            }

            return result;
        }

        /// <summary>
        /// Starts one VaultCmd.exe per credential and waits up to 10 seconds for each. Exit codes
        /// are not checked, and nothing runs when the executable is missing.
        /// </summary>
        public static void DeleteCredentials(IEnumerable<Credentials> credentials)
        {
            if (!File.Exists(VaultCmdPath))
                return;

            foreach (var credential in credentials)
            {
                // The doubled braces are string.Format escapes that produce the literal braces of
                // the GUID.
                var processStartInfo = new ProcessStartInfo(VaultCmdPath)
                {
                    UseShellExecute = false,
                    WindowStyle = ProcessWindowStyle.Maximized,
                    CreateNoWindow = true,
                    Arguments = string.Format(
                        "/deletecreds:{{4BF4C442-9B8A-41A0-B380-DD4A704DDB28}} /credtype:\"{0}\" /identity:\"{1}\" /resource:\"{2}\"",
                        EscapeArgument(credential.Schema), EscapeArgument(credential.Identity), EscapeArgument(credential.Resource))
                };

                using (var process = Process.Start(processStartInfo))
                {
                    process.WaitForExit(10000);
                }
            }
        }
    }
}
