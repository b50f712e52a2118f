/*
 * Drives one generator board through a current calibration sequence of fine and coarse, positive
 * and negative steps, and judges its readings. CURRENT_TEST must be set first: it fixes the sign
 * in PosNeg, the target in valueToSet, the step size and the decimal count that the other members
 * read. Generate then programs the board over canopen for that test. calculateError checks a
 * measured value and records the result in the inherited PassFail array and the error colour, and
 * CALIBRATION_PASSED combines two such results. The allowed error and its help text both depend on
 * SYSTEM_SETTINGS.CG_IMPROVED.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SverkerDLL;
using System.Windows.Forms;
using Languages;
using System.Threading;

namespace SuperSverker.hmi.tools.Calibration
{
    public class CG_CalibrationData : CalibrationDataGenerators
    {
        /// <summary>
        /// calculateError multiplies these by 1000 and compares them with the absolute deviation,
        /// so 0.005 becomes 5 and 0.08 becomes 80 in the units of the measured value.
        /// </summary>
        private const double allowedErrFine = 0.005;
        private const double allowedErrCoarse = 0.08;

        /// <summary>
        /// Used instead of the two above when SYSTEM_SETTINGS.CG_IMPROVED is 1, giving limits of
        /// 7.3 and 67.5 after scaling.
        /// </summary>
        private const double allowedErrFineCGImproved = 0.0073;
        private const double allowedErrCoarseCGImproved = 0.0675;
        /// <summary>
        /// Step sizes for the manual field: STEP for coarse tests and STEP_FINE for fine tests,
        /// chosen in the CURRENT_TEST setter.
        /// </summary>
        private const double STEP = 0.0001;
        
        private const double STEP_FINE = 0.000001;
        /// <summary>
        /// Magnitudes of the fine and coarse targets; FINE_VALUE_TO_SET and COARSE_VALUE_TO_SET
        /// multiply them by PosNeg.
        /// </summary>
        public const int FineValue = 950;
        
        public const int CoarseValue = 16000;
        private const int FineUpper = 1500;
        /// <summary>
        /// Multiplied in GetManuallValueToDisplay and divided out in ConvertValue.
        /// </summary>
        private const double resistor = 10;
        /// <summary>
        /// Besides being the fine lower limit, this value is also the pause in milliseconds in
        /// Generate, so changing it changes that delay too.
        /// </summary>
        private const int FineLower = 500;
        private const int CoarseUpper = 25000;
        private const int CoarseLower = 15000;
        private const int NUMBER_OF_DIGITS_FINE_MANUAL_FIELD = 6;
        private const int NUMBER_OF_DIGITS_COARSE_MANUAL_FIELD = 4;
        public const int NUMBER_OF_DIGITS = 3;
       
        private double Step = STEP;
        /// <summary>
        /// +1 for positive tests and -1 for negative ones; it signs the targets and reverses the
        /// direction of IncreaseValue and DecreaseValue.
        /// </summary>
        private int PosNeg = 1;
        public string errStringControl;
        
        /// <summary>
        /// Holds the range code last written by Generate, 0 for coarse and 1 for fine, and stays -1
        /// until Generate runs.
        /// </summary>
        private int currentRange = -1;
        private MEASURE_TYPE currentTest;

        private int valueToSet;

        /// <summary>
        /// Starts yellow and is replaced by OK_COLOR or ERROR_COLOR on each calculateError call
        /// that gets past the zero check.
        /// </summary>
        private Color errorBackColor = Color.Yellow;
        private int NumberOfDigitsManualField=NUMBER_OF_DIGITS_FINE_MANUAL_FIELD;

        public CG_CalibrationData(string name)
            : base(name)
        {
            // Uses the same CG_IMPROVED switch as AllowedErrFine and AllowedErrCoarse, but the
            // text is fixed when the object is built.
            errStringControl = (SverkerDLL.SYSTEM_SETTINGS.CG_IMPROVED==1)?
                Translate.T("Allowed error:  0.4% of reading + 0.01% of range"):
                Translate.T("Allowed error:  0.5% of reading");
            
        }

        /// <summary>
        /// With PosNeg at -1, increasing moves the value down. Example: in a fine negative test,
        /// STEP_FINE 0.000001, speed 5 and value 0.0095 give 0.009495 after rounding to 6 digits.
        /// </summary>
        public override double IncreaseValue(double value, int speed)
        {
            return Math.Round((value + Step * speed * PosNeg),NumberOfDigitsManualField);
        }

        public override double DecreaseValue(double value, int speed)
        {
            return Math.Round((value - Step * speed * PosNeg), NumberOfDigitsManualField);
        }

        public override int NUMBER_OF_FORMAT_DIGITS
        {
            get
            {
                return NUMBER_OF_DIGITS;
            }
        }

        public override int NUMBER_OF_FORMAT_DIGITS_MANUAL_FIELD
        {
            get
            {
                return NumberOfDigitsManualField;
            }
        }

        public override bool CALIBRATION_PASSED
        {
            get
            {
                // Passes only if both the current test and the test whose MEASURE_TYPE value is
                // one lower have passed, so the result depends on the order of the enum values.
                return PassFail[(int) currentTest] && PassFail[((int) currentTest) - 1];
            }
        }

      

        public override string ALLOWED_ERR_STRING_CONTROL
        {
            get
            {
                return errStringControl;
            }
        }

        public override int VALUE_TO_SET
        {
            get
            {
                return valueToSet;
            }
        }

        public override Color BACK_GROUND_ERR
        {
            get
            {
                // During the four CAL steps the background stays yellow whatever calculateError
                // found; every other step shows its last colour.
                if (currentTest.Equals(MEASURE_TYPE.FINE_POS_CAL)
                            || currentTest.Equals(MEASURE_TYPE.FINE_NEG_CAL)
                            || currentTest.Equals(MEASURE_TYPE.COARSE_POS_CAL)
                            || currentTest.Equals(MEASURE_TYPE.COARSE_NEG_CAL))
                
                    return Color.Yellow;
                
                return errorBackColor;
            }
        }

        public override string GetManuallValueToDisplay()
        {
            // Example: the fine positive target 950 gives 950 times 10 divided by 1000000, shown
            // as 0.009500 with six decimals; the coarse target 16000 is shown as 0.1600 with four.
            double dval = Convert.ToDouble(VALUE_TO_SET) * resistor;
            string format = "F" + NumberOfDigitsManualField.ToString();
            
            return ((dval/1000000.0).ToString(format));
        }

        public override int CURRENT_TEST
        {
            get
            {
                return (int) currentTest;
            }
            set
            {
                currentTest = (MEASURE_TYPE) value;

                // PosNeg is set before the switch because FINE_VALUE_TO_SET and
                // COARSE_VALUE_TO_SET read it; in the reverse order, the stored target would carry
                // the previous test's sign.
                if (currentTest.Equals(MEASURE_TYPE.FINE_POS_BEF) || currentTest.Equals(MEASURE_TYPE.FINE_POS_CAL) || currentTest.Equals(MEASURE_TYPE.FINE_POS_AFT)
                      || currentTest.Equals(MEASURE_TYPE.COARSE_POS_BEF) || currentTest.Equals(MEASURE_TYPE.COARSE_POS_CAL) || currentTest.Equals(MEASURE_TYPE.COARSE_POS_AFT))
                {
                    PosNeg = 1;
                }
                else
                {
                    PosNeg = -1;
                }

                switch (currentTest)
                {
                    case MEASURE_TYPE.FINE_POS_BEF:
                    case MEASURE_TYPE.FINE_NEG_BEF:
                    case MEASURE_TYPE.FINE_POS_CAL:
                    case MEASURE_TYPE.FINE_NEG_CAL:
                    case MEASURE_TYPE.FINE_POS_AFT:
                    case MEASURE_TYPE.FINE_NEG_AFT:

                        valueToSet = FINE_VALUE_TO_SET;
                        NumberOfDigitsManualField = NUMBER_OF_DIGITS_FINE_MANUAL_FIELD;
                        Step = STEP_FINE;

                        break;
                    // Every value that is not one of the six fine tests takes the coarse settings.
                    default:
                        valueToSet = COARSE_VALUE_TO_SET;
                        NumberOfDigitsManualField = NUMBER_OF_DIGITS_COARSE_MANUAL_FIELD;
                        Step = STEP;
                        break;
                }
            }
        }

        public override bool ValueWhithinLimits(int value)
        {
            // Checked ranges, bounds included: fine positive 500..1500, fine negative -1500..-500,
            // coarse positive 15000..25000 and coarse negative -25000..-15000. Any other test
            // returns false.
            if (currentTest.Equals(MEASURE_TYPE.FINE_POS_AFT) || currentTest.Equals(MEASURE_TYPE.FINE_POS_BEF) || currentTest.Equals(MEASURE_TYPE.FINE_POS_CAL))
            {
                if (value <= FINE_UPPER && value >= FINE_LOWER)
                    return true;

                return false;
            }
            else if (currentTest.Equals(MEASURE_TYPE.FINE_NEG_AFT) || currentTest.Equals(MEASURE_TYPE.FINE_NEG_BEF) || currentTest.Equals(MEASURE_TYPE.FINE_NEG_CAL))
            {
                if (value <= FINE_UPPER_NEG && value >= FINE_LOWER_NEG)
                    return true;

                return false;
            }
            else if (currentTest.Equals(MEASURE_TYPE.COARSE_POS_AFT) || currentTest.Equals(MEASURE_TYPE.COARSE_POS_BEF) || currentTest.Equals(MEASURE_TYPE.COARSE_POS_CAL))
            {
                if (value <= COARSE_UPPER && value >= COARSE_LOWER)
                    return true;

                return false;
            }
            else if (currentTest.Equals(MEASURE_TYPE.COARSE_NEG_AFT) || currentTest.Equals(MEASURE_TYPE.COARSE_NEG_BEF) || currentTest.Equals(MEASURE_TYPE.COARSE_NEG_CAL))
            {
                if (value <= COARSE_UPPER_NEG && value >= COARSE_LOWER_NEG)
                    return true;

                return false;
            }

            return false;
        }

        public static double AllowedErrFine
        {
            get 
            {
                if (SverkerDLL.SYSTEM_SETTINGS.CG_IMPROVED == 1) return allowedErrFineCGImproved;
                return allowedErrFine; 
            }
        }
        public static double AllowedErrCoarse
        {
            get
            {
                if (SverkerDLL.SYSTEM_SETTINGS.CG_IMPROVED == 1) return allowedErrCoarseCGImproved;
                return allowedErrCoarse;
            }
        }

        public override double calculateError(double measuredValue)
        {
            // Ideal is the signed target, so a negative test compares its measurement with -950 or
            // -16000.
            double Ideal = Convert.ToDouble(COARSE_VALUE_TO_SET);
            double AllowedErr = AllowedErrCoarse;
            if (currentTest.Equals(MEASURE_TYPE.FINE_POS_BEF) || currentTest.Equals(MEASURE_TYPE.FINE_NEG_BEF)|| currentTest.Equals(MEASURE_TYPE.FINE_POS_CAL) || currentTest.Equals(MEASURE_TYPE.FINE_NEG_CAL) || currentTest.Equals(MEASURE_TYPE.FINE_POS_AFT) || currentTest.Equals(MEASURE_TYPE.FINE_NEG_AFT))
            {
                Ideal = Convert.ToDouble(FINE_VALUE_TO_SET);
                AllowedErr = AllowedErrFine;
            }
            AllowedErr *= 1000;
            // Returns before the colour and PassFail are touched, so both keep their earlier
            // values.
            if (Ideal == 0)
                return 0;
            
            // Pass or fail uses the absolute deviation, while the returned value is a percentage
            // of the target. Example: fine positive, measured 953 gives Err 3, within 5, and
            // returns about 0.316; coarse positive, measured 16090 gives Err 90, over 80, so the
            // test fails and 0.5625 is returned.
            double Err = Math.Abs(Ideal - measuredValue);
            double Ret = (Err / Math.Abs(Ideal)) * 100;
            errorBackColor = OK_COLOR;
            if (Err > AllowedErr)             //Calibration failed
            {
                errorBackColor = ERROR_COLOR;
                PassFail[(int) currentTest] = false;
            }
            else
            {
                PassFail[(int) currentTest] = true;
            }
            return Ret;
        }

        public override int ConvertValue(int value)
        {
            // The net effect is a division by resistor (10), with Convert.ToInt32 rounding halves
            // to even: 9505 becomes 950 and 9515 becomes 952.
            return Convert.ToInt32(Convert.ToDouble(value) * 1000.0 / resistor / 1000.0);
        }


        /// <summary>
        /// Reads and writes the mean current through canopen and returns the bool from those calls
        /// unchanged.
        /// </summary>
        public override bool ReadMeanValue(string device, out int value)
        {
            return canopen.ReadCurrentMean(device, out value);
        }

        public override bool WriteMeanValue(string device, int value)
        {
            return canopen.SetCurrentMean(device, value);
        }
        public override void Generate()
        {
            // Range 0 is written for coarse tests and 1 for fine tests.
            int range = 0;
            int val = COARSE_VALUE_TO_SET;
            if (currentTest.Equals(MEASURE_TYPE.FINE_NEG_BEF) || currentTest.Equals(MEASURE_TYPE.FINE_POS_BEF) || currentTest.Equals(MEASURE_TYPE.FINE_POS_CAL) || currentTest.Equals(MEASURE_TYPE.FINE_NEG_CAL) || currentTest.Equals(MEASURE_TYPE.FINE_POS_AFT) || currentTest.Equals(MEASURE_TYPE.FINE_NEG_AFT))
            {
                val = FINE_VALUE_TO_SET;
                range = 1;
            }
            int mode = Convert.ToInt32(GeneratorControlModes.IMPEDANCE); //10
            
                // The CAL steps run the board in CURRENT mode; the before and after steps keep
                // IMPEDANCE.
                if (currentTest.Equals(MEASURE_TYPE.FINE_POS_CAL) || currentTest.Equals(MEASURE_TYPE.FINE_NEG_CAL) ||
                    currentTest.Equals(MEASURE_TYPE.COARSE_POS_CAL) || currentTest.Equals(MEASURE_TYPE.COARSE_NEG_CAL))
                {
                    mode = Convert.ToInt32(GeneratorControlModes.CURRENT);
                }
                // The board is switched off and its frequency and amplitude are zeroed before the
                // range is written. The new amplitude and mode are applied after that, and
                // worksheet 1 is activated last.
                canopen.ActivateControlMode(NAME, (int)GeneratorControlModes.OFF, true);
                currentRange = range;

                Thread.Sleep(FineLower);
                uint gpioPinNumber = 0;
                // The output pin is cleared only when SystemSettings.GpioPinNumber has an entry
                // for this NAME.
                if (SverkerDLL.SystemSettings.GpioPinNumber.TryGetValue(NAME, out gpioPinNumber))
                {
                    Gpio.ClrOutput(gpioPinNumber);
                }
                canopen.SetBoardFrequency(NAME, 1, 0);
                canopen.SetBoardAmplitude(NAME, true, 1, 0);

                canopen.DownloadSdo(NAME, 0x6712, 0, range);
                canopen.SetBoardAmplitude(NAME, false, 1, val);
                canopen.ActivateControlMode(NAME, mode, true);
                canopen.ActivateWorksheet(new List<string>() { NAME }, 1);
        }


           public override int FINE_UPPER
            {
                get
                {
                    return FineUpper;
                }
            }

        public override int FINE_LOWER
            {
                get
                {
                    return FineLower;
                }
            }

        /// <summary>
        /// The negative limits mirror the positive ones, so the negative upper limit is -500 and
        /// the negative lower limit is -1500.
        /// </summary>
        public override int FINE_UPPER_NEG
            {
                get
                {

                    return -FineLower;
                }
            }

        public override int FINE_LOWER_NEG
            {

                get
                {
                    return -FineUpper;
                }
            }

        public override int COARSE_UPPER
            {

                get
                {
                    return CoarseUpper;
                }
            }

        public override int COARSE_LOWER
            {
                get
                {
                    return CoarseLower;
                }

            }

        /// <summary>
        /// Mirrored in the same way, giving -15000 as the upper and -25000 as the lower coarse
        /// negative limit.
        /// </summary>
        public override int COARSE_UPPER_NEG
            {

                get
                {
                    return -CoarseLower;
                }
            }

        public override int COARSE_LOWER_NEG
            {

                get
                {
                    return -CoarseUpper;
                }
            }
        public override int COARSE_VALUE_TO_SET
            {

                get
                {
                    // Signed target that follows PosNeg at the time of the call, while valueToSet
                    // keeps the value stored by the CURRENT_TEST setter.
                    return CoarseValue*PosNeg;
                }
            }


        public override int FINE_VALUE_TO_SET
            {

                get
                {
                    return FineValue*PosNeg;
                }
            }

        public override string VALUE_TO_DISPLAY
            {

                get
                {
                    // The sign text comes from valueToSet, and valueToSet times PosNeg gives its
                    // magnitude. Example: fine negative -950 shows "0.950 A -", while coarse
                    // positive 16000 is a whole multiple of 1000 and shows "16 A +".
                    string pn = " -";
                    if (valueToSet > 0)
                    {
                        pn = " +";
                    }
                    if (valueToSet % 1000 != 0)
                    {
                        double v = Convert.ToDouble(valueToSet*PosNeg)/1000.0;

                        return v.ToString("F" + NUMBER_OF_DIGITS) + " A" + pn;
                    }
                    else
                    {
                        return (Convert.ToDouble(valueToSet*PosNeg)/1000.0).ToString("F" + 0) + " A" + pn;
                    }
                }
            }
    }
}
