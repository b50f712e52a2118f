/*
 * Builds a timer panel with a single PropertyMaxTime field whose minimum is 5, right-aligned
 * beside a label that repeats the field text. The field is wired to the base focus handler, so
 * touching it opens the keypad from TimerSettings, and it is added to propertylist so the base
 * setters reach it.
 */
using System.Drawing;
using System.Windows.Forms;

using SuperSverker.hmi.applications;
using SuperSverker.hmi;

namespace SuperSverker.hmi.applications
{
    /// <summary>
    ///  WARNING THIS PANEL IS A REFERENCE FOR NEW SETTINGS PANELS. DO NOT MODIFY WITHOUT NOTIFYING.
    /// Description of Settings.
    /// </summary>
    public class TimerSettings_OnTimeHold : TimerSettings
    {
        // ==================================================================
        // Protected.
        // ==================================================================
        Label timedel;

        /// <summary>
        /// This field initializer runs before the base constructor calls InitializePanel, so the
        /// value is already set when the override reads it.
        /// </summary>
        string DUMMY = Languages.Translate.T("");

        // ==================================================================
        // Public.
        // ==================================================================

        /// <summary>
        /// Constructor.
        /// size - Widht x height.
        /// </summary>
        public TimerSettings_OnTimeHold(Size size)
            :base(size)
        {

        }

        /// <summary>
        /// Overide. Intierar panelen. Definierar labels/property m.m.
        /// </summary>
        protected override void InitializePanel()
        {
            base.InitializePanel();

            // With property_width 120 the field is 105 pixels wide.
            PropertyMaxTime property = new PropertyMaxTime(null, property_width - 15, 0);
            // Both the hard limit and the low limit are raised to 5, so the field accepts nothing
            // below 5.
            property.MIN_VALUE_LIMIT = 5;
            property.MIN_VALUE_LOW = 5;
            property.PropertyText = DUMMY;
            property.OnFocusListener += new FocusChangeHandler(this.EventListener_PropertyInFocus);
            property.Active = true; // Sätter default värdet.

            //// Labels
            timeLabel = new Label();
            timeLabel.Font = HMISettings.font_text_label;
            // The label copies PropertyText only after it has been assigned above.
            timeLabel.Text = property.PropertyText;
            timeLabel.Size = new Size(75,timeLabel.Height);

            this.Controls.Add(timeLabel);
            this.Controls.Add(property);
            // The field is placed at x = panel width - field width - 2 and y = 14, which relies on
            // the base constructor setting Size before InitializePanel runs.
            property.Location = new Point(this.Size.Width - property.Width - 2, 14);
            property.Anchor = AnchorStyles.Right;

            // Adding the field here lets the base visibility, active and font setters reach it.
            propertylist.Add(property);

            foreach (BaseProperty prop in propertylist) {
                prop.Font = HMISettings.font_text_field;
            }
        }
        
        /// <summary>
        /// This override only calls the base implementation.
        /// </summary>
        public override void SetPanelActive(bool active)
        {
            base.SetPanelActive(active);
        }
    }

}
