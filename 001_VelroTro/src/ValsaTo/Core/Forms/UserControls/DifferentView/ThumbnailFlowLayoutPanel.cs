using System.Drawing;
using System.Windows.Forms;

namespace ValsaTo.Core.Forms.UserControls.DifferentView
{
    /// <summary>
    /// The thumbnails' panel: focusing a thumbnail keeps the scroll position instead of scrolling
    /// it into view.
    /// </summary>
    public class ThumbnailFlowLayoutPanel : FlowLayoutPanel
    {
        protected override Point ScrollToControl(Control activeControl)
        {
            return DisplayRectangle.Location;
        }
    }
}
