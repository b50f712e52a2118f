/*
 * Writes a calibration report as a tab-separated text file named after the calibration file base
 * name, laid out for printing with blank-line padding and form-feed page breaks. SaveDataToTsvFile
 * is the only entry point. It opens the file, then calls the section writers in a fixed order:
 * header, board table, generator tables, meter tables, signature line. All writers share one
 * StreamWriter and read every value from the XMLFileCalibration given to the constructor. Each
 * table row looks up a REC_ENTRY by a fixed name, then reads its BEFORE and AFTER RANGE data for a
 * fixed range key, and formats the numbers with fixed-point "F" formats.
 */
using System;
using System.IO;

namespace SuperSverker.hmi.tools.Calibration
{
    public class TSV_File
    {
        /// <summary>
        /// Source of every value written. Only SaveDataToTsvFile checks it for null, so the private
        /// writers assume it is set.
        /// </summary>
        private XMLFileCalibration xmlFile;

        /// <summary>
        /// Stores the calibration source. A null value is accepted here and reported later by
        /// SaveDataToTsvFile.
        /// </summary>
        public TSV_File(XMLFileCalibration XMLFile)
        {
            this.xmlFile = XMLFile;
        }

        /// <summary>
        /// Holds the build version and build timestamp of the executing assembly, read once in the
        /// static constructor.
        /// </summary>
        internal static class AssemblyInformationInfo
        {
            public static readonly DateTime BuildDate;
            public static readonly Version BuildVersion;

            static AssemblyInformationInfo()
            {
                BuildVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                // Treats Build as days since 1 Jan 2000 and Revision as seconds since midnight
                // divided by two. For example, Build 100 and Revision 1800 give 10 Apr 2000 at
                // 01:00.
                BuildDate = new DateTime(2000, 1, 1).AddDays(BuildVersion.Build).AddSeconds(BuildVersion.Revision * 2);
                // Shifts the timestamp by the daylight-saving delta when it falls inside that
                // year's daylight period, using the local time zone of the running machine.
                System.Globalization.DaylightTime daylightTime = System.TimeZone.CurrentTimeZone.GetDaylightChanges(BuildDate.Year);
                if (daylightTime.Start <= BuildDate && BuildDate < daylightTime.End)
                    BuildDate += daylightTime.Delta;
            }
        }

        /// <summary>
        /// Returns the path of the written file. It returns null after showing a message box when
        /// there is no calibration data or the file cannot be created.
        /// </summary>
        public string SaveDataToTsvFile()
        {
            if (xmlFile == null)
            {
                MsgBox.Show(Languages.Translate.T("Illegal xmlFile"), Languages.Translate.T("Error save to TSV-File"));
                return null;
            }

            StreamWriter wr = null;
            // A base name without a directory resolves against the current working directory.
            String tsvFileName = xmlFile.CALIBRATION_FILE_NAME_BASE + ".tsv";
            try
            {
                // append false overwrites any existing report with the same name. Any exception
                // from opening is caught and shown to the user instead of propagating.
                wr = new StreamWriter(tsvFileName, false);
            }
            catch
            {
                MsgBox.Show(Languages.Translate.T("Failed to create tsv-file: ") + tsvFileName, Languages.Translate.T("ERROR"));
                return null;
            }

            // The blank-line counts position each section on the page, so changing one shifts
            // everything below it.
            WriteEmptyLines(wr, 5);
            WriteHeader(wr);
            
            WriteEmptyLines(wr, 6);
            WriteBoardInfo(wr);
            // A line holding a form-feed character starts a new page when the text is printed,
            // which separates the board table from the calibration tables.
            wr.WriteLine("\f");

            wr.WriteLine(Languages.Translate.T("Calibration"));
            WriteEmptyLines(wr, 2);
            wr.Flush();

            // From here on, writers read BEFORE and AFTER range data. A missing range shows a
            // message box and skips that row, so the file is still written to the end.
            WriteVoltageGenerators(wr);
            WriteEmptyLines(wr, 4);
            WriteCurrentGenertors(wr);
            wr.WriteLine("\f");

            WriteVoltMeter(wr);
            WriteEmptyLines(wr, 4);
            WriteAmpMeter(wr);
            WriteEmptyLines(wr, 10);

            // Ends the report with a signature row; the three tabs put the second label three
            // columns to the right of the first.
            wr.WriteLine(Languages.Translate.T("Tested by:") + "\t\t\t" + Languages.Translate.T("Approved by:"));

            wr.Flush();
            // Blocks the calling thread for one second after flushing and before the file is
            // closed.
            System.Threading.Thread.Sleep(1000);
            wr.Close();

            return tsvFileName;
        }

