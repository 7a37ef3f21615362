// Stand-in for Windows' regedit.exe, installed at /regedit.exe: the path that RegistryBackupItem.Restore
// builds from the (empty) Windows folder on Mono. "regedit /s file.reg" imports the file into the
// registry through Microsoft.Win32.Registry (so into Mono's registry files), in the form that
// RegistryBackup writes it: the header line, [key] lines, and "name"="text" or @="text" lines with
// \\ and \" escapes. Lines outside a key (the backup's @source lines) are skipped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32;

namespace RegEdit
{
    internal static class Program
    {
        private static readonly Dictionary<string, RegistryKey> Roots = new Dictionary<string, RegistryKey>(StringComparer.OrdinalIgnoreCase)
        {
            { "HKEY_CLASSES_ROOT", Registry.ClassesRoot }, { "HKEY_CURRENT_USER", Registry.CurrentUser },
            { "HKEY_LOCAL_MACHINE", Registry.LocalMachine }, { "HKEY_USERS", Registry.Users },
            { "HKEY_CURRENT_CONFIG", Registry.CurrentConfig }
        };

        private static int Main(string[] args)
        {
            // "/s" (or "-s") means silent; the rest of the command line is the file.
            var file = string.Join(" ", args.Where(a => !a.Equals("/s", StringComparison.OrdinalIgnoreCase) && !a.Equals("-s", StringComparison.OrdinalIgnoreCase)));
            RegistryKey key = null;
            try
            {
                var text = File.ReadAllText(file);
                if (!text.StartsWith("Windows Registry Editor Version 5.00") && !text.StartsWith("REGEDIT4"))
                {
                    throw new InvalidDataException(file + " is not a registry script.");
                }

                // i stands at the start of a line; a quoted value may run over several lines.
                for (var i = text.IndexOf('\n') + 1; i > 0 && i < text.Length; i = text.IndexOf('\n', i) + 1)
                {
                    if (text[i] == '[')
                    {
                        var end = text.IndexOf('\n', i);
                        var line = text.Substring(i, (end < 0 ? text.Length : end) - i).TrimEnd('\r', ' ');
                        key?.Close();
                        key = OpenKey(line.Substring(1, line.Length - (line.EndsWith("]") ? 2 : 1)));
                    }
                    else if (key != null && (text[i] == '"' || text[i] == '@'))
                    {
                        var name = "";
                        if (text[i] == '@') i++;
                        else name = ReadQuoted(text, ref i);
                        if (i + 1 < text.Length && text[i] == '=' && text[i + 1] == '"')
                        {
                            i++;
                            key.SetValue(name, ReadQuoted(text, ref i));
                        }
                    }
                    if (i >= text.Length) break;
                }
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("regedit: cannot import " + file + ": " + e.Message);
                return 1;
            }
            finally
            {
                key?.Close();
            }
        }

        /// <summary>Creates (or opens) the key with a full name such as HKEY_CURRENT_USER\Software\X.</summary>
        private static RegistryKey OpenKey(string name)
        {
            var cut = name.IndexOf('\\');
            var root = Roots[cut < 0 ? name : name.Substring(0, cut)];
            return cut < 0 ? root : root.CreateSubKey(name.Substring(cut + 1));
        }

        /// <summary>Reads the quoted string at text[i], undoing the \ escapes; leaves i after the closing quote.</summary>
        private static string ReadQuoted(string text, ref int i)
        {
            var result = new StringBuilder();
            for (i++; i < text.Length && text[i] != '"'; i++)
            {
                if (text[i] == '\\' && i + 1 < text.Length) i++;
                result.Append(text[i]);
            }
            i++;
            return result.ToString();
        }
    }
}
