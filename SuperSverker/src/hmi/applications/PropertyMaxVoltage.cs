/*
 * Provides a 70-pixel-wide property control, of type MaxVoltage, whose displayed value leaves out
 * the unit text.
 */
using System;

namespace SuperSverker.hmi.applications
{
    public class PropertyMaxVoltage : BaseProperty
    {
        /// <summary>
        /// The type of property control.
        /// </summary>
        public override tools.Keypad.Type.PropertyType PropType
        { get { return m_PropType ?? (m_PropType = new tools.Keypad.Type.PropertyType(this)); } }

        public PropertyMaxVoltage(object parent, string decimalString)
            : base(parent, decimalString)
        {
            InitializeComponent(70);
        }

        private void InitializeComponent(int width)
        {
            this.Width = width;
            m_height = this.Size.Height;
            m_width = width;
            PropertyType = "MaxVoltage";
        }

        public override string PropertyValue
        {
            get
            {
                string value = base.PropertyValue;
                // An inactive property reads as an empty string; otherwise only the text before
                // the first space is kept, so "250 V" reads as "250".
                if (value.Equals(INACTIVE_PATTERN))
                    value = "";
                else
                    value = value.Substring(0, value.IndexOf(' '));

                return value;
            }
            set
            {
                base.PropertyValue = value;
            }
        }
    }
}
