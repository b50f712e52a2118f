/*
 * Draws a diagram of measured time against an X value into an off-screen bitmap and copies that
 * bitmap onto the control on every paint. The constructor fixes the pixel geometry from the given
 * size and calls UpdateScale, which turns the measurement minima and maxima into the axis ranges
 * minX, xMax and yMax. scaleX and scaleY map data values to pixels, and LimitXY clamps the results
 * into the plot area. onPaint draws the grid, the axes, an optional reference curve with dashed
 * search lines, the four marker sets, the axis titles and a legend, in that order, so later items
 * cover earlier ones. Init attaches the key handler that rescales the time axis, and Exit undoes
 * it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Windows.Forms;
using GraphicsExtensions;

namespace SuperSverker.hmi.tools.Diagram
{
    public class IDMTDiagram : UserControl
    {
        /// <summary>
        /// The order of steps matters. The measurements are stored before UpdateScale reads them,
        /// and the margins are set before the arrows, axis lines and plot spans are derived from
        /// them. All geometry, including the bitmap, comes from parentSize, not from the Size that
        /// InitializeComponent assigns afterwards.
        /// </summary>
        public IDMTDiagram(Size parentSize, IDMTMeasurements measureMents, ReferenceGraphData rData)
        {
            referenceGraphData = rData;
            SverkerDLL.SYSTEM_SETTINGS sys = new SverkerDLL.SYSTEM_SETTINGS();
            sys.Reg2val("SOFTWARE\\Sverker900");

            // Cycle mode is on only when the stored TimeInCycles value is exactly 1. In that mode
            // the time title reads cycles, and the Y labels are never divided into seconds.
            m_timeInCycles = sys.TimeInCycles == 1 ? true : false;

            IDMT_Measurements = measureMents;
            this.width = parentSize.Width;
            this.height = parentSize.Height;
            this.size = parentSize;

            xMargin = 45;
            yMargin = 24;
            // The top of the vertical axis and of the grid lies 10 px below the margin, which
            // leaves room above it for the arrow and the time title.
            yMarginTop = yMargin + 10;

            // With 1.2, yMax is 20% above the longest measured time, so the slowest point lands
            // about 83% of the way up the time axis.
            scaleFactor = 1.2;
            UpdateScale();

            // These are the plot spans in pixels. For a 280 x 228 size, dmx = 280 - 90 = 190 and
            // dmy = 228 - 48 = 180.
            dmx = size.Width - 2 * xMargin;
            dmy = size.Height - 2 * yMargin;

            // This is the vertical arrow triangle. Its tip is at (45, 17), 17 px above the axis
            // top at y 34, and its base corners sit 8 px to either side at y 34.
            vArrow = new Point[3] {
                new Point(xMargin, yMarginTop - ArrowLength), 
                new Point(xMargin + ArrowWidth, yMarginTop),
                new Point(xMargin - ArrowWidth, yMarginTop) };

            // The horizontal arrow's tip is 17 px right of where the horizontal axis ends, and its
            // base corners are 8 px above and below that end.
            hArrow = new Point[3] {
                new Point(size.Width - xMargin + ArrowLength, size.Height - yMargin),
                new Point(size.Width - xMargin, size.Height - yMargin + ArrowWidth),
                new Point(size.Width - xMargin, size.Height - yMargin - ArrowWidth) };
            
            // The time title is anchored at the vertical arrow tip. The X title uses the
            // horizontal tip's x together with a y 8 px above the horizontal axis.
            this.UTextPos = new Point(vArrow[0].X, vArrow[0].Y);
            this.ITextPos = new Point(hArrow[0].X, hArrow[2].Y);

            stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Center;

            // The axes are kept as Line entries and redrawn from lines on every paint. The
            // vertical axis starts at yMarginTop, and the horizontal axis stops xMargin short of
            // the right edge.
            lines.Add(new Line(penDelimiterWide, (xMargin), yMarginTop, (xMargin), size.Height - yMargin));
            lines.Add(new Line(penDelimiterWide, (xMargin), height - yMargin, size.Width - xMargin, height - yMargin));            
            
            // The bitmap is cleared to white at the start of every paint, so nothing carries over
            // from one paint to the next.
            bmp = new Bitmap(width, height, PixelFormat.Format32bppRgb);
            
            // This hooks the Paint event to onPaint, which is the only route by which the bitmap
            // is drawn.
            InitializeComponent();
        }

        /// <summary>
        /// Recomputes the axis ranges from the current measurement values and repaints, so changed
        /// measurements are reflected.
        /// </summary>
        public void Clear()
        {
            UpdateScale();
            customRefresh();
        }

        /// <summary>
        /// Removes the key handler added by Init and passes the handle that Init saved back to
        /// CaptureKnob.
        /// </summary>
        public void Exit()
        {
            this.KeyDown -= new KeyEventHandler(KeyDown_Handle);
            Halloween.SShw.CaptureKnob(old_knob_hwnd);              
        }

        
        const int ArrowWidth = 8;  // Orig 20.   8 Is correct size relative arrow length.
        const int ArrowLength = 17;  // Orig 50.  17 Is correct size.
        /// <summary>
        /// Holds the value returned by CaptureKnob in Init, kept only so that Exit can hand it
        /// back.
        /// </summary>
        private IntPtr old_knob_hwnd;

        Graphics graphicObj;
        Bitmap bmp;
        int width;
        int height;
        Size size;

        /// <summary>
        /// Axis ranges in data units, written only by UpdateScale. yMax is the time at the top of
        /// the plot, and xMax is the X value at its right end.
        /// </summary>
        double xMax;
        double yMax;

        /// <summary>
        /// Pixel margins between the bitmap edges and the plot area. LimitX and LimitY clamp to
        /// these margins.
        /// </summary>
        int xMargin;
        int yMargin;
        int yMarginTop;

        // Delta range values.
        int dmx;
        int dmy;

        Point[] hArrow;
        Point[] vArrow;
        Point UTextPos;
        Point ITextPos;

        private StringFormat stringFormat;
        private IDMTMeasurements IDMT_Measurements;

        private IContainer components = null;
        
        
        /// <summary>
        /// Describes a pen by colour, dash style and width. Real Pen objects are built from it at
        /// paint time and disposed straight away, so an instance holds no drawing resources.
        /// </summary>
        public class PenStyle
        {
            public PenStyle(Color Col, DashStyle Style, int Width)
            {
                this.PenColor = Col;
                this.Style = Style;
                this.Width = Width;
            }

            public Color PenColor { get; set; }
            public DashStyle Style { get; set; }
            public int Width { get; set; }
        }

        /// <summary>
        /// A segment from (sx, sy) to (dx, dy) in bitmap pixels. onPaint draws every entry of lines
        /// with a pen built from its PenStyle.
        /// </summary>
        public class Line
        {
            public Line(PenStyle p, int x1, int y1, int x2, int y2)
            {
                this.pen = p;
                this.sx = x1;
                this.sy = y1;
                this.dx = x2;
                this.dy = y2;
                this.text = "";
            }

            /// <summary>
            /// The text form has both end coordinates set to 0 and uses a 1 px solid black pen.
            /// </summary>
            public Line(int x1, int y1, string Text)
            {
                this.pen = new PenStyle(Color.Black, DashStyle.Solid, 1);
                this.sx = x1;
                this.sy = y1;
                this.dx = 0;
                this.dy = 0;
                this.text = Text;
            }

            public PenStyle pen { get; set; }
            public int sx { get; set; }
            public int sy { get; set; }
            public int dx { get; set; }
            public int dy { get; set; }
            public string text { get; set; }
        }

        const int CrossSize = 7; // Orig 20.  Optimal value is 7 as an integer with pen 3.
        const int CrossXSize = 5;
        const int CircleSize = 8;
        /// <summary>
        /// Marker colours by list: Val1 uses a green cross, Val2 a blue circle, Val3 an orange
        /// square and Val4 a black x-cross. The legend uses the same colours.
        /// </summary>
        Color CROSS_TRIP_COLOR   = hmi.HMISettings.TRAFFIC_GREEN;
        Color CROSS_X_TRIP_COLOR = hmi.HMISettings.TRAFFIC_BLACK;
        Color CIRCLE_TRIP_COLOR  = hmi.HMISettings.TRAFFIC_BLUE;
        Color RECT_TRIP_COLOR    = hmi.HMISettings.TRAFFIC_ORANGE;

        /// <summary>
        /// Extra key codes that KeyDown_Handle treats like the arrow keys.
        /// </summary>
        private const Keys ScaleDownKey = (Keys)146;
        private const Keys ScaleUpKey = (Keys)147;

        /// <summary>
        /// Each call adds KeyDown_Handle once more. Calling Init twice without Exit would make
        /// every key press step the scale twice.
        /// </summary>
        public void Init()
        {
            this.KeyDown += new KeyEventHandler(KeyDown_Handle);
            old_knob_hwnd = Halloween.SShw.CaptureKnob(this.Handle);
        }

        /// <summary>
        /// Left end of the X axis. The MaxValue starting value is replaced by UpdateScale during
        /// construction.
        /// </summary>
        private double minX = double.MaxValue;

        PenStyle penDelimiterWide = new PenStyle(Color.Black, DashStyle.Solid, 3);
        
        PenStyle gridPen1 = new PenStyle(Color.LightGray, DashStyle.Solid, 1);
        PenStyle gridPen2 = new PenStyle(Color.Black, DashStyle.Solid, 1);

        /// <summary>
        /// Each press moves scaleFactor by 0.1, recomputes yMax and repaints at once. From 1.2,
        /// four decreasing presses give 1.1, 1.0, 0.9 and then about 0.8, and any further press is
        /// clamped at scaleMin. e.Handled is set for every key, including keys not listed.
        /// </summary>
        private void KeyDown_Handle(object sender, KeyEventArgs e)
        {

            switch (e.KeyCode)
            {
                case Keys.Right: // Decrease the value.
                case Keys.Down: 
                case ScaleDownKey: 
                    // Right, Down and the knob's scale down key shrink the time axis, so points
                    // rise. scaleFactor is kept at scaleMin or above.
                    scaleFactor -= 0.1;
                    if (scaleFactor < scaleMin)
                        scaleFactor = scaleMin;
                    UpdateScale();
                    this.Refresh();
                    break;
                // Raising scaleFactor stretches yMax, so points move down toward the X axis. The
                // new value only takes effect through UpdateScale.
                case Keys.Left: // Increase the value.
                case Keys.Up: 
                case ScaleUpKey: 
                    scaleFactor += 0.1;
                    UpdateScale();
                    this.Refresh();
                    break;
            }
            e.Handled = true;

        }
        
        /// <summary>
        /// Multiplier applied to the longest measured time to give yMax. The key handler changes it
        /// in steps of 0.1.
        /// </summary>
        double scaleFactor = 1.2;
        double scaleMin = 0.8;
        /// <summary>
        /// Segments drawn on every paint after the grid. The constructor fills it with the two
        /// axes.
        /// </summary>
        List<Line> lines = new List<Line>();

        /// <summary>
        /// onPaint reads referenceData from this object, so it must be set before the control
        /// paints.
        /// </summary>
        public ReferenceGraphData referenceGraphData = null;

        /// <summary>
        /// Maps an X value to a pixel column. Example: with minX 800, xMax 3400 and dmx 190, X 2100
        /// gives 45 + 1300 * 190 / 2600 = 140. The offset uses Xmin, while the span always uses the
        /// minX field.
        /// </summary>
        private int scaleX(double X_value, double Xmin)
        {
            double scaleX = (X_value - Xmin);
            return (int)((xMargin) + scaleX * dmx / (xMax - minX));
        }

        /// <summary>
        /// Maps a time to a pixel row, with the y axis inverted. Example: with height 228, dmy 180
        /// and yMax 1200, time 600 gives 228 - (24 + 90) = 114. Time 0 maps to the horizontal axis
        /// and yMax maps to yMargin.
        /// </summary>
        private int scaleY(double Time_value)
        {
            return (int)(height - (yMargin + Time_value * dmy / yMax));
        }

        /// <summary>
        /// Left empty so the background is not painted separately; the whole client area is covered
        /// by the bitmap in onPaint.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }
        
        private bool m_timeInCycles;



        /// <summary>
        /// Builds the whole picture in bmp and draws it onto the screen in one DrawImage at the
        /// end. Items drawn later cover earlier ones: grid, axes, reference curve, markers, white
        /// corner patches, titles and then the legend.
        /// </summary>
        private void onPaint(object sender, PaintEventArgs e)
        {
            try
            {
                // e.Graphics is valid only during this paint event. It is used once, for the final
                // DrawImage.
                this.graphicObj = e.Graphics; //"this" must not be disposed.
                using (Graphics gBmp = Graphics.FromImage(this.bmp))
                {
                    using (SolidBrush blackBrush = new SolidBrush(Color.Black))
                    {
                        gBmp.Clear(hmi.HMISettings.TRAFFIC_WHITE);
                        using (Pen gridPen1 = new Pen(this.gridPen1.PenColor, (float)this.gridPen1.Width))
                        {
                            using (Pen gridPen2 = new Pen(this.gridPen2.PenColor, (float)this.gridPen2.Width))
                            {
                                gridPen1.DashStyle = this.gridPen1.Style;
                                gridPen2.DashStyle = this.gridPen2.Style;
                                //double value on the left axsis
                                int base10 = 1;
                                // Finds the Y grid step. The loop divides yMax by growing powers
                                // of ten until 70 or fewer steps remain. Example: yMax 1200 gives
                                // 120 steps at base 10, which is too many, and then 12 steps at
                                // base 100. The loop always runs at least once, so base10 is at
                                // least 10.
                                int decColorTreshold = 70;

                                int temp = 1;
                                int gridSizeDecades = Convert.ToInt32(yMax);
                                do
                                {
                                    gridSizeDecades = Convert.ToInt32(yMax);  // Always reset the max value.
                                    temp *= 10;
                                    base10 *= 10;
                                    gridSizeDecades /= temp;
                                }
                                while (gridSizeDecades > decColorTreshold);
                                // From here on, decColorTreshold is the number of Y grid lines to
                                // try.
                                decColorTreshold = gridSizeDecades;

                                // Every gridSize-th step becomes a black, labelled line. With 12
                                // steps, gridSize is 2, so the lines at 200, 400, 600, 800 and
                                // 1000 are labelled.
                                int gridSize = 10;
                                if (decColorTreshold <= 10)
                                    gridSize = 1;
                                else if (decColorTreshold <= 20)
                                    gridSize = 2;
                                else if (decColorTreshold <= 50)
                                    gridSize = 5;

                                // Tries lines at 0, base10, 2*base10 and so on. Lines outside the
                                // plot, including the one at time 0, are skipped by DrawGridLineY.
                                for (int i = 0; i < decColorTreshold; i++)
                                {
                                    DrawGridLineY(gBmp, blackBrush, gridPen1, gridPen2, i, base10, gridSize);
                                }

                                //double value on the bottom axsis
                                base10 = 1;
                                // The X axis uses the same decade search with a limit of 100
                                // steps. Example: a span of 2600 gives 26 steps of 100, and then
                                // gridSize 5.
                                int gridSizeMagnitude = 100;
                                temp = 1;
                                gridSizeDecades = Convert.ToInt32(xMax - minX);
                                do
                                {
                                    gridSizeDecades = Convert.ToInt32(xMax - minX); // Always reset the XMax value.
                                    temp *= 10;
                                    base10 *= 10;
                                    gridSizeDecades /= temp;
                                }
                                while (gridSizeDecades > gridSizeMagnitude);
                                gridSizeMagnitude = gridSizeDecades;

                                gridSize = 10;
                                if (gridSizeMagnitude <= 10) gridSize = 1;
                                else if (gridSizeMagnitude <= 20) gridSize = 2;
                                else if (gridSizeMagnitude <= 50) gridSize = 5;

                                // The grid starts at the multiple of base10 at or below minX. With
                                // minX 800 and base10 100, startAt is 800; with minX 850 it would
                                // also be 800, and that line falls left of the axis and is
                                // skipped.
                                int startAt = int.Parse(Math.Floor(minX / base10).ToString(), CultureInfo.InvariantCulture) * base10;
                                // The count comes from the span, but the lines start at startAt,
                                // so the last tried line can fall up to one base10 short of xMax.
                                for (int i = 0; i < gridSizeMagnitude; i++)
                                {
                                    DrawGridLineX(gBmp, blackBrush, gridPen1, gridPen2, i, base10, gridSize, startAt);
                                }
                            }
                        }

                        // The axes are drawn after the grid so that their 3 px black lines cover
                        // the grid lines beneath them.
                        foreach (Line l in lines)
                        {
                            using (Pen p = new Pen(l.pen.PenColor, (float)l.pen.Width))
                            {
                                p.DashStyle = l.pen.Style;
                                gBmp.DrawLine(p, l.sx, l.sy, l.dx, l.dy);
                            }
                        }
                        {
                            // The reference curve and its search lines are drawn only when the
                            // reference data flag is set.
                            if (referenceGraphData.referenceData == true)
                            {
                                List <ReferenceCurvePoint> curve = referenceGraphData.GetFinalCurve(this.IDMT_Measurements, false);
                                using (System.Drawing.Pen refCurveLinePen = new Pen(System.Drawing.Color.Black, 3f))  // Pen width can be anything here, but 3 is max.
                                {
                                    bool firstPoint = true;
                                    int curX = 0, curY = 0 ;
                                    // Connects consecutive curve points with a 3 px black line.
                                    // Each point is clamped into the plot area, so parts of the
                                    // curve outside the range run along the border.
                                    foreach (ReferenceCurvePoint point in curve)
                                    {
                                        int lastX = curX, lastY = curY;
                                        curX = this.scaleX(point.Current, this.minX);
                                        curY = this.scaleY(point.Time);
                                        this.LimitXY(ref curX, ref curY);   
                                        if (firstPoint == true)
                                        {
                                            lastX = curX;
                                            lastY = curY;
                                            firstPoint = false;
                                        }
                                        // On the first point, last equals current, so a
                                        // zero-length segment is drawn. Every later iteration
                                        // draws from the previous point to the current one.
                                        gBmp.DrawLine(refCurveLinePen, lastX, lastY, curX, curY);
                                    }

                                    using (System.Drawing.Pen refCurveSearchLinePen = new Pen(System.Drawing.Color.Red, 2f))
                                    {
                                        // Each curve gets a red dashed vertical line at its i_set.
                                        // The time range is cut into 20 equal parts and the even
                                        // ones are drawn, giving 10 dashes from the top down to
                                        // time 0.
                                        foreach (ReferenceCurve curve2 in referenceGraphData.Curves)
                                        {
                                            double step = this.yMax / 20d;
                                            for (int ii = 0; ii < 20; ii += 2)
                                            {
                                                // i_set is multiplied by 1000 to bring it to the
                                                // scale of the X values, which the axis labels
                                                // divide by 1000.
                                                int X = this.scaleX(curve2.i_set * 1000d, this.minX);
                                                int Y1 = this.scaleY(this.yMax - ii * step);
                                                int Y2 = this.scaleY(this.yMax - (ii + 1) * step);
                                                this.LimitXY(ref X, ref Y1);
                                                // Only Y2 needs clamping here; X was already clamped
                                                // together with Y1.
                                                Y2 = LimitY(Y2);
                                                gBmp.DrawLine(refCurveSearchLinePen, X, Y1, X, Y2);
                                            }
                                        }
                                    }
                                }
                            }

                            // Markers are drawn after the reference curve so they lie on top of
                            // it. Each position is clamped, so out-of-range measurements sit on
                            // the plot border instead of disappearing.
                            foreach (IDMTMeasurement measurement in IDMT_Measurements.Val1_list)
                            {
                                DrawCross(gBmp, measurement);
                            }

                            foreach (IDMTMeasurement measurement in IDMT_Measurements.Val2_list)
                            {
                                DrawCircle(gBmp, measurement);
                            }

                            foreach (IDMTMeasurement measurement in IDMT_Measurements.Val3_list)
                            {
                                DrawRectangle(gBmp, measurement);
                            }

                            foreach (IDMTMeasurement measurement in IDMT_Measurements.Val4_list)
                            {
                                Draw_X_Cross(gBmp, measurement);
                            }

                            {
                                using (var myBrush2 = new System.Drawing.SolidBrush(hmi.HMISettings.TRAFFIC_WHITE))
                                {
                                    // Paints white over the top-left corner and the area beyond
                                    // the right end of the horizontal axis. This hides grid labels
                                    // and clamped markers that spill there, before the titles are
                                    // written.
                                    gBmp.FillRectangle(myBrush2, 0, 0, this.xMargin - 1, this.yMargin + 3);
                                    // The width and height passed here reach past the bitmap
                                    // edges. Drawing is clipped to the bitmap, so this simply
                                    // whitens everything right of and below that corner.
                                    gBmp.FillRectangle(myBrush2, size.Width - xMargin, height - yMargin, size.Width, size.Height);
                                }

                                // The title matches the Y labels: cycles in cycle mode, otherwise
                                // milliseconds below a yMax of 1000, and seconds from 1000 up,
                                // where DrawGridLineY divides the labels by 1000.
                                string up = "t(ms)";
                                if (m_timeInCycles)
                                    up = "t(ccs)";
                                else
                                    if (yMax < 1000)
                                        up = "t(ms)";
                                    else
                                        up = "t(s)";

                                SizeF position = gBmp.MeasureString(up, hmi.HMISettings.font_text_diag);
                                // Offsets by the measured text size so that the title's
                                // bottom-right corner sits on the tip of the vertical arrow.
                                gBmp.DrawString(up, hmi.HMISettings.font_text_diag, blackBrush, this.UTextPos.X - (int)position.Width, this.UTextPos.Y - (int)position.Height);

                                string right = IDMT_Measurements.X_TYPE + "(" + IDMT_Measurements.X_UNIT + ")";
                                string iT = "I(A)";
                                SizeF rightStrWith = gBmp.MeasureString(right, hmi.HMISettings.font_text_diag);
                                SizeF iTWith = gBmp.MeasureString(iT, hmi.HMISettings.font_text_diag);
                                // The X title is right-aligned using the width of "I(A)" as a
                                // reference: its right end lands at ITextPos.X - 10 plus that
                                // reference width, whatever the actual text is. It is drawn 10 px
                                // below ITextPos.
                                int ITTextX = this.ITextPos.X - 10 - ((int)rightStrWith.Width - (int)iTWith.Width);
                                gBmp.DrawString(right, hmi.HMISettings.font_text_diag, blackBrush, ITTextX, this.ITextPos.Y + 10);

                                //DrawLegend
                                using (var brushTextCol = new System.Drawing.SolidBrush(hmi.HMISettings.TRAFFIC_BLACK)) 
                                {
                                    using (SolidBrush brushWhite = new System.Drawing.SolidBrush(Color.White))
                                    {
                                        using (Pen penBlack = new Pen(hmi.HMISettings.TRAFFIC_BLACK))
                                        {
                                            // Padding in pixels. It is used five times over in the
                                            // box width and added once to its height.
                                            int distanceBetweenCirclesInPx = 4;
                                            string v1 = IDMT_Measurements.X1_NAME + ":  ";
                                            string v2 = null;
                                            string v3 = null;
                                            string v4 = null;
                                            // The first row is always labelled. Rows 2 to 4 get
                                            // text only when their list is non-empty; otherwise
                                            // their size stays 0 and adds nothing to the box.
                                            if (IDMT_Measurements.Val2_list != null && IDMT_Measurements.Val2_list.Count > 0)
                                                v2 = IDMT_Measurements.X2_NAME + ":  ";
                                            if (IDMT_Measurements.Val3_list != null && IDMT_Measurements.Val3_list.Count > 0)
                                                v3 = IDMT_Measurements.X3_NAME + ":  ";
                                            if (IDMT_Measurements.Val4_list != null && IDMT_Measurements.Val4_list.Count > 0)
                                                v4 = IDMT_Measurements.X4_NAME + ":  ";

                                            SizeF sizeV1 = new SizeF(0, 0);
                                            SizeF sizeV2 = new SizeF(0, 0);
                                            SizeF sizeV3 = new SizeF(0, 0);
                                            SizeF sizeV4 = new SizeF(0, 0);
                                            sizeV1 = gBmp.MeasureString(v1, hmi.HMISettings.font_text_label);
                                            if (v2 != null)
                                                sizeV2 = gBmp.MeasureString(v2, hmi.HMISettings.font_text_label);
                                            if (v3 != null)
                                                sizeV3 = gBmp.MeasureString(v3, hmi.HMISettings.font_text_label);
                                            if (v4 != null)
                                                sizeV4 = gBmp.MeasureString(v4, hmi.HMISettings.font_text_label);

                                            // The box is as wide as the widest label plus 20 px,
                                            // and as tall as all the label heights plus 4 px.
                                            float maxWidth = Math.Max(sizeV1.Width, Math.Max(sizeV2.Width, Math.Max(sizeV3.Width, sizeV4.Width))) + distanceBetweenCirclesInPx * 5;
                                            float maxHeight = sizeV1.Height + sizeV2.Height + sizeV3.Height + sizeV4.Height + distanceBetweenCirclesInPx;

                                            // Places the legend in the top-right corner, its right
                                            // edge xMargin in from the bitmap edge and its top at
                                            // yMargin.
                                            int legendXPos = width - Convert.ToInt32(maxWidth) - this.xMargin;
                                            int legendYPos = yMargin;

                                            gBmp.FillRectangle(brushWhite, new Rectangle(legendXPos, legendYPos, (int)maxWidth, (int)maxHeight));
                                            gBmp.DrawRectangle(penBlack, new Rectangle(legendXPos, legendYPos, (int)maxWidth, (int)maxHeight));
                                            gBmp.DrawString(v1, hmi.HMISettings.font_text_table, brushTextCol, legendXPos + distanceBetweenCirclesInPx, yMargin);
                                            {
                                                // Each legend marker is drawn just right of its
                                                // label text and centred vertically on that row.
                                                int markX = legendXPos + distanceBetweenCirclesInPx + Convert.ToInt32(sizeV1.Width);
                                                int markY = yMargin + Convert.ToInt32(sizeV1.Height / 2);
                                                this.DrawCross(gBmp, markX, markY);
                                            }
                                            // The rows are nested. The third row is drawn only
                                            // when the second is, and the fourth only when the
                                            // third is. Each row starts below the heights of the
                                            // rows before it.
                                            if (v2 != null)
                                            {
                                                gBmp.DrawString(v2, hmi.HMISettings.font_text_table, brushTextCol, legendXPos + distanceBetweenCirclesInPx, yMargin + sizeV1.Height);
                                                {
                                                    int markX = legendXPos + distanceBetweenCirclesInPx + Convert.ToInt32(sizeV2.Width);
                                                    int markY = yMargin + Convert.ToInt32(sizeV1.Height + sizeV2.Height / 2);
                                                    this.DrawCircle(gBmp, markX, markY);
                                                }
                                                if (v3 != null)
                                                {
                                                    gBmp.DrawString(v3, hmi.HMISettings.font_text_table, brushTextCol, legendXPos + distanceBetweenCirclesInPx, yMargin + sizeV1.Height + sizeV2.Height);
                                                    {
                                                        int xPos = legendXPos + distanceBetweenCirclesInPx + Convert.ToInt32(sizeV3.Width);
                                                        int yPos = yMargin + Convert.ToInt32(sizeV1.Height + sizeV2.Height + sizeV3.Height / 2);
                                                        this.DrawRectangle(gBmp, xPos, yPos);
                                                    }
                                                    if (v4 != null)
                                                    {
                                                        gBmp.DrawString(v4, hmi.HMISettings.font_text_table, brushTextCol, legendXPos + distanceBetweenCirclesInPx, yMargin + sizeV1.Height + sizeV2.Height + sizeV3.Height);
                                                        {
                                                            int xPos = legendXPos + distanceBetweenCirclesInPx + Convert.ToInt32(sizeV4.Width);
                                                            int yPos = yMargin + Convert.ToInt32(sizeV1.Height + sizeV2.Height + sizeV3.Height + sizeV4.Height / 2);
                                                            this.Draw_X_Cross(gBmp, xPos, yPos);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // Copies the finished bitmap to the screen in one draw, so the
                                // control never shows a partly drawn diagram.
                                graphicObj.DrawImage(bmp, 0, 0);
                            }
                        }
                    }
                }
            } 
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Clamps a pixel column into the plot. With xMargin 45 and width 280, the range is 45 to
        /// 235.
        /// </summary>
        private int LimitX(int x)
        {
            x = Math.Max(xMargin, x);
            return Math.Min(width - xMargin, x);
        }

        /// <summary>
        /// Clamps a pixel row into the range yMargin to height - yMargin, for example 24 to 204 at
        /// height 228. The top of this range lies above yMarginTop.
        /// </summary>
        private int LimitY(int y)
        {
            y = Math.Max(yMargin, y);
            return Math.Min(height - yMargin, y);
        }

        private void LimitXY(ref int x, ref int y)
        {
            x = LimitX(x);
            y = LimitY(y);
        }
        

        /// <summary>
        /// Repaints through InvokeIfRequired rather than by calling Refresh directly.
        /// </summary>
        private void customRefresh()
        {
            this.InvokeIfRequired((c) =>
            {
                this.Refresh();
            });
        }

        /// <summary>
        /// Pads the measured ranges. yMax is the longest time times scaleFactor, xMax adds 20% of
        /// the X span, and minX subtracts 10% of it. Example: X values from 1000 to 3000 give minX
        /// 800 and xMax 3400.
        /// </summary>
        private void UpdateScale()
        {
            double yMaxFac = 0.2;
            double xMinFac = 0.1;
            yMax = IDMT_Measurements.maxMeasTime * scaleFactor;

            

            // Expanding the expressions gives xMax = max + 0.2 * (max - min) and minX = min - 0.1
            // * (max - min). A zero value short-circuits to 0, which avoids the division by that
            // value.
            xMax = IDMT_Measurements.maxMeasXvalue == 0 ? 0 : IDMT_Measurements.maxMeasXvalue * (1 + yMaxFac - IDMT_Measurements.minMeasXvalue / IDMT_Measurements.maxMeasXvalue * yMaxFac);
            minX = IDMT_Measurements.minMeasXvalue == 0 ? 0 : IDMT_Measurements.minMeasXvalue * (1 + xMinFac - IDMT_Measurements.maxMeasXvalue / IDMT_Measurements.minMeasXvalue * xMinFac);
            // With a zero span the range is padded from the value itself instead.
            if (xMax == minX)
            {
                // Example: a single X value of 2000 gives minX 1800 and xMax 2400.
                xMax = IDMT_Measurements.maxMeasXvalue * (1 + yMaxFac);
                minX = IDMT_Measurements.minMeasXvalue * (1 - xMinFac);
            }
        }

        /// <summary>
        /// Draws one vertical grid line at startAt + x_value * base10. It returns false without
        /// drawing when the line does not fall strictly inside the plot, so a line exactly on the
        /// vertical axis is skipped.
        /// </summary>
        private bool DrawGridLineX(Graphics gBmp, SolidBrush blackBrush, Pen p1, Pen p2, int x_value, int base10, int gridSize, int startAt)
        {
            int x = startAt + x_value * base10;
            int baseX = base10;
            int xStep = scaleX(x, minX);
            if (xStep > xMargin && xStep < width - xMargin)
            {
                bool partColourLine = false;
                for (int i = 1; i <= 100; i++)
                {
                    // A line is major when it is a whole multiple of gridSize * base10 counted
                    // from startAt, not from zero. Example: with startAt 800 and a step of 500,
                    // the major lines are 1300, 1800, 2300 and so on.
                    int i2 = startAt + (i) * (gridSize) * (baseX);
                    if (x == i2)
                    {
                        partColourLine = true;
                        break;
                    }
                }
                if (partColourLine)
                {
                    {
                        StringFormat sF = new StringFormat();
                        sF.LineAlignment = StringAlignment.Center;
                        sF.Alignment = StringAlignment.Center;
                        gBmp.DrawLine(p2, xStep, yMarginTop, xStep, height - yMargin);
                        int temp1 = 1000;
                        // Major lines are labelled with X divided by 1000, so 1300 prints as 1.3.
                        // The label is centred on the line, 11 px below the axis.
                        gBmp.DrawString(((double)(x) / (double)(temp1)).ToString(), hmi.HMISettings.font_text_diag, blackBrush, xStep, height - yMargin + 11, sF);
                    }
                }
                else
                {                    
                    gBmp.DrawLine(p1, xStep, yMarginTop, xStep, height - yMargin);
                }
            }
            else
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Draws one horizontal grid line at y_value * base10. It returns false when the line is
        /// not strictly between yMarginTop and the horizontal axis.
        /// </summary>
        private bool DrawGridLineY(Graphics gBmp, SolidBrush blackBrush, Pen p1, Pen p2, int y_value, int base10, int gridSize)
        {
            int y = y_value * base10;
            string yStr = null;
            int temp2 = base10;
            int yStep = scaleY(y);
            if (yStep > yMarginTop && yStep < height - yMargin)
            {

                bool partColourLine = false;
                for (int i = 1; i <= 10; i++)
                {
                    // A line is major when y is gridSize * base10 times 1 to 10. The step count
                    // limit and the gridSize choice keep every major line within those ten
                    // multiples.
                    if (y == i * (gridSize) * temp2)
                    {
                        partColourLine = true;
                        break;
                    }
                }
                if (partColourLine)
                {
                    {
                        StringFormat sF = new StringFormat();
                        sF.LineAlignment = StringAlignment.Far;
                        sF.Alignment = StringAlignment.Far;
                        gBmp.DrawLine(p2, xMargin, yStep, width - xMargin, yStep);
                        yStr = y.ToString();
                        // Outside cycle mode, from a yMax of 1000 up, labels are shown in seconds,
                        // so 1500 prints as 1.5.
                        if (!m_timeInCycles)
                            if (yMax >= 1000)
                                yStr = (Convert.ToDouble(y) / Convert.ToDouble(1000)).ToString();

                        // The label is right-aligned 3 px left of the vertical axis, with its
                        // bottom edge 10 px below the line.
                        gBmp.DrawString(yStr, hmi.HMISettings.font_text_diag, blackBrush, (xMargin - 3), yStep + 10, sF);
                    }
                }
                else
                {
                    gBmp.DrawLine(p1, xMargin, yStep, width - xMargin, yStep);
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Legend variant of the square marker: drawn at a given pixel, with no scaling or
        /// clamping. With RectSize 8, it is an 8 x 8 box centred on the point with a 3 px pen.
        /// </summary>
        private void DrawRectangle(Graphics g, int x, int y)
        {
            int meas = RectSize;
            int p_w = 3;
            Color col = RECT_TRIP_COLOR;
            using (Pen p = new Pen(col))
            {
                int val = meas / 2;
                p.Width = (float)p_w;

                g.DrawRectangle(p, x - val, y - val, val * 2, val * 2);
            }
        }
        private void DrawCircle(Graphics g, int x, int y)
        {
            int meas = CircleSize;
            int p_w = 3;
            Color col = CIRCLE_TRIP_COLOR;
            using (Pen p = new Pen(col))
            {
                int val = meas / 2;
                p.Width = (float)p_w;

                g.DrawEllipse(p, x - val, y - val, val * 2, val * 2);
            }
        }
        /// <summary>
        /// Legend variant of the x-cross marker, drawn through the Graphics extension from
        /// GraphicsExtensions at a fixed pixel position.
        /// </summary>
        private void Draw_X_Cross(Graphics g, int x, int y)
        {
            int meas = CrossXSize;
            int p_w = 3;
            Color col = CROSS_X_TRIP_COLOR;
            using (Pen p = new Pen(col))
            {
                p.Width = (float)p_w;
                g.Draw_X_Cross(p, x, y, meas);
            }
        }
        private void DrawCross(Graphics g, int x, int y)
        {
            int meas = CrossSize;
            int p_w = 3;
            Color col = CROSS_TRIP_COLOR;
            using (Pen p = new Pen(col))
            {
                p.Width = (float)p_w;
                g.DrawCross(p, x, y, meas);
            }
        }
        /// <summary>
        /// Scales the measurement to pixels, clamps it into the plot and draws the green cross
        /// through the Graphics extension method.
        /// </summary>
        private void DrawCross(Graphics g, IDMTMeasurement meas)
        {
            int size = CrossSize;
            int p_w = 3;
            Color col = CROSS_TRIP_COLOR;

            using (Pen p = new Pen(col))
            {
                p.Width = (float)p_w;

                int x = scaleX(meas.X_Value, minX);
                int y = scaleY(meas.Time);
                this.LimitXY(ref x, ref y);   
                g.DrawCross(p, x, y, size);
            }
        }

        /// <summary>
        /// Joins two measurements with a 2 px line in the given colour. Both ends are scaled and
        /// clamped separately.
        /// </summary>
        private void DrawLine(Graphics g, IDMTMeasurement p_0, IDMTMeasurement p_1, Color color)
        {
            int pw = 2;
            using (Pen p = new Pen(color))
            {
                p.Width = (float)pw;

                int sx = scaleX(p_0.X_Value, minX);
                int sy = scaleY(p_0.Time);
                int dx = scaleX(p_1.X_Value, minX);
                int dy = scaleY(p_1.Time);
                this.LimitXY(ref sx, ref sy);
                this.LimitXY(ref dx, ref dy);
                g.DrawLine(p, sx, sy, dx, dy);
            }
        }

        private void Draw_X_Cross(Graphics g, IDMTMeasurement meas)
        {
            int size = CrossXSize;
            int p_w = 3;
            Color col = CROSS_X_TRIP_COLOR;

            using (Pen p = new Pen(col))
            {
                p.Width = (float)p_w;

                int x = scaleX(meas.X_Value, minX);
                int y = scaleY(meas.Time);
                this.LimitXY(ref x, ref y);   
                g.Draw_X_Cross(p, x, y, size);
            }
        }

        private void DrawCircle(Graphics g, IDMTMeasurement meas)
        {
            int meas_ = CircleSize;
            int p_w = 3;
            Color col = CIRCLE_TRIP_COLOR;
            using (Pen p = new Pen(col))
            {
                int val = meas_ / 2;
                p.Width = (float)p_w;

                int x = scaleX(meas.X_Value, minX);
                int y = scaleY(meas.Time);
                this.LimitXY(ref x, ref y);   

                g.DrawEllipse(p, x - val, y - val, val * 2, val * 2);
            }
        }

        /// <summary>
        /// Draws a circle marker at a raw data point. The values are scaled and clamped exactly as
        /// for a measurement.
        /// </summary>
        private void DrawCircle(Graphics g, double x1, double y1)
        {
            int meas = CircleSize;
            int p_w = 3;
            Color col = CIRCLE_TRIP_COLOR;
            using (Pen p = new Pen(col))
            {
                int val = meas / 2;
                p.Width = (float)p_w;

                int x = scaleX(x1, minX);
                int y = scaleY(y1);
                this.LimitXY(ref x, ref y);   

                g.DrawEllipse(p, x - val, y - val, val * 2, val * 2);
            }
        }

        /// <summary>
        /// Side of the square marker in pixels. Halving it gives a 4 px offset from the centre.
        /// </summary>
        const int RectSize = 8;
        private void DrawRectangle(Graphics g, IDMTMeasurement meas)
        {
            int size = RectSize;
            int p_w = 3;
            Color col = RECT_TRIP_COLOR;
            using (Pen p = new Pen(col))
            {
                int val = size / 2;
                p.Width = (float)p_w;

                int x = scaleX(meas.X_Value, minX);
                int y = scaleY(meas.Time);
                this.LimitXY(ref x, ref y);

                g.DrawRectangle(p, x - val, y - val, val * 2, val * 2);
            }
        }

        /// <summary>
        /// The components container is released only when disposing, and base disposal always runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Auto-scaling is based on DPI. The Size set here does not change the drawing geometry,
        /// which the constructor took from parentSize.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Name = "IDMTDiagram";
            this.Size = new Size(280, 228);
            this.Paint += new PaintEventHandler(this.onPaint);
            this.ResumeLayout(false);
        }
    }
}
