/*
 * Sets up a graph property whose limits and value formatting depend on its unit. A value in Hz
 * gets one range and always three decimals. Any other unit gets three ranges, and the decimal
 * count drops as the value grows.
 */
using System;
using System.Collections.Generic;

namespace SuperSverker.hmi.applications
{
    /* Graph Property
     * 
     */
    public class GraphType : BaseProperty
    {
        const String hzUnit = "Hz";
        String _unit;
        public GraphType(Object parent, String value, string unit)
            : base (parent, value)
        {
            _unit = unit;
            maxValueBaseHigh = 1000000;
            maxValueBaseLimit = 1000000;
            maxValueHigh = 1000000;
            maxValueLimit = 1000000;
            // Exact, case-sensitive comparison, so only the unit string "Hz" takes the
            // single-range setup.
            if (_unit == hzUnit)
            {
                Range = new List<RangeSpec>(new RangeSpec[] {
                    new RangeSpec(600, 0.001, 3) } );
            }
            else
            {
                Range = new List<RangeSpec>(new RangeSpec[] {
                    new RangeSpec(1, 0.001, 3),
                    new RangeSpec(10, 0.01, 2),
                    new RangeSpec(100, 0.1, 1)
                    });
            }
        }

        public override SuperSverker.hmi.tools.Keypad.Type.PropertyType PropType
        {
            // Created on first read and cached in m_PropType, so later reads return the same
            // object.
            get { return m_PropType ?? (m_PropType = new SuperSverker.hmi.tools.Keypad.Type.PropertyType(this)); }
        }

        public override string DecimalString(double value)
        {
            if (_unit == hzUnit)
                return "F3";
            
            // Fixed-point format strings matching the last RangeSpec argument: 0.5 gives "F3"
            // ("0.500"), 5.2 gives "F2" ("5.20") and 42 gives "F1" ("42.0").
            if (value < 1)
                return "F3";
            if (value < 10)
                return "F2";
            return "F1";
        }
    }
}
