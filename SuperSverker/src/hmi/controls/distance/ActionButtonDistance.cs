using System.Drawing;


namespace SuperSverker.hmi.controls.distance
{
    /// <summary>
    /// Light blue spacer control, always one pixel high.
    /// </summary>
    public class ActionButtonDistance:System.Windows.Forms.UserControl
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public ActionButtonDistance()
        {
            // make size small
            this.Size = new Size(1, 1);
            // set colors
            this.BackColor = SuperSverker.hmi.HMISettings.LIGHT_BLUE;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ActionButtonDistance(int distance)
        {
            // make size small
            this.Size = new Size(distance, 1);
            // set colors
            this.BackColor = SuperSverker.hmi.HMISettings.LIGHT_BLUE;
        }
    } // end class
} // end namespace
