using System.ComponentModel;
using ValsaTo.Core;

namespace VelroTro
{
	public static class Modify
	{
		/// <summary>
		/// Shared process-wide state; set by whatever code runs the cleaning or analysis, with no
		/// locking.
		/// </summary>
		public static CleaningState CleanState = CleaningState.Analyze;
		public static BackgroundWorker BackgroundWorker { get; set; }
		public static CleaningTools Tool { get; set; }
		public static bool SecureDelete;
		public static bool IsCleaningCall; // variable define if cleaning call from class or scheduler
		public static bool IsBgWorker;
        public static bool ShredderInWork;

        public static bool IsUpgradeFormNeeded;

        /// <summary>
        /// Read elsewhere to tell whether the app is shutting down.
        /// </summary>
        public static bool Closing; // variable defines is app closing at the moment
    }
}
