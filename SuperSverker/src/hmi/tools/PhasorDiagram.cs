/*
 * A Windows Forms control that draws generator phasors as arrows inside a circle, with a scale and
 * labels supplied by PhasorDiagramHandler. The constructor fixes the circle's size and position
 * from the parent size. UpdateGeneratorPhases converts each generator's phase and amplitude into
 * values stored in the handler and forces a repaint. onPaint then renders everything into an
 * off-screen bitmap and copies it to the screen in one call. Clicking the control opens a modal
 * larger view that shares the same handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SuperSverker.hmi.applications.GeneratorItems;
using SuperSverker.hmi.tools.Diagram;

namespace SuperSverker.hmi.tools
{
    /// <summary>
    /// @brief User control for showing the phases of the generators.
    /// </summary>
    public class PhasorDiagram : UserControl
    {
        /// <summary>
        /// Number of supported generators
        /// </summary>
        private const int numof_generators = 6;

        /// <summary>
        /// Graphics object for draing.
        /// </summary>
        private Graphics graphicObj;

        /// <summary>
        /// Diagonal of the bounding box
        /// </summary>
        private Int32 diagonal;

        /// <summary>
        /// Upper left position of the bounding box
        /// </summary>
        private Point position;

        /// <summary>
        /// Center point of the bounding box
        /// </summary>
        private Point origin;

        /// <summary>
        /// width of the control
        /// </summary>
        private Int32 Width;

        /// <summary>
        /// Height of the control
        /// </summary>
        private Int32 Hight;

        /// <summary>
        /// BackgroundColor of the phasor diagram.
        /// </summary>
        private Color diagramBackground = HMISettings.TRAFFIC_WHITE;

        /// <summary>
        /// Bitmap used for drawing
        /// </summary>
        private Bitmap bmp;

        /// <summary>
        /// List with information about active generator in diagram.
        /// </summary>
        private Dictionary<string, double> inactiveCoordinates = new Dictionary<string,double>();

        /// <summary>
        /// Handler for the phasor items.
        /// </summary>
        PhasorDiagramHandler diagramHandler;

        /// <summary>
        /// Designer components.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Constructor of the user control
        /// </summary>
        /// <param name="parent">Size of the parent object</param>
        /// <param name="generators">List with the supported generators</param>
        public PhasorDiagram(Size parent, List<GeneratorType> generators)
		{
            
			// Also hooks Paint to onPaint and Click to uc_PhasorView_Click.
			InitializeComponent();

            // These are the class's own fields, which hide the inherited Width. The geometry below
            // uses the parent size passed in, not the control's designer size.
            Width = parent.Width;
            Hight = parent.Height;

            int w = Width;
            int h = Hight;

            // Reduces the size to a square side: the smaller of width and height.
            if (w < h)
            {
                h = w;
            }
            else
            {
                w = h;
            }
                                          
            // The bitmap covers the whole parent size, and onPaint redraws all of it each time.
            bmp = new Bitmap(Width, Hight, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            diagramHandler = new PhasorDiagramHandler(generators);

            // The circle diameter is 95% of the square side and the top offset is 2% of it;
            // Convert.ToInt32 rounds to nearest. For a 280×228 parent, the side is 228, the
            // diameter 216.6 → 217 and the offset 4.56 → 5.
            double percent_size = (w/100.0)*95.0;
            int sizeCircle = Convert.ToInt32(percent_size);

            // Horizontal space left over by the circle, halved below to center it: 280 − 217 = 63,
            // so position.X is 31.
            int centerX = (parent.Width - sizeCircle);
            double percent_hight = ((h/100.0)*2);
            int posY = Convert.ToInt32(percent_hight);

            diagonal = sizeCircle;
            position = new Point(centerX / 2, posY);
            // Center of the circle and common tail of every phasor. With the numbers above, 31 +
            // 108 and 5 + 108 give (139, 113), because diagonal / 2 is integer division.
            origin = new Point((position.X + diagonal / 2), (position.Y + diagonal / 2));
		}

        /// <summary>
        /// Drawing routine for the generator phasor.
        /// </summary>
        private void DrawPhasor(Graphics graphicObj, 
                                GeneratorItem generatorItem, 
                                SolidBrush residulaVoltageBrush,
                                Pen residualVoltagePen, 
                                Pen voltagePen, 
                                Pen currentPen, 
                                int x, 
                                int y, 
                                int xp, 
                                int yp)
        {
            // Residual voltage phasors use the red pen, current phasors the blue pen, and all
            // others the yellow voltage pen.
            if (generatorItem is ResidualVoltageGeneratorItem)
            {
                if (generatorItem.Amplitude > 0)
                {
                    graphicObj.DrawLine(residualVoltagePen, x, y, xp, yp);
                }
                else
                {
                    // A residual voltage with amplitude 0 or less is shown as a filled dot at the
                    // center, whose radius equals the pen width, and the passed coordinates are
                    // ignored. With the width of 4 set in onPaint, that is an 8×8 circle.
                    int idSize = (int)residualVoltagePen.Width;
                    graphicObj.FillEllipse(residulaVoltageBrush, (origin.X - idSize), (origin.Y - idSize), (idSize*2), (idSize*2));
                }
        
            }   /* ResidualVoltageGeneratorItem */
            else
            {
                if (generatorItem is CurrentGeneratorItem)
                {
                    graphicObj.DrawLine(currentPen, x, y, xp, yp);
                }
                else
                {
                    graphicObj.DrawLine(voltagePen, x, y, xp, yp);
                }
            }
        }   /* DrawPhasor */

        /// <summary>
        /// Draw the phasor diagram
        /// </summary>
        private void onPaint(object sender, PaintEventArgs e)
        {
            graphicObj = e.Graphics;
            
            // Everything is drawn into bmp first and copied to the control once at the end.
            // Together with the empty OnPaintBackground, this means only finished frames reach the
            // screen.
            using (Graphics g = Graphics.FromImage(bmp))
            {
                
                using (SolidBrush backGroud = new SolidBrush(this.diagramBackground))
                {
                    using (Pen pg2 = new Pen(HMISettings.TRAFFIC_BLACK, 2))
                    {
                        using (SolidBrush sb = new SolidBrush(HMISettings.TRAFFIC_BLACK))
                        {
                            using (SolidBrush sb_blue = new SolidBrush(HMISettings.TRAFFIC_BLUE))
                            {
                                using (SolidBrush sb_yellow = new SolidBrush(HMISettings.TRAFFIC_YELLOW))
                                {
                                    using (SolidBrush sb_red = new SolidBrush(HMISettings.TRAFFIC_RED))
                                    {
                                        using (Pen p_current = new Pen(HMISettings.TRAFFIC_BLUE))
                                        {
                                            using (Pen p_voltage = new Pen(HMISettings.TRAFFIC_YELLOW))
                                            {
                                                using (Pen p_residualVoltage = new Pen(HMISettings.TRAFFIC_RED))
                                                {
                                                    // Clearing to the control's background color wipes
                                                    // the previous frame, including old phasors.
                                                    g.Clear(HMISettings.LIGHT_BLUE);
                                                    //Draw the diagram background circle.
                                                    Rectangle rectDiagram = new Rectangle(position.X, position.Y, diagonal, diagonal);

                                                    // Pens start at width 1 and are recreated on every
                                                    // paint. These increments therefore give fixed
                                                    // widths of 3, 3 and 4 rather than growing with each
                                                    // repaint.
                                                    p_current.Width += 2;   //tjock amper
                                                    p_voltage.Width += 2;
                                                    p_residualVoltage.Width += 3;

                                                    g.FillEllipse(backGroud, rectDiagram);
                                                    g.DrawEllipse(pg2, rectDiagram);

                                                    // The handler computes the scale and label positions
                                                    // from the center and radius, so they follow the
                                                    // geometry set in the constructor.
                                                    diagramHandler.DrawScale(g, this.origin, this.diagonal / 2);

                                                    foreach (TextItem textItem in diagramHandler.GetTextPositions(origin, diagonal / 2, HMISettings.font_text_diag))
                                                    {
                                                        Size w = textItem.GetTextSize(HMISettings.font_text_diag);
                                                        Point pw = textItem.ItemPoint;
                                                        // Centers each label on its ItemPoint by moving back
                                                        // half of its measured size.
                                                        Rectangle textRect = new Rectangle(pw.X - w.Width / 2, textItem.ItemPoint.Y - w.Height / 2, w.Width, w.Height);
                                                        g.DrawString(textItem.Item.Name,
                                                                        HMISettings.font_text_diag,
                                                                        sb,
                                                                        textRect);
                                                    }   /* foreach */

                                                    List<GeneratorType> generators = diagramHandler.GeneratorList;

                                                    Dictionary<string, Rectangle> textPosition = new Dictionary<string, Rectangle>();
                                                    GeneratorItem generator;
                                                    for (int index = 0; index < generators.Count; ++index)
                                                    {
                                                        // Items are looked up by NameId in the order of the
                                                        // handler's generator list; inactive items are
                                                        // skipped entirely.
                                                        generator = diagramHandler[generators[index].NameId];
                                                        if (generator.Active)
                                                        {
                                                            // The tip lies AmplitudePercent times the radius
                                                            // away from the center. y is subtracted because
                                                            // screen y grows downward, so positive angles turn
                                                            // counterclockwise. For example, AmplitudePercent 1
                                                            // at angle π/2, with center (139, 113) and radius
                                                            // 108, puts the tip at (139, 5), the top of the
                                                            // circle.
                                                            int x = Convert.ToInt32(this.origin.X + generator.AmplitudePercent * (this.diagonal / 2) * Math.Cos(generator.Angle));
                                                            int y = Convert.ToInt32(this.origin.Y - generator.AmplitudePercent * (this.diagonal / 2) * Math.Sin(generator.Angle));

                                                            DrawPhasor( g, generator, sb_red,
                                                                        p_residualVoltage, p_voltage, p_current,
                                                                        this.origin.X, this.origin.Y, x, y);

                                                            // Xp1
                                                            int xp1 = Convert.ToInt32(x + 15 * Math.Cos((3 * Math.PI / 4) + generator.Angle));
                                                            // First arrowhead stroke: 15 pixels from the tip, at
                                                            // the phasor angle plus 135°, angled back toward the
                                                            // shaft.
                                                            int yp1 = Convert.ToInt32(y - 15 * Math.Sin((3 * Math.PI / 4) + generator.Angle));

                                                            DrawPhasor( g, generator, sb_red,
                                                                        p_residualVoltage, p_voltage, p_current,
                                                                        x, y, xp1, yp1);

                                                            // Xp2
                                                            int xp2 = Convert.ToInt32(x + 15 * Math.Cos((5 * Math.PI / 4) + generator.Angle));
                                                            // Second stroke, at the phasor angle plus 225°,
                                                            // mirrors the first about the shaft to complete the
                                                            // arrowhead.
                                                            int yp2 = Convert.ToInt32(y - 15 * Math.Sin((5 * Math.PI / 4) + generator.Angle));

                                                            DrawPhasor( g, generator, sb_red,
                                                                        p_residualVoltage, p_voltage, p_current,
                                                                        x, y, xp2, yp2);
                                                        }
                                                    }   /* for */
                                                }   /* using pen */
                                            }   /* Using pen */
                                        }   /* using p_cur */
                                    }   /* using sb_red */
                                }   /* using sb_yellow */
                            }   /* using sb_blue */
                        }   /* using sb */
                    } /* using pen */
                }   /* using backGroud */
            }   /* using g */

            // Copies the finished frame onto the control at its top-left corner.
            graphicObj.DrawImage(bmp, 0, 0);
        }   /* onPaint */

        /// <summary>
        /// Inherited method
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            //Solution to avoid that the backgroud is repaint by base onPaint call
        }   /* OnPaintBackgroud */

        /// <summary>
        /// call reroutine to open detailled view of the diagram 
        /// </summary>
        private void uc_PhasorView_Click(Object sender, System.EventArgs e)
        {
            // Opens a modal view sized to HMISettings.effective_screensize that receives this
            // control's diagramHandler, so both show the same generator items. ShowDialog blocks
            // until that view closes.
            Size screenSize = HMISettings.effective_screensize;
            Form_PhasorDiagram phasorDiagram = new Form_PhasorDiagram(screenSize, diagramHandler);
            phasorDiagram.ShowDialog();
        }   /* uc-phasorView_Click */

        /// <summary>
        /// Updates the Control 
        /// </summary>
        /// <param name="generators">List of generators and their values</param>
        public void UpdateGeneratorPhases(List<GeneratorType> generators)
        {
            double amplitude;
            double phase;
            double frequency;
            
            foreach(GeneratorType item in generators)
            {
                amplitude = item.Amplitude;
                phase = item.Phase;
                frequency = item.Frequency;

                // The condition reduces to a positive frequency or any residual voltage item.
                // Those items get new values, and the rest are set inactive.
                if (frequency > 0 || (frequency <= 0 && item is ResidualVoltageType))
                {
                    // Phase arrives in degrees, is rounded to three decimals and then converted to
                    // radians: 120.00049° becomes 120.0° and then about 2.0944 rad.
                    double angle = Math.Round(phase, 3);
                    angle = (angle * Math.PI) / 180.0;

                    // UpdateGeneratorItem receives the amplitude rounded to three decimals.
                    double amp = Math.Round(amplitude, 3);

                    diagramHandler.UpdateGeneratorItem(item.NameId, item.Active, amp, angle);
                }
                else
                {
                    // A generator with zero or negative frequency is hidden by marking it
                    // inactive, while its stored amplitude and angle stay unchanged.
                    GeneratorItem generatorIt = diagramHandler[item.NameId];
                    diagramHandler.UpdateGeneratorItem(item.NameId, false, generatorIt.Amplitude, generatorIt.Angle);
                }
            }
            // Refresh repaints immediately, so onPaint runs before this method returns.
            this.Refresh();
        }   /* UpdateGeneratorPhases */

        /// <summary>
        /// Disable and enable diagram.
        /// </summary>
        /// <param name="disable">true to disable diagram
        /// false to enable the diagram.</param>
        public void DisableDiagram(Boolean disable)
        {
            // Sets Enabled to the opposite of disable. A disabled control does not raise Click, so
            // the detail view cannot be opened while disabled.
            if (disable)
            {
                this.Enabled = false;
            }
            else
            {
                this.Enabled = true;
            }
        }   /* DisableDiagram */
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The designer components are released only when called with disposing true.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }   /* if */
            }   /* if */
            
            base.Dispose( disposing );
        }   /* dispose */

        /// <summary>
        /// Required method for Designer support 
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PhasorDiagram
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = HMISettings.LIGHT_BLUE;
            this.Name = "PhasorDiagram";
            this.Size = new System.Drawing.Size(280, 228);
            
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.onPaint);
            this.Click += new System.EventHandler(this.uc_PhasorView_Click);

            this.ResumeLayout(false);
        }   /* initializeComponent() */
    }   /* class */
}   /* namespace */
