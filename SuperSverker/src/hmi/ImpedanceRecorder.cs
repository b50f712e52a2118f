/*
 * Copies an impedance test between the live session and a saved recording, in both directions.
 * Register adds factory creators under the "IMPE" key for the ImpSet settings section and the
 * ImpRes result section. Saving fills the recording's sections from Session.Test and then marks
 * that test read-only and clean. Loading builds a fresh ImpedanceTest from the recording, with
 * fixed defaults for missing nullable values, and installs it only if Session.IsValid accepts it.
 * Points in Sequences and Pulses are copied index by index in both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SuperSverker.logic.Sessions;

using SuperSverker.logic.Report;

namespace SuperSverker.hmi
{
    public class ImpedanceRecorder : IRecorder
    {
        /// <summary>
        /// The session whose Test is read when saving and replaced when loading.
        /// </summary>
        private SuperSverker.logic.Sessions.SessionImpedance Session;
        public ImpedanceRecorder(SuperSverker.logic.Sessions.SessionImpedance session)
        {
            Session = session;
        }
        /// <summary>
        /// Both creators use "IMPE", the same key that BaseSaveSettings writes to rec.Instrument,
        /// so the settings and result sections share one instrument key.
        /// </summary>
        public static void Register()
        {
            RecSectionFactory.AddCreator("IMPE", typeof(RecSettings), new CreateTransferableSection(CreateSettings));
            RecSectionFactory.AddCreator("IMPE", typeof(RecResult), new CreateTransferableSection(CreateResult));
        }

        public static RecSettings CreateSettings()
        {
            return new ImpSet();
        }
        public static RecResult CreateResult()
        {
            return new ImpRes();
        }
        /// <summary>
        /// Settings are written before results; rec.RecResult must be an ImpRes, or the cast gives
        /// null and the first point write fails.
        /// </summary>
        public void BaseSaveRecording(Recording rec)
        {
            BaseSaveSettings(rec);
            ImpRes res = rec.RecResult as ImpRes;
            SuperSverker.logic.Sessions.ImpedanceResults Results = Session.Test.Results;
            SaveImpedancePoints(Results.Sequences, res.Sequence);
            SaveImpedancePoints(Results.Pulses, res.Pulse);
            // After the snapshot is stored, the live test is locked against edits and no longer
            // counts as having unsaved changes.
            Session.Test.ReadOnly = true;
            Session.Test.Dirty = false;
        }
        /// <summary>
        /// Loops over src.Count and writes res[i] for each index, so res must yield an entry at
        /// every index from 0 to src.Count - 1.
        /// </summary>
        private void SaveImpedancePoints(System.ComponentModel.BindingList<SuperSverker.logic.Sessions.ImpedancePoint> src, DynamicList<ImpResTrip> res)
        {
            for (int i = 0; (i < src.Count); i++)
            {
                SuperSverker.logic.Sessions.ImpedancePoint p = src[i];
                res[i].FaultType = p.FaultType;
                // A point with no trip leaves TripTime and Source as the entry already holds them;
                // on load, a null TripTime is read back as no trip.
                if (p.Trip != null)
                {
                    res[i].TripTime = p.Trip.Time;
                    res[i].Source = p.Trip.Source;
                }
                res[i].Zl.Complex = p.Zl;
            }
        }
        /// <summary>
        /// Requires rec.RecSettings to be an ImpSet; the scalar settings are copied one to one,
        /// then the binary inputs and the ratio and complex values.
        /// </summary>
        public void BaseSaveSettings(Recording rec)
        {
            rec.Instrument = "IMPE";

            ImpSet stg = rec.RecSettings as ImpSet;
            SuperSverker.logic.Sessions.ImpedanceSettings Settings = Session.Test.Settings;

            stg.Uref = Settings.Uref;
            stg.UrefFrequency = Settings.UrefFrequency;
            stg.UrefMagnitude = Settings.UrefMagnitude;
            stg.UrefPhase = Settings.UrefPhase;
            stg.Ratios = Settings.Ratios;
            stg.Frequency = Settings.Frequency;
            stg.Phases = Settings.Phases;
            stg.Umax = Settings.Umax;
            stg.Upe = Settings.Upe;
            stg.Goofy = Settings.Goofy;
            stg.I2 = Settings.I2;
            stg.Imax = Settings.Imax;
            stg.PrefaultTime = Settings.PrefaultTime;
            stg.TestMethod = Settings.TestMethod;
            stg.Zs = Settings.Zs;
            stg.Uf = Settings.Uf;
            stg.If = Settings.If;
            stg.FaultType = Settings.FaultType;
            stg.GCMode = Settings.GCMode;
            // The time values are stored rounded to three decimals, for example 0.12345 becomes
            // 0.123.
            stg.MaxTime = Math.Round(Settings.MaxTime, 3);
            stg.OffDelay = Math.Round(Settings.OffDelay, 3);
            stg.PostFault = Math.Round(Settings.PostFault, 3);
            stg.ZeroVoltage = Math.Round(Settings.ZeroVoltage, 3);
            for (int i = 0; i < Settings.BinaryInputs.Count; i++)
            {
                SuperSverker.logic.Sessions.BinaryInput b = Settings.BinaryInputs[i];
                // BI_Response is set to Trip on every pass, so it ends as Trip whenever at least
                // one binary input exists and is left unchanged when there are none.
                stg.Bi.BI_Response = BI_Settings.BI_ACTION.Trip;
                stg.Bi[i].Nr = b.Number;
                stg.Bi[i].Status = (b.On) ? BI.STATUS.On : BI.STATUS.Off;
                // Any sense other than BI_LevelActiveHigh is stored as Low.
                stg.Bi[i].Sense = (b.Sense == SverkerDLL.Sense.BI_LevelActiveHigh) ? BI.SENSE.High : BI.SENSE.Low;
                SuperSverker.logic.Report.BI.DIRECTION d = SuperSverker.logic.Report.BI.DIRECTION.Undefined;
                // A change value outside the three cases is stored as Undefined, and loading turns
                // that into default(SverkerDLL.Change).
                switch (b.Change)
                {
                    case SverkerDLL.Change.BOTH: d = BI.DIRECTION.CloseOrOpen; break;
                    case SverkerDLL.Change.CLOSE: d = BI.DIRECTION.Close; break;
                    case SverkerDLL.Change.OPEN: d = BI.DIRECTION.Open; break;
                    default: d = BI.DIRECTION.Undefined; break;
                }
                stg.Bi[i].Direction = d;
                stg.Bi[i].Threshold = (int)b.Threshold;
                stg.Bi[i].Hysteresis = (int)b.Hysteresis;
                // The filter time is stored in whole milliseconds, and the cast truncates, so
                // 0.0157 s becomes 15.
                stg.Bi[i].Filter = (int)(b.Time * 1000);
            }

            stg.CT.Ratio = Settings.CT;
            stg.VT.Ratio = Settings.VT;
            stg.Ih.Complex = Settings.Ih;
            stg.K.Complex = Settings.K;
            stg.Zl.Complex = Settings.Zl;
            stg.S.Siemens = Settings.S;
        }

        public void RecordingHasBeenSaved()
        {
        }

        /// <summary>
        /// Builds a separate test instead of changing Session.Test, so a recording that fails
        /// validation leaves the current test as it was.
        /// </summary>
        public void LoadRecording(Recording rec)
        {
            ImpedanceTest test = new ImpedanceTest();
            SuperSverker.logic.Sessions.ImpedanceSettings Settings = test.Settings;
            SuperSverker.logic.Sessions.ImpedanceResults Results = test.Results;


            ImpRes res = rec.RecResult as ImpRes;
            ImpSet stg = rec.RecSettings as ImpSet;

            // Missing values take fixed defaults, for example an absent Frequency gives 50 and
            // absent Phases gives 3.
            Settings.Uref = stg.Uref ?? false;
            Settings.UrefFrequency = stg.UrefFrequency ?? 50;
            Settings.UrefMagnitude = stg.UrefMagnitude ?? 0;
            Settings.UrefPhase = stg.UrefPhase ?? 0;
            Settings.Ratios = stg.Ratios ?? false;
            Settings.Frequency = stg.Frequency ?? 50;
            Settings.Phases = stg.Phases ?? 3;
            Settings.Umax = stg.Umax ?? 63;
            Settings.Upe = stg.Upe ?? 17;
            Settings.Goofy = stg.Goofy ?? false;
            Settings.I2 = stg.I2 ?? false;
            Settings.Imax = stg.Imax ?? 1;
            Settings.PrefaultTime = stg.PrefaultTime ?? 1;
            // TestMethod, FaultType and GCMode are copied as they are, with no fallback.
            Settings.TestMethod = stg.TestMethod;
            Settings.Zs = stg.Zs ?? 0;
            Settings.Uf = stg.Uf ?? 0;
            Settings.If = stg.If ?? 0;
            Settings.FaultType = stg.FaultType;
            Settings.GCMode = stg.GCMode;
            Settings.MaxTime = stg.MaxTime ?? 0;
            Settings.OffDelay = stg.OffDelay ?? 0;
            Settings.PostFault = stg.PostFault ?? 0;
            Settings.ZeroVoltage = stg.ZeroVoltage ?? 0;

            // A new list replaces the default one, so only the recorded inputs appear.
            Settings.BinaryInputs = new List<SuperSverker.logic.Sessions.BinaryInput>();
            for (int i = 0; (i < stg.Bi.Count); i++)
            {
                SuperSverker.logic.Sessions.BinaryInput b = new SuperSverker.logic.Sessions.BinaryInput();
                // A missing number falls back to the 1-based position, so the third entry becomes
                // input 3.
                b.Number = stg.Bi[i].Nr ?? (i + 1);
                b.On = stg.Bi[i].Status == BI.STATUS.On;
                b.Sense = (stg.Bi[i].Sense == BI.SENSE.High) ? SverkerDLL.Sense.BI_LevelActiveHigh : SverkerDLL.Sense.BI_LevelActiveLow;
                // Undefined or any other direction keeps the default change value.
                b.Change = default(SverkerDLL.Change);
                switch (stg.Bi[i].Direction)
                {
                    case BI.DIRECTION.CloseOrOpen: b.Change = SverkerDLL.Change.BOTH; break;
                    case BI.DIRECTION.Close: b.Change = SverkerDLL.Change.CLOSE; break;
                    case BI.DIRECTION.Open: b.Change = SverkerDLL.Change.OPEN; break;
                }
                // Threshold, Hysteresis and Filter are read with .Value, which throws
                // InvalidOperationException if the recording lacks them.
                b.Threshold = stg.Bi[i].Threshold.Value;
                b.Hysteresis = stg.Bi[i].Hysteresis.Value;
                // Only the first binary input gets a minimum hysteresis of 2: a recorded 1 loads
                // as 2, while other inputs keep their recorded value.
                if (i == 0 && b.Hysteresis < 2) b.Hysteresis = 2;
                // Turns milliseconds back into seconds, so 15 becomes 0.015.
                b.Time = stg.Bi[i].Filter.Value / 1000.0;
                Settings.BinaryInputs.Add(b);
            }
            Settings.CT = stg.CT.Ratio;
            Settings.VT = stg.VT.Ratio;
            Settings.Ih = stg.Ih.Complex;
            Settings.K = stg.K.Complex;
            Settings.Zl = stg.Zl.Complex;
            Settings.S = stg.S.Siemens;

            LoadImpedancePoints(Results.Sequences, res.Sequence);
            LoadImpedancePoints(Results.Pulses, res.Pulse);
            // The loaded test is read-only and clean, the same state BaseSaveRecording leaves the
            // live test in.
            test.ReadOnly = true;
            test.Dirty = false;

            // On rejection the user is shown a generator configuration mismatch, passing along the
            // recorded Uref flag.
            if (Session.IsValid(test))
            {
                Session.Test = test;
            }
            else SuperSverker.hmi.applications.Application_Impedance.ShowGeneratorConfigurationMismatch(test.Settings.Uref);
        }

        /// <summary>
        /// Appends one new point per recorded entry to target, and does not clear entries that are
        /// already there.
        /// </summary>
        private void LoadImpedancePoints(System.ComponentModel.BindingList<SuperSverker.logic.Sessions.ImpedancePoint> target, DynamicList<ImpResTrip> res)
        {
            for (int i = 0; i < res.Count; i++)
            {
                ImpResTrip r = res[i];
                SuperSverker.logic.Sessions.ImpedancePoint p = new SuperSverker.logic.Sessions.ImpedancePoint();
                p.FaultType = r.FaultType;
                if (r.TripTime != null)
                {
                    // A trip is created only when TripTime is present; a missing Source becomes 0.
                    p.Trip = new Trip(r.TripTime ?? 0, r.Source ?? 0);
                }
                p.Zl = r.Zl.Complex;
                target.Add(p);
            }
        }
    }
}
