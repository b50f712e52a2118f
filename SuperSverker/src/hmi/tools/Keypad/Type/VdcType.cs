/*
 * A fixed keypad range from 0 to 300 for a DC voltage, built on a PropertyVoltageRms created with
 * a null owner and 0. Key 9 is blank and function slot 2 is VdcPower.
 */
using System;
using System.Windows.Forms;
using SuperSverker.hmi.applications;
using SuperSverker.hmi.tools.Keypad.Enumerations;

namespace SuperSverker.hmi.tools.Keypad.Type
{
    /// <summary>
    /// Range type for Generator voltage
    /// </summary>
    public sealed class VdcType
        : BaseType
    {
        public VdcType() : base(new PropertyVoltageRms(null, 0))
        {
            MaxValueLimit = 300;
            MaxValueHigh = 300;
            MinValueLimit = 0;
            MinValueLow = 0;
            KeypadLayout[9] = KeypadEnum.None;
            FunctionLayout[2] = FunctionEnum.VdcPower;
        }
    }
}
