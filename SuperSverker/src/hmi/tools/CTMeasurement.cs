/*
 * Holds one voltage and current pair together with the values derived from it. Every other number
 * starts at zero, and ShallowCopy gives an independent duplicate.
 */
using System.Windows.Forms;

namespace SuperSverker.hmi.tools
{
    public class CTMeasurement
    {
        public CTMeasurement(double voltage, double current)
        {
            Voltage = voltage;
            Current = current;
            // Rsqr and Error are not set here and keep the default of 0.
            A = 0;
            B = 0;
            FilteredAngle = 0;
            Angle = 0;
            Radius = 0;
        }

        public double Voltage
        {
            get;
            set;
        }
        public double Current
        {
            get;
            set;
        }
        public double A
        {
            get;
            set;
        }
        public double B
        {
            get;
            set;
        }
        public double FilteredAngle
        {
            get;
            set;
        }
        public double Angle
        {
            get;
            set;
        }

        public double Rsqr
        {
            get;
            set;
        }

        public int Radius
        {
            get;
            set;
        }

        public double Error
        {
            get;
            set;
        }

        /// <summary>
        /// Every member is a value type, so the memberwise clone shares nothing with the original
        /// and either copy can be changed alone.
        /// </summary>
        public CTMeasurement ShallowCopy()
        {
            return (CTMeasurement) this.MemberwiseClone();
        }
    }
}
