/*
 * Computes a residual voltage as the phasor sum of the voltage generators' settings on one
 * worksheet, and exposes its amplitude, angle and frequency along with availability flags. The
 * constructor drives everything. It loads the active generators from the database and builds a
 * list of per-generator snapshots, either straight from the worksheet or, for worksheet 3 of the
 * RAMP application, from the prefault and ramping worksheets. It then checks those snapshots for
 * availability and sums them. Snapshot building must come before the availability check, which
 * sets the frequency, and that check must come before the summing step, which copies amplitude,
 * angle and frequency into the property list.
 */
using System;
using System.Xml.XPath;
using System.Collections.Generic;
using SverkerDLL.Database;

namespace SverkerDLL
{
    public class ResidualVoltage
    {
        /// <summary>
        /// Minimal complex number type, used here only as an accumulator for summing voltage
        /// phasors; a value never changes once built.
        /// </summary>
        struct Complex : IEquatable<Complex>, IFormattable
        {

            public static readonly Complex ImaginaryOne = new Complex(0.0, 1.0);

            private double imaginary;
            private double real;

            public Complex(double real, double imaginary)
            {
                this.real = real;
                this.imaginary = imaginary;
            }

            public double Imaginary
            {
                get
                {
                    return imaginary;
                }
            }

            public double Magnitude
            {
                get
                {
                    // Modulus by the plain formula; for example (3, 4) gives 5.
                    return Math.Sqrt(real * real + imaginary * imaginary);
                }
            }

            public double Phase
            {
                get
                {
                    // Atan2 gives radians in the range minus pi to pi, so (0, 1) yields pi/2 and
                    // (-1, 0) yields pi.
                    return Math.Atan2(imaginary, real);
                }
            }

            public double Real
            {
                get
                {
                    return real;
                }
            }

            public Complex Conjugate()
            {
                return new Complex(Real, -Imaginary);
            }

            public override bool Equals(object obj)
            {
                return (obj is Complex) && Equals((Complex)obj);
            }

            public bool Equals(Complex value)
            {
                // Exact floating-point comparison, so values that differ only by rounding error
                // are unequal.
                return Real == value.Real && Imaginary == value.Imaginary;
            }

            public override int GetHashCode()
            {
                double real = Real;
                // XOR of the two part hashes, so swapped parts such as (1, 2) and (2, 1) give the
                // same hash.
                return real.GetHashCode() ^ Imaginary.GetHashCode();
            }

            public static bool operator ==(Complex left, Complex right)
            {
                return left.Equals(right);
            }

            public static bool operator !=(Complex left, Complex right)
            {
                return !left.Equals(right);
            }

            public static Complex operator /(Complex left, Complex right)
            {
                // Multiplies by the conjugate of the divisor and divides by its squared modulus;
                // for example (1, 1) / (0, 1) = ((0+1)/1, (0-1)/1) = (1, -1). A zero divisor makes
                // sqr zero, so the parts come out as infinity or NaN instead of throwing.
                double sqr = right.Real * right.Real + right.Imaginary * right.Imaginary;
                return new Complex((left.Real * right.Real + left.Imaginary * right.Imaginary) / sqr, (left.Imaginary * right.Real - left.Real * right.Imaginary) / sqr);
            }

            public static Complex operator *(Complex left, Complex right)
            {
                // (a+bi)(c+di) = (ac-bd) + (ad+bc)i; for example i times i gives (-1, 0).
                return new Complex(left.Real * right.Real - left.Imaginary * right.Imaginary, left.Real * right.Imaginary + left.Imaginary * right.Real);
            }

            public static Complex operator +(Complex left, Complex right)
            {
                return new Complex(left.Real + right.Real, left.Imaginary + right.Imaginary);
            }

            public static Complex operator -(Complex left, Complex right)
            {
                return new Complex(left.Real - right.Real, left.Imaginary - right.Imaginary);
            }

