/*
 * Persists ammeter settings under the HKLM VAM key that the voltmeter settings also use. Save2Reg
 * writes the current type and auto-calibration flag as a two-byte binary value plus 0/1 DWORD hold
 * and low-current flags. Reg2val reads them back with defaults, and the hold-enable flag has its
 * own DWORD handled by Reg2val, IsHoldEnabled and SetHoldEnabled.
 */
using System;
using Microsoft.Win32;

namespace SverkerDLL
{
  public struct AMPMETER_SETUP
  {
    const string REG_PATH = @"SOFTWARE\Sverker900\VAM";
    public byte CURRENT_Type;
    public byte CALIBRATION_Auto_OnOff;
    public bool typeChanged, autoChanged, trip_hold_active, stop_hold_active, hold_enabled, AMLowCurrent;
    public void Save2Reg()
    {
      RegistryKey rk = Registry.LocalMachine.CreateSubKey(REG_PATH);
      rk.SetValue("AMPEREMETER_SETTINGS",new byte[] { CURRENT_Type, CALIBRATION_Auto_OnOff},RegistryValueKind.Binary);
      rk.SetValue("TripHoldAmp", (trip_hold_active ? 1 : 0), RegistryValueKind.DWord);
      rk.SetValue("StopHoldAmp", (stop_hold_active ? 1 : 0), RegistryValueKind.DWord);
      rk.SetValue("LowCurrent", (AMLowCurrent ? 1 : 0), RegistryValueKind.DWord);
      rk.Close();
    }
    public void Reg2val()
    {
      byte[] rv;
      RegistryKey rk = Registry.LocalMachine.CreateSubKey(REG_PATH);
      // A missing value yields type 0 and auto calibration 1; a stored value shorter than two
      // bytes throws on rv[1].
      rv = (byte[])rk.GetValue("AMPEREMETER_SETTINGS",new byte[] { 0, 1});
      CURRENT_Type = rv[0];
      CALIBRATION_Auto_OnOff = rv[1];
      // Any nonzero DWORD reads as true, and a missing one as false.
      trip_hold_active = Convert.ToBoolean(rk.GetValue("TripHoldAmp", false));
      stop_hold_active = Convert.ToBoolean(rk.GetValue("StopHoldAmp", false));
      hold_enabled = Convert.ToBoolean(rk.GetValue("Hold_Enable", false));
      AMLowCurrent = Convert.ToBoolean(rk.GetValue("LowCurrent", false));
      rk.Close();
    }
    public bool IsHoldEnabled()
    {
      RegistryKey rk = Registry.LocalMachine.CreateSubKey(REG_PATH);
      bool ret = Convert.ToBoolean(rk.GetValue("Hold_Enable", false));
      rk.Close();
      return ret;
    }
    public void SetHoldEnabled(bool enabled)
    {
      RegistryKey rk = Registry.LocalMachine.CreateSubKey(REG_PATH);
      rk.SetValue("Hold_Enable",(enabled?1:0), RegistryValueKind.DWord);
      rk.Close();
    }
  }
}
