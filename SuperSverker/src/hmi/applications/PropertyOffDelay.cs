using System.Windows.Forms;
using SuperSverker.hmi.tools.Keypad.Type;


namespace SuperSverker.hmi.applications
{
    public class PropertyOffDelay : PropertyTime
    {
        //Values are accoriding to SAM-CR16-52
        private const double MAX_OFF_DELAY_TIMER_VALUE = 300.0;
        public PropertyOffDelay(object parent, int width, int height)
            : base(parent, width, height)
        {
            PropertyType = "OFF DELAY";

            // Runs after the base constructor, replacing the 2100 s ceiling set there with the off
            // delay ceiling.
            SetMaxValueHL();
        }
        /// <summary>
        /// Calculate correct values for MaxValueHigh and MinValueLow
        /// </summary> 
        private void SetMaxValueHL()
        {
            if (timeInCycles == true)
            {
                // Converts the ms ceiling to cycles, e.g. 300 ms at 50 Hz gives 300 * 50 / 1000 =
                // 15.0 ccs, rounded to one decimal.
                maxValueHigh = System.Math.Round(MAX_OFF_DELAY_TIMER_VALUE * Frequency/1000,1);
            }
            else
            {
                maxValueHigh = MAX_OFF_DELAY_TIMER_VALUE;
            }
            maxValueLimit = maxValueHigh;
        }
        /// <summary>
        /// Time in ms or ccs. false=0=ms. true=1=ccs.
        /// when set to false units are changed to ms .
        /// when set at true units are changed to ccs and Hz are disabled.
        /// </summary>
        public override bool TIMEINCYCLES
        {
            get
            {
                return timeInCycles;
            }
            set
            {
                timeInCycles = value;
                // Must run after timeInCycles is updated, since the ceiling depends on the new
                // mode.
                SetMaxValueHL();
                minValueLimit = 0.0;
                minValueLow = 0.0;
                PropertyUnit = (timeInCycles == true) ? "ccs" : "ms";
                PropertyUnitDefault = PropertyUnit;
                m_DecimalString = (timeInCycles == true) ? "F1" : "F0";
            }
        }
    }
}
