/*
 * Turns keypad presses into edits of the value string held by an IKeypadUi, checked against the
 * limits of a BaseType. Digits, minus and point append, arrow movement replaces the value with a
 * stepped one, and function keys delete, clear, toggle VDC power or try to close. Each limit works
 * in two stages: past MaxValueLimit a value snaps to that limit, but at or past MaxValueHigh it
 * snaps to MaxValueHigh, and likewise below with MinValueLimit and MinValueLow. With CheckAbs the
 * sign is set aside, the magnitude checked, and the sign put back.
 */
using System;
using System.Globalization;
using SuperSverker.hmi.tools.Keypad.Enumerations;
using SuperSverker.hmi.tools.Keypad.Type;
using SverkerDLL;

namespace SuperSverker.hmi.tools.Keypad
{
    public class KeypadLogic
    {
        #region public properties

        /// <summary>
        /// Starts true, so the first key typed replaces the shown value instead of appending to it.
        /// </summary>
        public bool DoResetOnNextKeypadInput { get; set; }

        public bool IsVdcPowerOn { get; set; }

        #endregion

        private double previousValue = -999999;
        private bool valueAdjusted;
        public KeypadLogic(IKeypadUi ui, BaseType type)
        {
            m_Ui = ui;
            m_Type = type;
            m_SupplySetup = new SUPPLY_SETUP();
            m_SupplySetup.Reg2val();

            IsVdcPowerOn = m_SupplySetup.OnOff;
            DoResetOnNextKeypadInput = true;

            type.Initialize();
        }

        /// <summary>
        /// Applies an arrow movement: the Property steps the parsed current value and the result is
        /// clamped and written back.
        /// </summary>
        public void ChangeCurrentValue(int movement)
        {
            // An empty field or a lone minus sign counts as 0; any other non-numeric string
            // throws here, since there is no catch.
            double oldValue = m_Ui.ValueString != "" && m_Ui.ValueString != "-" ? Convert.ToDouble(m_Ui.ValueString) : 0;
            double newVal = m_Type.Property.GetUpdatedValue(movement, oldValue);
            
            // Example with CheckAbs, MaxValueLimit 5 and MaxValueHigh 10: a stepped -7 is checked
            // as 7, snaps to 5 and shows -5, while -12 snaps to 10 and shows -10. Bounds here are
            // inclusive, unlike the exit-key check.
            if (m_Type.CheckLimits)
            {
                double asign = 1;
                if (m_Type.CheckAbs)
                {
                    if (newVal < 0) asign = -1;
                    newVal = Math.Abs(newVal);
                }

                if (newVal <= m_Type.MinValueLimit)
                {
                    double min;
                    if (newVal <= m_Type.MinValueLow)
                    {
                        min = m_Type.MinValueLow;
                    }
                    else
                        min = m_Type.MinValueLimit;
                    m_Ui.ValueString = DoubleToString(min*asign) ?? "";
                }
                else if (newVal >= m_Type.MaxValueLimit)
                {
                    double max;
                    if (newVal >= m_Type.MaxValueHigh)
                    {
                        max = m_Type.MaxValueHigh;
                    }
                    else
                        max = m_Type.MaxValueLimit;
                    m_Ui.ValueString = DoubleToString(max*asign) ?? "";
                }
                else
                    m_Ui.ValueString = DoubleToString(newVal*asign) ?? "";
            }
            else
                m_Ui.ValueString = DoubleToString(newVal) ?? "";

            // VDC values push the power setting to the UI after every step.
            if (m_Type is VdcType)
                m_Ui.SetVdcPower();
        }

        public void HandleKeypadInput(string keyString)
        {
            if (DoResetOnNextKeypadInput)
            {
                m_Ui.ValueString = string.Empty;
                DoResetOnNextKeypadInput = false;
            }

            // check minus sign
            if (keyString.Equals("-"))
            {
                // Minus prepends one sign to the front of the value; a second press is ignored.
                if (m_Ui.ValueString.Contains("-")) return;
                var pos = m_Ui.ValueString;
                m_Ui.ValueString = "-" + pos;
                return;
            }

            // comma
            if (keyString.Equals("."))
            {
                if (m_Ui.ValueString.Contains(".")) return;
                var pos = m_Ui.ValueString;
                // A point on an empty field becomes "0."; a second point is ignored.
                if (pos.Equals("")) m_Ui.ValueString = pos + "0.";
                else m_Ui.ValueString = pos + ".";
                return;
            }

            // number
            if (m_Ui.ValueString.Equals("0"))
            {
                m_Ui.ValueString = keyString;
                return;
            }

            // check limits
            if (m_Type.CheckLimits)
            {
                // to allow temperature type of settings also neg limit to exist
                double asign = 1;
                // limit value
                var newVal = Convert.ToDouble(m_Ui.ValueString + keyString);
                if (m_Type.CheckAbs)
                {
                    if (newVal < 0) asign = -1;
                    newVal = Math.Abs(newVal);
                }
                // Only the upper limits apply while typing; values under the minimum are caught by
                // the exit keys. With MaxValueLimit 5 and MaxValueHigh 10, typing 7 shows 5 and
                // typing 12 shows 10.
                if (newVal > m_Type.MaxValueLimit)
                {
                    if (newVal >= m_Type.MaxValueHigh)
                    {
                        newVal = m_Type.MaxValueHigh;
                    }
                    else
                        newVal = m_Type.MaxValueLimit;
                    m_Ui.ValueString = DoubleToString(newVal*asign);
                }
                else
                {
                    newVal = newVal*asign;
                    var resultString = m_Ui.ValueString + keyString;
                    var maxSizeString = DoubleToString(newVal);
                    // With a Property, the typed string is cut to the length of the formatted
                    // value; if 1.234 formats as "1.23", the typed 4 is dropped.
                    m_Ui.ValueString = m_Type.Property == null || resultString.Length < maxSizeString.Length ? resultString : resultString.Substring(0, maxSizeString.Length);
                }
            }
            else
            {
                m_Ui.ValueString += keyString;
            }
        }

