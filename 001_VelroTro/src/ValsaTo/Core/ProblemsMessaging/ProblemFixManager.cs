using System;
using ValsaTo.Core.Forms.UserControls;
using VelroTro;

namespace ValsaTo.Core.ProblemsMessaging
{
    public static class GlobalFormController
    {
        public static bool CanShowMainForm { get; set; }
    }

    public class ProblemFixManager
    {
        private readonly FrmFirst _rootForm;

        public ProblemFixManager(FrmFirst rootForm)
        {
            _rootForm = rootForm;
        }

        /// <summary>
        /// The addons message opens the plugins tool; every other type opens the analyze-all report
        /// with cached statistics or a new scan. Either way the window is raised, as it may be
        /// hidden in the tray.
        /// </summary>
        public void PrepareStatisticsDelegate(TrayMessageTypeEnum type)
        {
            if (type == TrayMessageTypeEnum.UnusedAddons)
            {
                _rootForm.btnToolsPlugins_Click(null, null);
                WinApi.ShowToFront(_rootForm.Handle);
                return;
            }
            _rootForm.btnAnalyzeAll_Click(null, null);
            // Set before ShowStatistics so the report's action button runs the full clean.
            _rootForm.ucReportAll.DelegateButton = _rootForm.btnAllClean_Click;

            var statistics = ProblemsMessagingRepository.Default.CashedStatistic;
            if (!string.IsNullOrEmpty(statistics))
            {
                _rootForm.ucReportAll.ShowStatistics(statistics);    
            }
            else
            {
                // Passes non-null sender and args, unlike the call above, so the handler can tell
                // this request apart and start a new scan.
                _rootForm.btnAnalyzeAll_Click(new object(), new EventArgs());
            }

            _rootForm.BringToFront();
            // BringToFront only orders the window inside the app; the WinApi call raises it over
            // other programs.
            WinApi.ShowToFront(_rootForm.Handle);
        }
    }
}
