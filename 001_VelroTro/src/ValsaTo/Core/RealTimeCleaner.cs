/*
 * Watches a set of applications once per second and cleans each one after its process has exited,
 * provided any of its tree checkboxes is checked. AddApplication registers entries. Start runs the
 * timer and shows a marquee progress bar. Every tick then calls CleanAndNotify on each entry in
 * registration order. Each entry keeps an ApplicationAlreadyClean flag, so an application is
 * cleaned once per run of its process rather than on every tick; Stop sets every flag, so nothing
 * is cleaned again until a process starts and exits. Results go to the form passed to the
 * constructor, which is held in a static field shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Timers;
using System.Windows.Forms;
using static ValsaTo.Core.Stats;
using VelroTro;
using VelroTro.Applications;
using Timer = System.Timers.Timer;

namespace ValsaTo.Core
{
    public class RealTimeCleaner
    {
        /// <summary>
        /// Entries are kept in registration order. Duplicates are allowed, so a process added twice
        /// is checked twice per tick, and both entries can clean it.
        /// </summary>
        private readonly List<ApplicationToClean> _applicationsToClean = new List<ApplicationToClean>();
        private readonly Timer _timer;
        /// <summary>
        /// Must be assigned before Start or Stop, because both touch it without a null check.
        /// </summary>
        public ProgressBar ProgressBar;
        /// <summary>
        /// Static, so constructing another cleaner replaces the form used by the entries of every
        /// existing instance.
        /// </summary>
        protected static FrmFirst FormMain;

        public RealTimeCleaner(FrmFirst form)
        {
            FormMain = form;

            // A System.Timers.Timer repeats by default, so once started it raises Elapsed every
            // 1000 ms until Stop. The handler runs on a thread-pool thread, not the UI thread.
            _timer = new Timer {Interval = 1000};
            _timer.Elapsed += timer_Elapsed;
        }

        public void AddApplication(string processName, IApplicationBase application, string clearFinishMessage,
            TreeNode node, params TreeNode[] checkBoxesAdditional)
        {
            // An entry without its main checkbox node is dropped silently, because
            // UserWantsToCleanIt reads that node on every tick.
            if (node == null)
                return;

            // Lower-cased because IsProcessExist compares it against lower-cased running process
            // names; "MyApp" and a running "myapp" therefore match.
            processName = processName.ToLower();
            var applicationToClean = new ApplicationToClean(processName, application, clearFinishMessage, node, checkBoxesAdditional);
            _applicationsToClean.Add(applicationToClean);
        }

        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            TryClean();
        }

        public void Start()
        {
            // Starting the timer does not run a check at once; the first tick comes one interval
            // later.
            _timer.Start();
            ProgressBar.Show();
            ProgressBar.Style = ProgressBarStyle.Marquee;
            ProgressBar.MarqueeAnimationSpeed = 100;
        }

        public void Stop()
        {
            _timer.Stop();
            ProgressBar.Style = ProgressBarStyle.Blocks;
            ProgressBar.Hide();
            // Marking every entry as clean means a later Start does not clean applications that
            // are already closed; each one waits until its process is seen running and then exits.
            ResetApplicationsCleans();
        }

        private void TryClean()
        {
            foreach (var applicationToClean in _applicationsToClean)
            {
                applicationToClean.CleanAndNotify();
            }
        }

        public void ResetApplicationsCleans()
        {
            // All is used only for its side effect. The lambda assigns true and also yields true,
            // so All never short-circuits and visits every entry.
            _applicationsToClean.All(a => a.ApplicationAlreadyClean = true);
        }

        protected class ApplicationToClean
        {
            /// <summary>
            /// The main node plus any extra nodes. A check on any one of them counts as the user
            /// asking for this application to be cleaned.
            /// </summary>
            private readonly TreeNode[] _nodeBoxesAdditional;
            private readonly TreeNode _nodeBoxUserWantsToCleanIt;

            public ApplicationToClean(string processName, IApplicationBase application, string clearFinishMessage,
                TreeNode node, params TreeNode[] nodesAdditional)
            {
                ProcessName = processName;
                Application = application;
                ApplicationAlreadyClean = false;
                ClearFinishMessage = clearFinishMessage;
                _nodeBoxUserWantsToCleanIt = node;
                _nodeBoxesAdditional = nodesAdditional;
            }

            private IApplicationBase Application { get; set; }
            /// <summary>
            /// False from construction, so the first tick after Start cleans a selected application
            /// that is not running. After that it stays true until the process is seen running
            /// again.
            /// </summary>
            public bool ApplicationAlreadyClean { get; set; }
            private string ProcessName { get; set; }
            private string ClearFinishMessage { get; set; }

            private bool IsProcessExist
            {
                get
                {
                    // Takes a fresh snapshot of all processes on each call, and CleanAndNotify can
                    // call it twice in one tick.
                    return Process.GetProcesses().Any(p => p.ProcessName.ToLower().Equals(ProcessName));
                }
            }

            private bool UserWantsToCleanIt
            {
                get
                {
                    var userWantsToCleanIt = false;
                    foreach (TreeNode node in _nodeBoxesAdditional)
                    {
                        if (node.Checked)
                            userWantsToCleanIt = true;
                    }
                    if (_nodeBoxUserWantsToCleanIt.Checked)
                        userWantsToCleanIt = true;
                    return userWantsToCleanIt;
                }
            }

            public void CleanAndNotify()
            {
                // Once cleaned, the flag stays set while the process is absent and clears on the
                // first tick that sees it running. The first tick after that process exits can
                // then clean it again.
                if (ApplicationAlreadyClean)
                {
                    ApplicationAlreadyClean = !IsProcessExist;
                    return;
                }
                // While the process is still running, or nothing is checked, the entry waits and
                // is tried again on the next tick.
                if (UserWantsToCleanIt && !IsProcessExist)
                {
                    Stats.Start();
                    // Set before the cleanup runs, so if Clean throws, the entry is still marked
                    // clean and is not retried until its process runs and exits again.
                    ApplicationAlreadyClean = true;
                    // The cleaners delete only in the Clean state, and the last analysis leaves Analyze:
                    // the state is Clean while this application is cleaned, then put back.
                    var state = VelroTro.Modify.CleanState;
                    VelroTro.Modify.CleanState = CleaningState.Clean;
                    try
                    {
                        // Applications that implement IApplicationRealTimeCleaner get their own
                        // real-time routine; all others use their ordinary Clean.
                        if (Application is IApplicationRealTimeCleaner)
                        {
                            ((IApplicationRealTimeCleaner) Application).CleanForRealTimeCleaner();
                        }
                        else
                        {
                            Application.Clean();
                        }
                    }
                    finally
                    {
                        VelroTro.Modify.CleanState = state;
                    }
                    Stats.End();
                    // The log line reads "dd.MM.yyyy HH:mm - finish message: file message" plus a
                    // newline. Newlines inside the file message are removed so the entry stays on
                    // one line, while the notification below keeps them.
                    FormMain.AddTextToRtc(
                        String.Format("{0} - {2}: {1}{3}", DateTime.Now.ToString("dd.MM.yyyy HH:mm"),
                            !string.IsNullOrEmpty(Stats.FilesWork.MessageDeletedAndMarkedFiles)
                                ? Stats.FilesWork.MessageDeletedAndMarkedFiles.Replace(Environment.NewLine, "")
                                : Stats.FilesWork.MessageDeletedAndMarkedFiles, ClearFinishMessage,
                            Environment.NewLine));
                    FormMain.NotifyMessage(ClearFinishMessage + Environment.NewLine +
                                           Stats.FilesWork.MessageDeletedAndMarkedFiles);
                }
            }
        }
    }
}
