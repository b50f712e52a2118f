/*
 * Shows a borderless form that lists each active generator's name, amplitude and angle, and paints
 * those generators as arrows on a circular phasor dial. The constructor builds the text list once
 * from the PhasorDiagramHandler. OnPaint redoes all geometry from the form height on every paint.
 * It draws the dial, lets the handler draw the scale, draws each active generator through
 * DrawPhasor, and finally draws name labels at points the handler returns. The origin field is
 * written in OnPaint and read by DrawPhasor, so DrawPhasor depends on a paint having set it first.
 * Clicking the form closes it.
 */
namespace SuperSverker.hmi.tools
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Languages;
    using SuperSverker.hmi.applications.GeneratorItems;
    using SuperSverker.hmi.tools.Diagram;

    public class Form_PhasorDiagram : Form
    {
        private const int numof_generators = 6;
        private Graphics graphicObj;
        /// <summary>
        /// Dial size in pixels; set to the outer diameter for the scale, then reduced by 4 so the
        /// phasor lengths use the inner white disc.
        /// </summary>
        private int diagonal;
        private PhasorDiagramHandler m_DiagramHandler;
        private Point position;
        /// <summary>
        /// Dial centre, recomputed each paint; DrawPhasor uses it to place the zero-amplitude
        /// residual-voltage dot.
        /// </summary>
        private Point origin;
        private IContainer components;
        private Label label_title;
        private Label labelGeneratorInfo;

        public Form_PhasorDiagram(Size size, PhasorDiagramHandler diagramHandler)
        {
            InitializeComponent();

            label_title.Text = Translate.T("GENERATOR PHASES");

            string groupinfo = String.Empty;

            m_DiagramHandler = diagramHandler;

            for (int i = 0; i < m_DiagramHandler.Count; i++)
            {
                GeneratorItem generator = m_DiagramHandler[i];
                if (generator.Active)
                {
                    // Each active generator adds one line: name, tab, amplitude, "A" for current
                    // items or "V" otherwise, tab, then the angle in degrees.
                    groupinfo += generator.Name + ":" + '\t';
                    groupinfo += generator.Amplitude;
                    groupinfo += (generator is CurrentGeneratorItem) ? "A" + "\t" : "V" + "\t";
                    // Angle is held in radians and shown in degrees rounded to 3 places, e.g.
                    // 2.0944 rad becomes 120.0°.
                    groupinfo += Math.Round(generator.Angle * 180 / Math.PI, 3);
                    groupinfo += "°";
                    groupinfo += System.Environment.NewLine;
                }
            }
            labelGeneratorInfo.Text = groupinfo;

            this.Refresh();
        }
        /// <summary>
        /// Picks how to draw one segment from the item type. Residual-voltage items with amplitude
        /// above 0 get a red line, and those at or below 0 get a filled dot at origin whatever x
        /// and y are. Current items use currentPen, and all other items use voltagePen.
        /// </summary>
        private void DrawPhasor(Graphics graphicObj, GeneratorItem generatorItem, SolidBrush residulaVoltageBrush, Pen residualVoltagePen, Pen voltagePen, Pen currentPen, int x, int y, int xp, int yp)
        {

            if (generatorItem is ResidualVoltageGeneratorItem)
            {
                if (generatorItem.Amplitude > 0)
                {
                    graphicObj.DrawLine(residualVoltagePen, x, y, xp, yp);
                }
                else
                {
                    // The dot's radius equals the pen width; OnPaint widens the red pen from 1 to
                    // 3, giving a 6-pixel dot.
                    int size = (int)residualVoltagePen.Width;
                    graphicObj.FillEllipse(residulaVoltageBrush, origin.X - size, origin.Y - size, size * 2, size * 2);
                }

            }
            else
            {
                graphicObj.DrawLine((generatorItem is CurrentGeneratorItem) ? currentPen : voltagePen, x, y, xp, yp);

            }

        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            graphicObj = e.Graphics;

            using (SolidBrush sb = new SolidBrush(Color.Black))
            using (SolidBrush sb_w = new SolidBrush(HMISettings.TRAFFIC_WHITE))
            using (SolidBrush sb_b = new SolidBrush(HMISettings.TRAFFIC_BLACK))
            using (SolidBrush sb_blue = new SolidBrush(HMISettings.TRAFFIC_BLUE))
            using (SolidBrush sb_yellow = new SolidBrush(HMISettings.TRAFFIC_YELLOW))
            using (SolidBrush sb_red = new SolidBrush(HMISettings.TRAFFIC_RED))
            using (Pen pen_blue = new Pen(HMISettings.TRAFFIC_BLUE))
            using (Pen pen_yellow = new Pen(HMISettings.TRAFFIC_YELLOW))
            using (Pen pen_red = new Pen(HMISettings.TRAFFIC_RED))
            {
                // Create rectangle for ellipse.
                int m = Convert.ToInt32(this.Size.Height / 100.0 * 80.0);
                // m is 80% of the form height, and x centres that square in the height minus 25
                // pixels. For example, a height of 480 gives m=384, x=y=35 and origin=(227,227).
                int x = (this.Size.Height - 25 - m) / 2;
                int y = x;
                
                this.diagonal = m;
                position = new Point(x, y);
                origin = new Point(position.X + diagonal / 2, position.Y + diagonal / 2);
                              
                Rectangle rect = new Rectangle(position.X,position.Y, diagonal, diagonal);
                // The inner disc is inset by 2 pixels per side, so the black fill shows as a
                // 2-pixel ring.
                Rectangle rect2 = new Rectangle(position.X+2, position.Y+2, diagonal-4, diagonal-4);

                // Blue and red are widened by 2 from the default width of 1; yellow copies blue so
                // that voltage and current lines match.
                pen_blue.Width = pen_blue.Width + 2;
                pen_yellow.Width = pen_blue.Width;
                pen_red.Width = pen_red.Width + 2;                
                
                // Fill -->
                graphicObj.FillEllipse(sb, rect);
                graphicObj.FillEllipse(sb_w, rect2);
                // Degree labels sit right, top, left and bottom, matching the phasor convention of
                // 0 to the right and 90 up.
                graphicObj.DrawString("0", HMISettings.font_text_label, sb_b, rect.X + rect.Width + 5, rect.Y + rect.Height / 2 - 12);
                graphicObj.DrawString("90", HMISettings.font_text_label, sb_b, rect.X + rect.Width / 2 - 8, rect.Y - 23);
                graphicObj.DrawString("180", HMISettings.font_text_label, sb_b, rect.X - 30, rect.Y + rect.Height / 2 - 12);
                graphicObj.DrawString("270", HMISettings.font_text_label, sb_b, rect.X + rect.Width / 2 - 15, rect.Y + rect.Height + 2);
                //--> end

                m_DiagramHandler.DrawScale(graphicObj, origin, diagonal / 2);
                
                // Shrinking after DrawScale makes an AmplitudePercent of 1 reach the inner edge of
                // the white disc.
                diagonal = m - 4;

                List<GeneratorType> generatorList = m_DiagramHandler.GeneratorList;
                for (int i = 0; i < generatorList.Count; i++)
                {
                    // Items are fetched by each GeneratorType's NameId, so the drawing order
                    // follows GeneratorList.
                    GeneratorItem aItem = m_DiagramHandler[generatorList[i].NameId];
                    if (aItem.Active)      
                    {
                        // Screen y grows downward, so sine is subtracted to make positive angles
                        // turn counterclockwise. For example, a radius of 190, angle 0 and percent
                        // 0.5 give a tip at (322,227).
                        int xp = Convert.ToInt32((origin.X + aItem.AmplitudePercent * (diagonal / 2) * System.Math.Cos(aItem.Angle)));
                        int yp = Convert.ToInt32((origin.Y - aItem.AmplitudePercent * (diagonal / 2) * System.Math.Sin(aItem.Angle)));

                        // "Arrow head"
                        DrawPhasor(graphicObj, aItem, sb_red, pen_red, pen_yellow, pen_blue, origin.X, origin.Y, xp, yp);
                        // The arrow head is two 15-pixel strokes from the tip at angle+135° and
                        // angle+225°. At angle 0 they end near (xp-11, yp-11) and (xp-11, yp+11).
                        int x1 = Convert.ToInt32((xp + 15.0 * System.Math.Cos(3.0 * System.Math.PI / 4.0 + aItem.Angle)));
                        int y1 = Convert.ToInt32(yp - 15.0 * System.Math.Sin(3.0 * System.Math.PI / 4.0 + aItem.Angle));
                        DrawPhasor(graphicObj, aItem, sb_red, pen_red, pen_yellow, pen_blue, xp, yp, x1, y1);
                        int x2 = Convert.ToInt32((xp + 15.0 * System.Math.Cos(System.Math.PI + System.Math.PI / 4.0 + aItem.Angle)));
                        int y2 = Convert.ToInt32(yp -  15.0 * System.Math.Sin(System.Math.PI + System.Math.PI / 4.0 +aItem.Angle));
                        DrawPhasor(graphicObj, aItem, sb_red, pen_red, pen_yellow, pen_blue, xp, yp, x2, y2);

                    }

                }
                //set at end to not draw over the yellow and blue vectors
                foreach (TextItem generator in m_DiagramHandler.GetTextPositions(origin,diagonal/2,HMISettings.font_text_label))
                {
                    // Each name is centred on the point the handler supplies for it.
                    Size s = generator.GetTextSize(HMISettings.font_text_label);
                    Point tpos = generator.ItemPoint;
                    Rectangle textRect = new Rectangle(tpos.X - s.Width / 2, generator.ItemPoint.Y - s.Height / 2,
                                                s.Width, s.Height);
                    
                    graphicObj.DrawString(generator.Item.Name, HMISettings.font_text_label, sb_b, textRect);    
                }
             
            }
        }
        #region Eventhandlers
        private void form_phasor_Click(object sender, EventArgs e)
        {
            this.Close();
        }
       
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Fixes the title and info labels on the right of a 640x480 client area; the constructor
        /// overwrites both label texts.
        /// </summary>
        private void InitializeComponent()
        {
            this.label_title = new System.Windows.Forms.Label();
            this.labelGeneratorInfo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label_title
            // 
            this.label_title.BackColor = System.Drawing.Color.Black;
            this.label_title.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label_title.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.label_title.Location = new System.Drawing.Point(432, 9);
            this.label_title.Name = "label_title";
            this.label_title.Size = new System.Drawing.Size(201, 29);
            this.label_title.Text = "Generator Phases";
            this.label_title.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelGeneratorInfo
            // 
            this.labelGeneratorInfo.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.labelGeneratorInfo.Location = new System.Drawing.Point(439, 38);
            this.labelGeneratorInfo.Name = "labelGeneratorInfo";
            this.labelGeneratorInfo.Size = new System.Drawing.Size(195, 160);
            this.labelGeneratorInfo.Text = "IIIIIIIIIIIIIIIIIIIIIIIIIIIIIIIIIIIIIIIIIIIIIIIIIIUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUUU";
            // 
            // Form_PhasorDiagram
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.FromArgb(197, 211, 215);
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.ControlBox = false;
            this.Controls.Add(this.labelGeneratorInfo);
            this.Controls.Add(this.label_title);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MinimizeBox = false;
            this.Name = "Form_PhasorDiagram";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "form_phasor";
            this.Click += new System.EventHandler(this.form_phasor_Click);
            this.ResumeLayout(false);
        }
    }
}
