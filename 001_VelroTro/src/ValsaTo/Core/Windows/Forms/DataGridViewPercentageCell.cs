using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ValsaTo.Core.Windows.Forms
{
    /// <summary>
    /// Paints a double value as a bar filled to that percentage, with the number centred over it.
    /// Any other value type is painted as ordinary text.
    /// </summary>
    public class DataGridViewPercentageCell : DataGridViewTextBoxCell
    {
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue,
            string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            if (!(value is double))
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue,
                       errorText, cellStyle, advancedBorderStyle, paintParts);
                return;
            }

            var percentage = (double)value;
            // Removes the border widths and a further 2-pixel margin so the frame sits inside the
            // grid lines.
            var borders = BorderWidths(advancedBorderStyle);
            cellBounds.Offset(borders.X, borders.Y);
            cellBounds.Width -= borders.Right;
            cellBounds.Height -= borders.Bottom;
            cellBounds.Inflate(-2, -2);

            graphics.DrawRectangle(_borderPen, cellBounds);

            var barBounds = cellBounds;
            using (var rectangleBrush = new LinearGradientBrush(barBounds, Color.FromArgb(16, 244, 150), Color.FromArgb(4, 196, 44),
                LinearGradientMode.Vertical))
            {
                // Insets the fill by one pixel so it starts inside the frame. The width is then
                // scaled: an inner width of 101 becomes 100, and at 37.5 that gives (int)37.5 = 37
                // pixels.
                barBounds.Offset(1, 1);
                barBounds.Width -= 1;
                barBounds.Height -= 1;
                barBounds.Width = (int)(barBounds.Width / 100.0 * percentage);

                string text = percentage + "%";

                // The text is drawn twice. First it goes in the fore colour across the whole cell,
                // then the fill covers it inside the bar. It is then redrawn in white, clipped to
                // the fill, so digits read white over the bar and normal elsewhere.
                TextRenderer.DrawText(graphics, text, cellStyle.Font, cellBounds, cellStyle.ForeColor,
                  TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix |
                  TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping);

                graphics.FillRectangle(rectangleBrush, barBounds);
                graphics.SetClip(barBounds);

                TextRenderer.DrawText(graphics, text, cellStyle.Font, cellBounds, Color.White, TextFormatFlags.EndEllipsis |
                                                                                    TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix |
                                                                                    TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping);
                // Clears the clip so it does not affect later painting with this Graphics.
                graphics.ResetClip();
            }
        }

        private static readonly Pen _borderPen = new Pen(Color.FromArgb(210, 211, 213));
    }
}