        /// <summary>
        /// Writes nrOfLines empty lines; zero writes nothing.
        /// </summary>
        private void WriteEmptyLines(StreamWriter wr, ushort nrOfLines)
        {
            for (ushort i = 0; i < nrOfLines; i++)
            {
                wr.WriteLine("");
            }
        }

        /// <summary>
        /// Header block: title, two blank lines, then date, serial number and software version,
        /// each written as a label and a value separated by a tab.
        /// </summary>
        private void WriteHeader(StreamWriter stream)
        {
            Version swVersion = AssemblyInformationInfo.BuildVersion;
            // Builds the four-part version string, so version 1.2.300.4500 becomes the translated
            // prefix followed by 1.2.300.4500.
            String swVersionStr = Languages.Translate.T("Version: ") + swVersion.Major + "." + swVersion.Minor + "." +
                                swVersion.Build + "." + swVersion.Revision;

            stream.WriteLine(Languages.Translate.T("SVERKER900 Calibration report"));
            stream.WriteLine("");
            stream.WriteLine("");
            stream.WriteLine(Languages.Translate.T("Calibration date:\t" + xmlFile.CALIBRATION_DATE));
            stream.WriteLine(Languages.Translate.T("Serial number:\t" + xmlFile.SERIAL_NUMBER));
            stream.WriteLine(Languages.Translate.T("SW revision:\t" + swVersionStr));
        }

        /// <summary>
        /// Board table: a header row, one row for each of VG1–VG4, a blank line, one row for each
        /// of CG1–CG3, a blank line, then the IO board rows.
        /// </summary>
        private void WriteBoardInfo(StreamWriter stream)
        {
            stream.WriteLine(Languages.Translate.T("Board") + "\t" + 
                            Languages.Translate.T("FW version") + "\t\t" + 
                            Languages.Translate.T("Calibrated") + "\t\t" + 
                            Languages.Translate.T("Verified"));
            WriteBoardInfoGen(stream, "VG1");
            WriteBoardInfoGen(stream, "VG2");
            WriteBoardInfoGen(stream, "VG3");
            WriteBoardInfoGen(stream, "VG4");
            stream.WriteLine("");
            
            WriteBoardInfoGen(stream, "CG1");
            WriteBoardInfoGen(stream, "CG2");
            WriteBoardInfoGen(stream, "CG3");
            stream.WriteLine("");

            WriteBoardInfo_IO(stream);
        }

        /// <summary>
        /// Writes one table row: name, firmware version, calibration date and verification date.
        /// Relies on GET_REC_ENTRY returning an entry for the given name, since recEntry is used
        /// without a check.
        /// </summary>
        private void WriteBoardInfoGen(StreamWriter stream, string RecEntryHDName)
        {
            String calDate, verDate;
            REC_ENTRY recEntry = xmlFile.GET_REC_ENTRY(RecEntryHDName);

            calDate = recEntry.CAL_DATE;
            verDate = recEntry.VER_DATE;

            // Null and empty dates both end up as an empty cell.
            if (calDate == null || calDate == "")
                calDate = "";
            if (verDate == null || verDate == "")
                verDate = "";
            
            stream.WriteLine(recEntry.NAME + "\t" + recEntry.FW_VERSION + "\t\t" + calDate + "\t\t" + verDate);
        }

