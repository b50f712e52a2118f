using System;
using System.Collections.Generic;
using System.Linq;
using SverkerDLL;

namespace SverkerUtils.hmi
{
    /// <summary>
    /// Range, AC/DC and calibration settings for one meter. Most setters write through to the
    /// machine configuration at once.
    /// </summary>
    public class VAMSettings
    {
        const string AM_RANGE_LOW = "0-1A";
        const string AM_RANGE_AUTO = "AUTO";

        public enum Meter { Voltmeter, Ampmeter };
        public enum measType { AC, DC };

        Meter meter;
        measType _measType;

        public ISverkerHal HAL;
        IMachineConfig MachineConfig;

        // Labels displayed in the RangeMenu
        List<string> VRangeLabels = new List<string>() {    /* the order mirrors VRangeIx */
			AM_RANGE_AUTO,      
			"0-1V", 
			"1-9V", 
			"9-90V", 
			"90-900V" };

        List<string> ARangeLabels = new List<string>() {	/* the order mirrors ARangeIx */
			AM_RANGE_AUTO, 
			AM_RANGE_LOW };

        List<string> LogicAMRangeOrder = new List<string> {		/* The logic range order */
			AM_RANGE_AUTO, 
			AM_RANGE_LOW };

        /// <summary>
        /// Maps a menu position to a hardware range; position 1 selects R4, so the label order and
        /// this list must stay aligned.
        /// </summary>
        List<VamRange> LogicRangeOrder = new List<VamRange> {		/* The logic range order */
			VamRange.Auto,
			VamRange.R4,
			VamRange.R1,
			VamRange.R2,
			VamRange.R3
		};

        public measType MeasType
        {
            get { return this._measType; }
            set
            {
                this._measType = value;

                // The voltmeter and the ammeter keep separate AC flags, so only the one for this
                // meter changes.
                if (meter == Meter.Voltmeter)
                {
                    MachineConfig.VoltmeterAcMode = (value == measType.AC);
                }
                else
                {
                    MachineConfig.AmpmeterAcMode = (value == measType.AC);
                }
            }
	    }

        public int VRangeIx
        {
            get
            {
                int iRange = 0;

                if (meter == Meter.Voltmeter)
                {
                    // Scans the whole list without breaking; if the range is not found, the index
                    // stays 0, which is Auto.
                    for (int i = 0; i < LogicRangeOrder.Count; i++)
                    {
                        if (LogicRangeOrder[i] == MachineConfig.VoltmeterRange)
                        {
                            iRange = i;
                        }
                    }
                }

                return iRange;
            }
            set
            {
                // Setting a range has no effect on the ammeter.
                if (meter == Meter.Voltmeter )
                {
                    // Out-of-range indexes wrap to 0 (Auto), which lets the range button cycle by
                    // adding one each time.
                    if( value >= LogicRangeOrder.Count ){
                        value = 0;
                    }

                    MachineConfig.VoltmeterRange = LogicRangeOrder[value];
                    // The range is pushed to the hardware as soon as it is selected.
                    HAL.SetVoltMeterRange(MachineConfig.VoltmeterRange);
                }
            }
        }

        int aix = 0;
        
        public int ARangeIx
        {
            get{ return aix; }
            set
            {
                // The ammeter index wraps the same way, giving two states: 0 for Auto and 1 for
                // the 0-1A range.
                if (value >= LogicAMRangeOrder.Count)
                {
                    value = 0;
                }

                aix = value;
                
                // The low ammeter range shows four decimals; Auto shows three.
                if (aix > 0)
                {
                    MachineConfig.AmFormat = "F4";
                }
                else
                {
                    MachineConfig.AmFormat = "F3";
                }
            }
        }

        // Returns the range as an e.g. "0-1V" string, suitable for display in the
        // UI.
        public string VRangeText
        {
            get
            {
                string text = "";
           
                if( VRangeIx >= 0 && VRangeIx < this.VRangeLabels.Count) {
                    text = this.VRangeLabels[this.VRangeIx];
                }

                return text;
            }
        }

        // Returns the range as an e.g. "0-1A" string, suitable for display in the
        // UI.
        public string ARangeText
        {
            get
            {
                string text = "";

                if (ARangeIx >= 0 && ARangeIx < this.ARangeLabels.Count)
                {
                    text = this.ARangeLabels[this.ARangeIx];
                }

                return text;
            }
        }

        // True if these settings are for the voltmeter
        public bool Voltmeter
        {
            get { return meter == Meter.Voltmeter; }
            
        }

        // True if these settings are for the ampmeter
        public bool Ampmeter
        {
            get{ return !Voltmeter; }
        }

        /// <summary>
        /// Get step-by-step Calibration flag
        /// </summary>
        bool _autoCalib = false;
        public bool AutoCalibrate
        {
            get { return this._autoCalib; }
            set
            {
               
                this._autoCalib = value;

                if (meter == Meter.Voltmeter)
                {
                    MachineConfig.VoltmeterAutoCalib = value;
                }
                else
                {
                    MachineConfig.AmpmeterAutoCalib = value;
                }
            }
        }

        // True if the measurment should be on hold when the device trips
        public bool HoldOnTrip { get; set; }

        // True if the measurement should be on hold when the device stops (both in MAN or AUTO mode) 
        public bool HoldOnStop { get; set; }

        public VAMSettings(Meter m, ISverkerHal hal, IMachineConfig mc)
        {
            meter = m;
            HAL = hal;
            MachineConfig = mc;

            // Reads the initial AC/DC state from the flag for this meter; a false flag means DC.
            this._measType = ((meter == Meter.Voltmeter && !MachineConfig.VoltmeterAcMode)
                        || (meter == Meter.Ampmeter && !MachineConfig.AmpmeterAcMode)) ? 
                        measType.DC : measType.AC;

            // Step by step calibration, or automatic
            this._autoCalib = (meter == Meter.Voltmeter) ? MachineConfig.VoltmeterAutoCalib : MachineConfig.AmpmeterAutoCalib;

            this.HoldOnTrip = false;
            this.HoldOnStop = false;
        }

       

       
    }
}
