/*
 * Draws a one-pixel border in the fore color around a scrollable container of controls. When Text
 * is set, the caption sits on the top edge like a frame title. The border is lowered by half the
 * text height, and a back-color patch behind the caption hides the line beneath it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SuperLanledex.hmi {
    /// <summary>
    ///     Into this container you can place a bunch of controls
    /// </summary>
    public class GroupBox :
        ScrollableControl {
        /// <summary>
        ///     Paint method
        /// </summary>
        /// <param name="pe">PaintEventArguments</param>
        protected override void OnPaint(PaintEventArgs pe) {
            using (var pen = new Pen(ForeColor)) {
                if (!string.IsNullOrEmpty(Text)) {
                    using (Brush brush = new SolidBrush(ForeColor)) {
                        using (Brush fill = new SolidBrush(BackColor)) {
                            var sz = pe.Graphics.MeasureString(Text, Font);
                            // For text measured 16 pixels high the offset is 8, so the rectangle
                            // starts at y=8 with height Height-9 and its bottom edge still lands
                            // on Height-1.
                            var offset = (int) sz.Height/2;

                            pe.Graphics.DrawRectangle(pen, 0, offset, Width - 1, Height - 1 - offset);
                            // Filled after the border so it covers the stretch of top line under
                            // the caption, and before the text so the text stays visible.
                            pe.Graphics.FillRectangle(fill, offset, 0, (int) sz.Width, (int) sz.Height);
                            pe.Graphics.DrawString(Text, Font, brush, offset, 0);
                        }
                    }
                }
                else {
                    // With null or empty Text the border uses the full control; the minus one
                    // keeps the right and bottom edges inside the client area.
                    pe.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
                }
            }
            // Called last so Paint handlers draw on top of the border.
            base.OnPaint(pe);
        }
    }
}
