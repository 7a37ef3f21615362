/*
 * Pages through a list of items fifty at a time, keeping the shown page as a 1-based inclusive
 * range from _minCurrentNum to _maxCurrentNum. SetImages resets to the first page, and the arrow
 * clicks step the range through SetNext and SetPrev. Each path ends in SetText, which rewrites the
 * label, enables or greys the arrows, and raises ViewImagesChanged with the page's slice of the
 * list so a listener can show those items.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using static ValsaTo.Core.Helper;
using ValsaTo.Core.Properties;
using static ValsaTo.Core.Stats;

namespace ValsaTo.Core.Forms.UserControls.DifferentView
{
    public partial class DifferentViewHeaderImages : UserControl
    {
        private List<Item> _images;
        private int _minCurrentNum;
        private int _maxCurrentNum;
        /// <summary>
        /// The most images on one page; ViewImages.SetImages shows no more than this either.
        /// </summary>
        public const int MaxCountImagesOnPage = 50;
        private const string CountText = "Showing {0}-{1} of {2} images";

        public DifferentViewHeaderImages()
        {
            InitializeComponent();
        }


        public void SetImages(List<Item> images)
        {
            _images = images;

            _minCurrentNum = 1;



            // First page end: 30 images give 30 and 120 give 50; a null list gives 1, and SetText
            // then hides the control.
            _maxCurrentNum = _images != null
                ? (_images.Count < MaxCountImagesOnPage
                    ? _images.Count
                    : MaxCountImagesOnPage)
                : 1;

            SetText();
        }

        private void SetNext()
        {
            _minCurrentNum = _maxCurrentNum + 1;

            // With 120 images, the page 1-50 becomes 51-100, and 51-100 becomes 101-120 because
            // 150 is capped at the count.
            _maxCurrentNum = _maxCurrentNum + MaxCountImagesOnPage < _images.Count ? _maxCurrentNum + MaxCountImagesOnPage : _images.Count;

            SetText();
        }

        private void SetPrev()
        {
            _maxCurrentNum = _minCurrentNum - 1;
            // From 101-120 this gives 51-100; it holds because every page starts at 1 plus a
            // multiple of fifty.
            _minCurrentNum = _maxCurrentNum - MaxCountImagesOnPage + 1;

            SetText();
        }



        private bool IsNextEnable
        {
            get
            {
                return _maxCurrentNum < _images.Count;
            }

        }

        private bool IsPrevEnable
        {
            get
            {
                return _minCurrentNum > 1;
            }

        }

        private void SetText()
        {
            try
            {
                // An empty or null list hides the header and still raises the event with an empty
                // list, so the listener clears what it shows.
                if (_images == null || _images.Count == 0)
                {
                    Visible = false;
                    ViewImagesChanged(this, new ViewImagesEventArgs(new List<Item>()));
                    return;
                }

                lCount.Text = string.Format(CountText, _minCurrentNum, _maxCurrentNum, _images.Count);

                if (IsPrevEnable)
                {
                    pictureBoxPrev.Enabled = true;
                    pictureBoxPrev.Cursor = Cursors.Hand;
                    pictureBoxPrev.Image = Resources.dv_images_prev_active;
                }
                else
                {
                    pictureBoxPrev.Enabled = false;
                    pictureBoxPrev.Cursor = Cursors.Default;
                    pictureBoxPrev.Image = Resources.dv_images_prev_unactive;
                }
                if (IsNextEnable)
                {
                    pictureBoxNext.Enabled = true;
                    pictureBoxNext.Cursor = Cursors.Hand;
                    pictureBoxNext.Image = Resources.dv_images_next_active;
                }
                else
                {
                    pictureBoxNext.Enabled = false;
                    pictureBoxNext.Cursor = Cursors.Default;
                    pictureBoxNext.Image = Resources.dv_images_next_unactive;
                }

                // Converts the 1-based range to a start index and a count: 51-100 becomes
                // GetRange(50, 50). Any exception here is only logged.
                ViewImagesChanged(this, new ViewImagesEventArgs(_images.GetRange(_minCurrentNum - 1, _maxCurrentNum - _minCurrentNum + 1)));
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        private void pbNext_Click(object sender, EventArgs e)
        {
            // The check is repeated here so SetNext never moves past the last item.
            if (IsNextEnable)
            {
                SetNext();
            }
        }

        private void pbPrev_Click(object sender, EventArgs e)
        {
            if (IsPrevEnable)
            {
                SetPrev();
            }
        }

        public delegate void ViewImagesEventHandler(object sender, ViewImagesEventArgs e);

        public event ViewImagesEventHandler ViewImagesChanged;

        public class ViewImagesEventArgs : EventArgs
        {
            private readonly List<Item> _images;

            public List<Item> Images
            {
                get { return _images; }
            }

            public ViewImagesEventArgs(List<Item> images)
            {
                _images = images;
            }
        }
    }
}
