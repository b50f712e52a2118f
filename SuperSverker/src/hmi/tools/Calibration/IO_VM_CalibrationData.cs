/*
 * Drives a voltmeter calibration made of sixteen steps: four ranges, each measured at a positive
 * and a negative level, once before and once after calibration. Setting CURRENT_TEST runs
 * CurrentTestSetup, which picks the meter range, the level to generate, the adjust step and the
 * display digits for that step, and loads ValueToSet and ManualValueToDisplay from the per-step
 * arrays. Generate drives the chosen generator board (U1 to U4) over CANopen, fully starting it on
 * the range 1 positive steps and only changing its DC amplitude on the others. Meter and reference
 * readings are kept per step, compared by CalculateDeviation and calculateError and checked by the
 * limit methods, while PASSED looks only at the after steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Languages;
using GardeRix;
using SverkerDLL;
using SverkerDLL.CANOpen;

namespace SuperSverker.hmi.tools.Calibration
{
    public class IO_VM_CalibrationData : CalibrationData
    {
        #region Private data
        /// <summary>
        /// Worksheet 1 holds the amplitude just written to the generator, as the other
        /// calibrations activate it.
        /// </summary>
        private enum ACTIVATE_WORKSHEET { OBJECT_SET = 1 }
        /// <summary>
        /// Text returned by ALLOWED_ERR_STRING_CONTROL, translated once in the constructor.
        /// </summary>
        public string errString;
        /// <summary>
        /// Generator board that Generate and deactivateGeneration drive; it is null when none of U1
        /// to U4 is active, and then both of them do nothing.
        /// </summary>
        private string vgName;
        public const string TEST_NAME = "VM";
        /// <summary>
        /// Meter range of the current step, set by CurrentTestSetup and sent by SetRange as its
        /// enum integer.
        /// </summary>
        private VM_RANGE vmRange;
        /// <summary>
        /// True for the eight after steps, set by CurrentTestSetup.
        /// </summary>
        private bool testAfter = false;
        /// <summary>
        /// Stored inverted, so the default false reads as RESULT_OK true.
        /// </summary>
        private bool result_NOT_OK = false;
        private MEASURE_TYPE currentTest;
        /// <summary>
        /// The per-step arrays below hold one entry per MEASURE_TYPE step, sixteen in all, indexed
        /// by (int)MEASURE_TYPE; Initialize seeds the reference and generate values with each
        /// step's signed level and zeroes the meter readings and errors.
        /// </summary>
        public int[] DMM_MeasuredValues = new int[(int)MEASURE_TYPE.SIZE];
        public int[] ValuesToGenerate = new int[(int)MEASURE_TYPE.SIZE];
        public int[] VM_MeasuredValues = new int[(int)MEASURE_TYPE.SIZE];
        public double[] CalculatedError = new double[(int)MEASURE_TYPE.SIZE];
        /// <summary>
        /// Set to true for every step only in the constructor; Initialize leaves it as it is and
        /// nothing in this class writes false, so results reach PASSED and CALIBRATION_PASSED
        /// through this public array.
        /// </summary>
        public bool[] PassFail = new bool[(int)MEASURE_TYPE.SIZE];
        public double[] AcceptedDeviation = new double[5] { 0.0, 0.0527, 0.48300, 1.8000, 0.00795 };
        /// <summary>
        /// Indexed by VM_RANGE and filled in the constructor with each range level divided by 1000,
        /// for example 900 / 1000 = 0.9 for ULTRA_HI_RES; AUTO stays 0.
        /// </summary>
        public double[] RangeValues = new double[5];

        /// <summary>
        /// These start at the range 1 settings and are replaced by CurrentTestSetup whenever
        /// CURRENT_TEST is set; Step is negative on the negative steps.
        /// </summary>
        private double Step = 0.0001;
        private int NumberOfDigits = 4;
        private int InitialValueToSet = 900;
        private int ValueToSet = 900;
        private int ManualValueToDisplay = 900;
        /// <summary>
        /// Returned through MAX_DIFF and replaced per range by CurrentTestSetup.
        /// </summary>
        private int RangeDiff = Range_1_Diff;

        /// <summary>
        /// Range_1_Diff is also used by Generate as the wait in milliseconds before it starts the
        /// generator.
        /// </summary>
        private const int Range_1_Diff = 500;
        private const int Range_10_Diff = 5000;
        private const int Range_100_Diff = 10000;
        private const int Range_900_Diff = 100000;

        /// <summary>
        /// Levels to generate per range, in thousandths of the volts shown by VALUE_TO_DISPLAY, so
        /// 900 shows as 0.9000 V and 300000 as 300.00 V; the negative steps use the same values
        /// negated.
        /// </summary>
        public const int Range_1_Value = 900;
        public const int Range_10_Value = 9000;
        public const int Range_100_Value = 90000;
        public const int Range_900_Value = 300000;

        /// <summary>
        /// Bands used by ValueWhithinLimits; each one brackets 1000 times its range level, for
        /// example 900 * 1000 = 900000 lies between 600000 and 1300000, and 300000 * 1000 =
        /// 300000000 lies between 290000000 and 308000000. The negative bands mirror the positive
        /// ones.
        /// </summary>
        private const int RANGE_1_UPPER = 1300000;
        private const int RANGE_1_LOWER = 600000;
        private const int RANGE_1_UPPER_NEG = -600000;
        private const int RANGE_1_LOWER_NEG = -1300000;

        private const int RANGE_10_UPPER = 13000000;
        private const int RANGE_10_LOWER = 6000000;
        private const int RANGE_10_UPPER_NEG = -6000000;
        private const int RANGE_10_LOWER_NEG = -13000000;

        private const int RANGE_100_UPPER = 130000000;
        private const int RANGE_100_LOWER = 60000000;
        private const int RANGE_100_UPPER_NEG = -60000000;
        private const int RANGE_100_LOWER_NEG = -130000000;

        private const int RANGE_900_UPPER = 308000000;
        private const int RANGE_900_LOWER = 290000000;
        private const int RANGE_900_UPPER_NEG = -290000000;
        private const int RANGE_900_LOWER_NEG = -308000000;
        /// <summary>
        /// Constant here, exposed through MAX_ERROR.
        /// </summary>
        private double MaxError = 0.71;

        /// <summary>
        /// Decimal places per range, used both to round adjusted values and to format displayed
        /// ones.
        /// </summary>
        public const int NUMBER_OF_DIGITS_Range_1 = 4;
        public const int NUMBER_OF_DIGITS_Range_10 = 3;
        public const int NUMBER_OF_DIGITS_Range_100 = 3;
        public const int NUMBER_OF_DIGITS_Range_900 = 2;

        /// <summary>
        /// Adjustment per unit of speed for each range, equal to one unit of that range's last
        /// displayed decimal, e.g. 4 digits with step 0.0001.
        /// </summary>
        private const double STEP_RANGE_1 = 0.0001;
        private const double STEP_RANGE_10 = 0.001;
        private const double STEP_RANGE_100 = 0.001;
        private const double STEP_RANGE_900 = 0.01;

        /// <summary>
        /// First board name tried when choosing the generator.
        /// </summary>
        private const string DEFAULT_VG_NAME = "U1";
        #endregion

        #region Constructor
        /// <summary>
        /// Takes as generator the first of U1, U2, U3 and U4 found in activeBoardNameList, checked
        /// in that order, or null if none is present.
        /// </summary>
        public IO_VM_CalibrationData(string name, List<string> activeBoardNameList)
            : base(name)
        {
            errString = Translate.T("Allowed error: 0.5% of reading + absolute addition depending of range");

            if (activeBoardNameList.Contains(DEFAULT_VG_NAME))
            {
                vgName = DEFAULT_VG_NAME;
            }
            else if (activeBoardNameList.Contains(DEFAULT_VG_NAME))
            {
                vgName = DEFAULT_VG_NAME;
            }
            else if (activeBoardNameList.Contains("U2"))
            {
                vgName = "U2";
            }
            else if (activeBoardNameList.Contains("U3"))
            {
                vgName = "U3";
            }
            else if (activeBoardNameList.Contains("U4"))
            {
                vgName = "U4";
            }
            else
            {
                vgName = null;
            }

            // Slots follow the enum integers, not the order of the range constants, so
            // ULTRA_HI_RES at index 4 holds the smallest range.
            RangeValues[(int)VM_RANGE.AUTO] = 0.0;
            RangeValues[(int)VM_RANGE.ULTRA_HI_RES] = Convert.ToDouble(Range_1_Value) / 1000.0;
            RangeValues[(int)VM_RANGE.HI_RES] = Convert.ToDouble(Range_10_Value) / 1000.0;
            RangeValues[(int)VM_RANGE.MED_RES] = Convert.ToDouble(Range_100_Value) / 1000.0;
            RangeValues[(int)VM_RANGE.LOW_RES] = Convert.ToDouble(Range_900_Value) / 1000.0;
            // With all entries true, PASSED stays true until some step is marked failed.
            for (int i = 0; i < (int)MEASURE_TYPE.SIZE; i++)
            {
                PassFail[i] = true;
            }
        }

        #endregion
        #region Static method

        /// <summary>
        /// The order matters: steps 0 to 7 are before and 8 to 15 after calibration, and within
        /// each range the positive step has the even index and its negative step the odd index
        /// after it. CALIBRATION_PASSED, PASSED and the testAfter switch rely on this layout, and
        /// SIZE sizes every per-step array.
        /// </summary>
        public enum MEASURE_TYPE
        {
            RANGE_1_POS_BEF,
            RANGE_1_NEG_BEF,
            RANGE_10_POS_BEF,
            RANGE_10_NEG_BEF,
            RANGE_100_POS_BEF,
            RANGE_100_NEG_BEF,
            RANGE_900_POS_BEF,
            RANGE_900_NEG_BEF,
            RANGE_1_POS_AFT,
            RANGE_1_NEG_AFT,
            RANGE_10_POS_AFT,
            RANGE_10_NEG_AFT,
            RANGE_100_POS_AFT,
            RANGE_100_NEG_AFT,
            RANGE_900_POS_AFT,
            RANGE_900_NEG_AFT,
            SIZE
        }

        /// <summary>
        /// The integer values are sent to the meter by SetRange and index RangeValues, so
        /// reordering members changes both what the meter is told and which level each slot holds.
        /// </summary>
        public enum VM_RANGE
        {
            AUTO,
            HI_RES,
            MED_RES,
            LOW_RES,
            ULTRA_HI_RES,
            SIZE
        }
        #endregion
        #region Public methods
        public VM_RANGE RANGE
        {
            get { return vmRange; }
        }
        /// <summary>
        /// Step carries the sign of the current step, so on a negative step increasing moves away
        /// from zero: on range 10 negative, -9.000 with speed 5 gives -9.000 + (-0.001 * 5) =
        /// -9.005, rounded to the range digits.
        /// </summary>
        public override double IncreaseValue(double value, int speed)
        {
            return Math.Round(value + (Step * speed), NUMBER_OF_FORMAT_DIGITS);
        }
        /// <summary>
        /// Mirror of IncreaseValue; on a negative step it moves toward zero, e.g. -9.000 with speed
        /// 5 gives -8.995.
        /// </summary>
        public override double DecreaseValue(double value, int speed)
        {
            return Math.Round(value - (Step * speed), NUMBER_OF_FORMAT_DIGITS);
        }
        public override int NUMBER_OF_FORMAT_DIGITS
        {
            get { return NumberOfDigits; }
        }
        public override int NUMBER_OF_FORMAT_DIGITS_MANUAL_FIELD
        {
            get { return NumberOfDigits; }
        }
        public override bool CALIBRATION_PASSED
        {
            // Checks this test and the one just before it, which are the positive and negative
            // tests of one range when the current test is a negative one. For a positive test only
            // its own result is checked.
            get
            {
                // For example step 3 (RANGE_10_NEG_BEF) needs PassFail[3] and PassFail[2], while
                // step 2 needs only PassFail[2].
                int i = (int)currentTest;
                return (i % 2 == 0) ? PassFail[i] : (PassFail[i] && PassFail[i - 1]);
            }
        }
        public override bool PASSED
        {
            get
            {
                // Only the after steps, indices 8 to 15, count; a failed before step does not fail
                // the calibration.
                for (int i = (int)MEASURE_TYPE.RANGE_1_POS_AFT; i < (int)MEASURE_TYPE.SIZE; i++)
                {
                    if (PassFail[i].Equals(false))
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Calls ActivateControlMode with 0 and false, then sets the GPIO output mapped to the
        /// board, if there is one; Generate clears that same output when it starts the generator.
        /// </summary>
        public override void deactivateGeneration()
        {
            uint pinNumber = 0;

            if (vgName != null)
            {
                canopen.ActivateControlMode(vgName, 0, false);
                if (SverkerDLL.SystemSettings.GpioPinNumber.TryGetValue(vgName, out pinNumber))
                {
                    Gpio.SetOutput(pinNumber);
                }
            }
        }
        public bool IS_CALIBRATION_AFTER
        {
            get { return testAfter; }
        }
        public double MAX_ERROR
        {
            get { return MaxError; }
        }
        public int MAX_DIFF
        {
            get { return this.RangeDiff; }
        }

        /// <summary>
        /// Divides by 1000 and formats with the range digits, so 900 shows as "0.9000" and -9000 on
        /// range 10 as "-9.000"; the value comes from DMM_MeasuredValues when the step is set.
        /// </summary>
        public override string GetManuallValueToDisplay()
        {
            double tmpValue = (Convert.ToDouble(ManualValueToDisplay) / 1000.0f);

            return tmpValue.ToString("F" + this.NUMBER_OF_FORMAT_DIGITS_MANUAL_FIELD);
        }

        public override string ALLOWED_ERR_STRING_CONTROL
        {
            get { return errString; }
        }
        /// <summary>
        /// Loaded from ValuesToGenerate when the step is set, so later writes to that array are
        /// only seen after CURRENT_TEST is set again.
        /// </summary>
        public override int VALUE_TO_SET
        {
            get
            {
                return ValueToSet;
            }
        }
        public int INITAL_VALUE_TO_SET
        {
            get
            {
                return InitialValueToSet;
            }
        }
        /// <summary>
        /// Shows the step's nominal level rather than ValueToSet: range 900 positive gives 300000 /
        /// 1000 formatted F2, "300.00 V".
        /// </summary>
        public override string VALUE_TO_DISPLAY
        {
            get { return (Convert.ToDouble(InitialValueToSet) / 1000.0f).ToString("F" + NumberOfDigits) + " V"; }
        }
        /// <summary>
        /// Setting runs CurrentTestSetup; a value outside 0 to 15 is stored, then its array lookup
        /// there throws IndexOutOfRangeException.
        /// </summary>
        public override int CURRENT_TEST
        {
            get
            {
                return (int)currentTest;
            }
            set
            {
                currentTest = (MEASURE_TYPE)value;
                CurrentTestSetup();
            }
        }
        public override bool RESULT_OK
        {
            get
            {
                return !result_NOT_OK;
            }
            set
            {
                result_NOT_OK = !value;
            }
        }
        
        public string VG_NAME
        {
            get { return vgName; }
        }

        public string DEFAULT_GEN_NAME
        {
            get { return DEFAULT_VG_NAME; }
        }

        /// <summary>
        /// A wider, inclusive band for raw readings than ValueWhithinLimits: range 1 positive
        /// accepts 300000 to 2600000 against 600000 to 1300000 there. Negative steps use the
        /// mirrored band, and a step matching no branch returns false.
        /// </summary>
        public bool ReadValueWhithinLimits(int value)
        {
            if (currentTest.Equals(MEASURE_TYPE.RANGE_1_POS_BEF) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_1_POS_AFT))
            {
                if (value <= 2600000 && value >= 300000)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            if (currentTest.Equals(MEASURE_TYPE.RANGE_1_NEG_BEF) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_1_NEG_AFT))
            {
                if (value <= -300000 && value >= -2600000)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            if (currentTest.Equals(MEASURE_TYPE.RANGE_10_POS_BEF) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_10_POS_AFT))
            {
                if (value <= 26000000 && value >= 3000000)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            if (currentTest.Equals(MEASURE_TYPE.RANGE_10_NEG_BEF) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_10_NEG_AFT))
            {
                if (value <= -3000000 && value >= -26000000)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            if (currentTest.Equals(MEASURE_TYPE.RANGE_100_POS_BEF) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_100_POS_AFT))
            {
                if (value <= 260000000 && value >= 30000000)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            if (currentTest.Equals(MEASURE_TYPE.RANGE_100_NEG_BEF) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_100_NEG_AFT))
            {
                if (value <= -30000000 && value >= -260000000)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            if (currentTest.Equals(MEASURE_TYPE.RANGE_900_POS_BEF) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_900_POS_AFT))
            {
                if (value <= 616000000 && value >= 145000000)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            if (currentTest.Equals(MEASURE_TYPE.RANGE_900_NEG_BEF) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_900_NEG_AFT))
            {
                if (value <= -145000000 && value >= -616000000)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            return false;
        }
        /// <summary>
        /// Inclusive check against the RANGE_* band of the current step; a positive value on a
        /// negative step, or any value on a step matching no branch, returns false.
        /// </summary>
        public override bool ValueWhithinLimits(int value)
        {
            if (currentTest.Equals(MEASURE_TYPE.RANGE_1_POS_BEF) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_1_POS_AFT))
            {
                if (value <= RANGE_1_UPPER && value >= RANGE_1_LOWER)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            if (currentTest.Equals(MEASURE_TYPE.RANGE_1_NEG_BEF) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_1_NEG_AFT))
            {
                if (value <= RANGE_1_UPPER_NEG && value >= RANGE_1_LOWER_NEG)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            if (currentTest.Equals(MEASURE_TYPE.RANGE_10_POS_BEF) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_10_POS_AFT))
            {
                if (value <= RANGE_10_UPPER && value >= RANGE_10_LOWER)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            if (currentTest.Equals(MEASURE_TYPE.RANGE_10_NEG_BEF) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_10_NEG_AFT))
            {
                if (value <= RANGE_10_UPPER_NEG && value >= RANGE_10_LOWER_NEG)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            if (currentTest.Equals(MEASURE_TYPE.RANGE_100_POS_BEF) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_100_POS_AFT))
            {
                if (value <= RANGE_100_UPPER && value >= RANGE_100_LOWER)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            if (currentTest.Equals(MEASURE_TYPE.RANGE_100_NEG_BEF) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_100_NEG_AFT))
            {
                if (value <= RANGE_100_UPPER_NEG && value >= RANGE_100_LOWER_NEG)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            if (currentTest.Equals(MEASURE_TYPE.RANGE_900_POS_BEF) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_900_POS_AFT))
            {
                if (value <= RANGE_900_UPPER && value >= RANGE_900_LOWER)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            if (currentTest.Equals(MEASURE_TYPE.RANGE_900_NEG_BEF) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_900_NEG_AFT))
            {
                if (value <= RANGE_900_UPPER_NEG && value >= RANGE_900_LOWER_NEG)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            return false;
        }
        /// <summary>
        /// Passes straight to the CANopen layer for the named device; the bool is that layer's
        /// result.
        /// </summary>
        public override bool ReadMeanValue(string device, out int value)
        {
            return canopen.ReadVoltageMean(device, out value);
        }
        public override bool WriteMeanValue(string device, int value)
        {
            return canopen.SetVoltageMean(device, value);
        }
        /// <summary>
        /// Absolute gap between the reference and meter readings of the current step, divided by
        /// 1000 and rounded to 5 places: 900000 against 904500 gives 4500 / 1000 = 4.5.
        /// </summary>
        public override double CalculateDeviation()
        {
            double val_VM = Convert.ToDouble(VM_MeasuredValues[(int)currentTest]);
            double val_DMM = Convert.ToDouble(DMM_MeasuredValues[(int)currentTest]);
            double val = Math.Abs(val_DMM - val_VM) / 1000;

            return Math.Round(val, 5);
        }
        /// <summary>
        /// Returns the gap as a percentage of the reference reading, stores it in CalculatedError
        /// and ignores its argument: reference 900000 and meter 904500 give 4500 / 900000 * 100 =
        /// 0.5. A zero reference returns 0 before dividing and leaves CalculatedError unchanged;
        /// rounding the integer inputs to 3 places leaves them as they are.
        /// </summary>
        public override double calculateError(int dummy)
        {
            int ultraHighValue = VM_MeasuredValues[(int)currentTest];
            int digitalValue = DMM_MeasuredValues[(int)currentTest];

            int diff = Math.Abs(digitalValue - ultraHighValue);
            double dummyValue = Math.Round(Convert.ToDouble(digitalValue), 3);

            double calculatedError = 0;

            if (dummyValue == 0)
            {
                return 0;
            }

            calculatedError = Math.Abs(Math.Round(Convert.ToDouble(diff), 3) / Math.Abs(dummyValue)) * 100;

            CalculatedError[(int)currentTest] = Math.Round(calculatedError, 3);

            return CalculatedError[(int)currentTest];
        }
        
        /// <summary>
        /// Sets CURRENT_TEST to each index before reading INITAL_VALUE_TO_SET, since
        /// CurrentTestSetup computes that level; for index 3, RANGE_10_NEG_BEF, both seeds become
        /// -9000.
        /// </summary>
        public override void Initialize()
        {
            result_NOT_OK = false;
            TEST_READY = false;
            CURRENT_TEST = 0;

            for (int i = 0; i < (int)MEASURE_TYPE.SIZE; i++)
            {
                CURRENT_TEST = i;
                DMM_MeasuredValues[i] = INITAL_VALUE_TO_SET;
                ValuesToGenerate[i] = INITAL_VALUE_TO_SET;
                VM_MeasuredValues[i] = 0;
                CalculatedError[i] = 0.0f;
            }
            // Each setup in the loop read ValuesToGenerate and DMM_MeasuredValues before they were
            // seeded, so returning to step 0 reloads ValueToSet and ManualValueToDisplay from the
            // new values and leaves range 1 positive as the current step.
            CURRENT_TEST = 0;
        }

        /// <summary>
        /// With no generator board nothing happens. Steps 0 and 8, the range 1 positive steps, open
        /// the before and after runs and are the only ones that fully start the generator; every
        /// other step just writes a new DC amplitude on worksheet 1 and relies on that start.
        /// </summary>
        public override void Generate()
        {
            if (vgName == null)
            {
                return;
            }
            int value = VALUE_TO_SET;

            if (currentTest.Equals(MEASURE_TYPE.RANGE_1_POS_BEF) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_1_POS_AFT))
            {
                // Waits Range_1_Diff, 500 ms, blocking the calling thread.
                Thread.Sleep(Range_1_Diff);

                uint pinNumber = 0;
                // Clears the board's mapped GPIO output, if any; deactivateGeneration sets it
                // again.
                if (SverkerDLL.SystemSettings.GpioPinNumber.TryGetValue(vgName, out pinNumber))
                {
                    Gpio.ClrOutput(pinNumber);
                }

                int modeToActivate = Convert.ToInt32(SverkerDLL.GeneratorControlModes.MAX_START);
                // Sets the AC amplitude and the frequency to 0 and the DC amplitude to the level
                // on worksheet 1, all before the MAX_START control mode and the worksheet are
                // activated.
                canopen.SetBoardAmplitude(vgName, true, 1, 0);
                canopen.SetBoardFrequency(vgName, 1, 0);
                canopen.SetBoardAmplitude(vgName, false, 1, value);                
                canopen.ActivateControlMode(vgName, modeToActivate, true);
                canopen.ActivateWorksheet(new List<string>() { vgName }, (int)ACTIVATE_WORKSHEET.OBJECT_SET);
            }
            else
            {
                canopen.SetBoardAmplitude(vgName, false, 1, value);
            }
        }
        /// <summary>
        /// With doStore false nothing is written and true is returned. Otherwise the calibration
        /// time is set first, then the data is stored on this device; a result of -1 shows an error
        /// box and returns false with STORED unchanged.
        /// </summary>
        public bool Store(bool doStore)
        {
            if (doStore)
            {
                SetCalibrationTime();
                if (canopen.Store(NAME, 1) == -1)
                {
                    MsgBox.Show(Translate.T("Failed to Store calibration data"), Translate.T("ERROR"));
                    return false;
                }
                STORED = true;
            }
            return true;
        }
        /// <summary>
        /// Writes a mean voltage of 0 to this calibration's own device NAME, unlike Generate, which
        /// addresses vgName.
        /// </summary>
        public void OffsetCalibrate()
        {
            canopen.SetVoltageMean(NAME, 0);
        }
        /// <summary>
        /// Addresses this calibration's device NAME, not the generator board vgName.
        /// </summary>
        public void SetBoardAmplitude(bool isAc, uint ws, int data)
        {
            canopen.SetBoardAmplitude(NAME, isAc, ws, data);
        }
        /// <summary>
        /// Calls CalibrateBoard only on the positive steps; the negative steps skip it.
        /// </summary>
        public void ZeroCalibrate()
        {
            if (currentTest.Equals(MEASURE_TYPE.RANGE_1_POS_BEF) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_10_POS_BEF) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_100_POS_BEF) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_900_POS_BEF) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_1_POS_AFT) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_10_POS_AFT) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_100_POS_AFT) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_900_POS_AFT)
                )
            {
                canopen.CalibrateBoard(NAME, 2);
            }
        }

        /// <summary>
        /// Sends the range as its enum integer, e.g. ULTRA_HI_RES as 4, with no device name.
        /// </summary>
        public void SetRange()
        {
            canopen.SetVoltMeterRange((int)vmRange);
        }
        #endregion
        #region Private methods
        /// <summary>
        /// Applies the current step: range 10 negative, for example, gives level -9000, HI_RES,
        /// MAX_DIFF 5000, 3 digits and step -0.001. The positive and negative steps of a range
        /// differ only in the sign of level and step, and before and after steps share their
        /// settings; a step matching no branch keeps the previous ones.
        /// </summary>
        private void CurrentTestSetup()
        {
            switch (currentTest)
            {
                case MEASURE_TYPE.RANGE_1_POS_AFT:
                case MEASURE_TYPE.RANGE_1_NEG_AFT:
                case MEASURE_TYPE.RANGE_10_POS_AFT:
                case MEASURE_TYPE.RANGE_10_NEG_AFT:
                case MEASURE_TYPE.RANGE_100_POS_AFT:
                case MEASURE_TYPE.RANGE_100_NEG_AFT:
                case MEASURE_TYPE.RANGE_900_POS_AFT:
                case MEASURE_TYPE.RANGE_900_NEG_AFT:
                    testAfter = true;
                    break;
                default: testAfter = false;
                    break;

            }

            if (currentTest.Equals(MEASURE_TYPE.RANGE_1_POS_BEF) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_1_POS_AFT))
            {
                InitialValueToSet = Range_1_Value;
                vmRange = VM_RANGE.ULTRA_HI_RES;
                RangeDiff = Range_1_Diff;
                NumberOfDigits = NUMBER_OF_DIGITS_Range_1;
                Step = STEP_RANGE_1;
            } 
            
            else if (currentTest.Equals(MEASURE_TYPE.RANGE_1_NEG_BEF) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_1_NEG_AFT))
            {
                InitialValueToSet = -Range_1_Value;
                vmRange = VM_RANGE.ULTRA_HI_RES;
                RangeDiff = Range_1_Diff;
                NumberOfDigits = NUMBER_OF_DIGITS_Range_1;
                Step = -STEP_RANGE_1;
            }
            
            else if (currentTest.Equals(MEASURE_TYPE.RANGE_10_POS_BEF) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_10_POS_AFT))
            {
                InitialValueToSet = Range_10_Value;
                vmRange = VM_RANGE.HI_RES;
                RangeDiff = Range_10_Diff;
                NumberOfDigits = NUMBER_OF_DIGITS_Range_10;
                Step = STEP_RANGE_10;
            }
            
            else if (currentTest.Equals(MEASURE_TYPE.RANGE_10_NEG_BEF) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_10_NEG_AFT))
            {
                InitialValueToSet = -Range_10_Value;
                vmRange = VM_RANGE.HI_RES;
                RangeDiff = Range_10_Diff;
                NumberOfDigits = NUMBER_OF_DIGITS_Range_10;
                Step = -STEP_RANGE_10;
            }
            
            else if (currentTest.Equals(MEASURE_TYPE.RANGE_100_POS_BEF) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_100_POS_AFT))
            {
                InitialValueToSet = Range_100_Value;
                vmRange = VM_RANGE.MED_RES;
                RangeDiff = Range_100_Diff;
                NumberOfDigits = NUMBER_OF_DIGITS_Range_100;
                Step = STEP_RANGE_100;
            }

            else if (currentTest.Equals(MEASURE_TYPE.RANGE_100_NEG_BEF) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_100_NEG_AFT))
            {
                InitialValueToSet = -Range_100_Value;
                vmRange = VM_RANGE.MED_RES;
                RangeDiff = Range_100_Diff;
                NumberOfDigits = NUMBER_OF_DIGITS_Range_100;
                Step = -STEP_RANGE_100;
            }
            else if (currentTest.Equals(MEASURE_TYPE.RANGE_900_POS_BEF) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_900_POS_AFT))
            {
                InitialValueToSet = Range_900_Value;
                vmRange = VM_RANGE.LOW_RES;
                RangeDiff = Range_900_Diff;
                NumberOfDigits = NUMBER_OF_DIGITS_Range_900;
                Step = STEP_RANGE_900;
            }
            else if (currentTest.Equals(MEASURE_TYPE.RANGE_900_NEG_BEF) ||
                currentTest.Equals(MEASURE_TYPE.RANGE_900_NEG_AFT))
            {
                InitialValueToSet = -Range_900_Value;
                vmRange = VM_RANGE.LOW_RES;
                RangeDiff = Range_900_Diff;
                NumberOfDigits = NUMBER_OF_DIGITS_Range_900;
                Step = -STEP_RANGE_900;
            }

            // Read last, so these fields take whatever is stored for this step rather than its
            // nominal level; this lookup is where an out-of-range step throws.
            ValueToSet = ValuesToGenerate[(int)currentTest];
            ManualValueToDisplay = DMM_MeasuredValues[(int)currentTest];
        }
        #endregion
    }
}
