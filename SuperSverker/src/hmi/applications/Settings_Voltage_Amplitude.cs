/*
 * Defines voltage setting fields, where PropertyVoltage fixes a 0 to 300 V range, scales it by the
 * amplitude coefficient of a Generator parent, and formats entered text by magnitude. The three
 * subclasses only pick the amplitude mode, the format string and the PropertyType tag; all range
 * setup happens in the shared constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SuperSverker.hmi.applications
{
    public class PropertyVoltage : PropertyAmplitude
    {
        protected double PROPERTY_MAX_LIMIT {get;private set;}
        protected double PROPERTY_MAX_HIGH {get;private set;}
        protected double PROPERTY_MIN_LIMIT {
            get {
                return 0;
            }
        }
        protected double PROPERTY_MIN_LOW {
            get {
                return 0;
            }
        }
        protected double PROPERTY_DELTA_MIN {get; private set;}
        protected double PROPERTY_DELTA_MAX {get; private set;}

        public PropertyVoltage(object parent, int width, PropertyAmplitude.AmplitudeMode m) : this(parent, width, m, "F2") {}
        public PropertyVoltage(object parent, int width, PropertyAmplitude.AmplitudeMode m, string fstr) : base(parent, width, fstr)
        {
            AMode = m;
            // Both modes get the same 300 V ceiling; the HIGH and DELTA_MAX values are copied from
            // it on the next line.
            PROPERTY_MAX_LIMIT = (m == PropertyAmplitude.AmplitudeMode.AC) ? 300 : 300;
            PROPERTY_MAX_HIGH = PROPERTY_DELTA_MAX = PROPERTY_MAX_LIMIT;
            PROPERTY_DELTA_MIN = PROPERTY_MIN_LIMIT;
            // A coefficient of 1 leaves the limits unscaled for any parent that is not a
            // Generator.
            double coeff = 1;
            if (parent is Generator) {
                Generator mGenerator = (Generator)parent;
                coeff = mGenerator.m_ampCoeff;
            }
            
            PropertyUnit = "V";
            PropertyUnitDefault = "V";
            
            // Värderna.
            MAX_VALUE_LIMIT = (int)PROPERTY_MAX_LIMIT * coeff;
            MAX_VALUE_HIGH = (int)PROPERTY_MAX_HIGH * coeff;
            MIN_VALUE_LIMIT = (int)PROPERTY_MIN_LIMIT * coeff;
            MIN_VALUE_LOW = (int)PROPERTY_MIN_LOW * coeff;

            MAX_VALUE_BASE_LIMIT = (int)PROPERTY_MAX_LIMIT * coeff;
            MAX_VALUE_BASE_HIGH = (int)PROPERTY_MAX_HIGH * coeff;
            MIN_VALUE_BASE_LIMIT = (int)PROPERTY_MIN_LIMIT * coeff;
            MIN_VALUE_BASE_LOW = (int)PROPERTY_MIN_LOW * coeff;

            DELTA_MAX_VALUE = PROPERTY_DELTA_MAX * coeff;
            DELTA_MIN_VALUE = PROPERTY_DELTA_MIN * coeff;
            
            // A single range entry is given, so every value uses the same range spec.
            Range = new List<RangeSpec> (new RangeSpec[] {
                   new RangeSpec(100.0, 0.01, 2),
                  });
            defaultResolution = 0.1;
            defaultRoundDigits = 1;
        }
        
        /// <summary>
        /// Non-empty text is parsed with double.Parse, which throws FormatException on non-numeric
        /// text, and is reformatted before it reaches the base; empty or null text is stored as an
        /// empty string.
        /// </summary>
        public override string PropertyValue
        {
            get { return base.PropertyValue; }
            set {
                string voltStr = string.Empty;
                if (! value.IsNullOrEmpty()) {
                    double v = double.Parse(value);
                    // Double.ToString seems more convenient and reliable than Round
                    voltStr = v.ToString(DecimalString(v));
                }
                base.PropertyValue = voltStr;
             }
        }
        
        /// <summary>
        /// Two decimals below 100 V and one from 100 V up, so 99.456 becomes "99.46" and 150.27
        /// becomes "150.3".
        /// </summary>
        public override string DecimalString(double value)
        {
            return (value < 100.0) ? "F2" : "F1";
        }
    }

    public class PropertyVoltageRms : PropertyVoltage
    {
        public PropertyVoltageRms(object parent, int width) : base(parent, width, PropertyAmplitude.AmplitudeMode.AC)
        {
            PropertyType = "RMS";
        }
    }

    public class PropertyVoltageDC : PropertyVoltage
    {
        public PropertyVoltageDC(object parent, int width) : base(parent, width, PropertyAmplitude.AmplitudeMode.DC)
        {
            PropertyType = DC_PATTERN;
        }
    }
    
    public class PropertyMaxVoltageRms : PropertyVoltage
    {
        /// <summary>
        /// This class passes DC mode and an explicit "F1" format to the shared constructor.
        /// </summary>
        public PropertyMaxVoltageRms(object parent, int width) : base(parent, width, PropertyAmplitude.AmplitudeMode.DC, "F1")
        {
            PropertyType = "MaxVoltage";
        }
    }
}
