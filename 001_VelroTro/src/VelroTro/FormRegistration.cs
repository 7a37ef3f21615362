/*
 * Shows a modal dialog where the user enters an email and licence key to unlock the full version,
 * with links to upgrade and privacy pages. ShowDialogWithSmartTopMost raises both this dialog and
 * the main window above other windows and starts a timer that lowers them again. Both text boxes
 * feed one rule that enables the activate button. ActivateLicense asks License to check the pair
 * and, on success, switches the main window to the full version and closes with OK.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using ValsaTo.Core;
using ValsaTo.Core.Forms;
using ValsaTo.Core.Properties;

namespace VelroTro
{
    public class FormRegistration : FormDialogBase
    {
        /// <summary>
        /// Main window from the constructor; its TopMost flag is toggled together with this
        /// dialog's, and MakeProVersion is called on it after a successful activation.
        /// </summary>
        private readonly FrmFirst FormMain;

        private System.ComponentModel.IContainer components;
        private KryptonLabel lblUnlock;
        private KryptonLinkLabel lblUpgradingNow;
        private KryptonLabel lblEmail;
        private KryptonLabel lblLicenceKey;
        private KryptonTextBox tbEmail;
        private KryptonTextBox tbLicenseKey;
        private PictureBox pictureBox1;
        private KryptonLabel kryptonLabel1;
        private KryptonLinkLabel linkLabel1;
        private KryptonLinkLabel linkPrivacyPolicy;
        private KryptonLabel lblHaveLicense;
        private KryptonPalette kryptonPaletteLocal;
        private KryptonButton btnUpgradeNow;
        private KryptonButton btnActivate;
        private Timer topMostTimer;

        public FormRegistration(FrmFirst formMain)
        {
            InitializeComponent();
            this.FormMain = formMain;
        }

        public DialogResult ShowDialogWithSmartTopMost()
        {
            // The timer must start before ShowDialog, which blocks until the dialog closes; the
            // timer still ticks inside the modal message loop.
            FormMain.TopMost = this.TopMost = true;
            topMostTimer.Enabled = true; // Start Timer to set TopMost off after 3sec
            return ShowDialog();
        }


        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cParms = base.CreateParams;
                // A tool window is kept off the taskbar.
                cParms.ExStyle = cParms.ExStyle | 0x80; // Turn on WS_EX_TOOLWINDOW
                return cParms;
            }
        }

        private void pbClose_Click(object sender, EventArgs e)
        {
            // Setting DialogResult ends ShowDialog and hides the form without disposing it, so the
            // form is kept for reuse (hiding it alone left the main window disabled under Mono).
            DialogResult = DialogResult.Cancel;
        }

        private void btnUpgradeNow_Click(object sender, EventArgs e)
        {
            Helper.OpenUrl("http://vendor.example/upgrade.php");
        }
        private void tbLicense_TextChanged(object sender, EventArgs e)
        {
            // Activate is enabled only when both boxes are non-blank and the email passes
            // IsValidEmail, and the button image follows that state; tbEmail_TextChanged applies
            // the same rule.
            var canActivate =
                !String.IsNullOrWhiteSpace(this.tbLicenseKey.Text) &&
                !String.IsNullOrWhiteSpace(this.tbEmail.Text) &&
                License.IsValidEmail(tbEmail.Text)
                ;
            this.btnActivate.StateCommon.Back.Image =
                                             (canActivate
                                                 ? ValsaTo.Core.Properties.Resources.ActivateLicense2
                                                 : ValsaTo.Core.Properties.Resources.ActivateLicense);
            this.btnActivate.Enabled = canActivate;
        }
        private void btnActivate_Click(object sender, EventArgs e)
        {
            ActivateLicense();
        }

        private bool TryActivation(string licenseKey, string email)
        {
            // Only the success flag is returned, so any message in Item2 is dropped; blank input
            // returns false without calling License.
            if (String.IsNullOrWhiteSpace(licenseKey) || String.IsNullOrWhiteSpace(email))
            {
                return false;
            }
            var res = License.CheckLicenseKeyFromUsersInput(licenseKey, email);
            return res.Item1;
        }

        private void ActivateLicense()
        {
            // Both values are trimmed, so spaces around pasted text never reach the check.
            var licenseKey = this.tbLicenseKey.Text.Trim();
            var email = this.tbEmail.Text.Trim();

            if (!License.IsValidEmail(email))
            {
                FormMessage.Show("Please input valid email.", "Information", MessageBoxButtons.OK, "Cancel");
                return;
            }

            if (!String.IsNullOrEmpty(licenseKey))
            {
                // Item1 is the success flag and Item2 an optional message: on success a non-empty
                // message is shown as a warning, on failure it replaces the default error text, so
                // (false, "") shows the key-invalid error.
                var checkResult = License.CheckLicenseKeyFromUsersInput(licenseKey, email);
                if (checkResult.Item1)
                {
                    if (!String.IsNullOrEmpty(checkResult.Item2))
                    {
                        FormMessage.Show(checkResult.Item2, "Warning", MessageBoxButtons.OK, "Cancel");
                    }
                    // MakeProVersion runs only after a successful check; the dialog then ends
                    // through its DialogResult, not disposed, so the instance can be shown again.
                    FormMain.MakeProVersion();
                    this.DialogResult = DialogResult.OK;
                    return;
                }
                else
                {
                    var message = !String.IsNullOrEmpty(checkResult.Item2)
                                      ? checkResult.Item2 
                                      : "Product activation failed. Key is invalid";
                    FormMessage.Show(message, "Error", MessageBoxButtons.OK, "Cancel");
                    return;
                }

            }
            else
            {
                // A key that trims to empty, such as "   ", fails here without calling License.
                FormMessage.Show("Product activation failed. Key is invalid", "Error", MessageBoxButtons.OK, "Cancel");
                return;
            }
        }

        private void linkPrivacyPolicy_LinkClicked(object sender, EventArgs e)
        {
            Helper.OpenUrl("http://vendor.example/privacy");
        }

        private void lblUpgradingNow_LinkClicked(object sender, EventArgs e)
        {
            Helper.OpenUrl("http://vendor.example/upgrade.php");
        }

        private void FormRegistration_Shown(object sender, EventArgs e)
        {
            // Both boxes are cleared on every show, so a reused instance does not keep the
            // previous entry.
            tbEmail.Text = tbLicenseKey.Text = "";
        }

        private void tbEmail_TextChanged(object sender, EventArgs e)
        {
            var canActivate =
                !String.IsNullOrWhiteSpace(this.tbLicenseKey.Text) &&
                !String.IsNullOrWhiteSpace(this.tbEmail.Text) &&
                License.IsValidEmail(tbEmail.Text)
                ;
            this.btnActivate.StateCommon.Back.Image =
                                             (canActivate
                                                 ? ValsaTo.Core.Properties.Resources.ActivateLicense2
                                                 : ValsaTo.Core.Properties.Resources.ActivateLicense);
            this.btnActivate.Enabled = canActivate;
        }

        private void topMostTimer_Tick(object sender, EventArgs e)
        {
            // Disabling first makes the timer fire once per raise, so both windows drop TopMost
            // after the 3000 ms interval set in InitializeComponent.
            topMostTimer.Enabled = false; // No more tick
            FormMain.TopMost = this.TopMost = false; // Set TopMost off
        }

        protected override void Dispose(bool disposing)
        {
            // The palette and timer were created with components, so disposing it releases them.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and wires the controls. The Return link uses pbClose_Click, both upgrade controls
        /// use btnUpgradeNow_Click, and each text box feeds the activate-button rule.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblHaveLicense = new KryptonLabel();
            this.kryptonPaletteLocal = new KryptonPalette(this.components);
            this.linkPrivacyPolicy = new KryptonLinkLabel();
            this.linkLabel1 = new KryptonLinkLabel();
            this.kryptonLabel1 = new KryptonLabel();
            this.pictureBox1 = new PictureBox();
            this.btnActivate = new KryptonButton();
            this.tbLicenseKey = new KryptonTextBox();
            this.tbEmail = new KryptonTextBox();
            this.lblLicenceKey = new KryptonLabel();
            this.lblEmail = new KryptonLabel();
            this.lblUpgradingNow = new KryptonLinkLabel();
            this.btnUpgradeNow = new KryptonButton();
            this.lblUnlock = new KryptonLabel();
            this.topMostTimer = new Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPanelContent)).BeginInit();
            this.kryptonPanelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // kryptonPanelContent
            // 
            this.kryptonPanelContent.Controls.Add(this.lblHaveLicense);
            this.kryptonPanelContent.Controls.Add(this.linkPrivacyPolicy);
            this.kryptonPanelContent.Controls.Add(this.linkLabel1);
            this.kryptonPanelContent.Controls.Add(this.kryptonLabel1);
            this.kryptonPanelContent.Controls.Add(this.pictureBox1);
            this.kryptonPanelContent.Controls.Add(this.btnActivate);
            this.kryptonPanelContent.Controls.Add(this.tbLicenseKey);
            this.kryptonPanelContent.Controls.Add(this.tbEmail);
            this.kryptonPanelContent.Controls.Add(this.lblLicenceKey);
            this.kryptonPanelContent.Controls.Add(this.lblEmail);
            this.kryptonPanelContent.Controls.Add(this.lblUpgradingNow);
            this.kryptonPanelContent.Controls.Add(this.btnUpgradeNow);
            this.kryptonPanelContent.Controls.Add(this.lblUnlock);
            this.kryptonPanelContent.Size = new Size(638, 218);
            // 
            // kryptonLabelHeader
            // 
            this.kryptonLabelHeader.Location = new Point(393, 0);
            this.kryptonLabelHeader.StateCommon.ShortText.Color1 = Color.FromArgb(127, 127, 127);
            this.kryptonLabelHeader.StateCommon.ShortText.Font = new Font("Segoe UI", 12F, FontStyle.Italic, GraphicsUnit.Point, ((byte)(204)));
            this.kryptonLabelHeader.Values.Text = "PC Cleanup and Optimization";
            // 
            // lblHaveLicense
            // 
            this.lblHaveLicense.LabelStyle = LabelStyle.BoldPanel;
            this.lblHaveLicense.Location = new Point(40, 193);
            this.lblHaveLicense.Name = "lblHaveLicense";
            this.lblHaveLicense.Palette = this.kryptonPaletteLocal;
            this.lblHaveLicense.PaletteMode = PaletteMode.Custom;
            this.lblHaveLicense.Size = new Size(387, 19);
            this.lblHaveLicense.TabIndex = 27;
            this.lblHaveLicense.Values.Text = "Already have a license? Paste it into the box above and click \"Activate\"";
            // 
            // kryptonPaletteLocal
            // 
            this.kryptonPaletteLocal.BasePaletteMode = PaletteMode.Global;
            this.kryptonPaletteLocal.ButtonStyles.ButtonStandalone.StateCommon.Border.DrawBorders = ((PaletteDrawBorders)((((PaletteDrawBorders.Top | PaletteDrawBorders.Bottom) | PaletteDrawBorders.Left) | PaletteDrawBorders.Right)));
            this.kryptonPaletteLocal.ButtonStyles.ButtonStandalone.StateCommon.Border.Rounding = 0;
            this.kryptonPaletteLocal.InputControlStyles.InputControlStandalone.StateCommon.Back.Color1 = Color.FromArgb(3, 104, 182);
            this.kryptonPaletteLocal.InputControlStyles.InputControlStandalone.StateCommon.Border.DrawBorders = ((PaletteDrawBorders)((((PaletteDrawBorders.Top | PaletteDrawBorders.Bottom) | PaletteDrawBorders.Left) | PaletteDrawBorders.Right)));
            this.kryptonPaletteLocal.InputControlStyles.InputControlStandalone.StateCommon.Border.Width = 0;
            this.kryptonPaletteLocal.InputControlStyles.InputControlStandalone.StateCommon.Content.ShortText.Color1 = Color.White;
            // 
            // linkPrivacyPolicy
            // 
            this.linkPrivacyPolicy.LabelStyle = LabelStyle.BoldPanel;
            this.linkPrivacyPolicy.Location = new Point(509, 193);
            this.linkPrivacyPolicy.Name = "linkPrivacyPolicy";
            this.linkPrivacyPolicy.Palette = this.kryptonPaletteLocal;
            this.linkPrivacyPolicy.PaletteMode = PaletteMode.Custom;
            this.linkPrivacyPolicy.Size = new Size(77, 19);
            this.linkPrivacyPolicy.StateCommon.ShortText.Font = new Font("Segoe UI", 8.25F);
            this.linkPrivacyPolicy.TabIndex = 26;
            this.linkPrivacyPolicy.Values.Text = "Privacy Policy";
            this.linkPrivacyPolicy.Click += new EventHandler(this.linkPrivacyPolicy_LinkClicked);
            // 
            // linkLabel1
            // 
            this.linkLabel1.LabelStyle = LabelStyle.BoldPanel;
            this.linkLabel1.Location = new Point(459, 193);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Palette = this.kryptonPaletteLocal;
            this.linkLabel1.PaletteMode = PaletteMode.Custom;
            this.linkLabel1.Size = new Size(43, 19);
            this.linkLabel1.StateCommon.ShortText.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.linkLabel1.TabIndex = 25;
            this.linkLabel1.Values.Text = "Return";
            this.linkLabel1.Click += new EventHandler(this.pbClose_Click);
            // 
            // kryptonLabel1
            // 
            this.kryptonLabel1.Location = new Point(499, 193);
            this.kryptonLabel1.Name = "kryptonLabel1";
            this.kryptonLabel1.Size = new Size(14, 21);
            this.kryptonLabel1.TabIndex = 24;
            this.kryptonLabel1.Values.Text = "|";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ValsaTo.Core.Properties.Resources.quality;
            this.pictureBox1.Location = new Point(70, 118);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(283, 67);
            this.pictureBox1.TabIndex = 22;
            this.pictureBox1.TabStop = false;
            // 
            // btnActivate
            // 
            this.btnActivate.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnActivate.Cursor = Cursors.Hand;
            this.btnActivate.Location = new Point(433, 84);
            this.btnActivate.Name = "btnActivate";
            this.btnActivate.Palette = this.kryptonPaletteLocal;
            this.btnActivate.PaletteMode = PaletteMode.Custom;
            this.btnActivate.Size = new Size(178, 29);
            this.btnActivate.StateCommon.Back.Image = ValsaTo.Core.Properties.Resources.ActivateLicense;
            this.btnActivate.TabIndex = 21;
            this.btnActivate.Values.Text = "";
            this.btnActivate.Click += new EventHandler(this.btnActivate_Click);
            // 
            // tbLicenseKey
            // 
            this.tbLicenseKey.Location = new Point(176, 88);
            this.tbLicenseKey.Name = "tbLicenseKey";
            this.tbLicenseKey.Palette = this.kryptonPaletteLocal;
            this.tbLicenseKey.PaletteMode = PaletteMode.Custom;
            this.tbLicenseKey.Size = new Size(234, 20);
            this.tbLicenseKey.TabIndex = 20;
            this.tbLicenseKey.TextChanged += new EventHandler(this.tbLicense_TextChanged);
            // 
            // tbEmail
            // 
            this.tbEmail.Location = new Point(176, 58);
            this.tbEmail.Name = "tbEmail";
            this.tbEmail.Palette = this.kryptonPaletteLocal;
            this.tbEmail.PaletteMode = PaletteMode.Custom;
            this.tbEmail.Size = new Size(234, 20);
            this.tbEmail.TabIndex = 19;
            this.tbEmail.TextChanged += new EventHandler(this.tbEmail_TextChanged);
            // 
            // lblLicenceKey
            // 
            this.lblLicenceKey.LabelStyle = LabelStyle.NormalPanel;
            this.lblLicenceKey.Location = new Point(87, 88);
            this.lblLicenceKey.Name = "lblLicenceKey";
            this.lblLicenceKey.Palette = this.kryptonPaletteLocal;
            this.lblLicenceKey.PaletteMode = PaletteMode.Custom;
            this.lblLicenceKey.Size = new Size(82, 21);
            this.lblLicenceKey.TabIndex = 18;
            this.lblLicenceKey.Values.Text = "Licence Key:";
            // 
            // lblEmail
            // 
            this.lblEmail.LabelStyle = LabelStyle.NormalPanel;
            this.lblEmail.Location = new Point(75, 58);
            this.lblEmail.Name = "lblEmail";
            this.lblEmail.Palette = this.kryptonPaletteLocal;
            this.lblEmail.PaletteMode = PaletteMode.Custom;
            this.lblEmail.Size = new Size(96, 21);
            this.lblEmail.TabIndex = 17;
            this.lblEmail.Values.Text = "Email Address:";
            // 
            // lblUpgradingNow
            // 
            this.lblUpgradingNow.LabelStyle = LabelStyle.BoldPanel;
            this.lblUpgradingNow.Location = new Point(433, 15);
            this.lblUpgradingNow.Name = "lblUpgradingNow";
            this.lblUpgradingNow.Palette = this.kryptonPaletteLocal;
            this.lblUpgradingNow.PaletteMode = PaletteMode.Custom;
            this.lblUpgradingNow.Size = new Size(99, 20);
            this.lblUpgradingNow.StateCommon.ShortText.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            this.lblUpgradingNow.TabIndex = 16;
            this.lblUpgradingNow.Values.Text = "Updating Now.";
            this.lblUpgradingNow.Click += new EventHandler(this.btnUpgradeNow_Click);
            // 
            // btnUpgradeNow
            // 
            this.btnUpgradeNow.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnUpgradeNow.ButtonStyle = ButtonStyle.Alternate;
            this.btnUpgradeNow.Cursor = Cursors.Hand;
            this.btnUpgradeNow.Location = new Point(450, 139);
            this.btnUpgradeNow.Name = "btnUpgradeNow";
            this.btnUpgradeNow.Size = new Size(144, 39);
            this.btnUpgradeNow.TabIndex = 21;
            this.btnUpgradeNow.Values.Text = "Upgrade Now";
            this.btnUpgradeNow.Click += new EventHandler(this.btnUpgradeNow_Click);
            // 
            // lblUnlock
            // 
            this.lblUnlock.LabelStyle = LabelStyle.BoldPanel;
            this.lblUnlock.Location = new Point(40, 14);
            this.lblUnlock.Name = "lblUnlock";
            this.lblUnlock.Palette = this.kryptonPaletteLocal;
            this.lblUnlock.PaletteMode = PaletteMode.Custom;
            this.lblUnlock.Size = new Size(410, 20);
            this.lblUnlock.StateCommon.ShortText.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            this.lblUnlock.TabIndex = 3;
            this.lblUnlock.Values.Text = "Unlock the full potential of ValsaTo and get a faster computer by";
            // 
            // topMostTimer
            // 
            this.topMostTimer.Interval = 3000;
            this.topMostTimer.Tick += new EventHandler(this.topMostTimer_Tick);
            // 
            // FormRegistration
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(640, 290);
            this.DoubleBuffered = true;
            this.Name = "FormRegistration";
            this.Text = " ValsaTo Registration";
            this.Shown += new EventHandler(this.FormRegistration_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.kryptonPanelContent)).EndInit();
            this.kryptonPanelContent.ResumeLayout(false);
            this.kryptonPanelContent.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
