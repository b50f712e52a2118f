using SuperSverker.logic;

namespace SuperSverker.hmi.tools.Diagram
{
    #region Variables

    /// <summary>
    /// Represents a timout measurement.
    /// </summary>
    public class IDMTMeasurement
    {
        /// <summary>
        /// Timeout in ms
        /// </summary>
        public double Time { get; set; }

        /// <summary>
        /// X-Value. Examples: Magnitude in A, In percent or deltaPhi.
        /// </summary>
        public double X_Value { get; set; }

        /// <summary>
        /// Represents a timout measurement.
        /// </summary>
        /// <param name="time">Timeout in ms.</param>
        /// <param name="x_value">X-Value. Examples: Magnitude in A, In percent or deltaPhi.</param>
        public IDMTMeasurement(double time, double x_value)
        {
            // No units are converted here. The time is expected in ms, and the X unit is set by
            // the caller.
            Time = time;
            X_Value = x_value;
        }
    }
    #endregion
}
