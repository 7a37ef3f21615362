/*
 * Wraps a System.ComponentModel.BackgroundWorker and a ProgressBar behind IBackgroundWorker,
 * running a supplied action on the worker thread and posting progress-bar changes back through an
 * AsyncOperation created when StartTask is called. SetTaskText, ReportProgress and
 * ParentSynchronizationContextPost all post through that operation, so StartTask must come first.
 * The form also enumerates tree nodes depth-first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using ValsaTo.Core;

namespace VelroTro
{
	public partial class FrmFirst : KryptonForm
	{
		#region Background worker

		private class BackgroundWorker : IBackgroundWorker
		{
			private readonly System.ComponentModel.BackgroundWorker _backgroundWorker;
			private readonly ProgressBar _progressBar;
			/// <summary>
			/// Created in StartTask on the calling thread and null until then; all UI updates are
			/// posted through it.
			/// </summary>
			private AsyncOperation _asyncOperation;

			public BackgroundWorker(System.ComponentModel.BackgroundWorker backgroundWorker,
				ProgressBar progressBar)
			{
				_progressBar = progressBar;
				_backgroundWorker = backgroundWorker;
			}

			#region IBackgroundWorker Members

			public bool IsBusy
			{
				get { return _backgroundWorker.IsBusy; }
			}

			public bool CancellationPending
			{
				get { return _backgroundWorker.CancellationPending; }
			}

			public void SetTaskText(string text)
			{
				_asyncOperation.Post(p => _progressBar.Text = text, null);
			}

			public void StartTask(Action doAnalyse)
			{
				_progressBar.Value = 0;
				_progressBar.Visible = true;
				// Subscribed on each start and removed again inside the handler, so repeated
				// StartTask calls do not stack handlers.
				_backgroundWorker.DoWork += BgWorkerOnDoWork;

				_asyncOperation = AsyncOperationManager.CreateOperation(null);
				_backgroundWorker.RunWorkerAsync(doAnalyse);
			}

			private void BgWorkerOnDoWork(object sender, DoWorkEventArgs doWorkEventArgs)
			{
				_backgroundWorker.DoWork -= BgWorkerOnDoWork;
				var analyse = (Action) doWorkEventArgs.Argument;
				try
				{
					analyse();
				}
				finally
				{
					// Runs even if the action throws, so the bar is always hidden.
					_asyncOperation.Post(p => _progressBar.Visible = false, null);
				}
			}

			public void Cancel()
			{
				_backgroundWorker.CancelAsync();
			}

			public void ReportProgress(int current, int max)
			{
				_asyncOperation.Post(p =>
				{
					// Current above max switches to marquee: ReportProgress(5, 3) shows an
					// indeterminate bar, while ReportProgress(2, 3) shows 2 of 3.
					if (current > max)
					{
						_progressBar.Style = ProgressBarStyle.Marquee;
						return;
					}
					_progressBar.Style = ProgressBarStyle.Blocks;
					_progressBar.Maximum = max;
					_progressBar.Value = current;
				}, null);
			}

			public void ParentSynchronizationContextPost(Action act)
			{
				_asyncOperation.Post(a => act(), null);
			}

			#endregion
		}

		#endregion

		/// <summary>
		/// Pre-order: each node is yielded before its descendants, recursing through every child
		/// collection.
		/// </summary>
		private IEnumerable<TreeNode> EnumerateNodes(IEnumerable<TreeNode> nodes)
		{
			foreach (var node in nodes)
			{
				yield return node;
				if (node.Nodes != null)
				{
					foreach (var child in EnumerateNodes(node.Nodes.Cast<TreeNode>()))
					{
						yield return child;
					}
				}
			}
		}
		
		public delegate void DelegateRegistryCleaner(ValsaTo.Core.RegistryCleaner.RegistryCleanerSettings settings);

	}
}
