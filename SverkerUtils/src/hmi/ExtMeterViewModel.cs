/*
 * Turns raw meter readings into display strings for a data-bound view. Each Update call pulls
 * voltage, current, frequency and phase from the HAL in one snapshot and reads AC/DC modes and
 * range from the machine config. It formats every value through formattedValue and assigns it to a
 * property whose setter raises PropertyChanged only when the text changes. Power, resistance,
 * reactance, impedance and phase are derived from the same snapshot, in DC or AC form depending on
 * the modes. It also forwards a background colour from IOError through colorEvent and formats the
 * external timer's elapsed seconds; displayed values change only when Update runs or a caller sets
 * them.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using GardeRix.logic;
using SverkerDLL;
using System.ComponentModel;
using SverkerUtils.logic;
using Languages;
using System.Globalization;

namespace SverkerUtils.hmi
{
    public class ExtMeterViewModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Raised from Update only when IOError reports a background colour, with that colour in
        /// the event arguments.
        /// </summary>
        public event EventHandlerExtMeter colorEvent;

        /// <summary>
        /// Placeholder texts for derived quantities; Update resets every derived property to these
        /// before computing, so anything the current AC/DC mode cannot produce shows dashes.
        /// </summary>
        private const string NO_Freq 			    = "--- Hz";

        private const string NO_Phi 			    = "Ø --- °";

        private const string NO_Power 			    = "P --- W";

        private const string NO_S    			    = "S --- VA";
        private const string NO_CosPhi			    = "cosφ ---";
        private const string NO_Q			        = "Q --- var";
        private const string NO_R			        = "R --- Ohm";
        private const string NO_X			        = "X --- Ohm";
        private const string NO_Z			        = "Z --- Ohm";

        /// <summary>
        /// Sets the smallest current treated as measurable in Update: 1 gives 0.0001, any other
        /// value gives 0.001.
        /// </summary>
        public uint VAMMicroResolution { get; set; }

        /// <summary>
        /// Backing fields start as dash placeholders so the view shows something before the first
        /// Update.
        /// </summary>
        private string current	= "---";
        private string currentF	= "--- Hz";
        private string voltage	= "---";
        private string voltageF	= "--- Hz";
        private string phi		= "Ø --- °";
        private string power	= "P --- W";

        private string time     = "---";
        private bool configEnabled = true;

        private string s 				= "S --- VA";
        private string cosPhi 			= "cosφ ---";
        private string q		 		= "Q --- var";
        private string r 				= "R --- Ohm";
        private string x 				= "X --- Ohm";
        private string z 				= "Z --- Ohm";

        internal ExternalTimer Timer { get; set; }

        XTimer xt = null;
        XVAM xva = null;
        ISverkerHal HAL = null;
        IMachineConfig MachineConfig = null;
        IOError ioError = null;

        /// <summary>
        /// Builds the external timer and the IO-error helper on the same HAL that Update reads the
        /// meter values from.
        /// </summary>
        public ExtMeterViewModel(ISverkerHal hal, IMachineConfig mc, uint micro)
        {
            HAL = hal;
            MachineConfig = mc;
            Timer = new ExternalTimer(hal);
            ioError = new IOError(hal);
            VAMMicroResolution = micro;
        }

        public void Update()
        {
            // Start as NaN so any value that GetAmVm does not write formats as "---".
            double ampAc = Double.NaN;
            double ampDc = Double.NaN;
            double freqC = Double.NaN;
            double voltAc = Double.NaN;
            double voltDc = Double.NaN;
            double freqV = Double.NaN;
            double phi = Double.NaN;

            bool VoltmeterAcMode =MachineConfig.VoltmeterAcMode;
            bool AmpmeterAcMode =MachineConfig.AmpmeterAcMode;

            HAL.GetAmVm(ref ampAc, ref ampDc, ref freqC, ref voltAc, ref voltDc, ref freqV, ref phi);
            int range;

            // White is only the initial value passed by ref; colorEvent fires only when
            // GetIVamBGColor returns true, carrying the colour it wrote.
            Color bgColor = Color.White;

            if (ioError.GetIVamBGColor(ref bgColor))
            {
                if(colorEvent != null)
                colorEvent(this, new ColorEventArgs(bgColor));
            }

            // In automatic mode the range follows the live reading in the active mode: for example
            // 42 V gives range 2, 5 V gives 3, 230 V gives 1; otherwise the configured enum value
            // is cast directly.
            if (MachineConfig.VoltmeterRange == VamRange.VaRangeAutomatic)
            {
                if (VoltmeterAcMode)
                {
                    range = voltAc < 10.0 ? 3 : (voltAc < 100.0 ? 2 : 1);
                }
                else
                {
                    range = voltDc < 10.0 ? 3 : (voltDc < 100.0 ? 2 : 1);
                }
            }
            else
            {
                range = (int)MachineConfig.VoltmeterRange;
            }
            // For example VAMMicroResolution 1 gives 1/10^4 = 0.0001, so smaller currents are too
            // small to divide by for R and X.
            double minCurrent = 1.0 / Math.Pow(10, VAMMicroResolution == 1 ? 4 : 3);

            // Decimals shrink as magnitude grows: 5.1234 V uses F3 ("5.123"), 42.567 uses F2
            // ("42.57"), 230.45 uses F1 ("230.5"); any negative DC value is below 10 and uses F3.
            if (VoltmeterAcMode)
            {
                VoltageValue = formattedValue(voltAc, "V" + Languages.Translate.T(" AC"), 
                    (voltAc < 10.0? "F3" : (voltAc < 100.0?  "F2" : "F1")));   
            }
            else
            {
                VoltageValue = formattedValue(voltDc, "V" + Languages.Translate.T(" DC"), 
                    (voltDc < 10.0? "F3" : (voltDc < 100.0?  "F2" : "F1")));   
            }

            // Current precision comes from the configured AmFormat rather than from the magnitude.
            if (AmpmeterAcMode)
            {
                CurrentValue = formattedValue(ampAc, "A" + Languages.Translate.T(" AC"), MachineConfig.AmFormat);   
            }
            else
            {
                CurrentValue = formattedValue(ampDc, "A" + Languages.Translate.T(" DC"), MachineConfig.AmFormat);   
            }
            // Frequency is only shown for an AC meter; in DC mode NaN is passed so the text
            // becomes "--- Hz".
            if (VoltmeterAcMode)
            {
                VoltageFreq = formattedValue(freqV, "Hz", "F3");
            }
            else
            {
                VoltageFreq = formattedValue(Double.NaN, "Hz", "F3");
            }

            if (AmpmeterAcMode)
            {
                CurrentFreq = formattedValue(freqC, "Hz", "F3");
            }
            else
            {
                CurrentFreq = formattedValue(Double.NaN, "Hz", "F3");
            }

            // Reset first so quantities not recomputed by the branch taken below fall back to
            // placeholders.
            P 			= NO_Power;
            Phi 		= NO_Phi;
            S 	    	= NO_S;
            CosPhi 		= NO_CosPhi;
            Q 		 	= NO_Q;
            R 			= NO_R;
            X 			= NO_X;
            Z 			= NO_Z;

            // DC only when both meters are in DC mode; P is always shown, while R needs voltDc
            // (signed) above 1/10^(4-range), e.g. 0.01 for range 2, and current above minCurrent.
            if(!VoltmeterAcMode && !AmpmeterAcMode){
                P = formattedValue("P", (voltDc * ampDc), "W", "F1");
                if (voltDc > 1.0 / Math.Pow(10, 4 - range) && (Math.Abs(ampDc) > minCurrent))
                {
                    R = formattedValue("R", (voltDc / ampDc), "Ohm", "F1");
                }
                else
                {
                    R = formattedValue("R", Double.NaN, "Ohm", "F1");
                }
            }
            else if(!Double.IsNaN(phi)){
                // Phase is in radians, as the later conversion to degrees with 180/π shows.
                double cp = Math.Cos(phi);
                double sp = Math.Sin(phi);

                // The c/i suffix is chosen from the sign of phi before the wrap below, so the
                // order of these steps matters.
                CosPhi  = (VoltmeterAcMode? formattedValue("cosφ", cp, (phi < 0 ? "c" : "i"), "F2") : NO_CosPhi);

                // Wraps negative angles into 0..2π: phi = -0.5236 becomes 5.7596, shown as "Ø
                // 330.0 °", while cosφ was already shown as "cosφ 0.87 c".
                if (phi < 0)
                    phi += Math.PI * 2;

                Phi = (AmpmeterAcMode? formattedValue("Ø", (phi * 180 / Math.PI), "°", "F1") : NO_Phi);
                // P, Q and S use the AC readings; P and Q take absolute values so the sign of cos
                // or sin does not show.
                P = (formattedValue("P", Math.Abs((voltAc * ampAc) * cp), "W", "F1"));
                Q = (AmpmeterAcMode? formattedValue("Q", Math.Abs((voltAc * ampAc) * sp), "var", "F1") : NO_Q);
                S = (VoltmeterAcMode? formattedValue("S", (voltAc * ampAc), "VA", "F1") : NO_S);

                // Same guards as the DC branch, applied to the AC readings before dividing for R
                // and X.
                if ((Math.Abs(ampAc) > minCurrent) && (voltAc > 1.0 / Math.Pow(10, 4 - range)))
                {
                    R = formattedValue("R", Math.Abs((voltAc / ampAc) * cp), "Ohm", "F1");
                    X = formattedValue("X", Math.Abs((voltAc / ampAc) * sp), "Ohm", "F1");
                }
                else
                {
                    R = formattedValue("R", Double.NaN, "Ohm", "F1");
                    X = formattedValue("X", Double.NaN, "Ohm", "F1");
                }
                // Z is formatted without the guard: a zero current gives infinity, shown as +OL or
                // -OL, and 0/0 gives NaN, shown as "---".
                Z 	    = formattedValue("Z", (voltAc / ampAc), "Ohm", "F1");
            }

            if (Timer != null)
            {
                // Elapsed timer seconds with three decimals.
                TimeValue = formattedValue(Timer.Time.TotalSeconds, "s", "F03");
            }
        }

        private void xtimer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("TimeValue");
            OnPropertyChanged("TimeFreezed");
        }

        private void tvam_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Overload for values without a leading label.
        /// </summary>
        private string formattedValue(double value, string unit, string format) {
            return formattedValue(null, value, unit, format);
        }

        /// <summary>
        /// Maps special values before formatting: NaN to "---" and the infinities to "-OL"/"+OL";
        /// e.g. ("R", 12.345, "Ohm", "F1") gives "R 12.3 Ohm", and a null label omits the label and
        /// its space.
        /// </summary>
        private string formattedValue(string label, double value, string unit, string format)
        {
            string v;
            if (Double.IsNaN(value)) {
                v = "---";
            } else if (Double.IsNegativeInfinity(value)) {
                v = "-OL";
            } else if (Double.IsPositiveInfinity(value)) {
                v = "+OL";
            } else {
                // Invariant culture keeps the decimal point a '.' regardless of the machine's
                // locale.
                v = value.ToString(format, CultureInfo.InvariantCulture);
            }
            return (label != null ? label + " " : "") + v + " " + unit; 
        }

        #region properties

        public bool ConfigEnable {
            get { return configEnabled; }
            set { configEnabled = value; OnPropertyChanged("ConfigEnable"); }
        }

        public string TimeHeader
        {
            get { return Translate.T("Ext. Timer"); }
        }

        /// <summary>
        /// Like the other value setters, this ignores equal strings so repeated Update calls with
        /// unchanged text raise no PropertyChanged.
        /// </summary>
        public string TimeValue
        {
            get { return time; }
            set {
                if (time.Equals(value))
                    return;
                time = value;
                OnPropertyChanged("TimeValue");
            }
        }

        public bool TimeFreezed {
            get; private set;
        }

        public string VoltageHeader
        {
            get { return Translate.T("Voltage "); }
        }

        public string VoltageValue
        {
            get { return voltage; }
            set {
                if (voltage.Equals(value))
                    return;
                voltage = value;
                OnPropertyChanged("VoltageValue");
            }
        }

        public string VoltageFreq
        {
            get { return voltageF; }
            set {
                if (voltageF.Equals(value))
                    return;
                voltageF = value;
                OnPropertyChanged("VoltageFreq");
            }
        }

        public string CurrentValue
        {
            get { return current; }
            set
            {
                if (current.Equals(value))
                    return;
                current = value;
                OnPropertyChanged("CurrentValue");
            }
        }

        public string CurrentFreq
        {
            get { return currentF; }
            set {
                if (currentF.Equals(value))
                    return;
                currentF = value;

                OnPropertyChanged("CurrentFreq");
            }
        }

        public string P
        {
            get{
                return power;
            }
            set{
                if(power.Equals(value))
                    return;
                power = value;
                OnPropertyChanged("P");
            }
        }

        public string Phi
        {
            get { return phi; }
            set {
                if (phi.Equals(value))
                    return;
                phi = value;
                OnPropertyChanged("Phi");
            }
        }

        public bool VoltageFreezed {
            get { return false; }
        }

        public string CurrentHeader
        {
            get { return Translate.T("Current "); }
        }

        public bool CurrentFreezed {
            get { return false; }
        }

        public string S 				
        {
            get { return s; }
            set {
                if(s.Equals(value))
                    return;
                s = value;
                OnPropertyChanged("S");
            }
        }

        public string CosPhi 			
        {
            get { return cosPhi; }
            set{
                if(cosPhi.Equals(value))
                    return;
                cosPhi = value;
                OnPropertyChanged("CosPhi");
            }
        }

        public string Q		 		
        {
            get { return q; }
            set {
                if(q.Equals(value))
                    return;
                q = value;
                OnPropertyChanged("Q");
            }
        }

        public string R 				
        {
            get { return r; }
            set
            {
                if (r.Equals(value))
                    return;
                r = value;
                OnPropertyChanged("R");
            }
        }

        public string X 				
        {
            get { return x; }
            set {
                if (x.Equals(value))
                    return;
                x = value;
                OnPropertyChanged("X");
            }
        }

        public string Z 				
        {
            get { return z; }
            set {
                if (z.Equals(value))
                    return;
                z = value;
                OnPropertyChanged("Z");
            }
        }

        public string UFreqHeader 	
        {
            get { return Translate.T("U Freq "); }
        }

        public string IFreqHeader 	
        {
            get { return Translate.T("I Freq "); }
        }
        #endregion properties
    }

    /// <summary>
    /// Carries the background colour from Update to colorEvent subscribers in the public field
    /// bgColor.
    /// </summary>
    public class ColorEventArgs : EventArgs
    {
        public Color bgColor;

        public ColorEventArgs(Color color)
        {
            bgColor = color;
        }
    }
}
