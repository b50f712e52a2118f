/*
 * Adds per-step result storage for generator calibration, indexed by MEASURE_TYPE. There are
 * twelve steps: fine and coarse range, each with positive and negative sign, each measured before,
 * during and after calibration. Subclasses fill MeasuredValues, CalculatedError and PassFail as
 * steps run. PASSED summarises the after-calibration steps, and Initialize clears the values for a
 * new run.
 */
using System;
using SverkerDLL.CANOpen;

using Languages;


namespace SuperSverker.hmi.tools.Calibration
{
    public class CalibrationDataGenerators : CalibrationData
    {

        /// <summary>
        /// Order matters: PASSED treats everything from FINE_POS_AFT up to SIZE as the
        /// after-calibration group, and SIZE sizes the arrays.
        /// </summary>
        public enum MEASURE_TYPE
        {
            FINE_POS_BEF = 0,
            FINE_NEG_BEF,
            COARSE_POS_BEF,
            COARSE_NEG_BEF,
            FINE_POS_CAL,
            FINE_NEG_CAL,
            COARSE_POS_CAL,
            COARSE_NEG_CAL,
            FINE_POS_AFT,
            FINE_NEG_AFT,
            COARSE_POS_AFT,
            COARSE_NEG_AFT,
            SIZE
        }
        #region Variables and Constants
        /// <summary>
        /// Stored inverted, so the default false reads as RESULT_OK true.
        /// </summary>
        private bool result_NOT_OK = false;
        public int[] MeasuredValues = new int[(int)MEASURE_TYPE.SIZE];
        public double[] CalculatedError = new double[(int)MEASURE_TYPE.SIZE];
        /// <summary>
        /// Starts as all pass; an entry changes only when a subclass records a result for that
        /// step.
        /// </summary>
        public bool[] PassFail = new bool[(int)MEASURE_TYPE.SIZE] { true, true, true, true, true, true,
            true, true, true, true, true, true };
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public CalibrationDataGenerators(string Name)
            : base(Name)
        {
        }

        #endregion

        #region CalibrationData methods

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

        /// <summary>
        /// Property that is true when all
        /// after calibration steps passed
        /// </summary>
        public override bool PASSED
        {
            get
            {
                // Checks indices 8 to 11, the four AFT steps; any false entry fails the whole
                // device.
                for (int i = (int)MEASURE_TYPE.FINE_POS_AFT; i < (int)MEASURE_TYPE.SIZE; i++)
                {
                    if (PassFail[i].Equals(false))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Set values to invalid state
        /// 
        /// </summary>
        public override void Initialize()
        {
            // Clears measurements and errors but leaves PassFail and CALIBRATED as they were, so
            // earlier pass/fail flags survive until a step recalculates them.
            result_NOT_OK = false;
            this.STORED = false;
            this.TEST_READY = false;
            for (int i = 0; i < ((int)MEASURE_TYPE.SIZE); i++)
            {
                MeasuredValues[i] = 0;
                CalculatedError[i] = 0;
            }
        }

        #endregion //CalibrationData methods
    }
}
