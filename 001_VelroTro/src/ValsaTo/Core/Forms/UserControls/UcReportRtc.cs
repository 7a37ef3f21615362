/*
 * Shows a read-only, non-wrapping report that callers fill through AddText; the Save Report button
 * stays hidden until the box holds text, then writes that text to a user-chosen file.
 */
using System;
using System.IO;
using System.Windows.Forms;
using static ValsaTo.Core.Helper;

namespace ValsaTo.Core.Forms.UserControls
{
	public partial class UcReportRtc : UserControl
	{
		public UcReportRtc()
		{
			InitializeComponent();
		}

		public void AddText(string value)
		{
			rtbReport.AppendText(value);
		}

		private void btnSaveReport_Click(object sender, EventArgs e)
		{
			try
			{
				using var saveFileDialog = new SaveFileDialog
				{
					Filter = @"txt file (*.txt)|*.txt|All files (*.*)|*.*",
					RestoreDirectory = true,
					FileName = @"report.txt"
				};

				// Cancelling writes nothing; any dialog or write failure is logged, not rethrown.
				if (saveFileDialog.ShowDialog() == DialogResult.OK)
					File.WriteAllText(saveFileDialog.FileName, rtbReport.Text);
			}
			catch (Exception ex)
			{
				Log.Error(LogMessages.UnknownException, ex);
			}
		}

		private void rtbReport_TextChanged(object sender, EventArgs e)
		{
			// Clearing the text hides the button again.
			btnSaveReport.Visible = !string.IsNullOrEmpty(rtbReport.Text);
		}
	}
}
