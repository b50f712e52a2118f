/*
 * Exposes impedance test settings, and optionally a running session with its current test, as
 * bindable properties for a Windows Forms view. The session constructor listens to the session,
 * then to the session's current test, then to that test's settings, rewiring one level down
 * whenever the parent reports a new Test or Settings or an all-properties change. Each handler
 * re-raises the incoming name plus the derived property names that depend on it. Most properties
 * pass straight through to the settings, converting between radians and degrees, seconds and
 * milliseconds, and polar and rectangular forms of complex values.
 */
using System;
using System.ComponentModel;
using System.Numerics;
using System.Diagnostics;
using System.Windows.Forms;
using SuperSverker.logic;
using SuperSverker.logic.Sessions;
using SuperLanledex.logic.Sessions;

namespace SuperSverker.hmi.applications
{
    public class ImpedanceViewModel : NotifyPropertyChanged
    {
        /// <summary>
        /// Entries line up by index with the settings' fault-type array; FaultTypeNames asserts
        /// that order before returning one of these.
        /// </summary>
        internal static string[] faultTypeNames1 = new[] { "l1e" };
        internal static string[] faultTypeNames2 = new[] { "l1e", "l2e", "l1l2" };

        internal static string[] faultTypeNames3 = new[]
        {
            "l1e", "l2e", "l3e",
            "l1l2", "l2l3", "l3l1",
            "l1l2l3"
        };

        /// <summary>
        /// Index-aligned with ImpedanceSettings.GCModes, which GCModeNames checks.
        /// </summary>
        internal static string[] gcModeNames = new[] { "cLASSIC", "sIEMENS" };
        /// <summary>
        /// Entry i names a network of i + 1 phases, matching NetworkIndex.
        /// </summary>
        internal static string[] networkNames = new[] { "1 pHASE", "2 pHASE", "3 pHASE" };
        /// <summary>
        /// Formats the numbers in SupplyText.
        /// </summary>
        private static readonly FormatProvider provider = new FormatProvider(0.1, 3);
        /// <summary>
        /// Index-aligned with settings.TestMethods, which TestMethodNames checks.
        /// </summary>
        internal static string[] testMethodNames = new[] { "Constant Current", "Constant Voltage", "Constant Source Z" };
        /// <summary>
        /// Marshalling target passed to each EventInvoker; it stays null when only settings are
        /// given.
        /// </summary>
        private readonly Control context;
        /// <summary>
        /// Fault type shown while the test is read-only, kept apart from the settings; the enum's
        /// zero value means it has not yet been taken from the settings.
        /// </summary>
        private ImpedanceFaultType faultType;
        private ImpedanceTest test;
        /// <summary>
        /// A negative value means the supply voltage has not yet been read from the hardware; the
        /// first SupplyVoltage read fills it in.
        /// </summary>
        private double supplyVoltage = -1.0;

        private ImpedanceSettings settings;
        private SessionImpedance session;

        /// <summary>
        /// Settings-only form: session, test and context stay null, so only the settings-backed
        /// properties are usable. Replaying a null name publishes the initial state.
        /// </summary>
        public ImpedanceViewModel(ImpedanceSettings settings)
        {
            this.settings = settings;
            settings.PropertyChanged += settings_PropertyChanged;
            settings_PropertyChanged(settings, new PropertyChangedEventArgs(null));
        }

        /// <summary>
        /// Detaches from the settings and drops them, so settings-backed properties cannot be read
        /// afterwards.
        /// </summary>
        public void Close()
        {
            settings.PropertyChanged -= settings_PropertyChanged;
            settings = null;
        }

        public ImpedanceViewModel(SessionImpedance session, Control context)
        {
            this.context = context;
            this.session = session;
            // The handler runs through an EventInvoker bound to the context control rather than
            // being attached directly.
            session.PropertyChanged += new EventInvoker(session_PropertyChanged, context).InvokeEvent;
            // A null name matches IsNullOrEmptyOrEquals, so this picks up the current test, which
            // in turn picks up its settings.
            session_PropertyChanged(session, new PropertyChangedEventArgs(null));
        }

