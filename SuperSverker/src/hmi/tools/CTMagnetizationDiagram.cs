/*
 * Draws a magnetization curve as a log-log chart of voltage (U[V]) over current (I[A]), reading
 * all data from the CTMeasurements singleton. The control registers with that singleton as an
 * ICTMeasurement, and UpdateCTMagnetizationValues, Clear, the knee toggles, the scale setters and
 * SelectPoint all end in customRefresh, which repaints. onPaint builds each frame in an off-screen
 * bitmap: grid, axis lines, the gray raw trace while a run is active, the final curve, knee
 * markers, labels and the live cross. It then copies that bitmap to the screen. scaleX and scaleY
 * turn amps and volts into pixels using xMax and yMax, which UpdateScale derives from the measured
 * maxima according to SelectedScaleMode. A click either opens a full-screen dialog or, on a
 * full-screen instance, unregisters and disposes it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GraphicsExtensions;
using SuperSverker;
using SuperSverker.hmi;
using SuperLanledex.hmi.tools;

namespace SuperSverker.hmi.tools
{
    public class CTMagnetizationDiagram : UserControl, ICTMeasurement
    {
        /// <summary>
        /// Half-width and length in pixels of the filled axis arrow heads built in the sized
        /// constructor.
        /// </summary>
        private const int ArrowWidth = 8;
        private const int ArrowLength = 17;
        /// <summary>
        /// Default cross size used by the index-only DrawCross overload.
        /// </summary>
        private const int CrossSize = 7;
        private const int CircleSize = 8;

        private IContainer components = null;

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
            this.SuspendLayout();
            // 
            // CTMagnetizationDiagram
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "CTMagnetizationDiagram";
            this.Size = new System.Drawing.Size(280, 228);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.onPaint);
            this.Click += new System.EventHandler(this.CTMagnetizationDiagram_Click);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Holds the Graphics of the paint event currently being handled, and is used only to copy
        /// the finished bitmap to the screen.
        /// </summary>
        Graphics graphicObj;

        #region graph member

        /// <summary>
        /// Off-screen frame sized to the parent area. It stays null with the parameterless
        /// constructor, and onPaint then only clears the control to white.
        /// </summary>
        private Bitmap bmp;
        private int width;
        private int height;
        private bool FullScreen;
        private Size size;

        /// <summary>
        /// Upper ends of the log axes in amps and volts. They are set by UpdateScale,
        /// SetScaleCurrent and SetScaleVoltage, and read on every scaleX and scaleY call.
        /// </summary>
        double xMax;
        double yMax;

        /// <summary>
        /// Plot margins in pixels. yMarginTop keeps the top of the vertical axis 10 px below
        /// yMargin so the arrow head and the U[V] label have room.
        /// </summary>
        int xMargin;
        int yMargin;
        int yMarginTop;
        Point origo;

        /// <summary>
        /// Pixel width and height of the plot area, that is, the control size minus both margins.
        /// </summary>
        int dmx;
        int dmy;

        Point[] hArrow;
        Point[] vArrow;
        Point UTextPos;
        Point ITextPos;
        StringFormat stringFormat;
        BaseApplicationPanel parentApplication;

        #endregion

        #region CTM diagram helpers

        /// <summary>
        /// Colour, dash style and width bundle. A GDI Pen is built from it for each draw and
        /// disposed right after.
        /// </summary>
        public class PenStyle
        {
            #region Constructors (1)

            public PenStyle(Color Col, DashStyle Style, int Width)
            {
                PenColor = Col;
                this.Style = Style;
                this.Width = Width;
            }

            #endregion Constructors

            #region Properties (3)

            public Color PenColor { get; set; }

            public DashStyle Style { get; set; }

            public int Width { get; set; }
            #endregion Properties
        }

        /// <summary>
        /// A straight segment in pixel coordinates with its pen. onPaint draws every entry of the
        /// lines list on each frame.
        /// </summary>
        public class Line
        {
            #region Constructors (4)

            public Line(PenStyle p, int x1, int y1, int x2, int y2)
            {
                pen = p;
                sx = x1;
                sy = y1;
                dx = x2;
                dy = y2;
                text = "";
            }
            /// <summary>
            /// Text-only variant with both endpoints at zero and a thin black pen.
            /// </summary>
            public Line(int x1, int y1, string Text)
            {
                pen = new PenStyle(Color.Black, DashStyle.Solid, 1);
                sx = x1;
                sy = y1;
                dx = 0;
                dy = 0;
                text = Text;
            }

            #endregion Constructors

            #region Properties (5)

            public PenStyle pen { get; set; }

            public int sx { get; set; }

            public int sy { get; set; }

            public int dx { get; set; }

            public int dy { get; set; }

            public string text { get; set; }
            #endregion Properties
        }

        private PenStyle penDelimiterNarrow = new PenStyle(Color.Black, DashStyle.Solid, 1);
        private PenStyle penDelimiterWide = new PenStyle(Color.Black, DashStyle.Solid, 3);
        private PenStyle penGraphLinePrel = new PenStyle(Color.Gray, DashStyle.Solid, 1);
        private PenStyle penGraphLine = new PenStyle(Color.Black, DashStyle.Solid, 2);
        private PenStyle gridPen1 = new PenStyle(Color.LightGray, DashStyle.Solid, 1);
        private PenStyle gridPen2 = new PenStyle(Color.Black, DashStyle.Solid, 1);
        /// <summary>
        /// Pen of the knee indicator lines that DrawIndicatorLine draws to both axes.
        /// </summary>
        private PenStyle axisPen = new PenStyle(HMISettings.TRAFFIC_GREEN, DashStyle.Solid, 2);


        public enum AutoScalingMode { AUTOSCALE, AUTOSCALE2, AUTOSCALE_LOG, AUTOSCALE_LOG_FIXED, NEAREST, MAX }
        /// <summary>
        /// Fixed segments drawn on every frame. The sized constructor adds the two wide axis lines.
        /// </summary>
        private List<Line> lines = new List<Line>();
        private List<List<Line>> xParts = new List<List<Line>>();
        private List<List<Line>> yParts = new List<List<Line>>();

        #endregion

        #region Properties

        /// <summary>
        /// Index into ResultPoints of the point highlighted by a cross, or -1 for none. It is set
        /// only through SelectPoint and reset by Clear.
        /// </summary>
        private int SelectedIndex = -1;

        /// <summary>
        /// Without a size there is no bitmap, so this instance paints a plain white area. It still
        /// registers for measurement updates before the designer setup runs.
        /// </summary>
        public CTMagnetizationDiagram()
        {
            CTMeasurements.Instance.Register(this);
            InitializeComponent();
        }

        /// <summary>
        /// Re-derives xMax and yMax from the current measured maxima and drops the selection, so
        /// the cross from an earlier run is not drawn.
        /// </summary>
        public void Clear()
        {
            // OBS: Должен вызываться при запуске измерения!!
            UpdateScale();
            SelectedIndex = -1;

            customRefresh();
        }

        /// <summary>
        /// Lays out the chart for a fixed area. With a 280x228 area and margins of 40/24, dmx is
        /// 200 and dmy is 180, and the origin is at (40,204). The vertical arrow tip is at (40,17)
        /// and the horizontal tip at (257,204).
        /// </summary>
        public CTMagnetizationDiagram(Size parentSize, bool fullScreen, BaseApplicationPanel parentApplication)
        {
            FullScreen = fullScreen;
            this.width = parentSize.Width;
            this.height = parentSize.Height;
            this.parentApplication = parentApplication;
            size = parentSize;

            xMargin = 40;
            yMargin = 24;
            yMarginTop = yMargin + 10;

            // Must be set before UpdateScale, because that method picks the axis ranges by this
            // mode.
            SelectedScaleMode = AutoScalingMode.AUTOSCALE_LOG;
            UpdateScale();

            // The plot spans are computed from size, and scaleX/scaleY depend on them. Any later
            // resize of the control leaves them unchanged.
            dmx = size.Width - 2 * xMargin;
            dmy = size.Height - 2 * yMargin;

            origo = new Point(xMargin, height - yMargin);

            vArrow = new Point[3]{ new Point(xMargin, yMarginTop - ArrowLength),
				new Point(xMargin+ArrowWidth, yMarginTop),
				new Point(xMargin-ArrowWidth, yMarginTop)
			};

            hArrow = new Point[3]{ new Point(size.Width - xMargin + ArrowLength, size.Height - yMargin),
				new Point(size.Width - xMargin, size.Height - yMargin + ArrowWidth),
				new Point(size.Width - xMargin, size.Height - yMargin - ArrowWidth)
			};

            // The U[V] label is anchored at the vertical arrow tip and drawn up-left of it. The
            // I[A] anchor uses the horizontal tip's X and the upper base corner's Y.
            UTextPos = new Point(vArrow[0].X, vArrow[0].Y);
            ITextPos = new Point(hArrow[0].X, hArrow[2].Y);
            stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Center;

            // The vertical axis runs from yMarginTop down to the baseline, and the horizontal axis
            // runs along the baseline between the two side margins.
            lines.Add(new Line(penDelimiterWide, xMargin, yMarginTop, xMargin, size.Height - yMargin));
            lines.Add(new Line(penDelimiterWide, xMargin, height - yMargin, size.Width - xMargin, height - yMargin));

            // Bitmap with alpha, the size of the parent area. onPaint redraws it fully each time
            // and then copies it at (0,0).
            bmp = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            CTMeasurements.Instance.Register(this);
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Maps amps to a pixel X on a log scale that puts 0.1 A at the left margin: x = xMargin +
        /// dmx*log10(10I)/log10(10*xMax). With xMax 10, 1 A gives log10(10)/log10(100) = 0.5, so it
        /// lands mid-plot.
        /// </summary>
        private int scaleX(double Current)
        {
            double relative_x;
            relative_x = Math.Log10(Current * 10);	
            return (int)(xMargin + relative_x * dmx / Math.Log10(xMax * 10));
        }

        /// <summary>
        /// Log mapping with a scale factor. I*div*10 = 1 lands on the left margin, and zero current
        /// is pinned there directly, since its log would be infinite. With div 1000 and xMax 5,
        /// 0.001 A gives log10(10)/log10(50000) ≈ 0.21 of dmx from the margin.
        /// </summary>
        private int scaleX(double Current, int div)
        {
            double relative_x;
            if (Current == 0) 
                return xMargin;
			
            relative_x = Math.Log10(Current * div * 10);	
            return (int)(xMargin + relative_x * dmx / Math.Log10(xMax * div * 10));
        }

        /// <summary>
        /// Maps volts to a pixel Y with 1 V on the baseline and yMax at the top of the span. Y
        /// grows downward, so the result is subtracted from the height. With yMax 1000 and dmy 180,
        /// 10 V lands 60 px above the baseline.
        /// </summary>
        private int scaleY(double Volt)
        {
            // In this mode the vertical decade length is computed from the horizontal span dmx
            // instead of dmy.
            if (SelectedScaleMode == AutoScalingMode.AUTOSCALE_LOG_FIXED)
            {
                double relative_y;
                relative_y = Math.Log10(Volt);
                return (int)(height - (yMargin + relative_y * dmx / Math.Log10(yMax)));
            }
            else
            {
                double relative_y;
                relative_y = Math.Log10(Volt);
                return (int)(height - (yMargin + relative_y * dmy / Math.Log10(yMax)));
            }
        }

        //! Вызов без майонезно-розового фона в пользовательском контроле
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }

        #region Knee

        /// <summary>
        /// Knee-display flags. Each setter repaints at once, and onPaint reads only the backing
        /// fields.
        /// </summary>
        private bool showIEEE, showIEC;
        public bool ShowIEEE
        {
            get { return showIEEE; }
            set
            {
                showIEEE = value;
                customRefresh();
            }
        }

        public bool ShowIEC
        {
            get { return showIEC; }
            set
            {
                showIEC = value;
                customRefresh();
            }
        }

        /// <summary>
        /// Turns on only the marker family that matches the knee type the measurement uses: IEC for
        /// IEC, IEEE for either IEEE30 or IEEE45. Because each setter repaints, a call triggers two
        /// refreshes.
        /// </summary>
        public void ShowKnee(bool state)
        {
            if (state)
            {
                ShowIEC = (CTMeasurements.Instance.KneeType == CTMeasurements.CTMKneeType.IEC);
                ShowIEEE = (CTMeasurements.Instance.KneeType == CTMeasurements.CTMKneeType.IEEE30) || (CTMeasurements.Instance.KneeType == CTMeasurements.CTMKneeType.IEEE45);
            }
            else
            {
                ShowIEC = false;
                ShowIEEE = false;
            }
        }

        #endregion

        #region CTM Graphic Methords

        /// <summary>
        /// When set, each final curve point also gets a small cross in the highlight colour.
        /// </summary>
        public bool ShowXMark { get; set; }

        /// <summary>
        /// Builds the whole frame in bmp, in back-to-front order so later layers cover earlier
        /// ones, and then copies it once to the screen. OnPaintBackground does nothing, so this
        /// copy alone covers the control.
        /// </summary>
        private void onPaint(object sender, PaintEventArgs e)
        {
            // Parameterless instances have no bitmap and show only the background colour.
            if (bmp == null)
            {
                e.Graphics.Clear(HMISettings.TRAFFIC_WHITE);
                return;
            }
            try
            {
                graphicObj = e.Graphics;

                using (Graphics gBmp = Graphics.FromImage(bmp))
                using (SolidBrush blackBrush = new SolidBrush(Color.Black))
                {
                    gBmp.Clear(HMISettings.TRAFFIC_WHITE);


                    using (Pen p1 = new Pen(gridPen1.PenColor, gridPen1.Width))
                    using (Pen p2 = new Pen(gridPen2.PenColor, gridPen2.Width))
                    {
                        p1.DashStyle = gridPen1.Style;
                        p2.DashStyle = gridPen2.Style;
                        // Grid values run over six decades. For each decade, the multiples 2..9
                        // are drawn as light lines and the decade value itself is drawn
                        // afterwards. The helpers reject lines that fall outside the plot.
                        for (int j = 0; j < 6; ++j)
                        {
                            int divi = (int)Math.Pow(10, j);
                            for (int i = 2; i < 10; ++i)
                            {
                                // Passing divisors 10000 and 1000 makes scaleX see log10(i*divi),
                                // so the grid value 10000 is 1 A. Only 1, 10, 100, 1000 and 10000,
                                // that is 0.0001 to 1 A, become labelled major lines.
                                DrawGridLineX(gBmp, blackBrush, p1, p2, i * divi, 1000 * 10, 1000);
                                DrawGridLineY(gBmp, blackBrush, p1, p2, i * divi, 1000);
                            }
                            DrawGridLineX(gBmp, blackBrush, p1, p2, divi, 1000 * 10, 1000);
                            DrawGridLineY(gBmp, blackBrush, p1, p2, divi, 1000);
                        }
                    }

                    foreach (Line l in lines)
                    {
                        using (Pen p = new Pen(l.pen.PenColor, l.pen.Width))
                        {
                            p.DashStyle = l.pen.Style;
                            gBmp.DrawLine(p, l.sx, l.sy, l.dx, l.dy);
                        }
                    }

                    // defining point coordinates of CTM-diagram
                    int i_count = CTMeasurements.Instance.rawDataList.Count;
                    // Caps the sample count at 2000. stepIndex is the ratio of raw samples to that
                    // cap, but never below 1: 5000 samples give 2.5, and 800 samples give 1.
                    int i_select = 2000;
                    i_select = i_select > i_count ? i_count : i_select;
                    float stepIndex = (float)i_count / (float)i_select;
                    stepIndex = Math.Max(1, stepIndex);

                    // отрисовывем предварительные данные, чтобы юзверь не скучал...
                    {
                        // The gray raw trace is drawn only while a run is in progress, that is, in
                        // any state other than DONE or OFF. The k >= n guard keeps the writes
                        // within the array sized from the count read just before.
                        int n = CTMeasurements.Instance.rawDataList.Count;
                        Point[] pr = new Point[n];
                        int k = 0;
                        if (CTMeasurements.Instance.State != CTMeasurements.CTMState.DONE && CTMeasurements.Instance.State != CTMeasurements.CTMState.OFF)
                        {
                            foreach (CTMeasurement m in CTMeasurements.Instance.rawDataList)
                            {
                                if (k >= n) break;
                                int over_x = scaleX(m.Current, 1000);
                                int over_y = scaleY(m.Voltage);
                                // Points are clamped into the plot rectangle so out-of-range
                                // values stay on its border.
                                LimitXY(ref over_x, ref over_y);
                                pr[k++] = new Point(over_x, over_y);
                            }


                            // draw CTM-diagram
                            if (pr.Length > 1)
                            {
                                using (Pen p = new Pen(penGraphLinePrel.PenColor, penGraphLinePrel.Width))
                                {
                                    p.DashStyle = penGraphLinePrel.Style;
                                    gBmp.DrawLines(p, pr);
                                }
                            }
                        }
                    }

                    // Рисуем значения первоначального приближения точки колена IEEE
                    if (showIEEE && CTMeasurements.Instance.foundIEEE)
                    {
                        using (Pen p = new Pen(Color.LightGreen))
                        {
                            p.Width = 3;
                            if (CTMeasurements.Instance.KneePoint.Voltage > 0.0)
                            {
                                DrawTangent(gBmp, CTMeasurements.Instance.KneePoint.Voltage, CTMeasurements.Instance.KneePoint.Current, p);
                                DrawIndicatorLine(gBmp, CTMeasurements.Instance.KneePoint.Voltage, CTMeasurements.Instance.KneePoint.Current, blackBrush, false);
                            }
                        }
                    }

                    // draw CTM-diagram
                    {
                        // The final curve comes from list, not from rawDataList, and it is drawn
                        // in every state, including DONE.
                        int n = CTMeasurements.Instance.list.Count;
                        Point[] pointsArray = new Point[n];
                        using (Pen graphPen = new Pen(SystemColors.Highlight))
                        {
                            {
                                int k = 0;
                                foreach (CTMeasurement m in CTMeasurements.Instance.list)
                                {
                                    int over_x = scaleX(m.Current, 1000);
                                    int over_y = scaleY(m.Voltage);
                                    LimitXY(ref over_x, ref over_y);
                                    pointsArray[k++] = new Point(over_x, over_y);
                                    if (ShowXMark)
                                        gBmp.DrawCross(graphPen, over_x, over_y, 5);
                                }
                            }

                            // draw CTM-diagram
                            if (pointsArray.Length > 1)
                            {
                                using (Pen p = new Pen(penGraphLine.PenColor, penGraphLine.Width))
                                {
                                    p.DashStyle = penGraphLine.Style;
                                    gBmp.DrawLines(p, pointsArray);
                                }
                            }

                            // Blanks the top-left corner and the area right of and below the plot
                            // end. Anything clamped or drawn there is hidden before the axis
                            // labels and arrow heads go on top.
                            using (SolidBrush brush = new SolidBrush(HMISettings.TRAFFIC_WHITE))
                            {
                                gBmp.FillRectangle(brush, 0, 0, xMargin - 1, yMargin + 3);
                                gBmp.FillRectangle(brush, size.Width - xMargin, height - yMargin, size.Width, size.Height);
                            }

                            string text = "U[V]";
                            SizeF txtSize = gBmp.MeasureString(text, HMISettings.font_text_diag);
                            gBmp.DrawString(text, HMISettings.font_text_diag, blackBrush, UTextPos.X - (int)txtSize.Width, UTextPos.Y - (int)txtSize.Height);
                            gBmp.DrawString("I[A]", HMISettings.font_text_diag, blackBrush, ITextPos.X - 10, ITextPos.Y + 10);
                            gBmp.FillPolygon(blackBrush, vArrow);
                            gBmp.FillPolygon(blackBrush, hArrow);
                            // Result overlays appear only from the CALCULATE_RESULT state onward.
                            // The IEC knee shows only the indicator lines and labels, with no
                            // tangent.
                            if (CTMeasurements.Instance.State >= CTMeasurements.CTMState.CALCULATE_RESULT)
                            {
                                if (showIEC)
                                {
                                    if (CTMeasurements.Instance.foundIEC)
                                    {
                                        DrawIndicatorLine(gBmp, CTMeasurements.Instance.KneePoint.Voltage, CTMeasurements.Instance.KneePoint.Current, blackBrush, false);
                                    }
                                }

                                // SelectedIndex indexes ResultPoints here, and SelectPoint only
                                // accepts indices below its count.
                                if (SelectedIndex > -1)
                                    DrawCross(gBmp, SystemColors.Highlight, CTMeasurements.Instance.ResultPoints[SelectedIndex], 12, 2);
                            }

                            // Live voltage and current readout box. It is shown only in
                            // full-screen mode and placed 150 px left of the right edge. With
                            // yMargin 24, the two text rows sit 96 and 72 px above the bottom.
                            if (FullScreen)
                            {
                                using (SolidBrush blackBrush2 = new SolidBrush(HMISettings.TRAFFIC_BLACK))
                                using (SolidBrush whiteBrush = new SolidBrush(Color.White))
                                using (Pen blackPen = new Pen(HMISettings.TRAFFIC_BLACK))
                                {
                                    int textMargin = 4;

                                    string sxu, sxi;
                                    sxu = CTMeasurements.Instance.liveVoltage.ToString("F2") + "V";
                                    sxi = CTMeasurements.Instance.liveCurrent.ToString("F3") + "A";

                                    SizeF xuSize, xiSize;
                                    xuSize = gBmp.MeasureString(sxu, HMISettings.font_extra_feat);
                                    xiSize = gBmp.MeasureString(sxi, HMISettings.font_extra_feat);

                                    // The box is as wide as the wider string plus 4 px on each
                                    // side, and as tall as both rows plus one margin.
                                    float rectW = Math.Max(xuSize.Width, xiSize.Width) + textMargin * 2;
                                    float rectH = xuSize.Height + xiSize.Height + textMargin;

                                    int xrect = width - 150 - textMargin;
                                    int yrect = height - 4 * yMargin - textMargin;

                                    gBmp.FillRectangle(whiteBrush, new Rectangle(xrect, yrect, (int)rectW, (int)rectH));
                                    gBmp.DrawRectangle(blackPen, new Rectangle(xrect, yrect, (int)rectW, (int)rectH));
                                    gBmp.DrawString(sxu, HMISettings.font_extra_feat, blackBrush2, width - 150, height - 4 * yMargin);
                                    gBmp.DrawString(sxi, HMISettings.font_extra_feat, blackBrush2, width - 150, height - 3 * yMargin);
                                }
                            }

                            // The test name goes near the top left. Its Y is yMargin -
                            // ArrowLength, which is 7 px with the default margin.
                            if (!CommonExtensionMethods.IsNullOrEmpty(CTMeasurements.Instance.TestName))
                                DrawStringRectangle(gBmp, CTMeasurements.Instance.TestName, HMISettings.font_text_label, Color.Black, Color.White, 2 * xMargin, (yMargin - ArrowLength));
                            // The live operating point gets a larger blue cross whenever a
                            // measurement is not OFF.
                            if (CTMeasurements.Instance.State != CTMeasurements.CTMState.OFF)
                                DrawCross(gBmp, HMISettings.TRAFFIC_BLUE, new CTMeasurement(CTMeasurements.Instance.liveVoltage, CTMeasurements.Instance.liveCurrent), 15, 2);

                            graphicObj.DrawImage(bmp, 0, 0);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Fills the measured text box with the background colour, then draws the text over it
        /// through the foreground-only overload.
        /// </summary>
        private void DrawStringRectangle(Graphics g, string s, Font font, Color foregroundColor, Color backgroundColor, int x, int y)
        {
            using (SolidBrush backBrush = new SolidBrush(backgroundColor))
            {
                SizeF txtSize = g.MeasureString(s, font);
                g.FillRectangle(backBrush, new Rectangle(x, y, (int)txtSize.Width, (int)txtSize.Height));
                DrawStringRectangle(g, s, font, foregroundColor, x, y);
            }
        }
        private void DrawStringRectangle(Graphics g, string s, Font font, Color foregroundColor, int x, int y)
        {
            using (SolidBrush frontBrush = new SolidBrush(foregroundColor))
            {
                g.DrawString(s, font, frontBrush, (float)x, (float)y);
            }
        }
        /// <summary>
        /// Clamps X into the horizontal plot range [xMargin, width - xMargin].
        /// </summary>
        private int LimitX(int x)
        {
            x = Math.Max(xMargin, x);
            return Math.Min(width - xMargin, x);
        }
        /// <summary>
        /// Clamps Y into [yMargin, height - yMargin]. The top limit uses yMargin, not yMarginTop,
        /// so clamped points may sit slightly above the vertical axis end.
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

        //! Возвращает false полоса x координат за границы графика (4 блока) и не перерисовывается
        private bool DrawGridLineX(Graphics gBmp, SolidBrush blackBrush, Pen p1, Pen p2, int i, int divi1, int divi2)
        {
            int x = scaleX((double)i / divi1, divi2);
            if (x > xMargin && x < width - xMargin)
            {
                // Decade values get a solid black line and a centred label below the baseline
                // showing the current in amps. For example, 1000 is labelled 0.1.
                switch (i)
                {
                    case 1:
                    case 10:
                    case 100:
                    case 1000:
                    case 10000:
                        {
                            StringFormat stringFormat = new StringFormat();
                            stringFormat.LineAlignment = StringAlignment.Center;
                            stringFormat.Alignment = StringAlignment.Center;
                            gBmp.DrawLine(p2, x, yMarginTop, x, height - yMargin);
                            gBmp.DrawString(((double)i / divi1).ToString(), HMISettings.font_text_diag, blackBrush, x, height - yMargin + 11, stringFormat);
                            break;
                        }
                    default:
                        gBmp.DrawLine(p1, x, yMarginTop, x, height - yMargin);
                        break;
                }
            }
            else
                return false;
            return true;
        }

        //! Возвращает false полоса y координат за границы графика (4 блока) и не перерисовывается
        private bool DrawGridLineY(Graphics gBmp, SolidBrush blackBrush, Pen p1, Pen p2, int i, int divi)
        {
            int y = scaleY(i);
            if (y > yMarginTop && y < height - yMargin)
            {
                // Decade values 10, 100 and 1000 V get a black line with a label right-aligned
                // just left of the vertical axis and shifted 10 px down.
                switch (i)
                {
                    case 1:
                    case 10:
                    case 100:
                    case 1000:
                        {
                            {
                                StringFormat stringFormat = new StringFormat();
                                stringFormat.LineAlignment = StringAlignment.Far;
                                stringFormat.Alignment = StringAlignment.Far;
                                gBmp.DrawLine(p2, xMargin, y, width - xMargin, y);
                                gBmp.DrawString(i.ToString(), HMISettings.font_text_diag, blackBrush, xMargin - 3, y + 10, stringFormat);
                            }
                            break;
                        }
                    default:
                        gBmp.DrawLine(p1, xMargin, y, width - xMargin, y);
                        break;
                }
            }
            else
                return false;
            return true;
        }

        /// <summary>
        /// Index-based variant that reads from list and does nothing when the index is past its
        /// end.
        /// </summary>
        private void DrawCross(Graphics g, Color color, int index, int size, int width)
        {
            if (CTMeasurements.Instance.list.Count > index)
                DrawCross(g, color, CTMeasurements.Instance.list[index], size, width);
        }
        private void DrawCross(Graphics g, Color color, int index)
        {
            DrawCross(g, color, index, CrossSize, 2);
        }
        /// <summary>
        /// Converts the measurement to pixels with the same mapping as the curve, then clamps it,
        /// so the cross always sits inside the plot.
        /// </summary>
        private void DrawCross(Graphics g, Color color, CTMeasurement meas, int size, int width)
        {
            using (Pen crossPen = new Pen(color))
            {
                crossPen.Width = width;
                int x = scaleX(meas.Current, 1000);
                int y = scaleY(meas.Voltage);
                LimitXY(ref x, ref y);
                g.DrawCross(crossPen, x, y, size);
            }
        }

        /// <summary>
        /// Draws the tangent at list[index] when that index exists.
        /// </summary>
        private void DrawTangent(Graphics g, int index, Pen p)
        {
            if (CTMeasurements.Instance.list.Count > index)
            {
                double currentI = CTMeasurements.Instance.list[index].Current;
                double voltage = CTMeasurements.Instance.list[index].Voltage;
                DrawTangent(g, voltage, currentI, p);
            }
        }
        /// <summary>
        /// Draws the knee mark at (current, voltage) as two crossing segments. The first runs along
        /// the screen direction between points at 1/3 and 3 times the knee values, scaled by S and
        /// T. The second is perpendicular to it and 1.2/3 as long. Both are needed to be positive
        /// because of the log mapping.
        /// </summary>
        private void DrawTangent(Graphics g, double voltage, double current, Pen p)
        {
            if ((voltage > 0) && (current > 0))
            {
                double x1, y1, y2, x2;

                double KneePointFactor = 1.2;
                double lineWidth = 3;

                // IEEE45 uses equal factors. Otherwise cos 30° ≈ 0.866 and sin 30° = 0.5 tilt the
                // direction, so the voltage spread is 1.5 against about 2.6 for current.
                double S = CTMeasurements.Instance.KneeType == CTMeasurements.CTMKneeType.IEEE45 ? 1 : Math.Cos(Math.PI / 6);
                double T = CTMeasurements.Instance.KneeType == CTMeasurements.CTMKneeType.IEEE45 ? 1 : Math.Sin(Math.PI / 6);

                // Voltages below 1 V are raised to 1, keeping log10 at or above zero so the points
                // stay on or above the baseline.
                y1 = scaleY(Math.Max(voltage, 1));
                x1 = scaleX(current, 1000);
                y2 = scaleY(Math.Max(voltage / (lineWidth * T), 1));
                x2 = scaleX(current / (lineWidth * S), 1000);

                double x3 = scaleX(current * (lineWidth * S), 1000);
                double y3 = scaleY(Math.Max(voltage * (lineWidth * T), 1));


                // Half the pixel difference between the outer points gives the first segment,
                // centred on the knee.
                int dX1 = (int)((x3 - x2) / 2);
                int dY1 = (int)((y3 - y2) / 2);
                // first line
                g.DrawLine(p, (int)x1 + dX1, (int)y1 + dY1, (int)x1 - dX1, (int)y1 - dY1);

                // Rotating (dX, dY) by 90° as (-dY, dX) gives the perpendicular. Scaling by 1.2/3
                // = 0.4 makes it 40% of the first segment.
                int dX2 = (int)((x3 - x2) / 2 * (KneePointFactor / lineWidth));
                int dY2 = (int)((y3 - y2) / 2 * (KneePointFactor / lineWidth));
                // second line
                g.DrawLine(p, (int)x1 - dY2, (int)y1 + dX2, (int)x1 + dY2, (int)y1 - dX2);
            }
        }

        /// <summary>
        /// Draws lines from the vertical axis across to the knee and from the baseline up to it.
        /// Unless preliminary is set, it adds labels: volts ("F2") above the horizontal line
        /// starting at one fifth of the current, and amps ("F3") 5 px right of the vertical line at
        /// the height of voltage/1.2.
        /// </summary>
        private void DrawIndicatorLine(Graphics gBmp, double Voltage, double Current, Brush textBrush, bool preliminary)
        {
            using (Pen p = new Pen(axisPen.PenColor, axisPen.Width))
            {
                p.DashStyle = axisPen.Style;
                p.Width = 2;
                gBmp.DrawLine(p, xMargin, scaleY(Voltage), scaleX(Current, 1000), scaleY(Voltage));
                gBmp.DrawLine(p, scaleX(Current, 1000), height - yMargin, scaleX(Current, 1000), scaleY(Voltage));
            }

            if (!preliminary)
            {
                Font f = new Font("Tahoma", 16, FontStyle.Bold);
                string sVoltage = Voltage.ToString("F2") + "V";
                string sCurrent = Current.ToString("F3") + "A";
                SizeF voltageSize = gBmp.MeasureString(sVoltage, f);
                SizeF currentSize = gBmp.MeasureString(sCurrent, f);
                gBmp.DrawString(sVoltage, f, textBrush, scaleX(Current / 5, 1000), (int)(scaleY(Voltage) - voltageSize.Height));
                gBmp.DrawString(sCurrent, f, textBrush, scaleX(Current, 1000) + 5, scaleY(Voltage / 1.2));
            }

        }
        /// <summary>
        /// Index variant reading from list, skipped when the index is out of range.
        /// </summary>
        private void DrawIndicatorLine(Graphics gBmp, int index, Brush textBrush, bool preliminary)
        {
            if (CTMeasurements.Instance.list.Count > index)
                DrawIndicatorLine(gBmp, CTMeasurements.Instance.list[index].Voltage, CTMeasurements.Instance.list[index].Current, textBrush, preliminary);
        }

        #endregion

        #region CTM Properties

        /// <summary>
        /// Manual axis overrides. Any later UpdateScale call, from Clear or a data update, replaces
        /// them.
        /// </summary>
        public void SetScaleVoltage(int VoltageMax)
        {
            yMax = VoltageMax;
            customRefresh();
        }
        public void SetScaleCurrent(int CurrentMax)
        {
            xMax = CurrentMax;
            customRefresh();
        }

        /// <summary>
        /// Selection is accepted only once the measurement reaches DONE or a later state and the
        /// index exists in ResultPoints. Other calls leave the current selection and the display
        /// unchanged.
        /// </summary>
        public void SelectPoint(int Index)
        {
            if (CTMeasurements.Instance.State >= CTMeasurements.CTMState.DONE && CTMeasurements.Instance.ResultPoints.Count > Index)
            {
                SelectedIndex = Index;
                customRefresh();
            }
        }

        /// <summary>
        /// Doubles StartValue until it is at least currentMax. For example, a maximum of 130 from a
        /// start of 100 gives 200, and a maximum of 80 keeps 100.
        /// </summary>
        private double NextHigherScale(double currentMax, double StartValue)
        {            
            while (currentMax > StartValue)
                StartValue *= 2;
            return StartValue;
        }

        public AutoScalingMode SelectedScaleMode { get; set; }

        #endregion

        #region ICTMeasurement Members

        /// <summary>
        /// The passed list is not read. The new scale and the repaint both come from the
        /// CTMeasurements singleton.
        /// </summary>
        public void UpdateCTMagnetizationValues(List<CTMeasurement> measurementValues)
        {
            UpdateScale();
            customRefresh();
        }

        /// <summary>
        /// Every state change repaints through this one path, wrapped in InvokeIfRequired.
        /// </summary>
        private void customRefresh()
        {
            this.InvokeIfRequired(c => this.Refresh());
        }
        public void CustomRefresh()
        {
            customRefresh();
        }
        /// <summary>
        /// Sets the axis ranges from the measured maxima. The log modes use 5 times the maximum so
        /// the curve ends a bit below the top of the axis; e.g. 200 V gives yMax 1000, about 0.7
        /// decade headroom.
        /// </summary>
        private void UpdateScale()
        {
            // AUTOSCALE and any unlisted mode use the raw maxima, and AUTOSCALE2 adds 10%. NEAREST
            // doubles the previous range up to the maxima, capped at 900 V and 10 A. MAX fixes 900
            // V and 5 A.
            switch (SelectedScaleMode)
            {
                default:
                    {
                        yMax = CTMeasurements.Instance.maxMeasV;
                        xMax = CTMeasurements.Instance.maxMeasC;
                        break;
                    }
                case AutoScalingMode.AUTOSCALE2:
                    {
                        yMax = CTMeasurements.Instance.maxMeasV * 1.1;
                        xMax = CTMeasurements.Instance.maxMeasC * 1.1;

                        break;
                    }
                case AutoScalingMode.AUTOSCALE_LOG:
                    {
                        yMax = CTMeasurements.Instance.maxMeasV * 5.0;
                        xMax = CTMeasurements.Instance.maxMeasC * 5.0;
                        break;
                    }
                case AutoScalingMode.AUTOSCALE_LOG_FIXED:
                    {
                        // Fixed-ratio mode keeps xMax at yMax/100 and lets the larger demand win.
                        // For example, 200 V and 0.5 A give max(1000, 250) = 1000 V and 10 A.
                        yMax = Math.Max(CTMeasurements.Instance.maxMeasV * 5.0, CTMeasurements.Instance.maxMeasC * 500.0);
                        xMax = yMax / 100.0;
                        break;
                    }
                case AutoScalingMode.NEAREST:
                    {
                        yMax = Math.Min(NextHigherScale(CTMeasurements.Instance.maxMeasV, yMax), 900);
                        xMax = Math.Min(NextHigherScale(CTMeasurements.Instance.maxMeasC, xMax), 10);
                        break;
                    }
                case AutoScalingMode.MAX:
                    {
                        yMax = 900;
                        xMax = 5.0;
                        break;
                    }
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// A compact instance opens a modal full-screen view sized to the effective screen,
        /// carrying over the current IEC/IEEE choice. A full-screen instance instead unregisters
        /// from measurement updates and disposes itself.
        /// </summary>
        private void CTMagnetizationDiagram_Click(object sender, EventArgs e)
        {
            if (!FullScreen)
            {
                Size screen = HMISettings.effective_screensize;
                this.InvokeIfRequired(c =>
                {
                    using (var form = new Form_CTMagnetization(screen, parentApplication, showIEC, showIEEE))
                        form.ShowDialog();
                });
            }
            else
            {
                // Unregistering before Dispose stops the singleton from calling a disposed
                // control.
                CTMeasurements.Instance.UnRegister(this);
                this.Dispose();
            }
        }
        #endregion
    }
}