        /// <summary>
        /// IO board rows. The first carries the board label, the VM firmware version and the
        /// voltmeter dates. The two ammeter rows start with two tabs, so their board and firmware
        /// cells stay blank.
        /// </summary>
        private void WriteBoardInfo_IO(StreamWriter stream)
        {
            String calDate, verDate;
            REC_ENTRY recEntry1 = xmlFile.GET_REC_ENTRY("VM");
            calDate = recEntry1.CAL_DATE;
            verDate = recEntry1.VER_DATE;

            if (calDate == null || calDate == "")
                calDate = "";
            if (verDate == null || verDate == "")
                verDate = "";
            // The VM label fills the column that WriteBoardInfoGen leaves empty, so the date
            // columns still line up with the generator rows.
            stream.WriteLine("IO" + "\t" + recEntry1.FW_VERSION + "\t" + Languages.Translate.T("VM") + "\t" + calDate + "\t\t" + verDate);

            recEntry1 = xmlFile.GET_REC_ENTRY("AM_LOW_RANGE");
            calDate = recEntry1.CAL_DATE;
            verDate = recEntry1.VER_DATE;
            if (calDate == null || calDate == "")
                calDate = "";
            if (verDate == null || verDate == "")
                verDate = "";
            stream.WriteLine("\t\t" + Languages.Translate.T("AM low") + "\t" + calDate + "\t\t" + verDate);

            recEntry1 = xmlFile.GET_REC_ENTRY("AM_HI_RANGE");
            calDate = recEntry1.CAL_DATE;
            verDate = recEntry1.VER_DATE;
            if (calDate == null || calDate == "")
                calDate = "";
            if (verDate == null || verDate == "")
                verDate = "";
            stream.WriteLine("\t\t" + Languages.Translate.T("AM hi") + "\t" + calDate + "\t\t" + verDate);

        }

        /// <summary>
        /// Two header rows for the meter tables: the first spans Before and After, the second names
        /// the six value columns written by writeAM_VM.
        /// </summary>
        private void WriteAM_VM_Header(StreamWriter stream)
        {
            stream.WriteLine("\t" + Languages.Translate.T("Before") + "\t" + Languages.Translate.T("After"));
            stream.WriteLine("\t" + 
                                Languages.Translate.T("Measure") + "\t" + 
                                Languages.Translate.T("Reference") + "\t" + 
                                Languages.Translate.T("Measure") + "\t" + 
                                Languages.Translate.T("Low Limit") + "\t" + 
                                Languages.Translate.T("High Limit") + "\t" + 
                                Languages.Translate.T("Status")
                                );
        }
        /// <summary>
        /// Header for the generator tables: column titles on the first row, and Measure under
        /// Before and After on the second.
        /// </summary>
        private void Write_VG_CG_Header(StreamWriter stream)
        {
            stream.WriteLine("\t" +
                            Languages.Translate.T("Before") + "\t" +
                            Languages.Translate.T("After") + "\t" +
                            Languages.Translate.T("Low Limit") + "\t" +
                            Languages.Translate.T("High Limit") + "\t" +
                            Languages.Translate.T("Status")
                            );

            stream.WriteLine("\t" + Languages.Translate.T("Measure") + "\t" + Languages.Translate.T("Measure"));
        }

