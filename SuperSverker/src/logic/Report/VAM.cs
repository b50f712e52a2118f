#region UsingDirectives

using System;

using BulkParser;

#endregion

namespace SuperSverker.logic.Report
{
    /// <summary>
    /// VAM - Volt, Amp, Meters and derivatives, from "Ohms locatiors"
    /// The class is named VAM, not VAMs, to strictly correspond with the BULK file sections
    /// </summary>

    public class VAM
    {
        #region Attributes

        private VoltMeter _voltMeter;
        private ExtMeter _ampMeter;

        // Parameters from the "Ohms Locator"

        public double? S;      // [VA]
        public double? CosPhi;
        public double? Phi;
        public double? P;      // [W]
        public double? Q;      // [VAR]
        public double? R;      // [ohm]
        public double? X;      // [ohm]
        public double? Z;      // [ohm]

        /// <summary>
        /// Reading this property creates an empty meter, which makes Transfer write a VOLTMETER
        /// section from then on.
        /// </summary>
        public VoltMeter VoltMeter { get { if (_voltMeter == null) _voltMeter = new VoltMeter(); return _voltMeter; } }
        public ExtMeter AmpMeter { get { if (_ampMeter == null) _ampMeter = new ExtMeter(); return _ampMeter; } }
        #endregion   //Attributes

        #region Properties

        /// <summary>
        /// Checks the field rather than the property so that asking does not create a meter.
        /// </summary>
        public bool HasVoltMeter { get { return ((_voltMeter != null) && _voltMeter.HasData); } }
        public bool HasAmpMeter { get { return ((_ampMeter != null) && _ampMeter.HasData); } }

        #endregion

        #region Methods

         public void Transfer(Section sec)
        {
            // The null checks run before the property is read, so an absent meter is only written
            // when it already exists.
            Recording.TransferSubSection(sec, "VOLTMETER", (_voltMeter != null), s => VoltMeter.Transfer(s));
            Recording.TransferSubSection(sec, "AMPMETER", (_ampMeter != null), s => AmpMeter.Transfer(s));

            // The last argument appears to set decimal places, two for cos phi and one for the
            // other values.
            sec.TransferItem("S", ref S, 1);
            sec.TransferItem("COSFI", ref CosPhi, 2);
            sec.TransferItem("PHI", ref Phi, 1);
            sec.TransferItem("P", ref P, 1);
            sec.TransferItem("Q", ref Q, 1);
            sec.TransferItem("R", ref R, 1);
            sec.TransferItem("X", ref X, 1);
            sec.TransferItem("Z", ref Z, 1);
        }

        #endregion

    }   //VAM

    public class ExtMeter
    {

        public enum TYPE { AC, DC, Undefined }

        /// <summary>
        /// The bracketed numbers give each field's index, 0 to 7.
        /// </summary>
        public TYPE Type = TYPE.Undefined;      // [0]
        public bool?  _AutoCalibration = null;     // [1]
        bool? _HoldOnTrip = null;         // [2]
        bool? _HoldOnStop = null;         // [3]

        public bool AutoCalibration
        {
            // A null flag reads as false, and setting false stores null so the item is left out of
            // the section.
            get { return _AutoCalibration ?? false; }
            set { _AutoCalibration = value.TrueOrNull(); }
        }

        public bool HoldOnTrip
        {
            get { return _HoldOnTrip ?? false; }
            set { _HoldOnTrip = value.TrueOrNull(); }
        }
        
        public bool HoldOnStop
        {
            get { return _HoldOnStop ?? false; }
            set { _HoldOnStop = value.TrueOrNull(); }
        }
        
        public double? DC = null; // [4]
        public double? AC = null; // [5]
        public double? Frequency = null;          // [6]
        public double? RMS = null;                // [7]




        #region Transfer to Section

        public virtual void Transfer(Section sec)
        {
            // A missing TYPE reads back as Undefined, and such a meter never reports HasData.
            sec.TransferItem("TYPE", ref Type, TYPE.Undefined);

            sec.TransferItem("AUTOCALIB", ref _AutoCalibration);
            sec.TransferItem("HOLD_ON_TRIP", ref _HoldOnTrip);
            sec.TransferItem("HOLD_ON_STOP", ref _HoldOnStop);

            sec.TransferItem("DC", ref DC, 4);
            sec.TransferItem("AC", ref AC, 4);
            sec.TransferItem("FREQUENCY", ref Frequency, 3);
            sec.TransferItem("RMS", ref RMS, 3);
        }
        #endregion

        #region Properties

        // Changed to: requring data. The only reason for the class to exist is to have meters with data.
        public bool HasData { get { return (Type == TYPE.DC && DC != null) || (Type == TYPE.AC && AC != null); } }

        #endregion
    }
 
    /// <summary>
    /// VoltMeter (V-meter) Voltage measurement of the object under test
    /// </summary>

    public class VoltMeter: ExtMeter
    {
        public enum RANGE { AUTO, MAX_1V, MAX_9V, MAX_90V, MAX_900V, Undefined }

        public RANGE Range = RANGE.Undefined;  // Redundant since the measured values are given in Volts anyway

        public override void Transfer(Section sec)
        {
            // RANGE is transferred before the shared meter items, and a missing entry reads back
            // as Undefined.
            sec.TransferItem<RANGE>("RANGE", ref Range, RANGE.Undefined);
            base.Transfer(sec);
        }

    }   // End class VoltMeter
    
}
