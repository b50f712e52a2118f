/*
 * Describes the stored test settings: a list of States, each with generator outputs and
 * binary-input (BI) settings, plus optional reference-curve data. Nearly every type implements
 * Transfer, mapping its fields to keys of a BulkParser section. DynamicList supplies the
 * numbered-subsection scheme (LABEL[0], LABEL[1], ...) and grows itself while loading. The Equals
 * methods compare a chosen subset of fields element by element and by position, so two lists
 * holding the same items in a different order are unequal.
 */
using System;
using System.Collections.Generic;
using BulkParser;

namespace SuperSverker.logic.Report
{
	public class StorableSettings : RecSettings, TransferableSection
    {
        public enum DC_OUT_STATUS { Off = 0, On, Undefined };
        public string Mode;
        public DC_OUT_STATUS DC_Out;
        public Double? DC_Voltage;
        public DynamicList<State> States;
        
        public Double? RMS_Voltage_Limit;
        public Double? RMS_Current_Limit;
        /// <summary>
        /// Created in the constructor, so the REFERENCEGRAPHDATA subsection's create condition is
        /// true unless this is later set to null.
        /// </summary>
        private ReferenceGraphData _referenceGraphData;

        // Backwards compatibility
        public ReferenceGraphData ReferenceGraphData
        {
            get
            {
                if (_referenceGraphData == null)
                    _referenceGraphData = new ReferenceGraphData();
                return _referenceGraphData;
            }
            set
            {
                _referenceGraphData = value;
            }
        }
        // end backwards compatibility

        public bool Equals(RecSettings rs)
        {
            // Throws when rs is not a StorableSettings. Only the States are compared: equal count,
            // then each State in order.
            StorableSettings s = (StorableSettings)rs;

            if (s.States.Count == States.Count)
            {
                for (int i = 0; i < States.Count; ++i)
                    if (!States[i].Equals(s.States[i]))
                        return false;
                return true;
            }
            else
            {
                return false;
            }
        }


        public StorableSettings()
        {
            States = new DynamicList<State>();
            ReferenceGraphData = new ReferenceGraphData();
            DC_Out = DC_OUT_STATUS.Undefined;
        }

        /// <summary>
        /// The scalar items go first. States follow as STATE[n] subsections written directly in
        /// this section, then the reference graph subsection.
        /// </summary>
        public void Transfer(Section sec)
        {
            sec.TransferItem("MODE", ref Mode);
            sec.TransferItem("DC_OUT", ref DC_Out, DC_OUT_STATUS.Undefined);
            sec.TransferItem("DC_VOLTAGE", ref DC_Voltage);
            sec.TransferItem("RMS_VOLTAGE_LIMIT", ref RMS_Voltage_Limit);
            sec.TransferItem("RMS_CURRENT_LIMIT", ref RMS_Current_Limit);

            States.Transfer(sec, "STATE");
            Recording.TransferSubSection(sec, "REFERENCEGRAPHDATA",
                                         _referenceGraphData != null, ReferenceGraphData.Transfer);
        }
    }

    /// <summary>
    /// One step of a test sequence: its timing, binary-output state, generator values and
    /// binary-input handling.
    /// </summary>
    public class State : TransferableSection
    {
        public enum BO_STATUS { Off = 0, On, Unavailable };

        public string Name;
        public Int32? MaxDuration;
        public Int32? OffDelay;
        public BO_STATUS BO;
        public Generator_Settings Generators;
        public BI_Settings Bi { get; private set; }


