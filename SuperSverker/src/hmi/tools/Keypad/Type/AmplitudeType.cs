/*
 * Keypad type for amplitude properties: blanks keypad slot 9 and, only for current-mode
 * generators, puts Equals in function slot 2.
 */
using System;
using SuperSverker.hmi.applications;

namespace SuperSverker.hmi.tools.Keypad.Type
{
    public class AmplitudeType : PropertyType
    {
        public AmplitudeType(BaseProperty property)
            : base(property) 
        {
            KeypadLayout[9] = Enumerations.KeypadEnum.None;
            if (property.Mode == SverkerDLL.GeneratorModeEnum.Current)
            {
                FunctionLayout[2] = Enumerations.FunctionEnum.Equals;
            }
        }

    }
}
