namespace SuperSverker.hmi.applications
{
    /// <summary>
    /// The maximum time of a fault, hold or ramp, in ms or ccs, with the limits of PropertyTime.
    /// </summary>
    public class PropertyMaxTime : PropertyTime
    {
        public PropertyMaxTime(object parent, int width, int height)
            : base(parent, width, height)
        {
            PropertyType = "MAX TIME";
        }
    }
}
