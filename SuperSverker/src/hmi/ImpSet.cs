/*
 * Holds the settings and results of an impedance test and moves them to and from keyed `Section`
 * data. `ImpSet` passes each scalar field to `TransferItem` under an upper-case key. Its nested
 * objects (`SRatio`, `SComplex`, `SSiemens`, `BI_Settings`) go through
 * `Recording.TransferSubSection`, each with a flag that says whether the object already exists.
 * The nested objects are created lazily by their properties, and `Equals` compares every field and
 * nested object. `ImpRes` keeps two lists of `ImpResTrip` records, written under the keys SEQUENCE
 * and PULSE.
 */
using System;
using System.Numerics;

using BulkParser;
using SuperSverker.logic.Report;
using SuperSverker.logic;
using SuperSverker.logic.Sessions;

namespace SuperSverker.hmi
{
    public class ImpSet : RecSettings, TransferableSection
    {
        /// <summary>
        /// `Bi` is set in the constructor and can only be replaced from inside the class, so it is
        /// never null after construction.
        /// </summary>
        public BI_Settings Bi { get; private set; }

        public ImpSet()
        {
            Bi = new BI_Settings();
            // Both values start as Undefined, which makes the BI_SETTINGS flag in `Transfer` false
            // until `BI_Response` is given a real value.
            Bi.BI_Response = BI_Settings.BI_ACTION.Undefined;
            Bi.BI_Timeout = BI_Settings.NO_TRIP_ACTION.Undefined;
        }

        /// <summary>
        /// Each field is passed by ref, so the section can assign to it as well as read it. The key
        /// strings link each field to its entry in the section.
        /// </summary>
        public void Transfer(Section sec)
        {
            sec.TransferItem("UREF", ref Uref);
            sec.TransferItem("UREFPHASE", ref UrefPhase);
            sec.TransferItem("UREFFREQUENCY", ref UrefFrequency);
            sec.TransferItem("UREFMAGNITUDE", ref UrefMagnitude);

            sec.TransferItem("RATIOS", ref Ratios);
            sec.TransferItem("FREQUENCY", ref Frequency);
            sec.TransferItem("PHASES", ref Phases);

            sec.TransferItem("UMAX", ref Umax);
            sec.TransferItem("UPE", ref Upe);
            sec.TransferItem("GOOFY", ref Goofy);
            sec.TransferItem("I2", ref I2);
            sec.TransferItem("IMAX", ref Imax);

            // The flag is whether the backing field exists. The delegate goes through the public
            // property, so if the delegate runs while the field is null, the property creates an
            // empty `SRatio` first.
            Recording.TransferSubSection(sec, "CT", _ct != null, delegate(Section s) { CT.Transfer(s); });
            Recording.TransferSubSection(sec, "VT", _vt != null, delegate(Section s) { VT.Transfer(s); });

            Recording.TransferSubSection(sec, "Ih", _Ih != null, delegate(Section s) { Ih.Transfer(s); });

            sec.TransferItem("PREFAULTTIME", ref PrefaultTime);

            Recording.TransferSubSection(sec, "K", _K != null, delegate(Section s) { K.Transfer(s); });
            Recording.TransferSubSection(sec, "S", _s != null, delegate(Section s) { S.Transfer(s); });

            // This call and the FAULTTYPE and GCMODE calls also pass the enum's default value.
            sec.TransferItem("TESTMETHOD", ref TestMethod, default(ImpedanceTestMethod));
            sec.TransferItem("ZS", ref Zs);
            sec.TransferItem("UF", ref Uf);
            sec.TransferItem("IF", ref If);
            Recording.TransferSubSection(sec, "ZL", _Zl != null, delegate(Section s) { Zl.Transfer(s); });
            sec.TransferItem("FAULTTYPE", ref FaultType, default(ImpedanceFaultType));
            sec.TransferItem("GCMODE", ref GCMode, default(ImpedanceGCMode));
            sec.TransferItem("MAXTIME", ref MaxTime);
            sec.TransferItem("OFFDELAY", ref OffDelay);
            sec.TransferItem("ZEROVOLTAGE", ref ZeroVoltage);
            sec.TransferItem("POSTFAULT", ref PostFault);

            // The flag here depends only on `BI_Response`; `BI_Timeout` alone does not count.
            // `Bi.Transfer` is passed directly as a method group.
            Recording.TransferSubSection(sec, "BI_SETTINGS", (Bi.BI_Response != BI_Settings.BI_ACTION.Undefined), Bi.Transfer);
        }

