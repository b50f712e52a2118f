/*
 * Presents one voltmeter or ampmeter VAMSettings object to a configuration panel and forwards its
 * button clicks, which toggle AC/DC, step to the next range or start a board calibration. Clicks
 * that change a shown text raise that property's notification, while the checkbox setters write
 * through to the settings without one. Whether trip hold and stop hold are offered is fixed at
 * construction, and the one-argument constructor offers neither.
 */
using System;
using System.Collections.Generic;
using GardeRix.logic;
using SverkerDLL;
using System.Windows.Forms;
using Languages;

namespace SverkerUtils.hmi
{
    public class VAMConfigViewModel : NotifyPropertyChanged
    {

        List<String> TypeOptions;
        VAMSettings Settings;
        bool EnableTripHold = true;
        bool EnableStopHold = true;


        public VAMConfigViewModel(VAMSettings settings)
            : this(settings, false, false)
        {
           
        }

        /// <summary>
        /// Constructer
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="enableTripHold"></param>
        /// <param name="enableStopHold"></param>
        public VAMConfigViewModel(VAMSettings settings, bool enableTripHold, bool enableStopHold)
        {

            // The order must match measType, since TypeText indexes this list with the enum value:
            // AC is 0, DC is 1.
            TypeOptions = new List<string>() { 
            Translate.T("AC"),
            Translate.T("DC")
            };

            this.Settings = settings;
            EnableTripHold = enableTripHold;
            EnableStopHold = enableStopHold;
        }

        public string TypeLabel
        {
            get {
                return this.Settings.Voltmeter ? Translate.T("Type U(V):") : Translate.T("Type I(A):"); }
        }

        public bool RangeAvail
        {
            get { return true; }
        }

        public bool TripHoldAvail
        {
            get { return EnableTripHold; }
        }
        public bool StopHoldAvail
        {
            get { return EnableStopHold; }
        }

        public string TypeText
        {
            get
            {
                return this.TypeOptions[(int)this.Settings.MeasType];
            }
        }

        public string RangeText
        {
            get
            {
                return this.Settings.Voltmeter ? this.Settings.VRangeText : this.Settings.ARangeText;
            }
        }

        public bool AutoCalib
        {
            get
            {
                return this.Settings.AutoCalibrate;
            }
            set
            {
                this.Settings.AutoCalibrate = value;
            }
        }

        public bool TripHold
        {
            get
            {
                return this.Settings.HoldOnTrip;
            }
            set
            {
                this.Settings.HoldOnTrip = value;
            }
        }

        public bool StopHold
        {
            get
            {
                return this.Settings.HoldOnStop;
            }
            set
            {
                this.Settings.HoldOnStop = value;
            }
        }

        public void TypeButtonClick()
        {
            // Toggle AC/DC setting
            this.Settings.MeasType = this.Settings.MeasType == VAMSettings.measType.AC ? 
                VAMSettings.measType.DC : 
                VAMSettings.measType.AC;

            OnPropertyChanged("TypeText");
        }

        public void RangeButtonClick()
        {
            if (Settings.Voltmeter)
            {
                // The VRangeIx setter wraps past the last range, so from index 4 (90-900V) the
                // next click goes to 0 (AUTO).
                Settings.VRangeIx += 1;
                OnPropertyChanged("RangeText");
            }
            else
            {
                // ARangeIx has two ranges, so clicks alternate between AUTO (0) and 0-1A (1), with
                // 2 wrapping to 0.
                Settings.ARangeIx += 1;
                OnPropertyChanged("RangeText");
            }
        }

        public void CalibButtonClick()
        {
            // Calibrates through the HAL held by the settings, passing that HAL's own IO.
            Settings.HAL.CalibrateBoard(Settings.HAL.IO);
        }
    }
}
