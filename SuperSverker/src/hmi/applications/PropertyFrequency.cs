/*
 * Frequency input field, in Hz, built on BaseProperty. The limits run from 10 to 600, the
 * resolution is 0.001, and the constructor flag can raise the lowest allowed value from 0 to 10.
 * The PropertyValue setter shows a zero value as DC_PATTERN with no unit, and any other value with
 * Hz. The getter turns the displayed text back into a bare number. Active switches the field
 * between a live value and INACTIVE_PATTERN, keeping the last value in lastValue so it can be put
 * back when the field is activated again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SuperSverker;
using SuperSverker.hmi.tools.Keypad.Type;
using SverkerDLL;

namespace SuperSverker.hmi.applications
{
    public class PropertyFrequency : BaseProperty
    {
        #region Constants

        /// <summary>
        /// Limits span 10 to 600; the low values start at 0 and are raised to 10 only when the
        /// constructor flag is set.
        /// </summary>
        private const double PROPERTY_MAX_LIMIT = 600.0;
        private const double PROPERTY_MIN_LIMIT = 10.0;
        private const double PROPERTY_MAX_HIGH = 600.0;
        private const double PROPERTY_MIN_LOW = 0.0;
        private const double PROPERTY_DELTA_MIN = 0.0;
        private const double PROPERTY_DELTA_MAX = 600.0;
        //[Hz]
        private const string FREQUENCY_UNIT = "Hz";
        private const string FREQUENCY_NO_UNIT = "";
        private const string STR_DELTA_SYMBOL = "∆";

        #endregion Constants

        #region Overrides

        /// <summary>
        /// Creates the FrequencyType on first use and returns that same instance on every later
        /// call.
        /// </summary>
        public override PropertyType PropType
        {
            get
            {
                if (m_PropType == null)
                    m_PropType = new FrequencyType(this);
                return m_PropType;
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
        }

        #endregion Overrides

        #region Constructors

        /// <summary>
        /// "F" + 3u concatenates to the string "F3" before it is passed to the base constructor.
        /// </summary>
        public PropertyFrequency(object parent, int width, bool setMinLowToMinLimit)
            : base(parent, "F" + 3u, FREQUENCY_UNIT)
        {
            InitializeComponent(width);
            // Must run after InitializeComponent, which sets both low values to 0; setting them
            // earlier would be overwritten.
            if (setMinLowToMinLimit)
            {
                MIN_VALUE_LOW = PROPERTY_MIN_LIMIT;
                MIN_VALUE_BASE_LOW = PROPERTY_MIN_LIMIT;
            }
            defaultResolution = 0.001;
        }

        #endregion Constructors
        /// <summary>
        /// Function to initialize component with default values 
        /// </summary>
        /// <param name="width"></param>
        private void InitializeComponent( int width )
        {
            Width = width;
            m_height = Size.Height;
            m_width = width;
            PropertyType = "FREQUENCY";
            MAX_VALUE_LIMIT = PROPERTY_MAX_LIMIT;
            MIN_VALUE_LIMIT = PROPERTY_MIN_LIMIT;
            MAX_VALUE_HIGH = PROPERTY_MAX_HIGH;
            MIN_VALUE_LOW = PROPERTY_MIN_LOW;
            MAX_VALUE_BASE_LIMIT = PROPERTY_MAX_LIMIT;
            MAX_VALUE_BASE_HIGH = PROPERTY_MAX_HIGH;
            MIN_VALUE_BASE_LIMIT = PROPERTY_MIN_LIMIT;
            MIN_VALUE_BASE_LOW = PROPERTY_MIN_LOW;
            DELTA_MAX_VALUE = PROPERTY_DELTA_MAX;
            DELTA_MIN_VALUE = PROPERTY_DELTA_MIN;
        }

        #region Properties

        /// <summary>
        /// Current value of the frequency property
        /// </summary>
        public override string PropertyValue
        {
            get
            {
                string tmpPropValue = base.PropertyValue;
                // An inactive field reads as an empty string, and a DC field reads as "0.000", not
                // as its displayed text.
                if (tmpPropValue.Equals(INACTIVE_PATTERN))
                {
                    tmpPropValue = "";
                }
                else if (tmpPropValue.Contains(DC_PATTERN))
                {
                    tmpPropValue = "0.000";
                }
                else
                {
                    // Needs a space after the number, so base text such as "50.000 Hz" returns
                    // "50.000".
                    tmpPropValue = tmpPropValue.Substring(0, tmpPropValue.IndexOf(' '));
                }
                return tmpPropValue;
            }

            set
            {
                string toBePropertyValue = string.Empty;
                double intValue = 0;

                // Null or empty input skips all parsing and writes an empty string to the base
                // value.
                if (!value.IsNullOrEmpty())
                {
                    // DC_PATTERN input becomes "0.0" so that double.Parse succeeds; unless the
                    // unit holds the delta sign, the value then takes the zero branch.
                    if (value.Contains(DC_PATTERN))
                    {
                        value = "0.0";
                    }
                    intValue = double.Parse(value);
                    // When the unit holds the delta sign, the unit is left as it is and even 0 is
                    // formatted as a number rather than as DC_PATTERN.
                    if (PropertyUnit.Contains(STR_DELTA_SYMBOL))
                    {
                        double val = double.Parse(value);
                        toBePropertyValue = val.ToString(DecimalString(val));
                    }
                    else if (intValue == 0.0)
                    {
                        // Zero means DC: the unit is cleared and the text is the DC pattern, so
                        // the getter later returns "0.000".
                        PropertyUnit = "";
                        toBePropertyValue = DC_PATTERN;
                    }
                    else
                    {
                        PropertyUnit = FREQUENCY_UNIT;
                        double val = double.Parse(value);
                        toBePropertyValue = val.ToString(DecimalString(val));
                    }
                } //if
                base.PropertyValue = toBePropertyValue;
            } //set
        } // PropertyValue

        /// <summary>
        /// Enable possibility to change 
        /// </summary>
        public override bool ENABLE
        {
            // The new value is applied only while the text holds the DC pattern; otherwise setting
            // it has no effect.
            set
            {
                if (Text.Contains(DC_PATTERN))
                {
                    Enabled = value;
                }
            }
        }

        /// <summary>
        /// True if is active otherwise false. 
        /// </summary>
        public override bool Active
        {
            get { return m_active; }
            set
            {
                // On a parent with m_isAC false, application "RAMP" and worksheet 2, the field is
                // forced off whatever value is passed.
                if (parentGen != null)
                    if (!parentGen.m_isAC && parentGen.applicationName == "RAMP" &&
                        parentGen.worksheetNo == 2)
                    {
                        //RampGenerator setup2 is disabled so sub set should always be disabled
                        Enabled = false;
                        m_active = false;
                    }
                    else
                    {
                        Enabled = value;
                        m_active = value;
                    }
                else
                {
                    Enabled = value;
                    m_active = value;
                }
                // A saved value is restored only in simple generator mode; other modes become
                // enabled without any text change.
                if (m_active)
                {
                    if (m_mode == GeneratorModeEnum.GENERATOR_MODE_SIMPLE)
                    {
                        PropertyValue = lastValue;
                        BackColor = active_color;
                        Invalidate();
                    }
                }
                else
                {
                    // The check against INACTIVE_PATTERN stops a second deactivation from storing
                    // the getter's "" in lastValue and losing the saved value.
                    if (base.PropertyValue.Equals(INACTIVE_PATTERN) == false)
                    {
                        lastValue = PropertyValue;
                        Text = INACTIVE_PATTERN;
                        BackColor = inactive_color;
                        Invalidate();
                    }
                }
            }
        }

        #endregion Properties
    }
}