        /// <summary>
        /// Voltage generator table with four blocks (ranges 1.1, 1.2, 2.1, 2.2). Each block is
        /// headed by VG1's range name repeated under Before and After, followed by one row per
        /// generator VG1–VG4.
        /// </summary>
        private void WriteVoltageGenerators(StreamWriter stream)
        {
            stream.WriteLine(Languages.Translate.T("Voltage generators [VDC]"));
            Write_VG_CG_Header(stream);
            REC_ENTRY vg1 = xmlFile.GET_REC_ENTRY("VG1");
            REC_ENTRY vg2 = xmlFile.GET_REC_ENTRY("VG2");
            REC_ENTRY vg3 = xmlFile.GET_REC_ENTRY("VG3");
            REC_ENTRY vg4 = xmlFile.GET_REC_ENTRY("VG4");

            // The block title comes from VG1 only, so the other generators are expected to share
            // its range naming. A leading '+' is removed, so "+10" prints as "10".
            String rangeName = vg1.GET_RANGE_NAME("RANGE_1.1");
            rangeName = rangeName.TrimStart('+');
            stream.WriteLine("\t" + rangeName + "\t" + rangeName);

            // Range 1.x values print with three decimals and 2.x with two: 1.23456 becomes "1.235"
            // with F3 and "1.23" with F2.
            int digits = 3;
            writeGen(stream, vg1, "RANGE_1.1", digits);
            writeGen(stream, vg2, "RANGE_1.1", digits);
            writeGen(stream, vg3, "RANGE_1.1", digits);
            writeGen(stream, vg4, "RANGE_1.1", digits);

            stream.WriteLine("");

            rangeName = vg1.GET_RANGE_NAME("RANGE_1.2");
            rangeName = rangeName.TrimStart('+');
            stream.WriteLine("\t" + rangeName + "\t" + rangeName);

            writeGen(stream, vg1, "RANGE_1.2", digits);
            writeGen(stream, vg2, "RANGE_1.2", digits);
            writeGen(stream, vg3, "RANGE_1.2", digits);
            writeGen(stream, vg4, "RANGE_1.2", digits);
            stream.Flush();

            stream.WriteLine("");

            rangeName = vg1.GET_RANGE_NAME("RANGE_2.1");
            rangeName = rangeName.TrimStart('+');
            stream.WriteLine("\t" + rangeName + "\t" + rangeName);

            digits = 2;
            writeGen(stream, vg1, "RANGE_2.1", digits);
            writeGen(stream, vg2, "RANGE_2.1", digits);
            writeGen(stream, vg3, "RANGE_2.1", digits);
            writeGen(stream, vg4, "RANGE_2.1", digits);
            stream.Flush();
            stream.WriteLine("");

            rangeName = vg1.GET_RANGE_NAME("RANGE_2.2");
            rangeName = rangeName.TrimStart('+');
            stream.WriteLine("\t" + rangeName + "\t" + rangeName);

            writeGen(stream, vg1, "RANGE_2.2", digits);
            writeGen(stream, vg2, "RANGE_2.2", digits);
            writeGen(stream, vg3, "RANGE_2.2", digits);
            writeGen(stream, vg4, "RANGE_2.2", digits);
            stream.Flush();
        }

        /// <summary>
        /// Same layout as WriteVoltageGenerators, but for CG1–CG3, and every range uses three
        /// decimals.
        /// </summary>
        private void WriteCurrentGenertors(StreamWriter stream)
        {
            stream.WriteLine(Languages.Translate.T("Current generators [ADC]"));
            Write_VG_CG_Header(stream);
            REC_ENTRY cg1 = xmlFile.GET_REC_ENTRY("CG1");
            REC_ENTRY cg2 = xmlFile.GET_REC_ENTRY("CG2");
            REC_ENTRY cg3 = xmlFile.GET_REC_ENTRY("CG3");

            String rangeName = cg1.GET_RANGE_NAME("RANGE_1.1");
            rangeName = rangeName.TrimStart('+');
            stream.WriteLine("\t" + rangeName + "\t" + rangeName);

            int digits = 3;
            writeGen(stream, cg1, "RANGE_1.1", digits);
            writeGen(stream, cg2, "RANGE_1.1", digits);
            writeGen(stream, cg3, "RANGE_1.1", digits);

            stream.WriteLine("");

            rangeName = cg1.GET_RANGE_NAME("RANGE_1.2");
            rangeName = rangeName.TrimStart('+');
            stream.WriteLine("\t" + rangeName + "\t" + rangeName);

            writeGen(stream, cg1, "RANGE_1.2", digits);
            writeGen(stream, cg2, "RANGE_1.2", digits);
            writeGen(stream, cg3, "RANGE_1.2", digits);
            stream.Flush();

            stream.WriteLine("");

            rangeName = cg1.GET_RANGE_NAME("RANGE_2.1");
            rangeName = rangeName.TrimStart('+');
            stream.WriteLine("\t" + rangeName + "\t" + rangeName);

            writeGen(stream, cg1, "RANGE_2.1", digits);
            writeGen(stream, cg2, "RANGE_2.1", digits);
            writeGen(stream, cg3, "RANGE_2.1", digits);
            stream.Flush();
            stream.WriteLine("");

            rangeName = cg1.GET_RANGE_NAME("RANGE_2.2");
            rangeName = rangeName.TrimStart('+');
            stream.WriteLine("\t" + rangeName + "\t" + rangeName);

            writeGen(stream, cg1, "RANGE_2.2", digits);
            writeGen(stream, cg2, "RANGE_2.2", digits);
            writeGen(stream, cg3, "RANGE_2.2", digits);
            stream.Flush();
        }

