/*
 * A keypad type for time properties that blanks keys 9 and 11 of the inherited layout, once, in
 * the constructor.
 */
using System;
using System.Windows.Forms;
using SuperSverker.hmi.applications;
using SuperSverker.hmi.tools.Keypad.Enumerations;

namespace SuperSverker.hmi.tools.Keypad.Type
{
    public class TimeType : PropertyType
    {
        public TimeType(BaseProperty property) : base(property)
        {
            KeypadLayout[9] = KeypadEnum.None;
            KeypadLayout[11] = KeypadEnum.None;
        }
    }
}
