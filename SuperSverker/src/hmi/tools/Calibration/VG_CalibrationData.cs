/*
 * Drives voltage generator calibration steps and judges their readings. Setting CURRENT_TEST
 * selects the step and derives from it the sign, the target voltage, the adjustment step and the
 * display precision. Generate, calculateError, ValueWhithinLimits and the display members all read
 * that state, so CURRENT_TEST has to be set first. Generate programs the board over CANopen to
 * output the target, calculateError compares a reading with the target and stores pass or fail in
 * PassFail, and the inherited deactivateGeneration switches the output off. Values are in
 * millivolts unless a member divides by 1000 for display.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SverkerDLL.CANOpen;
using System.Threading;

using Languages;

namespace SuperSverker.hmi.tools.Calibration
{
    public class VG_CalibrationData : CalibrationDataGenerators 
    {
        /// <summary>
        /// Allowed absolute error in volts; calculateError scales these to 125 mV and 240 mV.
        /// </summary>
        public const double allowedErrFine = 0.125; //V
        public const double allowedErrCoarse = 0.24; //V
        /// <summary>
        /// Adjustment step sizes in volts, paired with 3 and 2 display decimals.
        /// </summary>
        public const double Step_Fine = 0.001;
        public const double Step_Coarse = 0.01;
        public const int NumberOfDigits_Fine = 3;
        public const int NumberOfDigits_Coarse = 2;
        /// <summary>
        /// Target outputs of 70 V fine and 300 V coarse, before the sign from PosNeg is applied.
        /// </summary>
        public const int FineValue = 70000;    //mV
        public const int CoarseValue = 300000; //mV
        /// <summary>
        /// Acceptance windows in mV for positive steps. The negative bounds are these values
        /// negated and swapped, so fine negative runs from -90,000 to -50,000.
        /// </summary>
        private const int FineUpper = 90000;
        private const int FineLower = 50000;
        private const int CoarseUpper = 350000;
        private const int CoarseLower = 250000;
        private const int maxDiff = 100000; //mV

        public string errStringControl;

        private CalibrationDataGenerators.MEASURE_TYPE currentTest;
        /// <summary>
        /// Yellow until calculateError first sets OK_COLOR or ERROR_COLOR.
        /// </summary>
        private System.Drawing.Color errorBackColor = Color.Yellow;
        private int valueToSet;
        /// <summary>
        /// +1 for positive steps and -1 otherwise; it multiplies both the targets and the
        /// adjustment steps.
        /// </summary>
        private int PosNeg = 1;
        private int numberOfFormatDigits = NumberOfDigits_Fine;
        private double Step = Step_Fine;

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public VG_CalibrationData(string name)
            : base(name)
        {
            errStringControl = Languages.Translate.T("Allowed error:  0.03% of range + 0.05% of reading");
        }

        #endregion

        #region CalibrationData methods

        public override int MAX_DIFF_DMM
        {
            get { return maxDiff; }
        }

        public override bool CALIBRATION_PASSED
        {
            get
            {
                // Passes only when the current step and the step just before it in MEASURE_TYPE
                // order both passed. For example, COARSE_POS_CAL (6) needs entries 6 and 5.
                if (PassFail[(int)this.currentTest] && PassFail[(int)this.currentTest - 1])
                {
                    return true;
                }
                return false;
            }
        }

        public override int NUMBER_OF_FORMAT_DIGITS
        {
            get { return numberOfFormatDigits; }
        }

        public override int NUMBER_OF_FORMAT_DIGITS_MANUAL_FIELD
        {
            get{ return numberOfFormatDigits; }
        }

	    /// <summary>
	    /// Moves by Step × speed in the step's sign direction, so for negative steps an increase
	    /// moves further negative: -70.000 with speed 2 becomes -70.002. Rounding to the current
	    /// digit count keeps floating-point drift out of the shown value.
	    /// </summary>
	    public override double IncreaseValue(double value,int speed)
	    {
            return Math.Round(value + (Step * PosNeg * speed),numberOfFormatDigits);
	    }

        /// <summary>
        /// Mirror of IncreaseValue: for a positive fine step, 70.000 with speed 1 becomes 69.999.
        /// </summary>
        public override double DecreaseValue(double value, int speed)
	    {
            return Math.Round(value - (Step * PosNeg * speed),numberOfFormatDigits);
	    }

        public override string ALLOWED_ERR_STRING_CONTROL
        {
            get { return errStringControl; }
        }

        public override System.Drawing.Color BACK_GROUND_ERR
        {
            get
            {
                // During the four CAL steps the error background is always yellow; other steps
                // show the colour left by the last calculateError.
                if (currentTest.Equals(CalibrationDataGenerators.MEASURE_TYPE.FINE_POS_CAL) ||
                    currentTest.Equals(CalibrationDataGenerators.MEASURE_TYPE.FINE_NEG_CAL) ||
                    currentTest.Equals(CalibrationDataGenerators.MEASURE_TYPE.COARSE_POS_CAL) ||
                    currentTest.Equals(CalibrationDataGenerators.MEASURE_TYPE.COARSE_NEG_CAL))
                {
                    return Color.Yellow;
                }
                return errorBackColor;
            }
        }

        public override int VALUE_TO_SET
        {
            get { return valueToSet; }
        }

        /// <summary>
        /// Picks the window from the step's range and sign. A value on a bound passes, and any step
        /// outside the twelve returns false.
        /// </summary>
        public override bool ValueWhithinLimits(int value)
        {
            if (currentTest.Equals(MEASURE_TYPE.FINE_POS_AFT) ||
                currentTest.Equals(MEASURE_TYPE.FINE_POS_BEF) ||
                currentTest.Equals(MEASURE_TYPE.FINE_POS_CAL))
            {
                if ((value <= FINE_UPPER) && (value >= FINE_LOWER))
                {
                    return true;
                }
                return false;
            }
            else if (currentTest.Equals(MEASURE_TYPE.FINE_NEG_AFT) ||
                    currentTest.Equals(MEASURE_TYPE.FINE_NEG_BEF) ||
                    currentTest.Equals(MEASURE_TYPE.FINE_NEG_CAL))
            {
                if ((value <= FINE_UPPER_NEG) && (value >= FINE_LOWER_NEG))
                {
                    return true;
                }
                return false;
            }
            else if (currentTest.Equals(MEASURE_TYPE.COARSE_POS_AFT) ||
                currentTest.Equals(MEASURE_TYPE.COARSE_POS_BEF) ||
                currentTest.Equals(MEASURE_TYPE.COARSE_POS_CAL))
            {
                if ((value <= COARSE_UPPER) && (value >= COARSE_LOWER))
                {
                    return true;
                }
                return false;
            }
            else if (currentTest.Equals(MEASURE_TYPE.COARSE_NEG_AFT) ||
                currentTest.Equals(MEASURE_TYPE.COARSE_NEG_BEF) ||
                currentTest.Equals(MEASURE_TYPE.COARSE_NEG_CAL))
            {
                if ((value <= COARSE_UPPER_NEG) && (value >= COARSE_LOWER_NEG))
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Property to get and set current test step
        /// </summary>
        public override int CURRENT_TEST
        {
            get { return (int)currentTest; }
            set
            {
                // PosNeg must be set before the switch because FINE_VALUE_TO_SET and
                // COARSE_VALUE_TO_SET multiply by it.
                currentTest = (CalibrationDataGenerators.MEASURE_TYPE)value;
                if (currentTest.Equals(CalibrationDataGenerators.MEASURE_TYPE.FINE_POS_BEF) ||
                    currentTest.Equals(CalibrationDataGenerators.MEASURE_TYPE.FINE_POS_CAL)||
                    currentTest.Equals(CalibrationDataGenerators.MEASURE_TYPE.FINE_POS_AFT)||
                    currentTest.Equals(CalibrationDataGenerators.MEASURE_TYPE.COARSE_POS_BEF)||
                    currentTest.Equals(CalibrationDataGenerators.MEASURE_TYPE.COARSE_POS_CAL)||
                    currentTest.Equals(CalibrationDataGenerators.MEASURE_TYPE.COARSE_POS_AFT))
                {
                    PosNeg = 1;
                }
                else
                {
                    // Also reached by any integer that is not one of the six positive steps,
                    // including SIZE.
                    PosNeg = -1;
                }
                switch (currentTest)
                {
                    case CalibrationDataGenerators.MEASURE_TYPE.FINE_POS_BEF:
                    case CalibrationDataGenerators.MEASURE_TYPE.FINE_NEG_BEF:
                    case CalibrationDataGenerators.MEASURE_TYPE.FINE_POS_CAL:
                    case CalibrationDataGenerators.MEASURE_TYPE.FINE_NEG_CAL:
                    case CalibrationDataGenerators.MEASURE_TYPE.FINE_POS_AFT:
                    case CalibrationDataGenerators.MEASURE_TYPE.FINE_NEG_AFT:
                        valueToSet = FINE_VALUE_TO_SET;
                        numberOfFormatDigits = NumberOfDigits_Fine;
                        Step = Step_Fine;                        
                        break;
                    case CalibrationDataGenerators.MEASURE_TYPE.COARSE_POS_BEF:
                    case CalibrationDataGenerators.MEASURE_TYPE.COARSE_NEG_BEF:
                    case CalibrationDataGenerators.MEASURE_TYPE.COARSE_POS_CAL:
                    case CalibrationDataGenerators.MEASURE_TYPE.COARSE_NEG_CAL:
                    case CalibrationDataGenerators.MEASURE_TYPE.COARSE_POS_AFT:
                    case CalibrationDataGenerators.MEASURE_TYPE.COARSE_NEG_AFT:
                    // Values outside the enum fall into the coarse settings. Example: setting 5
                    // (FINE_NEG_CAL) gives PosNeg -1, valueToSet -70,000, 3 digits and step 0.001.
                    default:
                        valueToSet = COARSE_VALUE_TO_SET;
                        numberOfFormatDigits = NumberOfDigits_Coarse;
                        Step = Step_Coarse;
                        break;

                }
            }
        }

        public override string GetManuallValueToDisplay()
        {
            // Shows the target in volts with the step's decimals: -70,000 gives "-70.000" and
            // 300,000 gives "300.00".
            return (Convert.ToDouble(this.VALUE_TO_SET) / 1000).ToString("F" + numberOfFormatDigits.ToString());
        }

        /// <summary>
        /// Picks the target and tolerance from the step's range and returns the error as a
        /// percentage of the target, while pass/fail uses the absolute error in mV. Example: a fine
        /// positive target of 70,000 and a reading of 70,100 give err 100, which is within 125, so
        /// the step passes and about 0.143 is returned (100 / 70,000 × 100).
        /// </summary>
        public override double calculateError(double measuredValue)
        {
            double val = Convert.ToDouble(COARSE_VALUE_TO_SET);
            double allowedErr = allowedErrCoarse; //V
            if (currentTest.Equals(CalibrationDataGenerators.MEASURE_TYPE.FINE_POS_BEF) ||
                currentTest.Equals(CalibrationDataGenerators.MEASURE_TYPE.FINE_NEG_BEF) ||
                currentTest.Equals(CalibrationDataGenerators.MEASURE_TYPE.FINE_POS_CAL) ||
                currentTest.Equals(CalibrationDataGenerators.MEASURE_TYPE.FINE_NEG_CAL) ||
                currentTest.Equals(CalibrationDataGenerators.MEASURE_TYPE.FINE_POS_AFT) ||
                currentTest.Equals(CalibrationDataGenerators.MEASURE_TYPE.FINE_NEG_AFT))
            {
                val = Convert.ToDouble(FINE_VALUE_TO_SET);
                allowedErr = allowedErrFine; //V
            }
            allowedErr *= 1000; //mV
            // Returns before PassFail or the colour are touched when the target is zero.
            if (val == 0)
            {
                return 0;
            }
            double err = Math.Abs(val - measuredValue);
            double result = (err / Math.Abs(val)) * 100;
            errorBackColor = OK_COLOR;
            if (err > allowedErr)
            {
                errorBackColor = ERROR_COLOR;
                PassFail[(int)this.currentTest] = false;
            }
            else
            {
                PassFail[(int)this.currentTest] = true;
            }
            return result;
        }

        /// <summary>
        /// Both mean-value calls use the device argument passed in, not NAME.
        /// </summary>
        public override bool ReadMeanValue(string device, out int value)
        {
            return canopen.ReadVoltageMean(device, out value);
        }

        public override bool WriteMeanValue(string device, int value)
        {
            return canopen.SetVoltageMean(device, value);
        }

        public override void Generate()
        {
            // Starts with the coarse target and switches to the fine target for the six fine
            // steps.
            int amp = COARSE_VALUE_TO_SET;
            if (currentTest.Equals(CalibrationDataGenerators.MEASURE_TYPE.FINE_NEG_BEF) ||
                currentTest.Equals(CalibrationDataGenerators.MEASURE_TYPE.FINE_POS_BEF) ||
                currentTest.Equals(CalibrationDataGenerators.MEASURE_TYPE.FINE_POS_CAL) ||
                currentTest.Equals(CalibrationDataGenerators.MEASURE_TYPE.FINE_NEG_CAL) ||
                currentTest.Equals(CalibrationDataGenerators.MEASURE_TYPE.FINE_POS_AFT) ||
                currentTest.Equals(CalibrationDataGenerators.MEASURE_TYPE.FINE_NEG_AFT))
            {
                amp = FINE_VALUE_TO_SET;
            }
            // Clears the device's GPIO pin if it is mapped, enables control mode 0, then switches
            // to the calibration worksheet. After that it sets amplitude and frequency, enables
            // the chosen control mode and returns to the standard worksheet, with fixed pauses
            // between stages.
            System.Threading.Thread.Sleep(500);
            uint outputNumber;
            if (SverkerDLL.SystemSettings.GpioPinNumber.TryGetValue(
                NAME, out outputNumber))
            {
                Gpio.ClrOutput(outputNumber);
            }
            canopen.ActivateControlMode(NAME, 0, true);
            System.Threading.Thread.Sleep(300);
            canopen.ActivateWorksheet(new List<string> { NAME }, SverkerDLL.BoardLabels_e.WS_MVG_VOLT_GEN_CALIBRATION);
            int controlMode = Convert.ToInt32(SverkerDLL.GeneratorControlModes.CM_Volt_Gen_DC_AC);

            // The CAL steps use the DC control mode and first write 0 to object 0x6602 subindex 0;
            // the other steps keep the DC/AC mode.
            if (currentTest.Equals(MEASURE_TYPE.FINE_POS_CAL) ||
                  currentTest.Equals(MEASURE_TYPE.FINE_NEG_CAL) ||
                  currentTest.Equals(MEASURE_TYPE.COARSE_POS_CAL) ||
                  currentTest.Equals(MEASURE_TYPE.COARSE_NEG_CAL))
            {
                controlMode = Convert.ToInt32(SverkerDLL.GeneratorControlModes.CM_Volt_Gen_DC);
                canopen.DownloadSdo(NAME, 0x6602, 0, 0);
            }
            canopen.SetBoardAmplitude(NAME, true, 1, 0);
            canopen.SetBoardFrequency(NAME, 1, 0);
            // amp already carries the sign from PosNeg.
            canopen.SetBoardAmplitude(NAME, false, 1, amp);
            canopen.ActivateControlMode(NAME, controlMode, true);
            System.Threading.Thread.Sleep(200);
            canopen.ActivateWorksheet(new List<string> { NAME }, SverkerDLL.BoardLabels_e.WS_MVG_VOLT_GEN_STANDARD);
        }

        public override int FINE_UPPER
        {
            get{ return FineUpper;}
        }
        public override int FINE_LOWER
        {
            get{ return FineLower;}
        }
        /// <summary>
        /// Negative bounds are -FineLower for the upper and -FineUpper for the lower, so the lower
        /// bound stays below the upper.
        /// </summary>
        public override int FINE_UPPER_NEG
        {
            get { return -FineLower; }
        }
        public override int FINE_LOWER_NEG
        {
            get { return -FineUpper; }
        }
        public override int COARSE_UPPER
        {
            get{ return CoarseUpper;}
        }
        public override int COARSE_LOWER
        {
            get{ return CoarseLower;}
        }
        public override int COARSE_UPPER_NEG
        {
            get { return -CoarseLower; }
        }
        public override int COARSE_LOWER_NEG
        {
            get { return -CoarseUpper; }
        }
        /// <summary>
        /// Signed target in mV, which depends on the PosNeg left by the last CURRENT_TEST set.
        /// </summary>
        public override int FINE_VALUE_TO_SET
        {
            get{return FineValue * PosNeg;}
        }
        public override int COARSE_VALUE_TO_SET
        {
            get{return CoarseValue * PosNeg;}
        }

        public override string VALUE_TO_DISPLAY
        {
            get
            {
                // Multiplying by PosNeg again cancels the sign, so the number is a magnitude and
                // the sign appears as a suffix: fine negative gives "70 V -" and coarse positive
                // gives "300 V +".
                int val = this.VALUE_TO_SET;
                string signInfo = " -";
                if (val > 0)
                {
                    signInfo = " +";
                }
                return ((Convert.ToDouble(val * PosNeg)) / 1000).ToString("F0")+" V"+signInfo;
            }
        }

        #endregion
    }
}