        /// <summary>
        /// The cast throws if `r` is not an `ImpSet`. For nullable fields, `==` is true when both
        /// are null and false when only one is, so a null `Zs` against 0.0 counts as different.
        /// Nested objects are compared by calling `Equals` on `o`'s backing fields, so a null field
        /// on `o` throws NullReferenceException.
        /// </summary>
        public bool Equals(RecSettings r)
        {
            ImpSet o = (ImpSet)r;
            if (o.Uref == Uref
                && o.UrefFrequency == UrefFrequency
                && o.UrefPhase == UrefPhase
                && o.UrefMagnitude == UrefMagnitude
                && o.Ratios == Ratios
                && o.Frequency == Frequency
                && o.Phases == Phases

                && o.Umax == Umax
                && o.Upe == Upe
                && o.Goofy == Goofy
                && o.I2 == I2
                && o.Imax == Imax

                && o.PrefaultTime == PrefaultTime
                && o.TestMethod == TestMethod
                && o.Zs == Zs
                && o.Uf == Uf
                && o.If == If
                && o.FaultType == FaultType
                && o.GCMode == GCMode

                && o.MaxTime == MaxTime
                && o.OffDelay == OffDelay
                && o.ZeroVoltage == ZeroVoltage

                && o.PostFault == PostFault

                && o._ct.Equals(_ct)
                && o._vt.Equals(_vt)
                && o._Ih.Equals(_Ih)
                && o._K.Equals(_K)
                && o._Zl.Equals(_Zl)
                && o._s.Equals(_s))
                return true;
            return false;
        }

        /// <summary>
        /// General status of RATIO-CT
        /// </summary>
        private SRatio _ct;
        /// <summary>
        /// General status of RATIO-VT (both Primary and secondary below)
        /// </summary>
        private SRatio _vt;
        /// <summary>
        /// General status of Ih
        /// </summary>
        private SComplex _Ih;
        /// <summary>
        /// General status of K
        /// </summary>
        private SComplex _K;
        /// <summary>
        /// General status of Zl
        /// </summary>
        private SComplex _Zl;
        /// <summary>
        /// General status of S
        /// </summary>
        private SSiemens _s;
        /// <summary>
        /// If CT state is not undefined = [0..2]; if undefined indicates that all items are undefined
        /// </summary>
        public SRatio CT
        {
            // The object is created on first read and kept afterwards. `VT`, `Ih`, `K`, `Zl` and
            // `S` below work the same way. After one read, the matching flag in `Transfer` becomes
            // true.
            get { if (_ct == null) _ct = new SRatio(); return _ct; }
            set { _ct = value; }
        }
        /// <summary>
        /// If VT state is not undefined = [0..2]; if undefined indicates that all items are undefined
        /// </summary>
        public SRatio VT
        {
            get { if (_vt == null) _vt = new SRatio(); return _vt; }
            set { _vt = value; }
        }
        /// <summary>
        /// If Ih state is not undefined = [0..2]; if undefined indicates that all items are undefined
        /// </summary>
        public SComplex Ih
        {
            get { if (_Ih == null) _Ih = new SComplex(); return _Ih; }
            set { _Ih = value; }
        }
        /// <summary>
        /// If K state is not undefined = [0..2]; if undefined indicates that all items are undefined
        /// </summary>
        public SComplex K
        {
            get { if (_K == null) _K = new SComplex(); return _K; }
            set { _K = value; }
        }
        /// <summary>
        /// If Zl state is not undefined = [0..2]; if undefined indicates that all items are undefined
        /// </summary>
        public SComplex Zl
        {
            get { if (_Zl == null) _Zl = new SComplex(); return _Zl; }
            set { _Zl = value; }
        }
        /// <summary>
        /// If S state is not undefined = [0..2]; if undefined indicates that all items are undefined
        /// </summary>
        public SSiemens S
        {
            get { if (_s == null) _s = new SSiemens(); return _s; }
            set { _s = value; }
        }
        #region Impedance Settings - Upper Results
        /// <summary>
        /// Uref information. Optional.
        /// </summary>
        public bool? Uref;
        public double? UrefPhase;
        public double? UrefFrequency;
        public double? UrefMagnitude;
        public bool? Ratios;
        public double? Frequency;
        public int? Phases;
        public double? Umax;
        public double? Upe;
        public bool? Goofy;
        public bool? I2;
        public double? Imax;
        /// <summary>
        /// A primary and secondary pair, either of which may be unset.
        /// </summary>
        public class SRatio : RecSettings, TransferableSection
        {
            public double? Primary;
            public double? Secondary;

            /// <summary>
            /// The cast throws if `r` is not an `SRatio`. Two unset values compare as equal.
            /// </summary>
            public bool Equals(RecSettings r)
            {
                SRatio o = (SRatio)r;
                if (o.Primary == Primary
                    && o.Secondary == Secondary)
                    return true;
                return false;
            }

            public void Transfer(Section sec)
            {
                sec.TransferItem("PRIMARY", ref Primary);
                sec.TransferItem("SECONDARY", ref Secondary);

            }

            public Ratio Ratio
            {
                get
                {
                    // An unset side counts as 1. For example, Primary 100 with Secondary null
                    // gives `Ratio(100, 1)`, and both unset gives `Ratio(1, 1)`.
                    double Primary = (this.Primary == null) ? 1 : (double)this.Primary;
                    double Secondary = (this.Secondary == null) ? 1 : (double)this.Secondary;
                    return new Ratio(Primary, Secondary);
                }
                set
                {
                    // The setter stores both sides, so after a set, neither field reads as unset.
                    this.Primary = value.Primary;
                    this.Secondary = value.Secondary;
                }
            }


        }

