using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace ValsaTo.Core.Forms.UserControls
{
	partial class UcSettings
	{
		private IContainer components;
		private KryptonGroupBox gbGeneral;
		private KryptonGroupBox gbShredder;
		private KryptonGroupBox gbScheduler;
		private KryptonCheckBox chbStartOnStartup;
		private KryptonCheckBox chbAnalyzeOnStartup;
		private KryptonCheckBox chbCleanOnStartup;
		private KryptonCheckBox chbMinimizeToSystemTray;
		private KryptonCheckBox chbShowPopupTrayNotification;
		private KryptonCheckBox chbSecureDelete;
		private KryptonLabel lblShredderMode;
		private KryptonComboBox cmbShredderMode;
		private KryptonCheckBox chbScheduler;
		private KryptonLabel lblSchedulerStart;
		private KryptonDateTimePicker dtpScheduler;
		private KryptonLabel lblSchedulerPeriod;
		private KryptonComboBox cmbSchedulerPeriod;
		private Panel panelButtons;
		private KryptonButton btnSave;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this.gbGeneral = new KryptonGroupBox();
			this.gbShredder = new KryptonGroupBox();
			this.gbScheduler = new KryptonGroupBox();
			this.chbStartOnStartup = new KryptonCheckBox();
			this.chbAnalyzeOnStartup = new KryptonCheckBox();
			this.chbCleanOnStartup = new KryptonCheckBox();
			this.chbMinimizeToSystemTray = new KryptonCheckBox();
			this.chbShowPopupTrayNotification = new KryptonCheckBox();
			this.chbSecureDelete = new KryptonCheckBox();
			this.lblShredderMode = new KryptonLabel();
			this.cmbShredderMode = new KryptonComboBox();
			this.chbScheduler = new KryptonCheckBox();
			this.lblSchedulerStart = new KryptonLabel();
			this.dtpScheduler = new KryptonDateTimePicker();
			this.lblSchedulerPeriod = new KryptonLabel();
			this.cmbSchedulerPeriod = new KryptonComboBox();
			this.panelButtons = new Panel();
			this.btnSave = new KryptonButton();
			this.gbGeneral.SuspendLayout();
			this.gbShredder.SuspendLayout();
			this.gbScheduler.SuspendLayout();
			this.panelButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// chbStartOnStartup
			// 
			this.chbStartOnStartup.Checked = true;
			this.chbStartOnStartup.Location = new Point(10, 8);
			this.chbStartOnStartup.Name = "chbStartOnStartup";
			this.chbStartOnStartup.TabIndex = 0;
			this.chbStartOnStartup.Values.Text = "Start ValsaTo when Windows starts";
			// 
			// chbAnalyzeOnStartup
			// 
			this.chbAnalyzeOnStartup.Location = new Point(10, 33);
			this.chbAnalyzeOnStartup.Name = "chbAnalyzeOnStartup";
			this.chbAnalyzeOnStartup.TabIndex = 1;
			this.chbAnalyzeOnStartup.Values.Text = "Analyze the computer after start";
			// 
			// chbCleanOnStartup
			// 
			this.chbCleanOnStartup.Location = new Point(10, 58);
			this.chbCleanOnStartup.Name = "chbCleanOnStartup";
			this.chbCleanOnStartup.TabIndex = 2;
			this.chbCleanOnStartup.Values.Text = "Clean the computer after start";
			// 
			// chbMinimizeToSystemTray
			// 
			this.chbMinimizeToSystemTray.Checked = true;
			this.chbMinimizeToSystemTray.Location = new Point(10, 83);
			this.chbMinimizeToSystemTray.Name = "chbMinimizeToSystemTray";
			this.chbMinimizeToSystemTray.TabIndex = 3;
			this.chbMinimizeToSystemTray.Values.Text = "Minimize to the system tray on close";
			// 
			// chbShowPopupTrayNotification
			// 
			this.chbShowPopupTrayNotification.Checked = true;
			this.chbShowPopupTrayNotification.Location = new Point(10, 108);
			this.chbShowPopupTrayNotification.Name = "chbShowPopupTrayNotification";
			this.chbShowPopupTrayNotification.TabIndex = 4;
			this.chbShowPopupTrayNotification.Values.Text = "Show notifications in the system tray";
			// 
			// gbGeneral
			// 
			this.gbGeneral.Location = new Point(10, 10);
			this.gbGeneral.Name = "gbGeneral";
			this.gbGeneral.Panel.Controls.Add(this.chbStartOnStartup);
			this.gbGeneral.Panel.Controls.Add(this.chbAnalyzeOnStartup);
			this.gbGeneral.Panel.Controls.Add(this.chbCleanOnStartup);
			this.gbGeneral.Panel.Controls.Add(this.chbMinimizeToSystemTray);
			this.gbGeneral.Panel.Controls.Add(this.chbShowPopupTrayNotification);
			this.gbGeneral.Size = new Size(370, 165);
			this.gbGeneral.TabIndex = 0;
			this.gbGeneral.Text = "General";
			// 
			// chbSecureDelete
			// 
			this.chbSecureDelete.Location = new Point(10, 8);
			this.chbSecureDelete.Name = "chbSecureDelete";
			this.chbSecureDelete.TabIndex = 0;
			this.chbSecureDelete.Values.Text = "Shred the files that cleaning deletes";
			this.chbSecureDelete.CheckedChanged += new System.EventHandler(this.chbSecureDelete_CheckedChanged);
			// 
			// lblShredderMode
			// 
			this.lblShredderMode.Location = new Point(10, 40);
			this.lblShredderMode.Name = "lblShredderMode";
			this.lblShredderMode.TabIndex = 1;
			this.lblShredderMode.Values.Text = "Shredding method:";
			// 
			// cmbShredderMode: one item per ShredderMode, in its order.
			// 
			this.cmbShredderMode.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbShredderMode.Items.AddRange(new object[] { "Zeros (1 pass)", "Random data (1 pass)", "DoD 5220.22-M (3 passes)", "DoD 5220.22-M ECE (7 passes)" });
			this.cmbShredderMode.Location = new Point(10, 63);
			this.cmbShredderMode.Name = "cmbShredderMode";
			this.cmbShredderMode.Size = new Size(330, 21);
			this.cmbShredderMode.TabIndex = 2;
			this.cmbShredderMode.SelectedIndexChanged += new System.EventHandler(this.cmbShredderMode_SelectedIndexChanged);
			// 
			// gbShredder
			// 
			this.gbShredder.Location = new Point(390, 10);
			this.gbShredder.Name = "gbShredder";
			this.gbShredder.Panel.Controls.Add(this.chbSecureDelete);
			this.gbShredder.Panel.Controls.Add(this.lblShredderMode);
			this.gbShredder.Panel.Controls.Add(this.cmbShredderMode);
			this.gbShredder.Size = new Size(370, 165);
			this.gbShredder.TabIndex = 1;
			this.gbShredder.Text = "Shredder";
			// 
			// chbScheduler
			// 
			this.chbScheduler.Location = new Point(10, 8);
			this.chbScheduler.Name = "chbScheduler";
			this.chbScheduler.TabIndex = 0;
			this.chbScheduler.Values.Text = "Clean on a schedule";
			this.chbScheduler.CheckedChanged += new System.EventHandler(this.chbScheduler_CheckedChanged);
			// 
			// lblSchedulerStart
			// 
			this.lblSchedulerStart.Location = new Point(10, 42);
			this.lblSchedulerStart.Name = "lblSchedulerStart";
			this.lblSchedulerStart.TabIndex = 1;
			this.lblSchedulerStart.Values.Text = "Start at:";
			// 
			// dtpScheduler
			// 
			this.dtpScheduler.CustomFormat = "dd.MM.yyyy HH:mm";
			this.dtpScheduler.Format = DateTimePickerFormat.Custom;
			this.dtpScheduler.Location = new Point(80, 38);
			this.dtpScheduler.Name = "dtpScheduler";
			this.dtpScheduler.Size = new Size(160, 21);
			this.dtpScheduler.TabIndex = 2;
			// 
			// lblSchedulerPeriod
			// 
			this.lblSchedulerPeriod.Location = new Point(270, 42);
			this.lblSchedulerPeriod.Name = "lblSchedulerPeriod";
			this.lblSchedulerPeriod.TabIndex = 3;
			this.lblSchedulerPeriod.Values.Text = "Repeat:";
			// 
			// cmbSchedulerPeriod: one item per SchedulerPeriodDays entry.
			// 
			this.cmbSchedulerPeriod.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbSchedulerPeriod.Items.AddRange(new object[] { "Once", "Daily", "Weekly" });
			this.cmbSchedulerPeriod.Location = new Point(330, 38);
			this.cmbSchedulerPeriod.Name = "cmbSchedulerPeriod";
			this.cmbSchedulerPeriod.Size = new Size(120, 21);
			this.cmbSchedulerPeriod.TabIndex = 4;
			this.cmbSchedulerPeriod.SelectedIndex = 1;
			// 
			// gbScheduler
			// 
			this.gbScheduler.Location = new Point(10, 185);
			this.gbScheduler.Name = "gbScheduler";
			this.gbScheduler.Panel.Controls.Add(this.chbScheduler);
			this.gbScheduler.Panel.Controls.Add(this.lblSchedulerStart);
			this.gbScheduler.Panel.Controls.Add(this.dtpScheduler);
			this.gbScheduler.Panel.Controls.Add(this.lblSchedulerPeriod);
			this.gbScheduler.Panel.Controls.Add(this.cmbSchedulerPeriod);
			this.gbScheduler.Size = new Size(750, 95);
			this.gbScheduler.TabIndex = 2;
			this.gbScheduler.Text = "Scheduled cleaning";
			// 
			// btnSave
			// 
			this.btnSave.Dock = DockStyle.Right;
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new Size(130, 36);
			this.btnSave.TabIndex = 0;
			this.btnSave.Values.Text = "Save";
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// panelButtons
			// 
			this.panelButtons.Controls.Add(this.btnSave);
			this.panelButtons.Dock = DockStyle.Bottom;
			this.panelButtons.Location = new Point(0, 320);
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Padding = new Padding(0, 7, 3, 7);
			this.panelButtons.Size = new Size(770, 50);
			this.panelButtons.TabIndex = 3;
			// 
			// UcSettings
			// 
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.Controls.Add(this.gbGeneral);
			this.Controls.Add(this.gbShredder);
			this.Controls.Add(this.gbScheduler);
			this.Controls.Add(this.panelButtons);
			this.Name = "UcSettings";
			this.Size = new Size(770, 370);
			this.gbGeneral.ResumeLayout(false);
			this.gbGeneral.PerformLayout();
			this.gbShredder.ResumeLayout(false);
			this.gbShredder.PerformLayout();
			this.gbScheduler.ResumeLayout(false);
			this.gbScheduler.PerformLayout();
			this.panelButtons.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
