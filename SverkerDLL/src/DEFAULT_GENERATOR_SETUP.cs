/*
 * Holds the default generator parameters and copies them to and from DWORD values under the HKLM
 * GeneratorDefault key. Save2Reg writes every field, converting each to an unsigned value. Reg2val
 * reads them back and treats every value except ZX_OFF as required.
 */
using System;
using Microsoft.Win32;

namespace SverkerDLL
{
	public struct DEFAULT_GENERATOR_SETUP
	{
		/// <summary>
		/// Frequencies are in thousandths of a hertz: 50000 is 50 Hz and 16667 is about 16.667 Hz.
		/// This matches the division by 1000 in RegistryMachineConfig.SystemFrequency.
		/// </summary>
		public const int DEFAULT_FREQ_50HZ = 50000;
		public const int DEFAULT_FREQ_60HZ = 60000;
		public const int DEFAULT_FREQ_16_6HZ = 16667;


		public int CG_rms;
		public int VG_rms;
		public int frequency;
		public int phase_1;
		public int phase_2;
		public int phase_3;
		public int freq_multiplyer_2;
		public int freq_multiplyer_3;
		public int CG_rms_sequence;
		public int VG_rms_sequence;
		public int ZX_Off;

		public void Save2Reg()
		{
			string sPath = @"SOFTWARE\Sverker900\GeneratorDefault";

			// CreateSubKey opens the key or creates it, and it needs write access to HKLM.
			RegistryKey hKey = Registry.LocalMachine.CreateSubKey(sPath);

			if (hKey != null)
			{
				// Convert.ToUInt32 throws OverflowException for a negative field, so a phase of
				// -90 cannot be saved, and values written before it stay in the registry.
				hKey.SetValue("CG_RMS",Convert.ToUInt32(CG_rms),RegistryValueKind.DWord);
				hKey.SetValue("VG_RMS",Convert.ToUInt32(VG_rms),RegistryValueKind.DWord);
				hKey.SetValue("FREQUENCY",Convert.ToUInt32(frequency),RegistryValueKind.DWord);
				hKey.SetValue("PHASE_1",Convert.ToUInt32(phase_1),RegistryValueKind.DWord);
				hKey.SetValue("PHASE_2",Convert.ToUInt32(phase_2),RegistryValueKind.DWord);
				hKey.SetValue("PHASE_3",Convert.ToUInt32(phase_3),RegistryValueKind.DWord);
				hKey.SetValue("FREQ_MULTIPLIER_2",Convert.ToUInt32(freq_multiplyer_2),RegistryValueKind.DWord);
				hKey.SetValue("FREQ_MULTIPLIER_3",Convert.ToUInt32(freq_multiplyer_3),RegistryValueKind.DWord);
				hKey.SetValue("CG_RMS_SEQUENZE",Convert.ToUInt32(CG_rms_sequence),RegistryValueKind.DWord);
				hKey.SetValue("VG_RMS_SEQUENZE",Convert.ToUInt32(VG_rms_sequence),RegistryValueKind.DWord);
				hKey.SetValue("ZX_OFF",Convert.ToUInt32(ZX_Off),RegistryValueKind.DWord);

				hKey.Close();
			}
			else
				throw new Exception("Error: RegCreateKey: " + "GeneratorDefault");
		}  // end save2Reg


		public void Reg2val()
		{
			string sPath = @"SOFTWARE\Sverker900\GeneratorDefault";
			RegistryKey hKey;
			Object rv;

			// OpenSubKey opens the key read-only and returns null when the key does not exist,
			// which leads to the exception at the end.
			hKey = Registry.LocalMachine.OpenSubKey(sPath);

			if (hKey != null)
			{

				rv = hKey.GetValue("CG_RMS");
				// Reading stops with an exception at the first missing required value. Fields read
				// before it keep their new values, while later ones keep their old values.
				if (rv != null)
					CG_rms = Convert.ToInt32(rv);
				else
					throw new Exception("Error: RegReadValue: " + "CG_RMS");
				rv = hKey.GetValue("VG_RMS");
				if (rv != null)
					VG_rms = Convert.ToInt32(rv);
				else
					throw new Exception("Error: RegReadValue: " + "VG_RMS");

				rv = hKey.GetValue("FREQUENCY");
				if (rv != null)
					frequency = Convert.ToInt32(rv);
				else
					throw new Exception("Error: RegReadValue: " + "FREQUENCY");

				rv = hKey.GetValue("PHASE_1");
				if (rv != null)
					phase_1 = Convert.ToInt32(rv);
				else
					throw new Exception("Error: RegReadValue: " + "PHASE_1");

				rv = hKey.GetValue("PHASE_2");
				if (rv != null)
					phase_2 = Convert.ToInt32(rv);
				else
					throw new Exception("Error: RegReadValue: " + "PHASE_2");

				rv = hKey.GetValue("PHASE_3");
				if (rv != null)
					phase_3 = Convert.ToInt32(rv);
				else
					throw new Exception("Error: RegReadValue: " + "PHASE_3");

				rv = hKey.GetValue("FREQ_MULTIPLIER_2");
				if (rv != null)
					freq_multiplyer_2 = Convert.ToInt32(rv);
				else
					throw new Exception("Error: RegReadValue: " + "FREQ_MULTIPLIER_2");

				rv = hKey.GetValue("FREQ_MULTIPLIER_3");
				if (rv != null)
					freq_multiplyer_3 = Convert.ToInt32(rv);
				else
					throw new Exception("Error: RegReadValue: " + "FREQ_MULTIPLIER_3");

				rv = hKey.GetValue("CG_RMS_SEQUENZE");
				if (rv != null)
					CG_rms_sequence = Convert.ToInt32(rv);
				else
					throw new Exception("Error: RegReadValue: " + "CG_RMS_SEQUENZE");

				rv = hKey.GetValue("VG_RMS_SEQUENZE");
				if (rv != null)
					VG_rms_sequence = Convert.ToInt32(rv);
				else
					throw new Exception("Error: RegReadValue: " + "VG_RMS_SEQUENZE");

				// ZX_OFF alone has a default, so a registry without it loads as 1 instead of
				// failing.
				rv = hKey.GetValue("ZX_OFF", 1);
				if (rv != null)
					ZX_Off = Convert.ToInt32(rv);
				else
					throw new Exception("Error: RegReadValue: " + "ZX_OFF");

				hKey.Close();
			}
			else
				throw new Exception("Error: RegCreateKey: " + sPath);
		} // end reg2val
	}
}
