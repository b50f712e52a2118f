/*
 * Models an impedance fault test: from the prefault phase voltage Upe, the line impedance Zl, the
 * factor that turns Zl into Ze, the source impedance, the phase count and the fault type, it
 * derives the fault-state phase voltages and currents U1f to I3f. Setters that change an input of
 * the fault calculation call Update. Update first refreshes K. It then runs ConstantU, ConstantZ
 * or ConstantI, chosen by TestMethod, which holds one of Uf, Zs or If fixed, bounds Zl and solves
 * the other two. Finally it computes the six phasors for the fault type. Derived values go
 * straight into backing fields so no setter re-enters Update, and phase-dependent reads go through
 * the private Network field, which must point at the instance itself. DoubleElement,
 * ComplexElement and PolarElement give XmlSerializer forms for numbers and Complex values, and
 * ImpedancePoint records a Zl and fault type with a trip result.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using System.Collections.Generic;
using SuperLanledex.logic.Sessions;

namespace SuperSverker.logic.Sessions
{
	public class ImpedanceSettings: NotifyPropertyChanged
	{
		public ImpedanceSettings()
		{
			// Network must be set before Update, because Update and the prefault phasors read U1h,
			// Imax and the fault-type tables through it; field initializers have already supplied
			// the defaults, so this first Update solves L1E with If held at 1.
			this.Network = this;
			this.Update(null);
		}

		private bool uref = false;
		public bool Uref
		{
			get {
				return uref;
			}
			set {
				if (value == uref)
					return;
				uref = value;
				OnPropertyChanged("Uref");
			}
		}

		private double urefFrequency = 50.0;
		private double urefMagnitude = 110.0/Math.Sqrt(3.0);
		private double urefPhase = 0.0;
		/// <summary>
		/// Shifts an angle in radians by whole turns into [0, 2π]; for example −π/2 becomes 3π/2
		/// and 7.0 becomes about 0.717.
		/// </summary>
		private static double NormalizePhase(double phase)
		{
			while (phase < 0)
				phase += 2.0*Math.PI;
			while (phase > 2.0*Math.PI)
				phase -= 2.0*Math.PI;
			return phase;
		}
		public double UrefPhase
		{
			get {
				return urefPhase;
			}
			set {
				if (value == urefPhase)
					return;
				urefPhase = NormalizePhase(value);
				OnPropertyChanged("UrefPhase");
			}
		}
		public double UrefFrequency
		{
			get {
				return urefFrequency;
			}
			set {
				if (value == urefFrequency)
					return;
				urefFrequency = value;
				OnPropertyChanged("UrefFrequency");
			}
		}
		public double UrefMagnitude
		{
			get {
				return urefMagnitude;
			}
			set {
				if (value == urefMagnitude)
					return;
				urefMagnitude = value;
				OnPropertyChanged("UrefMagnitude");
			}
		}

		private bool ratios = false;
		public bool Ratios
		{
			get {
				return ratios;
			}
			set {
				if (value == ratios)
					return;
				ratios = value;
				Update("Ratios");
			}
		}

		/// <summary>
		/// Rotation factors indexed by phase count, index 0 unused: with one phase U2h and U3h are
		/// zero, with two phases the second phase is the negative of the first and the third is
		/// zero, and with three phases they are unit phasors at −120° and +120°.
		/// </summary>
		private Complex[] lagging = { double.NaN, 0, -1, Complex.FromPolarCoordinates(1, -2.0*Math.PI/3.0) };
		private Complex[] leading = { double.NaN, 0,  0, Complex.FromPolarCoordinates(1, +2.0*Math.PI/3.0) };
		public Complex LEADING
		{
			get {
				return leading[phases];
			}
		}
		public Complex LAGGING
		{
			get {
				return lagging[phases];
			}
		}

		private double frequency = 50.0;
		public double Frequency
		{
			get {
				return frequency;
			}
			set {
				if (value == frequency)
					return;
				// Clamped to 10 to 600, so 5 is stored as 10.
				frequency = Math.Min(Math.Max(value, 10.0), 600.0);
				OnPropertyChanged("Frequency");
			}
		}

		private int phases = 3;
		public int Phases
		{
			get {
				return phases;
			}
			set {
				if (value == phases)
					return;
				// Clamping to 1 to 3 also keeps the lagging, leading and faultTypes lookups in
				// range.
				phases = Math.Min(Math.Max(value, 1), 3);
				if (phases == 1)
					I2 = false;
				else if (phases == 2)
					I2 = true;
				OnPropertyChanged("U1h");
				OnPropertyChanged("U2h");
				OnPropertyChanged("U3h");
				OnPropertyChanged("I1h");
				OnPropertyChanged("I2h");
				OnPropertyChanged("I3h");
				// A fault type not offered for the new phase count, such as L2L3 after dropping to
				// two phases, falls back to L1E; that setter runs its own Update before the final
				// Update below.
				if (Array.IndexOf(FaultTypes, FaultType) == -1)
					FaultType = ImpedanceFaultType.L1E;
				OnPropertyChanged("FaultTypes");
				Update("Phases");
			}
		}

		private double umax = 300.0;
		public double Umax
		{
			get {
				return umax;
			}
			set {
				if (value == umax)
					return;
				// Clamped to 0 to 300; Upe is then pulled down so the prefault voltage does not
				// exceed the new maximum.
				umax = Math.Min(Math.Max(value, 0.0), 300);
				Upe = Math.Min(Upe, Umax);
				Update("Umax");
			}
		}

		private double upe = 110.0/Math.Sqrt(3.0);
		public double Upe
		{
			get {
				return upe;
			}
			set {
				if (value == upe) return;
				// Held between 0.01 and Umax; 400 with Umax 300 is stored as 300.
				upe = Math.Min(Math.Max(value, 0.01), Umax);
				OnPropertyChanged("U1h");
				OnPropertyChanged("U2h");
				OnPropertyChanged("U3h");
				Update("Upe");
			}
		}

		/// <summary>
		/// Phase-to-phase voltage from the phase value: √3·upe for three phases (63.5 gives 110),
		/// 2·upe for two phases whose phasors are opposite, and upe itself for one phase.
		/// </summary>
		double Upp(double upe)
		{
			return (Phases == 3 ? Math.Sqrt(3.0) : Phases)*upe;
		}

		private bool goofy = false;
		public bool Goofy
		{
			get {
				return goofy;
			}
			set {
				if (value == goofy)
					return;
				goofy = value;
				OnPropertyChanged("Goofy");
			}
		}

		private bool i2 = true;
		public bool I2
		{
			get {
				return i2;
			}
			set {
				if (value == i2)
					return;
				// Evaluates to false for one phase and true for two whatever was assigned; only
				// with three phases does the assigned value stick.
				i2 = !(Phases == 1) && (Phases == 2 || value);
				OnPropertyChanged("I2");
			}
		}

		private static readonly ImpedanceTestMethod[] testMethods = { ImpedanceTestMethod.If, ImpedanceTestMethod.Uf, ImpedanceTestMethod.Zs };
		[XmlIgnore]
		public ImpedanceTestMethod[] TestMethods
		{
			get {
				return testMethods;
			}
		}
		/// <summary>
		/// Fault types offered per phase count, indexed like the rotation arrays; index 0 is not
		/// reached because Phases is clamped to at least 1.
		/// </summary>
		private ImpedanceFaultType[][] faultTypes = new ImpedanceFaultType[][] {
			null,
			new ImpedanceFaultType[] { ImpedanceFaultType.L1E },
			new ImpedanceFaultType[] { ImpedanceFaultType.L1E, ImpedanceFaultType.L2E, ImpedanceFaultType.L1L2 },
			new ImpedanceFaultType[] { ImpedanceFaultType.L1E, ImpedanceFaultType.L2E, ImpedanceFaultType.L3E, ImpedanceFaultType.L1L2, ImpedanceFaultType.L2L3, ImpedanceFaultType.L3L1, ImpedanceFaultType.L1L2L3 }
		};
		[XmlIgnoreAttribute]
		public ImpedanceFaultType[] FaultTypes
		{
			get {
				return faultTypes[Phases];
			}
		}

		private double imax = 35.0;
		public double Imax
		{
			get {
				return imax;
			}
			set {
				if (value == imax)
					return;
				// Clamped to 0 to 35; a prefault current larger than the new limit is scaled down
				// with its angle kept.
				imax = Math.Min(Math.Max(value, 0.0), 35.0);
				if (Ih.Magnitude > Imax)
					Ih = Complex.FromPolarCoordinates(Imax, Ih.Phase);
				Update("Imax");
			}
		}

		private Ratio ct = new Ratio(1000.0, 1.0);
		[XmlIgnore]
		public Ratio CT
		{
			get {
				return ct;
			}
			set {
				if (value == ct)
					return;
				// The secondary is capped at the primary, so 100/200 is stored as 100/100; VT
				// below is capped the same way.
				ct = new Ratio(value.Primary, Math.Min(value.Secondary, value.Primary));
				Update("CT");
			}
		}
		/// <summary>
		/// XML form of CT; loading assigns through the CT setter, so the capping and Update apply.
		/// </summary>
		[XmlElement("CT")]
		public RatioElement CTElement {
			get { return new RatioElement(CT); }
			set { CT = value.Value; }
		}

		private Ratio vt = new Ratio(132000.0, 110.0);
		[XmlIgnore]
		public Ratio VT
		{
			get {
				return vt;
			}
			set {
				if (value == vt)
					return;
				vt = new Ratio(value.Primary, Math.Min(value.Secondary, value.Primary));
				Update("VT");
			}
		}
		[XmlElement("VT")]
		public RatioElement VTElement {
			get { return new RatioElement(VT); }
			set { VT = value.Value; }
		}
		void vt_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged("VT");
		}
		/// <summary>
		/// Inverse of Z2: with Ratios on it scales by VT over CT, turning a limit computed
		/// alongside Uf, If and Zs back into the scale Zl is kept in; with Ratios off both are
		/// identity.
		/// </summary>
		public double Z1(double z2)
		{
			if (!Ratios)
				return z2;
			return z2*(double)VT/(double)CT;
		}
		/// <summary>
		/// Scales by CT over VT; the solvers and Update pass Zl and Ze through this before
		/// combining them with Uf, If and Zs.
		/// </summary>
		public double Z2(double z1)
		{
			if (!Ratios)
				return z1;
			return z1*(double)CT/(double)VT;
		}
		public Complex Z2(Complex z1)
		{
			if (!Ratios)
				return z1;
			return (Complex)((double)CT/(double)VT)*z1;
		}

		private Complex ih = 0.0;
		[XmlIgnore]
		public Complex Ih
		{
			get {
				return ih;
			}
			set {
				// Changes below 1e-4 in magnitude are ignored, and a magnitude over Imax is cut to
				// Imax with the new angle kept; no Update runs because the fault calculation does
				// not read Ih.
				if ((value - ih).Magnitude < 1e-4)
					return;
				ih = value;
				if (ih.Magnitude > Imax)
					ih = Complex.FromPolarCoordinates(Imax, Ih.Phase);
				OnPropertyChanged("I1h");
				OnPropertyChanged("I2h");
				OnPropertyChanged("I3h");
				OnPropertyChanged("Ih");
			}
		}
		[XmlElement("Ih")]
		public PolarElement IhElement {
			get { return new PolarElement(Ih); }
			set { Ih = value.Value; }
		}

		private double prefaultTime = 1.0;
		public double PrefaultTime
		{
			get {
				return prefaultTime;
			}
			set {
				if (value == prefaultTime)
					return;
				prefaultTime = Math.Max(value, 0.0);
				OnPropertyChanged("PrefaultTime");
			}
		}

		/// <summary>
		/// Prefault voltages: phase 1 is Upe at 0°, the other phases are rotated by the phase-count
		/// factors.
		/// </summary>
		public Complex U1h
		{
			get {
				return Upe;
			}
		}
		public Complex U2h
		{
			get {
				return LAGGING*Upe;
			}
		}
		public Complex U3h
		{
			get {
				return LEADING*Upe;
			}
		}

		/// <summary>
		/// Prefault currents use the same rotations as the voltages, read through Network.
		/// </summary>
		public Complex I1h
		{
			get {
				return Ih;
			}
		}
		public Complex I2h
		{
			get {
				return Network.LAGGING*Ih;
			}
		}
		public Complex I3h
		{
			get {
				return Network.LEADING*Ih;
			}
		}

		/// <summary>
		/// In Classic mode K is an input multiplied onto Zl; Update overwrites it with 1 for None
		/// and with Ze/Zl for Siemens.
		/// </summary>
		private Complex k = 0.0;
		[XmlIgnore]
		public Complex K
		{
			get {
				return k;
			}
			set {
				if (value == k)
					return;
				k = value;
				Update("K");
			}
		}
		[XmlElement("K")]
		public PolarElement KElement {
			get { return new PolarElement(K); }
			set { K = value.Value; }
		}

		private Siemens s = new Siemens(1.0, 1.0);
		[XmlIgnore]
		public Siemens S
		{
			get {
				return s;
			}
			set {
				if (value == s)
					return;
				s = value;
				Update("Siemens");
			}
		}
		[XmlElement("S")]
		public SiemensElement SElement {
			get { return new SiemensElement(S); }
			set { S = value.Value; }
		}

		/// <summary>
		/// Ze equals Zl with no compensation, K·Zl in Classic mode and S·Zl in Siemens mode; any
		/// other mode throws.
		/// </summary>
		public Complex Ze
		{
			get {
				switch (GCMode)
				{
				case ImpedanceGCMode.None:
					return Zl;
				case ImpedanceGCMode.Classic:
					return K*Zl;
				case ImpedanceGCMode.Siemens:
					return S*Zl;
				default:
					throw new NotImplementedException();
				}
			}
		}

		private ImpedanceTestMethod testMethod = ImpedanceTestMethod.If;

		public ImpedanceTestMethod TestMethod
		{
			get {
				return testMethod;
			}
			set {
				if (value == testMethod)
					return;
				testMethod = value;

				// The newly held quantity is reset before solving: If to 1, Uf to 110/√3 (about
				// 63.5), Zs to 5; fields are written directly so only the single Update below
				// runs.
				if (testMethod == ImpedanceTestMethod.If)
					i = 1.0;
				else if (testMethod == ImpedanceTestMethod.Uf)
					u = 110.0/Math.Sqrt(3.0);
				else if (testMethod == ImpedanceTestMethod.Zs)
					z = 5.0;
				else
					throw new NotImplementedException();

				Update("TestMethod");
			}
		}
		/// <summary>
		/// List position of TestMethod for an index-based selector, −1 if absent; writes are
		/// dropped while changing is true, and a negative index is treated as 0.
		/// </summary>
		[XmlIgnore]
		public int TestMethodIndex
		{
			get {
				return Array.IndexOf(Network.TestMethods, TestMethod);
			}
			set {
				if (!changing)
					TestMethod = Network.TestMethods[Math.Max(value, 0)];
			}
		}

		private double z = 17.0;
		public double Zs
		{
			get {
				return z;
			}
			set {
				if (value == z)
					return;
				z = value;
				Update("Zs");
			}
		}

		private double u = 42.0;
		public double Uf
		{
			get {
				return u;
			}
			set {
				if (value == u)
					return;
				u = value;
				Update("Uf");
			}
		}

		private double i = 1.0;
		public double If
		{
			get {
				return i;
			}
			set {
				if (value == i)
					return;
				i = value;
				Update("If");
			}
		}

		private Complex zl = 5.0;
		[XmlIgnore]
		public Complex Zl
		{
			get {
				return zl;
			}
			set {
				// Changes under 5e-4 are ignored. A magnitude under ZLMIN is raised to 0.1 at the
				// previous angle, not the new one: 0.05∠30° over a stored 5∠60° gives 0.1∠60°.
				if ((value - zl).Magnitude < 5e-4)
					return;
				if (value.Magnitude < ZLMIN)
					value = Complex.FromPolarCoordinates(ZLMIN, zl.Phase);
				zl = value;
				Update("Zl");
			}
		}
		[XmlElement("Zl")]
		public ComplexElement ZlElement {
			get { return new ComplexElement(Zl); }
			set { Zl = value.Value; }
		}

		private ImpedanceFaultType faultType = ImpedanceFaultType.L1E;

		public ImpedanceFaultType FaultType
		{
			get {
				return faultType;
			}
			set {
				if (value == faultType)
					return;
				faultType = value;
				Update("FaultType");
			}
		}
		/// <summary>
		/// Same index pattern as TestMethodIndex, over the fault types for the current phase count.
		/// </summary>
		[XmlIgnore]
		public int FaultTypeIndex
		{
			get {
				return Array.IndexOf(Network.FaultTypes, FaultType);
			}
			set {
				if (!changing)
					FaultType = Network.FaultTypes[Math.Max(value, 0)];
			}
		}

		private ImpedanceGCMode gcMode = ImpedanceGCMode.Classic;
		/// <summary>
		/// None is not listed, so GCModeIndex reads −1 in that mode.
		/// </summary>
		public static readonly ImpedanceGCMode[] GCModes = { ImpedanceGCMode.Classic, ImpedanceGCMode.Siemens };
		public ImpedanceGCMode GCMode
		{
			get {
				return gcMode;
			}
			set {
				if (value == gcMode)
					return;
				gcMode = value;
				Update("GCMode");
			}
		}
		[XmlIgnore]
		public int GCModeIndex
		{
			get {
				return Array.IndexOf(GCModes, GCMode);
			}
			set {
				if (!changing)
					GCMode = GCModes[Math.Max(value, 0)];
			}
		}

		/// <summary>
		/// Complex source impedance of magnitude Zs; each solver rebuilds it at the loop's angle,
		/// and Update uses it for the fault phasors.
		/// </summary>
		private Complex zs = 17.0;
		public Complex ZS
		{
			get {
				return zs;
			}
		}
		public Complex U1f
		{
			get {
				return u1f;
			}
		}
		public Complex U2f
		{
			get {
				return u2f;
			}
		}
		public Complex U3f
		{
			get {
				return u3f;
			}
		}
		public Complex I1f
		{
			get {
				return i1f;
			}
		}
		public Complex I2f
		{
			get {
				return i2f;
			}
		}
		public Complex I3f
		{
			get {
				return i3f;
			}
		}

		private static double F(double u, double i, double z, Complex k)
		{
			return (Math.Sqrt((u*u)/(i*i)/(z*z) - k.Imaginary*k.Imaginary) - 1.0 - k.Real)*z;
		}

		/// <summary>
		/// Largest loop voltage for a phase-to-phase fault: 2·√(Umax² − Upe²/4) for three phases,
		/// 2·Umax for two, Umax for one; with Umax 300 and Upe 63.5 it is 2·√(90000 − 1008) ≈
		/// 596.6.
		/// </summary>
		double Ufo()
		{
			if (Phases == 3)
				return 2*Math.Sqrt(Umax*Umax - Upe*Upe/4);
			if (Phases == 2)
				return 2.0*Umax;
			return Umax;
		}

		/// <summary>
		/// Zl magnitude bound from the last solver run: a minimum in ConstantU and ConstantZ, a
		/// maximum in ConstantI.
		/// </summary>
		[XmlIgnore]
		public double ZlLimit;
		/// <summary>
		/// Solves with Uf held: clamps Uf to what the outputs can give, raises Zl to the smallest
		/// magnitude at which Uf drives no more than Imax, then derives If and the Zs that would
		/// drop Upe to Uf.
		/// </summary>
		void ConstantU()
		{
			switch (FaultType)
			{
			case ImpedanceFaultType.L1E:
			case ImpedanceFaultType.L2E:
			case ImpedanceFaultType.L3E:
				// The loop is |Zl + Ze|, which in Classic mode is |Zl|·|1 + K|. With ratios off, K
				// 0, Uf 42 and Imax 35 the floor is 1.2; Zl 5 then gives If 8.4 and Zs (63.5 −
				// 42)/8.4 ≈ 2.56.
				u = Math.Min(Math.Max(u, 0.01), Umax);
				ZlLimit = Z1(Uf/Network.Imax/(K + 1.0).Magnitude);
				zl = Complex.FromPolarCoordinates(Math.Max(Zl.Magnitude, ZlLimit), Zl.Phase);
				i = Uf/Z2((Ze + Zl).Magnitude);
				z = (Upe - Uf)/If;
				zs = Complex.FromPolarCoordinates(Zs, (Zl + Ze).Phase);
				break;
			case ImpedanceFaultType.L1L2:
			case ImpedanceFaultType.L2L3:
			case ImpedanceFaultType.L3L1:
				// Zl and the per-line source share appear twice in this loop, hence the halving;
				// Uf is capped at Ufo instead of Umax.
				u = Math.Min(Math.Max(u, 0.01), Ufo());
				ZlLimit = Z1(Uf/Network.Imax/2);
				zl = Complex.FromPolarCoordinates(Math.Max(Zl.Magnitude, ZlLimit), Zl.Phase);
				i = Uf/Z2(Zl.Magnitude)/2;
				z = (Upp(Upe) - Uf)/If/2;
				zs = Complex.FromPolarCoordinates(Zs, Zl.Phase);
				break;
			case ImpedanceFaultType.L1L2L3:
				// Each phase sees Zl alone against Upe, with no factor of two and no Ze.
				u = Math.Min(Math.Max(u, 0.01), Network.Umax);
				ZlLimit = Z1(Uf/(Network.Imax));
				zl = Complex.FromPolarCoordinates(Math.Max(Zl.Magnitude, ZlLimit), Zl.Phase);
				i = Uf/Z2(Zl.Magnitude);
				z = (Upe - Uf)/If;
				zs = Complex.FromPolarCoordinates(Zs, Zl.Phase);
				break;
			}
			OnPropertyChanged("Zl");
			OnPropertyChanged("If");
			OnPropertyChanged("Zs");
		}

		private double Max(double val1, double val2, double val3)
		{
			return Math.Max(val1, Math.Max(val2, val3));
		}
		/// <summary>
		/// Solves with Zs held: raises Zl so the current stays within Imax, then takes If from the
		/// driving voltage over the loop and Uf as what remains after the drop across Zs; fault
		/// types not listed, such as None, throw.
		/// </summary>
		void ConstantZ()
		{
			switch (FaultType)
			{
			case ImpedanceFaultType.L1E:
			case ImpedanceFaultType.L2E:
			case ImpedanceFaultType.L3E:
				// The usual branch gives the floor (Upe/Imax − Zs)/|1 + K|, clamped at 0. With Upe
				// 63.5, Imax 35 and Zs 17 it is negative, so no floor applies; Zl 5 with K 0 gives
				// If 63.5/22 ≈ 2.89 and Uf ≈ 14.4.
				ZlLimit = Z1(Zs < (Upe - Umax)/Imax ? Zs*Umax/(Upe - Umax)/(K + 1.0).Magnitude : Math.Max((Upe/Imax - Zs)/(K + 1.0).Magnitude, 0.0));
				zl = Complex.FromPolarCoordinates(Math.Max(Zl.Magnitude, ZlLimit), Zl.Phase);
				zs = Complex.FromPolarCoordinates(Zs, (Zl + Ze).Phase);
				i = Upe/(Zs + Z2((Zl + Ze).Magnitude));
				u = Upe - Zs*If;
				break;
			case ImpedanceFaultType.L1L2:
			case ImpedanceFaultType.L2L3:
			case ImpedanceFaultType.L3L1:
				var Up = Ufo();
				var g1 = Upp(Upe) < Up ? Zs*Up/(Upp(Upe) - Up) : double.MinValue;
				// g2 solves Upp/(Zs + Zl)/2 ≤ Imax for Zl; the largest of g1, g2 and zero is used.
				var g2 = Upp(Upe)/Imax/2 - Zs;
				ZlLimit = Z1(Max(g1, g2, 0.0));
				zl = Complex.FromPolarCoordinates(Math.Max(Zl.Magnitude, ZlLimit), Zl.Phase);
				zs = Complex.FromPolarCoordinates(Zs, Zl.Phase);
				i = Upp(Upe)/(Zs + Z2(Zl.Magnitude))/2;
				// The drop across both source impedances is subtracted from the phase-to-phase
				// voltage.
				u = Upp(Upe) - 2*Zs*If;
				break;
			case ImpedanceFaultType.L1L2L3:
				ZlLimit = Z1(Zs < (Upe - Umax)/Imax ? Zs*Umax/(Upe - Umax) : Math.Max(Upe/Imax - Zs, 0.0));
				zl = Complex.FromPolarCoordinates(Math.Max(Zl.Magnitude, ZlLimit), Zl.Phase);
				zs = Complex.FromPolarCoordinates(Zs, Zl.Phase);
				i = Upe/(Zs + Z2(Zl.Magnitude));
				u = Upe - Zs*If;
				break;
			default:
				throw new NotImplementedException();
			}
			OnPropertyChanged("Zl");
			OnPropertyChanged("If");
			OnPropertyChanged("Uf");
		}

		/// <summary>
		/// Solves with If held: clamps If to 0.01 to Imax, caps Zl at the largest magnitude the
		/// available voltage can drive If through, then derives Uf from the loop and Zs from what
		/// remains of the prefault voltage.
		/// </summary>
		void ConstantI()
		{
			switch (FaultType)
			{
			case ImpedanceFaultType.L1E:
			case ImpedanceFaultType.L2E:
			case ImpedanceFaultType.L3E:
				i = Math.Min(Math.Max(i, 0.01), Imax);
				// With Umax 300, If 1 and K 0 the cap is 300; Zl 5 then gives Uf 5 and Zs (63.5 −
				// 5)/1 ≈ 58.5.
				ZlLimit = Z1(Umax/If/(K + 1.0).Magnitude);
				zl = Complex.FromPolarCoordinates(Math.Min(Zl.Magnitude, ZlLimit), Zl.Phase);
				u = Z2((Zl + Ze).Magnitude)*If;
				z = (Upe - Uf)/If;
				zs = Complex.FromPolarCoordinates(Zs, (Zl + Ze).Phase);
				break;
			case ImpedanceFaultType.L1L2:
			case ImpedanceFaultType.L2L3:
			case ImpedanceFaultType.L3L1:
				i = Math.Min(Math.Max(i, 0.01), Imax);
				// The cap uses Ufo over a doubled loop, and Uf is the drop across both lines.
				ZlLimit = Z1(Ufo()/If/2);
				zl = Complex.FromPolarCoordinates(Math.Min(Zl.Magnitude, ZlLimit), Zl.Phase);
				u = 2*Z2(Zl.Magnitude)*If;
				z = (Upp(Upe) - Uf)/If/2;
				zs = Complex.FromPolarCoordinates(Zs, Zl.Phase);
				break;
			case ImpedanceFaultType.L1L2L3:
				i = Math.Min(Math.Max(i, 0.01), Imax);
				ZlLimit = Z1(Umax/(If));
				zl = Complex.FromPolarCoordinates(Math.Min(Zl.Magnitude, ZlLimit), Zl.Phase);
				u = Z2(Zl.Magnitude)*If;
				// Equals (Upe − Uf)/If, since Uf here is Z2(|Zl|)·If.
				z = Upe/(If) - Z2(Zl.Magnitude);
				zs = Complex.FromPolarCoordinates(Zs, Zl.Phase);
				break;
			}
			OnPropertyChanged("Zl");
			OnPropertyChanged("Zs");
			OnPropertyChanged("Uf");
		}

		/// <summary>
		/// Fault-state results, written only by Update.
		/// </summary>
		private Complex u1f = 0.0;
		private Complex u2f = 0.0;
		private Complex u3f = 0.0;
		private Complex i1f = 0.0;
		private Complex i2f = 0.0;
		private Complex i3f = 0.0;

		/// <summary>
		/// Central recalculation: refresh K, run the solver for the held quantity, compute the
		/// fault phasors, blank phases the network lacks, then notify the six results and the
		/// property that triggered the call.
		/// </summary>
		void Update(string propertyName)
		{
			// Classic keeps K as set; the other modes derive it so that Ze = K·Zl keeps holding.
			switch (GCMode)
			{
			case ImpedanceGCMode.None:
				k = 1.0;
				break;
			case ImpedanceGCMode.Siemens:
				k = Ze/Zl;
				break;
			}

			// The solver must run before the phasors below because it settles zl and zs, which
			// they use.
			switch (TestMethod)
			{
			case ImpedanceTestMethod.Uf:
				ConstantU();
				break;
			case ImpedanceTestMethod.Zs:
				ConstantZ();
				break;
			case ImpedanceTestMethod.If:
				ConstantI();
				break;
			default:
				throw new NotImplementedException();
			}

			switch (FaultType)
			{
			case ImpedanceFaultType.None:
				i1f = 0.0;
				u1f = Network.U1h;
				i2f = 0.0;
				u2f = Network.U2h;
				i3f = 0.0;
				u3f = Network.U3h;
				break;
			// The faulted phase drives current through ZS plus the loop Zl + Ze, and its voltage
			// is the source voltage less the drop across ZS; healthy phases keep prefault voltage
			// with no current.
			case ImpedanceFaultType.L1E:
				i1f = Network.U1h/(ZS + Z2(Zl + Ze));
				u1f = Network.U1h - i1f*ZS;
				i2f = 0.0;
				u2f = Network.U2h;
				i3f = 0.0;
				u3f = Network.U3h;
				break;
			case ImpedanceFaultType.L2E:
				i2f = Network.U2h/(ZS + Z2(Zl + Ze));
				u2f = Network.U2h - i2f*ZS;
				i3f = 0.0;
				u3f = Network.U3h;
				i1f = 0.0;
				u1f = Network.U1h;
				break;
			case ImpedanceFaultType.L3E:
				i3f = Network.U3h/(ZS + Z2(Zl + Ze));
				u3f = Network.U3h - i3f*ZS;
				i2f = 0.0;
				u2f = Network.U2h;
				i1f = 0.0;
				u1f = Network.U1h;
				break;
			// The voltage difference drives a loop holding both sources and both lines, hence the
			// halving, and the second phase carries the opposite current. With three phases and
			// Upe 63.5, |U1h − U2h| is 110, so Zs 17 and Zl 5 give 110/22/2 = 2.5.
			case ImpedanceFaultType.L1L2:
				i1f = (Network.U1h - Network.U2h)/(ZS + Z2(Zl))/2.0;
				u1f = Network.U1h - i1f*ZS;
				i2f = -i1f;
				u2f = Network.U2h - i2f*ZS;
				i3f = 0.0;
				u3f = Network.U3h;
				break;
			case ImpedanceFaultType.L2L3:
				i2f = (Network.U2h - Network.U3h)/(ZS + Z2(Zl))/2.0;
				u2f = Network.U2h - i2f*ZS;
				i3f = -i2f;
				u3f = Network.U3h - i3f*ZS;
				i1f = 0.0;
				u1f = Network.U1h;
				break;
			case ImpedanceFaultType.L3L1:
				i3f = (Network.U3h - Network.U1h)/(ZS + Z2(Zl))/2.0;
				u3f = Network.U3h - i3f*ZS;
				i1f = -i3f;
				u1f = Network.U1h - i1f*ZS;
				i2f = 0.0;
				u2f = Network.U2h;
				break;
			// Each phase is solved on its own through ZS and Zl, with no Ze.
			case ImpedanceFaultType.L1L2L3:
				i1f = Network.U1h/(ZS + Z2(Zl));
				u1f = Network.U1h - i1f*ZS;
				i2f = Network.U2h/(ZS + Z2(Zl));
				u2f = Network.U2h - i2f*ZS;
				i3f = Network.U3h/(ZS + Z2(Zl));
				u3f = Network.U3h - i3f*ZS;
				break;
			default:
				throw new NotImplementedException();
			}
			// Phases the network lacks are zeroed, whatever the fault type.
			if (Network.Phases < 3)
			{
				i3f = 0.0;
				u3f = 0.0;
			}
			if (Network.Phases < 2)
			{
				i2f = 0.0;
				u2f = 0.0;
			}
			OnPropertyChanged("U1f");
			OnPropertyChanged("U2f");
			OnPropertyChanged("U3f");
			OnPropertyChanged("I1f");
			OnPropertyChanged("I2f");
			OnPropertyChanged("I3f");
			// The triggering property is raised last; the constructor passes null here.
			OnPropertyChanged(propertyName);
		}

		private double maxTime = 5.0;
		public double MaxTime
		{
			get {
				return maxTime;
			}
			set {
				if (value == maxTime)
					return;
				// Clamped at zero, as are OffDelay and PostFault below; ZeroVoltage stores any
				// value.
				maxTime = Math.Max(value, 0.0);
				OnPropertyChanged("MaxTime");
			}
		}

		private double offDelay = 0;
		public double OffDelay
		{
			get {
				return offDelay;
			}
			set {
				if (value == offDelay)
					return;
				offDelay = Math.Max(value, 0.0);
				OnPropertyChanged("OffDelay");
			}
		}

		private double zeroVoltage = 0.0;
		public double ZeroVoltage
		{
			get {
				return zeroVoltage;
			}
			set {
				if (value == zeroVoltage)
					return;
				zeroVoltage = value;
				OnPropertyChanged("ZeroVoltage");
			}
		}

		private double postFault = 0;
		public double PostFault
		{
			get {
				return postFault;
			}
			set {
				if (value == postFault)
					return;
				postFault = Math.Max(value, 0.0);
				OnPropertyChanged("PostFault");
			}
		}

		/// <summary>
		/// Serialized as an array of BinaryInput elements; replacing the list raises a
		/// notification, changes inside it do not.
		/// </summary>
		private List<BinaryInput> binaryInputs;
		[XmlArray]
		[XmlArrayItem("BinaryInput", typeof(BinaryInput))]
		public List<BinaryInput> BinaryInputs
		{
			get {
				return binaryInputs;
			}
			set {
				if (value == binaryInputs)
					return;
				binaryInputs = value;
				OnPropertyChanged("BinaryInputs");
			}
		}
		/// <summary>
		/// Smallest Zl magnitude the Zl setter accepts.
		/// </summary>
		private static double ZLMIN = 0.1;
		public Trip Trip;

		/// <summary>
		/// MemberwiseClone shares reference fields with the original. ClearPropertyChangedHandlers runs on the copy
		/// before Network is reset to it.
		/// </summary>
		public object Clone()
		{
			var result = MemberwiseClone() as ImpedanceSettings;
			result.ClearPropertyChangedHandlers();
			// The copy's Network would still point at the original, so its phasors and solvers
			// would read the original's phases and limits; it is redirected to the copy.
			result.Network = result;
			return result;
		}
		/// <summary>
		/// Self-reference for phase-dependent reads, set by the constructor and Clone.
		/// </summary>
		private ImpedanceSettings Network;
	}
	/// <summary>
	/// Number written as XML text, with its unit as an attribute.
	/// </summary>
	public class DoubleElement
	{
		[XmlText]
		public double Value;
		[XmlAttribute]
		public string Unit;

		public DoubleElement() {}

		public DoubleElement(string unit, double value)
		{
			Unit = unit;
			Value = value;
		}
	}

	/// <summary>
	/// XML form of a Complex. XmlSerializer writes public properties that have both accessors, so
	/// Angle and Magnitude have empty setters: they appear for reading, while only Real and
	/// Imaginary rebuild Value on load.
	/// </summary>
	public class ComplexElement
	{
		public ComplexElement() {}

		public ComplexElement(Complex value)
		{
			Value = value;
		}

		[XmlIgnore]
		public Complex Value = 0.0;

		/// <summary>
		/// Turns a Complex.Phase in (−π, π] into degrees in [0, 360): −π/2 becomes 270.
		/// </summary>
		public static double ToAngle(double phase)
		{
			if (phase < 0)
				phase += 2.0 * Math.PI;
			return 180.0 * phase / Math.PI;
		}
		public DoubleElement Angle {
			get { return new DoubleElement("°", ToAngle(Value.Phase)); }
			set {}
		}
		public double Imaginary {
			get { return Value.Imaginary; }
			set { Value = new Complex(Value.Real, value); }
		}
		public double Magnitude {
			get { return Value.Magnitude; }
			set {}
		}
		public double Real {
			get { return Value.Real; }
			set { Value = new Complex(value, Value.Imaginary); }
		}
	}

	/// <summary>
	/// Polar XML form of a Complex; Value starts at 1, so a missing Magnitude leaves a unit phasor
	/// at the read angle.
	/// </summary>
	public class PolarElement
	{
		public PolarElement() {}

		public PolarElement(Complex value)
		{
			Value = value;
		}

		[XmlIgnore]
		public Complex Value = 1.0;
		/// <summary>
		/// Angle precedes Magnitude, so it is written and read first; if a Magnitude of 0 were set
		/// first, the later angle would rotate zero and be lost.
		/// </summary>
		public DoubleElement Angle {
			get { return new DoubleElement("°", ComplexElement.ToAngle(Value.Phase)); }
			set { Value = Complex.FromPolarCoordinates(Value.Magnitude, Math.PI * value.Value / 180.0);}
		}
		public double Magnitude {
			get { return Value.Magnitude; }
			set { Value = Complex.FromPolarCoordinates(value, Value.Phase); }
		}
	}

	/// <summary>
	/// Records the Zl and fault type of a settings instance with a trip result, Zl serialized
	/// through ComplexElement.
	/// </summary>
	public class ImpedancePoint
	{
		public ImpedancePoint() {}

		public ImpedancePoint(ImpedanceSettings fault, Trip trip)
		{
			Zl = fault.Zl;
			FaultType = fault.FaultType;
			Trip = trip;
		}
		[XmlIgnore]
		public Complex Zl = 1.0;
		[XmlElement("Zl")]
		public ComplexElement ZlElement {
			get { return new ComplexElement(Zl); }
			set { Zl = value.Value; }
		}
		public ImpedanceFaultType FaultType = ImpedanceFaultType.L1E;
		public Trip Trip;
	}
}