        private void session_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null or empty name means everything may have changed, which includes the test
            // object itself.
            if (IsNullOrEmptyOrEquals(e.PropertyName, "Test"))
            {
                test = session.Test;
                test.PropertyChanged += new EventInvoker(test_PropertyChanged, context).InvokeEvent;
                test_PropertyChanged(test, new PropertyChangedEventArgs(null));
            }
            // Session state and validity feed the combined enable flags, so those flags are raised
            // as well.
            switch (e.PropertyName)
            {
                case "State":
                    OnPropertyChanged("Started");
                    OnPropertyChanged("Stopped");
                    OnPropertyChanged("StoppedAndNotReadOnly");
                    OnPropertyChanged("StoppedAndValidAndNotReadOnly");
                    OnPropertyChanged("StoppedOrLive");
                    break;
                case "Valid":
                    OnPropertyChanged("StoppedAndValidAndNotReadOnly");
                    break;
            }
            OnPropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// Treats a null or empty name as matching every property name.
        /// </summary>
        private static bool IsNullOrEmptyOrEquals(string stringA, string stringB)
        {
            return string.IsNullOrEmpty(stringA) || stringA == stringB;
        }

        private void test_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Same rewiring pattern one level down: the test's settings replace whatever settings
            // were held before.
            if (IsNullOrEmptyOrEquals(e.PropertyName, "Settings"))
            {
                settings = test.Settings;
                // Attached directly, unlike the session and test handlers, which go through an
                // EventInvoker.
                settings.PropertyChanged += settings_PropertyChanged;
                settings_PropertyChanged(settings, new PropertyChangedEventArgs(null));
            }
            switch (e.PropertyName)
            {
                case "Dirty":
                    OnPropertyChanged("Clean");
                    break;
                case "ReadOnly":
                    OnPropertyChanged("NotReadOnly");
                    OnPropertyChanged("StoppedAndNotReadOnly");
                    OnPropertyChanged("StoppedAndValidAndNotReadOnly");
                    break;
            }
            OnPropertyChanged(e.PropertyName);
        }

