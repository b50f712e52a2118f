/*
 * A TimerSettings panel with one prefault-time field next to a translated label. InitializePanel
 * creates the label and field and adds the field to propertylist. Each paint then sizes the label
 * to its measured text and moves the first property just to the right of it.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ImageContainer;
using Languages;
using SuperSverker.hmi.controls;
using SuperSverker.hmi.controls.buttons;
namespace SuperSverker.hmi.applications
{
    public class TimerSettings_Ramping : TimerSettings
    {

        /// <summary>
        /// Translated once per instance, when the panel is constructed.
        /// </summary>
        string TIME = Translate.T("Prefault:");

        public TimerSettings_Ramping(System.Drawing.Size size) : base(size)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            SizeF size = e.Graphics.MeasureString(TIME, timeLabel.Font);
            // Adds 5 pixels of padding and truncates. Example: measured text of 60.4 x 14.7 gives
            // a 65 x 19 label.
            Size newSize = new Size((int)size.Width + 5, (int)size.Height + 5);
            timeLabel.Size = newSize;
            timeLabel.Text = TIME;
            timeLabel.Refresh();

            // Example: a label at X 0 with width 65 places the property at X 70. Its Y is kept.
            int pos = timeLabel.Location.X + timeLabel.Width + 5;
            BaseProperty property = propertylist.ElementAt(0);
            property.Location = new Point(pos, property.Location.Y);
        }
        protected override void InitializePanel()
        {

            base.InitializePanel();


            timeLabel = new Label();
            timeLabel.Font = HMISettings.font_text_label;
            timeLabel.Text = TIME;
            // Provisional width of 90, used until the first paint replaces it with the measured
            // size.
            timeLabel.Size = new Size(90, timeLabel.Height);

            BaseProperty time = new PropertyPrefaultTime(null, property_width, 0);
            time.PropertyText = TIME;
            time.OnFocusListener += EventListener_PropertyInFocus;
            time.Active = true;
            Controls.Add(timeLabel);
            Controls.Add(time);
            // Starts at the provisional label width (90) until OnPaint moves it.
            time.Location = new Point(timeLabel.Width, 0);

            propertylist.Add(time);

            // Sets the font on every property in the list, including any the base panel added.
            foreach (BaseProperty prop in propertylist)
            {
                prop.Font = HMISettings.font_text_field;
            }

        }

        public override void SetPanelActive(bool active)
        {
            base.SetPanelActive(active);
        }


    }

    public class PropertyPrefaultTime : PropertyTime
    {
        public PropertyPrefaultTime(object parent, int width, int height) : base(parent, width, height)
        {
            // Tags this field with its property type string.
            this.PropertyType = "PREFAULT TIME";
        }
  

    }



   
}
