/*
 * Draws two centered text rows in one shared 14-point font, the upper at y 0 and the lower at y
 * 22. Setting RowUpper or RowLower to a new string invalidates the control, and OnPaint then
 * renders both rows into an off-screen bitmap before copying it to the screen in one step. Ix is
 * only stored and plays no part in drawing.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace GardeRix.hmi
{
	/// <summary>
	/// Used to create a double line text label
	/// on a single button.
	/// </summary>
	public class TwoRowDisp : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Static, so every instance shares one font, whose family comes from a throwaway TextBox's
        /// default font.
        /// </summary>
        public static Font font_text_label = new Font(new TextBox().Font.Name, 14, FontStyle.Regular);

        private System.ComponentModel.IContainer components;

   		private string upper = "- - -";
		private string lower = "- - -";
        private int ix=0;

   		public TwoRowDisp()
		{
			InitializeComponent();
		}

   		public string RowUpper
		{
			get { return upper;}
			set 
			{ 
				// Assigning the same string again triggers no repaint.
				if (value == upper) return;
				upper = value;
                base.Invalidate();
			}
		}

        public string RowLower
		{
			get { return lower;}
			set 
			{ 
				if (value == lower) return;
				lower = value;
				base.Invalidate();
			}
		}

        public int Ix
        {
            get { return ix; }
            set { ix = value; }
        }

        /// <summary>
        /// Left empty because OnPaint covers the whole area with BackColor itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

        protected override void OnPaint(PaintEventArgs e)
		{
			using( Image bmp = new Bitmap(Width,Height))
			using( Graphics graph = Graphics.FromImage(bmp))
			using( SolidBrush brush = new SolidBrush(this.ForeColor))
			{
				graph.Clear(this.BackColor);
                // Centers the row: a 60-pixel-wide text in the 152-pixel default width starts at
                // (152 - 60) / 2 = 46. Text wider than the control gets a negative offset.
                int ofs = (Width - pixWidth(RowUpper)) / 2;
                graph.DrawString(this.RowUpper, font_text_label, brush, ofs, 0);

                ofs = (Width - pixWidth(RowLower)) / 2;
                graph.DrawString(this.RowLower,font_text_label, brush, ofs, 22);

				e.Graphics.DrawImage(bmp,0,0);
			}
		}

        /// <summary>
        /// Measures with the same font OnPaint draws with, creating a Graphics for each call, and
        /// truncates the width to whole pixels.
        /// </summary>
        int pixWidth(string str)
        {
            using (Graphics g = this.CreateGraphics())
            {
                SizeF sf = g.MeasureString(str, TwoRowDisp.font_text_label);
                return (int)sf.Width;
            }
        }


		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.SuspendLayout();
            // 
            // TwoRowDisp
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.White;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Name = "TwoRowDisp";
            this.Size = new Size(152, 52);
            this.ResumeLayout(false);
		}
		#endregion
    }
}