        /// <summary>
        /// Voltmeter table built from the single VM entry: ranges 1.1–4.1, a blank line, then
        /// 1.2–4.2. Decimals fall from four on range 1 to two on range 4.
        /// </summary>
        private void WriteVoltMeter(StreamWriter stream)
        {
            REC_ENTRY vm = xmlFile.GET_REC_ENTRY("VM");

            stream.WriteLine(Languages.Translate.T("Voltmeter [VDC]"));
            WriteAM_VM_Header(stream);
            stream.WriteLine(Languages.Translate.T("Range"));
            String format;
            // The same string is passed as both value format and limit format, so measurements and
            // limits share precision.
            format="F" + 4;
            writeAM_VM(stream, vm, "RANGE_1.1", format, format);
            format = "F" + 3;
            writeAM_VM(stream, vm, "RANGE_2.1", format, format);
            format = "F" + 3;
            writeAM_VM(stream, vm, "RANGE_3.1", format, format);
            format = "F" + 2;
            writeAM_VM(stream, vm, "RANGE_4.1", format, format);
            stream.WriteLine("");

            format = "F" + 4;
            writeAM_VM(stream, vm, "RANGE_1.2", format, format);
            format = "F" + 3;
            writeAM_VM(stream, vm, "RANGE_2.2", format, format);
            format = "F" + 3;
            writeAM_VM(stream, vm, "RANGE_3.2", format, format);
            format = "F" + 2;
            writeAM_VM(stream, vm, "RANGE_4.2", format, format);
        }

        /// <summary>
        /// Ammeter table mixing two entries. Within each of the .1 and .2 groups, low-range rows
        /// come before high-range rows, all with four decimals.
        /// </summary>
        private void WriteAmpMeter(StreamWriter stream)
        {
            REC_ENTRY am_low = xmlFile.GET_REC_ENTRY("AM_LOW_RANGE");
            REC_ENTRY am_hi = xmlFile.GET_REC_ENTRY("AM_HI_RANGE");

            stream.WriteLine(Languages.Translate.T("Amperemeter [ADC]"));
            WriteAM_VM_Header(stream);
            stream.WriteLine(Languages.Translate.T("Range"));
            
            String format = "F4";
            writeAM_VM(stream, am_low, "RANGE_1.1", format, format);
            writeAM_VM(stream, am_low, "RANGE_2.1", format, format);
            writeAM_VM(stream, am_hi, "RANGE_1.1", format, format);
            writeAM_VM(stream, am_hi, "RANGE_2.1", format, format);
            stream.WriteLine("");

            writeAM_VM(stream, am_low, "RANGE_1.2", format, format);
            writeAM_VM(stream, am_low, "RANGE_2.2", format, format);
            writeAM_VM(stream, am_hi, "RANGE_1.2", format, format);
            writeAM_VM(stream, am_hi, "RANGE_2.2", format, format);
        }

