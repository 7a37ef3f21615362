/*
 * Holds one picture as a pre-scaled bitmap and paints it as a thumbnail. LoadImage reads the file
 * and shrinks it to fit the requested box, keeping its aspect ratio and never enlarging it. It
 * then sizes the control to the bitmap plus a ten-pixel margin, capped at 180 on each side.
 * OnPaint fits that bitmap again inside the control less a four-pixel inset, centres it, and draws
 * a gray border and a three-pixel shadow whose colour follows IsActive.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ValsaTo.Core.Forms.UserControls.DifferentView
{
    public partial class ThumbnailImage : UserControl
    {
        private Image _image;
        private string _imageLocation;
        private bool _isActive;
        public string ImageLocation { get { return _imageLocation; } }
        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                _isActive = value;
                // Repaints so the shadow colour changes at once.
                Invalidate();
            }
        }
        public ThumbnailImage()
        {
            BorderStyle = BorderStyle.FixedSingle;
            InitializeComponent();
        }

        public void LoadImage(string imageFilename, int width, int height)
        {
            using (var originalImage = Image.FromFile(imageFilename))
            {
                // Set only once the file has opened, so a failed load leaves the previous location
                // and bitmap in place.
                _imageLocation = imageFilename;
                int originalWidth = originalImage.Width;
                int originalHeight = originalImage.Height;
                int newWidth = width;
                int newHeight = height;
                double widthRatio = (double)newWidth / (double)originalWidth;
                double heightRatio = (double)newHeight / (double)originalHeight;
                // The smaller ratio makes the whole image fit: 800x600 into 180x180 gives ratios
                // 0.225 and 0.3, so the scale is 0.225 and the result is 180x135.
                double scale = widthRatio <= heightRatio
                               ? widthRatio
                               : heightRatio;
                originalWidth = (int)(originalWidth * scale);
                originalHeight = (int)(originalHeight * scale);
                // Truncation can reach zero for a very thin image, and a Bitmap needs positive
                // sizes.
                originalWidth = originalWidth == 0 ? 1 : originalWidth;
                originalHeight = originalHeight == 0 ? 1 : originalHeight;
                // A small image would be scaled up; 100x50 in 180x180 scales to 180x90, so the
                // original size is kept.
                if (originalWidth > originalImage.Width && originalHeight > originalImage.Height)
                {
                    originalWidth = originalImage.Width;
                    originalHeight = originalImage.Height;
                }
                _image = new Bitmap(originalWidth, originalHeight);

                using (Graphics gr = Graphics.FromImage(_image))
                {
                    gr.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    gr.DrawImage(originalImage, 0, 0, originalWidth, originalHeight);
                }

                // The 180x135 bitmap gives a control of 180 by 145.
                Width = (originalWidth + 10) < 180 ? (originalWidth + 10) : 180;
                Height = (originalHeight + 10) < 180 ? (originalHeight + 10) : 180;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The Graphics belongs to the paint event, so it is not disposed here.
            Graphics g = e.Graphics;
            {
                if (g == null)
                    return;

                if (_image == null)
                {
                    return;
                }

                int originalWidth = _image.Width;
                int originalHeight = _image.Height;
                // Four pixels are kept on each side for the border and the shadow.
                int newWidth = Width - 8;
                int newHeight = Height - 8;
                double widthRatio = (double)newWidth / (double)originalWidth;
                double heightRatio = (double)newHeight / (double)originalHeight;
                double scale = widthRatio <= heightRatio
                               ? widthRatio
                               : heightRatio;
                originalWidth = (int)(originalWidth * scale);
                originalHeight = (int)(originalHeight * scale);
                originalWidth = originalWidth == 0 ? 1 : originalWidth;
                originalHeight = originalHeight == 0 ? 1 : originalHeight;




                // The offsets centre the scaled size within the inset, and use it before the clamp
                // below resets the size.
                int x = 4 + (newWidth - originalWidth) / 2;
                int y = 4 + (newHeight - originalHeight) / 2;

                if (originalWidth > _image.Width && originalHeight > _image.Height)
                {
                    originalWidth = _image.Width;
                    originalHeight = _image.Height;
                }

                using (var border = new Pen(Color.Gray))
                {
                    g.DrawRectangle(border, x, y, originalWidth, originalHeight);
                }

                // Three one-pixel lines, shifted three pixels right and down, form the shadow
                // along the bottom and right edges.
                using (var shadow = new Pen(_isActive ? Color.FromArgb(5, 128, 189) : Color.DarkGray))
                {
                    for (int i = 0; i < 3; i++)
                    {
                        g.DrawLine(shadow,
                            new Point(x + 3, y + originalHeight + 1 + i),
                            new Point(x + originalWidth + 3, y + originalHeight + 1 + i));
                        g.DrawLine(shadow,
                            new Point(x + originalWidth + 1 + i, y + 3),
                            new Point(x + originalWidth + 1 + i, y + originalHeight + 3));
                    }
                }

                // The image is drawn last, over the border.
                g.DrawImage(_image, x, y, originalWidth, originalHeight);


            }
        }
    }
}
