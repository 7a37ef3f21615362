using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using ValsaTo.Core.Forms;

namespace VelroTro
{
    /// <summary>
    /// The About box: product name (lblMessage, set by the main window), version and company.
    /// </summary>
    public class FrmAboutBox : FormDialogBase
    {
        public KryptonLabel lblMessage;
        private KryptonLabel lblVersion;
        private KryptonLabel lblCompany;

        public FrmAboutBox(Form formMain)
        {
            InitializeComponent();
            Owner = formMain;
            lblMessage.Values.Text = Application.ProductName;
            lblVersion.Values.Text = "Version " + Application.ProductVersion;
            lblCompany.Values.Text = Application.CompanyName;
        }

        private void InitializeComponent()
        {
            lblMessage = new KryptonLabel();
            lblVersion = new KryptonLabel();
            lblCompany = new KryptonLabel();
            kryptonPanelContent.SuspendLayout();
            SuspendLayout();
            // 
            // lblMessage
            // 
            lblMessage.AutoSize = true;
            lblMessage.LabelStyle = LabelStyle.TitlePanel;
            lblMessage.Location = new Point(20, 20);
            lblMessage.Name = "lblMessage";
            // 
            // lblVersion
            // 
            lblVersion.AutoSize = true;
            lblVersion.Location = new Point(20, 60);
            lblVersion.Name = "lblVersion";
            // 
            // lblCompany
            // 
            lblCompany.AutoSize = true;
            lblCompany.Location = new Point(20, 85);
            lblCompany.Name = "lblCompany";
            // 
            // kryptonPanelContent
            // 
            kryptonPanelContent.Controls.Add(lblMessage);
            kryptonPanelContent.Controls.Add(lblVersion);
            kryptonPanelContent.Controls.Add(lblCompany);
            // 
            // FrmAboutBox
            // 
            ClientSize = new Size(400, 200);
            Name = "FrmAboutBox";
            kryptonPanelContent.ResumeLayout(false);
            kryptonPanelContent.PerformLayout();
            ResumeLayout(false);
        }
    }
}
