/*
 * Specialises the AM calibration to two ranges: 45000 on ULTRA_HI_RES and 140000 on HI_RES, each
 * run positive and negative in a BEF and an AFT set. The constructor picks a generator from the
 * active board list. Initialize visits every step through CURRENT_TEST to fill each one with its
 * start value. CurrentTestSetup runs on every step change, loads the step's polarity, range and
 * values, and flags a range change for DisplayConnectionImage. Generate turns the requested value
 * into a generator amplitude through RESISTANCE and a 45000 cap. adjustedValue damps and bounds a
 * correction, and the two limit checks give fixed windows for each step.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using SverkerDLL;
using SverkerDLL.CANOpen;
using Languages;

namespace SuperSverker.hmi.tools.Calibration
{
    public class IO_AM_LowRange_CalibrationData : IO_AM_CalibrationData
    {
        #region CONSTANTS
        /// <summary>
        /// Generate multiplies by 220 and divides by 1000, so 45000 becomes 9900.
        /// </summary>
        public const int RESISTANCE = 220;
        /// <summary>
        /// Divisor used by adjustedValue for corrections of 10000 or more, so 9/10 of such a
        /// correction is kept.
        /// </summary>
        public const int MAX_P = 10;
        /// <summary>
        /// Magnitude of Step; CurrentTestSetup makes it negative on NEG steps.
        /// </summary>
        public const double STEP = 0.0001;
        public const int NUMBER_OF_DIGITS = 4;
        private const int Range_1_Diff = 500;
        private const int Range_2_Diff = 500;
        public const int Range_1_Value = 45000;
        public const int Range_2_Value = 140000;
        private const int Range_1_Value_ToDisplay = 45;
        private const int Range_2_Value_ToDisplay = 140;
        /// <summary>
        /// Caps the amplitude in Generate. Through 45000 * 1000 / 220 = 204545, it also sets the
        /// largest magnitude adjustedValue lets through.
        /// </summary>
        private const int MAX_TO_GENERATE = 45000;
        /// <summary>
        /// Inclusive bounds used by ValueWhithinLimits; the _NEG pairs mirror the positive ones.
        /// </summary>
        private const int RANGE_1_UPPER = 65000;
        private const int RANGE_1_LOWER = 25000;
        private const int RANGE_1_UPPER_NEG = -25000;
        private const int RANGE_1_LOWER_NEG = -65000;
        private const int RANGE_2_UPPER = 180000;
        private const int RANGE_2_LOWER = 100000;
        private const int RANGE_2_UPPER_NEG = -100000;
        private const int RANGE_2_LOWER_NEG = -180000;
        private const string DEFAULT_VG_NAME = "U1";
        #endregion

        private string Range1String;
        private string Range2String;
        private bool result_NOT_OK;
        /// <summary>
        /// Raw DMM value of the step, reloaded by CurrentTestSetup and divided by 1000000 for the
        /// manual field.
        /// </summary>
        private int ManualValueToDisplay = 45000;

        public IO_AM_LowRange_CalibrationData(string name, List<string> activeBoardNameList) : base(name)
        {
            Range1String = Translate.T("Range 0.05A");
            Range2String = Translate.T("Range 0.2A");

            defaultGeneratorName = DEFAULT_VG_NAME;
            // Takes the first of U1, U2, U3 and U4 found in the list. With none of them the name
            // is null, and Generate and deactivateGeneration then return at once.
            if (activeBoardNameList.Contains(DEFAULT_VG_NAME))
                generatorName = DEFAULT_VG_NAME;
            else if (activeBoardNameList.Contains(DEFAULT_VG_NAME))
                generatorName = DEFAULT_VG_NAME;
            else if (activeBoardNameList.Contains("U2"))
                generatorName = "U2";
            else if (activeBoardNameList.Contains("U3"))
                generatorName = "U3";
            else if (activeBoardNameList.Contains("U4"))
                generatorName = "U4";
            else
                generatorName = null;

            // Range 1 values, so the getters have values before the first CurrentTestSetup.
            RangeDiff = Range_1_Diff;
            InitialValueToSet = Range_1_Value;
            InitialValueToDisplay = Range_1_Value_ToDisplay;

            MaxError = 0.42;
        }

        #region GETTERS/SETTERS
        public override int NUMBER_OF_FORMAT_DIGITS_MANUAL_FIELD
        {
            get { return NUMBER_OF_DIGITS; }
        }
        public override string RANGE_1_LABEL
        {
            get { return Range1String; }
        }
        public override string RANGE_2_LABEL
        {
            get { return Range2String; }
        }
        public override bool RESULT_OK
        {
            // Stored inverted, so a new object reports OK because the bool field defaults to
            // false.
            get { return result_NOT_OK == false; }
            set { result_NOT_OK = (value == false); }
        }
        #endregion

        public override double IncreaseValue(double value, int speed)
        {
            // Step already carries the polarity and the result is rounded to four places. With
            // speed 10, a POS step moves 0.0450 to 0.0460 and a NEG step moves -0.0450 to -0.0460,
            // so the magnitude grows in both cases.
            return Math.Round(value + (Step * speed), 4);
        }

        public override double DecreaseValue(double value, int speed)
        {
            return Math.Round(value - (Step * speed), 4);
        }

        public override string GetManuallValueToDisplay()
        {
            string format = "F" + NUMBER_OF_DIGITS.ToString();
            // 45000 shows as "0.0450".
            return (((double)ManualValueToDisplay) / 1000000).ToString(format);
        }

        public override void deactivateGeneration()
        {
            // Switches the generator's control mode off, then sets its GPIO output if
            // SystemSettings maps the generator to a pin. Generate clears that pin when it
            // restarts on a RANGE_1_POS step.
            if (generatorName == null) return;

            uint GpioNumber = 0;
            canopen.ActivateControlMode(generatorName, 0, false);
            if (SystemSettings.GpioPinNumber.TryGetValue(generatorName, out GpioNumber))
                Gpio.SetOutput(GpioNumber);
        }

        public override bool ReadValueWhithinLimits(int value)
        {
            // Accepts readings from half the lower to twice the upper limit (12500 to 130000 for
            // 45000) in the sign of the step.
            if (currentTest.Equals(MEASURE_TYPE.RANGE_1_POS_BEF) || currentTest.Equals(MEASURE_TYPE.RANGE_1_POS_AFT))
                if (value <= 130000 && value >= 12500) return true;
                else return false;

            else if (currentTest.Equals(MEASURE_TYPE.RANGE_1_NEG_BEF) || currentTest.Equals(MEASURE_TYPE.RANGE_1_NEG_AFT))
                if (value <= -12500 && value >= -130000) return true;
                else return false;

            else if (currentTest.Equals(MEASURE_TYPE.RANGE_2_POS_BEF) || currentTest.Equals(MEASURE_TYPE.RANGE_2_POS_AFT))
                if (value <= 360000 && value >= 50000) return true;
                else return false;

            else if (currentTest.Equals(MEASURE_TYPE.RANGE_2_NEG_BEF) || currentTest.Equals(MEASURE_TYPE.RANGE_2_NEG_AFT))
                if (value <= -50000 && value >= -360000) return true;
                else return false;

            // Reached only for SIZE or a number outside the enum.
            return false;
        }
        public override bool ValueWhithinLimits(int value)
        {
            // Example: 45000 passes on RANGE_1_POS_BEF, while -70000 fails on RANGE_1_NEG_BEF
            // because it lies below -65000.
            if (currentTest.Equals(MEASURE_TYPE.RANGE_1_POS_BEF) || currentTest.Equals(MEASURE_TYPE.RANGE_1_POS_AFT))
                if (value <= RANGE_1_UPPER && value >= RANGE_1_LOWER) return true;
                else return false;

            else if (currentTest.Equals(MEASURE_TYPE.RANGE_1_NEG_BEF) || currentTest.Equals(MEASURE_TYPE.RANGE_1_NEG_AFT))
                if (value <= RANGE_1_UPPER_NEG && value >= RANGE_1_LOWER_NEG) return true;
                else return false;

            else if (currentTest.Equals(MEASURE_TYPE.RANGE_2_POS_BEF) || currentTest.Equals(MEASURE_TYPE.RANGE_2_POS_AFT))
                if (value <= RANGE_2_UPPER && value >= RANGE_2_LOWER) return true;
                else return false;

            else if (currentTest.Equals(MEASURE_TYPE.RANGE_2_NEG_BEF) || currentTest.Equals(MEASURE_TYPE.RANGE_2_NEG_AFT))
                if (value <= RANGE_2_UPPER_NEG && value >= RANGE_2_LOWER_NEG) return true;
                else return false;

            return false;
        }

        /// <summary>
        /// Returns true with valueOut equal to valueIn when the sign would flip, after a message.
        /// Returns true with the new value when it is accepted. Returns false only when the value
        /// is clamped to the 204545 limit.
        /// </summary>
        public override bool adjustedValue(out int valueOut, int valueIn, int Diff)
        {
            bool wasPositive = (valueIn > 0) ? true : false;
            int value = valueIn;
            // Damping depends on the size of Diff. Above 5000 and below 10000, 4/5 is kept (8000
            // becomes 6400). Above 2000 up to 5000, Diff is halved (3000 becomes 1500). 2000 or
            // less is applied in full, and 10000 or more keeps 9/10 (20000 becomes 18000).
            int differance = Math.Abs(Diff);

            //Limit differance when value turns pos/neg
            if (differance < 10000)
            {
                if (differance > 5000) Diff -= Diff / 5;
                else if (differance > 2000) Diff /= 2;
            }
            else Diff -= (Diff / MAX_P);

            #region SET MAX
            value += Diff;

            // A valueIn of 0 counts as not positive, so any positive result is treated as a sign
            // change.
            if (wasPositive && value <= 0 || !wasPositive && value > 0)
            {
                valueOut = valueIn;
                MsgBox.Show(Translate.T("Adjusted value changed sign (+/- -> -/+).\nMake a smaller adjustmet"), Translate.T("ERROR"));
                return true;
            }

            // Integer arithmetic gives 45000000 / 220 = 204545 before the double conversion, which
            // does not change the result.
            int maxValue = Convert.ToInt32(Convert.ToDouble(MAX_TO_GENERATE * 1000 / RESISTANCE));
            if (Math.Abs(value) > maxValue)
            {
                // The shown voltage is value * 220 / 1000000, so 210000 reads 46.2 against a limit
                // of 45.0. The output is then clamped to 204545 with the sign of value.
                double usedVoltage = Convert.ToDouble(value * RESISTANCE) / 1000000;
                double maxVoltage = Convert.ToDouble(MAX_TO_GENERATE / 1000);
                if (value < 0) maxVoltage *= (-1);

                MsgBox.Show(Translate.T("Illegal measured value") + "\n" + Translate.T("Accepted output voltage is exceeded") + "\n" + Translate.T("Max output voltage = ") + maxVoltage.ToString("F1") + "\n" + Translate.T("Generator votage = ") + usedVoltage.ToString("F1") + " V", Translate.T("ERROR"));

                int multi = 1;
                if (value < 0) multi = -1;

                valueOut = multi * maxValue;
                return false;
            }
            #endregion

            valueOut = value;
            return true;
        }

        public override void CurrentTestSetup()
        {
            // Compared with the new range further down. amRange starts as AUTO, so the first setup
            // always flags a change.
            AM_RANGE oldRange = amRange;
            switch (currentTest)
            {
                case MEASURE_TYPE.RANGE_1_POS_AFT:
                case MEASURE_TYPE.RANGE_1_NEG_AFT:
                case MEASURE_TYPE.RANGE_2_POS_AFT:
                case MEASURE_TYPE.RANGE_2_NEG_AFT:
                    testAfter = true;
                    break;
                default: testAfter = false;
                    break;
            }

            // Reset to +STEP on every call before the sign flip, so repeated calls for the same
            // step give the same sign.
            Step = STEP;
            switch (currentTest)
            {
                case MEASURE_TYPE.RANGE_1_NEG_BEF:
                case MEASURE_TYPE.RANGE_2_NEG_BEF:
                case MEASURE_TYPE.RANGE_1_NEG_AFT:
                case MEASURE_TYPE.RANGE_2_NEG_AFT:
                    Step *= (-1);
                    break;
            }

            if (currentTest.Equals(MEASURE_TYPE.RANGE_1_POS_BEF) || currentTest.Equals(MEASURE_TYPE.RANGE_1_POS_AFT))
            {
                InitialValueToSet = Range_1_Value;
                InitialValueToDisplay = Range_1_Value_ToDisplay;
                amRange = AM_RANGE.ULTRA_HI_RES;
                RangeDiff = Range_1_Diff;
            }

            else if (currentTest.Equals(MEASURE_TYPE.RANGE_1_NEG_BEF) || currentTest.Equals(MEASURE_TYPE.RANGE_1_NEG_AFT))
            {
                InitialValueToDisplay = -1 * Range_1_Value_ToDisplay;
                InitialValueToSet = -1 * Range_1_Value;
                amRange = AM_RANGE.ULTRA_HI_RES;
                RangeDiff = Range_1_Diff;
            }
            else if (currentTest.Equals(MEASURE_TYPE.RANGE_2_POS_BEF) || currentTest.Equals(MEASURE_TYPE.RANGE_2_POS_AFT))
            {
                InitialValueToSet = Range_2_Value;
                InitialValueToDisplay = Range_2_Value_ToDisplay;
                amRange = AM_RANGE.HI_RES;
                RangeDiff = Range_2_Diff;
            }
            else if (currentTest.Equals(MEASURE_TYPE.RANGE_2_NEG_BEF) || currentTest.Equals(MEASURE_TYPE.RANGE_2_NEG_AFT))
            {
                InitialValueToSet = -1 * Range_2_Value;
                InitialValueToDisplay = -1 * Range_2_Value_ToDisplay;
                amRange = AM_RANGE.HI_RES;
                RangeDiff = Range_2_Diff;
            }

            if (oldRange.Equals(amRange))
                rangeChanged = false;
            else
                rangeChanged = true;

            // Read last from the step's array entries, so they show what Initialize or the
            // measurements stored for that step.
            ValueToSet = ValuesToGenerate[(int)currentTest];
            ManualValueToDisplay = DMM_MeasuredValues[(int)currentTest];
        }

        public override void Initialize()
        {
            result_NOT_OK = false;
            storeCounter = 0;
            TEST_READY = false;
            CURRENT_TEST = 0;
            for (int i = 0; i < (int)MEASURE_TYPE.SIZE; i++)
            {
                // Setting the step first makes INITAL_VALUE_TO_SET that step's start value: 45000,
                // -45000, 140000 and -140000, then the same again for the AFT steps.
                CURRENT_TEST = i;
                DMM_MeasuredValues[i] = INITAL_VALUE_TO_SET;
                ValuesToGenerate[i] = INITAL_VALUE_TO_SET;
                AM_MeasuredValues[i] = 0;
                CalculatedError[i] = 0;
            }
            // Reruns setup so ValueToSet and ManualValueToDisplay come from the refilled arrays.
            // Because step 7 used HI_RES, it also leaves rangeChanged true.
            CURRENT_TEST = 0;
        }

        public override void Generate()
        {
            if (generatorName == null) return;
            int value = VALUE_TO_SET;
            // 45000 gives 220 * 45000 / 1000 = 9900. The cap replaces any larger magnitude with
            // +45000, so the sign is restored next: -250000 gives -55000, then 45000, then -45000.
            int genValue = Convert.ToInt32(Math.Round(Convert.ToDouble(RESISTANCE * value) / 1000, 0));
            genValue = (Math.Abs(genValue) > MAX_TO_GENERATE) ? MAX_TO_GENERATE : genValue;
            if (VALUE_TO_SET < 0 && genValue > 0)
                genValue *= (-1);

            // RANGE_1_POS steps do a full start: wait 500 ms, clear the GPIO pin, zero the
            // amplitude and frequency, set the new amplitude, switch on current control and
            // activate worksheet 1.
            if (currentTest.Equals(MEASURE_TYPE.RANGE_1_POS_BEF) || currentTest.Equals(MEASURE_TYPE.RANGE_1_POS_AFT))
            {
                System.Threading.Thread.Sleep(500);
                uint GpioNumber = 0;
                if (SystemSettings.GpioPinNumber.TryGetValue(generatorName, out GpioNumber))
                    Gpio.ClrOutput(GpioNumber);

                int control_mode = Convert.ToInt32(GeneratorControlModes.GEN_CONTROL_CURRENT);

                canopen.SetBoardAmplitude(generatorName, true, 1, 0);
                canopen.SetBoardFrequency(generatorName, 1, 0);
                canopen.SetBoardAmplitude(generatorName, false, 1, genValue);
                canopen.ActivateControlMode(generatorName, control_mode, true);
                canopen.ActivateWorksheet(new List<string>() { generatorName }, 1);
            }
            else
            {
                // Every other step only writes the new amplitude and leaves mode, frequency and
                // worksheet unchanged.
                canopen.SetBoardAmplitude(generatorName, false, 1, genValue);
            }
        }
    }
}