        public double? PrefaultTime;
        #endregion Impedance Settings - Upper Results
        #region Impedance Settings - Lower Results
        public ImpedanceTestMethod TestMethod;
        public double? Zs;
        public double? Uf;
        public double? If;

        public ImpedanceFaultType FaultType;
        public ImpedanceGCMode GCMode;
        public double? MaxTime;
        public double? OffDelay;
        public double? ZeroVoltage;
        public double? PostFault;
        #endregion Impedance Settings - Lower Results
    }
    /// <summary>
    /// A complex value whose real and imaginary parts are each optional, stored separately so that
    /// unset parts can be told apart.
    /// </summary>
    public class SComplex : RecSettings, TransferableSection
    {
        public double? Imaginary;
        public double? Real;

        public bool Equals(RecSettings r)
        {
            // The cast throws if `r` is not an `SComplex`.
            SComplex o = (SComplex)r;
            if (o.Imaginary == Imaginary
                && o.Real == Real)
                return true;
            return false;
        }

        /// <summary>
        /// IMAGINARY is written before REAL, the reverse of the order `Complex` is built in.
        /// </summary>
        public void Transfer(Section s)
        {
            s.TransferItem("IMAGINARY", ref Imaginary);
            s.TransferItem("REAL", ref Real);
        }

        public Complex Complex
        {
            get
            {
                // Unset parts count as 0. For example, Real 3 with Imaginary null gives 3 + 0i.
                double real = (Real == null) ? 0 : (double)this.Real;
                double imaginary = (Imaginary == null) ? 0 : (double)this.Imaginary;
                return new Complex(real, imaginary);
            }
            set
            {
                // `Complex.Real` and `Complex.Imaginary` from System.Numerics fill both fields, so
                // setting the property clears the unset state.
                this.Imaginary = value.Imaginary;
                this.Real = value.Real;
            }
        }

    }
    /// <summary>
    /// A pair of optional values, `Kr` and `Kx`, handled like `SComplex`.
    /// </summary>
    public class SSiemens : RecSettings, TransferableSection
    {
        public double? Kr;
        public double? Kx;

        public bool Equals(RecSettings r)
        {
            // The cast throws if `r` is not an `SSiemens`.
            SSiemens o = (SSiemens)r;
            if (o.Kr == Kr
                && o.Kx == Kx)
                return true;
            return false;
        }

        public void Transfer(Section s)
        {
            s.TransferItem("KR", ref Kr);
            s.TransferItem("KX", ref Kx);
        }

        public Siemens Siemens
        {
            get
            {
                // Unset values count as 0 before the `Siemens` value is built.
                double kr = (Kr == null) ? 0 : (double)this.Kr;
                double kx = (Kx == null) ? 0 : (double)this.Kx;
                return new Siemens(kr, kx);
            }
            set
            {
                this.Kr = value.Kr;
                this.Kx = value.Kx;
            }
        }
    }
    /// <summary>
    /// One trip record: fault type, loop impedance, whether it tripped, a source number and the
    /// trip time.
    /// </summary>
    public class ImpResTrip : TransferableSection
    {
        public ImpedanceFaultType FaultType;
        private SComplex _Zl;

        /// <summary>
        /// If Zl state is not undefined = [0..2]; if undefined indicates that all items are undefined
        /// </summary>
        public SComplex Zl
        {
            // Created on first read, as in `ImpSet`, which also makes the ZL flag in `Transfer`
            // true.
            get { if (_Zl == null) _Zl = new SComplex(); return _Zl; }
            set { _Zl = value; }
        }
        public bool? Trip;
        public int? Source;
        public double? TripTime;
        public void Transfer(Section sec)
        {
            sec.TransferItem("FAULTTYPE", ref FaultType, default(ImpedanceFaultType));
            // The ZL sub-section is flagged only if `Zl` was set or read before; otherwise the
            // delegate's property access would create it.
            Recording.TransferSubSection(sec, "ZL", _Zl != null, delegate(Section s) { Zl.Transfer(s); });
            sec.TransferItem("TRIP", ref Trip);
            sec.TransferItem("SOURCE", ref Source);
            // The key is TIME, but the value is stored in `TripTime`.
            sec.TransferItem("TIME", ref TripTime);
        }
    }
    public class ImpRes : RecResult, TransferableSection
    {
		public DynamicList<ImpResTrip> Sequence;
		public DynamicList<ImpResTrip> Pulse;

		/// <summary>
		/// Both lists are created here, so `Transfer` can call them without checking for null.
		/// </summary>
		public ImpRes()
		{
			this.Sequence = new DynamicList<ImpResTrip>();
			this.Pulse = new DynamicList<ImpResTrip>();
		}
        public void Transfer(Section sec)
        {
            // SEQUENCE is handled before PULSE, each list under its own key.
            Sequence.Transfer(sec, "SEQUENCE");
            Pulse.Transfer(sec, "PULSE");
        }
    }
}