        private void settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Fans out a change to one settings member into every view property derived from it.
            // For example, "Zl" raises Rl, Xl, ZlAngle and ZlMagnitude, then Invalid, then "Zl"
            // itself.
            switch (e.PropertyName)
            {
                case "CT":
                    OnPropertyChanged("CTPrimary");
                    OnPropertyChanged("CTSecondary");
                    break;
                case "FaultType":
                    OnPropertyChanged("FaultTypeIndex");
                    break;
                case "FaultTypes":
                    OnPropertyChanged("FaultTypeNames");
                    OnPropertyChanged("FaultTypeIndex");
                    break;
                case "GCMode":
                    OnPropertyChanged("GCModeIndex");
                    OnPropertyChanged("GCModeIsClassic");
                    OnPropertyChanged("GCModeIsSiemens");
                    break;
                case "Goofy":
                    OnPropertyChanged("Regular");
                    break;
                case "I1f":
                    OnPropertyChanged("I1fAngle");
                    OnPropertyChanged("I1fMagnitude");
                    break;
                case "I1h":
                    OnPropertyChanged("I1hAngle");
                    OnPropertyChanged("I1hMagnitude");
                    break;
                case "I2f":
                    OnPropertyChanged("I2fAngle");
                    OnPropertyChanged("I2fMagnitude");
                    break;
                case "I2h":
                    OnPropertyChanged("I2hAngle");
                    OnPropertyChanged("I2hMagnitude");
                    break;
                case "I3f":
                    OnPropertyChanged("I3fAngle");
                    OnPropertyChanged("I3fMagnitude");
                    break;
                case "I3h":
                    OnPropertyChanged("I3hAngle");
                    OnPropertyChanged("I3hMagnitude");
                    break;
                case "Ih":
                    // A change to Ih also refreshes the I2h and I3h angles.
                    OnPropertyChanged("IhAngle");
                    OnPropertyChanged("IhMagnitude");
                    OnPropertyChanged("I2hAngle");
                    OnPropertyChanged("I3hAngle");
                    break;
                case "K":
                    OnPropertyChanged("KAngle");
                    OnPropertyChanged("KMagnitude");
                    break;
                case "Phases":
                    OnPropertyChanged("NetworkIndex");
                    OnPropertyChanged("OnePhase");
                    OnPropertyChanged("PhaseOne");
                    OnPropertyChanged("PhaseTwo");
                    OnPropertyChanged("PhaseThree");
                    OnPropertyChanged("TwoPhases");
                    OnPropertyChanged("ThreePhases");
                    break;
                case "S":
                    OnPropertyChanged("Kr");
                    OnPropertyChanged("Kx");
                    break;
                case "TestMethod":
                    OnPropertyChanged("TestMethodIndex");
                    OnPropertyChanged("TestMethodIsIf");
                    OnPropertyChanged("TestMethodIsUf");
                    OnPropertyChanged("TestMethodIsZs");
                    break;
                case "TestMethods":
                    OnPropertyChanged("TestMethodNames");
                    break;
                case "UrefPhase":
                    OnPropertyChanged("UrefAngle");
                    break;
                case "U1f":
                    OnPropertyChanged("U1fAngle");
                    OnPropertyChanged("U1fMagnitude");
                    break;
                case "U2f":
                    OnPropertyChanged("U2fAngle");
                    OnPropertyChanged("U2fMagnitude");
                    break;
                case "U2h":
                    OnPropertyChanged("U2hAngle");
                    break;
                case "U3f":
                    OnPropertyChanged("U3fAngle");
                    OnPropertyChanged("U3fMagnitude");
                    break;
                case "VT":
                    OnPropertyChanged("VTPrimary");
                    OnPropertyChanged("VTSecondary");
                    break;
                case "Zl":
                    OnPropertyChanged("Rl");
                    OnPropertyChanged("Xl");
                    OnPropertyChanged("ZlAngle");
                    OnPropertyChanged("ZlMagnitude");
                    break;
            }
            // Raised after every settings change, whatever its name.
            OnPropertyChanged("Invalid");
            OnPropertyChanged(e.PropertyName);
        }

        public bool Clean
        {
            get { return !Dirty; }
        }

        public double CTPrimary
        {
            get { return settings.CT.Primary; }
            // Builds a new Ratio that keeps the other side, so the whole CT value is assigned back
            // to the settings.
            set { settings.CT = new Ratio(value, settings.CT.Secondary); }
        }

        public double CTSecondary
        {
            get { return settings.CT.Secondary; }
            set { settings.CT = new Ratio(settings.CT.Primary, value); }
        }

        public bool Dirty
        {
            get { return test.Dirty; }
        }

        public ImpedanceFaultType FaultType
        {
            get
            {
                // While read-only, the fault type lives only in the local field, so the user can
                // switch which fault type is viewed without writing to the test's settings.
                if (test.ReadOnly)
                {
                    if (faultType == 0) faultType = settings.FaultType;
                    return faultType;
                }
                return settings.FaultType;
            }
            set
            {
                if (test.ReadOnly)
                {
                    // No settings event fires in this branch, so a FaultType change is replayed by
                    // hand; that also raises FaultTypeIndex.
                    faultType = value; settings_PropertyChanged(settings, new PropertyChangedEventArgs("FaultType"));
                }
                else
                {
                    settings.FaultType = value;
                }
            }
        }

        public int FaultTypeIndex
        {
            // IndexOf gives -1 when the current fault type is not in FaultTypes.
            get { return Array.IndexOf(FaultTypes, FaultType); }
            // A negative index, such as -1 from a list with nothing selected, is clamped to 0 and
            // so picks FaultTypes[0]. An index past the end throws.
            set { FaultType = FaultTypes[Math.Max(value, 0)]; }
        }

        public string[] FaultTypeNames
        {
            get
            {
                // The name list depends on the phase count. For example, 2 phases gives l1e, l2e,
                // l1l2, and the assert checks that FaultTypes holds exactly those three in that
                // order.
                switch (Phases)
                {
                    case 1:
                        Trace.Assert(FaultTypes.Length == 1 && FaultTypes[0] == ImpedanceFaultType.L1E);
                        return faultTypeNames1;
                    case 2:
                        Trace.Assert(
                            FaultTypes.Length == 3 && FaultTypes[0] == ImpedanceFaultType.L1E &&
                            FaultTypes[1] == ImpedanceFaultType.L2E && FaultTypes[2] == ImpedanceFaultType.L1L2);
                        return faultTypeNames2;
                    case 3:
                        Trace.Assert(
                            FaultTypes.Length == 7 && FaultTypes[0] == ImpedanceFaultType.L1E &&
                            FaultTypes[1] == ImpedanceFaultType.L2E && FaultTypes[2] == ImpedanceFaultType.L3E &&
                            FaultTypes[3] == ImpedanceFaultType.L1L2 && FaultTypes[4] == ImpedanceFaultType.L2L3 &&
                            FaultTypes[5] == ImpedanceFaultType.L3L1 && FaultTypes[6] == ImpedanceFaultType.L1L2L3);
                        return faultTypeNames3;
                }
                // A phase count other than 1, 2 or 3 has no name list.
                throw new ArgumentOutOfRangeException();
            }
        }

        ImpedanceFaultType[] FaultTypes
        {
            get { return settings.FaultTypes; }
        }

        public double Frequency
        {
            get { return settings.Frequency; }
            set { settings.Frequency = value; }
        }

        public int GCModeIndex
        {
            get { return Array.IndexOf(ImpedanceSettings.GCModes, settings.GCMode); }
            // Clamps negative indexes to 0, as FaultTypeIndex does.
            set { settings.GCMode = ImpedanceSettings.GCModes[Math.Max(value, 0)]; }
        }

        public bool GCModeIsClassic
        {
            get { return settings.GCMode == ImpedanceGCMode.Classic; }
        }

        public bool GCModeIsSiemens
        {
            get { return settings.GCMode == ImpedanceGCMode.Siemens; }
        }

        public string[] GCModeNames
        {
            get
            {
                Trace.Assert(GCModes.Length == 2 && GCModes[0] == ImpedanceGCMode.Classic &&
                             GCModes[1] == ImpedanceGCMode.Siemens);
                return gcModeNames;
            }
        }

        public ImpedanceGCMode[] GCModes
        {
            get { return ImpedanceSettings.GCModes; }
        }

        public bool Goofy
        {
            get { return settings.Goofy; }
            set { settings.Goofy = value; }
        }

        public bool I2
        {
            // Reads false on a single-phase network, even when the setting itself is on.
            get { return settings.I2 && PhaseTwo; }
            set { settings.I2 = value; }
        }

        public double I1fAngle
        {
            get { return ComplexElement.ToAngle(settings.I1f.Phase); }
        }

        public double I1fMagnitude
        {
            get { return settings.I1f.Magnitude; }
        }

        public double I2fAngle
        {
            get { return ComplexElement.ToAngle(settings.I2f.Phase); }
        }

        public double I2fMagnitude
        {
            get { return settings.I2f.Magnitude; }
        }

        public double I2hAngle
        {
            // A zero I2h has no meaningful phase, so the LAGGING phase from the settings is shown
            // instead.
            get { return ComplexElement.ToAngle(settings.I2h.Magnitude > 0.0 ? settings.I2h.Phase : settings.LAGGING.Phase); }
        }

        public double I3fAngle
        {
            get { return ComplexElement.ToAngle(settings.I3f.Phase); }
        }

        public double I3fMagnitude
        {
            get { return settings.I3f.Magnitude; }
        }

        public double I3hAngle
        {
            get
            {
                // As I2hAngle, but falls back to the LEADING phase.
                return ComplexElement.ToAngle(settings.I3h.Magnitude > 0.0 ? settings.I3h.Phase : settings.LEADING.Phase);
            }
        }

        public double If
        {
            get { return settings.If; }
            set { settings.If = value; }
        }

        public double IhAngle
        {
            get
            {
                return ComplexElement.ToAngle(settings.Ih.Phase);
            }
            set
            {
                // Takes degrees and converts them to radians, keeping the magnitude. For example,
                // 90 becomes PI/2. If the magnitude is 0, the result is zero and the new angle
                // reads back as 0.
                settings.Ih = Complex.FromPolarCoordinates(settings.Ih.Magnitude, Math.PI * value / 180);
            }
        }

        public double IhMagnitude
        {
            get { return settings.Ih.Magnitude; }
            // Keeps the phase. A magnitude of 0 discards it, and a negative magnitude turns the
            // phase by 180 degrees.
            set { settings.Ih = Complex.FromPolarCoordinates(value, settings.Ih.Phase); }
        }

        public double Imax
        {
            get { return settings.Imax; }
            set { settings.Imax = value; }
        }

        public bool Invalid
        {
            get { return true; }
        }

        public double KAngle
        {
            get { return ComplexElement.ToAngle(settings.K.Phase); }
            set { settings.K = Complex.FromPolarCoordinates(settings.K.Magnitude, Math.PI * value / 180); }
        }

        public double KMagnitude
        {
            get { return settings.K.Magnitude; }
            set { settings.K = Complex.FromPolarCoordinates(value, settings.K.Phase); }
        }

        public double Kr
        {
            get { return settings.S.Kr; }
            // Builds a new Siemens value that keeps Kx.
            set { settings.S = new Siemens(value, settings.S.Kx); }
        }

        public double Kx
        {
            get { return settings.S.Kx; }
            set { settings.S = new Siemens(settings.S.Kr, value); }
        }

        public bool StoppedOrLive
        {
            // True in the two states where settings changes are still allowed to take effect;
            // Started, by contrast, covers Live and Busy.
            get { return session.State == SessionImpedanceState.Stopped || session.State == SessionImpedanceState.Live; }
        }

        public double MaxTime
        {
            get { return settings.MaxTime; }
            set { settings.MaxTime = value; }
        }

        public int NetworkIndex
        {
            // Maps Phases 1 to 3 onto indexes 0 to 2 of networkNames.
            get { return Phases - 1; }
            set { Phases = value + 1; }
        }

        public string[] NetworkNames
        {
            get { return networkNames; }
        }

        public bool NotReadOnly
        {
            get { return !ReadOnly; }
        }

        public double OffDelay
        {
            // Shown in milliseconds and stored in seconds. For example, entering 250 stores 0.25.
            get { return 1000 * settings.OffDelay; }
            set { settings.OffDelay = value / 1000; }
        }

        public bool OnePhase
        {
            get { return Phases == 1; }
            // Only true acts, as with radio buttons; false leaves Phases unchanged.
            set { if (value) Phases = 1; }
        }

        public int Phases
        {
            get { return settings.Phases; }
            set { settings.Phases = value; }
        }

        public bool PhaseTwo
        {
            // True for two or three phases, meaning a second phase exists.
            get { return Phases > 1; }
        }

        public bool PhaseThree
        {
            get { return Phases > 2; }
        }

        /// <summary>
        /// Result lists come from the current test's results, so they need the session constructor.
        /// </summary>
        public BindingList<ImpedancePoint> Sequences
        {
            get { return test.Results.Sequences; }
        }

        public double PostFault
        {
            get { return settings.PostFault; }
            set { settings.PostFault = value; }
        }

        public double PrefaultTime
        {
            get { return 1000 * settings.PrefaultTime; }
            // Milliseconds in the view, seconds in the settings, as with OffDelay.
            set { settings.PrefaultTime = value / 1000; }
        }

        public BindingList<ImpedancePoint> Pulses
        {
            get { return test.Results.Pulses; }
        }

        public bool Ratios
        {
            get { return settings.Ratios; }
            set { settings.Ratios = value; }
        }

        public bool ReadOnly
        {
            get { return test.ReadOnly; }
        }

        public bool Regular
        {
            get { return !Goofy; }
            set { Goofy = !value; }
        }

        public bool StoppedAndNotReadOnly
        {
            get { return Stopped && !ReadOnly; }
        }

        public bool StoppedAndValidAndNotReadOnly
        {
            get { return Stopped && Valid && !ReadOnly; }
        }

        public bool Started
        {
            get
            {
                // Busy counts as started but not as StoppedOrLive.
                return session.State == SessionImpedanceState.Live || session.State == SessionImpedanceState.Busy;
            }
        }

        public string Status
        {
            get { return session.Status; }
        }

        public bool Stopped
        {
            get { return session.State == SessionImpedanceState.Stopped; }
        }

        public bool SupplyOn
        {
            // Reads the generator's active status on channel U4 of the session hardware, not any
            // settings value.
            get { return session.hal.ReadActiveStatus(session.hal.U4); }
            set
            {
                // Switching on also activates worksheet 1. No settings event covers the hardware,
                // so SupplyText and SupplyOn are raised here.
                session.hal.ActivateGenerator(session.hal.U4, value);
                if (value) session.hal.ActivateWorksheet(session.hal.U4, 1);
                OnPropertyChanged("SupplyText");
                OnPropertyChanged("SupplyOn");
            }
        }

        public double SupplyVoltage
        {
            get
            {
                // Read from the hardware once and cached. The SupplyDCVoltage flag chooses between
                // the DC offset and the amplitude of channel U4.
                if (supplyVoltage < 0.0)
                {
                    if (Application_Impedance.SupplyDCVoltage)
                        supplyVoltage = session.hal.ReadDCOffset(session.hal.U4, 1);
                    else
                        supplyVoltage = session.hal.ReadAmp1(session.hal.U4, 1);
                }
                return supplyVoltage;
            }
            set
            {
                // Writes the cache and the hardware in one step. In AC mode the fixed ACFrequency
                // is downloaded alongside the amplitude.
                if (Application_Impedance.SupplyDCVoltage)
                    session.hal.WriteDCOffset(session.hal.U4, 1, supplyVoltage = value);
                else
                {
                    session.hal.DownloadAmp1(session.hal.U4, supplyVoltage = value, 1);
                    session.hal.DownloadFrequency(session.hal.U4, Application_Impedance.ACFrequency, 1);
                }
                OnPropertyChanged("SupplyText");
                OnPropertyChanged("SupplyVoltage");
            }
        }

        public string SupplyText
        {
            get
            {
                // When the supply is off, the text shows 0 whatever voltage is cached.
                if (SupplyOn) return string.Format(provider, "{0} {1}", SupplyVoltage, Application_Impedance.SupplyText);
                return string.Format(provider, "0 {0}", Application_Impedance.SupplyText);
            }
        }

        public int TestMethodIndex
        {
            get { return Array.IndexOf(settings.TestMethods, settings.TestMethod); }
            // Clamps negative indexes to 0, as FaultTypeIndex does.
            set { settings.TestMethod = settings.TestMethods[Math.Max(value, 0)]; }
        }

        public bool TestMethodIsIf
        {
            get { return settings.TestMethod == ImpedanceTestMethod.If; }
        }

        public bool TestMethodIsUf
        {
            get { return settings.TestMethod == ImpedanceTestMethod.Uf; }
        }

        public bool TestMethodIsZs
        {
            get { return settings.TestMethod == ImpedanceTestMethod.Zs; }
        }

        public string[] TestMethodNames
        {
            get
            {
                Trace.Assert(TestMethods.Length == 3 && TestMethods[0] == ImpedanceTestMethod.If &&
                             TestMethods[1] == ImpedanceTestMethod.Uf && TestMethods[2] == ImpedanceTestMethod.Zs);
                return testMethodNames;
            }
        }

        public ImpedanceTestMethod[] TestMethods
        {
            get { return settings.TestMethods; }
        }

        public bool ThreePhases
        {
            get { return Phases == 3; }
            set { if (value) Phases = 3; }
        }

        public bool TwoPhases
        {
            get { return Phases == 2; }
            set { if (value) Phases = 2; }
        }

        public double U1fAngle
        {
            get
            {
                double angle = ComplexElement.ToAngle(settings.U1f.Phase);
                // Angles just below a full turn display as 0. For example, 359.97 becomes 0.0,
                // while 359.9 is shown unchanged.
                return angle > 359.95 ? 0.0 : angle;
            }
        }

        public double U1fMagnitude
        {
            get { return settings.U1f.Magnitude; }
        }

        public double U2fAngle
        {
            get { return ComplexElement.ToAngle(settings.U2f.Phase); }
        }

        public double U2fMagnitude
        {
            get { return settings.U2f.Magnitude; }
        }

        public double U2hAngle
        {
            get { return ComplexElement.ToAngle(settings.U2h.Phase); }
        }

        public double U3fAngle
        {
            get { return ComplexElement.ToAngle(settings.U3f.Phase); }
        }

        public double U3fMagnitude
        {
            get { return settings.U3f.Magnitude; }
        }

        public double Uf
        {
            get { return settings.Uf; }
            set { settings.Uf = value; }
        }

        public double Umax
        {
            get { return settings.Umax; }
            set { settings.Umax = value; }
        }

        public double Upe
        {
            get { return settings.Upe; }
            set { settings.Upe = value; }
        }

        public bool Uref
        {
            get { return settings.Uref; }
            set { settings.Uref = value; }
        }

        public double UrefAngle
        {
            get { return ComplexElement.ToAngle(settings.UrefPhase); }
            // Degrees in, radians stored. For example, 180 stores PI.
            set { settings.UrefPhase = Math.PI * value / 180; }
        }

        public double UrefFrequency
        {
            get { return settings.UrefFrequency; }
            set { settings.UrefFrequency = value; }
        }

        public double UrefMagnitude
        {
            get { return settings.UrefMagnitude; }
            set { settings.UrefMagnitude = value; }
        }

        public bool Valid
        {
            get { return session.Valid; }
        }

        public double VTPrimary
        {
            // Shown in thousands. For example, a stored primary of 11000 displays as 11, and
            // entering 11 stores 11000.
            get { return settings.VT.Primary / 1000; }
            set { settings.VT = new Ratio(value * 1000, settings.VT.Secondary); }
        }

        public double VTSecondary
        {
            get { return settings.VT.Secondary; }
            set { settings.VT = new Ratio(settings.VT.Primary, value); }
        }

        public double ZeroVoltage
        {
            get { return settings.ZeroVoltage; }
            set { settings.ZeroVoltage = value; }
        }

        public double Zs
        {
            get { return settings.Zs; }
            set { settings.Zs = value; }
        }

        public double ZlAngle
        {
            get { return ComplexElement.ToAngle(settings.Zl.Phase); }
            // Replaces the angle and keeps the magnitude. A zero Zl stays zero, so the angle reads
            // back as 0.
            set { settings.Zl = Complex.FromPolarCoordinates(settings.Zl.Magnitude, Math.PI * value / 180); }
        }

        public double Xl
        {
            get { return settings.Zl.Imaginary; }
            // Rectangular edit: keeps the resistance and replaces only the reactance; ZlAngle and
            // ZlMagnitude change with it.
            set { settings.Zl = new Complex(settings.Zl.Real, value); }
        }

        public double ZlMagnitude
        {
            get { return settings.Zl.Magnitude; }
            set { settings.Zl = Complex.FromPolarCoordinates(value, settings.Zl.Phase); }
        }

        public double Rl
        {
            get { return settings.Zl.Real; }
            set { settings.Zl = new Complex(value, settings.Zl.Imaginary); }
        }
    }
}
