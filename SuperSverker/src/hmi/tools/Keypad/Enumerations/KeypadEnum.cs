/*
 * Keypad input keys. Because None is -1, Num0 to Num9 have the values 0 to 9, followed by Negative
 * (10) and Decimal (11).
 */
using System;

namespace SuperSverker.hmi.tools.Keypad.Enumerations
{
    public enum KeypadEnum
    {
        None = -1,
        Num0,
        Num1,
        Num2,
        Num3,
        Num4,
        Num5,
        Num6,
        Num7,
        Num8,
        Num9,
        Negative,
        Decimal,
    }
}
