/*
 * Provides machine configuration by combining generator modes from the device database with
 * settings kept in the registry. The constructor derives the current and voltage generator
 * grouping and the U4 role once, from the modes of I1–I3 and U1–U4. Supply and default-generator
 * values are re-read from the registry on every access. Voltmeter and ammeter settings are loaded
 * once, on first use, and each change writes its whole struct back.
 */
using System;
using Microsoft.Win32;

namespace SverkerDLL
{
	public class RegistryMachineConfig : IMachineConfig
	{
		private GENERATOR_CONFIG currentGenConfig;
		public GENERATOR_CONFIG CurrentGenConfig
		{
			get { return currentGenConfig; }
		}

		private GENERATOR_CONFIG voltageGenConfig;
		public GENERATOR_CONFIG VoltageGenConfig
		{
			get { return voltageGenConfig; }
		}

		private U4_USAGE u4Config;
		public U4_USAGE U4Config
		{
			get { return u4Config; }
		}

		// format used in AmpMeter values
		private string amFormat = "F3";

		/// <summary>
		/// These setup structs are fields, so calling Reg2val or Save2Reg on them updates the
		/// stored copy in place, and it persists between property calls.
		/// </summary>
		DEFAULT_GENERATOR_SETUP defaultSetup = new DEFAULT_GENERATOR_SETUP();
		SUPPLY_SETUP supplySetup = new SUPPLY_SETUP();
		SverkerDLL.VOLTMETER_SETUP vmSetup = new SverkerDLL.VOLTMETER_SETUP();
		SverkerDLL.AMPMETER_SETUP amSetup = new SverkerDLL.AMPMETER_SETUP();

		/// <summary>
		/// Once this is set, registry changes made elsewhere are not picked up by this instance.
		/// </summary>
		bool vamSetupLoaded;