        public void HandleFunctionInput(FunctionEnum function)
        {
            switch (function)
            {
                case FunctionEnum.Delete:
                    Delete();
                    break;

                case FunctionEnum.Clear:
                    m_Ui.ValueString = string.Empty;
                    break;

                case FunctionEnum.VdcPower:
                    // Toggling VDC power also makes the next digit start a new value.
                    IsVdcPowerOn = !IsVdcPowerOn;
                    DoResetOnNextKeypadInput = true;
                    m_Ui.SetVdcPower();
                    break;

                // All four exit keys share one path: parse, clamp, round to 3 decimals (1.23456
                // becomes 1.235), write back, then close unless the clamp asks for another press.
                // With MinValueLimit 1 and MinValueLow 0.5: Ok on 0.8 shows 1 and stays open, and
                // a second Ok closes; Ok on 0.3 shows 0.5, the next Ok sees 0.5 as a new value
                // still below the limit and stays open, and a third closes.
                case FunctionEnum.Balance:
                case FunctionEnum.Equals:
                case FunctionEnum.Ok:
                case FunctionEnum.Cancel:
                    var asign = 1.0;
                    bool doResetOnNextKeypadInput = false;
                    double newVal;
                    try
                    {
                        // if user selects used min - max value should be used instead and close panel
                        newVal = Convert.ToDouble(m_Ui.ValueString);
                        if (m_Type.CheckAbs)
                        {
                            if (newVal < 0) asign = -1;
                            newVal = Math.Abs(newVal);
                        }
                        if (newVal < m_Type.MinValueLimit)
                        {
                            if (newVal != previousValue)
                                valueAdjusted = false;
                            previousValue = newVal;
                            doResetOnNextKeypadInput = true;
                            if (newVal <= m_Type.MinValueLow)
                            {
                                newVal = m_Type.MinValueLow;
                            }
                            else
                                newVal = m_Type.MinValueLimit;
                        }
                        else if (newVal > m_Type.MaxValueLimit)
                        {
                            // At or past MaxValueHigh the value snaps there and closes at once;
                            // between the two limits it snaps to MaxValueLimit and waits only
                            // while valueAdjusted is false, which this branch never resets.
                            if (newVal >= m_Type.MaxValueHigh) newVal = m_Type.MaxValueHigh;
                            else
                            {
                                doResetOnNextKeypadInput = true;
                                newVal = m_Type.MaxValueLimit;
                            }
                        }
                        newVal = newVal*asign;
                        newVal = Math.Round(newVal, 3);
                        m_Ui.ValueString = DoubleToString(newVal);

                        if (function == FunctionEnum.Ok && m_Type is VdcType)
                            m_Ui.SetVdcPower();
                    }
                    catch
                    {
                        // A string that does not parse, such as empty or a lone minus, turns any
                        // exit key into Cancel with value 0, and the keypad closes.
                        function = FunctionEnum.Cancel;
                        m_Ui.ValueString = "0";
                    }
                    DoResetOnNextKeypadInput = doResetOnNextKeypadInput;
                    if (!doResetOnNextKeypadInput || valueAdjusted)
                        m_Ui.Exit(function, m_Type.CheckAbs);

                    // Set after every exit-key press, whether or not the keypad closed.
                    valueAdjusted = true;

                    break;
            }
        }

        public void Delete()
        {
            if (m_Ui.ValueString.Length > 0)
                m_Ui.ValueString = m_Ui.ValueString.Substring(0, m_Ui.ValueString.Length - 1);
        }

        private readonly IKeypadUi m_Ui;

        /// <summary>
        /// Formats with the pattern the Property picks for this value, or with invariant culture
        /// when there is no Property.
        /// </summary>
        private string DoubleToString(double value)
        {
            return m_Type.Property != null ? value.ToString(m_Type.Property.DecimalString(value)) : value.ToString(CultureInfo.InvariantCulture);
        }


        private readonly BaseType m_Type;
        private SUPPLY_SETUP m_SupplySetup;
    }
}
