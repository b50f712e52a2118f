/*
 * Holds one set of voltmeter and ammeter readings and derives electrical quantities from them each
 * time a property is read. Stored values are RMS voltage and current, DC values, frequencies and a
 * phase angle in degrees. The getters compute impedance, resistance, the sine component and P, Q
 * and S power from these. The ratio-based getters return NaN when the RMS current is below 0.1 in
 * magnitude. Set the phase only through PhaseAngle, so that its radian copy stays in step.
 */
using System;

namespace SuperSverker.logic
{

    public class VoltAmpereData
    {
        private double voltageRMS;
        private double currentRMS;

        /// <summary>
        /// Only the PhaseAngle setter keeps this in step with phaseAngle, and every trigonometric
        /// getter reads this radian form.
        /// </summary>
        private double phaseAngleRadian;
        /// <summary>
        /// Scratch value rewritten by Resistance, Inductance and Impedans on each read; no getter
        /// relies on a value left from an earlier read.
        /// </summary>
        private double calcImpedance;
        private double phaseAngle;

        public float voltageDC;
        public float currentDC;
        public float voltageFRQ;
        public float currentFRQ;

        /// <summary>
        /// When both type bytes are nonzero, Resistance and PPower use the DC fields instead of the
        /// RMS and phase formulas.
        /// </summary>
        private byte typeAcDcCurrent;
        private byte typeAcDcVoltage;

        public VoltAmpereData()
        {
            voltageRMS = 0;
            currentRMS = 0;
            phaseAngle = 0;
            calcImpedance = 0;
        }

        public byte AcDcTypeCurrent
        {
            get
            {
                return this.typeAcDcCurrent;
            }

            set
            {
                this.typeAcDcCurrent = value;
            }
        }

        public byte AcDcTypeVoltage
        {
            get
            {
                return this.typeAcDcVoltage;
            }

            set
            {
                this.typeAcDcVoltage = value;
            }
        }

        /// <summary>
        /// Example: 230 V RMS, 2 A RMS and 60° give Z 115, cos 0.5 and R 57.5. In the DC branch a
        /// currentDC of zero or below yields NaN.
        /// </summary>
        public double Resistance
        {
            get
            {
                if (this.typeAcDcCurrent != 0 && this.typeAcDcVoltage != 0)
                {
                    if (currentDC > 0)
                        return Math.Abs(voltageDC / currentDC);
                    else
                        return float.NaN;
                }

                // A current under 0.1 in magnitude gives NaN rather than a huge or infinite ratio,
                // and zero current also lands here.
                if (Math.Abs(currentRMS) < 0.1)
                {
                    return float.NaN;
                }

                calcImpedance = voltageRMS / currentRMS;

                double CosinPhaseAngle;
                CosinPhaseAngle = Math.Cos(phaseAngleRadian);

                double value = calcImpedance * CosinPhaseAngle;
                return Math.Abs(value);
            }
        }

        /// <summary>
        /// Uses the same |Z| as Resistance but takes the sine: 115 Ω at 60° gives about 99.6.
        /// </summary>
        public double Inductance
        {
            get
            {
                if (Math.Abs(currentRMS) < 0.1)
                {
                    return float.NaN;
                }

                calcImpedance = voltageRMS / currentRMS;

                double SinusPhaseAngle;
                SinusPhaseAngle = Math.Sin(phaseAngleRadian);

                double value = calcImpedance * SinusPhaseAngle;
                return Math.Abs(value);
            }
        }

        public double Impedans
        {
            get
            {
                if (Math.Abs(currentRMS) < 0.1)
                {
                    return float.NaN;
                }

                calcImpedance = voltageRMS / currentRMS;
                return Math.Abs(calcImpedance);
            }
        }

        /// <summary>
        /// Has no current guard: with no phase set the radian value is 0 and this returns 1.
        /// </summary>
        public double CosPhi
        {
            get
            {
                return Math.Cos(phaseAngleRadian);
            }
        }

        /// <summary>
        /// Abs keeps the result non-negative for angles past 90°; for example, 120° gives
        /// |V·I·(-0.5)|.
        /// </summary>
        public double PPower
        {
            get
            {
                if (typeAcDcCurrent != 0 && typeAcDcVoltage != 0)
                {
                    return Math.Abs(currentDC * voltageDC);
                }

                double CosinPhaseAngle = Math.Cos(phaseAngleRadian);
                return Math.Abs(voltageRMS * currentRMS * CosinPhaseAngle);
            }
        }

        public double QPower
        {
            get
            {
                double SinusPhaseAngle = Math.Sin(phaseAngleRadian);
                return Math.Abs(voltageRMS * currentRMS * SinusPhaseAngle);
            }
        }

        /// <summary>
        /// The product itself ignores the angle, yet an invalid angle still gives NaN here,
        /// matching the angle-based values, which become NaN through their arithmetic.
        /// </summary>
        public double SPower
        {
            get
            {
                if (double.IsNaN(phaseAngleRadian) || double.IsInfinity(phaseAngleRadian))
                {
                    return double.NaN;
                }

                return Math.Abs(voltageRMS * currentRMS);
            }
        }

        public double PhaseAngle
        {
            set
            {
                this.phaseAngle = value;
                // Converts degrees to radians, so 180 becomes π; this is the only place where
                // phaseAngleRadian changes.
                this.phaseAngleRadian = phaseAngle * Math.PI * 2 / 360;
            }
            get
            {
                return this.phaseAngle;
            }
        }

        public double VoltageRMS
        {
            get
            {
                return voltageRMS;
            }
            set
            {
                voltageRMS = value;
            }
        }

        /// <summary>
        /// Float view of voltageRMS, used for display messages and the frozen snapshot.
        /// </summary>
        public float VoltageAC
        {
            get
            {
                return (float)voltageRMS;
            }
        }

        public double CurrentRMS
        {
            get
            {
                return currentRMS;
            }
            set
            {
                currentRMS = value;
            }
        }

        public float CurrentAC
        {
            get
            {
                return (float)currentRMS;
            }
        }
    }
}
