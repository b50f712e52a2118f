namespace SverkerDLL
{
	/// <summary>
	/// HAL interface for tolken exchange at machine configuration level.
	/// </summary>
	public interface IMachineConfig
	{
		// request current generator configuration
		GENERATOR_CONFIG CurrentGenConfig { get; }

		// request voltage generator configuration
		GENERATOR_CONFIG VoltageGenConfig { get; }

		// request U4 user
		U4_USAGE U4Config { get; }

		// tells whether supply voltage must be switched on at start of test or not
		bool SupplyOn { get; set; }

		// sets the supply voltage value (V or A)
		double SupplyVoltage { set; }

		// tells whether the supply voltage is DC or AC
		bool SupplyDCVoltage { get; }

		// tells the module "nouminal" frequency (Hz)
		double SystemFrequency { get; }

		// full range impedance measurement frequency in Hz
		double ImpedanceFrequency { get; set; }

		// low range impedance measurement frequency in Hz (0 if not ('0", or '2-freq' board)
		double ImpedanceUrefFrequency { get; set; }

		// voltmeter mode: measuring range selector (auto or fixed)
		VamRange VoltmeterRange { get; set; }

		// voltmeter mode: AC (1) or DC measurement (0)
		bool VoltmeterAcMode { get; set; }

		// voltmeter mode: DC offset auto calibration on (1) or off (0)
		bool VoltmeterAutoCalib { get; set; }

		// ampmeter mode: AC (1) or DC measurement (0)
		bool AmpmeterAcMode { get; set; }

		// ampmeter mode: DC offset auto calibration on (1) or off (0)
		bool AmpmeterAutoCalib { get; set; }

		// format parameter
		string AmFormat { get; set; }

		// true if cg 'improved' is available, otherwise false
		bool CGImproved { get; }
	}
	/// <summary>
	/// Undefined is 0, so an unset U4_USAGE field reads as undefined.
	/// </summary>
	public enum U4_USAGE
	{
		Undefined = 0,
		DC_Supply = 1,
		Generator = 2,
		// The same values under the names the impedance screens use: U4 as the supply terminal
		// or as a generator.
		NONE = Undefined, TERMINAL = DC_Supply, MEASUREMENT = DC_Supply,
		PREFAULT = Generator, REFERENCE = Generator
	}
}
