/*
 * Holds the supply voltage, on/off state and DC flag. Save2Reg writes them as three DWORD values
 * under one HKEY_LOCAL_MACHINE key, and Reg2val reads them back.
 */
using System;
using Microsoft.Win32;

namespace SverkerDLL
{
  public struct SUPPLY_SETUP
  {
    public UInt32 Voltage;

    public Boolean OnOff;
    public Boolean IsDCSupply;

    public void Save2Reg()
    {
      string strKey = "SOFTWARE\\Sverker900\\Supply";
      RegistryKey rk = Registry.LocalMachine.CreateSubKey(strKey);

      if (rk != null)
      {
				// The booleans are stored as 0 or 1.
				rk.SetValue("ON_OFF", Convert.ToUInt32(OnOff), RegistryValueKind.DWord);

				rk.SetValue("VOLTAGE", Convert.ToUInt32(Voltage), RegistryValueKind.DWord);

				rk.SetValue("IS_DC_SUPPLY", Convert.ToUInt32(IsDCSupply), RegistryValueKind.DWord);

        rk.Close();
      }
      else
      {
				throw new Exception("Error: RegCreateKey: ON_OFF");
      }
    }

    public void Reg2val()
    {
      string strKey = "SOFTWARE\\Sverker900\\Supply";
      // CreateSubKey creates the key if it is missing. If it returns null, the fields are left
      // unchanged, whereas Save2Reg throws.
      RegistryKey rk = Registry.LocalMachine.CreateSubKey(strKey);

      if (rk != null)
      {
				UInt32 ichtemp;
				// Missing values fall back to on, DC supply and voltage 50. Any nonzero stored
				// number reads as true.
				Object retVal = rk.GetValue("ON_OFF", 1);

				if (retVal != null)
				{
					ichtemp = Convert.ToUInt32(retVal);
					OnOff = Convert.ToBoolean(ichtemp);
				}
				else
				{
					throw new Exception("Error: GetValue: ON_OFF");
				}

				retVal = rk.GetValue("IS_DC_SUPPLY", 1);
				
				if (retVal != null)
				{
					ichtemp = Convert.ToUInt32(retVal);
					IsDCSupply = Convert.ToBoolean(ichtemp);
				}
				else
				{
					throw new Exception("Error: GetValue: IS_DC_SUPPLY");
				}

				retVal = rk.GetValue("VOLTAGE", 50);

				if (retVal != null)
				{
					Voltage = Convert.ToUInt32(retVal);
				}
				else
				{
					throw new Exception("Error: GetValue: VOLTAGE");
				}

				rk.Close();
			}
    }
  }
}
