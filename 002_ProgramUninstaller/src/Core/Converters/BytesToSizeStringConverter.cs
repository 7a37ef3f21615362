/*
 * Turns a size into text with two decimals and a 1024-based unit.
 */
using System;

namespace ProgramUninstaller.Core.Converters
{
    public static class BytesToSizeStringConverter
    {
        private static readonly String[] Suffixes =
        { "bytes", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };

        public static string Convert(Int64 value, bool isFileBytes = false)
        {
            int counter = 0;
            decimal number = value;
            // Math.Round lets a quotient above 0.5 step up: 600 with isFileBytes gives 0.59 KB;
            // without it the suffix shifts one place, so 1536 gives 1.50 MB.
            while (Math.Round(number / 1024) >= 1)
            {
                number = number / 1024;
                counter++;
            }
            return number == 0 ? String.Empty : String.Format("{0:0.00} {1}", number, Suffixes[isFileBytes ? counter : counter + 1]);
        }
    }
}
