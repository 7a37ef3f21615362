namespace ValsaTo.Core.Forms.UserControls.DifferentView
{
    partial class DifferentViewHeaderImages
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lCount = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.pictureBoxPrev = new System.Windows.Forms.PictureBox();
            this.pictureBoxNext = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPrev)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNext)).BeginInit();
            this.SuspendLayout();
            // 
            // lCount
            // 
            this.lCount.AutoSize = false;
            this.lCount.Cursor = System.Windows.Forms.Cursors.Default;
            this.lCount.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lCount.LabelStyle = ComponentFactory.Krypton.Toolkit.LabelStyle.TitleControl;
            this.lCount.Location = new System.Drawing.Point(0, 0);
            this.lCount.Name = "lCount";
            this.lCount.Size = new System.Drawing.Size(273, 25);
            this.lCount.StateCommon.ShortText.Color1 = System.Drawing.Color.White;
            this.lCount.StateCommon.ShortText.Font = new System.Drawing.Font("Calibri", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lCount.StateCommon.ShortText.Hint = ComponentFactory.Krypton.Toolkit.PaletteTextHint.Inherit;
            this.lCount.StateCommon.ShortText.TextH = ComponentFactory.Krypton.Toolkit.PaletteRelativeAlign.Center;
            this.lCount.StateCommon.ShortText.TextV = ComponentFactory.Krypton.Toolkit.PaletteRelativeAlign.Center;
            this.lCount.TabIndex = 50;
            this.lCount.Values.Text = "Showing {0} of {1} images";
            // 
            // pictureBoxPrev
            // 
            this.pictureBoxPrev.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxPrev.Dock = System.Windows.Forms.DockStyle.Left;
            this.pictureBoxPrev.Image = ValsaTo.Core.Properties.Resources.dv_images_prev_active;
            this.pictureBoxPrev.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxPrev.Name = "pictureBoxPrev";
            this.pictureBoxPrev.Size = new System.Drawing.Size(16, 25);
            this.pictureBoxPrev.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxPrev.TabIndex = 54;
            this.pictureBoxPrev.TabStop = false;
            this.pictureBoxPrev.Click += new System.EventHandler(this.pbPrev_Click);
            // 
            // pictureBoxNext
            // 
            this.pictureBoxNext.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxNext.Dock = System.Windows.Forms.DockStyle.Right;
            this.pictureBoxNext.Image = ValsaTo.Core.Properties.Resources.dv_images_next_active;
            this.pictureBoxNext.Location = new System.Drawing.Point(257, 0);
            this.pictureBoxNext.Name = "pictureBoxNext";
            this.pictureBoxNext.Size = new System.Drawing.Size(16, 25);
            this.pictureBoxNext.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxNext.TabIndex = 55;
            this.pictureBoxNext.TabStop = false;
            this.pictureBoxNext.Click += new System.EventHandler(this.pbNext_Click);
            // 
            // DifferentViewHeaderImages
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.pictureBoxNext);
            this.Controls.Add(this.pictureBoxPrev);
            this.Controls.Add(this.lCount);
            this.Name = "DifferentViewHeaderImages";
            this.Size = new System.Drawing.Size(273, 25);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPrev)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNext)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private ComponentFactory.Krypton.Toolkit.KryptonLabel lCount;
        private System.Windows.Forms.PictureBox pictureBoxPrev;
        private System.Windows.Forms.PictureBox pictureBoxNext;
    }
}
