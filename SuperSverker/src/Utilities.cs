/*
 * Static helpers that move settings between a Recording's machine configuration, the Windows
 * registry under SOFTWARE\Sverker900, the device database's active generators and the GPIO pins.
 * Binary-input setup is packed into per-input bit masks of BI_SETUP records, with bit 0 for the
 * binary output and bits 1 to 4 for BI1 to BI4. The mask converters here read, write, reset and
 * clamp those masks. Generator worksheets are loaded from, defaulted into and saved to
 * per-application registry paths built from getRegKey. Machine configuration is captured by the
 * Get*MachineState methods and written back by the Load*MachineConfig methods, and the call order
 * inside each group matters because later steps overwrite or reread what earlier ones set. The
 * remaining helpers round milli-unit readings, convert timer values between ms, µs and cycles, and
 * reject current-generator worksheets above amplitude and frequency limits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SuperSverker.logic.Report;
using System.IO;
using SuperSverker.hmi.tools;
using System.Diagnostics;
using Ds = SverkerDLL.Database;
using IDs = SverkerDLL.Database.IDatabase;
using IGen = SverkerDLL.GeneratorBase;
using Microsoft.Win32;
using Languages;
using SverkerDLL;
using ImageContainer;
using System.IO.Ports;
using Crypto;

namespace SuperSverker
{
    /// <summary>
    /// Every member is static; the only shared state is the cached serial number below plus the
    /// static settings and GPIO tables this class writes into.
    /// </summary>
    public class Utilities
    {
        /// <summary>
        /// Filled by the first GetSystemSerialNumber call that gets a non-null answer from the CAN
        /// manager; until then it stays null and each call asks again.
        /// </summary>
        static string SerialNumber;
        
        /// <summary>
        /// Dumps a recording's settings as a plain text listing under \SDMemory\. For each state it
        /// writes the BO flag, then each nullable field as its value or the word NULL, then every
        /// BI and every generator with its harmonic components. States, generators and components
        /// are numbered from 0 but BIs from 1, so a state with four inputs prints STATE: 0 followed
        /// by BI: 1 to BI: 4.
        /// </summary>
        public static void PrintRec(Recording rec, string fileName)
        {
            // The false argument truncates an existing file of that name instead of appending to
            // it.
            StreamWriter sw = new StreamWriter(@"\SDMemory\" + fileName, false);
            sw.WriteLine("Instrument: "+rec.Instrument);
            sw.WriteLine("Mode: "+rec.Settings.Mode);
            sw.WriteLine("NumberOfStates: "+Convert.ToString(rec.Settings.States.Count));
            for (int i = 0; i < rec.Settings.States.Count; i++)
            {
                sw.WriteLine("State: "+Convert.ToString(i));
                State state = rec.Settings.States[i];
                // Prints ON only for State.BO_STATUS.On; every other value prints OFF.
                sw.WriteLine("BO: " + ((State.BO_STATUS.On == state.BO) ? "ON" : "OFF"));
                // Nullable settings print the word NULL rather than an empty value, so an unset
                // field can be told apart from a zero in the listing.
                if (state.MaxDuration != null)
                {
                    sw.WriteLine("MAXDURATION: "+Convert.ToString(state.MaxDuration));
                }
                else
                {
                    sw.WriteLine("MAXDURATION: NULL");
                }
                if (state.Name != null)
                {
                    sw.WriteLine("NAME: "+state.Name);
                }
                else
                {
                    sw.WriteLine("NAME: NULL");
                }
                if (state.OffDelay != null)
                {
                    sw.WriteLine("OFFDELAY: "+Convert.ToString(state.OffDelay));
                }
                else
                {
                    sw.WriteLine("OFFDELAY: NULL");
                }
                sw.WriteLine("NUMBER OF BI: " + Convert.ToString(state.Bi.Count));
                for (int j = 0; j < state.Bi.Count; j++)
                {
                    // The BI number is shifted by one, unlike the zero-based STATE, GEN and COMP
                    // INDEX lines.
                    sw.WriteLine("BI: " + Convert.ToString(j+1));
                    BI bi = state.Bi[j];
                    sw.WriteLine("AND: " + Convert.ToString(bi.And));
                    sw.WriteLine("DIRECTION: " + Convert.ToString(bi.Direction));
                    if (bi.Filter != null)
                    {
                        sw.WriteLine("FILTER: " + Convert.ToString(bi.Filter));
                    }
                    else
                    {
                        sw.WriteLine("FILTER: NULL");
                    }
                    if (bi.Hysteresis != null)
                    {
                        sw.WriteLine("HYSTERESIS: " + Convert.ToString(bi.Hysteresis));
                    }
                    else
                    {
                        sw.WriteLine("HYSTERESIS: NULL");
                    }
                    if (bi.Nr != null)
                    {
                        sw.WriteLine("BI NUM: " + Convert.ToString(bi.Nr));
                    }
                    else
                    {
                        sw.WriteLine("BI NUM: NULL");
                    }
                    sw.WriteLine("SENSE: " + Convert.ToString(bi.Sense));
                    sw.WriteLine("STATUS: " + Convert.ToString(bi.Status));
                    if (bi.Threshold != null)
                    {
                        sw.WriteLine("THRESHOLD: "+Convert.ToString(bi.Threshold));
                    }
                    else
                    {
                        sw.WriteLine("THRESHOLD: NULL");
                    }
                }
                sw.WriteLine("NUMBER OF GEN: "+ Convert.ToString(state.Generators.Count));
                for (int j = 0; j < state.Generators.Count; j++)
                {
                    sw.WriteLine("GEN: "+Convert.ToString(j));
                    RptGenerator gen = state.Generators[j];
                    if (gen.Name != null)
                    {
                        sw.WriteLine("NAME: "+gen.Name);
                    }
                    else
                    {
                        sw.WriteLine("NAME: NULL");
                    }
                    if (gen.Amplitude != null)
                    {
                        sw.WriteLine("AMP: "+Convert.ToString(gen.Amplitude));
                    }
                    else
                    {
                        sw.WriteLine("AMP: NULL");
                    }
                    if (gen.AmpRamp != null)
                    {
                        sw.WriteLine("AMP_RAMP: "+Convert.ToString(gen.AmpRamp));
                    }
                    else
                    {
                        sw.WriteLine("AMP_RAMP: NULL");
                    }
                    if (gen.Frequency != null)
                    {
                        sw.WriteLine("FREQ: "+Convert.ToString(gen.Frequency));
                    }
                    else
                    {
                        sw.WriteLine("FREQ: NULL");
                    }
                    if (gen.FreqRamp != null)
                    {
                        sw.WriteLine("FREQ_RAMP: " + Convert.ToString(gen.FreqRamp));
                    }
                    else
                    {
                        sw.WriteLine("FREQ_RAMP: NULL");
                    }
                    if (gen.Phase != null)
                    {
                        sw.WriteLine("PHASE: "+Convert.ToString(gen.Phase));
                    }
                    else
                    {
                        sw.WriteLine("PHASE: NULL");
                    }
                    if (gen.PhaseRamp != null)
                    {
                        sw.WriteLine("PHASE_RAMP: " + Convert.ToString(gen.PhaseRamp));
                    }
                    else
                    {
                        sw.WriteLine("PHASE_RAMP: NULL");
                    }
                    // With a null component list the file gets a single COMPONENTS: NULL line and
                    // no count, so a generator block ends either with a count and that many
                    // entries or with this one line.
                    if (gen.Components != null)
                    {
                        sw.WriteLine("NUMBER OF COMPONENTS: "+Convert.ToString(gen.Components.Count));
                        for (int k = 0; k < gen.Components.Count; k++)
                        {
                            sw.WriteLine("COMP INDEX: " + Convert.ToString(k));
                            if (gen.Components[k].Nr != null)
                            {
                                sw.WriteLine("NR: " + Convert.ToString(gen.Components[k].Nr));
                            }
                            else
                            {
                                sw.WriteLine("NR: NULL");
                            }
                            if (gen.Components[k].Percentage != null)
                            {
                                sw.WriteLine("PROCENTAGE: " + Convert.ToString(gen.Components[k].Percentage));
                            }
                            else
                            {
                                sw.WriteLine("PROCENTAGE: NULL");
                            }
                        }
                    }
                    else
                    {
                        sw.WriteLine("COMPONENTS: NULL");
                    }
                }
            }
            // Close flushes whatever text is still buffered and releases the file.
            sw.Close();
        }

        /// <summary>
        /// Rounds a value already in volts or amperes to three decimals below 10, two below 100 and
        /// one from 100 up: 5.12345 gives 5.123, 45.678 gives 45.68 and 123.456 gives 123.5.
        /// Math.Round without a mode rounds exact halves to the even digit, and negative values
        /// always take three decimals because they are below 10.
        /// </summary>
        public static double VAM_Round_Current_Volt(double value)
        {
            int decimals = (value < 10) ? 3 : (value < 100) ? 2 : 1;
            return Math.Round(value, decimals);
        }

        /// <summary>
        /// Converts milliamperes to amperes and keeps three decimals below 1 A, two below 10 A and
        /// one from 10 A up: 1234 mA becomes 1.234 A, which falls in the two-decimal band and is
        /// returned as 1.23.
        /// </summary>
        public static double Round_Current(int value_mA)
        {
            double value = Convert.ToDouble(value_mA) / 1000;
            int decimals = (value < 1) ? 3 : (value < 10) ? 2 : 1;
            return Math.Round(value, decimals);
        }

        /// <summary>
        /// Millivolts to volts with two decimals below 100 V and one from 100 V up: 230456 mV
        /// becomes 230.456 and is returned as 230.5, while 12345 mV stays 12.35.
        /// </summary>
        public static double Round_Voltage(int value_mV)
        {
            double value = Convert.ToDouble(value_mV) / 1000;
            int decimals = (value < 100) ? 2 : 1;
            return Math.Round(value, decimals);
        }

        /// <summary>
        /// Millidegrees to degrees with one decimal, as text: 120456 becomes 120.456, rounds to
        /// 120.5 and is formatted with "F1", so a whole value still shows a trailing .0 and the
        /// decimal separator follows the current culture.
        /// </summary>
        public static string Round_Phase_ToString(int value_mDegrees)
        {
            double value = Convert.ToDouble(value_mDegrees) / 1000;
            double rv = Math.Round(value, 1);
            return rv.ToString("F" + 1);
        }

        /// <summary>
        /// Same conversion as Round_Phase_ToString but returned as a number, so -30049 gives -30.0
        /// without any fixed text formatting.
        /// </summary>
        public static double Round_Phase(int value_mDegrees)
        {
            double value = Convert.ToDouble(value_mDegrees) / 1000;
            return Math.Round(value, 1);
        }

        /// <summary>
        /// Since an integer mHz value has at most three decimals in hertz, the rounding only trims
        /// floating-point noise from the division: 50123 gives 50.123.
        /// </summary>
        public static double Round_Freq(int value_mHz)
        {
            double value = Convert.ToDouble(value_mHz) / 1000;
            return Math.Round(value, 3);
        }

        /// <summary>
        /// Text form of Round_Freq padded to three decimals, so 50000 mHz gives "50.000" rather
        /// than "50".
        /// </summary>
        public static string Round_Freq_ToString(int value_mHz)
        {
            double value = Convert.ToDouble(value_mHz) / 1000;
            double rv = Math.Round(value, 3);
            return rv.ToString("F" + 3);
        }
        /// <summary>
        /// Loads the BI setup stored under the given registry key and returns only its timing mode;
        /// 0 is the value EnableTimingMode and SetBI_Default use for off.
        /// </summary>
        public static int GetTimingMode(string regKey)
        {
            BI_SETUP biSetup = new BI_SETUP();
            biSetup.Reg2val(regKey);
            return biSetup.BI_TimingMode;
        }

        /// <summary>
        /// Turning on writes only when the stored mode is 0, choosing 2 for the sequencer and 1
        /// elsewhere, so a mode that is already 1 or 2 is kept untouched even if isSequencer
        /// disagrees. Turning off always writes 0, even when the stored value already was 0.
        /// </summary>
        public static void EnableTimingMode(bool enable, string keyName, bool isSequencer)
        {
            BI_SETUP biSetup = new BI_SETUP();
            biSetup.Reg2val(keyName);
            if (enable == true)
            {
                if (biSetup.BI_TimingMode == 0)
                {
                    if (isSequencer == true)
                    {
                        biSetup.BI_TimingMode = 2;
                    }
                    else
                    {
                        biSetup.BI_TimingMode = 1;
                    }
                    biSetup.Save2Reg(keyName);
                }
            }
            else
            {
                biSetup.BI_TimingMode = 0;
                biSetup.Save2Reg(keyName);
            }
        }

        /// <summary>
        /// Resets the BI setup of every application under SOFTWARE\Sverker900\APP: AND mask
        /// cleared, TRIP_OnOff_Mask set to 126 and timing mode 0. IMPEDANCE and CT_MAGNETIZATION
        /// are left alone, SEQUENCER keeps one BI setup per step under its Sequencer subkey, and
        /// every other application keeps a single one under BiSettings. If the APP key cannot be
        /// opened nothing is done and no error is raised.
        /// </summary>
        public static void SetBI_Default()
        {
            IDs db = SverkerDLL.Database.DeviceDatabase.Instance;
            RegistryKey rkey;
            String parentKey = "SOFTWARE\\Sverker900\\APP";
            if ((rkey = Registry.LocalMachine.OpenSubKey(parentKey)) != null)
            {
                int SubKeyCount = rkey.SubKeyCount;
                string[] SubKeyNames = rkey.GetSubKeyNames();
                // The subkey names are fetched before the loop, so closing rkey at the end of each
                // pass does not stop the iteration over them.
                for (int i = 0; i < SubKeyCount; i++)
                {
                    string regSubKey = SubKeyNames[i];
                    if(regSubKey.Equals("IMPEDANCE") || regSubKey.Equals("CT_MAGNETIZATION"))
                    {
                        continue;
                    }
                    else if (regSubKey.Equals("SEQUENCER"))
                    {
                        // The sequencer's BI setups sit one level deeper than the other
                        // applications', under SEQUENCER\Sequencer\<step>.
                        String regKeySq = parentKey + "\\" + regSubKey;
                        RegistryKey rKeySq;
                        // Sequencer has 2 sub keys Sequencer and Adapter.
                        if ((rKeySq = Registry.LocalMachine.OpenSubKey(regKeySq)) != null)
                        {
                            int SubKeyCountSq = rKeySq.SubKeyCount;
                            string[] SubKeyNamesSq = rKeySq.GetSubKeyNames();
                            for (int j = 0; j < SubKeyCountSq; j++)
                            {
                                if (SubKeyNamesSq[j].Equals("Sequencer"))
                                {
                                    String regSeqKey = regKeySq + "\\" + SubKeyNamesSq[j]; // Sequencer sub key
                                    RegistryKey rSeqKey;
                                    // find number of steps in sequencer
                                    if ((rSeqKey = Registry.LocalMachine.OpenSubKey(regSeqKey)) != null)
                                    {
                                        // The step list overwrites the outer loop's count and
                                        // names; the break below leaves that loop straight after,
                                        // so no later outer pass reads the replaced values.
                                        SubKeyCountSq = rSeqKey.SubKeyCount;
                                        SubKeyNamesSq = rSeqKey.GetSubKeyNames();
                                        rSeqKey.Close();

                                        for (int j2 = 0; j2 < SubKeyCountSq; j2++)
                                        {
                                            // Every subkey of Sequencer is reset as a step, so the
                                            // number of steps is whatever subkeys exist rather
                                            // than a stored count.
                                            string regBIKey = regSeqKey + "\\" + SubKeyNamesSq[j2];
                                            BI_SETUP biSetup = new BI_SETUP();
                                            biSetup.Reg2val(regBIKey);
                                            biSetup.AND_Mask = 0;
                                            // 126 is 0x7E: the four BI bits of BiBITMASKS (0x02 to
                                            // 0x10) plus 0x20 and 0x40, with bit 0 left clear.
                                            biSetup.TRIP_OnOff_Mask = 126;
                                            biSetup.BI_TimingMode = 0;
                                            biSetup.Save2Reg(regBIKey);
                                        }
                                    }
                                    break;
                                }
                            }
                            rKeySq.Close();
                        }
                        
                    }
                    else
                    {
                        String regKey = parentKey + "\\" + regSubKey;
                        String regSubKeyName = regKey + "\\" + "BiSettings";
                        BI_SETUP binarySetting = new BI_SETUP();

                        binarySetting.Reg2val(regSubKeyName);
                        binarySetting.AND_Mask=0;
                        binarySetting.TRIP_OnOff_Mask = 126;
                        binarySetting.BI_TimingMode = 0;
                        binarySetting.Save2Reg(regSubKeyName);

                    }
                    rkey.Close();
                }
            }
        }

        /// <summary>
        /// Clamps the high threshold voltage of every application's BiSettings into 5000..240000,
        /// then keeps the low threshold between 5000 and the clamped high value, and saves each
        /// setting back even when nothing changed. Example: HT 3000 with LT 8000 becomes 5000 and
        /// 5000; HT 300000 with LT 250000 becomes 240000 and 240000. Unlike SetBI_Default, a
        /// missing APP key throws.
        /// </summary>
        public static void checkBISetup()
        {
            RegistryKey rKey, parentKey;
            String keyName;
            // Check BI Setup - Before changing PFC setup check that BI Settings are not less than 5V
            String parentKeyName = "SOFTWARE\\Sverker900\\APP";
            if ((rKey = Registry.LocalMachine.OpenSubKey(parentKeyName)) != null)
            {
                int SubKeyCount = rKey.SubKeyCount;
                string[] SubKeyNames = rKey.GetSubKeyNames();
                for (int i = 0; i < SubKeyCount; i++)
                {
                    String sKey = SubKeyNames[i];
                    // Applications without a BiSettings child are read but not changed.
                    if ((parentKey = rKey.OpenSubKey(SubKeyNames[i])) != null)
                    {
                        int Count = parentKey.SubKeyCount;
                        string[] KeyNames = parentKey.GetSubKeyNames();
                        for (int j = 0; j < Count; j++)
                        {
                            if (KeyNames[j].Equals("BiSettings"))
                            {
                                keyName = parentKeyName + "\\" + sKey + "\\" + "BiSettings";
                                BI_SETUP binarySetting = new BI_SETUP();
                                binarySetting.Reg2val(keyName);
                                if (binarySetting.HT_Voltage < 5000)
                                {
                                    
                                    binarySetting.HT_Voltage = 5000;

                                }
                                if (binarySetting.HT_Voltage > 240000)
                                {
                                    binarySetting.HT_Voltage = 240000;

                                }
                                // This cap runs after the HT clamp so LT is compared with the
                                // corrected value; the floor below cannot push LT above HT because
                                // HT is at least 5000 by then.
                                if (binarySetting.LT_Voltage > binarySetting.HT_Voltage)
                                {
                                    binarySetting.LT_Voltage = binarySetting.HT_Voltage;
                                }
                                if (binarySetting.LT_Voltage < 5000)
                                {
                                    binarySetting.LT_Voltage = 5000;
                                }
                                binarySetting.Save2Reg(keyName);
                            }
                        }
                    }
                    parentKey.Close();
                }

                rKey.Close();
            }
            else
            {
                throw new Exception("Error: OpenSubKey: "+parentKeyName);
            }
        }

        /// <summary>
        /// Turns a BI description into a bit mask. A comma list adds 1 &lt;&lt; n for each number,
        /// so "1,3" gives 2 + 8 = 10, the BI1 and BI3 bits of BiBITMASKS, and a lone number sets
        /// one bit, "2" giving 4. Text with a colon is judged by its first part only: I1, I2 and I3
        /// map to 0x1000, 0x2000 and 0x4000 and anything else to 0. Null or empty input returns 0,
        /// and a non-numeric entry makes Convert throw.
        /// </summary>
        public static UInt16 GetBiFromString(string biString)
        {
            UInt16 bi = 0;
            if (biString != null && biString != "")
            {
                if (biString.Contains(","))
                {
                    UInt16 act;
                    string[] biNrList = biString.Split(',');
                    for (int i = 0; i < biNrList.Count(); i++)
                    {
                        // Convert accepts white space around the number, so "1, 3" gives the same
                        // mask as "1,3".
                        act = Convert.ToUInt16(biNrList[i]);
                        act = (UInt16)(1 << act);
                        // Bits are added rather than ORed, so a repeated number carries into the
                        // next bit: "1,1" gives 4. Numbers from 16 to 31 shift past the 16 bits
                        // and contribute 0 after the cast.
                        bi += act;
                    }
                }
                else if (biString.Contains(":"))
                {
                    string[] aOrB = biString.Split(':');
                    if (aOrB[0].Equals("I1"))
                    {
                        bi = 0x1000;
                    }
                    else if (aOrB[0].Equals("I2"))
                    {
                        bi = 0x2000;
                    }
                    else if (aOrB[0].Equals("I3"))
                    {
                        bi = 0x4000;
                    }
                    else
                    {
                        bi = 0;
                    }
                }
                else
                {
                    bi = Convert.ToUInt16(biString);
                    // A single number without separators goes through the same shift, so "0" gives
                    // 1 and "4" gives 16, the BI4 bit.
                    bi = (UInt16)(1 << bi);
                }
            }
            return bi;
        }

        /// <summary>
        /// Bits of BI1 to BI4 in the status and trip-source words and the BI setup masks (bit 0
        /// is the binary output / trip flag).
        /// </summary>
        [Flags]
        public enum BiBITMASKS { BI1 = 0x02, BI2 = 0x04, BI3 = 0x08, BI4 = 0x10 }

        /// <summary>
        /// The mask byte of each binary input, as Val2BiBits and BiBits2Val take it.
        /// </summary>
        public static class BIRegister
        {
            /// <summary>
            /// Each constant is its enum value narrowed to a byte; the largest, 0x10, fits, so the
            /// casts lose nothing.
            /// </summary>
            public const byte BI1 = (byte)BiBITMASKS.BI1;
            public const byte BI2 = (byte)BiBITMASKS.BI2;
            public const byte BI3 = (byte)BiBITMASKS.BI3;
            public const byte BI4 = (byte)BiBITMASKS.BI4;
        }

        /// <summary>
        /// Decodes one input from the BI_SETUP masks into the BI object: a set bit in TRIP_Mask_
        /// means status On, in TRIP_OnOff_Mask trip Yes, and in VOLTAGE_Mask voltage sensing rather
        /// than contact. Direction is taken from CHG_Mask first, then NC_Mask, then NO_Mask; when
        /// none of them has the bit, Bi.Direction keeps its earlier value. The AND mask is not read
        /// here and biSetup is only read.
        /// </summary>
        public static void Val2BiBits(ref BI_SETUP biSetup, BI Bi, byte mask_byte)
        {
            Bi.Status = (biSetup.TRIP_Mask_ & mask_byte) == 0 ? BI.STATUS.Off : BI.STATUS.On;
            Bi.Trip = (biSetup.TRIP_OnOff_Mask & mask_byte) == 0 ? BI.TRIP.No : BI.TRIP.Yes;
            Bi.Sense = (biSetup.VOLTAGE_Mask & mask_byte) == 0 ? BI.SENSE.Contact : BI.SENSE.Voltage;
            if ((biSetup.CHG_Mask & mask_byte) != 0)
            {
                Bi.Direction = BI.DIRECTION.CloseOrOpen;
            }
            else if ((biSetup.NC_Mask & mask_byte) != 0)
            {
                Bi.Direction = BI.DIRECTION.Close;
            }
            else if ((biSetup.NO_Mask & mask_byte) != 0)
            {
                Bi.Direction = BI.DIRECTION.Open;
            }
        }


        /// <summary>
        /// Encodes one input into the BI_SETUP masks, the reverse of Val2BiBits plus the AND flag.
        /// Every mask is only ORed, so bits already set stay set: encoding into a cleared setup
        /// gives exact masks, while a reused setup keeps earlier bits. In the old recording format
        /// the trip on/off bit follows Status; in the new format it follows Trip, and TRIP_Mask_
        /// follows Status in both.
        /// </summary>
        public static void BiBits2Val(bool NewRecordingFormat, ref BI_SETUP biSetup, BI Bi, byte mask_byte)
        {
            if(NewRecordingFormat == false)
            {
                biSetup.TRIP_OnOff_Mask |= (Bi.Status == BI.STATUS.On) ? mask_byte : (byte)0;
                biSetup.TRIP_Mask_ |= (Bi.Status == BI.STATUS.On) ? mask_byte : (byte)0;
            }
            else
            {
                biSetup.TRIP_OnOff_Mask |= (Bi.Trip == BI.TRIP.Yes) ? mask_byte : (byte)0;
                biSetup.TRIP_Mask_ |= (Bi.Status == BI.STATUS.On) ? mask_byte : (byte)0;
            }
            biSetup.VOLTAGE_Mask |= (Bi.Sense == BI.SENSE.Voltage) ? mask_byte : (byte)0;
            if (Bi.And == BI.AND.Yes)
            {
                biSetup.AND_Mask = (byte)(biSetup.AND_Mask | mask_byte);
            }
            // At most one of CHG, NC and NO is set for this input, in the same order of precedence
            // Val2BiBits uses when reading them back.
            if (Bi.Direction == BI.DIRECTION.CloseOrOpen)
            {
                biSetup.CHG_Mask = (byte)(biSetup.CHG_Mask | mask_byte);
            }
            else if (Bi.Direction == BI.DIRECTION.Close)
            {
                biSetup.NC_Mask = (byte)(biSetup.NC_Mask | mask_byte);
            }
            else if (Bi.Direction == BI.DIRECTION.Open)
            {
                biSetup.NO_Mask = (byte)(biSetup.NO_Mask | mask_byte);
            }
        }

        /// <summary>
        /// Builds a comma list of four entries for BI1 to BI4 from a status word whose bit 0 is the
        /// binary output. Enabled inputs give 1 or 0 from their bit and disabled ones give -1.
        /// Example: status 11 (binary 01011) with all four enabled shifts to 0101 and yields
        /// "1,0,1,0"; with BI2 disabled it yields "1,-1,1,0". BISetupList needs at least four
        /// entries or ElementAt throws.
        /// </summary>
        public static string GetBIStatusString(uint status, List<bool> BISetupList)
        {
            string statusString= "";
            status >>= 1; // removing BO
            for (int i = 0; i < 4; i++)
            {
                if ((BISetupList.ElementAt(i) == true))
                {
                    statusString += ((status & 1) == 1) ? "1" : "0";
                }
                else
                {
                    statusString += "-1";
                }
                if ((i + 1) < 4)
                {
                    statusString += ",";
                }
                // The shift runs for disabled inputs too, so each later input still reads its own
                // bit.
                status >>= 1;
            }
            return statusString;
        }

        /// <summary>
        /// Parses the list written by GetBIStatusString back into integers, replacing the value of
        /// each input marked off in biOnOffList with -1 whatever the text says. Null, empty or
        /// comma-free text, or fewer than four fields, throws the generic event-record exception; a
        /// non-numeric field throws from Convert instead. Example: "1,0,1,0" with flags on, off,
        /// on, on gives 1, -1, 1, 0.
        /// </summary>
        public static List<int> GetBiStatusFromString(String statusString, List<bool> biOnOffList)
        {
            List<int> biStatus = new List<int>();
            bool isCorrect = true;
            if (statusString != null && statusString != "" && statusString.Contains(","))
            {
                int number = 0;
                string[] status = statusString.Split(',');
                if(status.Count() >= 4)
                {
                    // Every field is read, not just four, so a fifth field needs a fifth entry in
                    // biOnOffList or the indexing throws.
                    for (int i = 0; i < status.Count(); i++)
                    {
                        number = Convert.ToInt32(status[i]);
                        if (biOnOffList[i] == false)
                        {
                            number = -1;
                        }
                        biStatus.Add(number);
                    }
                }
                else
                {
                    isCorrect = false;
                }                
            }
            else
            {
                isCorrect = false;
            }

            if (isCorrect == false)
            {
                throw new Exception("Event record not correct: BI");
            }
            return biStatus;
        }

        /// <summary>
        /// Asks the CAN manager only while the cache is null; a null answer is not cached, so the
        /// next call asks again.
        /// </summary>
        public static string GetSystemSerialNumber()
        {
            if (Utilities.SerialNumber == null)
            {
                Utilities.SerialNumber = SverkerDLL.CANOpen.CanOpenManager.Instance.GetSystemSerialNumber();
            }
            return Utilities.SerialNumber;

        }

        /// <summary>
        /// Reports whether an improved current generator is fitted by reading an article number
        /// from the first of I1, I2 and I3 that answers. A successful reply sets IsInFWBL to true
        /// and ends the search; the result is true when the reply's text is not blank. Each uint is
        /// split into its bytes in machine order by BitConverter, read as ASCII and stripped of NUL
        /// and '?' characters. A node that throws is logged and the next one tried; if none
        /// answers, false is returned and IsInFWBL keeps the caller's value.
        /// </summary>
        public static bool CheckCGImp(ref bool IsInFWBL)
        {
            List<uint> data = new List<uint>();
            bool messageOk = false;
            string articleNr = null;
            bool improvedCG = false;

            List<String> nodesNames = new List<string>() { "I1", "I2", "I3" };
            foreach (String nodeName in nodesNames)
            {
                try
                {
                    messageOk = SverkerDLL.CANOpen.CanOpenManager.Instance.getGeneratorArticleNumber(nodeName, 2, ref data);
                    if (messageOk == true)
                    {
                        IsInFWBL = true;
                        foreach (uint uintData in data)
                        {

                            byte[] myBytes = BitConverter.GetBytes(uintData);
                            // articleNr starts as null and appending treats null as empty text, so
                            // the first fragment simply becomes the string.
                            articleNr += Encoding.ASCII.GetString(myBytes, 0, myBytes.Length).Trim(new char[] { '\0', '?' });
                        }
                        // If the reply carried no data, articleNr is still null here and Trim
                        // throws; the catch below logs it and the loop moves on to the next node
                        // with IsInFWBL already set.
                        if (articleNr.Trim().Equals(""))
                        {
                            improvedCG = false;
                        }
                        else
                        {
                            improvedCG = true;
                        }
                        break;
                    }

                }
                catch (Exception e)
                {
                    Trace.WriteLine("Error: Missing Node " + nodeName + ". " + e.Message);
                }

            }

            return improvedCG;
        }

        /// <summary>
        /// Passes both references straight to a new License object, which is what fills them.
        /// </summary>
        public static void GetLicenseSignedHashAndFeatureList(ref string SignedHash, ref string FeatureList)
        {
            License license = new License();
            license.GetLicenseSignedHashAndFeatureList(ref SignedHash, ref FeatureList);
        }

        /// <summary>
        /// Null comes back unchanged; any other text is replaced by the result of
        /// Crypto.Crypto.Hash.
        /// </summary>
        public static string Scramble(string str)
        {
            string result = str;
            if (str != null)
            {
                result = Crypto.Crypto.Hash(str);
            }
            return result;
        }

        /// <summary>
        /// Reads the external timer setup and, when OCerrorMessageOn reports false, shows a
        /// translated message box and then switches the open-circuit trip on for all active
        /// generators through the CAN manager. When OCerrorMessageOn is true nothing happens.
        /// </summary>
        public static void CheckSetup_OC()
        {
            BI_SETUP timerStopSettings = new BI_SETUP();
            timerStopSettings.Reg2val("SOFTWARE\\Sverker900\\ExtClock");
            bool openCurrentOn = OCerrorMessageOn(timerStopSettings);
            if (openCurrentOn == false)
            {
                string text =Languages.Translate.T( "MCB mode\nNote: Open current circuit alarm is disabled\n(Ext. timer configuration:\n Internal START/Internal STOP)");
                SuperSverker.hmi.tools.MsgBox.Show(text);
                List<GeneratorBase> activeGenerators = SverkerDLL.Database.DeviceDatabase.Instance.GetActiveGenerators();
                SverkerDLL.CANOpen.CanOpenManager.Instance.SetOCTrip(activeGenerators, true);                
            }
        }

        /// <summary>
        /// False only when both the 0x80 bit and bit 0 of TRIP_Mask_ are set; if either is clear it
        /// returns true. Example: a mask of 0x81 gives false, while 0x80 or 0x01 alone gives true.
        /// </summary>
        public static bool OCerrorMessageOn(BI_SETUP timer_setup)
        {
            return ((timer_setup.TRIP_Mask_ & 0x80) == 0) || ((timer_setup.TRIP_Mask_ & 0x01) == 0);
        }

        /// <summary>
        /// Same registry read and test as CheckSetup_OC but without message or CAN command: true
        /// exactly when OCerrorMessageOn is false.
        /// </summary>
        public static bool CheckSetup_MCB_Mode()
        {
            BI_SETUP timerStopSettings = new BI_SETUP();
            timerStopSettings.Reg2val("SOFTWARE\\Sverker900\\ExtClock");
            if (OCerrorMessageOn(timerStopSettings) == false)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the shared display names from the stored U_Char setting: 0 gives the V1 to V4 and
        /// 3Vo names, any other value the U names. Current generator names are always I1 to I3.
        /// GetGenDisplayName reads these static names, so its answers follow whatever this call
        /// last wrote.
        /// </summary>
        public static void Set_U_I_DisplayNames()
        {
            SYSTEM_SETTINGS ValueStruct = new SYSTEM_SETTINGS();
            ValueStruct.Reg2val("SOFTWARE\\Sverker900");
            if (ValueStruct.U_Char == 0)
            {
                SverkerDLL.SystemSettings.VG1_DISPLAY_NAME = "V1";
                SverkerDLL.SystemSettings.VG2_DISPLAY_NAME = "V2";
                SverkerDLL.SystemSettings.VG3_DISPLAY_NAME = "V3";
                SverkerDLL.SystemSettings.VG4_DISPLAY_NAME = "V4";
                SverkerDLL.SystemSettings.RESIDUALVOLTAGE_DISPLAY_NAME = "3Vo";
            }
            else
            {
                SverkerDLL.SystemSettings.VG1_DISPLAY_NAME = "U1";
                SverkerDLL.SystemSettings.VG2_DISPLAY_NAME = "U2";
                SverkerDLL.SystemSettings.VG3_DISPLAY_NAME = "U3";
                SverkerDLL.SystemSettings.VG4_DISPLAY_NAME = "U4";
                SverkerDLL.SystemSettings.RESIDUALVOLTAGE_DISPLAY_NAME = "3Uo";
            }
            SverkerDLL.SystemSettings.CG1_DISPLAY_NAME = "I1";
            SverkerDLL.SystemSettings.CG2_DISPLAY_NAME = "I2";
            SverkerDLL.SystemSettings.CG3_DISPLAY_NAME = "I3";
        }
    
        /// <summary>
        /// Maps an internal generator id to the name shown to the user, using the names set by
        /// Set_U_I_DisplayNames; IO comes back as is. The bare letter "U" gives "U" or "V"
        /// depending on the first letter of the V1 display name. Every other unmatched id, such as
        /// "I" or an unknown name, gives "I" when it equals the first letter of the I1 display name
        /// and "A" otherwise. A null id throws.
        /// </summary>
        public static string GetGenDisplayName(string genId)
        {
            if (genId.Equals("IO"))
            {
                return genId;
            }
            if (genId.Equals("U1"))
            {
                return SverkerDLL.SystemSettings.VG1_DISPLAY_NAME;
            }
            else if (genId.Equals("U2"))
            {
                return SverkerDLL.SystemSettings.VG2_DISPLAY_NAME;
            }
            else if (genId.Equals("U3"))
            {
                return SverkerDLL.SystemSettings.VG3_DISPLAY_NAME;
            }
            else if (genId.Equals("U4"))
            {
                return SverkerDLL.SystemSettings.VG4_DISPLAY_NAME;
            }
            else if (genId.Equals("3Uo"))
            {
                return SverkerDLL.SystemSettings.RESIDUALVOLTAGE_DISPLAY_NAME;
            }
            else if (genId.Equals("I1"))
            {
                return SverkerDLL.SystemSettings.CG1_DISPLAY_NAME;
            }
            else if (genId.Equals("I2"))
            {
                return SverkerDLL.SystemSettings.CG2_DISPLAY_NAME;
            }
            else if (genId.Equals("I3"))
            {
                return SverkerDLL.SystemSettings.CG3_DISPLAY_NAME;
            }
            else if (genId.Equals("U1".Substring(0, 1)))
            {
                if (genId.Equals(SverkerDLL.SystemSettings.VG1_DISPLAY_NAME.Substring(0, 1)))
                    return "U";
                else
                    return "V";
            }
            else
            {
                if (genId.Equals(SverkerDLL.SystemSettings.CG1_DISPLAY_NAME.Substring(0, 1)))
                    return "I";
                else
                    return "A";
            }
        }

        /// <summary>
        /// Same mapping, except that the voltage names and the bare "U" follow isIEC instead of the
        /// stored settings: false gives V names, true gives U names. The residual voltage and
        /// current names still come from the shared settings, so 3Uo shows as whatever
        /// Set_U_I_DisplayNames last chose, independent of isIEC.
        /// </summary>
        public static string GetGenDisplayName(string genId, bool isIEC)
        {
            if (genId.Equals("IO"))
            {
                return genId;
            }
            if (genId.Equals("U1"))
            {
                if (isIEC == false)
                    return "V1";
                else
                    return "U1";
            }
            else if (genId.Equals("U2"))
            {
                if (isIEC == false)
                    return "V2";
                else
                    return "U2";
            }
            else if (genId.Equals("U3"))
            {
                if (isIEC == false)
                    return "V3";
                else
                    return "U3";
            }
            else if (genId.Equals("U4"))
            {
                if (isIEC == false)
                    return "V4";
                else
                    return "U4";
            }
            
            else if (genId.Equals("3Uo"))
            {
                return SverkerDLL.SystemSettings.RESIDUALVOLTAGE_DISPLAY_NAME;
            }
            else if (genId.Equals("I1"))
            {
                return SverkerDLL.SystemSettings.CG1_DISPLAY_NAME;
            }
            else if (genId.Equals("I2"))
            {
                return SverkerDLL.SystemSettings.CG2_DISPLAY_NAME;
            }
            else if (genId.Equals("I3"))
            {
                return SverkerDLL.SystemSettings.CG3_DISPLAY_NAME;
            }
            else if (genId.Equals("U1".Substring(0, 1)))
            {
                if (isIEC == false)
                    return "V";
                else
                    return "U";
            }
            else
            {
                if (genId.Equals(SverkerDLL.SystemSettings.CG1_DISPLAY_NAME.Substring(0, 1)))
                    return "I";
                else
                    return "A";
            }
        }

        /// <summary>
        /// Captures the instrument's current configuration into the recording. Order matters:
        /// GetSystemMachineState resets NetFreq to Undefined, and GetDefaultMachineState, called
        /// last, fills it in; running them the other way round would leave NetFreq undefined.
        /// </summary>
        public static void SaveMachineConfig(Recording testRpt)
        {
            Utilities.GetGeneratorMachineState(testRpt);
            Utilities.GetSystemMachineState(testRpt);
            Utilities.GetStdMachineState(testRpt);
            Utilities.GetDefaultMachineState(testRpt);
        }

        /// <summary>
        /// 60000 selects the 60 Hz entry and 16667 the 16 Hz entry; every other stored value, 50000
        /// included, falls back to 50 Hz, so this step never leaves NetFreq undefined.
        /// </summary>
        public static void GetDefaultMachineState(Recording rec)
        {
            DEFAULT_GENERATOR_SETUP systemTestConfig = new DEFAULT_GENERATOR_SETUP();
            systemTestConfig.Reg2val();
            if (systemTestConfig.frequency == 60000)
            {
                rec.MachineConfig.NetFreq = MachineConfig.NETFREQ._60Hz;
            }
            else if (systemTestConfig.frequency == 16667)
            {
                rec.MachineConfig.NetFreq = MachineConfig.NETFREQ._16Hz;
            }
            else
            {
                rec.MachineConfig.NetFreq = MachineConfig.NETFREQ._50Hz;
            }
        }

        /// <summary>
        /// Reads the three CT magnetization flags, with IEEE and IEEE_30 defaulting to OFF and IEC
        /// to ON when absent, and picks the standard by priority: IEEE first, then IEEE_30,
        /// otherwise IEC. If IEEE and IEEE_30 are both ON, IEEE wins, and if none is ON the result
        /// is still IEC.
        /// </summary>
        public static void GetStdMachineState(Recording testRpt)
        {
            //4 Std: CTM  setup
            CTMSetup ctmSetup = new CTMSetup();
            bool CTMOn_30 = ("ON" == ctmSetup.LoadCTMFromReg("IEEE_30", "OFF"));

            bool CTMOn_1 = ("ON" == ctmSetup.LoadCTMFromReg("IEEE", "OFF"));

            bool CTMOn_Iec = ("ON" == ctmSetup.LoadCTMFromReg("IEC", "ON"));

            testRpt.MachineConfig.Std = (CTMOn_1) ? MachineConfig.STD.IEEE :
                                        (CTMOn_30) ? MachineConfig.STD.IEEE_30 :
                                         MachineConfig.STD.IEC;
        }

        /// <summary>
        /// Starts from all-off defaults, so a missing or unexpected registry value reads as off;
        /// only a stored 1 turns expert mode, ZX or the 3Uo display on.
        /// </summary>
        public static void GetSystemMachineState(Recording testRpt)
        {
            //1,2 System settings
            SYSTEM_SETTINGS systemTestConfig = new SYSTEM_SETTINGS();
            systemTestConfig.Reg2val("SOFTWARE\\Sverker900");

            // initialize config enums
            testRpt.MachineConfig.NetFreq = MachineConfig.NETFREQ.Undefined;
            testRpt.MachineConfig.ExpertMode = MachineConfig.EXPERTMODE.OFF;
            testRpt.MachineConfig.ZXConfig = MachineConfig.ZX_ON_OFF.OFF;
            testRpt.MachineConfig.Show3UoConfig = MachineConfig.SHOW3UO_ON_OFF.OFF;

            // Get config enums from registry
            if (systemTestConfig.EXPERT_MODE_ON_OFF == 1)
            {
                testRpt.MachineConfig.ExpertMode = MachineConfig.EXPERTMODE.ON;
            }
            if (systemTestConfig.ZXOnOff == 1)
            {
                testRpt.MachineConfig.ZXConfig = MachineConfig.ZX_ON_OFF.ON;
            }
            if (systemTestConfig.Show3UoOnOff == 1)
            {
                testRpt.MachineConfig.Show3UoConfig = MachineConfig.SHOW3UO_ON_OFF.ON;
            }

        }

        /// <summary>
        /// Derives generator grouping and U4 use from each device key under Devices, skipping IO.
        /// CreateSubKey opens the key or creates it empty, so a missing key yields no devices
        /// rather than an error. For U1 to U3 and for I1 to I3, a parallel or serial mode sets that
        /// group's configuration; the last such device in enumeration order wins and single modes
        /// leave the earlier result. SupplyType is written only when U4 is a supply, otherwise the
        /// recording keeps its previous value.
        /// </summary>
        public static void GetGeneratorMachineState(Recording testRpt)
        {
            //3 Generators
            //5 Supply settings
            GENERATOR_SETUP genTestConfigSetupStruct = new GENERATOR_SETUP();
            String parentKey = "SOFTWARE\\Sverker900\\Devices";
            RegistryKey parentKey1 = Registry.LocalMachine.CreateSubKey(parentKey);
            // initialize config enums
            testRpt.MachineConfig.CurrentGenConfig = MachineConfig.GENERATOR_CONFIG.Individual;
            testRpt.MachineConfig.U4Config = MachineConfig.U4_USAGE.Generator;
            testRpt.MachineConfig.VoltageGenConfig = MachineConfig.GENERATOR_CONFIG.Individual;
            if (parentKey1 != null)
            {
                string[] SubKeyNames = parentKey1.GetSubKeyNames();
                foreach (string regSubKey in SubKeyNames)
                {
                    if (regSubKey.Equals("IO"))
                    {
                        // skip IO device
                        continue;
                    }
                    // One GENERATOR_SETUP instance is reused for all devices, each Reg2val call
                    // reloading it by device name.
                    genTestConfigSetupStruct.Reg2val(regSubKey);
                    if (regSubKey.Equals("U4"))
                    {
                        if (genTestConfigSetupStruct.isSupply == true)
                        {
                            testRpt.MachineConfig.U4Config = MachineConfig.U4_USAGE.DC_Supply;
                            if (genTestConfigSetupStruct.isAc == true)
                            {
                                testRpt.MachineConfig.SupplyType = MachineConfig.SUPPLY_TYPE.AC;
                            }
                            else
                            {
                                testRpt.MachineConfig.SupplyType = MachineConfig.SUPPLY_TYPE.DC;
                            }
                        }
                    }
                    if (regSubKey.Equals("U1") || regSubKey.Equals("U2") || regSubKey.Equals("U3"))
                    {
                        if (genTestConfigSetupStruct.mode == GeneratorModeEnum.NormalParallell ||
                            genTestConfigSetupStruct.mode == GeneratorModeEnum.CurrentParallell)
                        {
                            testRpt.MachineConfig.VoltageGenConfig = MachineConfig.GENERATOR_CONFIG.Parallel;
                        }
                        else if (genTestConfigSetupStruct.mode == GeneratorModeEnum.NormalSerial ||
                                 genTestConfigSetupStruct.mode == GeneratorModeEnum.CurrentSerial)
                        {
                            testRpt.MachineConfig.VoltageGenConfig = MachineConfig.GENERATOR_CONFIG.Serial;
                        }
                        
                    }
                    if (regSubKey.Equals("I1") || regSubKey.Equals("I2") || regSubKey.Equals("I3"))
                    {
                        if (genTestConfigSetupStruct.mode == GeneratorModeEnum.NormalParallell ||
                            genTestConfigSetupStruct.mode == GeneratorModeEnum.CurrentParallell)
                        {
                            testRpt.MachineConfig.CurrentGenConfig = MachineConfig.GENERATOR_CONFIG.Parallel;
                        }
                        else if (genTestConfigSetupStruct.mode == GeneratorModeEnum.NormalSerial ||
                                 genTestConfigSetupStruct.mode == GeneratorModeEnum.CurrentSerial)
                        {
                            testRpt.MachineConfig.CurrentGenConfig = MachineConfig.GENERATOR_CONFIG.Serial;
                        }
                    }
                }
            }
            else
            {
                throw new Exception("Error: RegCreateKey: "+parentKey);
            }
        }

        /// <summary>
        /// Updates the stored supply settings from U4's generator setup. With U4 enabled as a
        /// supply, the DC flag is the inverse of its AC flag; with U4 enabled but not a supply, the
        /// flag keeps its stored value; with U4 disabled it is forced to DC. setToOff also switches
        /// the supply off, and the settings are saved in every case.
        /// </summary>
        public static void InitSupplySettings(bool setToOff)
        {
            GENERATOR_SETUP genSetup = new GENERATOR_SETUP();
            genSetup.Reg2val("U4");
            SUPPLY_SETUP supplySetting = new SUPPLY_SETUP();
            supplySetting.Reg2val();
            if (setToOff == true)
            {
                supplySetting.OnOff = false;
            }
            if (genSetup.isEnabled == 1)
            {
                if (genSetup.isSupply == true)
                {
                    supplySetting.IsDCSupply = !genSetup.isAc;
                }
            }
            else
            {
                supplySetting.IsDCSupply = true;
            }
            supplySetting.Save2Reg();
        }

        
        /// <summary>
        /// Applies the system, standard and default-frequency parts of a recording's configuration
        /// to the registry, in that order. The system and standard steps each load SYSTEM_SETTINGS
        /// afresh before saving, so the standard step keeps the flags the system step has just
        /// written.
        /// </summary>
        public static void LoadMachineConfig(Recording rec)
        {
            LoadSystemMachineConfig(rec);
            LoadStdMachineConfig(rec);
            LoadDefaultMachineConfig(rec);
        }

        /// <summary>
        /// True only for EXPERTMODE.ON; any other value gives false.
        /// </summary>
        public static bool IsAdvancedModeActive(Recording rec) 
        {
            if (rec.MachineConfig.ExpertMode == MachineConfig.EXPERTMODE.ON)
            {                
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true as soon as any state has the AND flag on one of its first four BIs; a
        /// recording with no states returns false. Each state must hold at least four BIs, or the
        /// indexing throws.
        /// </summary>
        public static bool IsAndActive(Recording rec) 
        {
            int SttCount = rec.Settings.States.Count;
            bool isAndActive = false;

            for (int i = 0; i < SttCount; i++)
            {
                if (rec.Settings.States[i].Bi[0].And == BI.AND.Yes || 
                    rec.Settings.States[i].Bi[1].And == BI.AND.Yes ||
                    rec.Settings.States[i].Bi[2].And == BI.AND.Yes ||
                    rec.Settings.States[i].Bi[3].And == BI.AND.Yes)
                {
                    return true;
                }
            }
            return isAndActive;
        }

        /// <summary>
        /// Writes the recording's net frequency as the default generator frequency: 60 Hz as 60000,
        /// 16 Hz as 16667, and 50 Hz or Undefined as 50000. The measure view is notified after the
        /// save.
        /// </summary>
        public static void LoadDefaultMachineConfig(Recording rec)
        {
            DEFAULT_GENERATOR_SETUP genTestConfigSetup = new DEFAULT_GENERATOR_SETUP();
            genTestConfigSetup.Reg2val();
            if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._60Hz)
            {
                genTestConfigSetup.frequency = 60000;
            }
            else if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._16Hz)
            {
                genTestConfigSetup.frequency = 16667;
            }
            else
            {
                genTestConfigSetup.frequency = 50000;
            }
            genTestConfigSetup.Save2Reg();
            hmi.applications.Application_MeasureView.Instance.SettingsChanged();
        }

        /// <summary>
        /// Stores the recording's standard: exactly one of the three CT magnetization flags is
        /// saved as on, and U_Char and TimeInCycles become 0 and 1 for both IEEE variants or 1 and
        /// 0 for IEC, which also covers any other value. The display names are refreshed last
        /// because Set_U_I_DisplayNames reads U_Char back from the registry, so it has to follow
        /// the save.
        /// </summary>
        public static void LoadStdMachineConfig(Recording rec)
        {
            SYSTEM_SETTINGS sysConfig = new SYSTEM_SETTINGS();
            sysConfig.Reg2val("SOFTWARE\\Sverker900");

            CTMSetup ctmSetup = new CTMSetup();
            ctmSetup.LoadCTMFromReg("IEEE_30", "OFF");

            ctmSetup.LoadCTMFromReg("IEEE", "OFF");

            ctmSetup.LoadCTMFromReg("IEC", "ON");

            if (rec.MachineConfig.Std == MachineConfig.STD.IEEE)
            {
                ctmSetup.SaveCTM2Reg("IEEE", true);
                ctmSetup.SaveCTM2Reg("IEC", false);
                ctmSetup.SaveCTM2Reg("IEEE_30", false);
                sysConfig.U_Char = 0; // if IEEE, U char behöver va 0
                sysConfig.TimeInCycles = 1;
            }
            else if (rec.MachineConfig.Std == MachineConfig.STD.IEEE_30)
            {
                ctmSetup.SaveCTM2Reg("IEEE", false);
                ctmSetup.SaveCTM2Reg("IEC", false);
                ctmSetup.SaveCTM2Reg("IEEE_30", true);
                sysConfig.U_Char = 0; // if IEEE 30, U char behöver va 0
                sysConfig.TimeInCycles = 1;
            }
            else
            {
                ctmSetup.SaveCTM2Reg("IEEE", false);
                ctmSetup.SaveCTM2Reg("IEC", true);
                ctmSetup.SaveCTM2Reg("IEEE_30", false);
                sysConfig.U_Char = 1; // if IEC, U char behöver va 1
                sysConfig.TimeInCycles = 0;
            }
            sysConfig.Save2Reg("SOFTWARE\\Sverker900");
            Utilities.Set_U_I_DisplayNames();
        }

        /// <summary>
        /// Writes the recording's expert mode, ZX and 3Uo display flags into the system settings as
        /// 1 for on and 0 for off, keeping the other stored fields as loaded.
        /// </summary>
        public static void LoadSystemMachineConfig(Recording testRpt)
        {
            SYSTEM_SETTINGS sysConfig = new SYSTEM_SETTINGS();
            sysConfig.Reg2val("SOFTWARE\\Sverker900");
            bool isExpertMode = (testRpt.MachineConfig.ExpertMode == MachineConfig.EXPERTMODE.ON) ? true : false;
            sysConfig.EXPERT_MODE_ON_OFF = Convert.ToByte(isExpertMode);

            var zxOnOff = (testRpt.MachineConfig.ZXConfig == MachineConfig.ZX_ON_OFF.ON) ? true : false;
            sysConfig.ZXOnOff = (uint)((zxOnOff) ? 1 : 0);

            var show3UoOnOff = (testRpt.MachineConfig.Show3UoConfig == MachineConfig.SHOW3UO_ON_OFF.ON) ? true : false;
            sysConfig.Show3UoOnOff = (uint)((show3UoOnOff) ? 1 : 0);
            sysConfig.Save2Reg("SOFTWARE\\Sverker900");
        }

        /// <summary>
        /// Opens the GPIO driver and registers the name of each LED and PFC pin in the shared
        /// GpioPinNumber table. Keys are upper case, which matches the ToUpper lookup in
        /// TurnOnGeneratorLEDs; U4 is registered under the DC LED pin.
        /// </summary>
        public static void InitiateInputOutput()
        {
            AccessWrapperGpio gpioInterface = AccessWrapperGpio.Instance;
            gpioInterface.GpioOpen();
            SystemSettings.GpioPinNumber.Add("U3", GPIOPinMap.LED_U3);
            SystemSettings.GpioPinNumber.Add("U2", GPIOPinMap.LED_U2);
            SystemSettings.GpioPinNumber.Add("U1", GPIOPinMap.LED_U1);
            SystemSettings.GpioPinNumber.Add("U4", GPIOPinMap.LED_DC);
            SystemSettings.GpioPinNumber.Add("I3", GPIOPinMap.LED_I3);
            SystemSettings.GpioPinNumber.Add("I2", GPIOPinMap.LED_I2);
            SystemSettings.GpioPinNumber.Add("I1", GPIOPinMap.LED_I1);
            SystemSettings.GpioPinNumber.Add("BO_R", GPIOPinMap.LED_BO_R);
            SystemSettings.GpioPinNumber.Add("BO_L", GPIOPinMap.LED_BO_L);
            SystemSettings.GpioPinNumber.Add("BI4", GPIOPinMap.LED_BI4);
            SystemSettings.GpioPinNumber.Add("BI3", GPIOPinMap.LED_BI3);
            SystemSettings.GpioPinNumber.Add("BI2", GPIOPinMap.LED_BI2);
            SystemSettings.GpioPinNumber.Add("BI1", GPIOPinMap.LED_BI1);
            SystemSettings.GpioPinNumber.Add("TIMER_STOP", GPIOPinMap.LED_TIMER_STOP);
            SystemSettings.GpioPinNumber.Add("TIMER_START", GPIOPinMap.LED_TIMER_START);
            SystemSettings.GpioPinNumber.Add("RED_RING", GPIOPinMap.RED_RING);
            SystemSettings.GpioPinNumber.Add("PFC_SENSE", GPIOPinMap.PFC_SENSE);
            SystemSettings.GpioPinNumber.Add("PFC_RELAY", GPIOPinMap.PFC_RELAY);
        }

        /// <summary>
        /// Switches LEDs by name: status true clears the pin and false sets it. "ALL", in any
        /// letter case, covers only U1 to U3 and I1 to I3, not U4. Other names are looked up
        /// case-insensitively in GpioPinNumber, and names missing from the table are ignored
        /// without error.
        /// </summary>
        public static void TurnOnGeneratorLEDs(string led, bool status)
        {
            AccessWrapperGpio gpioInterface = AccessWrapperGpio.Instance;
            if (led.ToUpper().Equals("ALL"))
            {
                if (status)
                {
                    gpioInterface.ClrOutput(GPIOPinMap.LED_U1);
                    gpioInterface.ClrOutput(GPIOPinMap.LED_U2);
                    gpioInterface.ClrOutput(GPIOPinMap.LED_U3);
                    gpioInterface.ClrOutput(GPIOPinMap.LED_I1);
                    gpioInterface.ClrOutput(GPIOPinMap.LED_I2);
                    gpioInterface.ClrOutput(GPIOPinMap.LED_I3);
                }
                else
                {
                    gpioInterface.SetOutput(GPIOPinMap.LED_U1);
                    gpioInterface.SetOutput(GPIOPinMap.LED_U2);
                    gpioInterface.SetOutput(GPIOPinMap.LED_U3);
                    gpioInterface.SetOutput(GPIOPinMap.LED_I1);
                    gpioInterface.SetOutput(GPIOPinMap.LED_I2);
                    gpioInterface.SetOutput(GPIOPinMap.LED_I3);
                }
            }
            else
            {
                uint pin;
                if (SystemSettings.GpioPinNumber.ContainsKey(led.ToUpper()))
                {
                    if (SystemSettings.GpioPinNumber.TryGetValue(led.ToUpper(), out pin))
                    {
                        if (status)
                        {
                            gpioInterface.ClrOutput(pin);
                        }
                        else
                        {
                            gpioInterface.SetOutput(pin);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the opposite polarity to TurnOnGeneratorLEDs: true sets the relay pin and false
        /// clears it.
        /// </summary>
        public static void SetPfcRelay(bool status)
        {
            AccessWrapperGpio gpioInterface = AccessWrapperGpio.Instance;
            gpioInterface.GetPinValue(GPIOPinMap.PFC_RELAY);
            if (status)
            {
                gpioInterface.SetOutput(GPIOPinMap.PFC_RELAY);
            }
            else
            {
                gpioInterface.ClrOutput(GPIOPinMap.PFC_RELAY);
            }
        }

        /// <summary>
        /// Maps the short application codes used by callers to the subkey names under APP; any
        /// other code gives null.
        /// </summary>
        private static string getRegKey(string app)
        {
            if(app.Equals("MAIN"))
            {
                return "MAIN";
            }
            else if (app.Equals("PR_F"))
            {
                return "PREFAULT";
            }
            else if (app.Equals("RAMP"))
            {
                return "RAMPING";
            }
            else if (app.Equals("SEQR"))
            {
                return "SEQUENCER";
            }
            else if (app.Equals("CT_M"))
            {
                return "CT_MAGNETIZATION";
            }
            return null;
        }

        /// <summary>
        /// Initialize the worksheets in the registry for each generator in each application.
        /// Fetch the worksheets from the registry and put them in the generator worksheet list.
        /// If no worksheets in registry, set to default value.
        /// </summary>
        /// <param name="appName"></param>
        /// <param name="maxWsInApp"></param>
        public static void InitializeWS(string appName, UInt32 maxWsInApp)
        {
            // An unknown appName gives null here, which string concatenation turns into an empty
            // path segment, so only codes known to getRegKey reach real application keys.
            string appRegName = getRegKey(appName);
            UInt32 wsNumber = 1;
            IDs db = Ds.DeviceDatabase.Instance;
            List<GeneratorBase> activeGeneratorList = db.GetActiveGenerators();
            // The supply setting is read once before the loop; U4 gets special handling only while
            // the supply is on.
            SUPPLY_SETUP supply_setup = new SUPPLY_SETUP();
            supply_setup.Reg2val();
            foreach (GeneratorBase generatorBase in activeGeneratorList)
            {
                // Clear generator's worksheet list.
                generatorBase.wsList.Clear();
                // registry path to 'Devices\AA' 
                // Configuration that will be read: (x=AA)
                //      SOFTWARE\\Sverker900\\APP\\{MAIN|PREFAULT|RAMPING|SEQUENCER}\\Devices\\xx
                string appDevicesRegName = "SOFTWARE\\Sverker900\\APP\\" + appRegName + "\\Devices\\" + generatorBase.NAME;

                // fetch or initialize generator's worksheets
                for (UInt32 number = 1; number <= maxWsInApp; number++)
                {
                    wsNumber = number;
                    WorkSheet workSheet = new WorkSheet(generatorBase, generatorBase.NAME, wsNumber);
                    // see which worksheets exists in the registry for the generator and put them in its worksheet list
                    if (!WorkSheet.getWSFromRegistry(workSheet, appDevicesRegName))
                    {
                        // While U4 runs as a switched-on supply, a missing worksheet is not filled
                        // with defaults but is still saved as constructed.
                        if (!generatorBase.NAME.Equals("U4") || supply_setup.OnOff == false)
                        {
                            // if no worksheets in registry set default values to generator and put it in worksheet list
                            DEFAULT_GENERATOR_SETUP genSetup = new DEFAULT_GENERATOR_SETUP();
                            genSetup.Reg2val();
                            // Element 1 of defaultSetup is compared with the stored default
                            // frequency and replaced when they differ. The list belongs to the
                            // generator, so the change stays, and later LoadWS calls use the
                            // updated value as well.
                            if (generatorBase.defaultSetup.ElementAt(1) != genSetup.frequency)
                            {
                                generatorBase.defaultSetup.RemoveAt(1);
                                generatorBase.defaultSetup.Insert(1, genSetup.frequency);
                            }
                            WorkSheet.writeDefaultData(workSheet, generatorBase.defaultSetup);
                        }
                        // Each worksheet missing from the registry is written back, so the next
                        // call finds it and does not take the default path again.
                        WorkSheet.saveWSToRegistry(workSheet, appDevicesRegName);
                    }
                    // set the generator's worksheet to the worksheet given by wsNumber (the worksheet received from the registry)
                    generatorBase.setupWS(workSheet, wsNumber);
                }
            }
        }

        /// <summary>
        /// Goes through active generators and saves them to the registry
        /// </summary>
        /// <param name="applicationName">Possible to save to:
        ///     MAIN, PR_F, RAMP, SEQR, CT_M
        ///     If other app names, nothing will be written to registry.
        /// </param>
        public static void SaveWSToRegistry(string applicationName)
        {
            // Unknown codes return without writing; known ones save every worksheet of each active
            // generator, except U4's while the supply is on.
            string appRegName = getRegKey(applicationName);         
            if (appRegName == null)
            {
                return;
            }
            IDs db = Ds.DeviceDatabase.Instance;
            List<GeneratorBase> activeGenerators = db.GetActiveGenerators();
            SUPPLY_SETUP supply_setup = new SUPPLY_SETUP();
            supply_setup.Reg2val();
            foreach (GeneratorBase genBase in activeGenerators)
            {
                foreach (KeyValuePair<UInt32, WorkSheet> ws in genBase.wsList)
                {
                    string appDevicePath = "SOFTWARE\\Sverker900\\APP\\" + appRegName + "\\Devices\\" + genBase.NAME;
                    if (!genBase.NAME.Equals("U4") || supply_setup.OnOff == false)
                    {
                        WorkSheet.saveWSToRegistry(ws.Value, appDevicePath);
                    }
                }
            }
        }

        /// <summary>
        /// Goes through 'Devices\AA' and fetches the worksheets in it,
        /// if no worksheets exists it will set the generator's worksheet to default
        /// </summary>
        /// <param name="appName"></param>
        /// <param name="maxWsInApp"></param>
        public static void LoadWS(string appName, UInt32 maxWsInApp)
        {
            // Unlike InitializeWS, missing worksheets get defaults only in memory: nothing is
            // written to the registry, defaultSetup is used without the frequency update, and U4
            // gets no special handling.
            string appRegName = getRegKey(appName);
            UInt32 wsNumber = 1;
            IDs db = Ds.DeviceDatabase.Instance;
            List<GeneratorBase> activeGeneratorList = db.GetActiveGenerators();

            foreach (GeneratorBase generatorBase in activeGeneratorList)
            {
                // Clear generator's worksheet list.
                generatorBase.wsList.Clear();
                // registry path to 'Devices\AA' 
                // Configuration that will be read: (x=AA)
                //      SOFTWARE\\Sverker900\\APP\\{MAIN|PREFAULT|RAMPING|SEQUENCER}\\Devices\\xx
                string appDevicesRegName = "SOFTWARE\\Sverker900\\APP\\" + appRegName + "\\Devices\\" + generatorBase.NAME;

                // fetch or initialize generator's worksheets
                for (UInt32 number = 1; number <= maxWsInApp; number++)
                {
                    wsNumber = number;
                    WorkSheet workSheet = new WorkSheet(generatorBase, generatorBase.NAME, wsNumber);
                    // see which worksheets exists in the registry for the generator and put them in its worksheet list
                    if (!WorkSheet.getWSFromRegistry(workSheet, appDevicesRegName))
                    {
                        // if no worksheets in registry set default values to generator and put it in worksheet list
                        WorkSheet.writeDefaultData(workSheet, generatorBase.defaultSetup);
                    }
                    // set the generator's worksheet to the worksheet given by wsNumber (the worksheet received from the registry)
                    generatorBase.setupWS(workSheet, wsNumber);
                }
            }
        }

        /// <summary>
        /// Resets harmonics for the named generators in the MAIN, PR_F, RAMP and SEQR applications,
        /// whose worksheet counts 3, 3, 4 and 16 are paired with the codes by index; CT_M is not in
        /// the list.
        /// </summary>
        public static void SetHarmonicsDefault(List<string> nameList)
        {
            // ResetHarmonics for all devices
            List<string> generatorsToReset = nameList;

            // Main, prefault, ramping, seq
            List<string> nameListRegDevices = new List<string>() { "MAIN", "PR_F", "RAMP", "SEQR" };

            // {3,3,4,16}
            List<int> maxWsInAppListRegDevices = new List<int>() { 3, 3, 4, 16};   
  
            SetHarmonicsDefault(generatorsToReset, nameListRegDevices, maxWsInAppListRegDevices);
        }

        /// <summary>
        /// Walks the application codes and, for each known one, resets every active generator whose
        /// name is in generatorsToReset. maxWsInAppList is read at the same index, so it must be at
        /// least as long as nameList or ElementAt throws.
        /// </summary>
        public static void SetHarmonicsDefault(List<string> generatorsToReset, List<string> nameList, 
            List<int> maxWsInAppList)
        {
            IDs db = Ds.DeviceDatabase.Instance;
            List<GeneratorBase> activeGeneratorList = db.GetActiveGenerators();

            for (int i = 0; i < nameList.Count; i++)
            {
                string name = nameList.ElementAt(i);
                int maxWsInApp = maxWsInAppList.ElementAt(i);
                string appRegName;
                appRegName = getRegKey(name);
                // Unknown application codes are skipped rather than raising an error.
                if(appRegName != null)
                {   
                    foreach (GeneratorBase generatorBase in activeGeneratorList)
                    {
                        if (generatorsToReset.Contains(generatorBase.NAME))
                        {
                            string appDevicesRegName = "SOFTWARE\\Sverker900\\APP\\" + appRegName + "\\Devices\\" + generatorBase.NAME;
                            setHarmonicsDefault(appDevicesRegName, generatorBase);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Treats registry values named "1", "2" and so on as worksheets and stops at the first
        /// missing number, so a gap hides every worksheet after it; at most 19 are handled. Each
        /// loaded worksheet gets default harmonics and is saved, and is sent to the board only when
        /// the device is enabled and not a supply. A missing key throws.
        /// </summary>
        private static void setHarmonicsDefault(string regKey, GeneratorBase device)
        {
            UInt32 wsNr = 1;
            RegistryKey rKey;
            if ((rKey = Registry.LocalMachine.OpenSubKey(regKey)) != null)
            {
                for (wsNr = 1; wsNr < 20; wsNr++)
                {
                    var val = rKey.GetValue(Convert.ToString(wsNr));
                    if (val == null)
                        break;

                    WorkSheet ws = new WorkSheet(device, device.NAME, wsNr);
                    if (WorkSheet.getWSFromRegistry(ws, regKey))
                    {
                        WorkSheet.SetHarmonicsDefaultValues(ws);
                        WorkSheet.saveWSToRegistry(ws, regKey);
                        if (device.IS_SUPPLY == false && device.IS_ENABLED == true)
                        {
                            ws.UpdateBoard();
                        }
                        
                    }
                }
                rKey.Close();
            }
            else
            {
                throw new Exception("Error: OpenSubKey: "+regKey);
            }
        }

        /// <summary>
        /// Sets the given frequency on every stored worksheet of every enabled active generator in
        /// every application and writes each worksheet back. A worksheet with frequency 0 first has
        /// its DC value and DC ramp moved into amplitude 1 and its ramp, with DC cleared. The
        /// RAMPING application gets extra handling for worksheets 2, 3 and 4, traced below. A
        /// missing APP key throws.
        /// </summary>
        public static void SetDefaultFrequency(int frequency)
        {
            IDs db = Ds.DeviceDatabase.Instance;
            RegistryKey rKey;
            String parentKey = "SOFTWARE\\Sverker900\\APP";
            if ((rKey = Registry.LocalMachine.OpenSubKey(parentKey)) != null)
            {
                int SubKeyCount = rKey.SubKeyCount;
                string[] SubKeyNames = rKey.GetSubKeyNames();
                for (int i = 0; i < SubKeyCount; i++)
                {
                    var sKey = SubKeyNames[i];
                    RegistryKey devices;
                    if ((devices = rKey.OpenSubKey(SubKeyNames[i])) != null)
                    {
                        var s = devices.OpenSubKey("Devices");
                        int Count = s.SubKeyCount;
                        string[] KeyNames = s.GetSubKeyNames();
                        GeneratorBase gen = null;                       
                        // Go through app devices
                        for (int j = 0; j < Count; j++)
                        {
                            var devKeyName = KeyNames[j];

                            // A device counts only if an active generator of the same name is
                            // enabled; a disabled match ends the search with found still false,
                            // and gen is used only when found is true.
                            bool found = false;
                            List<GeneratorBase> activeGeneratorList = db.GetActiveGenerators();
                            foreach (GeneratorBase genBase in activeGeneratorList)
                            {
                                if(genBase.NAME.Equals(devKeyName))
                                {
                                    if (genBase.IS_ENABLED == false)
                                    {
                                        break;
                                    }
                                    found = true;
                                    gen = genBase;
                                    break;
                                }                         
                            }

                            if (found)
                            {
                                RegistryKey rKeySub;
                                if ((rKeySub = s.OpenSubKey(KeyNames[j])) != null)
                                {
                                    int ValueCount = rKeySub.ValueCount;
                                    string[] ValueNames = rKeySub.GetValueNames();

                                    List<string> ValueNameList = new List<string>();

                                    ValueNameList = ValueNames.ToList<string>();
                                    // Value names are sorted as strings, so "10" would come before
                                    // "2"; the RAMPING flags below rely on worksheet 2 being met
                                    // before 3, which holds for these single-digit names.
                                    ValueNameList.Sort();
                                    // Declared per device key, so the RAMPING flags never carry
                                    // over from one device to the next.
                                    bool seenRamping = false;
                                    bool seenProtection = false;
                                    bool ignoreProtection = false; 
                                    for (int k = 0; k < ValueCount; k++)
                                    {
                                        
                                        // A value name that is not a number makes Convert throw.
                                        UInt32 valueName = Convert.ToUInt32(ValueNameList.ElementAt(k));
                                        bool doIt = true;
                                        // RAMPING trace: worksheet 2 sets seenRamping and, if its
                                        // frequency is 0, also sets seenProtection during its DC
                                        // move. Worksheet 3 sets ignoreProtection and is processed
                                        // only when seenProtection is set, in which case it only
                                        // copies dc into amp1 and keeps its frequency. Worksheet 4
                                        // is always skipped. Worksheet 1, and every worksheet of
                                        // other applications, just gets the DC move when needed
                                        // and the new frequency.
                                        if (sKey.Equals("RAMPING"))
                                        {
                                            if (valueName == 3)
                                            {
                                                ignoreProtection = true;
                                                if (seenProtection == false)
                                                {
                                                    doIt = false;
                                                }
                                            }
                                            else if (valueName == 2)
                                            {
                                                seenRamping= true;
                                            }                                            
                                            else if (valueName == 4)
                                            {
                                                doIt = false;
                                            }
                                        }
                                        if (doIt)
                                        {
                                            string wsName = devKeyName;
                                            WorkSheet ws = new WorkSheet(gen, wsName, valueName);
                                            string mRegPath = parentKey + "\\" + sKey + "\\Devices\\" + wsName;

                                            if (WorkSheet.getWSFromRegistry(ws, mRegPath))
                                            {
                                                // Once worksheet 3 has set ignoreProtection, this
                                                // copy-only branch also applies to any later
                                                // worksheet, provided seenProtection is set.
                                                if (ignoreProtection && seenProtection!= false)
                                                {
                                                    // Only amp1 changes on this branch; DC, its ramp and
                                                    // the frequency stay as stored.
                                                    ws.WsData.amp1 = ws.WsData.dc;
                                                }
                                                else
                                                {
                                                    if (ws.WsData.frequency == 0)
                                                    {
                                                        if (seenRamping)
                                                        {
                                                            seenProtection = true;
                                                        }

                                                        // It is not supposed to be any dc in a ramp without frequency. It has to be moved to amplitude
                                                        ws.WsData.amp1 = ws.WsData.dc; 
                                                        ws.WsData.amp1_ramp = ws.WsData.dc_ramp; // Move slope as well
                                                        ws.WsData.dc = 0;       // Set dc value to 0
                                                        ws.WsData.dc_ramp = 0;  // Set dc slope to 0                       
                                                    }
                                                    // The new frequency is written only on this branch,
                                                    // after any DC move, so the move sees the old zero
                                                    // frequency.
                                                    ws.WsData.frequency = frequency; 
                                                }
                                                
                                                // Override registry
                                                WorkSheet.saveWSToRegistry(ws, parentKey + "\\" + sKey + "\\Devices\\" + wsName);
                                            }
                                        }
                                    }
                                    rKeySub.Close();
                                }
                            }
                        }
                        s.Close();
                    }
                    devices.Close();
                }
                rKey.Close();
            }
            else
            {
                throw new Exception("Error: OpenSubKey: "+parentKey);
            }
        }

        /// <summary>
        /// Turns a whole-number seconds format into a one-decimal cycles format. Example: "{0:F0}
        /// s" splits into "{0:" before F0 and "} s" from the first closing brace; " s" and
        /// everything after it become " ccs", giving "{0:F01} ccs", where precision 01 means one
        /// decimal. Text without F0 or without both braces comes back unchanged.
        /// </summary>
        public static string SetCCSTextFormat(string text_format)
        {
            int index = text_format.IndexOf("F0", 0);
            string textFormat = text_format;
            if (index != -1 && text_format.Contains("{") && text_format.Contains("}"))
            {
                string firstPart = text_format.Substring(0, index);
                index = text_format.IndexOf("}", 0);
                string lastPart = text_format.Substring(index, text_format.Length - index);
                if ((index = lastPart.IndexOf(" s", 0)) != -1)
                {
                    lastPart = lastPart.Substring(0, index) + " ccs";
                }
                textFormat = firstPart + "F01" + lastPart;
            }
            return textFormat;
        }

        /// <summary>
        /// Seconds times frequency gives cycles: 0.1 s at 50 Hz is 5.
        /// </summary>
        public static float ConvTimer_float_s_To_float_ccs(float timerValue_s, double frequency)
        {
            return (float)((Convert.ToDouble(timerValue_s)) * frequency);
        }

        /// <summary>
        /// Reads a timer entry as milliseconds or, when timeInCycles is set, as cycles at the given
        /// frequency, and returns microseconds. Example: "20" ms gives 20000; "5" cycles at 50 Hz
        /// gives 5 × 1000000 / 50 = 100000. Parsing follows the current culture and non-numeric
        /// text throws.
        /// </summary>
        public static float ConvTimerString_ms_ccs_ToµsFloat(string time, bool timeInCycles, double frequency)
        {
            float timerValue_µs = 0;
            if (timeInCycles == false)
            {
                timerValue_µs = (float)Convert.ToDouble(time) * 1000;
            }
            else
            {
                timerValue_µs = (float)((Convert.ToDouble(time) * 1000000 /frequency));
            }
            return timerValue_µs;
        }

        /// <summary>
        /// Reverse of the method above: microseconds become whole milliseconds, with halves rounded
        /// to even so 20500 gives "20", or cycles formatted with formatString. Example: 100000 µs
        /// at 50 Hz is 100000 × 50 / 1000000 = 5 cycles. formatString only matters in cycles mode.
        /// </summary>
        public static string ConvTimer_µsfloatTo_ms_ccs_String(float timeIn_µS, bool timeInCycles, double frequency, string formatString)
        {
            string timeString = "";
            if (timeInCycles == false)
            {
                timeString = Convert.ToString(Math.Round(Convert.ToDouble(timeIn_µS) / 1000, 0));
            }
            else
            {
                double time = Convert.ToDouble(timeIn_µS);
                time = (time * frequency)/1000000;
                timeString = time.ToString(formatString);
            }
            return timeString;
        }


        /// <summary>
        /// Scales a change per cycle to a change per second; Convert.ToInt32 rounds halves to even,
        /// so at 1 Hz 1.5 gives 2 and 2.5 also gives 2, while 2.5 at 50 Hz gives 125.
        /// </summary>
        public static int Convert_Delta_mx_per_CyclesTo_delta_mx_per_s(double deltaValue, double frequency)
        {
            return Convert.ToInt32( deltaValue * frequency);
        }

        /// <summary>
        /// Runs only when the improved current generator flag is 1 and otherwise returns false.
        /// Builds worksheet numbers 1 to maxUsedWorksheets, so 0 checks nothing, and tests single,
        /// serial and parallel current generators in that order. The first group found over its
        /// limit shows its message and returns true, so a call shows at most one message.
        /// </summary>
        public static bool IsCGValuesOutOfBoundry(UInt32 maxUsedWorksheets)
        {
            if (SYSTEM_SETTINGS.CG_IMPROVED == 1)
            {
                List<uint> wsList = new List<uint>();
                for (uint i = 1; i <= maxUsedWorksheets; i++)
                {
                    wsList.Add(i);
                }

                /*** Current Normal mode  need to have **/
                if (Utilities.IsCGValuesOutOfBoundry_Normal(wsList, 15000, 72000)) // 15A, 72Hz
                {
                    Utilities.ShowError(GeneratorModeEnum.NormalSingle);
                    return true;
                }
                /*** Current Serial mode  need to have **/
                else if (Utilities.IsCGValuesOutOfBoundry_Serial(wsList, 15000, 72000)) // 15A, 72Hz
                {
                    Utilities.ShowError(GeneratorModeEnum.NormalSerial);
                    return true;
                }
                /*** Current Parallel mode  need to have **/
                else if (Utilities.IsCGValuesOutOfBoundry_Parallel(wsList, 45000, 72000)) // 45A, 72Hz
                {
                    Utilities.ShowError(GeneratorModeEnum.NormalParallell);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks every active, enabled, non-supply current generator in a serial mode across the
        /// given worksheets. A worksheet fails only when amp1 is at least maxAmplitude and
        /// frequency is above maxFrequency, so 15000 at exactly 72000 still passes. The generator's
        /// current worksheet is switched for each check and set back to the saved number when the
        /// loop ends.
        /// </summary>
        public static bool IsCGValuesOutOfBoundry_Serial(List<UInt32> wsList, int maxAmplitude, int maxFrequency)
        {
            bool isOutOfBoundry = false;
            UInt32 prevWorksheet;
            List<UInt32> outOfBoundryWs = new List<uint>();
            List<GeneratorBase> generatorBaseList = SverkerDLL.Database.DeviceDatabase.Instance.GetActiveGenerators();
            foreach (GeneratorBase genBase in generatorBaseList)
            {
                if (genBase.ACTIVE == true && genBase.IS_ENABLED == true && genBase.DEVICE_TYPE == SystemSettings.DEVICE_TYPE_CG && genBase.IS_SUPPLY == false)
                {
                    if (genBase.MODE == GeneratorModeEnum.CurrentSerial ||
                        genBase.MODE == GeneratorModeEnum.NormalSerial)
                    {
                        // save work sheet number so it can be reverted after checks.
                        prevWorksheet = genBase.currentWSNumber;
                        foreach (uint wsNr in wsList)
                        {
                            // for ws in active ws.
                            genBase.setCurrentWorksheet(false, wsNr, false);
                            // get ws and check
                            WorkSheet ws = genBase.getWorksheet();
                            // Null worksheets are skipped rather than counted as failures.
                            if (ws != null && ws.WsData.amp1 >= maxAmplitude && ws.WsData.frequency > maxFrequency)
                            {
                                outOfBoundryWs.Add(wsNr);
                                isOutOfBoundry = true;
                            }
                        }
                        // restore work sheet number
                        genBase.setCurrentWorksheet(false, prevWorksheet, false);
                        
                    }
                }
            }
            return isOutOfBoundry;
        }

        /// <summary>
        /// Same check as the serial variant, limited to generators in NormalSingle mode.
        /// </summary>
        public static bool IsCGValuesOutOfBoundry_Normal(List<UInt32> wsList, int maxAmplitude, int maxFrequency)
        {
            bool isOutOfBoundry = false;
            UInt32 prevWorksheet;
            List<UInt32> outOfBoundryWs = new List<uint>();
            List<GeneratorBase> generatorBaseList = SverkerDLL.Database.DeviceDatabase.Instance.GetActiveGenerators();
            foreach (GeneratorBase genBase in generatorBaseList)
            {
                if (genBase.ACTIVE == true && genBase.IS_ENABLED == true && genBase.DEVICE_TYPE == SystemSettings.DEVICE_TYPE_CG && genBase.IS_SUPPLY == false)
                {
                    if (genBase.MODE == GeneratorModeEnum.NormalSingle)
                    {
                        // save work sheet number so it can be reverted after checks.
                        prevWorksheet = genBase.currentWSNumber;
                        foreach (uint wsNr in wsList)
                        {
                            // for ws in active ws.
                            genBase.setCurrentWorksheet(false, wsNr, false);
                            // get ws and check
                            WorkSheet ws = genBase.getWorksheet();
                            if (ws != null && ws.WsData.amp1 >= maxAmplitude && ws.WsData.frequency > maxFrequency)
                            {
                                outOfBoundryWs.Add(wsNr);
                                isOutOfBoundry = true;
                            }
                        }
                        // restore work sheet number
                        genBase.setCurrentWorksheet(false, prevWorksheet, false);

                    }
                }
            }
            return isOutOfBoundry;

        }

        /// <summary>
        /// Same check for both parallel modes; IsCGValuesOutOfBoundry passes a higher amplitude
        /// limit for this group.
        /// </summary>
        public static bool IsCGValuesOutOfBoundry_Parallel(List<uint> wsList, int maxAmplitude, int maxFrequency)
        {
            bool isOutOfBoundry = false;
            UInt32 prevWorksheet;
            List<UInt32> outOfBoundryWs = new List<uint>();
            List<GeneratorBase> generatorBaseList = SverkerDLL.Database.DeviceDatabase.Instance.GetActiveGenerators();
            foreach (GeneratorBase genBase in generatorBaseList)
            {
                if (genBase.ACTIVE == true && genBase.IS_ENABLED == true && genBase.DEVICE_TYPE == SystemSettings.DEVICE_TYPE_CG && genBase.IS_SUPPLY == false)
                {
                    if (genBase.MODE == GeneratorModeEnum.CurrentParallell || 
                        genBase.MODE == GeneratorModeEnum.NormalParallell)
                    {
                        // save work sheet number so it can be reverted after checks.
                        prevWorksheet = genBase.currentWSNumber;
                        foreach (uint wsNr in wsList)
                        {
                            // for ws in active ws.
                            genBase.setCurrentWorksheet(false, wsNr, false);
                            // get ws and check
                            WorkSheet ws = genBase.getWorksheet();
                            if (ws != null && ws.WsData.amp1 >= maxAmplitude && ws.WsData.frequency > maxFrequency)
                            {
                                outOfBoundryWs.Add(wsNr);
                                isOutOfBoundry = true;
                            }
                        }
                        // restore work sheet number
                        genBase.setCurrentWorksheet(false, prevWorksheet, false);

                    }
                }
            }
            return isOutOfBoundry;

        }

        /// <summary>
        /// Picks the translated warning by mode: parallel modes get the 45 A text, single and
        /// serial modes the 15 A text, and any other mode a fallback. The texts state the same
        /// limits IsCGValuesOutOfBoundry passes, so changing one of them means changing the other
        /// too.
        /// </summary>
        public static void ShowError(GeneratorModeEnum generatorMode)
        {
            string errorMessage = "";
            string heading = Languages.Translate.T("Information");
            if (generatorMode == GeneratorModeEnum.NormalParallell ||
                generatorMode == GeneratorModeEnum.CurrentParallell)
            {
                errorMessage = Languages.Translate.T("Setting of Current Generators\nfrequency > 72 Hz requires a setting\nof current < 45 A");
            }
            else if (generatorMode == GeneratorModeEnum.NormalSingle ||
                     generatorMode == GeneratorModeEnum.NormalSerial ||
                     generatorMode == GeneratorModeEnum.CurrentSerial)
            {
                errorMessage = Languages.Translate.T("Setting of Current Generators\nfrequency > 72 Hz requires a setting\nof current < 15 A");
            }
            else
            {
                errorMessage = Languages.Translate.T("Unhandled generator mod!");
            }
            MsgBox.Show(errorMessage, heading);
        }
    }
}
