using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using ValsaTo.Core.Enums;

namespace ValsaTo.Core
{
    /// <summary>
    /// How a file's contents are overwritten before it is deleted.
    /// </summary>
    public enum ShredderMode
    {
        /// <summary>One pass of zeros.</summary>
        ZeroFill,
        /// <summary>One pass of random data.</summary>
        RandomFill,
        /// <summary>Three passes: zeros, ones, random data (DoD 5220.22-M).</summary>
        DoD3Pass,
        /// <summary>Seven passes: the three-pass pattern twice, then random data (DoD 5220.22-M ECE).</summary>
        DoD7Pass
    }

    /// <summary>
    /// Overwrites a file in passes by the shredder mode chosen in the settings view, then deletes it.
    /// </summary>
    public class ShredderAlgorithm
    {
        private const int BlockSize = 1 << 20;
        private const int RandomPass = -1;

        /// <summary>
        /// The byte written by each pass of a mode; RandomPass writes random data.
        /// </summary>
        private static readonly int[][] Passes =
        {
            new[] { 0 },
            new[] { RandomPass },
            new[] { 0, 0xFF, RandomPass },
            new[] { 0, 0xFF, RandomPass, 0, 0xFF, RandomPass, RandomPass }
        };

        public static ProgressBar ProgressBar;

        /// <summary>
        /// Called on the main window's thread after each block written while the shredder tool runs.
        /// </summary>
        public static DelegateProgressBar delegateProgressBar;

        /// <summary>
        /// The main window: progress is reported on its thread, and the mode is read from its settings view.
        /// </summary>
        public static Form FrmFirst;

        private readonly string _path;
        private readonly ShredderMode _mode;

        public ShredderAlgorithm(string path)
        {
            _path = path;
            // Late-bound: the main window's settings view (ucSettings.ShredderMode) holds the user's choice.
            _mode = FrmFirst == null ? ShredderMode.ZeroFill : (ShredderMode)((dynamic)FrmFirst).ucSettings.ShredderMode;
        }

        /// <summary>
        /// Progress steps for shredding fileCount files of fullSize bytes in all: one per block and pass.
        /// </summary>
        public static int GetMaxProgressBar(ShredderMode mode, long fullSize, int fileCount)
        {
            return (int)Math.Min(int.MaxValue, Passes[(int)mode].Length * (fullSize / BlockSize + fileCount));
        }

        public ShredderResult Shred(string path)
        {
            try
            {
                if (new FileInfo(path).IsReadOnly) return ShredderResult.FileIsReadonly;
                using (var stream = new FileStream(path, FileMode.Open, FileAccess.Write, FileShare.None))
                using (var random = new RNGCryptoServiceProvider())
                {
                    var buffer = new byte[Math.Max(1, Math.Min(BlockSize, stream.Length))];
                    foreach (var pattern in Passes[(int)_mode])
                    {
                        if (pattern != RandomPass) buffer = Enumerable.Repeat((byte)pattern, buffer.Length).ToArray();
                        stream.Position = 0;
                        for (long written = 0; written < stream.Length; written += buffer.Length)
                        {
                            if (pattern == RandomPass) random.GetBytes(buffer);
                            stream.Write(buffer, 0, (int)Math.Min(buffer.Length, stream.Length - written));
                            ReportProgress();
                        }
                        stream.Flush(true);
                    }
                }
                File.Delete(path);
                return ShredderResult.Success;
            }
            catch (UnauthorizedAccessException)
            {
                return ShredderResult.AccessError;
            }
            catch (IOException)
            {
                return ShredderResult.AlreadyOpenError;
            }
            catch (Exception e)
            {
                Helper.Log.Error(_path, e);
                return ShredderResult.UnknownError;
            }
        }

        private static void ReportProgress()
        {
            if (VelroTro.Modify.ShredderInWork && delegateProgressBar != null && FrmFirst != null && FrmFirst.IsHandleCreated)
                FrmFirst.BeginInvoke(delegateProgressBar);
        }
    }
}
