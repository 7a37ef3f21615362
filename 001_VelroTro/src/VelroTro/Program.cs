/*
 * Starts the desktop app and gates paid features behind an upgrade dialog. Main checks activation
 * data, shows a splash screen and runs FrmFirst, closing the splash once that form first appears.
 * FormUpgrade.IsNeedUpgrade is the gate: it reads License and Trial state and returns whether the
 * caller should block the feature. It also shows either this dialog or the trial-expired notice
 * along the way.
 */
using System;
using System.Management;
using System.Windows.Forms;
using ValsaTo;
using ValsaTo.Core;
using ValsaTo.Core.Forms;

namespace VelroTro
{
	static class Program
	{
		/// <summary>
		/// The start. The task scheduler's "sc" argument (WindowsSchedulerWrapper) starts the same window.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			License.CheckActivationInformationFromHDD();
			SplashScreen.ShowSplashScreen();
			var form = new FrmFirst();
			// The splash stays up through main form construction and loading, and closes only on
			// the form's first Shown event.
			form.Shown += (sender, e) => SplashScreen.Close();
			Application.Run(form);
		}
	}

	public class FormUpgrade : FormDialogBase
	{
		/// <summary>
		/// Passed on to FormRegistration when the user chooses to upgrade.
		/// </summary>
		private readonly FrmFirst _formMain;

		private System.ComponentModel.IContainer components;

		private ComponentFactory.Krypton.Toolkit.KryptonLabel lblPlease;

		private ComponentFactory.Krypton.Toolkit.KryptonLabel lbltoTheProVersion;

		private ComponentFactory.Krypton.Toolkit.KryptonLabel lblThisFeatureIsNotAvailableInFreeVersion;

		private ComponentFactory.Krypton.Toolkit.KryptonLabel lblContinue;

		private ComponentFactory.Krypton.Toolkit.KryptonLabel lblRegistryErrors;

		public ComponentFactory.Krypton.Toolkit.KryptonButton btnUpgradeNow;

		private ComponentFactory.Krypton.Toolkit.KryptonLinkLabel linkClickHereContinue;

		private ComponentFactory.Krypton.Toolkit.KryptonLinkLabel lblUpgrade;

		private ComponentFactory.Krypton.Toolkit.KryptonLinkLabel linkLabel1;

		private ComponentFactory.Krypton.Toolkit.KryptonLabel kryptonLabel1;

		private ComponentFactory.Krypton.Toolkit.KryptonLabel kryptonLabel2;

		private ComponentFactory.Krypton.Toolkit.KryptonPanel kryptonPanel1;

		private ComponentFactory.Krypton.Toolkit.KryptonPalette kryptonPalette1;

		public FormUpgrade(FrmFirst formMain)
		{
			InitializeComponent();
			_formMain = formMain;
		}

		private void OnUpgradeNow(object sender, EventArgs e)
		{
			UpgradeNow();
		}

		private void OnClose(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Opens the upgrade page in the browser, then shows the registration dialog modally for
		/// the main form.
		/// </summary>
		private void UpgradeNow()
		{
			Close();
			FormRegistration formRegistration = new FormRegistration(_formMain);
			Helper.OpenUrl("http://vendor.example/upgrade.php");
			formRegistration.ShowDialogWithSmartTopMost();
		}

		/// <summary>
		/// Activated returns false. Not activated and no trial shows this dialog and returns true.
		/// An expired trial shows the expired notice and returns true; a Retry answer also opens
		/// the upgrade page and registration. A running trial returns false.
		/// </summary>
		public static bool IsNeedUpgrade(bool isRegistryCleaner = false)
		{
			if (License.IsActivated)
			{
				return false;
			}
			if (!License.IsActivated && !Trial.IsTrial)
			{
				new FormUpgrade(FrmFirst.MainForm).ShowDialog();
				return true;
			}
			if (Trial.IsTrial && Trial.IsExpired)
			{
				if (FormInfo.ShowWelcomeTrialExpired() == DialogResult.Retry)
				{
					FormRegistration formRegistration = new FormRegistration(FrmFirst.MainForm);
					Helper.OpenUrl("http://vendor.example/upgrade.php");
					formRegistration.ShowDialogWithSmartTopMost();
				}
				return true;
			}
			return false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// kryptonPanelContent and kryptonLabelHeader belong to the base dialog. The button and
		/// both upgrade links call OnUpgradeNow, and the continue link calls OnClose.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			kryptonLabel2 = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			kryptonPalette1 = new ComponentFactory.Krypton.Toolkit.KryptonPalette(components);
			kryptonLabel1 = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			linkLabel1 = new ComponentFactory.Krypton.Toolkit.KryptonLinkLabel();
			lblUpgrade = new ComponentFactory.Krypton.Toolkit.KryptonLinkLabel();
			linkClickHereContinue = new ComponentFactory.Krypton.Toolkit.KryptonLinkLabel();
			btnUpgradeNow = new ComponentFactory.Krypton.Toolkit.KryptonButton();
			lblRegistryErrors = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			lblContinue = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			lblThisFeatureIsNotAvailableInFreeVersion = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			lbltoTheProVersion = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			lblPlease = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			kryptonPanel1 = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
			((System.ComponentModel.ISupportInitialize)kryptonPanelContent).BeginInit();
			kryptonPanelContent.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)kryptonPanel1).BeginInit();
			kryptonPanel1.SuspendLayout();
			SuspendLayout();
			kryptonPanelContent.Controls.Add(lbltoTheProVersion);
			kryptonPanelContent.Controls.Add(lblUpgrade);
			kryptonPanelContent.Controls.Add(lblPlease);
			kryptonPanelContent.Controls.Add(linkLabel1);
			kryptonPanelContent.Controls.Add(kryptonPanel1);
			kryptonPanelContent.Controls.Add(kryptonLabel2);
			kryptonPanelContent.Controls.Add(kryptonLabel1);
			kryptonPanelContent.Controls.Add(lblRegistryErrors);
			kryptonPanelContent.Controls.Add(lblThisFeatureIsNotAvailableInFreeVersion);
			kryptonPanelContent.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
			kryptonPanelContent.Size = new System.Drawing.Size(638, 218);
			kryptonLabelHeader.Location = new System.Drawing.Point(393, 0);
			kryptonLabelHeader.StateCommon.ShortText.Color1 = System.Drawing.Color.FromArgb(127, 127, 127);
			kryptonLabelHeader.StateCommon.ShortText.Font = new System.Drawing.Font("Segoe UI", 12f, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, 204);
			kryptonLabelHeader.Values.Text = "PC Cleanup and Optimization";
			kryptonLabel2.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalPanel;
			kryptonLabel2.Location = new System.Drawing.Point(20, 115);
			kryptonLabel2.Name = "kryptonLabel2";
			kryptonLabel2.Palette = kryptonPalette1;
			kryptonLabel2.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Custom;
			kryptonLabel2.Size = new System.Drawing.Size(106, 24);
			kryptonLabel2.TabIndex = 19;
			kryptonLabel2.Values.Text = "upgrade now!";
			kryptonPalette1.BasePaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Global;
			kryptonPalette1.LabelStyles.LabelNormalPanel.OverrideNotVisited.ShortText.Color1 = System.Drawing.Color.White;
			kryptonPalette1.LabelStyles.LabelNormalPanel.OverridePressed.ShortText.Color1 = System.Drawing.Color.White;
			kryptonPalette1.LabelStyles.LabelNormalPanel.StateCommon.ShortText.Font = new System.Drawing.Font("Segoe UI", 11.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
			kryptonPalette1.LabelStyles.LabelTitlePanel.OverrideNotVisited.ShortText.Color1 = System.Drawing.Color.White;
			kryptonPalette1.LabelStyles.LabelTitlePanel.OverridePressed.ShortText.Color1 = System.Drawing.Color.White;
			kryptonPalette1.LabelStyles.LabelTitlePanel.StateCommon.ShortText.Color1 = System.Drawing.Color.White;
			kryptonPalette1.LabelStyles.LabelTitlePanel.StateCommon.ShortText.Font = new System.Drawing.Font("Segoe UI", 15.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 204);
			kryptonLabel1.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalPanel;
			kryptonLabel1.Location = new System.Drawing.Point(557, 85);
			kryptonLabel1.Name = "kryptonLabel1";
			kryptonLabel1.Palette = kryptonPalette1;
			kryptonLabel1.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Custom;
			kryptonLabel1.Size = new System.Drawing.Size(26, 24);
			kryptonLabel1.TabIndex = 18;
			kryptonLabel1.Values.Text = "to";
			linkLabel1.BackColor = System.Drawing.Color.White;
			linkLabel1.Font = new System.Drawing.Font("Tahoma", 10.8f);
			linkLabel1.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalPanel;
			linkLabel1.Location = new System.Drawing.Point(484, 85);
			linkLabel1.Name = "linkLabel1";
			linkLabel1.Palette = kryptonPalette1;
			linkLabel1.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Custom;
			linkLabel1.Size = new System.Drawing.Size(78, 24);
			linkLabel1.TabIndex = 4;
			linkLabel1.Values.Text = "Click here";
			linkLabel1.Click += OnUpgradeNow;
			lblUpgrade.BackColor = System.Drawing.Color.White;
			lblUpgrade.Font = new System.Drawing.Font("Tahoma", 16f, System.Drawing.FontStyle.Bold);
			lblUpgrade.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.TitlePanel;
			lblUpgrade.Location = new System.Drawing.Point(91, 3);
			lblUpgrade.Margin = new System.Windows.Forms.Padding(0);
			lblUpgrade.Name = "lblUpgrade";
			lblUpgrade.Palette = kryptonPalette1;
			lblUpgrade.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Custom;
			lblUpgrade.Size = new System.Drawing.Size(101, 33);
			lblUpgrade.TabIndex = 3;
			lblUpgrade.Values.Text = "Upgrade";
			lblUpgrade.Click += OnUpgradeNow;
			linkClickHereContinue.BackColor = System.Drawing.Color.White;
			linkClickHereContinue.Font = new System.Drawing.Font("Tahoma", 10.8f);
			linkClickHereContinue.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalPanel;
			linkClickHereContinue.Location = new System.Drawing.Point(94, 3);
			linkClickHereContinue.Name = "linkClickHereContinue";
			linkClickHereContinue.Palette = kryptonPalette1;
			linkClickHereContinue.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Custom;
			linkClickHereContinue.Size = new System.Drawing.Size(226, 24);
			linkClickHereContinue.TabIndex = 5;
			linkClickHereContinue.Values.Text = "continue using the free version.";
			linkClickHereContinue.Click += OnClose;
			btnUpgradeNow.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			btnUpgradeNow.Cursor = System.Windows.Forms.Cursors.Hand;
			btnUpgradeNow.Location = new System.Drawing.Point(447, 3);
			btnUpgradeNow.Name = "btnUpgradeNow";
			btnUpgradeNow.Palette = kryptonPalette1;
			btnUpgradeNow.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Custom;
			btnUpgradeNow.Size = new System.Drawing.Size(144, 39);
			btnUpgradeNow.TabIndex = 1;
			btnUpgradeNow.Values.Text = "Upgrade";
			btnUpgradeNow.Click += OnUpgradeNow;
			lblRegistryErrors.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalPanel;
			lblRegistryErrors.Location = new System.Drawing.Point(20, 85);
			lblRegistryErrors.Name = "lblRegistryErrors";
			lblRegistryErrors.Palette = kryptonPalette1;
			lblRegistryErrors.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Custom;
			lblRegistryErrors.Size = new System.Drawing.Size(471, 24);
			lblRegistryErrors.TabIndex = 11;
			lblRegistryErrors.Values.Text = "Cleaner to get unlimited access to all ValsaTo tools and features.";
			lblContinue.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalPanel;
			lblContinue.Location = new System.Drawing.Point(4, 3);
			lblContinue.Name = "lblContinue";
			lblContinue.Palette = kryptonPalette1;
			lblContinue.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Custom;
			lblContinue.Size = new System.Drawing.Size(97, 24);
			lblContinue.TabIndex = 10;
			lblContinue.Values.Text = "You can also";
			lblThisFeatureIsNotAvailableInFreeVersion.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.NormalPanel;
			lblThisFeatureIsNotAvailableInFreeVersion.Location = new System.Drawing.Point(20, 55);
			lblThisFeatureIsNotAvailableInFreeVersion.Name = "lblThisFeatureIsNotAvailableInFreeVersion";
			lblThisFeatureIsNotAvailableInFreeVersion.Palette = kryptonPalette1;
			lblThisFeatureIsNotAvailableInFreeVersion.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Custom;
			lblThisFeatureIsNotAvailableInFreeVersion.Size = new System.Drawing.Size(610, 24);
			lblThisFeatureIsNotAvailableInFreeVersion.TabIndex = 6;
			lblThisFeatureIsNotAvailableInFreeVersion.Values.Text = "This feature is not available in the free version. Please upgrade to the full version of File-";
			lbltoTheProVersion.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.TitlePanel;
			lbltoTheProVersion.Location = new System.Drawing.Point(184, 3);
			lbltoTheProVersion.Margin = new System.Windows.Forms.Padding(0);
			lbltoTheProVersion.Name = "lbltoTheProVersion";
			lbltoTheProVersion.Palette = kryptonPalette1;
			lbltoTheProVersion.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Custom;
			lbltoTheProVersion.Size = new System.Drawing.Size(207, 33);
			lbltoTheProVersion.TabIndex = 5;
			lbltoTheProVersion.Values.Text = "to the Full Version!";
			lblPlease.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.TitlePanel;
			lblPlease.Location = new System.Drawing.Point(20, 3);
			lblPlease.Margin = new System.Windows.Forms.Padding(0);
			lblPlease.Name = "lblPlease";
			lblPlease.Palette = kryptonPalette1;
			lblPlease.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Custom;
			lblPlease.Size = new System.Drawing.Size(77, 33);
			lblPlease.TabIndex = 3;
			lblPlease.Values.Text = "Please";
			kryptonPanel1.Controls.Add(btnUpgradeNow);
			kryptonPanel1.Controls.Add(linkClickHereContinue);
			kryptonPanel1.Controls.Add(lblContinue);
			kryptonPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			kryptonPanel1.Location = new System.Drawing.Point(20, 154);
			kryptonPanel1.Name = "kryptonPanel1";
			kryptonPanel1.Size = new System.Drawing.Size(598, 64);
			kryptonPanel1.TabIndex = 2;
			base.AcceptButton = btnUpgradeNow;
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			base.ClientSize = new System.Drawing.Size(640, 290);
			base.ControlBox = false;
			base.Name = "FormUpgrade";
			Text = "ValsaTo Upgrade";
			((System.ComponentModel.ISupportInitialize)kryptonPanelContent).EndInit();
			kryptonPanelContent.ResumeLayout(false);
			kryptonPanelContent.PerformLayout();
			((System.ComponentModel.ISupportInitialize)kryptonPanel1).EndInit();
			kryptonPanel1.ResumeLayout(false);
			kryptonPanel1.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
