namespace SverkerDLL
{
	/// <summary>
	/// Enumeration of generator configurations.
	/// </summary>
	public enum GENERATOR_CONFIG : int
	{
		/// <summary>
		/// Undefined is 0, so a default-initialised GENERATOR_CONFIG reads as undefined rather than
		/// as a real layout.
		/// </summary>
		Undefined = 0,		// configuration not defined
		Individual = 1,		// U1, U2, U3, I1, I2, I3
		Parallel = 2,		// I1+I2+I3
		Serial = 3,			// U1+U2+U3
		EACH_SECONDARY = Individual	// the name the impedance session uses
	}
}
