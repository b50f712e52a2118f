/*
 * Holds one generator phasor for a diagram: an amplitude, an angle, a name, a label position and
 * an on/off state. An inactive item reads as zero amplitude but keeps its stored value.
 * AmplitudePercentageSet scales the amplitude against a given maximum, with a 20% floor. The three
 * subclasses add only constructors, so they differ from the base class by type alone.
 */
using System;
using System.Drawing;

namespace SuperSverker.hmi.tools.Diagram
{
    public class GeneratorItem
    {
        private double m_Amplitude;

        public bool Active { get; set; }

        public double Amplitude
        {
            get
            {
                // The stored value survives deactivation, and reading gives 0 until Active is set
                // again.
                if (!Active)
                    return 0;
                return m_Amplitude;
            }
            set
            {
                m_Amplitude = value;
            }
        }

        public double AmplitudePercent { get; private set; }

        public double Angle { get; set; }

        public string Name { get; private set; }

        public Point TextPoint { get; set; }

        public GeneratorItem(string name)
        {
            // Set defaults.
            Active = false;
            Amplitude = 0;
            Angle = 0;
            Name = name;
        }

        public void AmplitudePercentageSet(double max)
        {
            float minPercent = 0.20f;

            // A zero maximum would divide to infinity, or to NaN when the amplitude is also 0, so
            // the floor is used instead.
            if (max == 0)
            {
                AmplitudePercent = minPercent;
                return;
            }

            // Example: amplitude 5 with max 20 gives 0.25, while amplitude 2 gives 0.1 and is
            // raised to 0.2.
            AmplitudePercent = Math.Max(minPercent, Amplitude / max);
        }
    }

    public class CurrentGeneratorItem : GeneratorItem
    {
        public CurrentGeneratorItem(string name)
            : base(name) { }
    }

    public class VoltageGeneratorItem : GeneratorItem
    {
        public VoltageGeneratorItem(string name)
            : base(name) { }
    }

    public class ResidualVoltageGeneratorItem : GeneratorItem
    {
        public ResidualVoltageGeneratorItem(string name)
            : base(name) { }
    }
}
