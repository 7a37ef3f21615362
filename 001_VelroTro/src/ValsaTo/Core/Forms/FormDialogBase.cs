using System;
using System.Drawing;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using ValsaTo.Core.Properties;

namespace ValsaTo.Core.Forms
{
    /// <summary>
    /// The program's dialog frame: a white header with the logo, a header label and a close
    /// button, above the content panel that each dialog fills in its own InitializeComponent.
    /// </summary>
    public class FormDialogBase : KryptonForm
    {
        protected KryptonPanel kryptonPanelHeader;
        protected KryptonPanel kryptonPanelContent;
        protected KryptonLabel kryptonLabelHeader;
        protected PictureBox pbLogo;
        protected KryptonButton btnCloseDialog;

        public FormDialogBase()
        {
            InitializeComponent();
        }

        private void btnCloseDialog_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void InitializeComponent()
        {
            kryptonPanelHeader = new KryptonPanel();
            kryptonPanelContent = new KryptonPanel();
            kryptonLabelHeader = new KryptonLabel();
            pbLogo = new PictureBox();
            btnCloseDialog = new KryptonButton();
            ((System.ComponentModel.ISupportInitialize)(kryptonPanelHeader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(kryptonPanelContent)).BeginInit();
            kryptonPanelHeader.SuspendLayout();
            SuspendLayout();
            // 
            // kryptonPanelHeader
            // 
            kryptonPanelHeader.Controls.Add(btnCloseDialog);
            kryptonPanelHeader.Controls.Add(kryptonLabelHeader);
            kryptonPanelHeader.Controls.Add(pbLogo);
            kryptonPanelHeader.Dock = DockStyle.Top;
            kryptonPanelHeader.Name = "kryptonPanelHeader";
            kryptonPanelHeader.Size = new Size(640, 70);
            kryptonPanelHeader.BackColor = Color.White;
            // 
            // pbLogo
            // 
            pbLogo.Image = Resources.Pop_logo;
            pbLogo.Location = new Point(10, 10);
            pbLogo.Name = "pbLogo";
            pbLogo.Size = new Size(200, 50);
            pbLogo.SizeMode = PictureBoxSizeMode.Zoom;
            // 
            // kryptonLabelHeader
            // 
            kryptonLabelHeader.AutoSize = true;
            kryptonLabelHeader.Location = new Point(220, 0);
            kryptonLabelHeader.Name = "kryptonLabelHeader";
            // 
            // btnCloseDialog
            // 
            btnCloseDialog.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnCloseDialog.Location = new Point(610, 5);
            btnCloseDialog.Name = "btnCloseDialog";
            btnCloseDialog.Size = new Size(25, 25);
            btnCloseDialog.Values.Text = "X";
            btnCloseDialog.Click += btnCloseDialog_Click;
            // 
            // kryptonPanelContent
            // 
            kryptonPanelContent.Dock = DockStyle.Fill;
            kryptonPanelContent.Name = "kryptonPanelContent";
            // 
            // FormDialogBase
            // 
            ClientSize = new Size(640, 290);
            Controls.Add(kryptonPanelContent);
            Controls.Add(kryptonPanelHeader);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormDialogBase";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)(kryptonPanelHeader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(kryptonPanelContent)).EndInit();
            kryptonPanelHeader.ResumeLayout(false);
            kryptonPanelHeader.PerformLayout();
            ResumeLayout(false);
        }
    }
}