        /// <summary>
        /// Writes one generator row: name, before and after measurements, limits and pass/fail.
        /// Limits come from the BEFORE data and the status from the AFTER data.
        /// </summary>
        private void writeGen(StreamWriter stream, REC_ENTRY rec, String rangeHdName, int numDigits)
        {
            RANGE before = rec.GetRangeData("BEFORE", rangeHdName);
            RANGE after = rec.GetRangeData("AFTER", rangeHdName);

            // numDigits 3 gives "F3". Numbers use the current culture's decimal separator.
            String formater = "F" + numDigits.ToString();

            // A missing range shows a message box and writes no row at all; the report continues
            // with the next row.
            if (before == null || after == null)
            {
                MsgBox.Show(Languages.Translate.T("Failed to get calibration data, writeGen"), Languages.Translate.T("ERROR"));
                return;
            }

            // If either measurement is absent, only the generator name is written and the value
            // cells stay empty.
            if (!before._measured.HasValue || !after._measured.HasValue)
            {
                stream.WriteLine(rec.NAME);
                return;
            }

            String measBefore, measAfter, ll, lh, status;

            measBefore = before._measured.Value.ToString(formater);
            measAfter = after._measured.Value.ToString(formater);
            // Limits are read with .Value without a HasValue check, so they must be present
            // whenever both measurements are.
            ll = before._lim_lower.Value.ToString(formater);
            lh = before._lim_upper.Value.ToString(formater);
            
            // _pass_fail is cast to bool, so it must hold a value here. True prints PASSED and
            // false prints FAILED.
            status = (bool)after._pass_fail ? Languages.Translate.T("PASSED") : Languages.Translate.T("FAILED");

            stream.WriteLine(rec.NAME + "\t" +
                                measBefore + "\t" +
                                measAfter + "\t" +
                                ll + "\t" +
                                lh + "\t" +
                                status
                                );
        }

        /// <summary>
        /// Writes one meter row: range name, before measurement, generated reference, after
        /// measurement, limits and status. Unlike writeGen, limits come from the AFTER data;
        /// format_1 formats the three values and format_2 the limits.
        /// </summary>
        private void writeAM_VM(StreamWriter stream, REC_ENTRY rec, String rangeHdName, String format_1, String format_2)
        {
            RANGE before = rec.GetRangeData("BEFORE", rangeHdName);
            RANGE after = rec.GetRangeData("AFTER", rangeHdName);
            
            if (before == null || after == null)
            {
                MsgBox.Show(Languages.Translate.T("Failed to get calibration data, writeVM"), Languages.Translate.T("ERROR"));
                return;
            }

            // All four generated and measured values must be present; otherwise only the range
            // name is written.
            if (!before._generated.HasValue || !after._generated.HasValue || !before._measured.HasValue || !after._measured.HasValue)
            {
                stream.WriteLine(before.RANGE_NAME);
                return;
            }

            String measBefore, measAfter, generated, ll, lh, status;

            measBefore = before._measured.Value.ToString(format_1);
            measAfter = after._measured.Value.ToString(format_1);
            // The reference column is the AFTER generated value. BEFORE's generated value is only
            // checked for presence.
            generated = after._generated.Value.ToString(format_1);

            ll = after._lim_lower.Value.ToString(format_2);
            lh = after._lim_upper.Value.ToString(format_2);
            status = (bool)after._pass_fail ? Languages.Translate.T("PASSED") : Languages.Translate.T("FAILED");


            // The row label is BEFORE's range name with any leading '+' removed.
            stream.WriteLine(before.RANGE_NAME.TrimStart('+') + "\t" +
                                measBefore + "\t" +
                                generated + "\t" +
                                measAfter + "\t" +
                                ll + "\t" +
                                lh + "\t" +
                                status
                                );
        }
    }
}
