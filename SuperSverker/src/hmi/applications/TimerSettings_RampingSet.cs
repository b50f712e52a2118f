/*
 * Timer settings panel that shows a single max-time property next to a translated "Max:" label.
 * InitializePanel builds the label and a PropertyMaxTime, adds both to Controls and adds the
 * property to propertylist. Each OnPaint then sizes the label to its measured text and moves the
 * first entry of propertylist just to the right of it.
 */
using System.Windows.Forms;
using Halloween;
using BulkParser;
using System.Drawing;
using System.Drawing.Imaging;
using SuperSverker.hmi;
using SuperSverker.logic;
using Languages;
using System.Linq;

namespace SuperSverker.hmi.applications
{
    public class TimerSettings_RampingSet : TimerSettings
    {
        private string MAX = Translate.T("Max:");

        public TimerSettings_RampingSet(Size size)
            : base(size)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {

            base.OnPaint(e);

            // The text is measured with the label's own font on every paint, so a translated text
            // of any length fits; each dimension gets 5 pixels of padding.
            SizeF maxLabelSize = e.Graphics.MeasureString(MAX, timeLabel.Font);
            
            timeLabel.Size = new Size((int)maxLabelSize.Width + 5, (int)maxLabelSize.Height + 5);
            timeLabel.Text = MAX;
            timeLabel.Refresh();

            int x = timeLabel.Location.X + timeLabel.Width + 5;

            // Relies on the max-time property being the first entry of propertylist; only its X
            // position changes, and its Y stays as it is.
            BaseProperty max = propertylist.ElementAt(0);
            max.Location = new Point(x, max.Location.Y);

        }

        protected override void InitializePanel()
        {
            base.InitializePanel();

            // TimeLabel
            timeLabel = new Label();
            timeLabel.Font = HMISettings.font_text_label;
            timeLabel.Text = MAX;
            // This width of 70 applies only until the first paint replaces it with the measured
            // size.
            timeLabel.Size = new Size(70, timeLabel.Height);

            // MaxTime
            BaseProperty maxtime = new PropertyMaxTime(null, property_width, 0);
            maxtime.OnFocusListener += EventListener_PropertyInFocus;
            maxtime.Active = true;

            // Add all controls
            Controls.Add(timeLabel);
            Controls.Add(maxtime);

            // First placed at the label's width; OnPaint later moves it to the measured label
            // width plus 5.
            maxtime.Location = new Point(timeLabel.Width, 0);
            propertylist.Add(maxtime);

            // Set the correct fonts
            foreach (BaseProperty p in propertylist) p.Font = HMISettings.font_text_field;
        }

        public override void SetPanelActive(bool active)
        {
            base.SetPanelActive(active);
        }
    }
}
