using System;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using ValsaTo.Core.ProblemsMessaging;
using ValsaTo.Core.Properties;
using VelroTro;

namespace ValsaTo.Core.Forms.UserControls
{
    /// <summary>
    /// The tray popup that tells of the problems found: it stands above the tray, and its fix
    /// button opens the view that fixes them (ProblemFixManager).
    /// </summary>
    public class UcProblemTrayMessage : KryptonForm
    {
        private readonly FrmFirst _formMain;
        private readonly TrayMessageTypeEnum _type;
        private PictureBox pbIcon;
        private KryptonLabel lblMessage;
        private KryptonButton btnFixProblemsNow;
        private KryptonButton btnClose;

        public UcProblemTrayMessage(FrmFirst formMain, string message, TrayMessageTypeEnum type)
        {
            _formMain = formMain;
            _type = type;
            InitializeComponent();
            lblMessage.Values.Text = message;
            var area = Screen.PrimaryScreen.WorkingArea;
            Location = new Point(area.Right - Width - 10, area.Bottom - Height - 10);
        }

        private void btnFixProblemsNow_Click(object sender, EventArgs e)
        {
            Close();
            GlobalFormController.CanShowMainForm = true;
            new ProblemFixManager(_formMain).PrepareStatisticsDelegate(_type);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            pbIcon = new PictureBox();
            lblMessage = new KryptonLabel();
            btnFixProblemsNow = new KryptonButton();
            btnClose = new KryptonButton();
            SuspendLayout();
            // 
            // pbIcon
            // 
            pbIcon.Image = Resources.problemTrayMessage_red;
            pbIcon.Location = new Point(10, 30);
            pbIcon.Size = new Size(48, 48);
            pbIcon.SizeMode = PictureBoxSizeMode.Zoom;
            // 
            // lblMessage
            // 
            lblMessage.AutoSize = false;
            lblMessage.Location = new Point(70, 30);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new Size(230, 50);
            // 
            // btnFixProblemsNow
            // 
            btnFixProblemsNow.Location = new Point(150, 95);
            btnFixProblemsNow.Name = "btnFixProblemsNow";
            btnFixProblemsNow.Size = new Size(150, 28);
            btnFixProblemsNow.Values.Text = "Fix problems now";
            btnFixProblemsNow.Click += btnFixProblemsNow_Click;
            // 
            // btnClose
            // 
            btnClose.Location = new Point(285, 5);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(25, 22);
            btnClose.Values.Text = "X";
            btnClose.Click += btnClose_Click;
            // 
            // UcProblemTrayMessage
            // 
            BackColor = Color.White;
            ClientSize = new Size(315, 135);
            Controls.Add(pbIcon);
            Controls.Add(lblMessage);
            Controls.Add(btnFixProblemsNow);
            Controls.Add(btnClose);
            FormBorderStyle = FormBorderStyle.None;
            Name = "UcProblemTrayMessage";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            ResumeLayout(false);
        }
    }
}
