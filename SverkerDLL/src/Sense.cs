namespace SverkerDLL {
	/// <summary>
	/// BI input state sense approach: contact closure or voltage.
	/// </summary>
	public enum Sense {
		/// <summary>
		/// Under Contact a closed contact reads high; Voltage inverts this, so flipping the sense
		/// turns every BI reading upside down.
		/// </summary>
		Contact = 0,	// the BI level corresponds to the ON or OFF state of a contact - ON high, OFF low
		Voltage = 1,	// the BI level corresponds to a voltage level - ON low, OFF high
		// The same values under the names the screens and sessions use.
		CONTACT = Contact, NORMAL_OPEN = Contact, BI_LevelActiveHigh = Contact,
		VOLTAGE = Voltage, Flex = Voltage, BI_LevelActiveLow = Voltage
	};
}
