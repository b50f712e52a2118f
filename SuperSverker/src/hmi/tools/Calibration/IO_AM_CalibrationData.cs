/*
 * Holds the state of one AM calibration run on an IO board and drives the board through the
 * canopen object. Eight steps index all the per-step arrays of generated, DMM and AM values,
 * errors and pass flags: two ranges, each positive and negative, in a BEF and an AFT set. Setting
 * CURRENT_TEST stores the step and then runs the overridable CurrentTestSetup, which a subclass
 * uses to load the step's range and values. When the range has changed, DisplayConnectionImage has
 * the operator short the input, zeroes the meter with micro resolution off, and then asks for the
 * measurement wiring. calculateError and CalculateDeviation compare the AM and DMM values of the
 * current step, and Store writes the result to the board.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Threading;
using SverkerDLL;
using SverkerDLL.CANOpen;
using Languages;

namespace SuperSverker.hmi.tools.Calibration
{
    public class IO_AM_CalibrationData : CalibrationData
    {
        #region ENUM VALUES

        /// <summary>
        /// Step index bits: bit 0 picks NEG over POS, bit 1 picks range 2 over range 1, and bit 2
        /// picks the AFT set, so 5 is RANGE_1_NEG_AFT. SIZE is the array length, not a step.
        /// </summary>
        public enum MEASURE_TYPE
        {
            RANGE_1_POS_BEF = 0,
            RANGE_1_NEG_BEF = 1,
            RANGE_2_POS_BEF = 2,
            RANGE_2_NEG_BEF = 3,

            RANGE_1_POS_AFT = 4,
            RANGE_1_NEG_AFT = 5,
            RANGE_2_POS_AFT = 6,
            RANGE_2_NEG_AFT = 7,

            SIZE = 8
        }
        /// <summary>
        /// Used as indices into RangeValues and sent as numbers by SetRange.
        /// </summary>
        public enum AM_RANGE
        {
            AUTO = 0,
            HI_RES = 1,
            MED_RES = 2,
            LOW_RES = 3,
            ULTRA_HI_RES = 4,

            SIZE = 5
        }

        /// <summary>
        /// The wiring pictures getImageName chooses from.
        /// </summary>
        private enum ImageNumber { SHORCUT, RANGE }

        /// <summary>
        /// The meters of the IO board, numbered as CalibrateBoard and SetVamMicroResolution take
        /// them.
        /// </summary>
        private enum CalibrationDevice : uint { CURRENT_AMP = SverkerDLL.SystemSettings.VAM_AMPERE_METER }
        #endregion

        /// <summary>
        /// Indexed by MEASURE_TYPE; the subclass's Initialize fills the DMM and generate entries
        /// with each step's start value and zeroes the AM entries.
        /// </summary>
        public int[] DMM_MeasuredValues = new int[(int)MEASURE_TYPE.SIZE];
        public int[] ValuesToGenerate = new int[(int)MEASURE_TYPE.SIZE];
        public int[] AM_MeasuredValues = new int[(int)MEASURE_TYPE.SIZE];
        /// <summary>
        /// Signed increment for the subclass's IncreaseValue and DecreaseValue; its sign follows
        /// the step's polarity.
        /// </summary>
        public double Step;

        public double[] CalculatedError = new double[(int)MEASURE_TYPE.SIZE];
        public bool[] PassFail = new bool[(int)MEASURE_TYPE.SIZE];
        public double[] AcceptedDeviation = new double[5] { 0.000, 0.0027, 0.0100, 0.0245, 0.002225 };

        public double[] RangeValues = new double[5];

        public string errString;
        public MEASURE_TYPE currentTest;

        public string defaultGeneratorName;
        public string generatorName;
        public AM_RANGE amRange;
        public bool testAfter = false;
        public int storeCounter = 0;
        public int InitialValueToSet;
        public int InitialValueToDisplay;
        public int ValueToSet;
        public int RangeDiff;
        public double MaxError;
        /// <summary>
        /// Starts true so the first DisplayConnectionImage runs the full zeroing and wiring
        /// sequence; the subclass's CurrentTestSetup clears it while the range stays the same.
        /// </summary>
        public bool rangeChanged = true;

        public SverkerCalibrationForm mainForm;

        public IO_AM_CalibrationData(string name)
            : base(name)
        {
            errString = Translate.T("Allowed error: 0.5% of reading + absolute addition depending of range");

            // Raw counts divided by 1000000, so ULTRA_HI_RES holds 0.045, HI_RES 0.14, MED_RES 1.4
            // and LOW_RES 2.9.
            RangeValues[(int)AM_RANGE.AUTO] = 0;
            RangeValues[(int)AM_RANGE.ULTRA_HI_RES] = (double)(45000) / 1000000;
            RangeValues[(int)AM_RANGE.HI_RES] = (double)(140000) / 1000000;
            RangeValues[(int)AM_RANGE.MED_RES] = (double)(1400000) / 1000000;
            RangeValues[(int)AM_RANGE.LOW_RES] = (double)(2900000) / 1000000;

            // Every step starts as passed, so PASSED and CALIBRATION_PASSED stay true until a step
            // is marked failed.
            for (int i = 0; i < (int)MEASURE_TYPE.SIZE; i++)
            {
                PassFail[i] = true;
            }
        }

        /// <summary>
        /// The base version rejects every adjustment and outputs 0; the subclass adds damping, a
        /// sign check and a limit.
        /// </summary>
        public virtual bool adjustedValue(out int valueOut, int valueIn, int Diff)
        {
            valueOut = 0;
            return false;
        }

        #region GETTERS/SETTERS
        public AM_RANGE RANGE
        { get { return amRange; } }

        public string GENRATOR_NAME
        { get { return generatorName; } }

        public bool IS_CALIBRATION_AFTER
        { get { return testAfter; } }

        public double MAX_ERROR
        { get { return MaxError; } }

        public int MAX_DIFF
        { get { return RangeDiff; } }

        /// <summary>
        /// Pairs a NEG step (odd index) with the POS step before it; a POS step is checked on its
        /// own.
        /// </summary>
        public override bool CALIBRATION_PASSED
        { get { return (PassFail[(int)currentTest] && ((int)currentTest % 2 == 0 || PassFail[(int)currentTest - 1])); } }

        /// <summary>
        /// Only the four AFT steps (indices 4 to 7) decide the overall result; BEF failures are not
        /// checked here.
        /// </summary>
        public override bool PASSED
        {
            get
            {
                for (int i = (int)MEASURE_TYPE.RANGE_1_POS_AFT; i < (int)MEASURE_TYPE.SIZE; i++)
                {
                    if (PassFail[i].Equals(false))
                        return false;
                }
                return true;
            }
        }

        public virtual bool ReadValueWhithinLimits(int value) { return false; }
        public override int VALUE_TO_SET
        { get { return ValueToSet; } }
        public override string ALLOWED_ERR_STRING_CONTROL
        { get { return errString; } }
        /// <summary>
        /// InitialValueToDisplay is in thousandths of the shown unit: 45 gives "0.045 A".
        /// </summary>
        public string INITIAL_VALUE_TO_DISPLAY
        {
            get { return ((double)InitialValueToDisplay / 1000).ToString("F3")
                + " A"; }
        }
        public int INITAL_VALUE_TO_SET
        { get { return InitialValueToSet; } }
        public override string VALUE_TO_DISPLAY
        {
            get
            {
                return ((double)InitialValueToDisplay / 1000).ToString("F3")
                + " A";
            }
        }
        public override int CURRENT_TEST
        {
            get { return (int)currentTest; }
            // Callers must pass 0 to 7, since every per-step array has eight entries. The step is
            // stored before CurrentTestSetup runs because setup reads currentTest.
            set
            {
                currentTest = (MEASURE_TYPE)value;
                CurrentTestSetup();
            }
        }
        #endregion

        public virtual void CurrentTestSetup() { }

        public override bool ReadMeanValue(string device, out int value)
        {
            return canopen.ReadCurrentMean(device, out value);
        }

        public override bool WriteMeanValue(string device, int value)
        {
            return canopen.SetCurrentMean(device, value);

        }

        /// <summary>
        /// Both readings are divided by 1000 twice: AM 45000 and DMM 45200 give 0.0002. Unlike
        /// calculateError, nothing is stored.
        /// </summary>
        public override double CalculateDeviation()
        {
            int val1 = AM_MeasuredValues[(int)currentTest];
            int val2 = DMM_MeasuredValues[(int)currentTest];

            double d1 = (double)val1 / 1000;
            double d2 = (double)val2 / 1000;

            return Math.Round(Math.Abs(d2 - d1) / 1000, 6);
        }

        /// <summary>
        /// Both readings are divided by 1000 and rounded to one decimal. AM 45000 and DMM 45200
        /// give 45.0 and 45.2, and the error is 0.2 / 45.2 * 100 = 0.4425 percent, which is stored
        /// for the step. A DMM value that rounds to 0 returns 0 and leaves the stored error
        /// unchanged.
        /// </summary>
        public override double calculateError(int dummy)
        {
            int val1 = AM_MeasuredValues[(int)currentTest];
            int val2 = DMM_MeasuredValues[(int)currentTest];

            double d1 = Math.Round((double)val1 / 1000, 1);
            double d2 = Math.Round((double)val2 / 1000, 1);

            double diff = Math.Abs(d2 - d1);
            double err = 0;
            if (d2 == 0)
                return 0;

            err = Math.Abs(Math.Round(diff, 4) / Math.Abs(d2)) * 100;

            CalculatedError[(int)currentTest] = (Math.Round(err, 4));

            return CalculatedError[(int)currentTest];
        }

        /// <summary>
        /// Does nothing unless the range changed. Generation is switched off and micro resolution
        /// is disabled before the offset and zero calibration, then re-enabled. Only after that is
        /// the operator asked to connect the AM and the generator.
        /// </summary>
        public void DisplayConnectionImage(CalibrationControlAM ctrl, bool DMMConnected)
        {
            if (rangeChanged)
            {
                string info = Translate.T("Shortcircuit AM");
                string infoTitle = Translate.T("INFORMATION");
                string imageName = getImageName((int)ImageNumber.SHORCUT, DMMConnected);
                if (imageName != null)
                {
                    ImageBox.Show(imageName, info);
                }
                else
                {
                    MsgBox.Show(info, infoTitle);
                }
                ctrl.Refresh();
                mainForm.Refresh();
                Thread.Sleep(100);
                deactivateGeneration();
                EnableMicroResolution(false);
                OffsetCalibrate();
                ZeroCalibrate();
                EnableMicroResolution(true);

                info = Translate.T("Connect AM and ") + GENRATOR_NAME
                    + Translate.T(" to measurement equipment");
                imageName = getImageName((int)ImageNumber.RANGE, DMMConnected);
                if (imageName != null)
                {
                    // Warns when a generator other than the default was picked.
                    if (!generatorName.Equals(defaultGeneratorName))
                        MsgBox.Show(Translate.T("OBSERVE! \nUsing ") + generatorName + Translate.T(" in the calibration"), infoTitle);

                    ImageBox.Show(imageName, info);
                }
                else
                {
                    MsgBox.Show(info, infoTitle);
                }
                mainForm.Refresh();
                ctrl.Refresh();
            }
        }

        /// <summary>
        /// Picks the _man picture when no DMM is connected. For RANGE it picks the 1&amp;4 picture
        /// on the low-range subclass and the 2&amp;3 picture otherwise. Any other number gives
        /// null, and the caller then shows the text alone.
        /// </summary>
        private string getImageName(int imageNo, bool DMMConnected)
        {
            if (imageNo == (int)ImageNumber.SHORCUT)
            {
                if (!DMMConnected)
                    return @"SVERKER-900_Cal_Ammeter-shortcut_man.jpg";
                return @"SVERKER-900_Cal_Ammeter-shortcut.jpg";
            }
            else if (imageNo == (int)ImageNumber.RANGE)
            {
                if (this is IO_AM_LowRange_CalibrationData)
                {
                    if (!DMMConnected)
                        return @"SVERKER-900_Cal_Ammeter_range 1&4_man.jpg";
                    return @"SVERKER-900_Cal_Ammeter_range 1&4.jpg";
                }
                else
                {
                    if (!DMMConnected)
                        return @"SVERKER-900_Cal_Ammeter_range 2&3_man.jpg";
                    return @"SVERKER-900_Cal_Ammeter_range 2&3.jpg";
                }
            }
            else
                return null;
        }

        public void OffsetCalibrate()
        {
            canopen.SetCurrentMean(NAME, 0);
        }

        /// <summary>
        /// Called right after OffsetCalibrate while micro resolution is off.
        /// </summary>
        public void ZeroCalibrate()
        {
            canopen.CalibrateBoard(NAME, (uint)CalibrationDevice.CURRENT_AMP);
        }

        /// <summary>
        /// With doStore false, nothing is written and true is returned. Otherwise the calibration
        /// time is set first. A result of -1 from the board is shown as an error and returned as
        /// false, and STORED is set only on success.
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
        /// Sends the number of amRange as set by CurrentTestSetup; no board name is passed.
        /// </summary>
        public void SetRange()
        {
            canopen.SetAmpereMeterRange((int)amRange);
        }

        /// <summary>
        /// Sends a one-entry map from the CURRENT_AMP meter number to 1 for on or 0 for off.
        /// </summary>
        public void EnableMicroResolution(bool enable)
        {
            uint value = enable ? (uint)1 : 0;
            canopen.SetVamMicroResolution(NAME, (new Dictionary<uint, uint>() { { (uint)CalibrationDevice.CURRENT_AMP, value } }));

        }

    }
}
