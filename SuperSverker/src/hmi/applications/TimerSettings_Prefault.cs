/*
 * Builds a panel holding one text label and a single prefault time property, and keeps the
 * property placed just right of the label. InitializePanel creates the label and the property,
 * hooks the property's focus event to the base class handler and adds it to the inherited property
 * list. OnPaint then resizes the label to its measured text and moves element 0 of that list, so
 * it depends on InitializePanel having added the property first.
 */
using System.Windows.Forms;
using Languages;
using System.Drawing;
using SuperSverker.hmi.tools;
using SverkerDLL.Database;
using SverkerDLL.CANOpen;
using System.Linq;

namespace SuperSverker.hmi.applications
{
    /// <summary>
    /// Class to handle a panel containing a single label and records for prefault time
    /// </summary>
    public class TimerSettings_Prefault : TimerSettings
    {
        private string TIME = Translate.T("Prefault:"); 

        public TimerSettings_Prefault(Size size)
            : base(size)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The label is sized to its measured text plus 5 pixels each way, replacing the fixed
            // width of 44 set in InitializePanel.
            SizeF sizeN = e.Graphics.MeasureString(this.TIME, this.timeLabel.Font);
            this.timeLabel.Size = new Size((int)sizeN.Width + 5, (int)sizeN.Height + 5);
            this.timeLabel.Text = this.TIME;
            this.timeLabel.Refresh();

            // The property starts 5 pixels past the label's right edge; for example, a label at
            // X=0 with width 62 puts the property at X=67.
            int xMax = this.timeLabel.Location.X + this.timeLabel.Width + 5;

            // Element 0 is the prefault property added in InitializePanel, the only entry this
            // class adds.
            BaseProperty absTime = this.propertylist.ElementAt(0);
            absTime.Location = new Point(xMax, absTime.Location.Y);
        }

        protected override void InitializePanel()
        {
            base.InitializePanel();

            this.timeLabel = new Label();
            this.timeLabel.Font = HMISettings.font_text_label;
            this.timeLabel.Text = this.TIME;
            // This width only holds until the first paint, which measures the text and resizes the
            // label.
            this.timeLabel.Size = new Size(44, this.timeLabel.Height);

            BaseProperty absTime = new PropertyPrefaultTime(null, this.property_width, 0);
            absTime.PropertyText = this.TIME;

            absTime.OnFocusListener += new FocusChangeHandler(this.EventListener_PropertyInFocus);
            absTime.Active = true;

            this.Controls.Add(this.timeLabel);
            this.Controls.Add(absTime);
            // Before the first paint the property sits flush against the label at its initial
            // width of 44.
            absTime.Location = new Point(this.timeLabel.Width, 0);

            this.propertylist.Add(absTime);
            
            foreach(BaseProperty item in this.propertylist)
                item.Font = HMISettings.font_text_field;
        }

        public override void SetPanelActive(bool active)
        {
            base.SetPanelActive(active);
        }
    }
}
