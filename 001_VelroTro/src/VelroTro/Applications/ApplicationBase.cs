/*
 * Provides progress and cancellation helpers for the cleaners through the static Modify background
 * worker.
 */
namespace VelroTro.Applications
{
    public class ApplicationBase
    {
        public static void MakeStep(int progress = 1)
        {
            if (Modify.IsBgWorker) Modify.BackgroundWorker.ReportProgress(progress);
        }

        /// <summary>
        /// Unlike MakeStep, this reads Modify.BackgroundWorker without checking IsBgWorker, so a
        /// worker must be set.
        /// </summary>
        public static bool Cancel()
        {
            if (Modify.BackgroundWorker.CancellationPending)
            {
                Modify.BackgroundWorker.CancelAsync();
                return true;
            }
            return false;
        }
    }

}
