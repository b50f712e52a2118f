/*
 * Panel showing a trip time: a "TRIP: " label docked left and a yellow value label filling the
 * rest. The value label holds the number with a " ms" suffix, which the property adds on set and
 * strips on get.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


namespace SuperSverker.hmi.applications
{
    public class TripTimeResult : Panel
    {
        private const string unit = " ms";
        Label tripTitle;
        Label tripTimeLabel;
        public string TripTimeValue
        {
            set { tripTimeLabel.Text = value + unit; }
            // Returns the text before " ms": after setting "123" the label reads "123 ms" and this
            // returns "123". The initial "... ms" gives "...", and empty text gives an empty
            // string.
            get
            {
                string str = tripTimeLabel.Text;
                if (str != "")
                {
                    return str.Substring(0, str.IndexOf(unit));
                }
                return "";
            }

        }

        public TripTimeResult(Size size)
        {
            tripTitle = new Label();
            tripTitle.Font = HMISettings.font_text_label;
            tripTitle.Text = "TRIP: ";
            tripTitle.TextAlign = ContentAlignment.MiddleRight;
            tripTitle.Dock = DockStyle.Left;

            tripTimeLabel = new Label();
            tripTimeLabel.BackColor = Color.Yellow;
            tripTimeLabel.Font = HMISettings.font_text_label;
            tripTimeLabel.Text = "... ms";
            tripTimeLabel.TextAlign = ContentAlignment.MiddleLeft;
            tripTimeLabel.Dock = DockStyle.Fill;

            
            this.Controls.Add(tripTitle);
            this.Controls.Add(tripTimeLabel);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The title width follows its measured text, so the fill label gets the remaining
            // space.
            SizeF s = e.Graphics.MeasureString(tripTitle.Text, tripTitle.Font);
            tripTitle.Size = new Size((int)s.Width, (int)s.Height + 5);
            tripTitle.Refresh();
            tripTimeLabel.Refresh();
        }




    }
}
