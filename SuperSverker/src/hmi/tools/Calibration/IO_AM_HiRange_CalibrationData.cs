/*
 * Drives a calibration sequence for a high-range current channel over two ranges, each tested
 * positive and negative, before and after adjustment. CurrentTestSetup runs for each test point
 * first: it picks the step sign, initial values, AM range and output range from currentTest, and
 * flags a range change. Generate then sends the value to the chosen generator board over CANopen,
 * and deactivateGeneration stops it. ValueWhithinLimits and ReadValueWhithinLimits check readings
 * against per-range bands. adjustedValue applies damped corrections and clamps the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SuperSverker.hmi.tools.Calibration
{
    public class IO_AM_HiRange_CalibrationData : IO_AM_CalibrationData
    {
        /// <summary>
        /// Each increment is 0.001, and results are rounded to three decimals to match the F3
        /// manual-field format.
        /// </summary>
        public const double STEP = 0.001;
        public const int NUMBER_OF_DIGITS = 3;
        private const int Range_1_Diff = 1000;
        private const int Range_2_Diff = 3000;
        /// <summary>
        /// Set values are in millionths of an ampere, as adjustedValue's error text divides by
        /// 1000000 and appends A. 1400000 is shown as 1400 in InitialValueToDisplay and as 1.400 by
        /// GetManuallValueToDisplay.
        /// </summary>
        public const int Range_1_Value = 1400000;
        public const int Range_2_Value = 2900000;
        private const int Range_1_Value_ToDisplay = 1400;
        private const int Range_2_Value_ToDisplay = 2900;
        /// <summary>
        /// Upper cap on the amplitude Generate sends, in thousandths of the set value, so 4500
        /// equals a set value of 4500000.
        /// </summary>
        private const int MAX_TO_GENERATE = 4500;        

        /// <summary>
        /// ValueWhithinLimits uses these bands as they are. ReadValueWhithinLimits doubles the
        /// outer bound and halves the inner one, so for range 1 positive it accepts 500000 to
        /// 3600000.
        /// </summary>
        private const int RANGE_1_UPPER =  1800000;
        private const int RANGE_1_LOWER =  1000000;
        private const int RANGE_1_UPPER_NEG = -1000000;
        private const int RANGE_1_LOWER_NEG = -1800000;
        private const int RANGE_2_UPPER =  3500000;
        private const int RANGE_2_LOWER =  2400000;
        private const int RANGE_2_UPPER_NEG = -2400000;
        private const int RANGE_2_LOWER_NEG = -3500000;

        private const string DEFAULT_CG_NAME = "I1";

        /// <summary>
        /// Starts at the range 1 set value; each CurrentTestSetup replaces it from
        /// DMM_MeasuredValues.
        /// </summary>
        int ManualValueToDisplay = Range_1_Value;
 
        /// <summary>
        /// Holds 0x01 for range 1 and 0x00 for range 2; Generate writes it with DownloadSdo only
        /// during a full start-up.
        /// </summary>
        int outputRange;
        bool result_NOT_OK;     // RESULT_OK = 1 when the test sequence is okay

        string Range1String;
        string Range2String; 

        /// <summary>
        /// The board choice prefers I1, then I2, then I3. If none is in activeBoardNameList,
        /// generatorName stays null and Generate and deactivateGeneration return without touching
        /// hardware. The object starts in the range 1 state before CurrentTestSetup runs.
        /// </summary>
        public IO_AM_HiRange_CalibrationData(string name, List<string> activeBoardNameList)
            : base(name)
        {
            Range1String = Languages.Translate.T("Range 1.5A");       
            Range2String = Languages.Translate.T("Range 10A");

            defaultGeneratorName = DEFAULT_CG_NAME;
            if (activeBoardNameList.Contains(DEFAULT_CG_NAME))
            {
                generatorName = DEFAULT_CG_NAME;              
            }
            else if (activeBoardNameList.Contains(DEFAULT_CG_NAME))
            {
                generatorName = DEFAULT_CG_NAME;                
            }
            else if (activeBoardNameList.Contains("I2"))
            {
                generatorName = "I2";                
            }
            else if (activeBoardNameList.Contains("I3"))
            {
                generatorName = "I3";                
            }
            else
            {
                generatorName = null;
            }

            RangeDiff = Range_1_Diff;
            InitialValueToSet = Range_1_Value;
            InitialValueToDisplay = Range_1_Value_ToDisplay;
            this.MaxError = 0.42;            
        }

        public override string RANGE_1_LABEL { get { return Range1String; } }

        /// <summary>
        /// Stored inverted, so the field's default false makes a new or Initialized object report
        /// RESULT_OK as true.
        /// </summary>
        public override bool RESULT_OK { get { return result_NOT_OK == false; } set { result_NOT_OK = !value; } }

        public override int NUMBER_OF_FORMAT_DIGITS_MANUAL_FIELD { get { return NUMBER_OF_DIGITS; } }


        /// <summary>
        /// Step carries the sign set by CurrentTestSetup, so on negative tests increasing moves the
        /// value further below zero: -1.400 with speed 10 gives -1.410. Rounding to three decimals
        /// removes binary drift from repeated 0.001 steps.
        /// </summary>
        public override double IncreaseValue(double value, int speed)
        {
            return Math.Round(value + Step * speed,NUMBER_OF_DIGITS);                
        }

        public override double DecreaseValue(double value, int speed)
        {
            return Math.Round(value - Step * speed, NUMBER_OF_DIGITS);
        }

        /// <summary>
        /// This is a wider sanity check than ValueWhithinLimits: range 2 positive accepts 1200000
        /// to 7000000 and range 2 negative accepts -7000000 to -1200000. Any currentTest outside
        /// the eight handled cases yields false.
        /// </summary>
        public override bool ReadValueWhithinLimits(int value)
        {  
            if (currentTest.Equals(MEASURE_TYPE.RANGE_1_POS_BEF) || currentTest.Equals(MEASURE_TYPE.RANGE_1_POS_AFT))
            {
                if ((value <= RANGE_1_UPPER * 2) && (value >= RANGE_1_LOWER / 2))
                {
                    return true;
                }
                return false;
            }
            else if (currentTest.Equals(MEASURE_TYPE.RANGE_1_NEG_BEF) || currentTest.Equals(MEASURE_TYPE.RANGE_1_NEG_AFT))
            {
                if ((value <= RANGE_1_UPPER_NEG / 2) && (value >= RANGE_1_LOWER_NEG * 2))
                {
                    return true;
                }
                return false;
            }
            else if (currentTest.Equals(MEASURE_TYPE.RANGE_2_POS_BEF) || currentTest.Equals(MEASURE_TYPE.RANGE_2_POS_AFT))
            {
                if ((value <= RANGE_2_UPPER * 2) && (value >= RANGE_2_LOWER / 2))
                {
                    return true;
                }
                return false;
            }
            else if (currentTest.Equals(MEASURE_TYPE.RANGE_2_NEG_BEF) || currentTest.Equals(MEASURE_TYPE.RANGE_2_NEG_AFT))
            {
                if ((value <= RANGE_2_UPPER_NEG / 2) && (value >= RANGE_2_LOWER_NEG * 2))
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Turns the control mode off, then calls SetOutput on the board's GPIO pin if one is
        /// configured. This is the counterpart of the ClrOutput call in Generate's start-up.
        /// </summary>
        public override void deactivateGeneration()
        {
            if (generatorName == null)
            {
                return;
            }
            uint result = 0;   
           
            canopen.ActivateControlMode(generatorName, 0, false);
            if (SverkerDLL.SystemSettings.GpioPinNumber.TryGetValue(generatorName, out result))
            {
                Gpio.SetOutput(result);
            }           
        }

        /// <summary>
        /// Divides by 1000000 and formats with F3, so 1400000 becomes 1.400 and -2900000 becomes
        /// -2.900; the decimal separator follows the current culture.
        /// </summary>
        public override string GetManuallValueToDisplay()
        {
            string format = "F" + NUMBER_OF_FORMAT_DIGITS_MANUAL_FIELD.ToString();
            return (Convert.ToDouble(ManualValueToDisplay) / 1000000.0).ToString(format);
        }

        /// <summary>
        /// Bounds are inclusive: range 1 positive accepts 1000000 through 1800000, and the negative
        /// bands mirror the positive ones.
        /// </summary>
        public override bool ValueWhithinLimits(int value)
        {           
            if (currentTest.Equals(MEASURE_TYPE.RANGE_1_POS_BEF) || currentTest.Equals(MEASURE_TYPE.RANGE_1_POS_AFT))
            {
                if ((value <= RANGE_1_UPPER) && (value >= RANGE_1_LOWER))
                {
                    return true;
                }
                return false;
            }
            else if (currentTest.Equals(MEASURE_TYPE.RANGE_1_NEG_BEF) || currentTest.Equals(MEASURE_TYPE.RANGE_1_NEG_AFT))
            {
                if ((value <= RANGE_1_UPPER_NEG) && (value >= RANGE_1_LOWER_NEG))
                {
                    return true;
                }
                return false;
            }
            else if (currentTest.Equals(MEASURE_TYPE.RANGE_2_POS_BEF) || currentTest.Equals(MEASURE_TYPE.RANGE_2_POS_AFT))
            {
                if ((value <= RANGE_2_UPPER) && (value >= RANGE_2_LOWER))
                {
                    return true;
                }
                return false;
            }
            else if (currentTest.Equals(MEASURE_TYPE.RANGE_2_NEG_BEF) || currentTest.Equals(MEASURE_TYPE.RANGE_2_NEG_AFT))
            {
                if ((value <= RANGE_2_UPPER_NEG) && (value >= RANGE_2_LOWER_NEG))
                {
                    return true;
                }
                return false;
            }
            return false;
        }      

        /// <summary>
        /// Large corrections are damped before use: a Diff up to 5000 in size is applied whole,
        /// 5001 to 9999 is halved, and 10000 or more is cut to 80 percent. For example, valueIn
        /// 9990000 with Diff 20000 becomes 9990000 + 16000 = 10006000. That passes 10000000, so a
        /// box shows 10.006 A, valueOut is clamped to 10000000 and the method returns false.
        /// </summary>
        public override bool adjustedValue(out int valueOut, int valueIn, int Diff)
        {
            int tmpValueOut = valueIn;
            int absValue = Math.Abs(Diff);
            if (absValue > 5000)
            {
                if (absValue < 10000)
                {
                    // Convert.ToInt32 rounds halves to even, so a Diff of 7001 becomes 3500.
                    Diff = Convert.ToInt32(Convert.ToDouble(Diff) * 0.5);
                }
                else
                {
                    Diff = Convert.ToInt32(Convert.ToDouble(Diff) * 0.8);
                }
            }
            tmpValueOut = tmpValueOut + Diff;

            int maximum = 10000000;
            if (Math.Abs(tmpValueOut) > maximum)
            {
                string  formattedCurrent = (Convert.ToDouble(tmpValueOut) / 1000000.0).ToString("F3");
                MsgBox.Show("Max output current reached: " + formattedCurrent + " A", "ERROR");
                int sign = 1;

                if (tmpValueOut < 0)
                {
                    sign = -1;
                }
 
                // The clamp keeps the sign, so -10500000 yields -10000000.
                valueOut = sign*maximum;
                return false;
            }
            else
            {
                valueOut = tmpValueOut;
                return true;
            }
        }

        public override string RANGE_2_LABEL { get { return Range2String; } }

        /// <summary>
        /// Generate relies on rangeChanged and outputRange, which are set here, so this runs before
        /// Generate for each test point.
        /// </summary>
        public override void CurrentTestSetup()
        {
            AM_RANGE previousAmRange = amRange;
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
            // Step is reset to positive on every call before the sign flip, so repeated calls
            // never compound the negation.
            Step = STEP;

            switch (currentTest)
            {
                case MEASURE_TYPE.RANGE_1_NEG_BEF:
                case MEASURE_TYPE.RANGE_2_NEG_BEF:
                case MEASURE_TYPE.RANGE_1_NEG_AFT:
                case MEASURE_TYPE.RANGE_2_NEG_AFT:
                    Step *= -1;
                    break;
                default : 
                    break;
            }

            
            if (currentTest.Equals(MEASURE_TYPE.RANGE_1_POS_BEF) || currentTest.Equals(MEASURE_TYPE.RANGE_1_POS_AFT))
            {
                InitialValueToSet = Range_1_Value;
                InitialValueToDisplay = Range_1_Value_ToDisplay;
                amRange = AM_RANGE.MED_RES;
                RangeDiff = Range_1_Diff;
                outputRange = 0x01;
            }
            else if (currentTest.Equals(MEASURE_TYPE.RANGE_1_NEG_BEF) || currentTest.Equals(MEASURE_TYPE.RANGE_1_NEG_AFT))
            {               
                InitialValueToDisplay = -1*Range_1_Value_ToDisplay;
                InitialValueToSet = -1 * Range_1_Value;
                amRange = AM_RANGE.MED_RES;
                RangeDiff = Range_1_Diff;
                outputRange = 0x01;                
            }
            else if (currentTest.Equals(MEASURE_TYPE.RANGE_2_POS_BEF) || currentTest.Equals(MEASURE_TYPE.RANGE_2_POS_AFT))
            {
                InitialValueToSet = Range_2_Value;
                InitialValueToDisplay = Range_2_Value_ToDisplay;
                amRange = AM_RANGE.LOW_RES;
                RangeDiff = Range_2_Diff;
                outputRange = 0x00;
            }
            else if (currentTest.Equals(MEASURE_TYPE.RANGE_2_NEG_BEF) || currentTest.Equals(MEASURE_TYPE.RANGE_2_NEG_AFT))
            {                
                InitialValueToSet = -1 * Range_2_Value;
                InitialValueToDisplay = -1 * Range_2_Value_ToDisplay;
                amRange = AM_RANGE.LOW_RES;
                RangeDiff = Range_2_Diff;
                outputRange = 0x00;
            }
            // Range 1 uses MED_RES and range 2 uses LOW_RES, so moving from a range 1 point to a
            // range 2 point sets rangeChanged and forces a full start-up in Generate. If
            // currentTest matches no branch, amRange keeps its value and rangeChanged is false.
            if (previousAmRange.Equals(amRange))
            {
                rangeChanged = false;
            }
            else
            {
                rangeChanged = true;
            }
            // Both arrays are indexed by the enum's integer value, so each MEASURE_TYPE used needs
            // a slot; Initialize fills slots 0 to 7.
            ValueToSet = ValuesToGenerate[(int)currentTest];
            ManualValueToDisplay = DMM_MeasuredValues[(int)currentTest];
        }

        public override void Initialize()
        {
            result_NOT_OK = false;
            storeCounter = 0;
            TEST_READY = false;
            CURRENT_TEST = (int)MEASURE_TYPE.RANGE_1_POS_BEF;
            // Writes CURRENT_TEST for each index, then sets it back to RANGE_1_POS_BEF after the
            // loop, so the sequence restarts on the first point.
            for (int i = 0; i < 8; i++)
            {
                CURRENT_TEST = i;
                DMM_MeasuredValues[i] = INITAL_VALUE_TO_SET;
                ValuesToGenerate[i] = INITAL_VALUE_TO_SET;
                AM_MeasuredValues[i] = 0;                
                CalculatedError[i] = 0;
            }
            CURRENT_TEST = (int)MEASURE_TYPE.RANGE_1_POS_BEF;
        }

        public override void Generate()
        {
            if (generatorName == null)
            {
                return;
            }
            // VALUE_TO_SET is divided by 1000 and rounded, so 1400000 becomes 1400. Math.Round
            // rounds halves to even, so 1400500 also gives 1400. Results above 4500 are clamped.
            int valueToset = VALUE_TO_SET;
            int valueToSetConverted = Convert.ToInt32(Math.Round((Convert.ToDouble(valueToset) / 1000.0), 0));
            valueToSetConverted = (valueToSetConverted > MAX_TO_GENERATE) ? MAX_TO_GENERATE : valueToSetConverted;
       
            // The first test point, and the first test point after a range change, perform the full
            // generator start-up; every other test point only updates the amplitude.
            if (currentTest.Equals(MEASURE_TYPE.RANGE_1_POS_BEF) || currentTest.Equals(MEASURE_TYPE.RANGE_1_POS_AFT) || rangeChanged)
            {              
                //generate            
                System.Threading.Thread.Sleep(500);
           
                // Start-up order after the half-second pause: clear the board's GPIO pin, zero the
                // amplitude, set the frequency, load the new amplitude, write the output range,
                // enable current control, then activate worksheet 1.
                uint result = 0;       
                if (SverkerDLL.SystemSettings.GpioPinNumber.TryGetValue(generatorName, out result))
                {
                    Gpio.ClrOutput(result);
                }
                int controlMode = Convert.ToInt32(SverkerDLL.GeneratorControlModes.CURRENT);
                canopen.SetBoardAmplitude(generatorName, true, 1, 0);           
                canopen.SetBoardFrequency(generatorName, 1, 0);     
                canopen.SetBoardAmplitude(generatorName, false, 1, valueToSetConverted);            
                canopen.DownloadSdo(NAME, 0x6712, 0x00, outputRange);
                canopen.ActivateControlMode(generatorName, controlMode, true);
                canopen.ActivateWorksheet(new List<string> {generatorName}, 1);           
            }
            else
            {      
                //generate            
                canopen.SetBoardAmplitude(generatorName, false, 1, valueToSetConverted);
            }
           
        }
    }
}
