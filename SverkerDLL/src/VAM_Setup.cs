/*
 * Persists voltmeter settings under the same HKLM VAM key as AMPMETER_SETUP, as a three-byte
 * binary value plus 0/1 DWORD hold flags. It also defines ValuePair and shared VAM constants.
 */
using System;
using Microsoft.Win32;

namespace SverkerDLL
{
  public struct VOLTMETER_SETUP
  {
    const string REG_PATH = @"SOFTWARE\Sverker900\VAM";
    public byte VOLTAGE_Range;
    public byte VOLTAGE_Type;
    public byte CALIBRATION_Auto_OnOff;
    public bool rangeChanged, typeChanged, autoChanged, trip_hold_active, stop_hold_active, hold_enabled;

    public void Save2Reg()
    {
      RegistryKey rk = Registry.LocalMachine.CreateSubKey(REG_PATH);
      rk.SetValue("VOLTMETER_SETTINGS", new byte[] { VOLTAGE_Range, VOLTAGE_Type, CALIBRATION_Auto_OnOff }, RegistryValueKind.Binary);
      rk.SetValue("TripHoldVolt",(trip_hold_active?1:0),RegistryValueKind.DWord);
      rk.SetValue("StopHoldVolt", (stop_hold_active ? 1 : 0), RegistryValueKind.DWord);
      rk.Close();
    }

    public void Reg2val()
    {
      byte[] rv;
      RegistryKey rk = Registry.LocalMachine.CreateSubKey(REG_PATH);
      // A missing value yields range 0, type 0 and auto calibration 1; a stored value shorter than
      // three bytes throws on indexing.
      rv = (byte[])rk.GetValue("VOLTMETER_SETTINGS", new byte[] { 0, 0, 1 });
      VOLTAGE_Range = rv[0];
      VOLTAGE_Type = rv[1];
      CALIBRATION_Auto_OnOff = rv[2];
      trip_hold_active = Convert.ToBoolean(rk.GetValue("TripHoldVolt",false));
      stop_hold_active = Convert.ToBoolean(rk.GetValue("StopHoldVolt", false));
      // Hold_Enable is the same registry value the ammeter struct reads, so SetHoldEnabled on
      // either struct changes both.
      hold_enabled = Convert.ToBoolean(rk.GetValue("Hold_Enable", false));
      rk.Close();
    }

    public void SetHoldEnabled(bool enabled)
    {
      RegistryKey rk = Registry.LocalMachine.CreateSubKey(REG_PATH);
      rk.SetValue("Hold_Enable", (enabled?1:0), RegistryValueKind.DWord);
      rk.Close();
    }
  } // end VOLTMETER_SETUP

  public class ValuePair
  {
    public int value;
    public bool dirty;

    /// <summary>
    /// A value built without a flag starts dirty; the second constructor lets callers choose.
    /// </summary>
    public ValuePair(int value)
    {
      this.value = value;
      this.dirty = true;
    }
    public ValuePair(int value, bool dirty)
    {
      this.value = value;
      this.dirty = dirty;
    }
  }

  public class VAM_CONSTANTS
  {
    public const uint VAM_THAW_CMD = 0;
    public const uint VAM_ARM_CMD = 1;
    public const uint VAM_TRIPPED_CMD = 2;
    /// <summary>
    /// The volt and amp active values are separate bits, 1 and 2.
    /// </summary>
    public const uint VAM_VOLT_ACTIVE = 1;
    public const uint VAM_AMP_ACTIVE = 2;
    public const int MAX_VAM_VALUES_TO_READ = 5;
    public const int MAX_VAM_VALUE_COUNT = 8;
    public const int MAX_VAM_VALUE_RESULT_SIZE = 8;
    public const int ARC_MINUTES = 60;
    public const int MIN_PHASE = -360;
    public const int MAX_PHASE = 360;
    public const string STRING_UNDEF = "---";
    public const double DOUBLE_UNDEF = 999999.0;
    /// <summary>
    /// The micro values combine as bits: VAM_MICRO_AMP_VOLT (3) is VAM_MICRO_AMP (1) together with
    /// VAM_MICRO_VOLT (2).
    /// </summary>
    public const uint VAM_MICRO_NONE = 0;
    public const uint VAM_MICRO_AMP = 1;
    public const uint VAM_MICRO_VOLT = 2;
    public const uint VAM_MICRO_AMP_VOLT = 3;
  }
}
