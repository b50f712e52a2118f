/*
 * Percentage property with the unit "%", bounded from 0 to 100, with a resolution of 1 and no
 * rounding digits. Its keypad type is the amplitude type, created once on the first read of
 * PropType.
 */
using System;
using System.Windows.Forms;
using SuperSverker.hmi.tools.Keypad.Type;

namespace SuperSverker.hmi.applications
{
    public class PropertyPercentage : BaseProperty
    {

        public PropertyPercentage(object parent, int width) : base(parent, "%")
        {
            this.PropertyType = "Percentage";
            PropertyUnitDefault = this.PropertyUnit;
            defaultResolution = 1.0;
            defaultRoundDigits = 0;

            // The chained assignments give the hard limit and the high bound the same value, and
            // likewise the low pair below.
            MAX_VALUE_LIMIT = MAX_VALUE_HIGH = 100.0;
            MIN_VALUE_LIMIT = MIN_VALUE_LOW = 0;            
            InitializeComponent(width);
        }

        private void InitializeComponent(int width)
        {
            this.Width = width;

            this.m_height = this.Size.Height;
            this.m_width = width;
        }

        /// <summary>
        /// Changes the KeypadType
        /// </summary>
        public override SuperSverker.hmi.tools.Keypad.Type.PropertyType PropType
        {
            get
            {
                // Reuses the keypad type after the first read.
                return m_PropType ?? (m_PropType = new AmplitudeType(this));
            }
        }

       
        

        
    }
}