		public RegistryMachineConfig()
		{

			// Retrieve generator mode
			Database.DeviceDatabase dd = Database.DeviceDatabase.Instance;
			System.Collections.Generic.List<GeneratorBase> gl = dd.GetActiveGenerators();

			// Slot 0 stays unused, so I1 sits at igens[1] and U4 at vgens[4].
			GeneratorBase[] igens = new GeneratorBase[4];
			GeneratorBase[] vgens = new GeneratorBase[5];

			foreach (GeneratorBase g in gl)
			{
				/* I1..I3 and U1..U4 have a fixed mapping to match pre-configuration */
				if (g.NAME == "I1")
					igens[1] = g;
				else if (g.NAME == "I2")
					igens[2] = g;
				else if (g.NAME == "I3")
					igens[3] = g;
				else if (g.NAME == "U1")
					vgens[1] = g;
				else if (g.NAME == "U2")
					vgens[2] = g;
				else if (g.NAME == "U3")
					vgens[3] = g;
				else if (g.NAME == "U4")
					vgens[4] = g;
			}
			// Each of I1–I3 must be among the active generators, because a missing name leaves a
			// null slot and reading MODE then throws. Grouped modes expect I3 as master, with I1
			// and I2 as its slaves; any mix not listed gives Undefined.
			if ((igens[1].MODE == GeneratorModeEnum.ParallelSlave) &&
				(igens[2].MODE == GeneratorModeEnum.ParallelSlave) &&
				(igens[3].MODE == GeneratorModeEnum.Parallel) )
				currentGenConfig = GENERATOR_CONFIG.Parallel;
			else if ((igens[1].MODE == GeneratorModeEnum.SerialSlave) &&
					 (igens[2].MODE == GeneratorModeEnum.SerialSlave) &&
					 (igens[3].MODE == GeneratorModeEnum.Serial) )
				currentGenConfig = GENERATOR_CONFIG.Serial;
			else if ((igens[1].MODE == GeneratorModeEnum.Normal) &&
					 (igens[2].MODE == GeneratorModeEnum.Normal) &&
					 (igens[3].MODE == GeneratorModeEnum.Normal) )
				currentGenConfig = GENERATOR_CONFIG.Individual;
			else
				currentGenConfig = GENERATOR_CONFIG.Undefined;

			// U1 is the voltage master, with U2 and U3 as its slaves. The first three cases need
			// U4 to be a Normal supply and give DC_Supply. The next three need U4 not to be a
			// supply and give Generator. For example, U1 Serial, U2 and U3 SerialSlave, and U4
			// Normal with IS_SUPPLY give Serial and DC_Supply.
			if ((vgens[1].MODE == GeneratorModeEnum.Parallel) &&
				(vgens[2].MODE == GeneratorModeEnum.ParallelSlave) &&
				(vgens[3].MODE == GeneratorModeEnum.ParallelSlave) &&
				(vgens[4].MODE == GeneratorModeEnum.Normal) && vgens[4].IS_SUPPLY)
			{
				voltageGenConfig = GENERATOR_CONFIG.Parallel;
				u4Config = U4_USAGE.DC_Supply;
			}
			else if ((vgens[1].MODE == GeneratorModeEnum.Serial) &&
					 (vgens[2].MODE == GeneratorModeEnum.SerialSlave) &&
					 (vgens[3].MODE == GeneratorModeEnum.SerialSlave) &&
					 (vgens[4].MODE == GeneratorModeEnum.Normal) && vgens[4].IS_SUPPLY)
			{
				voltageGenConfig = GENERATOR_CONFIG.Serial;
				u4Config = U4_USAGE.DC_Supply;
			}
			else if ((vgens[1].MODE == GeneratorModeEnum.Normal) &&
					 (vgens[2].MODE == GeneratorModeEnum.Normal) &&
					 (vgens[3].MODE == GeneratorModeEnum.Normal) &&
					 (vgens[4].MODE == GeneratorModeEnum.Normal) && vgens[4].IS_SUPPLY  )
			{
				voltageGenConfig = GENERATOR_CONFIG.Individual;
				u4Config = U4_USAGE.DC_Supply;
			}
			else if ( (vgens[1].MODE == GeneratorModeEnum.Parallel) &&
						(vgens[2].MODE == GeneratorModeEnum.ParallelSlave) &&
						(vgens[3].MODE == GeneratorModeEnum.ParallelSlave) &&
						(vgens[4].MODE == GeneratorModeEnum.ParallelSlave) && !vgens[4].IS_SUPPLY )
			{
				voltageGenConfig = GENERATOR_CONFIG.Parallel;
				u4Config = U4_USAGE.Generator;
			}
			else if ((vgens[1].MODE == GeneratorModeEnum.Serial) &&
				(vgens[2].MODE == GeneratorModeEnum.SerialSlave) &&
				(vgens[3].MODE == GeneratorModeEnum.SerialSlave) &&
				(vgens[4].MODE == GeneratorModeEnum.SerialSlave) && !vgens[4].IS_SUPPLY)
			{
				voltageGenConfig = GENERATOR_CONFIG.Serial;
				u4Config = U4_USAGE.Generator;
			}
			else if ((vgens[1].MODE == GeneratorModeEnum.Normal) &&
				(vgens[2].MODE == GeneratorModeEnum.Normal) &&
				(vgens[3].MODE == GeneratorModeEnum.Normal) &&
				(vgens[4].MODE == GeneratorModeEnum.Normal) && !vgens[4].IS_SUPPLY)
			{
				voltageGenConfig = GENERATOR_CONFIG.Individual;
				u4Config = U4_USAGE.Generator;
			}
			else
			{
				voltageGenConfig = GENERATOR_CONFIG.Undefined;
				u4Config = U4_USAGE.Undefined;
			}
		}

		public bool SupplyOn
		{
			get
			{
				supplySetup.Reg2val();
				return supplySetup.OnOff;
			}

			set
			{
				supplySetup.OnOff = value;
				supplySetup.Save2Reg();
			}
		}

		/// <summary>
		/// Get true if current supply is DC
		/// </summary>
		public bool SupplyDCVoltage
		{
			get
			{
				supplySetup.Reg2val();
				return supplySetup.IsDCSupply;
			}
		}

		public double SupplyVoltage
		{
			set
			{
				// The value is stored in thousandths, so 110.0 becomes 110000. Convert.ToUInt32
				// rounds to a whole number and throws for negative input.
				supplySetup.Voltage = Convert.ToUInt32(1000.0 * value);
				supplySetup.Save2Reg();
			}
		}

