/*
 * Shows a trip-time value as a labelled property whose text in the base class starts with the
 * prefix "Trip Time: ", while this class's PropertyValue reads and writes only the part after that
 * prefix. The keypad time type is created on first use and then cached.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SuperSverker.hmi.tools.Keypad;
using Languages;

namespace SuperSverker.hmi.applications
{
    /// <summary>
    /// Time in ms.
    /// </summary>
    public class PropertyTripTime : BaseProperty
    {
        private String valueOffset;
        public override tools.Keypad.Type.PropertyType PropType
        {
            // On the first read a TimeType bound to this property is created and stored in
            // m_PropType, and later reads return that same instance.
            get { return m_PropType == null ? m_PropType = new tools.Keypad.Type.TimeType(this) : m_PropType; }
        }

        public PropertyTripTime(object parent)
            : base(parent, "")
        {
            InitializeComponent();
            maxValueHigh = 300E+9;
            // The value is in milliseconds: 2,100,000 ms is 2,100 s, which is 35 minutes.
            maxValueLimit = 2100000; // 35 mins.
            minValueLimit = 0;
            minValueLow = 0;
            valueOffset = "Trip Time: ";
            base.PropertyValue = valueOffset;
            DefaultBackColor = selected_color;
            this.Size = new Size(70, 20);
        }

        public PropertyTripTime(object parent, int width, int height)
            : base(parent, "")
        {
            InitializeComponent();
            valueOffset = "Trip Time: ";
            base.PropertyValue = valueOffset;
            DefaultBackColor = selected_color;

            // A height of 0 keeps the control's current height and records it in m_height, so only
            // the width changes.
            if (height == 0)
            {
                this.Size = new Size(width, this.Size.Height);
                m_height = this.Size.Height;
            }
            else
            {
                this.Size = new Size(width, height);
                m_height = height;
            }

            m_width = width;            
        }

        private void InitializeComponent()
        {
            PropertyType = "TRIP TIME";
        }

        public override String PropertyValue
        {
            get
            {
                // Removes the prefix by its length. For example, a base value of "Trip Time: 150"
                // returns "150".
                return base.PropertyValue.Substring(valueOffset.Length);
            }
            set
            {
                // The prefix is added again on every write, so callers pass only the bare number
                // text.
                base.PropertyValue = valueOffset + value;
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
        }
    }
}