            public static Complex FromPolarCoordinates(double magnitude, double phase)
            {
                return new Complex(magnitude * Math.Cos(phase), magnitude * Math.Sin(phase));
            }

            /// <summary>
            /// Lets a real number be used wherever a Complex is expected, with a zero imaginary
            /// part.
            /// </summary>
            public static implicit operator Complex(double value)
            {
                return new Complex(value, 0.0);
            }

            public static Complex operator -(Complex value)
            {
                return new Complex(-value.Real, -value.Imaginary);
            }

            public override string ToString()
            {
                return ToString(null, null);
            }

            public string ToString(IFormatProvider provider)
            {
                return ToString(null, provider);
            }

            public string ToString(string format)
            {
                return ToString(format, null);
            }

            public string ToString(string format, IFormatProvider provider)
            {
                // Formats as "(real, imaginary)", passing format and provider on to each part.
                return string.Format("({0}, {1})", Real.ToString(format, provider), Imaginary.ToString(format, provider));
            }
        }

        /// <summary>
        /// Fixed label set in the constructor.
        /// </summary>
        private string name;
        /// <summary>
        /// Residual angle in degrees, brought into the range 0 up to 360 by the summing step.
        /// </summary>
        private double angle;
        /// <summary>
        /// Set to 1 when some generator's worksheet 2 data has a nonzero angle ramp; otherwise it
        /// stays 0.
        /// </summary>
        private double angle_ramp;
        /// <summary>
        /// Residual magnitude, rounded to three decimals.
        /// </summary>
        private double amplitude;
        /// <summary>
        /// Set to 1 when some generator's worksheet 2 data has a nonzero amplitude ramp; otherwise
        /// it stays 0.
        /// </summary>
        private double amplitude_ramp;
        /// <summary>
        /// Taken from the first snapshot by the availability check; it stays 0 when there are no
        /// snapshots.
        /// </summary>
        private double frequency;
        private double frequency_ramp;
        private List<SverkerDLL.GeneratorBase> activeDevicesList;
        /// <summary>
        /// Four strings in the order dc slot, amplitude, angle, frequency, each rounded to three
        /// decimals.
        /// </summary>
        private List<string> propertyList;
        /// <summary>
        /// Refilled for each generator by the limit setup; holds dc, amplitude, phase and frequency
        /// strings in that order, or fewer if a read failed.
        /// </summary>
        private List<string> rampingLimitsStringPropertyList;
        /// <summary>
        /// Worksheet number whose settings this instance describes; database reads are set back to
        /// it afterwards.
        /// </summary>
        private uint ws;
        /// <summary>
        /// These flags start true and are only ever cleared, and nothing resets them, so they
        /// describe the single pass the constructor makes.
        /// </summary>
        bool allActive = true, inNormalMode = true, hasSameFrequency = true;
        private List<VGModule> VGModuleList;
        /// <summary>
        /// Defaults to false and is set true only when every snapshot passes the availability
        /// check.
        /// </summary>
        private bool isAvailable;
        private IDatabase db;
        private string applicationName;

        /// <summary>
        /// Snapshot of one voltage generator after scaling the stored thousandths: phase in
        /// degrees, amplitude and frequency as plain values, plus its mode and active flag.
        /// </summary>
        private class VGModule
        {
            public string Name;
            public double Amplitude, Phase, Frequency;
            public int MODE;
            public bool ACTIVE;
        }



