/*
 * Keypad-editable harmonics property whose plain and base limits are all fixed to the range 0 to
 * 5. Its keypad type is created once, on the first read of PropType. PropertyValue hands out only
 * the leading number of the base text.
 */
using System;
using SuperSverker.hmi.tools.Keypad.Type;

namespace SuperSverker.hmi.applications
{
    public class PropertyHarmonics : BaseProperty
    {
        private const uint PROPERTY_MIN_LIMIT = 0;
        private const uint PROPERTY_MIN_LOW = 0;
        private const uint PROPERTY_MAX_LIMIT = 5;
        private const uint PROPERTY_MAX_HIGH = 5;

        /// <summary>
        /// Changes the KeypadType
        /// </summary>
        public override SuperSverker.hmi.tools.Keypad.Type.PropertyType PropType
        {
            get
            {
                // Created on the first read and reused after that.
                return m_PropType ?? (m_PropType = new PropertyType(this));
            }
        }

        public PropertyHarmonics(object parent, int width)
            : base(parent, "")
        {
            InitializeComponent(width);
        }

        private void InitializeComponent(int width)
        {
            this.Width = width;

            m_height = this.Size.Height;
            m_width = width;
            this.PropertyType = "Harmonics";

            this.MAX_VALUE_LIMIT = PROPERTY_MAX_LIMIT;
            this.MAX_VALUE_HIGH = PROPERTY_MAX_HIGH;

            this.MIN_VALUE_LIMIT = PROPERTY_MIN_LIMIT;
            this.MIN_VALUE_LOW = PROPERTY_MIN_LOW;

            this.MAX_VALUE_BASE_LIMIT = PROPERTY_MAX_LIMIT;
            this.MAX_VALUE_BASE_HIGH = PROPERTY_MAX_HIGH;

            this.MIN_VALUE_BASE_LIMIT = PROPERTY_MIN_LIMIT;
            this.MIN_VALUE_BASE_LOW = PROPERTY_MIN_LOW;            

        }

        public override string PropertyValue 
        {
            get
            {
                string val = base.PropertyValue ;

                // The inactive pattern maps to an empty string. Any other text is cut at its first
                // space, e.g. "3 xyz" gives "3", so the base value must contain a space or
                // Substring throws.
                if (val.Equals(INACTIVE_PATTERN))
                {
                    val = "";
                }
                else
                {
                    val = val.Substring(0, val.IndexOf(' '));
                }
               
                return val;
            }

            set 
            {
                base.PropertyValue = value;
            }                   
        }
    }
}