        /// <summary>
        /// Compares MaxDuration, OffDelay, BO, the BI settings and the generators by position. Name
        /// does not take part. Nullable fields compare equal when both are null.
        /// </summary>
        public bool Equals(State s)
        {
            if (s.MaxDuration == MaxDuration && s.OffDelay == OffDelay && s.BO == BO && Bi.Equals(s.Bi))
            {
                Generator_Settings _gs = s.Generators;
                if (_gs.Count == Generators.Count)
                {
                    for (int i = 0; i < Generators.Count; ++i)
                        if (!Generators[i].Equals(s.Generators[i]))
                            return false;
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// BI_Response starts Undefined, which keeps the BI_SETTINGS subsection from being written
        /// until a response is chosen.
        /// </summary>
        public State()
        {
            BO = BO_STATUS.Unavailable;
            Generators = new Generator_Settings();
            Bi = new BI_Settings();
            Bi.BI_Response = BI_Settings.BI_ACTION.Undefined;
            Bi.BI_Timeout = BI_Settings.NO_TRIP_ACTION.Undefined;
        }
        public void Transfer(Section stateSec)
        {
            stateSec.TransferItem("NAME", ref Name);
            stateSec.TransferItem("MAX_DURATION", ref MaxDuration);
            stateSec.TransferItem("OFF_DELAY", ref OffDelay);
            stateSec.TransferItem("BO", ref BO, BO_STATUS.Unavailable);

            // Writes or reads the GENERATORS subsection inside this state's section, not at the
            // level of StorableSettings.
            Generators.Transfer(stateSec);

            // The subsection is created only when BI_Response is set. When loading, an existing
            // BI_SETTINGS subsection is still read.
            Recording.TransferSubSection(stateSec, "BI_SETTINGS",
                                         (Bi.BI_Response != BI_Settings.BI_ACTION.Undefined), Bi.Transfer);
        }
    }

    public class ReferenceGraphData : TransferableSection
    {
        public string Measured;
        private Curves _curves;

        public Curves Curves
        {
            get
            {
                if (_curves == null)
                    _curves = new Curves();
                return _curves;
            }
            set
            {
                _curves = value;
            }
        }

        public void Transfer(Section sec)
        {
            sec.TransferItem("MEASURED", ref Measured);
            // CURVES is written only when a Curves object exists. When loading, the delegate's
            // call to the Curves getter creates one.
            Recording.TransferSubSection(sec, "CURVES", _curves != null, delegate(Section s) { Curves.Transfer(s); });
        }
    }

    public class Curves : TransferableSection
    {
        public DynamicList<Curve> Curve;

        public bool Equals(Curves curvesSec)
        {
            return false;
        }

        public Curves()
        {
            Curve = new DynamicList<Curve>();
        }

        public void Transfer(Section sec)
        {
            Curve.Transfer(sec, "CURVE");
        }
    }

    public class Curve : TransferableSection
    {
        public hmi.tools.Diagram.ReferenceCurveType Type;
        public Double? I_Set;
        public Double? TimeMultiplier;
        public Double? DefTime;
        public Double? MinTime;
        /// <summary>
        /// Compares Type, I_Set, TimeMultiplier and DefTime. MinTime does not take part.
        /// </summary>
        public bool Equals(Curve curveSec)
        {
            return curveSec.I_Set == I_Set && curveSec.TimeMultiplier == TimeMultiplier && curveSec.DefTime == DefTime
                   && curveSec.Type == Type;
        }

        /// <summary>
        /// The numeric fields start at 0 rather than null, and Type starts at None.
        /// </summary>
        public Curve()
        {
            Type = hmi.tools.Diagram.ReferenceCurveType.None;
            I_Set = 0;
            TimeMultiplier = 0;
            DefTime = 0;
            MinTime = 0;
        }

        public void Transfer(Section sec)
        {
            sec.TransferItem("TYPE", ref Type, hmi.tools.Diagram.ReferenceCurveType.None);
            sec.TransferItem("I_SET", ref I_Set);
            sec.TransferItem("TM", ref TimeMultiplier);
            sec.TransferItem("DEFTIME", ref DefTime);
            sec.TransferItem("MINTIME", ref MinTime);
        }
    }

    /// <summary>
    /// List of transferable sections whose indexer grows the list by one when asked for the next
    /// free slot. That growth is what lets Transfer rebuild a list from LABEL[n] subsections during
    /// loading.
    /// </summary>
    public class DynamicList<T> : System.Collections.Generic.List<T>
        where T : TransferableSection, new()
    {
        /// <summary>
        /// Cursor for MoveNext, Reset and Current. It is separate from any foreach enumerator.
        /// </summary>
        private int _pos;

        public DynamicList()
        {
            _pos = 0;
        }

        /// <summary>
        /// Reading index == Count appends a new T and returns it; reading beyond that returns
        /// default(T) without adding. With Count 2, this[2] creates a third item, and this[3]
        /// returns default.
        /// </summary>
        public new T this[int index]
        {
            get
            {
                if (index == Count)
                    Add(new T());
                if (Count > index)
                    return base[index];
                else
                    return default(T);
            }

            // Null values are ignored. Any index at or past Count appends at the end rather than
            // at that index: with Count 2, this[5] = x stores x at index 2.
            set
            {
                if (value != null)
                {
                    if (Count <= index)
                        Add(value);
                    else
                        base[index] = value;
                }
            }
        }

        public void Delete(int ix)
        {
            RemoveAt(ix);
        }

        /// <summary>
        /// Advances before testing. Current reads item 0 before the first call, and after the last
        /// item MoveNext returns false.
        /// </summary>
        public bool MoveNext()
        {
            _pos++;
            return _pos < Count;
        }

        public void Reset()
        {
            _pos = 0;
        }

        /// <summary>
        /// When _pos equals Count, reading Current appends a new item through the indexer.
        /// </summary>
        public T Current { get { return this[_pos]; } }

        /// <summary>
        /// Walks LABEL[0], LABEL[1], ... until LoadSubSection returns null. Creation is requested
        /// only for indexes below Count, so saving three items writes exactly three subsections.
        /// When loading, each found subsection at no == Count appends a fresh T that the subsection
        /// then fills.
        /// </summary>
        public void Transfer(Section sec, string label)
        {
            int no = 0;
            Section sub;
            while ((sub = sec.LoadSubSection(label + "[" + no.ToString() + "]", no < Count)) != null)
                this[no++].Transfer(sub);
        }
    }

    /// <summary>
    /// A list of BI entries plus the response on trip and the action on timeout, kept together in a
    /// BI_SETTINGS subsection.
    /// </summary>
    public class BI_Settings : DynamicList<BI>
    {
        public enum BI_ACTION { None = 0, Trip, Next, Undefined }
        public enum NO_TRIP_ACTION { None = 0, Stop, Next, Undefined }
        public BI_ACTION BI_Response;
        public NO_TRIP_ACTION BI_Timeout;

        public BI_Settings()
        {
            BI_Response = BI_ACTION.Undefined;
        }

        /// <summary>
        /// Requires the same BI_Response and count, then compares the entries by position from last
        /// to first. BI_Timeout does not take part.
        /// </summary>
        public bool Equals(BI_Settings b)
        {
            if (b.BI_Response == BI_Response && b.Count == Count)
            {
                for (int i = Count; i > 0; --i)
                    if (!this[i - 1].Equals(b[i - 1]))
                        return false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the two actions as items, then each BI entry as a BI[n] subsection through the
        /// inherited list Transfer.
        /// </summary>
        public new void Transfer(Section sec)
        {
            sec.TransferItem("RESPONSE", ref BI_Response, BI_ACTION.Undefined);
            sec.TransferItem("TIMEOUT", ref BI_Timeout, NO_TRIP_ACTION.Undefined);
            Transfer(sec, "BI");
        }
    }

    public class BI : TransferableSection
    {
        public enum STATUS { Off = 0, On, Undefined };
        // High and Low are the impedance screens' names: a contact reads high, a voltage low.
        public enum SENSE { Contact = 0, Voltage, Undefined, High = Contact, Low = Voltage };
        public enum DIRECTION { Close = 0, Open, CloseOrOpen, Undefined };
        public enum AND { No = 0, Yes, Undefined };
        public enum TRIP { No = 0, Yes, Undefined };
        public enum BI_EVENT_TYPE { Trip = 0, Event, Timeout, Stop, Start, Undefined };
        public Int32? Nr;
        public STATUS Status;
        public SENSE Sense;
        public DIRECTION Direction;
        public Int32? Filter;
        public Int32? Threshold;
        public Int32? Hysteresis;
        public AND And;
        public TRIP Trip;

        public BI()
        {
            Status = STATUS.Undefined;
            Sense = SENSE.Undefined;
            Direction = DIRECTION.Undefined;
            And = AND.Undefined;
            Trip = TRIP.Undefined;
        }

        /// <summary>
        /// NR uses the TransferItem overload that returns a value, and Nr is assigned from that
        /// return. The remaining fields use the by-ref form with Undefined as the default for the
        /// enums.
        /// </summary>
        public void Transfer(Section sec)
        {
            Nr = sec.TransferItem("NR", Nr);
            sec.TransferItem("STATUS", ref Status, STATUS.Undefined);
            sec.TransferItem("SENSE", ref Sense, SENSE.Undefined);
            sec.TransferItem("DIRECTION", ref Direction, DIRECTION.Undefined);
            sec.TransferItem("FILTER", ref Filter);
            sec.TransferItem("THRESHOLD", ref Threshold);
            sec.TransferItem("HYSTERESIS", ref Hysteresis);
            sec.TransferItem("AND", ref And, AND.Undefined);
            sec.TransferItem("TRIP", ref Trip, TRIP.Undefined);
        }

        /// <summary>
        /// Compares every configured field, including Nr. Nullable fields match when both are null.
        /// </summary>
        public bool Equals(BI s)
        {
            return s.Nr == Nr && s.Status == Status && s.Sense == Sense &&
                s.Direction == Direction && s.Filter == Filter && s.Threshold == Threshold &&
                s.Hysteresis == Hysteresis && s.And == And && s.Trip == Trip;
        }

    }

    public class Generator_Settings : DynamicList<RptGenerator>
    {

        public Generator_Settings()
        { }

        /// <summary>
        /// The method group Transfer binds to the inherited DynamicList.Transfer(Section, string),
        /// so entries go into GENERATORS as GENERATOR[n]. The subsection is created only when the
        /// list has entries.
        /// </summary>
        public void Transfer(Section s)
        {
            Recording.TransferSubSectionList(s, "GENERATORS",
                    Count > 0, Transfer, "GENERATOR");

        }
    }

    /// <summary>
    /// One generator's output, its ramps and its component list. It is used both in state settings
    /// and in result records.
    /// </summary>
    public class RptGenerator : TransferableSection
    {
        public String Name;
        public Double? Amplitude;
        public Double? Phase;
        public Double? Frequency;
        public Double? AmpRamp;
        public Double? PhaseRamp;
        public Double? FreqRamp;
        public DynamicList<Component> Components;

        public RptGenerator()
            : base()
        {
            Components = new DynamicList<Component>();
        }

        public RptGenerator(String name, double amplitude, double ampRamp, double phase, double phaseRamp, double frequency, double freqRamp)
            : this()
        {
            Name = name;
            this.Amplitude = amplitude;
            this.AmpRamp = ampRamp;
            this.Phase = phase;
            this.PhaseRamp = phaseRamp;
            this.Frequency = frequency;
            this.FreqRamp = freqRamp;
        }

        public void Transfer(Section sec)
        {
            sec.TransferItem("NAME", ref Name);
            sec.TransferItem("AMPLITUDE", ref Amplitude);
            sec.TransferItem("PHASE", ref Phase);
            sec.TransferItem("FREQUENCY", ref Frequency);
            sec.TransferItem("AMPLITUDE_RAMP", ref AmpRamp);
            sec.TransferItem("PHASE_RAMP", ref PhaseRamp);
            sec.TransferItem("FREQUENCY_RAMP", ref FreqRamp);

            // COMPONENTS is written only when there are components, as COMPONENT[n] subsections.
            Recording.TransferSubSectionList(sec, "COMPONENTS", 
                Components.Count > 0, Components.Transfer, "COMPONENT");
        }

        /// <summary>
        /// Everything must match, including Name and the components' Nr and Percentage by position.
        /// Components are compared from last to first.
        /// </summary>
        public bool Equals(RptGenerator s)
        {
            if (s.Components.Count != Components.Count || !s.Name.Equals(Name) ||
                (s.Amplitude != Amplitude) || (s.Frequency != Frequency) ||
                (s.Phase != Phase) || (s.AmpRamp != AmpRamp) || (s.FreqRamp != FreqRamp) ||
                (s.PhaseRamp != PhaseRamp))
                return false;

            for (int i = Components.Count; i > 0; --i)
                if ((s.Components[i - 1].Nr != Components[i - 1].Nr)
                    || (s.Components[i - 1].Percentage != Components[i - 1].Percentage))
                    return false;

            return true;
        }

        /// <summary>
        /// A missing Frequency counts as 0, so the generator is AC only above 9: 50 gives true, and
        /// 9 or null gives false.
        /// </summary>
        public bool IsAc
        { get { return (Frequency ?? 0) > 9; } }

        /// <summary>
        /// A name starting with 'I' marks a current generator, so "I1" gives true and "U1" gives
        /// false.
        /// </summary>
        public bool IsCurrent
        { get { return (Name.Length > 0) && (Name[0] == 'I'); } }

        public bool HasAmplitude { get { return Amplitude.HasValue; } }
        public bool HasPhase { get { return Phase.HasValue; } }
        public bool HasFrequency { get { return Frequency.HasValue; } }
        public bool HasAmpRamp { get { return AmpRamp.HasValue; } }
        public bool HasPhaseRamp { get { return PhaseRamp.HasValue; } }
        public bool HasFreqRamp { get { return FreqRamp.HasValue; } }
        public bool HasRamp { get { return (HasAmpRamp || HasPhaseRamp || HasFreqRamp); } }
    }

    /// <summary>
    /// One numbered part of a generator with its percentage share, both stored as nullable ints.
    /// </summary>
    public class Component : TransferableSection
    {
        public Int32? Nr;
        public Int32? Percentage;

        public Component()
        { }

        public Component(int nr, int percentage)
        {
            this.Nr = nr;
            this.Percentage = percentage;
        }

        public void Transfer(Section sec)
        {
            sec.TransferItem("NR", ref Nr);
            sec.TransferItem("PERCENTAGE", ref Percentage);
        }
    }
}
