/*
 * Snapshots the voltage generators named U1, U2 and U3 from a GeneratorType list once, at
 * construction. From that snapshot it decides whether a residual voltage can be offered and
 * computes that voltage as the complex sum of their phasors. The order in the constructor matters:
 * UpdateVGModuleList fills the module list that CheckAvailability reads, and CheckAvailability
 * sets the frequency that UpdateProperties then writes out. Nothing is recomputed later, so a
 * changed generator list needs a new instance. Set3UoView stands apart and only switches the
 * GeneratorVirtual entries of a Generator list on or off.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using SuperSverker.hmi.applications;
using SuperSverker.hmi.applications.GeneratorItems;
using SuperSverker.logic;


namespace SuperSverker.hmi.tools
{
    /// <summary>
    /// This model class holds information about the voltage group.
    /// Is used in the processes for enabling/disabling 3Uo and
    /// calculates the amplitude and angle.
    /// </summary>
    public class GeneratorsResidualVoltage
    {
        /// <summary>
        /// Holds information for each module, that is used
        /// in the calculation of 3Uo.
        /// </summary>
        private class VGModule
        {
            public string Name;
            public double Amplitude;
            public double Phase;
            public double Frequency;
            /// <summary>
            /// Holds the generator's MODE as an int; CheckAvailability counts only 1 as normal
            /// mode.
            /// </summary>
            public int MODE;
            public bool ACTIVE;
        }

        private string name;

        private double angle;

        private double amplitude;

        /// <summary>
        /// Set by CheckAvailability to the first module's frequency, or left at 0.0 when there are
        /// no U1 to U3 modules.
        /// </summary>
        private double frequency;

        private List<SuperSverker.hmi.applications.GeneratorItems.GeneratorType> generatorTypeList;

        /// <summary>
        /// Filled once by UpdateProperties with four strings in this order: 0, amplitude, angle,
        /// frequency.
        /// </summary>
        private List<string> propertyList;

        private List<VGModule> VGModuleList;

        private bool isAvailable;

        /// <summary>
        /// These three flags start true and CheckAvailability only ever clears them. Nothing sets
        /// them back, so they describe the list as it was at construction.
        /// </summary>
        private bool allActive = true;

        private bool inNormalMode = true;

        private bool hasSameFrequency = true;

        /// <summary>
        /// GeneratorsResidualVoltage constructor.
        /// </summary>
        /// <param name="generatorTypesList">
        /// Takes a List of generator types in the constructor.
        /// </param>
        public GeneratorsResidualVoltage(List<SuperSverker.hmi.applications.GeneratorItems.GeneratorType> generatorTypesList)
        {
            // The caller's list is stored, not copied, and it is read only while the constructor
            // runs.
            generatorTypeList = generatorTypesList;
            name = "3Uo";
            propertyList = new List<string>();

            UpdateVGModuleList();
            CheckAvailability();
            UpdateProperties();
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public double Angle
        {
            get
            {
                return angle;
            }
        }

        public double Amplitude
        {
            get
            {
                return amplitude;
            }
        }

        public double Frequency
        {
            get
            {
                return frequency;
            }
        }

        public List<string> PropertyList
        {
            get
            {
                return propertyList;
            }
        }

        public bool IsAvailable
        {
            get
            {
                return isAvailable;
            }
        }

        public bool AllActive
        {
            get
            {
                return allActive;
            }
        }

        public bool InNormalMode
        {
            get
            {
                return inNormalMode;
            }
        }

        public bool HasSameFrequency
        {
            get
            {
                return hasSameFrequency;
            }
        }

        /// <summary>
        /// Enables / disables a generator given by the supplied list depending on the state
        /// of the bool parameter.
        /// </summary>
        /// <param name="genlist"></param>
        /// <param name="active"></param>
        public void Set3UoView(List<Generator> genlist, bool active)
        {
            // Only GeneratorVirtual entries are touched and all other generators are skipped.
            // Enabling sets ACTIVE and refreshes the values; disabling only clears ACTIVE.
            foreach (SuperSverker.hmi.applications.Generator gen in genlist)
            {
                if (gen is GeneratorVirtual)
                {
                    if (active)
                    {
                        if (!gen.ACTIVE)
                        {
                            gen.ACTIVE = true;
                        }
                        // Runs on every enable call, even for a generator that was already active.
                        gen.updateValues(true);
                    }
                    else
                    {
                        if (gen.ACTIVE)
                        {
                            gen.ACTIVE = false;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Determines if the Voltage Group is available for 3Uo.
        /// </summary>
        private void CheckAvailability()
        {
            // freqCheck2 keeps the first module's frequency, and each later module is compared
            // with it rather than with its neighbour. For example, frequencies 50, 50 and 60 clear
            // hasSameFrequency at the third module and leave frequency at 50.
            double freqCheck1 = 0.0;
            double freqCheck2 = 0.0;
            bool initLoopCheck = true;
            bool availableCheck = true;

            // With an empty module list the loop does nothing, every check stays true, and
            // IsAvailable becomes true with frequency 0.0.
            foreach (VGModule module in VGModuleList)
            {
                if (allActive)
                {
                    if (!module.ACTIVE)
                    {
                        allActive = false;
                    }
                }
                if (inNormalMode)
                {
                    if (module.MODE != 1)
                    {
                        inNormalMode = false;
                    }
                }
                if (hasSameFrequency)
                {
                    if (initLoopCheck)
                    {
                        frequency = module.Frequency;
                        freqCheck1 = freqCheck2 = module.Frequency;
                        initLoopCheck = false;
                    }
                    else
                    {
                        freqCheck1 = module.Frequency;
                        if (freqCheck1 != freqCheck2)
                        {
                            hasSameFrequency = false;
                        }
                    }
                }
                // A module at zero or negative frequency makes the group unavailable even when
                // every other check passes.
                if (module.Frequency <= 0.0)
                {
                    if (availableCheck)
                    {
                        availableCheck = false;
                    }
                }
            }

            if (allActive && inNormalMode && hasSameFrequency && availableCheck)
            {
                isAvailable = true;
            }
            else
            {
                isAvailable = false;
            }
        }
        private void UpdateVGModuleList()
        {
            VGModuleList = new List<VGModule>();

            VGModule VoltageModule;
            foreach (GeneratorType genType in generatorTypeList)
            {
                if (genType is SuperSverker.hmi.applications.GeneratorItems.VoltageType)
                {
                    // Only VoltageType entries whose NameId is exactly U1, U2 or U3 are kept (an
                    // ordinal, case-sensitive match); other voltage generators take no part.
                    if (genType.NameId.Equals("U1") || genType.NameId.Equals("U2") || genType.NameId.Equals("U3"))
                    {
                        VoltageModule = new VGModule();
                        VoltageModule.Name = genType.NameId;
                        VoltageModule.Amplitude = genType.Amplitude;
                        VoltageModule.Frequency = genType.Frequency;
                        VoltageModule.Phase = genType.Phase;
                        VoltageModule.MODE = (int)genType.MODE;
                        VoltageModule.ACTIVE = genType.Active;

                        VGModuleList.Add(VoltageModule);
                    }
                }
            }
        }
        /// <summary>
        /// Adds each U1 to U3 phasor, its Amplitude at its Phase in degrees, as a complex number.
        /// It reads generatorTypeList directly, so ACTIVE and MODE are not consulted. Example: 100
        /// at 0 degrees and 100 at 90 degrees, with U3 at amplitude 0, sum to 100+100i, giving
        /// amplitude 141.421 and angle 45.
        /// </summary>
        private void CalculateResidualVoltage()
        {
            Complex ComplexSum = new Complex(0, 0);

            foreach (GeneratorType genType in generatorTypeList)
            {
                if (genType is SuperSverker.hmi.applications.GeneratorItems.VoltageType)
                {
                    if (genType.NameId.Equals("U1") || genType.NameId.Equals("U2") || genType.NameId.Equals("U3"))
                    {
                        const double DEG2RAD = System.Math.PI / 180;
                        double realPhasorComponent = 0.0;
                        double imagPhasorComponent = 0.0;
                        double phaseRad = 0.0;
                        double phasorAmplitude = 0.0;

                        phasorAmplitude = genType.Amplitude;
                        phaseRad = genType.Phase * DEG2RAD;

                        realPhasorComponent = phasorAmplitude * System.Math.Cos(phaseRad);
                        imagPhasorComponent = phasorAmplitude * System.Math.Sin(phaseRad);

                        ComplexSum = ComplexSum + new Complex(realPhasorComponent, imagPhasorComponent);
                    }
                }
            }

            // The magnitude of the sum is rounded to three decimals. A balanced set such as 100 at
            // 0, 120 and 240 degrees sums to almost nothing and rounds to 0.
            amplitude = System.Math.Round(System.Math.Sqrt(ComplexSum.Real * ComplexSum.Real +
                ComplexSum.Imaginary * ComplexSum.Imaginary), 3);

            // Below 0.005 the sum has no meaningful direction, so the angle is fixed at 0 instead
            // of whatever Atan2 returns for rounding noise.
            if (amplitude < 0.005)
            {
                angle = 0;
            }
            else
            {
                // The value is in degrees, rounded to three decimals, and lies between -180 and
                // 180.
                double angleInRad = System.Math.Round(System.Math.Atan2(ComplexSum.Imaginary, ComplexSum.Real) * (180.0 / System.Math.PI), 3);

                // Negative angles are raised by 360 so that results lie in [0, 360); for example,
                // -90 becomes 270.
                if (System.Math.Sign(angleInRad) == -1)
                {
                    angle = angleInRad + 360;
                }
                else
                {
                    angle = angleInRad;
                }
            }
        }
        private void UpdateProperties()
        {
            CalculateResidualVoltage();
            // The first entry is always the string for 0. Entries are appended and this runs only
            // from the constructor, so the list holds four items.
            double roundedValue = System.Math.Round(0.0, 3);
            // Convert.ToString formats with the current culture, so the decimal separator in these
            // strings follows it.
            propertyList.Add(Convert.ToString(roundedValue));
            roundedValue = System.Math.Round(Amplitude, 3);
            propertyList.Add(Convert.ToString(roundedValue));
            roundedValue = System.Math.Round(Angle, 3);
            propertyList.Add(Convert.ToString(roundedValue));
            roundedValue = System.Math.Round(Frequency, 3);
            propertyList.Add(Convert.ToString(roundedValue));
        }

    }
}
