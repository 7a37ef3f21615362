/*
 * Shows thumbnails of a list of items in a scrolling flow panel. SetImages drops the current
 * thumbnails and adds one ThumbnailImage per item path, up to the same fifty-item page limit as
 * the header, each loaded into a 180 by 180 box. Focus events mark a thumbnail active so it paints
 * its highlighted shadow, and a double click opens its file through Process.Start.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using static ValsaTo.Core.Helper;
using static ValsaTo.Core.Stats;

namespace ValsaTo.Core.Forms.UserControls.DifferentView
{
    public partial class ViewImages : UserControl
    {
        public ViewImages()
        {
            InitializeComponent();
        }

        public bool ImagesExists
        {
            get
            {
                // True only when at least one thumbnail loaded; files that failed in AddImage add
                // nothing.
                return flowLayoutPanel1.Controls.Count > 0;
            }
        }

        public void SetImages(List<Item> images)
        {
            try
            {
                // Controls.Clear does not dispose the removed thumbnails, so each is disposed here
                // to free its window handle; their bitmaps stay alive until they are collected.
                for (int i = flowLayoutPanel1.Controls.Count - 1; i >= 0; i--)
                {
                    // Disposing a control removes it from its parent's collection, so the loop
                    // runs backwards to keep the indices valid.
                    flowLayoutPanel1.Controls[i].Dispose();
                }
                flowLayoutPanel1.Controls.Clear();
                GC.Collect();
                if (images == null)
                {
                    return;
                }

                // Takes the first fifty items, matching the page slice the header sends.
                var size = images.Count >= DifferentViewHeaderImages.MaxCountImagesOnPage ? DifferentViewHeaderImages.MaxCountImagesOnPage : images.Count;
                for (int i = 0; i < size; i++)
                {
                    AddImage(images[i].Path);
                }
                // Redraws at once after all thumbnails are added.
                Refresh();
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        private void AddImage(string imageFilename)
        {
            try
            {
                var view = new ThumbnailImage
                {
                    Dock = DockStyle.Bottom,
                    BorderStyle = BorderStyle.None
                };
                // A load that throws skips the Add below, so an unreadable file leaves no empty
                // thumbnail; the error is logged.
                view.LoadImage(imageFilename, 180, 180);
                view.DoubleClick += imageViewer_DoubleClick;
                view.LostFocus += imageViewer_LostFocus;
                view.GotFocus += imageViewer_GotFocus;
                flowLayoutPanel1.Controls.Add(view);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        private void imageViewer_GotFocus(object sender, EventArgs e)
        {
            var control = (sender) as ThumbnailImage;
            if (control != null)
            {
                control.IsActive = true;
            }
        }

        private void imageViewer_LostFocus(object sender, EventArgs e)
        {
            var control = (sender) as ThumbnailImage;
            if (control != null)
            {
                control.IsActive = false;
            }
        }

        private void imageViewer_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                var control = (sender as ThumbnailImage);
                if (control != null)
                {
                    // Errors from opening the file are logged and not shown.
                    Process.Start(control.ImageLocation);
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }
    }
}