        public ResidualVoltage(uint ws, IDatabase db, string applicationName)
        {
            this.db = db;
            this.applicationName = applicationName;
            activeDevicesList = this.db.GetActiveGenerators();
            this.ws = ws;
            name = "3Uo";
            propertyList = new List<string>();
            amplitude_ramp = 0.0;
            angle_ramp = 0.0;
            frequency_ramp = 0.0;

            // In the RAMP application on worksheet 2, the ramp flags are read first so that
            // Amplitude_Ramp and Angle_Ramp reflect them; the snapshots are still read directly
            // from worksheet 2 below.
            if (applicationName == "RAMP" && this.ws == 2)
                SetupRampPropertiesResidualVoltage(true, this.ws);

            // On worksheet 3 of RAMP, each generator's effective limit values come from the
            // prefault and ramping worksheets instead of from worksheet 3 alone.
            if (applicationName == "RAMP" && this.ws == 3)
                UpdateRampingLimitsVGModuleList();
            else UpdateVGModuleList();

            CheckAvailability();
            UpdateResidualVoltageProperties();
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

        public double Angle_Ramp
        {
            get
            {
                return angle_ramp;
            }
        }

        public double Amplitude
        {
            get
            {
                return amplitude;
            }
        }

        public double Amplitude_Ramp
        {
            get
            {
                return amplitude_ramp;
            }
        }

        public double Frequency
        {
            get
            {
                return frequency;
            }
        }

        public double Frequency_Ramp
        {
            get
            {
                return frequency_ramp;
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

        #region Private Functions
        /// <summary>
        /// Walks the snapshots once. A module clears allActive if it is inactive, inNormalMode if
        /// its MODE is not 1, and hasSameFrequency if its frequency differs from the first
        /// module's. For example, frequencies 50, 50, 60 clear hasSameFrequency at the third
        /// module. With no snapshots at all, every flag stays true and isAvailable becomes true.
        /// </summary>
        private void CheckAvailability()
        {
            double highestFreq = 0.0, lowestFreq = 0.0;
            bool first = true, isNotMore = true;
            foreach (VGModule vg in VGModuleList)
            {
                if (allActive && !vg.ACTIVE)
                    allActive = false;

                if (inNormalMode && vg.MODE != 1)
                    inNormalMode = false;

                if (hasSameFrequency)
                {
                    if (first)
                    {
                        frequency = vg.Frequency;
                        // lowestFreq holds the first module's frequency as the reference; each
                        // later module is compared against it, not against its neighbour.
                        highestFreq = lowestFreq = vg.Frequency;
                        first = false;
                    }
                    else
                    {
                        highestFreq = vg.Frequency;
                        if (highestFreq != lowestFreq)
                        {
                            hasSameFrequency = false;
                        }
                    }
                }

                // Any module with a frequency of zero or less blocks availability, even when the
                // three flags all hold.
                if (vg.Frequency <= 0.0)
                {
                    if (isNotMore)
                    {
                        isNotMore = false;
                    }
                }
            }
            // If the flags hold but some frequency was not positive, isAvailable keeps its old
            // value, which is false on the constructor's single call.
            if (allActive && inNormalMode && hasSameFrequency)
            {
                if (isNotMore)
                {
                    isAvailable = true;
                }
            }
            else
            {
                isAvailable = false;
            }
        }

        /// <summary>
        /// Reads each matching generator's settings from worksheet ws. The generator's own current
        /// worksheet is saved, switched to ws and then restored, so the generator is left on the
        /// worksheet it had before.
        /// </summary>
        private void UpdateVGModuleList()
        {
            VGModuleList = new List<VGModule>();
            foreach (GeneratorBase gen in activeDevicesList)
            {
                if (gen is GeneratorVoltage && gen.Generator_Setup.nameId.Equals("U1") || gen.Generator_Setup.nameId.Equals("U2") || gen.Generator_Setup.nameId.Equals("U3"))
                {
                    uint tempWSNumber = gen.currentWSNumber;
                    gen.setCurrentWorksheet(false, ws, false);
                    WorkSheet current = gen.getWorksheet();
                    int frequency = current.WsData.frequency;
                    int angle = current.WsData.angle;
                    // With a positive frequency the AC amplitude is used; otherwise the DC level
                    // stands in as the amplitude.
                    int amp = frequency > 0 ? current.WsData.amp1 : current.WsData.dc;
                    VGModule gm = new VGModule();
                    gm.Name = gen.NAME;
                    // Stored values are integers in thousandths; for example 57735 becomes 57.735
                    // and 50000 becomes 50.
                    gm.Amplitude = Convert.ToDouble(amp) / 1000;
                    gm.Frequency = Convert.ToDouble(frequency) / 1000;
                    gm.Phase = Convert.ToDouble(angle) / 1000;
                    gm.MODE = (int)gen.MODE;
                    gm.ACTIVE = gen.ACTIVE;
                    VGModuleList.Add(gm);
                    gen.setCurrentWorksheet(false, tempWSNumber, false);
                }
            }
        }

        /// <summary>
        /// Builds snapshots from the limit strings produced by SetupLimitPropertiesResidualVoltage
        /// instead of from worksheet reads. That call refills the shared string list for each
        /// generator, so the list must be read within the same iteration.
        /// </summary>
        private void UpdateRampingLimitsVGModuleList()
        {
            VGModuleList = new List<VGModule>();
            foreach (GeneratorBase gen in activeDevicesList)
            {
                if (gen is GeneratorVoltage && gen.Generator_Setup.nameId.Equals("U1") || gen.Generator_Setup.nameId.Equals("U2") || gen.Generator_Setup.nameId.Equals("U3"))
                {
                    SetupLimitPropertiesResidualVoltage(true, ws, gen.Generator_Setup.nameId);//sets the worksheet 3 properties
                    // A short list means the read for this generator failed partway. The generator
                    // is skipped and allActive is cleared, so the result is reported as
                    // unavailable.
                    if (rampingLimitsStringPropertyList.Count < 4)
                    {
                        allActive = false;
                        continue;
                    }
                    VGModule gm = new VGModule();
                    gm.Name = gen.NAME;
                    // Index 0, the dc value, is not used for the snapshot.
                    gm.Amplitude = Convert.ToDouble(rampingLimitsStringPropertyList[1]);
                    gm.Phase = Convert.ToDouble(rampingLimitsStringPropertyList[2]);
                    gm.Frequency = Convert.ToDouble(rampingLimitsStringPropertyList[3]);
                    gm.MODE = (int)gen.MODE;
                    gm.ACTIVE = gen.ACTIVE;
                    VGModuleList.Add(gm);
                }
            }
        }

        /// <summary>
        /// Switches the database to the given worksheet and fills the dictionary from the named
        /// view; the database is left on that worksheet.
        /// </summary>
        private void ReadGeneratorValues(string applicationName, uint worksheet, string generatorView, object generatorValues)
        {
            db.SetCurrentWorksheet(worksheet);
            db.ReadGeneratorValues(generatorView, generatorValues);
        }

        /// <summary>
        /// For one generator, picks each of dc, amplitude, angle and frequency in turn. The
        /// prefault value from worksheet 1 is used when worksheet 2's ramp field for that quantity
        /// is zero, and the worksheet 3 value when it is nonzero. For example, an amp1 of 110000 on
        /// worksheet 3 with a nonzero amp1_ramp gives "110".
        /// </summary>
        private void SetupLimitPropertiesResidualVoltage(bool updateProperties, uint worksheet, string gen_name_id)
        {
            //Get voltage generator values
            Dictionary<string, WorkSheet> workSheet1 = new Dictionary<string, WorkSheet>();
            Dictionary<string, WorkSheet> workSheet2 = new Dictionary<string, WorkSheet>();
            Dictionary<string, WorkSheet> workSheet3 = new Dictionary<string, WorkSheet>();
            ReadGeneratorValues("RAMP", 1, "PREFAULT", workSheet1);
            ReadGeneratorValues("RAMP", 2, "RAMPING", workSheet2);
            ReadGeneratorValues("RAMP", 3, "RAMPING", workSheet3);
            db.SetCurrentWorksheet(3);
            rampingLimitsStringPropertyList = new List<string>();
            // Any exception in this block is swallowed and leaves the list with fewer than four
            // entries, which the caller detects.
            try
            {
                WorkSheet pre, pst, ramping;
                workSheet1.TryGetValue(gen_name_id, out pre);
                workSheet2.TryGetValue(gen_name_id, out pst);
                workSheet3.TryGetValue(gen_name_id, out ramping);

                double tempDouble = Math.Round(Convert.ToDouble(pre.WsData.dc) / 1000, 3);
                double tempDouble2 = Math.Round(Convert.ToDouble(ramping.WsData.dc) / 1000, 3);
                if (pst.WsData.dc_ramp == 0)
                {
                    rampingLimitsStringPropertyList.Add(Convert.ToString(tempDouble));
                }
                else
                {
                    rampingLimitsStringPropertyList.Add(Convert.ToString(tempDouble2));
                }

                tempDouble2 = Math.Round(Convert.ToDouble(ramping.WsData.amp1) / 1000, 3);
                tempDouble = Math.Round(Convert.ToDouble(pre.WsData.amp1) / 1000, 3);
                if (pst.WsData.amp1_ramp == 0)
                {
                    rampingLimitsStringPropertyList.Add(Convert.ToString(tempDouble));
                }
                else
                {
                    // Raising the shared flag here marks the whole residual voltage as ramping in
                    // amplitude once any generator ramps it.
                    if(amplitude_ramp==0)
                        amplitude_ramp = 1;

                    rampingLimitsStringPropertyList.Add(Convert.ToString(tempDouble2));
                }

                tempDouble = Math.Round(Convert.ToDouble(pre.WsData.angle) / 1000, 3);
                tempDouble2 = Math.Round(Convert.ToDouble(ramping.WsData.angle) / 1000, 3);
                if (pst.WsData.angle_ramp == 0)
                {
                    rampingLimitsStringPropertyList.Add(Convert.ToString(tempDouble));
                }
                else
                {
                    if(angle_ramp==0)
                        angle_ramp = 1;

                    rampingLimitsStringPropertyList.Add(Convert.ToString(tempDouble2));
                }

                tempDouble = Math.Round(Convert.ToDouble(pre.WsData.frequency) / 1000, 3);
                tempDouble2 = Math.Round(Convert.ToDouble(ramping.WsData.frequency) / 1000, 3);
                if (pst.WsData.frequency_ramp == 0)
                {
                    rampingLimitsStringPropertyList.Add(Convert.ToString(tempDouble));
                }
                else
                {
                    rampingLimitsStringPropertyList.Add(Convert.ToString(tempDouble2));
                }
            }
            catch { }
            // Returns the database to this instance's worksheet.
            db.SetCurrentWorksheet(ws);
        }

        /// <summary>
        /// Only changes amplitude_ramp and angle_ramp; each becomes 1 if any matching generator's
        /// worksheet 2 data has a nonzero ramp for it. A read failure for one generator is
        /// swallowed and skips just that generator.
        /// </summary>
        private void SetupRampPropertiesResidualVoltage(bool updateProperties, uint worksheet)
        {
            //Get voltage generator values
            Dictionary<string, WorkSheet> workSheet1 = new Dictionary<string, WorkSheet>();
            Dictionary<string, WorkSheet> workSheet2 = new Dictionary<string, WorkSheet>();
            Dictionary<string, WorkSheet> workSheet3 = new Dictionary<string, WorkSheet>();

            ReadGeneratorValues("RAMP", 1, "PREFAULT", workSheet1);
            ReadGeneratorValues("RAMP", 2, "RAMPING", workSheet2);
            ReadGeneratorValues("RAMP", 3, "RAMPING", workSheet3);
            db.SetCurrentWorksheet(2);
            foreach (GeneratorBase gen in activeDevicesList)
            {
                if (gen is GeneratorVoltage && gen.Generator_Setup.nameId.Equals("U1") || gen.Generator_Setup.nameId.Equals("U2") || gen.Generator_Setup.nameId.Equals("U3"))
                {
                    try
                    {
                        WorkSheet pre, pst, ramping;
                        workSheet1.TryGetValue(gen.Generator_Setup.nameId, out pre);
                        workSheet2.TryGetValue(gen.Generator_Setup.nameId, out pst);
                        workSheet3.TryGetValue(gen.Generator_Setup.nameId, out ramping);

                        double tempDouble2 = Math.Round(Convert.ToDouble(pre.WsData.dc) / 1000, 3);
                        tempDouble2 = Math.Round(Convert.ToDouble(ramping.WsData.dc) / 1000, 3);

                        tempDouble2 = Math.Round(Convert.ToDouble(ramping.WsData.amp1) / 1000, 3);
                        tempDouble2 = Math.Round(Convert.ToDouble(pre.WsData.amp1) / 1000, 3);

                        if (pst.WsData.amp1_ramp != 0 && amplitude_ramp == 0)
                            amplitude_ramp = 1;

                        tempDouble2 = Math.Round(Convert.ToDouble(pre.WsData.angle) / 1000, 3);
                        tempDouble2 = Math.Round(Convert.ToDouble(ramping.WsData.angle) / 1000, 3);

                        if (pst.WsData.angle_ramp != 0 && angle_ramp == 0)
                            angle_ramp = 1;
                    }
                    catch { }
                }
            }
            // Sets the database back to the worksheet that was passed in.
            db.SetCurrentWorksheet(worksheet);
        }

        /// <summary>
        /// The first entry, the dc slot, is always 0, followed by amplitude, angle and frequency,
        /// matching the order of the limit strings. Entries are appended, so the list would grow if
        /// this ran more than once.
        /// </summary>
        private void PopulatePropertyList()
        {
            double tempDouble = Math.Round(0.0, 3);
            propertyList.Add(Convert.ToString(tempDouble));
            tempDouble = Math.Round(Amplitude, 3);
            propertyList.Add(Convert.ToString(tempDouble));
            tempDouble = Math.Round(Angle, 3);
            propertyList.Add(Convert.ToString(tempDouble));
            tempDouble = Math.Round(Frequency, 3);
            propertyList.Add(Convert.ToString(tempDouble));
        }

        /// <summary>
        /// Sums each snapshot as a phasor, converting its degrees to radians first, then derives
        /// the magnitude and angle of the total.
        /// </summary>
        private void UpdateResidualVoltageProperties()
        {
            Complex c = new Complex(0.0, 0.0);
            foreach (VGModule vg in VGModuleList)
            {
                double vgAmplitude = 0.0;
                double phase = 0.0;
                double real = 0.0, imaginary = 0.0;
                double angle_coeff = 0.0174532925199432958; //angle_coeff = PI / 180

                vgAmplitude = vg.Amplitude;
                phase = vg.Phase * angle_coeff;
                real = vgAmplitude * Math.Cos(phase);
                imaginary = vgAmplitude * Math.Sin(phase);
                c = c + new Complex(real, imaginary);
            }
            // For example, 100 at 0 degrees and 100 at 90 degrees sum to (100, 100), giving
            // 141.421 at 45 degrees; three equal voltages 120 degrees apart sum to about zero.
            amplitude = Math.Round(Math.Sqrt(c.Real * c.Real + c.Imaginary * c.Imaginary), 3);
            // Below 0.005 the sum counts as zero, and its angle, which would only reflect rounding
            // noise, is set to 0.
            if (amplitude < 0.005)
            {
                angle = 0.0;
            }
            else
            {
                double tempAngle = Math.Round(Math.Atan2(c.Imaginary, c.Real) * 180 / Math.PI, 3);
                // Atan2 gives -180 to 180 degrees; negative values are shifted up by 360, so -30
                // becomes 330.
                if (Math.Sign(tempAngle) == -1)
                {
                    angle = tempAngle + 360;
                }
                else
                {
                    angle = tempAngle;
                }
            }
            PopulatePropertyList();
        }
        #endregion
    }
}
