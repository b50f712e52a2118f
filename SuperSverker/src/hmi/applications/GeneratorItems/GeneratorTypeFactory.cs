/*
 * Wraps a Generator in a GeneratorType object. The object copies the generator's name, active flag
 * and mode, picks a display name by mode, and parses four numeric settings from the generator's
 * property strings. The static factory chooses the subclass from the generator's runtime type. The
 * three subclasses add nothing beyond the shared base constructor.
 */
using System;

namespace SuperSverker.hmi.applications.GeneratorItems
{
    public class GeneratorTypeFactory
    {
        /// <summary>
        /// Returns null for any generator that is not one of the three checked kinds, so callers
        /// must handle a null result.
        /// </summary>
        public static GeneratorType Create(Generator generator)
        {
            if (generator is GeneratorVoltage)
                return new VoltageType(generator);
            else if (generator is GeneratorCurrent)
                return new CurrentType(generator);
            else if (generator is GeneratorVirtual)
                return new ResidualVoltageType(generator);
            else
                return null;
        }
    }
    public abstract class GeneratorType
    {
        public string NameId { get; set; }
        public string DisplayName { get; set; }

        public double DcAmplitude { get; set; }
        public double Amplitude { get; set; }
        public double Phase { get; set; }
        public double Frequency { get; set; }

        public bool Active { get; set; }

        public SverkerDLL.GeneratorModeEnum MODE { get; set; }

        static double ToDouble(string value)
        {
            return Convert.ToDouble(value.IsNullOrEmpty() ? "0" : value);
        }
        protected GeneratorType(Generator generator)
        {
            NameId = generator.GEN_NAME_ID;
            Active = generator.ACTIVE;

            // The list needs at least four entries, read by position as DC amplitude, amplitude,
            // phase and frequency; with fewer, the indexing throws.
            var list = generator.PropertyStringList;

            DcAmplitude = ToDouble(list[0]);
            Amplitude = ToDouble(list[1]);
            Phase = ToDouble(list[2]);
            Frequency = ToDouble(list[3]);
            MODE = generator.MODE;
           
            // Polarity mode keeps the full display name. Compensation and stabilizing modes keep
            // only its first character, so "Ua" becomes "U", and an empty name throws. Any other
            // mode leaves DisplayName null.
            if (generator.MODE == SverkerDLL.GeneratorModeEnum.POLARITY)
            {
              
                DisplayName = generator.DISPLAY_NAME;
            }
            else if (generator.MODE == SverkerDLL.GeneratorModeEnum.COMPENSATION)
            {
                DisplayName = generator.DISPLAY_NAME[0].ToString();
            }else if (generator.MODE == SverkerDLL.GeneratorModeEnum.STABILIZING)
            {
                DisplayName = generator.DISPLAY_NAME[0].ToString();
           
            }
        }
    }


    public class VoltageType : GeneratorType
    {
        public VoltageType(Generator generator)
            : base(generator)
        {
        }
    }

    public class ResidualVoltageType : GeneratorType
    {
        public ResidualVoltageType(Generator generator)
            : base(generator)
        {
        }
    }

    public class CurrentType : GeneratorType
    {
        public CurrentType(Generator generator)
            : base(generator)
        {
        }
    }
}
