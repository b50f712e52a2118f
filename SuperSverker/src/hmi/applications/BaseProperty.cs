/*
 * Read-only text boxes that show a number followed by a unit and step it by a signed movement
 * count within limits. The bare number is kept in lastValue, so the text can be rebuilt after a
 * mode change or after deactivation has replaced it with the dash pattern. Focus taps toggle a
 * yellow selection and notify listeners asynchronously, but only while active and in the DORMANT,
 * SLEEP or REDUCED_POWER mode. ChangeValue drives a step: it parses the value, lets Change pick an
 * increment from the range table, clamps it and writes it back. PropertyCurrent and its subclasses
 * preset limits, ranges and precision for amps.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using SuperSverker.hmi.tools.Keypad.Type;
using SverkerDLL.CANOpen;

namespace SuperSverker.hmi.applications {

    /// <summary>
    /// Subclasses supply PropType; selection, display and stepping live here and can be changed
    /// through the virtual members.
    /// </summary>
    public abstract class BaseProperty : TextBox {
        /// <summary>
        /// Shown in place of the value while inactive; Active compares Text with it so that a
        /// second deactivation does not overwrite the saved value.
        /// </summary>
        protected const string INACTIVE_PATTERN = "-----";
        /// <summary>
        /// Used as the PropertyType tag of the DC current field.
        /// </summary>
        protected const string DC_PATTERN = "DC";
        // Event declaration
        private event FocusChangeHandler di;
        // Property data
        protected object m_owner;
        /// <summary>
        /// Set only when the owner passed to the constructor is a Generator; otherwise it stays
        /// null.
        /// </summary>
        protected Generator parentGen = null;
        protected bool m_active;
		/// <summary>
		/// Generator mode that gates selection on focus, restoring the value on reactivation and
		/// the colour chosen by PropertyReset.
		/// </summary>
		protected SverkerDLL.GeneratorModeEnum m_mode;
        protected bool m_selected;
        protected string m_type;
        protected string m_unit;
        protected string m_unit_default;
        protected int m_width;
        protected int m_height;
        /// <summary>
        /// Colour put back when a selected field is deselected; PropertyReset sets it back to
        /// active_color.
        /// </summary>
        protected Color current_active_color;
        protected Color active_color;
        protected Color selected_color;
        protected Color inactive_color;
        /// <summary>
        /// Together with maxValueLimit, this is the clamp applied by GetUpdatedValue after every
        /// step.
        /// </summary>
        protected double minValueLimit;
        protected double maxValueLimit;
        /// <summary>
        /// Neither Change nor this class's GetUpdatedValue reads the low, high, base or delta
        /// limits below; they are stored and exposed through properties.
        /// </summary>
        protected double minValueLow;
        protected double maxValueHigh;
        protected double deltaMin;
        protected double deltaMax;
        protected double minValueBaseLimit;
        protected double maxValueBaseLimit;
        protected double minValueBaseLow;
        protected double maxValueBaseHigh;
        // ----
        protected PropertyType m_PropType;
        /// <summary>
        /// Format string returned by DecimalString; it defaults to F0, whole numbers.
        /// </summary>
        protected string m_DecimalString;
        /// <summary>
        /// Step table searched in order by Change; when it is null, every step uses
        /// defaultResolution and defaultRoundDigits.
        /// </summary>
        protected List<RangeSpec> Range;

        public abstract PropertyType PropType {
            get;
        }

        /// <summary>
        /// Wraps the private delegate so that OnGotFocus can test for listeners and post them with
        /// BeginInvoke.
        /// </summary>
        public event FocusChangeHandler OnFocusListener {
            add { di += value; }
            remove { di -= value; }
        }
        public string PropertyText {
            get;
            set;
        }
        public Generator ParentGen {
            get { return parentGen; }
        }
        public Color SelectedColor {
            get { return this.selected_color; }
        }
        public Color ActiveColor {
            get { return this.active_color; }
        }

        // ---
        protected string lastValue = "";
        /// <summary>
        /// Step size and rounding used by Change when Range is null or no entry matches the value.
        /// </summary>
        protected double defaultResolution = 1;
        protected int defaultRoundDigits = 3;

        // Default property
        protected BaseProperty(object parent, string unit) {
            // Every other constructor chains here first, so the colours, font, unit, initial Text
            // and DORMANT mode are set before any constructor body further down the chain runs.
            this.m_owner = parent;
            if (m_owner is Generator) {
                parentGen = (Generator)m_owner;
            }
            active_color = Color.White;
            current_active_color = active_color;
            selected_color = Color.Yellow;
            inactive_color = Color.LightGray;
            this.BackColor = active_color;
            m_height = this.Height;
            this.Font = SuperSverker.hmi.HMISettings.font_text_field;
            // Unit and default unit start out equal; PropertyValue appends m_unit to every value
            // written.
            this.PropertyUnit = this.PropertyUnitDefault = unit;
            this.Text = "0";
            // Setting Mode calls the virtual PropertyValue setter with the empty lastValue, so a
            // subclass override already runs here, before its own constructor body.
            this.Mode = SverkerDLL.GeneratorModeEnum.DORMANT;
            m_DecimalString = "F0";
            // Typed input is never accepted; the value changes only when code sets it, for example
            // through ChangeValue.
            base.ReadOnly = true;
        }

        /// <summary>
        /// Chains through the unit constructor, then replaces the default F0 format.
        /// </summary>
        protected BaseProperty(object parent, string decimalString, string unit)
            : this(parent, unit) {
            m_DecimalString = decimalString;
        }

        protected BaseProperty(object parent, string decimalString, double resolution, string unit)
            : this(parent, decimalString, unit) {
            defaultResolution = resolution;
        }

        /// <summary>
        /// Entries are used as given, so they must be in rising NextRangeValue order for Change to
        /// find the first boundary above the value.
        /// </summary>
        protected BaseProperty(object parent, string decimalString, List<RangeSpec> range, double resolution, int digits, string unit)
            : this(parent, decimalString, resolution, unit) {
            Range = range;
            defaultRoundDigits = digits;
        }

        /// <summary>
        /// Single-entry form of the range constructor.
        /// </summary>
        protected BaseProperty(object parent, string decimalString, RangeSpec rs, double resolution, int digits, string unit)
            : this(parent, decimalString, resolution, unit) {
            Range = new List<RangeSpec> { rs };
            defaultRoundDigits = digits;
        }

        /// <summary>
        /// Virtual so that a subclass can vary the format by magnitude, as PropertyCurrent does.
        /// </summary>
        public virtual string DecimalString(double value) {
            return m_DecimalString;
        }

        protected override void OnGotFocus(EventArgs e) {
            base.OnGotFocus(e);
            // An inactive field ignores focus completely: there is no toggle and no notification.
            if (m_active == false)
                return;
			// Selection is allowed only in DORMANT, SLEEP or REDUCED_POWER; in any other mode the
			// focus passes without effect.
			if (m_mode != SverkerDLL.GeneratorModeEnum.DORMANT && m_mode != SverkerDLL.GeneratorModeEnum.SLEEP && m_mode != SverkerDLL.GeneratorModeEnum.REDUCED_POWER)
                return;
            // The toggle sits inside this check, so with no listeners attached the selection state
            // and colour stay unchanged.
            if (!ReferenceEquals(di, null)) {
                FocusEventArgs e1 = new FocusEventArgs();
                // Each focus flips the selection: a second tap on a selected field deselects it
                // and puts back current_active_color.
                if (m_selected == true) {
                    m_selected = false;
                    this.BackColor = this.current_active_color;
                }
                else {
                    m_selected = true;
                    this.BackColor = this.selected_color;
                }
                e1.Selected = m_selected;
                e1.Property = m_type;
                // Owner is set only on select, so listeners see null when the field is deselected.
                // They hear of it once the tap is done: Mono gives the focus on the tap's mouse
                // down and, after a keypad shown from here, selects the field again and captures
                // the mouse for it.
                if (m_selected == true) {
                    e1.Owner = this;
                    // BeginInvoke queues the handlers on the UI thread, so they run after this
                    // focus handling returns rather than inside it.
                    BeginInvoke(di, this, e1);
                }
                else {
                    e1.Owner = null;
                    BeginInvoke(di, this, e1);
                }
            }
        }

        protected override void OnLostFocus(EventArgs e) {
            base.OnLostFocus(e);
        }

		/// <summary>
		/// Every change shows lastValue again with the unit and resets to the active colour, even
		/// while the field is inactive, in which case the dash pattern is replaced by the value.
		/// </summary>
		public SverkerDLL.GeneratorModeEnum Mode {
            get { return m_mode; }
            set {
                m_mode = value;
                this.PropertyValue = lastValue;
                this.BackColor = this.active_color;
            }
        }

        public virtual bool ENABLE {
            set {
                // ignore
            }
        }

        /// <summary>
        /// Also drives the control's Enabled state.
        /// </summary>
        public virtual bool Active {
            get {
                return m_active;
            }
            set {
                m_active = value;
                base.Enabled = value;
                if (m_active == false) {
                    // Without this guard, a repeated deactivation would store the dash pattern as
                    // lastValue and lose the real value.
                    if (this.Text != INACTIVE_PATTERN) {
                        this.lastValue = this.PropertyValue;
                        this.Text = INACTIVE_PATTERN;
                        this.BackColor = this.inactive_color;
                    }
                }
                else {
					// The value is restored only in DORMANT; in other modes the dash pattern and
					// grey stay until Mode or PropertyValue is set.
					if (m_mode == SverkerDLL.GeneratorModeEnum.DORMANT) {
                        this.PropertyValue = lastValue;
                        this.BackColor = this.active_color;
                    }                    
                }
            }
        }

		public double DELTA_MAX_VALUE {
            get {
                return this.deltaMax;
            }
            set {
                this.deltaMax = value;
            }
        }

		public double DELTA_MIN_VALUE {
            get {
                return this.deltaMin;
            }
            set {
                this.deltaMin = value;
            }
        }

		public double MAX_VALUE_LIMIT {
            get {
                return this.maxValueLimit;
            }
            set {
                this.maxValueLimit = value;
            }
        }

		public double MAX_VALUE_HIGH {
            get {
                return this.maxValueHigh;
            }
            set {
                this.maxValueHigh = value;
            }
        }

		public double MIN_VALUE_LIMIT {
            get {
                return this.minValueLimit;
            }
            set {
                this.minValueLimit = value;
            }
        }

		public double MIN_VALUE_LOW {
            get {
                return this.minValueLow;
            }
            set {
                this.minValueLow = value;
            }
        }

		public double MAX_VALUE_BASE_LIMIT {
            get {
                return this.maxValueBaseLimit;
            }
            set {
                this.maxValueBaseLimit = value;
            }
        }

		public double MAX_VALUE_BASE_HIGH {
            get {
                return this.maxValueBaseHigh;
            }
            set {
                this.maxValueBaseHigh = value;
            }
        }

		public double MIN_VALUE_BASE_LIMIT {
            get {
                return this.minValueBaseLimit;
            }
            set {
                this.minValueBaseLimit = value;
            }
        }

		public double MIN_VALUE_BASE_LOW {
            get {
                return this.minValueBaseLow;
            }
            set {
                this.minValueBaseLow = value;
            }
        }

        /// <summary>
        /// Writes only the flag; the background colour is not updated.
        /// </summary>
        public bool Selected {
            get {
                return m_selected;
            }
            set {
                m_selected = value;
            }
        }

        public string PropertyType {
            get {
                return m_type;
            }
            set {
                m_type = value;
            }
        }

        public string PropertyUnit {
            get {
                return m_unit;
            }
            set {
                m_unit = value;
            }
        }

        public string PropertyUnitDefault {
            get {
                return m_unit_default;
            }
            set {
                m_unit_default = value;
            }
        }

        public int PropertyHeight {
            set {
                m_height = value;
            }
            get {
                return m_height;
            }
        }

        public int PropertyWidth {
            set {
                m_width = value;
            }
            get {
                return m_width;
            }
        }

        /// <summary>
        /// Stores the bare value in lastValue and shows it with a space and the unit, so 2.50 and A
        /// give 2.50 A; this base getter returns the whole text, unit included.
        /// </summary>
        public virtual string PropertyValue {
            get {
                return this.Text;
            }
            set {
                this.Text = value + " " + m_unit;
                this.lastValue = value;
            }
        }

        public virtual string LastValue {
            get {
                return this.lastValue;
            }
            set {
            }
        }

        public virtual void ChangeValue(int movement) {
            // The text is parsed as a number, so this relies on an override, such as
            // PropertyAmplitude's, that returns the value without its unit.
            double valueNow = Convert.ToDouble(this.PropertyValue);
            valueNow = GetUpdatedValue(movement, valueNow);
            this.PropertyValue = valueNow.ToString();

            // Every step is followed by a CAN heartbeat sent through the CanOpenManager singleton.
            CanOpenManager.Instance.SendHeartbeat(1905, 5); // Send CAN heartbeat
        }

        /// <summary>
        /// Change proposes the new value and this method clamps it to
        /// MIN_VALUE_LIMIT..MAX_VALUE_LIMIT; with limits 0 and 35, a proposed 35.9 becomes 35 and a
        /// proposed -0.0005 becomes 0.
        /// </summary>
        public virtual double GetUpdatedValue(int movement, double value) {
            double valueNow = Change(movement, value); 
            if (valueNow < MIN_VALUE_LIMIT) {
                return MIN_VALUE_LIMIT;
            }
            else if (valueNow > MAX_VALUE_LIMIT) {
                return MAX_VALUE_LIMIT;
            }
            return valueNow;
        }

        /// <summary>
        /// Keeps m_width in step with the new width; the height comes from m_height.
        /// </summary>
        public void PropertyResize(int width) {
            this.Size = new Size(width, m_height);
            m_width = width;
        }

        public object Owner {
            get {
                return m_owner;
            }
            set {
                m_owner = value;
            }
        }

        public Color DefaultBackColor {
            get {
                return this.BackColor;
            }
            set {
                this.BackColor = value;
            }
        }

        public Color CurrentActiveColor {
            get {
                return this.current_active_color;
            }
            set {
                this.current_active_color = value;
            }
        }

        /// <summary>
        /// Works out the background from Active and Mode, using the same three modes that allow
        /// selection, and clears any custom current_active_color so the next deselect uses
        /// active_color; Selected is not changed.
        /// </summary>
        public void PropertyReset() {
            if (m_active) {
				if (m_mode == SverkerDLL.GeneratorModeEnum.DORMANT || m_mode == SverkerDLL.GeneratorModeEnum.SLEEP || m_mode == SverkerDLL.GeneratorModeEnum.REDUCED_POWER) {
                    this.DefaultBackColor = this.active_color;
                }
                else {
                    this.DefaultBackColor = this.inactive_color;
                }
            }
            else {
                this.DefaultBackColor = this.inactive_color;
            }
            this.current_active_color = this.active_color;
        }

        /// <summary>
        /// A zero movement returns the value unchanged. Otherwise the increment comes from the
        /// first Range entry whose NextRangeValue lies above the value's magnitude, so negative
        /// values step like positive ones.
        /// </summary>
        public virtual double Change(int movement, double value) {
            if (movement != 0) {
                double valAbs = Math.Abs(value);
                double minIncr = defaultResolution;
                int roundDigits = defaultRoundDigits;
                for (int i = 0; Range != null && i < Range.Count; i++) {
                    double nextVal = Range[i].NextRangeValue;
                    int comp = valAbs.CompareTo(nextVal);
                    // At a boundary, the direction decides: with entries at 1 and 10, a value of
                    // exactly 1.0 stepping down matches the first entry's increment, while
                    // stepping up passes on to the second entry.
                    if (comp < 0 || movement < 0 && comp <= 0) {
                        minIncr = Range[i].MinIncrement;
                        roundDigits = Range[i].RoundDigits;
                        break;
                    }
                }

                // The product is rounded to the entry's digits to drop binary noise: 0.1 * 3 is
                // 0.30000000000000004 and rounds to 0.3 with one digit. Only the increment is
                // rounded, not the sum.
                value += Math.Round(minIncr * movement, roundDigits);
            }
            return value;
        }

    }

    /// <summary>
    /// Adds an AC/DC mode and a getter that removes the unit from the shown text.
    /// </summary>
    public class PropertyAmplitude : BaseProperty {
        public enum AmplitudeMode { AC, DC }
        protected AmplitudeMode AMode;

        public override PropertyType PropType {
            get {
                // Created on first use and then cached in m_PropType.
                return m_PropType ?? (m_PropType = new AmplitudeType(this));
            }
        }

        public PropertyAmplitude(object parent, string decimalString, List<RangeSpec> range, double resolution, int digits, string unit): base(parent, decimalString, range, resolution, digits, unit) {
            InitializeComponent(70);
        }

        public PropertyAmplitude(object parent, string decimalString): base(parent, decimalString) {
            InitializeComponent(70);
        }

        public PropertyAmplitude(object parent, int width, string unit) : base(parent, unit) {
            InitializeComponent(width);
        }

        /// <summary>
        /// Sets the box width and records the width and current height for PropertyResize and the
        /// size properties.
        /// </summary>
        private void InitializeComponent(int width) {
            this.Width = width;
            m_height = this.Size.Height;
            m_width = width;
        }

        public override string PropertyValue {
            get {
                string valueNow = base.PropertyValue;
                // The dash pattern reads as an empty string; otherwise the text up to the first
                // space is returned, so 2.50 A gives 2.50.
                if (valueNow.Equals(INACTIVE_PATTERN)) {
                    valueNow = "";
                }
                else {
                    valueNow = valueNow.Substring(0, valueNow.IndexOf(' '));
                }
                return valueNow;
            }
            set {
                base.PropertyValue = value; 
            }
        }
    }

    /// <summary>
    /// Amp field whose limits scale with the parent generator's m_ampCoeff and whose number of
    /// decimals shrinks as the value grows.
    /// </summary>
    public class PropertyCurrent : PropertyAmplitude {
		protected uint PROPERTY_MIN_LIMIT = 0; //[A]
		protected uint PROPERTY_MIN_LOW  = 0; //[A]
		protected uint PROPERTY_MAX_LIMIT = 35; //[A]
		protected uint PROPERTY_MAX_HIGH = 35; //[A]
		protected double PROPERTY_DELTA_MIN = 0;
		protected double PROPERTY_DELTA_MAX = 35;
        /// <summary>
        /// Floor for the maximum and delta limits, whatever the coefficient.
        /// </summary>
        protected double PROPRTY_MAX_LIMIT_SERIAL = 18; // For serie
        public PropertyCurrent(object parent, int width, AmplitudeMode m)
            : base(parent, width, "F3") {
            AMode = m;
            PROPERTY_MAX_LIMIT = (uint)(m == AmplitudeMode.AC ? 35 : 35);
            PROPERTY_MAX_HIGH = PROPERTY_MAX_LIMIT;
            PROPERTY_DELTA_MAX = PROPERTY_MAX_LIMIT;
            PROPERTY_DELTA_MIN = PROPERTY_MIN_LIMIT;
			// The coefficient stays 1 when the parent is not a Generator.
			int m_ampCoeff = 1;
			object tmp_genverk = null;
			if (parent is Generator) {
				tmp_genverk = (Generator)parent;
			}
			if (!ReferenceEquals(tmp_genverk, null)) {
				m_ampCoeff = ((Generator)tmp_genverk).m_ampCoeff;
			}
            // Unit and default unit are fixed to A here.
            this.PropertyUnit = "A";
            this.PropertyUnitDefault = "A";
			// The int casts make the product an integer: coefficient 1 gives max(35, 18) = 35,
			// coefficient 2 gives 70, and coefficient 0 still leaves 18.
			MAX_VALUE_LIMIT = Math.Max((int)PROPERTY_MAX_LIMIT * m_ampCoeff, (int)PROPRTY_MAX_LIMIT_SERIAL);
			MAX_VALUE_HIGH = Math.Max((int)PROPERTY_MAX_HIGH * m_ampCoeff, (int)PROPRTY_MAX_LIMIT_SERIAL);
			// The minimum limits stay 0 for any coefficient, since the base minima are 0.
			MIN_VALUE_LIMIT = ((int)PROPERTY_MIN_LIMIT) * m_ampCoeff;
			MIN_VALUE_LOW = ((int)PROPERTY_MIN_LOW) * m_ampCoeff;
			MAX_VALUE_BASE_LIMIT = MAX_VALUE_LIMIT;
			MAX_VALUE_BASE_HIGH = MAX_VALUE_HIGH;
			MIN_VALUE_BASE_LIMIT = ((int)PROPERTY_MIN_LIMIT) * m_ampCoeff;
			MIN_VALUE_BASE_LOW = ((int)PROPERTY_MIN_LOW) * m_ampCoeff;
			DELTA_MAX_VALUE = Math.Max((int)PROPERTY_DELTA_MAX * m_ampCoeff, (int)PROPRTY_MAX_LIMIT_SERIAL);
			DELTA_MIN_VALUE = PROPERTY_DELTA_MIN * m_ampCoeff;
            // Replaces any range table with three entries; a value at or above the last entry's
            // boundary steps by defaultResolution 1, rounded to whole numbers.
            Range = new List<RangeSpec> { 
                new RangeSpec(1, 0.001, 3),
                new RangeSpec(10, 0.01, 2),
                new RangeSpec(100, 0.1, 1)
            };
            defaultResolution = 1;
            defaultRoundDigits = 0;
        }

        public override string PropertyValue {
            get {
                return base.PropertyValue;
            }
            // Non-empty input is parsed and reformatted by magnitude before the unit is added; an
            // empty value gives text made only of the space and the unit.
            set {
                string valueNow = string.Empty;
                if (!value.IsNullOrEmpty()) {
                    double val = double.Parse(value);
                    valueNow = val.ToString(DecimalString(val));
                }
                base.PropertyValue = valueNow;
            }
        }

        /// <summary>
        /// Precision by magnitude: 0.5 shows three decimals, 2.5 two and 12.5 one. Negative values
        /// fall into the first branch.
        /// </summary>
        public override string DecimalString(double value) {
            if (value < 1)
                return "F3";
            else if (value < 10)
                return "F2";
            else
                return "F1";
        }
    }

    /// <summary>
    /// Tags the field RMS; OnGotFocus reports this tag as the event's Property.
    /// </summary>
    public class PropertyCurrentRms : PropertyCurrent {
        public PropertyCurrentRms(object parent, int width) : base(parent, width, AmplitudeMode.AC) {
            PropertyType = "RMS";
        }
    }

    /// <summary>
    /// Tags the field with DC_PATTERN.
    /// </summary>
    public class PropertyCurrentDC : PropertyCurrent {
        public PropertyCurrentDC(object parent, int width) : base(parent, width, AmplitudeMode.DC) {
            PropertyType = BaseProperty.DC_PATTERN;
        }
    }
}
