/*
 * Edits a phase angle in degrees, from 0 to 359.94, shown with one decimal. Reading PropertyValue
 * drops the unit text after the first space, and writing it reformats the number. Active saves the
 * shown value in lastValue while the inactive pattern is displayed, and restores it when the
 * property is reactivated. The property only becomes active on an AC parent generator, and keypad
 * steps wrap round 360 instead of stopping at the limits.
 */
using SuperSverker.hmi.tools.Keypad.Type;
using System;
using System.Linq;

namespace SuperSverker.hmi.applications
{
    public class PropertyPhase : BaseProperty
    {
        private const double PROPERTY_MAX_LIMIT = 359.94;
        private const double PROPERTY_MAX_HIGH = 359.94;
        private const double PROPERTY_MIN_LIMIT = 0;
        private const double PROPERTY_MIN_LOW = 0;
        private const double PROPERTY_DELTA_MIN = 0;
        private const double PROPERTY_DELTA_MAX = 180;

        /// <summary>
        /// Created on first read and cached in m_PropType.
        /// </summary>
        public override SuperSverker.hmi.tools.Keypad.Type.PropertyType PropType
        {
            get
            {
                return m_PropType ??
                        (m_PropType = new PhaseType(this));
            }
        }


        /// <summary>
        /// The default resolution is 0.1 with one rounding digit.
        /// </summary>
        public PropertyPhase(object parent, int width) : base(parent, "F" + 1, "°")
        {
            InitializeComponent(width);

            this.defaultResolution = 0.1;
            this.defaultRoundDigits = 1;
        }

        private void InitializeComponent(int width)
        {
            this.Width = width;
            this.m_height = Size.Height;
            this.m_width = width;
            this.PropertyType = "ANGLE";
            this.MAX_VALUE_LIMIT = PROPERTY_MAX_LIMIT;
            this.MAX_VALUE_HIGH = 359.0;
            this.MIN_VALUE_LIMIT = PROPERTY_MIN_LIMIT;
            this.MIN_VALUE_LOW = PROPERTY_MIN_LOW;
            this.MAX_VALUE_BASE_LIMIT = PROPERTY_MAX_LIMIT;
            this.MAX_VALUE_BASE_HIGH = 359.0;
            this.MIN_VALUE_BASE_LIMIT = PROPERTY_MIN_LIMIT;
            this.MIN_VALUE_BASE_LOW = PROPERTY_MIN_LOW;
            this.DELTA_MAX_VALUE = PROPERTY_DELTA_MAX;
            this.DELTA_MIN_VALUE = PROPERTY_DELTA_MIN;

        }


        public override string PropertyValue
        {
            get
            {
                string result = base.PropertyValue;
                // While inactive the text is the inactive pattern, so the saved last value is
                // returned instead. Otherwise the text must contain a space before the unit, and
                // only the part before it is returned, e.g. "12.5 °" gives "12.5".
                if (result.Equals(INACTIVE_PATTERN))
                    result = lastValue;
                else
                    result = result.Substring(0, result.IndexOf(' '));

                return result;
            }
            set
            {
                // An empty value clears the field. Any other value must parse as a double in the
                // current culture and is rewritten using the format from DecimalString.
                if (value.IsNullOrEmpty())
                {
                    base.PropertyValue = String.Empty;
                }
                else
                {
                    var dbTmp = double.Parse(value);
                    base.PropertyValue = dbTmp.ToString(DecimalString(dbTmp));

                }
            }
        }

        public override string LastValue
        {
            get
            {
                return lastValue;
            }
            set
            {
                lastValue = value;

            }
        }

        public override bool Active
        {
            get
            {
                return m_active;
            }
            set
            {
                // Property disabled if we are not on a AC generator
                if (!parentGen.m_isAC)
                {
                    this.Enabled = false;
                    this.m_active = false;
                }
                else
                {
                    this.Enabled = value;
                    this.m_active = value;
                }

                // Check if property is in the correct state and change it if not so
                if (!m_active && PropertyValue != INACTIVE_PATTERN)
                {
                    // Saves the shown value in lastValue before replacing the text with the
                    // inactive pattern, so reactivation can restore it.
                    lastValue = PropertyValue;
                    this.Text = INACTIVE_PATTERN;
                    this.BackColor = inactive_color;
                    this.Invalidate();
                }
                else if (m_active)
                {
                    // The value goes back through the PropertyValue setter, so it is reformatted,
                    // and an empty lastValue clears the field.
                    PropertyValue = lastValue;
                    this.BackColor = active_color;
                    this.Invalidate();
                }

            }
        }

        /// <summary>
        /// Change steps the value at the active digit, and the result is then wrapped into range.
        /// </summary>
        public override double GetUpdatedValue(int movement, double value)
        {
            // Change the value based on active digit    
            var newTestValue = Change(movement, value);

            // With a unit containing ∆°/s, a step past the maximum returns -value when the value
            // is already at the maximum, otherwise -(360 - new), e.g. 365 gives 5. Below the
            // minimum it returns -value at the minimum, otherwise 360 + new.
            if (m_unit.Contains("∆°/s"))
            {
                if (newTestValue > maxValueLimit)
                    return value == maxValueLimit ? -value : -(360.0 - newTestValue);

                if (newTestValue < minValueLimit)
                    return value == minValueLimit ? -value : 360.0 + newTestValue;

                return newTestValue;

            }


            // Plain angles wrap, e.g. -0.1 becomes 359.9 and 360.0 becomes 0.0. 359.94 stays as it
            // is, because the upper cut is 359.95.
            if (newTestValue < 0)
                return 360.0 + newTestValue;
            if (newTestValue > 359.95)
                return newTestValue - 360.0;

            return newTestValue;
        }
    }
}
