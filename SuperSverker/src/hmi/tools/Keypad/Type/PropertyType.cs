/*
 * Keypad property types whose value limits come from the constants on Property rather than from
 * stored values. PropertyType holds a hook that runs with the generator list and does nothing
 * unless a subclass overrides it. FrequencyType changes the inherited keypad and function layouts
 * in its constructor.
 */
using System;
using System.Collections.Generic;
using SuperSverker.hmi.controls;
using SuperSverker.hmi.applications;
using SuperSverker.hmi.tools.Keypad.Enumerations;

namespace SuperSverker.hmi.tools.Keypad.Type
{
    public class PropertyType
        :BaseType
    {
        public override double MaxValueLimit
        {
            get { return Property.MAX_VALUE_LIMIT; }
            // Writes are ignored, so the limits can't be changed per instance; each of the four
            // limit properties reads a Property constant.
            set {;}
        }
        public override double MaxValueHigh
        {
            get { return Property.MAX_VALUE_HIGH; }
            set { ; }
        }

        public override double MinValueLimit
        {
            get { return Property.MIN_VALUE_LIMIT; }
            set { ; }
        }
        public override double MinValueLow
        {
            get { return Property.MIN_VALUE_LOW; }
            set { ; }
        }

        public PropertyType(BaseProperty property)
            : base(property)
        {;}

        public virtual void UpdateBasedOnGeneratorStatus(
            List<SuperSverker.hmi.applications.Generator> generators)
        {;}
    }

    public class FrequencyType
        : PropertyType
    {
        public FrequencyType(BaseProperty property)
            : base(property)
        {
            // The base constructor runs first, so these two assignments change the layouts
            // inherited from BaseType: slot 9 of the keypad becomes None and slot 2 of the
            // functions becomes Equals.
            KeypadLayout[9] = KeypadEnum.None;
            FunctionLayout[2] = FunctionEnum.Equals;
        }
    }
}