		public double SystemFrequency
		{
			get 
			{
				// Reg2val throws if any GeneratorDefault value is missing, even though only the
				// frequency is used here; a stored 50000 returns 50.0.
				defaultSetup.Reg2val();
				return (Convert.ToDouble(defaultSetup.frequency) / 1000.0);
			}
		}

		public double ImpedanceFrequency
		{
			get 
			{ 
				// Reading passes false and 0, while writing passes true and the frequency in
				// thousandths, so 50.0 becomes 50000. The reference frequency below uses U4
				// instead of U1.
				return (double)SverkerDLL.WorkSheet.ReadWrite_FrequencyFromRegistry("IMPEDANCE", "U1", false, 0) / 1000.0;
			}

			set
			{
				SverkerDLL.WorkSheet.ReadWrite_FrequencyFromRegistry("IMPEDANCE", "U1", true, Convert.ToUInt32(1000.0 * value));
			}
		}
		public double ImpedanceUrefFrequency
		{
			get
			{
				return (double)SverkerDLL.WorkSheet.ReadWrite_FrequencyFromRegistry("IMPEDANCE", "U4", false, 0) / 1000.0;
			}

			set
			{
				SverkerDLL.WorkSheet.ReadWrite_FrequencyFromRegistry("IMPEDANCE", "U4", true, Convert.ToUInt32(1000.0 * value));
			}
		}

		public VamRange VoltmeterRange
		{
			get
			{
				loadVam();
				// The stored range byte is cast straight to VamRange.
				return (VamRange)vmSetup.VOLTAGE_Range;
			}
			set
			{
				loadVam();
				vmSetup.VOLTAGE_Range = (byte)value;
				saveVm();
			}
		}
		
		public bool VoltmeterAcMode
		{
			get
			{
				loadVam();
				// A type byte of 0 means AC. The setter stores Convert.ToByte(!value), so true
				// writes 0 and false writes 1; the ammeter works the same way.
				return vmSetup.VOLTAGE_Type == 0;
			}
			set
			{
				loadVam();
				vmSetup.VOLTAGE_Type = Convert.ToByte(!value);
				saveVm();
			}
		}

		public bool VoltmeterAutoCalib
		{
			get
			{
				loadVam();
				// Only a byte of exactly 1 reads as on; Convert.ToByte writes 1 for true and 0 for
				// false.
				return vmSetup.CALIBRATION_Auto_OnOff == 1;
			}
			set
			{
				loadVam();
				vmSetup.CALIBRATION_Auto_OnOff = Convert.ToByte(value);
				saveVm();
			}
		}
		
		public bool AmpmeterAcMode
		{
			get
			{
				loadVam();
				return amSetup.CURRENT_Type == 0;
			}
			set
			{
				loadVam();
				amSetup.CURRENT_Type = Convert.ToByte(!value);
				saveAm();
			}
		}

		public bool AmpmeterAutoCalib
		{
			get
			{
				loadVam();
				return amSetup.CALIBRATION_Auto_OnOff == 1;
			}
			set
			{
				loadVam();
				amSetup.CALIBRATION_Auto_OnOff = Convert.ToByte(value);
				saveAm();
			}
		}

		private void loadVam()
		{
			// One flag covers both structs, so both are read on the first access to any meter
			// property. The load has to come before a save, because Save2Reg writes every field of
			// its struct.
			if (!vamSetupLoaded)
			{
				vmSetup.Reg2val();
				amSetup.Reg2val();
				vamSetupLoaded = true;
			}
		}

		private void saveVm()
		{
			vmSetup.Save2Reg();
		}
	
		private void saveAm()
		{
			amSetup.Save2Reg();
		}

		public string AmFormat
		{
			get
			{
				return amFormat;
			}
			set
			{
				amFormat= value;
			}
		}

		public bool CGImproved
		{
			get
			{
				// Only a value of exactly 1 counts as improved; any other value returns false.
				UInt32 t = SverkerDLL.SYSTEM_SETTINGS.CG_IMPROVED;
				if (t != 1)
					return false;
				return true;
			}
		}


	}
}
