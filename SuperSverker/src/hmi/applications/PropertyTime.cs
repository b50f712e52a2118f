using System;
using System.Drawing;
using System.Windows.Forms;
using SuperSverker.hmi.tools.Keypad.Type;
using SverkerDLL;


namespace SuperSverker.hmi.applications
{
	/// <summary>
	/// Class for time values in ms or ccs. If time shall be presented in ms then timeInCycles must 
	/// be 0 (false). If ccs then timeInCyckles must be 1 (true).
	/// </summary>

	public class PropertyTime : BaseProperty
	{
		/// <summary>
		/// Backing field for TIMEINCYCLES; writing it directly skips the limit, unit and format
		/// updates done in the setter.
		/// </summary>
		public bool timeInCycles;
		/// <summary>
		/// Time in ms or ccs. false=0=ms. true=1=ccs.
		/// when set to false units are changed to ms .
		/// when set at true units are changed to ccs and Hz are disabled.
		/// </summary>
		public virtual bool TIMEINCYCLES {
			get { return timeInCycles; }
			set {
				timeInCycles = value;

				if (!timeInCycles) {           
					// time in ms
					maxValueHigh = 2.1E6; // 2100 s
					maxValueLimit = maxValueHigh;
					minValueLimit = 0.0;
					minValueLow = 0.0;
					PropertyUnit = "ms";
					PropertyUnitDefault = "ms";
					m_DecimalString = "F0";
				}
				else {
					// time in ccs
					maxValueHigh = 2100.0 * Frequency;
					maxValueLimit = maxValueHigh;
					minValueLimit = 0.0;
					minValueLow = 0.0;
					PropertyUnit = "ccs";
					PropertyUnitDefault = "ccs";
					m_DecimalString = "F1";
				}
			}

		}

		/// <summary>
		/// Return current frequency. 
		/// </summary>
		public double Frequency {
			get {
				DEFAULT_GENERATOR_SETUP defaultGeneratorSetup = new DEFAULT_GENERATOR_SETUP();
				defaultGeneratorSetup.Reg2val();
				// The generator setup holds frequency in mHz; 50000 becomes 50.000 Hz, rounded to
				// three decimals.
				return System.Math.Round(System.Convert.ToDouble(defaultGeneratorSetup.frequency) / 1000, 3); // [Hz]
			} // frequency
		} // Frequency

		public override PropertyType PropType {
			get {
				// The type object is created once and cached, so changing TIMEINCYCLES afterwards
				// leaves the first chosen type in place.
				if (timeInCycles) {
					if (m_PropType == null)
						m_PropType = new PropertyType(this);
				}
				else {
					if (m_PropType == null) {
						m_PropType = new TimeType(this);
					}
				}
				return m_PropType;
			}
		}

		public PropertyTime(Object parent, int width, int height)
			: base(parent, (new SYSTEM_SETTINGS("SOFTWARE\\Sverker900").TimeInCycles == 0) ? "ms" : "ccs" )
		{
			PropertyType = "TIME";

			DEFAULT_GENERATOR_SETUP defaultGeneratorSetup = new DEFAULT_GENERATOR_SETUP();
			defaultGeneratorSetup.Reg2val();
			double frequency = System.Math.Round(System.Convert.ToDouble(defaultGeneratorSetup.frequency) / 1000, 3); // [Hz]

			// Re-reads the same registry setting the base constructor used for the unit, so unit
			// and timeInCycles agree.
			timeInCycles = !((new SYSTEM_SETTINGS("SOFTWARE\\Sverker900").TimeInCycles) == 0);
			// In ms mode the ceiling is 2100 * 1000 = 2.1E6 ms; in cycles mode 2100 s times the
			// frequency in Hz.
			maxValueHigh = 2100.0 * (timeInCycles ? frequency : 1000.0);
			maxValueLimit = maxValueHigh;
			minValueLimit = 0.0;
			minValueLow = 0.0;
			m_DecimalString = timeInCycles ? "F1" : "F0";
			// A height of 0 keeps the control's default height and changes only the width.
			if (height == 0) {
				this.Size = new Size(width, this.Size.Height);
				m_height = this.Size.Height;
			} else {
				this.Size = new Size(width, height);
				m_height = height;
			}

			m_width = width;
		} //constructor

		public override string PropertyValue {
			get {
				// Returns the text up to the first space, dropping the unit; a value with no space
				// makes IndexOf return -1 and Substring throws.
				return base.PropertyValue.Substring( 0, base.PropertyValue.IndexOf( ' ' ) );
			}
			set {
				base.PropertyValue = value;
			}
		}
	} //Class PropertyTime
} //namespace
