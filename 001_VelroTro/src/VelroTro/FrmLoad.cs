/*
 * Splash form that shows a stretched background image in a fixed 200x200 window without control
 * box, centered on screen and kept out of the taskbar.
 */
using System.Windows.Forms;
using ValsaTo.Core.Properties;

namespace VelroTro
{
	public class FrmLoad : Form
	{
		private System.ComponentModel.IContainer components;

		public FrmLoad()
		{
			InitializeComponent();
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams myCp = base.CreateParams;
				myCp.ExStyle |= 0x80;

				return myCp;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof (FrmLoad));
			SuspendLayout();
			AutoScaleMode = AutoScaleMode.None;
			// set background image 
			BackgroundImage = Resources.ValsaTo_256x256;
			BackgroundImageLayout = ImageLayout.Stretch;
			ClientSize = new System.Drawing.Size(200, 200);
			ControlBox = false;
			DoubleBuffered = true;
			FormBorderStyle = FormBorderStyle.Fixed3D;
			Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "FrmLoad";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			ResumeLayout(false);
		}
	}
}
