using System;
using System.IO;
using ValsaTo.Core.Enums;

namespace ValsaTo.Core
{
    /// <summary>
    /// Shreds whole folders: every file through ShredderAlgorithm, then the folders it emptied.
    /// </summary>
    public class Shredder
    {
        public static readonly string ShredNow = "Shred";
        public static readonly string Cancel = "Cancel";
        public static readonly string Canceling = "Canceling...";

        /// <summary>
        /// Set to stop a run: RecursiveShredder checks it before each folder and file.
        /// </summary>
        public static volatile bool CancelShred;

        /// <summary>
        /// Shreds the files in folder and its subfolders and removes each subfolder it emptied, and folder
        /// itself when deleteFolder is set. A folder keeps a file that failed, and the folders above it stay.
        /// Returns Success, CancelShred when cancelled, or the result of the last failure.
        /// </summary>
        public ShredderResult RecursiveShredder(string folder, bool deleteFolder)
        {
            if (CancelShred) return ShredderResult.CancelShred;
            var result = ShredderResult.Success;
            try
            {
                foreach (string subFolder in Directory.GetDirectories(folder))
                {
                    ShredderResult subResult = RecursiveShredder(subFolder, true);
                    if (subResult == ShredderResult.CancelShred) return subResult;
                    if (subResult != ShredderResult.Success) result = subResult;
                }
                foreach (string file in Directory.GetFiles(folder))
                {
                    if (CancelShred) return ShredderResult.CancelShred;
                    ShredderResult fileResult = new ShredderAlgorithm(file).Shred(file);
                    if (fileResult != ShredderResult.Success) result = fileResult;
                }
                if (deleteFolder && result == ShredderResult.Success) Directory.Delete(folder);
            }
            catch (UnauthorizedAccessException)
            {
                result = ShredderResult.AccessError;
            }
            catch (IOException)
            {
                result = ShredderResult.AlreadyOpenError;
            }
            return result;
        }
    }
}
