/*
 * Turns a Recording into text in two forms. One form is a short multi-line preview string built by
 * RecordingToPreview. The other is a tab-separated report that RecordingToTSV writes to a
 * TextWriter. Both read the instrument code, the settings states, the result records, the event
 * records, the machine configuration, the external timer and the built-in meters. Each branch then
 * hands off to a per-instrument helper. Many helpers repeat the same check on the standard and the
 * net frequency to decide whether times are shown in milliseconds or seconds, or converted to the
 * ccs unit. Nothing mutable is shared between calls: every method is static and works only on its
 * arguments.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using SverkerDLL;
using SuperSverker.hmi;
using SuperSverker.logic.Sessions;

namespace SuperSverker.logic.Report
{
    /// <summary>
    /// Has only constants, static members and a nested enum, so callers use it without creating an
    /// instance. No state carries over from one call to the next.
    /// </summary>
    public class Conv
    {
        /// <summary>
        /// Unit suffixes appended directly after numbers. The preview timer settings use
        /// UNIT_TIMER_TIME when no conversion applies, and switch to UNIT_TIMER_TIME_CCS when the
        /// standard and net frequency ask for conversion.
        /// </summary>
        const string UNIT_TRIP_TIME = "s";
        const string UNIT_TRIP_TIME_CCS = "ccs";
        const string UNIT_DELTA_TIME = "s";
        const string UNIT_TIMER_TIME = "ms";
        /// <summary>
        /// Used for the external timer and the trip result in the preview, where the stored
        /// milliseconds are divided by 1000 before printing.
        /// </summary>
        const string UNIT_TIMER_TIME_S = "s";
        const string UNIT_TIMER_TIME_CCS = "ccs";
        /// <summary>
        /// Put before a unit to mark a ramp rate, so an amplitude ramp prints as, for example,
        /// "0.5∆V/s" and a phase ramp as "2∆°/s".
        /// </summary>
        const string UNIT_DELTA = "∆";
        /// <summary>
        /// Placeholder printed when no trip or knee-point value is available.
        /// </summary>
        const string NO_RESULT = "----";
        const string UNIT_PHASE = "°";

        /// <summary>
        /// Hold previews read "set &gt; measured =&gt; ratio": the first separator comes before the
        /// measured amplitude and the second before the measured-to-set ratio.
        /// </summary>
        const string SEPARATOR_HOLD_VALUE = " > ";
        const string SEPARATOR_HOLD_DIFF = " => ";

        /// <summary>
        /// Ramp previews read "start &gt; rate =&gt; final", and the final value appears only when
        /// it differs from the start value.
        /// </summary>
        const string SEPARATOR_RAMP = " > ";
        const string SEPARATOR_RAMP_RESULT = " => ";

        /// <summary>
        /// Each label property calls Languages.Translate.T on every access instead of caching the
        /// text, so the result follows whatever the translator returns at that moment.
        /// </summary>
        public static string SETTINGS
        {
            get
            {
                return Languages.Translate.T("Settings");
            }
        }
        public static string TRIP_RESULT
        {
            get
            {
                return Languages.Translate.T("Trip result");
            }
        }
        public static string RESULT
        {
            get
            {
                return Languages.Translate.T("Result");
            }
        }

        public static string PARALLEL
        {
            get
            {
                return Languages.Translate.T("Parallel");
            }
        }

        public static string SERIAL
        {
            get
            {
                return Languages.Translate.T("Serial");
            }
        }

        public static string STATE_NUMBER
        {
            get
            {
                return Languages.Translate.T("State");
            }
        }

        public static string STATE_NAME
        {
            get
            {
                return Languages.Translate.T("State name");
            }
        }

        public static string PREFAULT_LABEL
        {
            get
            {
                return Languages.Translate.T("Prefault");
            }
        }

        /// <summary>
        /// The unit symbols also pass through the translator. UNIT_TYPE_DC is appended after a unit
        /// whenever a generator's frequency is null or zero.
        /// </summary>
        public static string UNIT_VOLTAGE
        {
            get
            {
                return Languages.Translate.T("V");
            }
        }

        public static string UNIT_CURRENT
        {
            get
            {
                return Languages.Translate.T("A");
            }
        }

        public static string UNIT_FREQUENCY
        {
            get
            {
                return Languages.Translate.T("Hz");
            }
        }

        public static string UNIT_TYPE_DC
        {
            get
            {
                return Languages.Translate.T("DC");
            }
        }

        /// <summary>
        /// Picks the preview builder by exact, case-sensitive comparison of the instrument code. A
        /// null code yields "!" and an unrecognised code yields an empty string.
        /// </summary>
        public static string RecordingToPreview(Recording rec)
        {
            if( rec.Instrument == null )
            {
                return "!";
            }
            else if( rec.Instrument.Equals("MAIN") )
            {
                return RecToPreview_Main(rec);
            }
            else if (rec.Instrument.Equals("PR_F"))
            {
                return RecToPreview_Prefault(rec);
            }
            else if (rec.Instrument.Equals("RAMP"))
            {
                return RecToPreview_Ramping(rec);
            }
            else if (rec.Instrument.Equals("CT_M"))
            {
                return RecToPreview_CT(rec);
            }
            else if (rec.Instrument.Equals("SEQR"))
            {
                return RecToPreview_Sequencer(rec);
            }
            else if (rec.Instrument.Equals("IMPE"))
            {
                return RecToPreview_Impedance(rec);
            }
            
            return "";
        }

        /// <summary>
        /// Builds the header shared by most previews: the display name, optionally followed by ", "
        /// and the settings mode, then the comment on its own line if it is not empty. A final
        /// newline is added when endWithNewLine is set. For example, instrument "RAMP" with mode
        /// text M and comment "c" gives "RAMP, M", a newline, then "c".
        /// </summary>
        private static string PreviewBaseInfo(Recording rec, bool displayMode, bool endWithNewLine)
        {
            string inString = GetDisplayName(rec.Instrument);
            // rec.Settings is read only when displayMode is true, so the impedance and CT
            // previews, which pass false, do not touch the settings mode.
            inString += displayMode?", "+rec.Settings.Mode:"";
            if (rec.Comment != null && rec.Comment.Length > 0)
            {
                inString += System.Environment.NewLine + rec.Comment;
            }
            if (endWithNewLine)
            {
                inString += System.Environment.NewLine;
            }
            return inString;
        }

        /// <summary>
        /// Maps four-letter instrument codes to longer display names. "MAIN" and any code not
        /// listed are returned unchanged.
        /// </summary>
        private static string GetDisplayName(string name)
        {
            switch (name)
            {
                case "PR_F": return "PREFAULT-FAULT";
                case "RAMP": return "RAMP";
                case "SEQR": return "SEQUENCER";
                case "CT_M": return "CTMAG";
                case "IMPE": return "IMPEDANCE";
            }
            return name;
        }

        /// <summary>
        /// Builds the preview for the main instrument in every mode except hold. Hold mode goes to
        /// RecToPreview_MainHold, whose layout compares set values with measured values.
        /// </summary>
        private static string RecToPreview_Main(Recording rec)
        {
            string inString = PreviewBaseInfo(rec, true, false);

            //not hold,
            if (!rec.Settings.Mode.Equals(HMISettings.MODE_HOLD))
            {
                // Conversion stays off unless a machine config exists. If it is off, the 50 Hz
                // default is never used.
                bool doStdConversion = false;
                double frequency = 50.0;
                if( rec.HasMachineConfig )
                {
                    // Any standard other than IEC asks for conversion. The net frequency then
                    // supplies the divisor used by the ccs conversion.
                    doStdConversion = rec.MachineConfig.Std != MachineConfig.STD.IEC;
                    if( doStdConversion )
                    {
                        if( rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._16Hz )
                        {
                            frequency = 16.667;
                        }
                        else if( rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._50Hz )
                        {
                            frequency = 50.0;
                        }
                        else if( rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._60Hz )
                        {
                            frequency = 60.0;
                        }
                        else
                        {
                            // An unrecognised net frequency turns conversion back off, so times
                            // stay in milliseconds even for a non-IEC standard.
                            doStdConversion = false;
                        }
                    }
                }
                
                // The result record shown is the first one whose event is ManualStop. It stays at
                // record 0 when there is no such record or no result at all.
                int displayResultRecord = 0;
                if (rec.HasResult && rec.Result.Records.Count > 0)
                {
                    for (int i = 0; i < rec.Result.Records.Count; i++)
                    {
                        if (rec.Result.Records[i].Event == ResultRecord.RecordEvent.ManualStop)
                        {
                            displayResultRecord = i;
                            break;
                        }
                    }
                }
                // Settings always come from state 0, while the trip result comes from the record
                // chosen above.
                inString += RecToPreview_Base(rec, 0, displayResultRecord, false);

                //new line
                int timer = -1;
                // Timer values from the settings are stored in milliseconds. They are printed as
                // is with "ms", or converted and printed with the ccs unit.
                string timerUnit = UNIT_TIMER_TIME;
                if (doStdConversion)
                {
                    timerUnit = UNIT_TIMER_TIME_CCS;
                }
                float off_delay, max_time;
                // GetTimerValue returns -1 when the state or the field is missing, so that line is
                // left out. Before conversion the milliseconds are divided by 1000 to give
                // seconds, for example 40 ms becomes 0.04 s.
                if( (timer = GetTimerValue(rec, 0, TIMER_TYPE.OFF_DELAY)) != -1 )
                {
                    off_delay = (float)Convert.ToDouble(timer);
                    if (doStdConversion)
                    {
                        off_delay = Utilities.ConvTimer_float_s_To_float_ccs(off_delay / 1000, frequency);
                    }
                    inString += System.Environment.NewLine + Languages.Translate.T("Off") + ": " + Convert.ToString(off_delay) + timerUnit;
                }
                // The maximum-duration line follows the same rules as the off-delay line above and
                // is added under it on a separate line.
                if( (timer = GetTimerValue(rec, 0, TIMER_TYPE.MAX_DURATION)) != -1 )
                {
                    max_time = (float)Convert.ToDouble(timer);
                    if (doStdConversion)
                    {
                        max_time = Utilities.ConvTimer_float_s_To_float_ccs(max_time / 1000, frequency);
                    }
                    inString += System.Environment.NewLine + Languages.Translate.T("Max") + ": " + Convert.ToString(max_time) + timerUnit;
                }

                // add external timer
                inString = RecToPreview_ExternalTimer(rec, inString, doStdConversion, frequency);

                // add built in meters
                inString = RecToPreview_VAM(rec, inString);
                // The external timer and meter helpers return new strings, because strings are
                // immutable, so their results are assigned back before returning.
                return inString;
            }
            else
            {
                return RecToPreview_MainHold(rec);
            }
        }

        /// <summary>
        /// Builds the hold-mode preview. It compares the set generator values in result record 0
        /// with the measured values in record 1. Only the channels whose amplitude changed are
        /// listed, each with a measured/set ratio.
        /// </summary>
        private static string RecToPreview_MainHold(Recording rec)
        {
            // useUll is false for the two IEEE standards. It is passed to
            // Utilities.GetGenDisplayName to choose how voltage channel names are displayed.
            bool useUll = true;
            bool doStdConversion = false;
            double frequency = 50.0;
            if (rec.HasMachineConfig)
            {
                useUll = !(rec.MachineConfig.Std == MachineConfig.STD.IEEE || rec.MachineConfig.Std == MachineConfig.STD.IEEE_30);
                doStdConversion = rec.MachineConfig.Std != MachineConfig.STD.IEC;
                if (doStdConversion)
                {
                    if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._16Hz)
                    {
                        frequency = 16.667;
                    }
                    else if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._50Hz)
                    {
                        frequency = 50.0;
                    }
                    else if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._60Hz)
                    {
                        frequency = 60.0;
                    }
                    else
                    {
                        doStdConversion = false;
                    }
                }
            }

            // The header ends with a newline here because the settings or result block is added
            // directly after it.
            string inString = PreviewBaseInfo(rec, true, true);
            // Without a result there is nothing to compare. The header is rebuilt without the
            // trailing newline and the plain settings block for state 0 is used instead.
            if (!rec.HasResult)
            {
                inString = PreviewBaseInfo(rec, true, false);
                inString += RecToPreview_Base(rec, 0, 0, false);
                return inString;
            }
            string tmpString;
            if ((tmpString = RecToPreview_MachineConfig(rec, false, false)) != null)
            {
                inString += SETTINGS + ":";
                inString += tmpString;
                inString += System.Environment.NewLine;
            }

            inString += RESULT + ":";
            // At most the first two records are compared. With three records noToShow is 2, with
            // one record it is 1, and then no comparison happens.
            int noToShow = rec.Result.Records.Count > 2 ? 2 : rec.Result.Records.Count;
            bool settingDisplayed = false;
            // Generators are matched by position, so record 1 must list its generators in the same
            // order as record 0 and hold at least as many.
            for (int i = 0; i < rec.Result.Records[0].Generators.Count; i++)
            {
                RptGenerator gen = rec.Result.Records[0].Generators[i];
                RptGenerator gen2 = null;
                string unit = UNIT_CURRENT;
                // A name selects volts when it is a substring of one of these literals, for
                // example "U2" or "3Uo". Any other name is treated as a current.
                if( "U1".Contains(gen.Name) || "U2".Contains(gen.Name) || "U3".Contains(gen.Name) || "U4".Contains(gen.Name) || "3Uo".Contains(gen.Name) )
                {
                    unit = UNIT_VOLTAGE;
                }
                if( gen.Frequency == null || gen.Frequency == 0 )
                {
                    unit += UNIT_TYPE_DC;
                }
                if (noToShow > 1)
                {
                    // hold+diff
                    gen2 = rec.Result.Records[1].Generators[i];
                }
                
                // With only one record, every generator is printed with its set amplitude. AC
                // channels also get phase and frequency, the frequency with three decimals.
                if( gen2 == null )
                {
                    settingDisplayed = true;
                    inString += System.Environment.NewLine + "  ";
                    inString += Utilities.GetGenDisplayName(gen.Name, useUll) + ": " + Convert.ToString(gen.Amplitude) + unit;
                    if (gen.Frequency != null && gen.Frequency != 0)
                    {
                        inString += ", " + Convert.ToString(gen.Phase) + "°, " + Convert.ToDouble(gen.Frequency).ToString("F3") + UNIT_FREQUENCY;
                    }
                }
                else if( gen.Amplitude != gen2.Amplitude )
                {
                    // With the 3Uo display switched on, only a change on the 3Uo channel is
                    // printed and changes on the other channels are skipped. Without it, every
                    // changed channel is printed.
                    if( rec.MachineConfig.Show3UoConfig == MachineConfig.SHOW3UO_ON_OFF.ON )
                    {
                        // something changed
                        if ("3Uo".Contains(gen.Name))
                        {
                            inString += System.Environment.NewLine + "  ";
                            settingDisplayed = true;

                            inString += Utilities.GetGenDisplayName(gen.Name, useUll) + ": ";

                            inString += Convert.ToString(gen.Amplitude) + unit;
                            // .. measured value
                            inString += SEPARATOR_HOLD_VALUE + Convert.ToString(gen2.Amplitude) + unit;
                            // .. hold diff
                            // amplitude in mV

                            int resultMilliVolt = Convert.ToInt32(gen2.Amplitude * 1000);
                            // Both amplitudes are scaled by 1000 and rounded to integers, so
                            // differences below about 0.0005 count as equal and show no ratio.
                            int ampMilliVolt = Convert.ToInt32(gen.Amplitude * 1000);

                            // The ratio is skipped when either value rounds to zero, which avoids
                            // dividing by zero. For example, set 100 and measured 110 give
                            // 110000/100000, which prints as " => 1.1".
                            if (resultMilliVolt != ampMilliVolt && resultMilliVolt != 0 && ampMilliVolt != 0)
                            {
                                double mult = Convert.ToDouble(resultMilliVolt) / Convert.ToDouble(ampMilliVolt);
                                double hold_mult = Math.Abs(Math.Round(mult, 3));

                                inString += SEPARATOR_HOLD_DIFF;
                                inString += hold_mult;
                            }
                        }
                    }
                    else
                    {
                        inString += System.Environment.NewLine + "  ";
                        settingDisplayed = true;

                        inString += Utilities.GetGenDisplayName(gen.Name, useUll) + ": ";

                        inString += Convert.ToString(gen.Amplitude) + unit;
                        // .. measured value
                        inString += SEPARATOR_HOLD_VALUE + Convert.ToString(gen2.Amplitude) + unit;
                        // .. hold diff
                        // amplitude in mV

                        int resultMilliVolt = Convert.ToInt32(gen2.Amplitude * 1000);
                        // Same thousandths scaling and ratio as in the 3Uo branch above, applied
                        // to any changed channel.
                        int ampMilliVolt = Convert.ToInt32(gen.Amplitude * 1000);

                        if (resultMilliVolt != ampMilliVolt && resultMilliVolt != 0 && ampMilliVolt != 0)
                        {
                            double mult = Convert.ToDouble(resultMilliVolt) / Convert.ToDouble(ampMilliVolt);
                            double hold_mult = Math.Abs(Math.Round(mult, 3));

                            inString += SEPARATOR_HOLD_DIFF;
                            inString += hold_mult;
                        }
                    }
                }
                // If the last generator has been reached, two records were being compared, and no
                // line was printed, the loop restarts. noToShow becomes 1 and i becomes -1, which
                // the loop increment turns into 0, so the second pass prints every set value. The
                // second pass always sets settingDisplayed, so it does not restart again.
                if( i+1 == rec.Result.Records[0].Generators.Count && !settingDisplayed && noToShow > 1)
                {
                    // no settings displayed, reset noToShow and i
                    noToShow = 1;
                    i = -1;
                }
            }
            // add external timer (towards Sverker 800/450)
            inString = RecToPreview_ExternalTimer(rec, inString, doStdConversion, frequency);

            // add built in meters
            inString = RecToPreview_VAM(rec, inString);

            // The external timer and meter lines are added after the generator list in the same
            // way as in the non-hold preview.
            return inString;
        }

        /// <summary>
        /// Adds a "Built in meters" block with one line for current and one for voltage. Each shows
        /// its AC or DC reading according to the meter's Type. The text is returned unchanged when
        /// the recording has no meters.
        /// </summary>
        private static string RecToPreview_VAM(Recording rec, string inString)
        {
            // built in meters
            if (rec.HasVAM)
            {
                inString += System.Environment.NewLine + Languages.Translate.T("Built in meters") + ":";
                VAM v = rec.VAM;
                if (v.HasAmpMeter)
                {
                    inString += System.Environment.NewLine + "  I = ";
                    if (v.AmpMeter.Type == ExtMeter.TYPE.AC)
                    {
                        inString += v.AmpMeter.AC.ToString() + " A AC";
                    }
                    else
                    {
                        inString += v.AmpMeter.DC.ToString() + " A DC";
                    }
                }
                if (v.HasVoltMeter)
                {
                    inString += System.Environment.NewLine + "  U = ";
                    if (v.VoltMeter.Type == ExtMeter.TYPE.AC)
                    {
                        inString += v.VoltMeter.AC.ToString() + " V AC";
                    }
                    else
                    {
                        inString += v.VoltMeter.DC.ToString() + " V DC";
                    }
                }
            }
            return inString;
        }

        /// <summary>
        /// Adds the external timer reading, which is stored in milliseconds. In cycle mode it is
        /// converted to seconds and then to the ccs unit, rounded to one decimal. Otherwise it is
        /// shown in seconds rounded to three decimals, for example 1234 ms prints as "1.234s".
        /// Nothing is added when there is no timer or no time.
        /// </summary>
        private static string RecToPreview_ExternalTimer(Recording rec, string inString, bool timeInCycles, double frequency)
        {
            // add external timer (towards Sverker 800/450)
            if (rec.HasTimer && rec.Timer.Time != null)
            {
                string unit = UNIT_TIMER_TIME_S;
                if (timeInCycles)
                {
                    unit = UNIT_TIMER_TIME_CCS;
                }
                // The float copy is used only in the cycle branch. The seconds branch converts the
                // stored value again as a double.
                float timer = (float)Convert.ToDouble(rec.Timer.Time);
                inString += System.Environment.NewLine + Languages.Translate.T("Ext. timer") + ": " + System.Environment.NewLine + "  t = ";
                if (timeInCycles)
                {
                    timer = Utilities.ConvTimer_float_s_To_float_ccs(timer / 1000, frequency);
                    inString += Convert.ToString(Math.Round(timer, 1)) + unit;
                }
                else
                {
                    inString += Convert.ToString(Math.Round((Convert.ToDouble(rec.Timer.Time) / 1000), 3)) + unit;
                }
            }
            return inString;
        }

        /// <summary>
        /// Builds the prefault/fault preview. In prefault-only mode it shows state 0 settings and
        /// the prefault duration. In the other modes it shows state 1 settings, the prefault
        /// duration from state 0, and the maximum duration and off delay from state 1.
        /// </summary>
        private static string RecToPreview_Prefault(Recording rec)
        {
            // This reads rec.MachineConfig.Std before HasMachineConfig is checked below, so the
            // preview relies on a machine config object being present.
            bool doStdConversion = (rec.MachineConfig.Std != MachineConfig.STD.IEC);
            double frequency = 50.0;
            if (doStdConversion)
            {
                if (rec.HasMachineConfig)
                {
                    if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._16Hz)
                    {
                        frequency = 16.667;
                    }
                    else if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._50Hz)
                    {
                        frequency = 50.0;
                    }
                    else if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._60Hz)
                    {
                        frequency = 60.0;
                    }
                    else
                    {
                        doStdConversion = false;
                    }
                }
                else
                {
                    doStdConversion = false;
                }
            }
            string timerUnit = UNIT_TIMER_TIME;
            if (doStdConversion)
            {
                timerUnit = UNIT_TIMER_TIME_CCS;
            }

            // prefault part, max time + off delay time
            string inString = "";
            // normal mode or prefault mode
            if (rec.Settings.Mode.Equals(HMISettings.MODE_PREFAULT))
            {
                inString = PreviewBaseInfo(rec, true, false);
                inString += RecToPreview_Base(rec, 0, 0, false);

                // new line
                int timer = -1;
                float max_time;
                if ((timer = GetTimerValue(rec, 0, TIMER_TYPE.MAX_DURATION)) != -1)
                {
                    max_time = (float)Convert.ToDouble(timer);
                    if (doStdConversion)
                    {
                        max_time = Utilities.ConvTimer_float_s_To_float_ccs(max_time / 1000, frequency);
                    }
                    inString += System.Environment.NewLine + PREFAULT_LABEL + ": " + Convert.ToString(max_time) + timerUnit;
                }
            }
            else
            {
                inString = PreviewBaseInfo(rec, true, false);
                // prefault
                int displayResultRecord = 0;
                // State 1 is the state whose settings are listed here, while the trip result still
                // comes from record 0.
                inString += RecToPreview_Base(rec, 1, displayResultRecord, false);

                //new line
                int timer = -1;
                float max_time, off_delay;
                // The state 0 maximum duration is labelled as the prefault time, and the state 1
                // maximum duration below is labelled "Max".
                if ((timer = GetTimerValue(rec, 0, TIMER_TYPE.MAX_DURATION)) != -1)
                {
                    max_time = (float)Convert.ToDouble(timer);
                    if (doStdConversion)
                    {
                        max_time = Utilities.ConvTimer_float_s_To_float_ccs(max_time / 1000, frequency);
                    }
                    inString += System.Environment.NewLine + PREFAULT_LABEL + ": " + Convert.ToString(max_time) + timerUnit;
                }
                // The off delay is added to the "Max" line only when state 1 has a maximum
                // duration, so an off delay without a maximum duration is not shown.
                if ((timer = GetTimerValue(rec, 1, TIMER_TYPE.MAX_DURATION)) != -1)
                {
                    max_time = (float)Convert.ToDouble(timer);
                    if (doStdConversion)
                    {
                        max_time = Utilities.ConvTimer_float_s_To_float_ccs(max_time / 1000, frequency);
                    }
                    inString += System.Environment.NewLine + Languages.Translate.T("Max") + ": " + Convert.ToString(max_time) + timerUnit;

                    // keep on same line for off_delay
                    if ((timer = GetTimerValue(rec, 1, TIMER_TYPE.OFF_DELAY)) != -1)
                    {
                        off_delay = (float)Convert.ToDouble(timer);
                        if (doStdConversion)
                        {
                            off_delay = Utilities.ConvTimer_float_s_To_float_ccs(off_delay / 1000, frequency);
                        }
                        inString += ", " + Languages.Translate.T("Off") + ": " + Convert.ToString(off_delay) + timerUnit;
                    }
                }
            }

            // add external timer (towards Sverker 800/450)
            inString = RecToPreview_ExternalTimer(rec, inString, doStdConversion, frequency);

            // add built in meters
            inString = RecToPreview_VAM(rec, inString);

            return inString;
        }

        /// <summary>
        /// Builds the ramp preview. The conversion decided here applies only to the external timer,
        /// because RecToPreview_RampSequence works out its own units for the rest.
        /// </summary>
        private static string RecToPreview_Ramping(Recording rec)
        {
            int stdIndex = (rec.MachineConfig.Std == MachineConfig.STD.IEC) ? 0 : 1;
            bool doStdConversion = (stdIndex == 1);
            double frequency = 50.0;
            if (doStdConversion)
            {
                if (rec.HasMachineConfig)
                {
                    if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._16Hz)
                    {
                        frequency = 16.667;
                    }
                    else if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._50Hz)
                    {
                        frequency = 50.0;
                    }
                    else if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._60Hz)
                    {
                        frequency = 60.0;
                    }
                    else
                    {
                        doStdConversion = false;
                    }
                }
                else
                {
                    doStdConversion = false;
                }
            }

            // The empty string is overwritten straight away by the ramp sequence text.
            string inString = "";
            
            inString = RecToPreview_RampSequence(rec);
            
            // add external timer (towards Sverker 800/450)
            inString = RecToPreview_ExternalTimer(rec, inString, doStdConversion, frequency);

            // add built in meters
            inString = RecToPreview_VAM(rec, inString);

            return inString;
        }

        /// <summary>
        /// Builds the ramp text in this order: header, trip result from record 0, machine settings,
        /// prefault time from state 0, then each ramped quantity with its start value, rate and
        /// final value. If no ramp text can be built, everything is replaced by the plain settings
        /// layout.
        /// </summary>
        private static string RecToPreview_RampSequence(Recording rec)
        {
            int stdIndex = (rec.MachineConfig.Std == MachineConfig.STD.IEC) ? 0 : 1;
            bool doStdConversion = (stdIndex == 1);
            double frequency = 50.0;
            if (doStdConversion)
            {
                if (rec.HasMachineConfig)
                {
                    if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._16Hz)
                    {
                        frequency = 16.667;
                    }
                    else if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._50Hz)
                    {
                        frequency = 50.0;
                    }
                    else if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._60Hz)
                    {
                        frequency = 60.0;
                    }
                    else
                    {
                        doStdConversion = false;
                    }
                }
                else
                {
                    doStdConversion = false;
                }
            }
            // Timer units follow the same IEC and net-frequency rule as in the other previews,
            // with "ms" when there is no conversion.
            string timerUnit = UNIT_TIMER_TIME;
            if (doStdConversion)
            {
                timerUnit = UNIT_TIMER_TIME_CCS;
            }

            string inString = PreviewBaseInfo(rec, true, false);
            if (rec.HasResult)
            {
                inString += ResultToPreView_Base(rec, 0);
            }
            
            string tmpString;
            if ((tmpString = RecToPreview_MachineConfig(rec, false, true)) != null)
            {
                inString += System.Environment.NewLine;
                inString += SETTINGS + ":";
                inString += tmpString;
            }

            int timer = -1;
            if ((timer = GetTimerValue(rec, 0, TIMER_TYPE.MAX_DURATION)) != -1)
            {
                float max_time = (float)Convert.ToDouble(timer);
                if (doStdConversion)
                {
                    max_time = Utilities.ConvTimer_float_s_To_float_ccs(max_time / 1000, frequency);
                }
                inString += System.Environment.NewLine + PREFAULT_LABEL + ": " + Convert.ToString(max_time) + timerUnit;
            }

            bool displayedRS = false;
            int rsStateIndex = 0;
            // With exactly three states the ramp settings come from the middle state, index 1. Any
            // other state count uses state 0.
            if (rec.Settings.States.Count == 3)
            {
                rsStateIndex = 1;
            }
            if (rec.Settings.States.Count > 0 && rec.Settings.States[rsStateIndex].Generators.Count > 0)
            {
                DynamicList<RptGenerator> settingsList = rec.Settings.States[rsStateIndex].Generators;
                DynamicList<RptGenerator> resultList = null;
                // Final values come from result record 0 when it has generators. Otherwise
                // resultList stays null and only start values and rates are shown.
                if (rec.HasResult && rec.Result.Records.Count > 0 && rec.Result.Records[0].Generators.Count>0)
                {
                    resultList = rec.Result.Records[0].Generators;
                }
                
                // The ramp lines need the machine config to decide how channels are grouped, so
                // they are skipped when there is none.
                if (rec.HasMachineConfig)
                {
                    string tmpS = RecToPreview_RampSeqData(rec.MachineConfig, settingsList, resultList);
                    if (tmpS != null)
                    {
                        inString += tmpS;
                        displayedRS = true;
                    }
                }
            }
            // When no ramp lines were produced but states exist, all text built so far is replaced
            // by the header and the state 0 settings block from RecToPreview_Base.
            if (!displayedRS && rec.Settings.States.Count > 0)
            {
                inString = PreviewBaseInfo(rec, true, false);
                inString += RecToPreview_Base(rec, 0, 0, false);
            }

            return inString;
        }

        /// <summary>
        /// Returns one line per ramped quantity of each shown channel, or null if none. shortString
        /// starts as null, and C# concatenation treats null as empty, so the first append needs no
        /// special case.
        /// </summary>
        private static string RecToPreview_RampSeqData(MachineConfig config, DynamicList<RptGenerator> settingsList, DynamicList<RptGenerator> resultList)
        {
            string shortString = null;
            for (int i = 0; i < settingsList.Count; i++)
            {
                RptGenerator gen = settingsList[i];
                RptGenerator gen2 = null;
                string resultName = null;
                if (resultList != null)
                {
                    for (int j = 0; j < resultList.Count; j++)
                    {
                        // Pairs a setting generator with the first result generator whose name
                        // contains the setting's name. The loop stops at the first match.
                        if (resultList[j].Name.Contains(gen.Name))
                        {
                            gen2 = resultList[j];
                            break;
                        }
                    }
                }
                
                string unit = UNIT_CURRENT;
                if ("U1".Contains(gen.Name) || "U2".Contains(gen.Name) || "U3".Contains(gen.Name) || "U4".Contains(gen.Name) || "3Uo".Contains(gen.Name))
                {
                    // When the voltage generators are not set to Individual, only the channel
                    // matching "U1" is shown, and under the first character of its name. For
                    // example "U1" becomes "U". The other voltage channels get a null resultName
                    // and are skipped.
                    if (config.VoltageGenConfig != MachineConfig.GENERATOR_CONFIG.Individual)
                    {
                        if ("U1".Contains(gen.Name))
                        {
                            resultName = gen.Name.Substring(0, 1);
                        }
                        else
                        {
                            resultName = null;
                        }
                    }
                    else
                    {
                        resultName = gen.Name;
                    }
                    unit = UNIT_VOLTAGE;
                }
                else if(config.CurrentGenConfig != MachineConfig.GENERATOR_CONFIG.Individual)
                {
                    if ("I3".Contains(gen.Name))
                    {
                        resultName = gen.Name.Substring(0, 1);
                    }
                    else
                    {
                        resultName = null;
                    }
                }
                else
                {
                    resultName = gen.Name;
                }

                if (resultName != null)
                {
                    bool useU_ll = true;
                    // The display-name flag is false for the two IEEE standards, the same as in
                    // the other previews.
                    useU_ll = (config.Std != MachineConfig.STD.IEEE && config.Std != MachineConfig.STD.IEEE_30);
                    string name = Utilities.GetGenDisplayName(resultName, useU_ll);

                    if (gen.Frequency == null || gen.Frequency == 0)
                    {
                        unit += UNIT_TYPE_DC;
                    }

                    // A quantity is listed only when its ramp rate is set and non-zero. A channel
                    // with amplitude, phase and frequency ramps all active gives three lines.
                    bool ampChanged = gen.AmpRamp != null && gen.AmpRamp != 0;
                    bool phaseChanged = gen.PhaseRamp != null && gen.PhaseRamp != 0;
                    bool freqChanged = gen.FreqRamp != null && gen.FreqRamp != 0;

                    if (ampChanged)
                    {
                        // For 3Uo the rate is left out and only the start value and the final
                        // value are shown.
                        if ("3Uo".Contains(gen.Name))
                        {
                            shortString += System.Environment.NewLine;
                            shortString += name + ": " + Convert.ToString(gen.Amplitude) + unit;
                            // .. measured value
                            if (gen2 != null)
                            {
                                if (gen.Amplitude != gen2.Amplitude)
                                {
                                    shortString += SEPARATOR_HOLD_DIFF + Convert.ToString(
                                            Math.Abs(
                                                gen2.Amplitude.Value
                                                )
                                            ) + unit;
                                }
                            }
                        }
                        else
                        {
                            shortString += System.Environment.NewLine;
                            shortString += name + ": " + Convert.ToString(gen.Amplitude) + unit;
                            // Produces lines such as "name: 10V > 0.5∆V/s => 12V", where the rate
                            // is shown as an absolute value. The final part appears only when a
                            // matching result exists and its amplitude differs from the set one.
                            shortString += SEPARATOR_RAMP + Convert.ToString(Math.Abs(gen.AmpRamp.Value)) + UNIT_DELTA + unit + "/s";
                            if (gen2 != null)
                            {
                                if (gen.Amplitude != gen2.Amplitude)
                                {
                                    shortString += SEPARATOR_RAMP_RESULT + Convert.ToString(
                                            Math.Abs(
                                                gen2.Amplitude.Value
                                                )
                                            ) + unit;
                                }
                            }
                        }
                    }
                    // Phase ramps use the same layout with degree units. The 3Uo channel again
                    // leaves out the rate.
                    if (phaseChanged)
                    {
                        if ("3Uo".Contains(gen.Name))
                        {
                            shortString += System.Environment.NewLine;
                            shortString += name + ": " + Convert.ToString(gen.Phase) + "°";
                            // .. measured value
                            if (gen2 != null)
                            {
                                if (gen.Phase != gen2.Phase)
                                {
                                    shortString += SEPARATOR_HOLD_DIFF + Convert.ToString(
                                            Math.Abs(
                                                gen2.Phase.Value
                                                )
                                            ) + "°";
                                }
                            }
                        }
                        else
                        {
                            shortString += System.Environment.NewLine;
                            shortString += name + ": " + Convert.ToString(gen.Phase) + "°";
                            shortString += SEPARATOR_RAMP + Convert.ToString(Math.Abs(gen.PhaseRamp.Value)) + UNIT_DELTA + UNIT_PHASE + "/s";
                            if (gen2 != null)
                            {
                                if (gen.Phase != gen2.Phase)
                                {
                                    shortString += SEPARATOR_RAMP_RESULT + Convert.ToString(
                                            Math.Abs(
                                                gen2.Phase.Value
                                                )
                                            ) + UNIT_PHASE;
                                }
                            }
                        }
                    }
                    // Frequency lines print the start and final frequencies with three decimals,
                    // and the rate with ∆Hz/s.
                    if (freqChanged)
                    {
                        shortString += System.Environment.NewLine;
                        shortString += name + ": " + Convert.ToDouble(gen.Frequency).ToString("F3") + UNIT_FREQUENCY;
                        shortString += SEPARATOR_RAMP + Convert.ToString(Math.Abs(gen.FreqRamp.Value)) + UNIT_DELTA + UNIT_FREQUENCY + "/s";
                        if (gen2 != null)
                        {
                            if (gen.Frequency != gen2.Frequency)
                            {
                                shortString += SEPARATOR_RAMP_RESULT + Math.Abs(Convert.ToDouble(gen2.Frequency)).ToString("F3") + UNIT_FREQUENCY;
                            }
                        }
                    }
                }
            }
            return shortString;
        }

        /// <summary>
        /// Builds the impedance preview. Its header has no mode. It lists phases, CT direction,
        /// frequency, prefault voltage and current, test method, ground compensation and value
        /// basis, then counts per fault type for the two kinds of results. The casts with "as" give
        /// null if the recording holds other settings or result types.
        /// </summary>
        private static string RecToPreview_Impedance(Recording rec)
        {
            string inString = PreviewBaseInfo(rec, false, false);

            ImpSet setting = rec.RecSettings as ImpSet;
            ImpRes result = rec.RecResult as ImpRes;

            inString += setting.Phases.ToString() + " " + Languages.Translate.T("phase") + System.Environment.NewLine;
            inString += Languages.Translate.T("CT direction") + ":  ";
            // Goofy set to true shows "<-". False or null shows "->".
            inString += ((setting.Goofy.HasValue && setting.Goofy.Value == true) ? "<-" : "->") + System.Environment.NewLine;

            inString += Languages.Translate.T("Frequency") + ":  " + setting.Frequency.ToString() + " Hz" + System.Environment.NewLine;

            // A missing Upe is shown as 0.1. The voltage is printed with one decimal and a fixed
            // 0°.
            inString += Languages.Translate.T("Pre-fault Voltage") + ":  " + (setting.Upe.HasValue ? setting.Upe.Value : 0.1).ToString("F1") + " V,  0°";
            inString += System.Environment.NewLine;

            inString += Languages.Translate.T("Prefault Current") + ":  " + setting.Ih.Complex.Magnitude.ToString("F1") + " A,  ";
            // The current angle is produced by ComplexElement.ToAngle from the Phase of the stored
            // complex value, and printed with one decimal.
            inString += SuperSverker.logic.Sessions.ComplexElement.ToAngle(setting.Ih.Complex.Phase).ToString("F1") + "°" + System.Environment.NewLine + System.Environment.NewLine;

            // test method
            inString += Languages.Translate.T("Test Method") + ":  ";
            // Any test method other than the three listed is shown as "???".
            switch (setting.TestMethod)
            {
                case ImpedanceTestMethod.If:
                    inString += Languages.Translate.T("Constant Current") + System.Environment.NewLine;
                    break;
                case ImpedanceTestMethod.Uf:
                    inString += Languages.Translate.T("Constant Voltage") + System.Environment.NewLine;
                    break;
                case ImpedanceTestMethod.Zs:
                    inString += Languages.Translate.T("Constant Source Impedance") + System.Environment.NewLine;
                    break;
                default:
                    inString += "???" + System.Environment.NewLine;
                    break;
            }

            inString += Languages.Translate.T("GCF") + ":  ";
            // Classic mode prints the K factor's magnitude and angle. Siemens mode prints Kr and
            // Kx. Any other mode leaves the line empty after the label.
            if (setting.GCMode == ImpedanceGCMode.Classic)
            {
                inString += Languages.Translate.T("KNMag") + ": " + String.Format("{0:F1}", setting.K.Complex.Magnitude) + ";  ";
                inString += Languages.Translate.T("KNAng") + ": " + SuperSverker.logic.Sessions.ComplexElement.ToAngle(setting.K.Complex.Phase).ToString("F1") + "°" + System.Environment.NewLine;
            }
            else if (setting.GCMode == ImpedanceGCMode.Siemens)
            {
                inString += Languages.Translate.T("Kr") + ": " + String.Format("{0:F1}", setting.S.Kr) + ";  ";
                inString += Languages.Translate.T("Kx") + ": " + String.Format("{0:F1}", setting.S.Kx) + System.Environment.NewLine;
            }
            else
            {
                inString += System.Environment.NewLine;
            }
            inString += Languages.Translate.T("Testing with") + ":  ";
            // Ratios equal to true selects primary values. False or null selects secondary values.
            inString += (setting.Ratios == true) ? Languages.Translate.T("Primary values") : Languages.Translate.T("Secondary values");
            inString += System.Environment.NewLine;


            inString += System.Environment.NewLine;
            // The fixed list sets the output order of the fault types, whatever order the trips
            // were stored in.
            List<ImpedanceFaultType> types = new List<ImpedanceFaultType>();
            types.Add(ImpedanceFaultType.L1E);
            types.Add(ImpedanceFaultType.L2E);
            types.Add(ImpedanceFaultType.L3E);
            types.Add(ImpedanceFaultType.L1L2);
            types.Add(ImpedanceFaultType.L2L3);
            types.Add(ImpedanceFaultType.L3L1);
            types.Add(ImpedanceFaultType.L1L2L3);

            // PFF stays null until a fault type occurs. Each type found adds a line such as "Fault
            // type: L1E (3)".
            string PFF = null;
            foreach (ImpedanceFaultType type in types)
            {
                string str_tmp = FaultList(result.Sequence, type);
                if (str_tmp != null)
                {
                    PFF += "    " + Languages.Translate.T("Fault type") + ": ";
                    PFF += str_tmp;
                }
            }

            // The pulse results are counted per fault type in the same way into MPF.
            string MPF = null;
            foreach (ImpedanceFaultType type in types)
            {
                string str_tmp = FaultList(result.Pulse, type);
                if (str_tmp != null)
                {
                    MPF += "    " + Languages.Translate.T("Fault type") + ": ";
                    MPF += str_tmp;
                }
            }

            // The Results section is written only when at least one of the two lists found a fault
            // type.
            if (PFF != null || MPF != null)
            {
                inString += Languages.Translate.T("Results") + System.Environment.NewLine;
                if (PFF != null)
                {
                    inString += Languages.Translate.T("  Prefault/Fault") + System.Environment.NewLine;
                    inString += PFF;
                    inString += System.Environment.NewLine;
                }
                if (MPF != null)
                {
                    inString += Languages.Translate.T("  Manual prefault/fault search") + System.Environment.NewLine;
                    inString += MPF;
                }
            }

            return inString;
        }

        /// <summary>
        /// Counts the trips in the list with the given fault type. It returns a line such as "L2E
        /// (2)" followed by a newline, or null when the type does not occur. first_fault is true
        /// exactly when count is above zero.
        /// </summary>
        private static string FaultList(DynamicList<ImpResTrip> shot, ImpedanceFaultType fault)
        {
            string  fString = null;
            bool first_fault = false;
            int count = 0;

            for (int i = 0; i < shot.Count; i++)
            {
                if (shot[i].FaultType == fault)
                {
                    if (!first_fault)
                    {
                        first_fault = true;
                    }
                    count++;
                }
            }
            if (first_fault)
            {
                fString = fault.ToString() + " (" + count.ToString() + ")" + System.Environment.NewLine;
            }
            return fString;
        }

        /// <summary>
        /// Builds the sequencer preview. Without result records it shows the header and the state 0
        /// settings with state number and name. Otherwise it shows the result state in detail.
        /// </summary>
        private static string RecToPreview_Sequencer(Recording rec)
        {
            int stdIndex = (rec.MachineConfig.Std == MachineConfig.STD.IEC) ? 0 : 1;
            string shortString;
            bool doStdConversion = (stdIndex == 1);
            double frequency = 50.0;
            if (doStdConversion)
            {
                if (rec.HasMachineConfig)
                {
                    if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._16Hz)
                    {
                        frequency = 16.667;
                    }
                    else if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._50Hz)
                    {
                        frequency = 50.0;
                    }
                    else if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._60Hz)
                    {
                        frequency = 60.0;
                    }
                    else
                    {
                        doStdConversion = false;
                    }
                }
                else
                {
                    doStdConversion = false;
                }
            }

            // A result that exists but has no records is handled the same way as a missing result.
            if (!rec.HasResult || rec.Result.Records.Count <= 0)
            {
                shortString = PreviewBaseInfo(rec, false, false);
                shortString += RecToPreview_Base(rec, 0, 0, true);
            }
            else
            {
                shortString = RecToPreview_SequencerData(rec);
            }

            // add external timer (towards Sverker 800/450)
            shortString = RecToPreview_ExternalTimer(rec, shortString, doStdConversion, frequency);

            // add built in meters
            shortString = RecToPreview_VAM(rec, shortString);

            return shortString;
        }

        /// <summary>
        /// Shows the trip result and the measured generator values of the first ManualStop record,
        /// or record 0 if there is none. The same index is also used as a settings state index, so
        /// the settings need at least that many states.
        /// </summary>
        private static string RecToPreview_SequencerData(Recording rec)
        {
            int index2show = 0;
            int i;
            for (i = 0; i < rec.Result.Records.Count; i++)
            {
                if (rec.Result.Records[i].Event == ResultRecord.RecordEvent.ManualStop)
                {
                    index2show = i;
                    break;
                }
            }

            int statesRun = rec.Settings.States.Count;
            ResultRecord r = rec.Result.Records[index2show];
            string shortString = PreviewBaseInfo(rec, false, false);
            shortString += ResultToPreView_Base(rec, index2show);
            // A record with no generators gives up the detailed form and rebuilds the text as
            // header plus state 0 settings.
            if (r.Generators.Count <= 0)
            {
                shortString = PreviewBaseInfo(rec, false, false);
                shortString += RecToPreview_Base(rec, 0, 0, true);
                return shortString;
            }

            string tmpString;
            if ((tmpString = RecToPreview_MachineConfig(rec, false, true)) != null)
            {
                shortString += System.Environment.NewLine + SETTINGS + ":" + tmpString;
            }
            shortString += System.Environment.NewLine;
            shortString += RESULT + ":";
            shortString += System.Environment.NewLine;
            shortString += STATE_NUMBER + "#: ";
            // Prints the state as a 1-based number with the total state count, for example
            // "State#: 3 (5)" for index 2 of five states.
            shortString += Convert.ToString(index2show + 1) + " (" + Convert.ToString(statesRun) + ")";
            shortString += ", " + STATE_NAME + ": " + rec.Settings.States[index2show].Name;

			for (i = 0; i < r.Generators.Count; i++)
			{
                shortString += System.Environment.NewLine;

				RptGenerator gen = r.Generators[i];

				string unit = UNIT_CURRENT;
				// Only names matching U1 to U3 are treated as voltages here. Other names,
				// including U4 and 3Uo, get the current unit.
				if ("U1".Contains(gen.Name) || "U2".Contains(gen.Name) || "U3".Contains(gen.Name))
				{
					unit = UNIT_VOLTAGE;
				}

                bool addSlash_ll = true;
                if (rec.HasMachineConfig)
                {
                    addSlash_ll = (rec.MachineConfig.Std != MachineConfig.STD.IEEE ) && (rec.MachineConfig.Std != MachineConfig.STD.IEEE_30 );
                }
				shortString += Utilities.GetGenDisplayName(gen.Name, addSlash_ll) + ": " + Convert.ToString(gen.Amplitude) + unit;
                // DC is added right after the unit when the frequency is null or zero. Otherwise
                // phase and frequency follow, the frequency with three decimals.
                if (gen.Frequency == null || gen.Frequency == 0)
                {
                    shortString += UNIT_TYPE_DC;
                }
                else
                {
                    shortString += ", " + Convert.ToString(gen.Phase) + "°, " + Convert.ToDouble(gen.Frequency).ToString("F3") + UNIT_FREQUENCY;
                }
			}
			return shortString;
        }

        /// <summary>
        /// Builds the CT magnetisation preview: machine settings including the standard, then the
        /// knee voltage rounded to 2 decimals and the knee current rounded to 3. A null or zero
        /// knee value prints as "----".
        /// </summary>
        private static string RecToPreview_CT(Recording rec)
        {
            string inString = PreviewBaseInfo(rec, false, false);
            string tmpString;
            if ((tmpString = RecToPreview_MachineConfig(rec, true, false)) != null)
            {
                inString += System.Environment.NewLine;
                inString += SETTINGS + ":";
                inString += tmpString;
            }
            if (rec.HasResult && rec.Result.Records.Count > 0)
            {
                inString += System.Environment.NewLine;
                inString += Languages.Translate.T("Votage knee") + ": ";
                if (rec.Result.Records[0].KneePointVoltage != null && rec.Result.Records[0].KneePointVoltage != 0)
                {
                    inString += Convert.ToString(Math.Round((double)rec.Result.Records[0].KneePointVoltage, 2));
                }
                else
                {
                    inString += NO_RESULT;
                }
                inString += "V";

                inString += System.Environment.NewLine;
                inString += Languages.Translate.T("Current knee") + ": ";
                if (rec.Result.Records[0].KneePointCurrent != null && rec.Result.Records[0].KneePointCurrent != 0)
                {
                    inString += Convert.ToString(Math.Round((double)rec.Result.Records[0].KneePointCurrent, 3));
                }
                else
                {
                    inString += NO_RESULT;
                }
                inString += "A";
            }

            // add external timer (towards Sverker 800/450)
            bool doStdConversion = (rec.MachineConfig.Std != MachineConfig.STD.IEC);
            double frequency = 50.0;
            if (doStdConversion)
            {
                if (rec.HasMachineConfig)
                {
                    if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._16Hz)
                    {
                        frequency = 16.667;
                    }
                    else if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._50Hz)
                    {
                        frequency = 50.0;
                    }
                    else if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._60Hz)
                    {
                        frequency = 60.0;
                    }
                    else
                    {
                        doStdConversion = false;
                    }
                }
                else
                {
                    doStdConversion = false;
                }
            }
            inString = RecToPreview_ExternalTimer(rec, inString, doStdConversion, frequency);
            inString = RecToPreview_VAM(rec, inString);

            return inString;
        }

        /// <summary>
        /// Returns null when there is no machine config or nothing to report. Otherwise it returns
        /// text that starts with a newline. The first line joins the current and voltage generator
        /// modes with ", ". The second line holds the U4 supply, advanced mode and 3Uo flags. The
        /// standard and zero-cross items are added only when requested, each on its own line.
        /// </summary>
        private static string RecToPreview_MachineConfig(Recording rec, bool displayStd, bool displayZX)
        {
            string inString = null;

            bool useU_ll = true;
            if (rec.HasMachineConfig)
            {
                useU_ll = (rec.MachineConfig.Std != MachineConfig.STD.IEEE && rec.MachineConfig.Std != MachineConfig.STD.IEEE_30);
            }

            if (rec.HasMachineConfig)
            {
                // A generator mode is reported only when it is neither Undefined nor Individual.
                // Any remaining value prints as Serial if it is not Parallel.
                if (rec.MachineConfig.CurrentGenConfig != MachineConfig.GENERATOR_CONFIG.Undefined &&
                    rec.MachineConfig.CurrentGenConfig != MachineConfig.GENERATOR_CONFIG.Individual)
                {
                    inString = System.Environment.NewLine;
                    inString += Languages.Translate.T("CG mode") + ": ";
                    if (rec.MachineConfig.CurrentGenConfig == MachineConfig.GENERATOR_CONFIG.Parallel)
                    {
                        inString += PARALLEL;
                    }
                    else
                    {
                        inString += SERIAL;
                    }
                }
                if (rec.MachineConfig.VoltageGenConfig != MachineConfig.GENERATOR_CONFIG.Undefined &&
                    rec.MachineConfig.VoltageGenConfig != MachineConfig.GENERATOR_CONFIG.Individual)
                {
                    if (inString == null)
                    {
                        inString = System.Environment.NewLine;
                    }
                    else
                    {
                        inString += ", ";
                    }
                    inString += Languages.Translate.T("VG mode") + ": ";
                    if (rec.MachineConfig.VoltageGenConfig == MachineConfig.GENERATOR_CONFIG.Parallel)
                    {
                        inString += PARALLEL;
                    }
                    else
                    {
                        inString += SERIAL;
                    }
                }

                string line2 = null;
                // The U4 supply type is shown only when U4 is used as DC_Supply and the voltage
                // generators are combined. line2 is always null at this point, so this item always
                // opens the second line.
                if (rec.MachineConfig.U4Config == MachineConfig.U4_USAGE.DC_Supply &&
                   (rec.MachineConfig.VoltageGenConfig != MachineConfig.GENERATOR_CONFIG.Undefined) &&
                    rec.MachineConfig.VoltageGenConfig != MachineConfig.GENERATOR_CONFIG.Individual)
                {
                    // add short info on supply type
                    if (line2 == null)
                    {
                        line2 = System.Environment.NewLine;
                    }
                    else
                    {
                        line2 += System.Environment.NewLine;
                    }
                    // The text stays "DC-Supply" unless SupplyType is AC.
                    string supply = "DC-Supply";
                    if (rec.MachineConfig.SupplyType != MachineConfig.SUPPLY_TYPE.Undefined && rec.MachineConfig.SupplyType == MachineConfig.SUPPLY_TYPE.AC)
                    {
                        supply = "AC-Supply";
                    }
                    line2 += Utilities.GetGenDisplayName("U4", useU_ll) + " " + Languages.Translate.T(supply);
                }

                if (rec.MachineConfig.ExpertMode == MachineConfig.EXPERTMODE.ON)
                {
                    if (line2 == null)
                    {
                        line2 = System.Environment.NewLine;
                    }
                    else
                    {
                        line2 += ", ";
                    }
                    line2 += Languages.Translate.T("Advanced mode");
                }
                if (rec.MachineConfig.Show3UoConfig == MachineConfig.SHOW3UO_ON_OFF.ON)
                {
                    if (line2 == null)
                    {
                        line2 = System.Environment.NewLine;
                    }
                    else
                    {
                        line2 += ", ";
                    }
                    line2 += Languages.Translate.T("Show 3Uo");
                }

                if (displayStd && rec.MachineConfig.Std != MachineConfig.STD.Undefined)
                {
                    if (line2 == null)
                    {
                        line2 = System.Environment.NewLine;
                    }
                    else
                    {
                        line2 += System.Environment.NewLine;
                    }
                    line2 += Languages.Translate.T("Standard") + ": ";
                    // Any standard that is not IEC or IEEE, and not Undefined, is shown as "IEEE
                    // 30°".
                    if (rec.MachineConfig.Std == MachineConfig.STD.IEC)
                    {
                        line2 += "IEC";
                    }
                    else if (rec.MachineConfig.Std == MachineConfig.STD.IEEE)
                    {
                        line2 += "IEEE 45°";
                    }
                    else
                    {
                        line2 += "IEEE 30°";
                    }
                }

                if (displayZX && rec.MachineConfig.ZXConfig == MachineConfig.ZX_ON_OFF.ON)
                {
                    if (line2 == null)
                    {
                        line2 = System.Environment.NewLine;
                    }
                    else
                    {
                        line2 += System.Environment.NewLine;
                    }
                    line2 += Languages.Translate.T("Zero Cross") + ": ON";
                }

                // Second-line items are added after the generator modes, or on their own if no
                // mode was reported.
                if (line2 != null)
                {
                    if (inString != null)
                    {
                        inString += line2;
                    }
                    else
                    {
                        inString = line2;
                    }
                }
                return inString;
            }
            return null;
        }

        /// <summary>
        /// Chooses which State field GetTimerValue reads. MAX_DURATION is 1 and OFF_DELAY is 2, and
        /// only the comparison with MAX_DURATION matters.
        /// </summary>
        enum TIMER_TYPE
        {
            MAX_DURATION = 0x01,
            OFF_DELAY
        }

        /// <summary>
        /// Reads the maximum duration, or for any other type the off delay, of the given state and
        /// casts it to int. It returns -1 when the state index is out of range or the field is
        /// null, and callers treat -1 as "no value".
        /// </summary>
        private static int GetTimerValue(Recording rec, int state, TIMER_TYPE timerToFetch)
        {
            int timer = -1;
            if (rec.Settings.States.Count > state)
            {
                if (timerToFetch == TIMER_TYPE.MAX_DURATION)
                {
                    if (rec.Settings.States[state].MaxDuration != null)
                    {
                        timer = (int)rec.Settings.States[state].MaxDuration;
                    }
                }
                else
                {
                    if (rec.Settings.States[state].OffDelay != null)
                    {
                        timer = (int)rec.Settings.States[state].OffDelay;
                    }
                }
            }
            return timer;
        }

        /// <summary>
        /// Builds the "Trip result" line for one result record. With a tripping BI and a time, it
        /// shows the BI and the time. Otherwise, if BI events exist, it shows the last BI event.
        /// Otherwise it shows "----". The text starts with a newline.
        /// </summary>
        private static string ResultToPreView_Base(Recording rec, int resultRecord)
        {
            SYSTEM_SETTINGS settings = new SYSTEM_SETTINGS();
            settings.Reg2val("SOFTWARE\\Sverker900");
            int stdIndex = (rec.MachineConfig.Std == MachineConfig.STD.IEC) ? 0 : 1;
            bool doStdConversion = (stdIndex == 1);
            double frequency = 50.0;
            if (doStdConversion)
            {
                if (rec.HasMachineConfig)
                {
                    if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._16Hz)
                    {
                        frequency = 16.667;
                    }
                    else if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._50Hz)
                    {
                        frequency = 50.0;
                    }
                    else if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._60Hz)
                    {
                        frequency = 60.0;
                    }
                    else
                    {
                        doStdConversion = false;
                    }
                }
                else
                {
                    doStdConversion = false;
                }
            }
            // The stored time is divided by 1000 below, so the plain unit is seconds rather than
            // milliseconds.
            string timerUnit = UNIT_TIMER_TIME_S;
            if (doStdConversion)
            {
                timerUnit = UNIT_TIMER_TIME_CCS;
            }
            string inString = "";

            // The chosen record must exist. When it does not, the else branch below uses only the
            // event records.
            if (rec.HasResult && rec.Result.Records.Count >= resultRecord + 1)
            {
                if (rec.Result.Records[resultRecord].TrippingBi != null && rec.Result.Records[resultRecord].Time != null)
                {
                    inString += System.Environment.NewLine;
                    inString += TRIP_RESULT + ": ";
                    inString += Languages.Translate.T("BI") + "[" + rec.Result.Records[resultRecord].TrippingBi + "], ";

                    // Time is stored in milliseconds. For example, 250 becomes 0.25 s. With
                    // conversion it becomes the ccs value, rounded to one decimal.
                    float time = ((float)Convert.ToDouble(rec.Result.Records[resultRecord].Time)) / 1000.0f;
                    if (doStdConversion)
                    {
                        time = (float)Math.Round(Convert.ToDouble(Utilities.ConvTimer_float_s_To_float_ccs(time, frequency)), 1);
                    }
                    inString += Languages.Translate.T("Time") + ": " + Convert.ToString(time) + timerUnit;
                }
                else if (rec.HasEventResult && rec.Events.Records.Count > 0)
                {
                    inString += System.Environment.NewLine;
                    inString += TRIP_RESULT + ": ";
                    // Scans backwards from the last event record to the newest one that has BI
                    // events, then shows the last event in its list. "S#" is that record's 1-based
                    // position.
                    int shot = rec.Events.Records.Count - 1;
                    while (rec.Events.Records[shot].BiEventList.Count <= 0)
                    {
                        shot--;
                    }
                    int listIndex = rec.Events.Records[shot].BiEventList.Count - 1;
                    BI_Event ev = rec.Events.Records[shot].BiEventList[listIndex];
                    inString += ev.EventTypeToString() + ", ";
                    float time = (float)Convert.ToDouble(ev.EventTime) / 1000f;
                    if (doStdConversion)
                    {
                        time = (float)Math.Round(Convert.ToDouble(Utilities.ConvTimer_float_s_To_float_ccs(time, frequency)), 1);
                    }
                    inString += Languages.Translate.T("Time") + ": " + Convert.ToString(time) + timerUnit;
                    inString += ", S#" + (shot + 1).ToString();
                    // Returns early, so the ", BI-Events" suffix is never added in this branch.
                    return inString;
                }
                else
                {
                    inString += System.Environment.NewLine;
                    inString += TRIP_RESULT + ": " + NO_RESULT;
                }
            }
            else
            {
                if (rec.HasEventResult && rec.Events.Records.Count > 0)
                {
                    inString += System.Environment.NewLine;
                    inString += TRIP_RESULT + ": ";
                    int shot = rec.Events.Records.Count - 1;
                    while (rec.Events.Records[shot].BiEventList.Count <= 0)
                    {
                        shot--;
                    }
                    int listIndex = rec.Events.Records[shot].BiEventList.Count - 1;
                    BI_Event ev = rec.Events.Records[shot].BiEventList[listIndex];
                    inString += ev.EventTypeToString() + ", ";
                    float time = (float)Convert.ToDouble(ev.EventTime) / 1000f;
                    if (doStdConversion)
                    {
                        time = (float)Math.Round(Convert.ToDouble(Utilities.ConvTimer_float_s_To_float_ccs(time, frequency)), 1);
                    }
                    inString += Languages.Translate.T("Time") + ": " + Convert.ToString(time) + timerUnit;
                    inString += ", S#" + (shot + 1).ToString();
                    return inString;
                }
                else
                {
                    inString += System.Environment.NewLine; 
                    inString += TRIP_RESULT + ": " + NO_RESULT;
                }
            }
            // Only the tripping-BI branch can reach this point with events present. Both event
            // branches return earlier, and the "----" branches run only when there are no events.
            if (ResultContainsBIEvent(rec))
            {
                inString += ", " + Languages.Translate.T("BI-Events");
            }

            return inString;
        }

        /// <summary>
        /// True when the event result exists and holds at least one record.
        /// </summary>
        public static bool ResultContainsBIEvent(Recording rec)
        {
            if (rec.HasEventResult && rec.Events.Records.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the trip result for the given record, if there is a result, followed by a
        /// newline. When the state exists it then adds a settings block: machine settings, an
        /// optional state number and name, and one line per generator with its amplitude rounded to
        /// two decimals.
        /// </summary>
        private static string RecToPreview_Base(Recording rec, int stateToDisplay, int resultRecToDisplay, bool displayStateInfo)
        {
            string inString = "";
            if (rec.HasResult)
            {
                inString += ResultToPreView_Base(rec, resultRecToDisplay);
            }
            inString += System.Environment.NewLine;

            // When the state index is beyond the state count, only the trip result and the newline
            // are returned.
            if (rec.Settings.States.Count > stateToDisplay)
            {
                inString += SETTINGS + ":";
                string tmpString;
                if ((tmpString = RecToPreview_MachineConfig(rec, false, false)) != null)
                {
                    inString += tmpString;
                }

                if (displayStateInfo)
                {
                    int statesRun = rec.Settings.States.Count;
                    inString += System.Environment.NewLine;
                    inString += STATE_NUMBER + "#: ";
                    inString += Convert.ToString(stateToDisplay + 1) + " (" + Convert.ToString(statesRun) + ")";
                    // The state name is added only when it is not null or empty.
                    if (rec.Settings.States[stateToDisplay].Name != null && rec.Settings.States[stateToDisplay].Name.Length > 0)
                    {
                        inString += ", " + STATE_NAME + ": " + rec.Settings.States[stateToDisplay].Name;
                    }
                }
                for (int genIndex = 0; genIndex < rec.Settings.States[stateToDisplay].Generators.Count; genIndex++)
                {
                    RptGenerator gen = rec.Settings.States[stateToDisplay].Generators[genIndex];
                    string unit = UNIT_CURRENT;
                    if ("U1".Contains(gen.Name) || "U2".Contains(gen.Name) || "U3".Contains(gen.Name) || "U4".Contains(gen.Name) || "3Uo".Contains(gen.Name))
                    {
                        unit = UNIT_VOLTAGE;
                    }
                    inString += System.Environment.NewLine;
                    bool addSlash_ll = true;
                    if (rec.HasMachineConfig)
                    {
                        addSlash_ll = (rec.MachineConfig.Std != MachineConfig.STD.IEEE && rec.MachineConfig.Std != MachineConfig.STD.IEEE_30);
                    }
                    inString += Utilities.GetGenDisplayName(gen.Name, addSlash_ll) + ": " + Convert.ToString(Math.Round(Convert.ToDouble(gen.Amplitude), 2));
                    // Only a positive frequency counts as AC here. Null, zero or negative
                    // frequencies print the unit followed by DC. AC lines add phase, and also
                    // frequency unless the channel is 3Uo.
                    if (gen.Frequency != null && gen.Frequency > 0.0)
                    {
                        if ("3Uo".Contains(gen.Name))
                        {
                            inString += unit + ", " + Convert.ToString(gen.Phase) + "°";
                        }
                        else
                        {
                            inString += unit + ", " + Convert.ToString(gen.Phase) + "°, " + Convert.ToDouble(gen.Frequency).ToString("F3") + UNIT_FREQUENCY;
                        }
                    }
                    else
                    {
                        inString += unit + UNIT_TYPE_DC;
                    }
                }
            }
            return inString;
        }

        /// <summary>
        /// Returns the instrument label for the report. For MAIN and PR_F, the mode label is
        /// appended after tabs. The mode checks are separate ifs, so an unmatched mode leaves just
        /// the instrument label. A null instrument, or an unknown code, gives "???".
        /// </summary>
        private static string InstrumentModeToTSV(Recording rec)
        {
            string instrument = rec.Instrument;
            string sInstr = "???";
            if( instrument != null )
            {
                if( rec.Instrument.Equals("MAIN") )
                {
                    string mode = rec.Settings.Mode;
                    sInstr = Languages.Translate.T("Main") + "\t\t";
                    if (mode.Equals(HMISettings.MODE_ONTIME))
                    {
                        sInstr += Languages.Translate.T("On + Time");
                    }
                    if (mode.Equals(HMISettings.MODE_OFFTIME))
                    {
                        sInstr += Languages.Translate.T("Off + Time");
                    }
                    if (mode.Equals(HMISettings.MODE_OFF))
                    {
                        sInstr += Languages.Translate.T("Off");
                    }
                    if (mode.Equals(HMISettings.MODE_ON))
                    {
                        sInstr += Languages.Translate.T("On");
                    }
                    if (mode.Equals(HMISettings.MODE_HOLD))
                    {
                        sInstr += Languages.Translate.T("Hold");
                    }
                    if (mode.Equals(HMISettings.MODE_ONTIME_HOLD))
                    {
                        sInstr += Languages.Translate.T("On + Time") + " + " + Languages.Translate.T("Hold");
                    }
                }
                else  if( rec.Instrument.Equals("PR_F") )
                {
                    string mode = rec.Settings.Mode;
                    sInstr = Languages.Translate.T("Prefault/Fault") + "\t\t\t";
                    if (mode.Equals(HMISettings.MODE_PREFAULT))
                    {
                        sInstr += Languages.Translate.T("Prefault");
                    }
                    if (mode.Equals(HMISettings.MODE_FAULT))
                    {
                        sInstr += Languages.Translate.T("Fault");
                    }
                    if (mode.Equals(HMISettings.MODE_PREF_FAULT))
                    {
                        sInstr += Languages.Translate.T("Prefault->Fault");
                    }
                    if (mode.Equals(HMISettings.MODE_PREFAULT_MTT))
                    {
                        sInstr += "MTT";
                    }
                }
                else if( rec.Instrument.Equals("RAMP") )
                {
                    sInstr = Languages.Translate.T("Ramp");
                }
                else if( rec.Instrument.Equals("SEQR") )
                {
                    sInstr = Languages.Translate.T("Sequencer");
                }
                else if (rec.Instrument.Equals("CT_M"))
                {
                    sInstr = Languages.Translate.T("CT Magnetization");
                }
                else if (rec.Instrument.Equals("IMPE"))
                {
                    sInstr = Languages.Translate.T("Impedance");
                }
            }
            return sInstr;
        }

        /// <summary>
        /// Writes one recording as a plain-text, tab-separated report. The report has a separator
        /// line, the test number, the instrument and mode, the name and the comment flattened to
        /// one line. Then come the trip time and BI, the external timer, the instrument-specific
        /// body and the built-in meters, with blank lines between the blocks.
        /// </summary>
        public static void RecordingToTSV(Recording rec, System.IO.TextWriter tw)
        {
            bool doStdConversion = rec.MachineConfig.Std != MachineConfig.STD.IEC;
            double frequency = 50.0;
            if (doStdConversion)
            {
                if (rec.HasMachineConfig)
                {
                    if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._16Hz)
                    {
                        frequency = 16.667;
                    }
                    else if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._50Hz)
                    {
                        frequency = 50.0;
                    }
                    else if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._60Hz)
                    {
                        frequency = 60.0;
                    }
                    else
                    {
                        doStdConversion = false;
                    }
                }
                else
                {
                    doStdConversion = false;
                }
            }

            tw.WriteLine("---------------------");
            tw.WriteLine(Languages.Translate.T("Test") + " " + rec.Nr.ToString());

            string instrument = InstrumentModeToTSV(rec);
            tw.WriteLine(instrument);
            tw.WriteLine(rec.Name);
            if( rec.Comment != null )
            {
                // Newlines inside the comment are replaced by spaces, so the comment takes exactly
                // one report line.
                tw.WriteLine(rec.Comment.Replace(System.Environment.NewLine, " "));
            }

            tw.WriteLine();

            int resultIndexToDisplay = 0;
            bool foundBIOrBITimeInResultRec = false;
            // The trip time block is skipped for MAIN in on-time+hold mode and for PR_F in the MTT
            // mode, since those modes print timing inside their result tables.
            if (rec.Instrument != null &&
                (!rec.Instrument.Equals("MAIN") ||
                !rec.HasSettings ||
                !rec.Settings.Mode.Equals(HMISettings.MODE_ONTIME_HOLD)))
            {
                if (!rec.Instrument.Equals("PR_F") ||
                    !rec.HasSettings ||
                    !rec.Settings.Mode.Equals(HMISettings.MODE_PREFAULT_MTT))
                {
                    // Only MAIN and PR_F look for a record that is a manual stop or has both a
                    // time and a tripping BI. The first such record is used.
                    if (rec.Instrument.Equals("MAIN") || rec.Instrument.Equals("PR_F"))
                    {
                        if (rec.HasResult && rec.Result.Records.Count > 0)
                        {
                            for (int i = 0; i < rec.Result.Records.Count; i++)
                            {
                                if (rec.Result.Records[i].Event == ResultRecord.RecordEvent.ManualStop ||
                                    (rec.Result.Records[i].Time != null && rec.Result.Records[i].TrippingBi != null))
                                {
                                    resultIndexToDisplay = i;
                                    foundBIOrBITimeInResultRec = true;
                                    break;
                                }
                            }
                        }
                    }
                    if (!rec.Instrument.Equals("IMPE") &&
                        rec.HasResult &&
                        rec.Result.Records.Count > 0 &&
                        rec.Result.Records[resultIndexToDisplay].Time != null &&
                        !rec.Instrument.Equals("RAMP"))
                    {
                        // The found flag is set only in the MAIN/PR_F search above, so other
                        // instruments never write a trip time here.
                        if (foundBIOrBITimeInResultRec)
                        {
                            if (!doStdConversion)
                            {
                                tw.WriteLine(Languages.Translate.T("Trip time") + ":" + "\t\t" + rec.Result.Records[resultIndexToDisplay].Time.Value + " ms");
                            }
                            else
                            {
                                // The ccs value is milliseconds times net frequency divided by
                                // 1000, rounded to one decimal. For example, 100 ms at 50 Hz gives
                                // 5.
                                float tripped_time = (float)Math.Round(Convert.ToDouble(
                                    rec.Result.Records[resultIndexToDisplay].Time) * frequency / 1000, 1);
                                tw.WriteLine(Languages.Translate.T("Trip time") + ":" + "\t\t" + tripped_time + " ccs");
                            }
                            tw.WriteLine(Languages.Translate.T("BI") + ":" + "\t\t[" + rec.Result.Records[resultIndexToDisplay].TrippingBi + "]");
                        }
                    }
                }
            }

            if (rec.HasTimer && rec.Timer.Time != null)
            {
                if (!doStdConversion)
                {
                    tw.WriteLine(Languages.Translate.T("Ext. Timer") + ":" + "\t\t" + rec.Timer.Time.Value + " ms");
                }
                else
                {
                    // The external timer uses the same formula, printed with one decimal. For
                    // example, 250 ms at 60 Hz gives "15.0 ccs".
                    float timer = (float)Math.Round(Convert.ToDouble(rec.Timer.Time) * frequency / 1000, 1);
                    tw.WriteLine(Languages.Translate.T("Ext. Timer") + ":" + "\t\t" + timer.ToString("F01") + " ccs");
                }
            }
            tw.WriteLine();

            // The instrument body is written only when there is a result or an event result. An
            // unknown instrument code writes just the blank line.
            if( rec.Instrument != null && (rec.HasResult || rec.HasEventResult) )
            {
                if( rec.Instrument.Equals("MAIN") )
                {
                    MainToTSV(rec, tw);
                }
                else if ( rec.Instrument.Equals("PR_F") )
                {
                    PrefaultFaultToTSV(rec, tw);
                }
                else if (rec.Instrument.Equals("RAMP"))
                {
                    RampToTSV(rec, tw);
                }
                else if (rec.Instrument.Equals("SEQR"))
                {
                    // The sequencer table enables all the flags and passes no state label list.
                    SequenceToTSV(rec, tw, true, true, false, true, true, true, null);
                }
                else if (rec.Instrument.Equals("CT_M"))
                {
                    CTToTSV(rec, tw);
                }
                else if (rec.Instrument.Equals("IMPE"))
                {
                    Impedance.RecToTSV(rec, tw);
                }
                tw.WriteLine();
            }

            if (rec.HasVAM)
            {
                VAM v = rec.VAM;
                tw.WriteLine(Languages.Translate.T("Built in meters") + ":");
                // Current and voltage readings share one line, separated by tabs. When there is no
                // voltmeter, the line ends after the current.
                if (v.HasAmpMeter)
                {
                    tw.Write("\tI = ");
                    if (v.AmpMeter.Type == ExtMeter.TYPE.AC)
                    {
                        tw.Write(v.AmpMeter.AC.ToString() + " A AC");
                    }
                    else
                    {
                        tw.Write(v.AmpMeter.DC.ToString() + " A DC");
                    }
                }

                if (v.HasVoltMeter)
                {
                    if (v.HasAmpMeter)
                    {
                        tw.Write("\t");
                    }
                    tw.Write("\tU = ");
                    if (v.VoltMeter.Type == ExtMeter.TYPE.AC)
                    {
                        tw.WriteLine(v.VoltMeter.AC.ToString() + " V AC");
                    }
                    else
                    {
                        tw.WriteLine(v.VoltMeter.DC.ToString() + " V DC");
                    }
                }
                else
                {
                    tw.WriteLine();
                }

                // Derived quantities are written only when both meters exist and measure the same
                // type. S, Q, X, Z, cos phi and phi appear only for AC, while P and R are written
                // for DC too.
                if (v.HasAmpMeter && v.HasVoltMeter && v.AmpMeter.Type == v.VoltMeter.Type)
                {
                    tw.Write("\t");
                    bool acMode = (v.AmpMeter.Type == ExtMeter.TYPE.AC);
                    bool somethingWritten = false;
                    if (v.S.HasValue)
                    {
                        if (acMode)
                        {
                            tw.Write("S = " + v.S.ToString() + " VA");
                            somethingWritten = true;
                        }
                    }
                    if (v.P.HasValue)
                    {
                        if (somethingWritten)
                        {
                            tw.Write("\t\t");
                        }
                        tw.Write("P = " + v.P.ToString() + " W");
                        somethingWritten = true;
                    }
                    if (v.Q.HasValue)
                    {
                        if (acMode)
                        {
                            if (somethingWritten)
                            {
                                tw.Write("\t\t");
                            }
                            tw.Write("Q = " + v.Q.ToString() + " Var");
                        }
                    }
                    tw.WriteLine();
                    if (v.CosPhi.HasValue)
                    {
                        if (acMode)
                        {
                            tw.Write("\t" + Languages.Translate.T("Cos phi") + " = " + v.CosPhi.ToString() + " ");
                            // Phi strictly between 0 and 180 is labelled "ind", and strictly
                            // between 180 and 360 "cap". Exactly 0, 180 or a missing phi gets no
                            // label.
                            if (v.Phi != null && v.Phi > 0 && v.Phi < 180)
                            {
                                tw.Write(Languages.Translate.T("ind"));
                            }
                            else if (v.Phi != null && v.Phi < 360 && v.Phi > 180)
                            {
                                tw.Write(Languages.Translate.T("cap"));
                            }
                            tw.WriteLine();
                        }
                    }
                    somethingWritten = false;
                    tw.Write("\t");
                    if (v.R.HasValue)
                    {
                        tw.Write("R = " + v.R.ToString() + "  Ω");
                        somethingWritten = true;
                    }
                    if (v.X.HasValue)
                    {
                        if (acMode)
                        {
                            if (somethingWritten)
                            {
                                tw.Write("\t\t");
                            }
                            tw.Write("X = " + v.X.ToString() + "  Ω");
                        }
                    }
                    if (v.Z.HasValue)
                    {
                        if (acMode)
                        {
                            if (somethingWritten)
                            {
                                tw.Write("\t\t");
                            }
                            tw.Write("Z = " + v.Z.ToString() + "  Ω");
                        }
                    }
                    tw.WriteLine();
                    if (v.Phi.HasValue)
                    {
                        if (acMode)
                        {
                            tw.WriteLine("\tφ = " + v.Phi.ToString() + " °");
                        }
                    }
                }
                tw.WriteLine();
            }
        }

        /// <summary>
        /// Picks the number of decimals from the size of the value: 0.5 prints "0.500", 5 prints
        /// "5.00" and 12.345 prints "12.3". Negative values always get three decimals.
        /// String.Format uses the current culture's decimal separator.
        /// </summary>
        private static string CurrentAmplitude(double value)
        {
            string format = "{0:0.000}";
            if (value > 0.999999999)
            {
                format = "{0:0.00}";
            }
            if (value > 9.999999999)
            {
                format = "{0:0.0}";
            }
            return String.Format(format, value);
        }

        /// <summary>
        /// Uses the same decimal rules as CurrentAmplitude, applied to voltages.
        /// </summary>
        private static string VoltageAmplitude(double value)
        {
            string format = "{0:0.000}";
            if (value > 0.999999999)
            {
                format = "{0:0.00}";
            }
            if (value > 9.999999999)
            {
                format = "{0:0.0}";
            }
            return String.Format(format, value);
        }

        /// <summary>
        /// Writes a title, then one row per generator: tab, name, tab, amplitude with unit, tab. AC
        /// channels add phase, and also frequency with three decimals unless the channel is the
        /// residual voltage. Amplitude must have a value, and so must Frequency for AC channels
        /// other than the residual voltage.
        /// </summary>
        private static void GeneratorSettingsToTSV(string Title, State s, bool displayName_U, System.IO.TextWriter tw)
        {
            tw.WriteLine( Title );
			for(int i=0; i<s.Generators.Count; i++)
			{
				RptGenerator gen = s.Generators[i];
				tw.Write("\t" + Utilities.GetGenDisplayName(gen.Name, displayName_U) + "\t");
				if( gen.IsCurrent )
				{
					tw.Write(CurrentAmplitude(gen.Amplitude.Value) + Languages.Translate.T(" A") + "\t" );
				}
				else // VOLTAGE
				{
					tw.Write(VoltageAmplitude(gen.Amplitude.Value) + Languages.Translate.T(" V") + "\t" );
				}

				if( gen.IsAc )
				{
                    if (gen.Name.Equals(SverkerDLL.SystemSettings.RESIDUALVOLTAGE_DISPLAY_NAME))
                    {
                        tw.Write(gen.Phase.ToString() + " °\t");
                    }
                    else
                    {
                        tw.Write(gen.Phase.ToString() + " °\t" + String.Format("{0:0.000}", gen.Frequency.Value) + " Hz");
                    }
				}
				tw.WriteLine();
			}
		}

		/// <summary>
		/// Writes only the generators that ramp. Each value is taken from the result generator with
		/// the same name when it has that value, and otherwise falls back to the setting. 3Uo shows
		/// phase without frequency.
		/// </summary>
		private static void RampingResultToTSV(string Title, ResultRecord r, State s, bool displayName_U, System.IO.TextWriter tw)
		{
			tw.WriteLine( Title );
			int i;
			for(i=0; i<s.Generators.Count; i++)
			{
				RptGenerator gen = s.Generators[i];
				RptGenerator gen2 = r.Generator(gen.Name);
				if( gen.HasRamp )
				{
					tw.Write("\t" + Utilities.GetGenDisplayName(gen.Name, displayName_U) + "\t");
					double amplitude = ( gen2 != null && gen2.HasAmplitude )? gen2.Amplitude.Value : gen.Amplitude.Value;
					if( gen.IsCurrent )
					{
						tw.Write(CurrentAmplitude(amplitude) + Languages.Translate.T(" A") + "\t");
					}
					else // VOLTAGE
					{
						tw.Write(VoltageAmplitude(amplitude) + Languages.Translate.T(" V") + "\t");
					}

					if( gen.IsAc )
					{
						double? phase = ( gen2 != null && gen2.HasPhase )? gen2.Phase : gen.Phase;
						double? freq = ( gen2 != null && gen2.HasFrequency )? gen2.Frequency : gen.Frequency;
                        if ("3Uo".Contains(gen.Name))
						{
							tw.Write( phase.ToString() + " °\t");
						}
						else
						{
							tw.Write( phase.ToString() + " °\t" + String.Format("{0:0.000}", freq.Value) + " Hz");
						}
					}
					tw.WriteLine();
				}
			}
		}

		/// <summary>
		/// Lists the ramp rates of every ramping generator except 3Uo. Amplitude rates use the
		/// amplitude formatting, phase rates two decimals in °/s, and frequency rates three
		/// decimals in Hz/s.
		/// </summary>
		private static void RampingSpeedToTSV(State s, bool displayName_U, System.IO.TextWriter tw)
		{
			tw.WriteLine( Languages.Translate.T("Ramping speed") );
			for(int i=0;i <s.Generators.Count; i++)
			{
				RptGenerator gen = s.Generators[i];
                if (!"3Uo".Contains(gen.Name) && gen.HasRamp)
                {
					tw.Write( "\t" + Utilities.GetGenDisplayName(gen.Name, displayName_U) + "\t" );
					if( gen.HasAmpRamp )
					{
						if( gen.IsCurrent )
						{
							tw.Write( CurrentAmplitude(gen.AmpRamp.Value) + Languages.Translate.T("") );
						}
						else // VOLTAGE
						{
							tw.Write( VoltageAmplitude(gen.AmpRamp.Value) + Languages.Translate.T(""));
						}
						tw.Write("\t");
					}
					if( gen.HasPhaseRamp )
					{
						tw.Write( String.Format("{0:0.00}", gen.PhaseRamp.Value) + " (°/s)");
						tw.Write("\t");
					}
					if (gen.HasFreqRamp)
					{
						tw.Write( String.Format("{0:0.000}", gen.FreqRamp.Value) + " (Hz/s)");
					}
					tw.WriteLine();
				}
			}
		}

        /// <summary>
        /// Chooses the main-instrument body by mode. Hold and on-time+hold write a result table and
        /// no injected values. On/off-time in advanced mode with a known version writes a table
        /// with state labels and then the injected values. Every other mode writes only the
        /// injected values of state 0.
        /// </summary>
        private static void MainToTSV(Recording rec, System.IO.TextWriter tw)
        {
			// Generator settings/results
            bool useU_ll = true;
            bool first_displayedState = true;
            bool last_displayedColumn_U = false;
            bool last_displayedState_U = false;
            bool first_displayedStateBasedOnResult = false;
            bool displayStatelessResult = false;
            if (rec.Settings.Mode.Equals(HMISettings.MODE_HOLD))
            {
                // hold
                first_displayedState = false;
                last_displayedColumn_U = false;
                last_displayedState_U = true;
                first_displayedStateBasedOnResult = false;
                displayStatelessResult = true;
                // The arguments bind to SequenceToTSV by position: first_displayedState is
                // hasTripTime, last_displayedColumn_U is hasBO, last_displayedState_U is
                // showRatio, first_displayedStateBasedOnResult is AddTotalStateTime and
                // displayStatelessResult is IncludeGeneratorInfo.
                SequenceToTSV(rec, tw, first_displayedState, last_displayedColumn_U, last_displayedState_U, first_displayedStateBasedOnResult, displayStatelessResult, false, null);
                // useU_ll only decides whether the injected-values block below is written. The
                // channel naming rule is recomputed as useU_ll2.
                useU_ll = false;
            }
            else if (rec.Settings.Mode.Equals(HMISettings.MODE_ONTIME_HOLD))
            {
                // on+time+hold
                first_displayedState = true;
                last_displayedColumn_U = false;
                last_displayedState_U = false;
                first_displayedStateBasedOnResult = false;
                displayStatelessResult = true;
                SequenceToTSV(rec, tw, first_displayedState, last_displayedColumn_U, last_displayedState_U, first_displayedStateBasedOnResult, displayStatelessResult, false, null);
                useU_ll = false;
            }
            else if (rec.Settings.Mode.Equals(HMISettings.MODE_ONTIME) || rec.Settings.Mode.Equals(HMISettings.MODE_OFFTIME))
            {
                // on+time, off+time
                if (Utilities.IsAdvancedModeActive(rec) && rec.Version != null)
                {
                    List<string> stateConversionList;
                    if (rec.Settings.Mode.Equals(HMISettings.MODE_ONTIME))
                    {
                        // The state label lists start with an empty entry, followed by the labels
                        // for each phase of the test.
                        stateConversionList = new List<string>(new string[] { "", Languages.Translate.T("ON"), Languages.Translate.T("OD") });
                    }
                    else
                    {
                        stateConversionList = new List<string>(new string[] { "", Languages.Translate.T("ON"), Languages.Translate.T("OFF") });
                    }
                    first_displayedState = true;
                    last_displayedColumn_U = true;
                    last_displayedState_U = false;
                    first_displayedStateBasedOnResult = false;
                    displayStatelessResult = false;
                    SequenceToTSV(rec, tw, first_displayedState, last_displayedColumn_U, last_displayedState_U, first_displayedStateBasedOnResult, displayStatelessResult, true, stateConversionList);
                    tw.WriteLine();
                }
            }
            if (useU_ll)
            {
                bool useU_ll2 = true;
                if (rec.HasMachineConfig)
                {
                    useU_ll2 = (rec.MachineConfig.Std != MachineConfig.STD.IEEE && rec.MachineConfig.Std != MachineConfig.STD.IEEE_30);
                }
                GeneratorSettingsToTSV( Languages.Translate.T("Injected values"), rec.Settings.States[0], useU_ll2, tw );
            }
        }

        /// <summary>
        /// Writes timer lines only in the MTT mode. Each flag adds one line: the prefault time from
        /// state 0, the fault timeout from state 1, or the off delay from state 1. Values are raw
        /// milliseconds, or in ccs milliseconds times frequency over 1000 with one decimal. For
        /// example, 200 ms at 60 Hz prints "12.0 ccs".
        /// </summary>
        private static void PrefaultFaultStateTimersToTSV(Recording rec, System.IO.TextWriter tw, bool isPrefault, bool isFault, bool isOffDelay)
        {
            int stdIndex = (rec.MachineConfig.Std == MachineConfig.STD.IEC) ? 0 : 1;
            bool doStdConversion = (stdIndex == 1);
            double frequency = 50.0;
            if (doStdConversion)
            {
                if (rec.HasMachineConfig)
                {
                    if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._16Hz)
                    {
                        frequency = 16.667;
                    }
                    else if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._50Hz)
                    {
                        frequency = 50.0;
                    }
                    else if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._60Hz)
                    {
                        frequency = 60.0;
                    }
                    else
                    {
                        doStdConversion = false;
                    }
                }
                else
                {
                    doStdConversion = false;
                }
            }

            if (rec.Settings.Mode.Equals(HMISettings.MODE_PREFAULT_MTT))
            {
                float time = 0;
                if (isPrefault)
                {
                    if (!doStdConversion)
                    {
                        tw.WriteLine(Languages.Translate.T("Prefault Time") + ":" + "\t\t" + rec.Settings.States[0].MaxDuration.Value + " ms");
                    }
                    else
                    {
                        time = (float)Math.Round(Convert.ToDouble(rec.Settings.States[0].MaxDuration) * frequency / 1000, 1);
                        tw.WriteLine(Languages.Translate.T("Prefault Time") + ":" + "\t\t" + time.ToString("F01") + " ccs");
                    }
                }
                if (isFault)
                {
                    if (!doStdConversion)
                    {
                        tw.WriteLine(Languages.Translate.T("MAX Fault Time (Timeout)") + ":" + "\t\t" + rec.Settings.States[1].MaxDuration.Value + " ms");
                    }
                    else
                    {
                        time = (float)Math.Round(Convert.ToDouble(rec.Settings.States[1].MaxDuration) * frequency / 1000, 1);
                        tw.WriteLine(Languages.Translate.T("MAX Fault Time (Timeout)") + ":" + "\t\t" + time.ToString("F01") + " ccs");
                    }
                }
                if (isOffDelay)
                {
                    if (!doStdConversion)
                    {
                        tw.WriteLine(Languages.Translate.T("Off Delay Time") + ":" + "\t\t" + rec.Settings.States[1].OffDelay.Value + " ms");
                    }
                    else
                    {
                        time = (float)Math.Round(Convert.ToDouble(rec.Settings.States[1].OffDelay) * frequency / 1000, 1);
                        tw.WriteLine(Languages.Translate.T("Off Delay Time") + ":" + "\t\t" + time.ToString("F01") + " ccs");
                    }
                }
            }
        }

        /// <summary>
        /// Writes the prefault/fault body. In MTT mode it writes the prefault time, prefault
        /// settings, fault timeout, then a result table without event info when result records
        /// exist. Other modes write the prefault and fault settings from states 0 and 1, then a
        /// labelled table when event records exist.
        /// </summary>
        private static void PrefaultFaultToTSV(Recording rec, System.IO.TextWriter tw)
        {
            // Generator settings
            bool useU_ll = true;
            if (rec.HasMachineConfig)
            {
                useU_ll = (rec.MachineConfig.Std != MachineConfig.STD.IEEE && rec.MachineConfig.Std != MachineConfig.STD.IEEE_30);
            }

            bool first_displayedState = true;
            bool last_displayedColumn_U = true;
            bool last_displayedState_U = false;
            bool first_displayedStateBasedOnResult = false;
            bool displayStatelessResult = true;
            bool includeEventInfo = true;
            if (rec.Settings.Mode.Equals(HMISettings.MODE_PREFAULT_MTT))
            {
                first_displayedState = true;
                last_displayedColumn_U = false;
                last_displayedState_U = false;
                first_displayedStateBasedOnResult = false;
                displayStatelessResult = true;
                includeEventInfo = false;
                // additional logic is required for this mode
                PrefaultFaultStateTimersToTSV(rec, tw, true, false, false);
                GeneratorSettingsToTSV(Languages.Translate.T("Prefault"), rec.Settings.States[0], useU_ll, tw);
                PrefaultFaultStateTimersToTSV(rec, tw, false, true, false);

                // Sequence result
                if (rec.HasResult && rec.Result.Records.Count > 0)
                {
                    tw.WriteLine();
                    SequenceToTSV(rec, tw, first_displayedState, last_displayedColumn_U, last_displayedState_U, first_displayedStateBasedOnResult, displayStatelessResult, includeEventInfo, null);
                    tw.WriteLine();
                }
            }
            else
            {
                // prefault or prefault-fault
                GeneratorSettingsToTSV(Languages.Translate.T("Prefault"), rec.Settings.States[0], useU_ll, tw);
                GeneratorSettingsToTSV(Languages.Translate.T("Fault"), rec.Settings.States[1], useU_ll, tw);
                
                // Sequence result
                if (rec.HasEventResult && rec.Events.Records.Count > 0)
                {
                    List<string> stateConversionList;
                    // Fault-only mode labels the states "", F, OD. Any other mode adds PF before
                    // F.
                    if (rec.Settings.Mode.Equals(HMISettings.MODE_FAULT))
                    {
                        stateConversionList = new List<string>(new string[] { "", Languages.Translate.T("F"), Languages.Translate.T("OD") });
                    }
                    else
                    {
                        stateConversionList = new List<string>(new string[] { "", Languages.Translate.T("PF"), Languages.Translate.T("F"), Languages.Translate.T("OD") });
                    }
                    tw.WriteLine();
                    SequenceToTSV(rec, tw, first_displayedState, last_displayedColumn_U, last_displayedState_U, first_displayedStateBasedOnResult, displayStatelessResult, includeEventInfo, stateConversionList);
                    tw.WriteLine();
                }
            }
        }

		/// <summary>
		/// Writes the ramp body: the ramp result from record 0 against state 0, the ramp speeds,
		/// then the recorded time in milliseconds or in ccs, using the same formula as the other
		/// reports.
		/// </summary>
		private static void RampToTSV(Recording rec, System.IO.TextWriter tw)
		{
			// times
			int stdGroup = ( (rec.MachineConfig.Std == MachineConfig.STD.IEC)? 0 : 1 );
			bool doStdConversion = (stdGroup == 1);
			double frequency = 50.0;
			bool useU_ll = true;
			if( doStdConversion )
			{
				if( rec.HasMachineConfig )
				{
                    if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._16Hz)
                    {
                        frequency = 16.667;
                    }
                    else if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._50Hz)
                    {
                        frequency = 50.0;
                    }
                    else if (rec.MachineConfig.NetFreq == MachineConfig.NETFREQ._60Hz)
                    {
                        frequency = 60.0;
                    }
                    else
                    {
                        doStdConversion = false;
                    }
					// This runs only when conversion was requested, which already means a non-IEC
					// standard, so with a machine config present useU_ll is always false here.
					if( rec.MachineConfig.Std != MachineConfig.STD.IEC )
					{
						useU_ll = false;
					}
				}
				else
				{
                    doStdConversion = false;
				}
			}

			RampingResultToTSV( Languages.Translate.T("Ramping result"), rec.Result.Records[0], rec.Settings.States[0], useU_ll, tw );
			tw.WriteLine();

			RampingSpeedToTSV( rec.Settings.States[0], useU_ll, tw );
			tw.WriteLine();
            if (rec.HasResult && rec.Result.Records[0].Time != null)
			{
				if( !doStdConversion )
				{
                    tw.WriteLine(Languages.Translate.T("Time") + ":" + "\t" + rec.Result.Records[0].Time.Value + " ms");
				}
				else
				{
					float time = (float)Math.Round(Convert.ToDouble(rec.Result.Records[0].Time) * frequency / 1000, 1);
					tw.WriteLine(Languages.Translate.T("Time") + ":" + "\t\t" + time.ToString("F01") + " ccs");
				}
			}
			tw.WriteLine();
		}

        /// <summary>
        /// Builds a TripLog table from the recording through Recording2Log and writes it as
        /// tab-separated text: a header row of column labels, then one line per row with units and
        /// bit fields rewritten. In advanced mode with events the log is structured, otherwise
        /// flat.
        /// </summary>
        private static void SequenceToTSV(Recording rec, System.IO.TextWriter tw, 
            bool hasTripTime, bool hasBO, bool showRatio, 
            bool AddTotalStateTime,
            bool IncludeGeneratorInfo,
            bool IncludeEventInfo,
            List<string> stateCovertionList)
        {
            bool testEngineIsGreaterOrEqualTo4 = true;

            bool isAdvancedMode = Utilities.IsAdvancedModeActive(rec) && rec.Version != null && rec.HasEventResult;
            TripLog sl = new TripLog("#", !isAdvancedMode);  // flat = !isAdvancedMode
            if (stateCovertionList != null && stateCovertionList.Count > 0)
            {
                sl.CreateStateConvertionList(stateCovertionList);
            }
            // Recording2Log fills sl through the ref parameter. The later property changes are
            // made to that filled log.
            Recording2Log conv = new Recording2Log(rec,
                ref sl,
                isAdvancedMode,
                hasTripTime, hasBO,
                IncludeGeneratorInfo,
                AddTotalStateTime, IncludeEventInfo,
                testEngineIsGreaterOrEqualTo4);
            // With the 3Uo display on, the table shows 3Uo in hold and on-time+hold modes only if
            // some column label contains the residual-voltage name. On-time+hold also switches on
            // multiple timing.
            if (rec.MachineConfig.Show3UoConfig == MachineConfig.SHOW3UO_ON_OFF.ON)
            {
                bool display3UO = false;
                for (int i = 0; i < sl.DisplayedColumns; i++)
                {
                    string label = sl.Label(i, false);
                    if (label != null && label.Contains(SverkerDLL.SystemSettings.RESIDUALVOLTAGE_DISPLAY_NAME))
                    {
                        display3UO = true;
                        break;
                    }
                }
                if (display3UO)
                {
                    if (rec.Settings.Mode.Equals(HMISettings.MODE_HOLD))
                    {
                        sl.Show3Uo = true;
                    }
                    if (rec.Settings.Mode.Equals(HMISettings.MODE_ONTIME_HOLD))
                    {
                        sl.Show3Uo = true;
                        sl.MultipleTimingTest = true;
                    }
                }
            }
            sl.CondensedView = true;
            sl.IncludeRatio = showRatio;

            tw.WriteLine(Languages.Translate.T("Result") + ":");
            try
            {
                int i;
                string chars;
                // Labels that are null are left out of the header row.
                for (i = 0; i < sl.DisplayedColumns; i++)
                {
                    chars = sl.Label(i, false);
                    if (chars != null)
                    {
                        tw.Write("\t" + chars);
                    }
                }
                tw.WriteLine();
                sl.FirstRow();
                string[] line;
                while ((line = sl.GetRow()) != null)
                {
                    bool isPulseTestType = true;
                    int lineIndex = 0;
                    // In advanced mode column 0 is skipped while lineIndex still starts at 0, so
                    // line[k] belongs to column k+1. In flat mode the two indexes match.
                    for (i = (isAdvancedMode ? 1 : 0); i < sl.DisplayedColumns; i++)
                    {
                        TRIP_LOG_FIELD_TYPE trip_log_type = sl.Type(i);
                        // Non-empty BI fields are prefixed with ":".
                        string Output = (((trip_log_type == TRIP_LOG_FIELD_TYPE.BI) && (line[lineIndex].Length > 0))) ? ":" : "";
                        Output += line[lineIndex];
                        // A "---" value marks the row as not a pulse test, so units are left off
                        // from then on. Flat mode resets this after each column, so there it
                        // affects only that column.
                        if (line[lineIndex] != null && line[lineIndex].Equals("---"))
                        {
                            isPulseTestType = false;
                        }
                        if (trip_log_type == TRIP_LOG_FIELD_TYPE.BO || trip_log_type == TRIP_LOG_FIELD_TYPE.BI_String)
                        {
                            // Bit strings of BO and BI_String columns are shown with letters, for
                            // example "1010" becomes "IOIO".
                            Output = Output.Replace('1', 'I');
                            Output = Output.Replace('0', 'O');
                        }
                        tw.Write("\t" + Output);
                        // The first data column, the state column in advanced mode, gets a closing
                        // ")" unless its value already ends with one. A value ending in ")" also
                        // marks the row as not a pulse test. No ")" is added to a state column
                        // when a state label list is in use.
                        if (i == (isAdvancedMode ? 1 : 0) && (!isAdvancedMode || (trip_log_type == TRIP_LOG_FIELD_TYPE.State)))
                        {
                            if (line[lineIndex][line[lineIndex].Length - 1] == ')')
                            {
                                isPulseTestType = false;
                            }
                            else if (!(trip_log_type == TRIP_LOG_FIELD_TYPE.State && sl.HAS_STATE_CONVERTION_LIST))
                            {
                                tw.Write(")");
                            }
                        }
                        else if (i > 0 && line[lineIndex] != null && line[lineIndex].Length > 0)
                        {
                            if (isPulseTestType)
                            {
                                tw.Write(" " + sl.Unit(i));
                            }
                        }
                        if (!isAdvancedMode)
                        {
                            isPulseTestType = true;
                        }
                        lineIndex++;
                    }
                    tw.WriteLine();
                }
            }
            catch (Exception)
            {
                tw.Flush();
                tw.Close();
            }
        }

        /// <summary>
        /// Writes impedance settings and one row per sequence trip: fault type, the real and
        /// imaginary parts, magnitude and phase of the complex Zl value, then trip time and source
        /// when Trip is true. The setting times are written as stored, followed by " S".
        /// </summary>
        private static void OBSImpedanceToTSV(Recording rec, System.IO.TextWriter tw)
        {
            // Generator settings
            ImpSet setting = rec.RecSettings as ImpSet;
            ImpRes result = rec.RecResult as ImpRes;
            tw.WriteLine(Convert.ToString(setting.Phases) + " " + Languages.Translate.T("phase"));
            tw.Write(Languages.Translate.T("Frequency") + ":" + "\t" + Convert.ToString(setting.Frequency) + " Hz" + System.Environment.NewLine);

            tw.WriteLine();
            tw.WriteLine(Languages.Translate.T("Pre-fault Voltage") + ":" + "\t???");
            tw.WriteLine(Languages.Translate.T("Prefault Current") + ":" + "\t" + setting.Ih.Complex.Magnitude.ToString() + "A\t" + setting.Ih.Complex.Phase.ToString() + "°");
            tw.WriteLine();
            tw.WriteLine(Languages.Translate.T("Prefault time") + ":" + "\t" + Convert.ToString(setting.PrefaultTime) + " S");
            tw.WriteLine(Languages.Translate.T("Max fault time") + ":" + "\t" + Convert.ToString(setting.MaxTime) + " S");
            tw.WriteLine(Languages.Translate.T("Off delay time") + ":" + "\t" + Convert.ToString(setting.OffDelay) + " S");
            tw.WriteLine(Languages.Translate.T("Zero voltage time") + ":" + "\t" + Convert.ToString(setting.ZeroVoltage) + " S");
            tw.WriteLine(Languages.Translate.T("Post fault time") + ":" + "\t" + Convert.ToString(setting.PostFault) + " S");

            if (result.Sequence.Count > 0)
            {
                tw.WriteLine(Languages.Translate.T("Fault type") + ":\tR(Ω)\tX(Ω)\tZ(Ω)\tΦ(°)\t" + Languages.Translate.T("Trip time") + "\t" + Languages.Translate.T("BI #"));
            }

            // Pre/Fault Search
            for (int i = 0; i < result.Sequence.Count; i++)
            {
                ImpResTrip tmp = result.Sequence[i];
                Complex z = new Complex();
                z = tmp.Zl.Complex;
                // System.Numerics.Complex.Phase gives the angle in radians, and the values use
                // default ToString formatting.
                tw.Write(tmp.FaultType.ToString() + "\t" + z.Real.ToString() + "\t" + z.Imaginary.ToString() + "\t" + z.Magnitude.ToString() + "\t" + z.Phase.ToString() + "\t" + ((tmp.Trip != null && tmp.Trip == true) ? tmp.TripTime.ToString() + "\t" + tmp.Source.ToString() : ""));
                tw.WriteLine();
            }

            tw.WriteLine(Languages.Translate.T("Result") + ":");
        }

        /// <summary>
        /// Writes the CT body when a result record exists. It gives the knee type from the
        /// standard, with "?" for anything unknown, then the knee voltage and current when they are
        /// not null, including zero. Then comes a table of samples: current with four decimals and
        /// voltage with three, one pair per line.
        /// </summary>
        private static void CTToTSV(Recording rec, System.IO.TextWriter tw)
        {
            if (rec.HasResult && rec.Result.Records.Count > 0)
            {
                string s = "";
                switch (rec.MachineConfig.Std)
                {
                    case MachineConfig.STD.IEC:
                        s = "IEC";
                        break;
                    case MachineConfig.STD.IEEE:
                        s = "IEEE 45";
                        break;
                    case MachineConfig.STD.IEEE_30:
                        s = "IEEE 30";
                        break;
                    default:
                        s = "?";
                        break;
                }
                // The tab is inside the translated text, so a translation must keep it to preserve
                // the column layout.
                tw.WriteLine(Languages.Translate.T("Knee Type:\t") + s);

                if (rec.Result.Records[0].KneePointVoltage != null)
                {
                    tw.WriteLine(Languages.Translate.T("Voltage knee") + ":" + "\t" + Convert.ToString(Math.Round((double)rec.Result.Records[0].KneePointVoltage, 2)) + "V");
                }
                if (rec.Result.Records[0].KneePointCurrent != null)
                {
                    tw.WriteLine(Languages.Translate.T("Current knee") + ":" + "\t" + Convert.ToString(Math.Round((double)rec.Result.Records[0].KneePointCurrent, 3)) + "A");
                }
                tw.WriteLine("");

                tw.WriteLine(Languages.Translate.T("Current [A]") + "\t" + Languages.Translate.T("Voltage [V]"));
                for (int i = 0; i < rec.Result.Records[0].Samples.Count; i++)
                {
                    Sample sample = rec.Result.Records[0].Samples[i];
                    // Each value is rounded to the number of decimals it is then formatted with,
                    // so for example a current of 0.123456 prints as 0.1235.
                    string outStr = String.Format("{0:F4}\t{1:F3}", Math.Round((double)sample.Current, 4), Math.Round((double)sample.Voltage, 3));
                    tw.WriteLine(outStr);
                }
            }
        }
    }
}
