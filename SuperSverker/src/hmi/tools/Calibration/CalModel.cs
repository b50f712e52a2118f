/*
 * Holds a calibration report in memory and moves it to and from XML. A REC_ENTRY is one board
 * entry. It holds a board version, a calibration date and a verification date, and up to three
 * CAL_RECORDs for the BEFORE, CALIBRATION and AFTER stages; each of those holds up to eight RANGE
 * slots. Update flows from REC_ENTRY into each CAL_RECORD, which uses its stage name to pick an
 * offset into the measurement arrays and copies readings, error, tolerance and pass/fail into its
 * ranges. Write and Read walk the same nesting, each level handling its own element and delegating
 * to its children; both do nothing unless the file version is one or two.
 */
using System;
using System.Xml;

namespace SuperSverker.hmi.tools.Calibration
{
    /// <summary>
    /// One stage of a calibration. Its header name is both its XML element name and the key that
    /// picks which block of measurement entries Update copies in. Ranges are addressed by the keys
    /// RANGE_1.1 through RANGE_4.2; in the VG and CG paths the .1 slot gets the positive nominal
    /// value and the .2 slot the negated one.
    /// </summary>
    public class CAL_RECORD
    {
        /// <summary>
        /// Stage names. They are compared against CalRecord_Hd in the Update paths and written as
        /// the record's element name, so they must equal the literals REC_ENTRY.Read and
        /// REC_ENTRY.GetRangeData look for.
        /// </summary>
        public const string CAL_BEFORE = "BEFORE";
        public const string CAL_CALIBRATION = "CALIBRATION";
        public const string CAL_AFTER = "AFTER";
        

        /// <summary>
        /// Ranges 3.x and 4.x are created only when nrOfRanges is 8 or when Read finds their
        /// elements; otherwise they stay null, Write skips them and GetRangeData returns null for
        /// them.
        /// </summary>
        RANGE Range_11;
        RANGE Range_12;
        RANGE Range_21;
        RANGE Range_22;
        RANGE Range_31;
        RANGE Range_32;
        RANGE Range_41;
        RANGE Range_42;


        /// <summary>
        /// Set once by a constructor and never changed afterwards.
        /// </summary>
        string CalRecord_Hd;
        public string CAL_RECORD_HD 
        {
            get
            {
                return CalRecord_Hd;
            }
        }

        /// <summary>
        /// Gives the fixed label from the lookup tables without reading the stored ranges. For
        /// example, ("VG2", "RANGE_2.2") gives "-300V" and an unknown entry name gives an empty
        /// string.
        /// </summary>
        public string GET_RANGE_NAME(string recEntryName, string rangeName)
        {
            return getRangeName(recEntryName, rangeName);
        }

        /// <summary>
        /// Returns the label held by the stored range. It dereferences the slot, so asking for a
        /// 3.x or 4.x key needs a record built with eight ranges or one that read them from XML. A
        /// key outside the eight returns an empty string.
        /// </summary>
        public string GET_RANGE_NAME(string rangeHdName)
        {
            if (rangeHdName == "RANGE_1.1")
            {
                return Range_11.RANGE_NAME;
            }
            if (rangeHdName == "RANGE_1.2")
            {
                return Range_12.RANGE_NAME;
            }
            if (rangeHdName == "RANGE_2.1")
            {
                return Range_21.RANGE_NAME;
            }
            if (rangeHdName == "RANGE_2.2")
            {
                return Range_22.RANGE_NAME;
            }
            if (rangeHdName == "RANGE_3.1")
            {
                return Range_31.RANGE_NAME;
            }
            if (rangeHdName == "RANGE_3.2")
            {
                return Range_32.RANGE_NAME;
            }
            if (rangeHdName == "RANGE_4.1")
            {
                return Range_41.RANGE_NAME;
            }
            if (rangeHdName == "RANGE_4.2")
            {
                return Range_42.RANGE_NAME;
            }
            return "";
        }

        /// <summary>
        /// Same key set as GET_RANGE_NAME, but returns the RANGE object itself; unknown keys and
        /// unfilled 3.x and 4.x slots give null.
        /// </summary>
        public RANGE GetRangeData(string rangeName)
        {
            if (rangeName == "RANGE_1.1")
                    {
                        return Range_11;
                    }
                    if (rangeName == "RANGE_1.2")
                    {
                        return Range_12;
                    }
                    if (rangeName == "RANGE_2.1")
                    {
                        return Range_21;
                    }
                    if (rangeName == "RANGE_2.2")
                    {
                return Range_22;
                    }
                    if (rangeName == "RANGE_3.1")
                    {
                        return Range_31;
                    }
                    if (rangeName == "RANGE_3.2")
                    {
                        return Range_32;
                    }
                    if (rangeName == "RANGE_4.1")
                    {
                        return Range_41;
                    }
                    if (rangeName == "RANGE_4.2")
                    {
                        return Range_42;
            }
            return null;
        }

        /// <summary>
        /// Builds a record whose ranges carry display labels for the entry type. For entry "VM",
        /// RANGE_3.1 is labelled "100V", and for "CG1", RANGE_1.2 is labelled "-0.95A". Any
        /// nrOfRanges other than 8 yields just the four ranges 1.1 to 2.2.
        /// </summary>
        public CAL_RECORD(string recEntryName, string name, int nrOfRanges)
        {
            CalRecord_Hd = name;
            
            string rangeName = getRangeName(recEntryName, "RANGE_1.1");
            
            Range_11 = new RANGE(rangeName, "RANGE_1.1");
            rangeName = getRangeName(recEntryName, "RANGE_1.2");
            Range_12 = new RANGE(rangeName, "RANGE_1.2");
            rangeName = getRangeName(recEntryName, "RANGE_2.1");
            Range_21 = new RANGE(rangeName, "RANGE_2.1");
            rangeName = getRangeName(recEntryName, "RANGE_2.2");
            Range_22 = new RANGE(rangeName, "RANGE_2.2");
            // Only an exact 8 adds the upper four slots; REC_ENTRY passes 8 only for VM entries.
            if (nrOfRanges == 8)
            {
                rangeName = getRangeName(recEntryName, "RANGE_3.1");
                Range_31 = new RANGE(rangeName, "RANGE_3.1");
                rangeName = getRangeName(recEntryName, "RANGE_3.2");
                Range_32 = new RANGE(rangeName, "RANGE_3.2");
                rangeName = getRangeName(recEntryName, "RANGE_4.1");
                Range_41 = new RANGE(rangeName, "RANGE_4.1");
                rangeName = getRangeName(recEntryName, "RANGE_4.2");
                Range_42 = new RANGE(rangeName, "RANGE_4.2");
            }
        }



        /// <summary>
        /// Builds a record whose ranges have only their key and no label. REC_ENTRY uses it before
        /// loading from XML, and Read then replaces each slot it finds in the file.
        /// </summary>
        public CAL_RECORD(string name, int nrOfRanges)
        {
            CalRecord_Hd = name;
            
            Range_11 = new RANGE("RANGE_1.1");
            Range_12 = new RANGE("RANGE_1.2");
            Range_21 = new RANGE("RANGE_2.1");
            Range_22 = new RANGE("RANGE_2.2");
            if (nrOfRanges == 8)
            {
                Range_31 = new RANGE("RANGE_3.1");
                Range_32 = new RANGE("RANGE_3.2");
                Range_41 = new RANGE("RANGE_4.1");
                Range_42 = new RANGE("RANGE_4.2");
            }
        }

        /// <summary>
        /// Expects the reader on this record's start element and stops on its end element. On each
        /// start element with a range key it puts a fresh RANGE into that slot and lets RANGE.Read
        /// consume it; other nodes are stepped over. Slots whose elements are absent keep whatever
        /// the constructor put there. Other file versions leave the reader untouched.
        /// </summary>
        public void Read(XmlReader xmlReader, int fileVer)
        {
            if (fileVer == FILE_VERSION.VERSION_ONE || fileVer == FILE_VERSION.VERSION_TWO)
            {
                // The loop ends only on a non-start node named after this record. The record's own
                // opening tag has the same name but is a start element, so it keeps the loop
                // going.
                while (!(xmlReader.Name == CalRecord_Hd && !xmlReader.IsStartElement()))
                {
                    if ((xmlReader.Name == "RANGE_1.1") && (xmlReader.IsStartElement()))
                    {
                        Range_11 = new RANGE("RANGE_1.1");
                        Range_11.Read(xmlReader, fileVer);
                    }
                    else if ((xmlReader.Name == "RANGE_1.2") && (xmlReader.IsStartElement()))
                    {
                        Range_12 = new RANGE("RANGE_1.2");
                        Range_12.Read(xmlReader, fileVer);
                    }
                    else if ((xmlReader.Name == "RANGE_2.1") && (xmlReader.IsStartElement()))
                    {
                        Range_21 = new RANGE("RANGE_2.1");
                        Range_21.Read(xmlReader, fileVer);
                    }
                    else if ((xmlReader.Name == "RANGE_2.2") && (xmlReader.IsStartElement()))
                    {
                        Range_22 = new RANGE("RANGE_2.2");
                        Range_22.Read(xmlReader, fileVer);
                    }
                    else if ((xmlReader.Name == "RANGE_3.1") && (xmlReader.IsStartElement()))
                    {
                        Range_31 = new RANGE("RANGE_3.1");
                        Range_31.Read(xmlReader, fileVer);
                    }
                    else if ((xmlReader.Name == "RANGE_3.2") && (xmlReader.IsStartElement()))
                    {
                        Range_32 = new RANGE("RANGE_3.2");
                        Range_32.Read(xmlReader, fileVer);
                    }
                    else if ((xmlReader.Name == "RANGE_4.1") && (xmlReader.IsStartElement()))
                    {
                        Range_41 = new RANGE("RANGE_4.1");
                        Range_41.Read(xmlReader, fileVer);
                    }
                    else if ((xmlReader.Name == "RANGE_4.2") && (xmlReader.IsStartElement()))
                    {
                        Range_42 = new RANGE("RANGE_4.2");
                        Range_42.Read(xmlReader, fileVer);
                    }
                    // Advances after every pass, including one where RANGE.Read handled a range,
                    // so the next pass looks at a new node.
                    xmlReader.Read();
                }
            }
        }

        /// <summary>
        /// Writes the record as one element named after its stage, with the present ranges inside
        /// in the fixed order 1.1 to 4.2. Null slots are left out, so a four-range record writes
        /// four children.
        /// </summary>
        public void Write(XmlWriter wr, int fileVer)
        {
            if (fileVer == FILE_VERSION.VERSION_ONE || fileVer == FILE_VERSION.VERSION_TWO)
            {
                wr.WriteStartElement(CalRecord_Hd);
                if (Range_11 != null)
                    Range_11.Write(wr, fileVer);
                if (Range_12 != null)
                    Range_12.Write(wr, fileVer);
                if (Range_21 != null)
                    Range_21.Write(wr, fileVer);
                if (Range_22 != null)
                    Range_22.Write(wr, fileVer);

                if (Range_31 != null)
                    Range_31.Write(wr, fileVer);
                if (Range_32 != null)
                    Range_32.Write(wr, fileVer);
                if (Range_41 != null)
                    Range_41.Write(wr, fileVer);
                if (Range_42 != null)
                    Range_42.Write(wr, fileVer);
                wr.WriteEndElement();
            }
        }


        /// <summary>
        /// Dispatches on the runtime type of data. The checks are independent ifs, so a type that
        /// matches none leaves the record unchanged. Each branch then picks the measurement offset
        /// from this record's stage name.
        /// </summary>
        public void Update(CalibrationData data)
        {
            if (data is VG_CalibrationData)
            {
                UpdateVGData(data);
            }
            if (data is CG_CalibrationData)
            {
                UpdateCGData(data);
            }

            if (data is IO_VM_CalibrationData)
            {
                UpdateVMData(data);
            }

            if (data is IO_AM_LowRange_CalibrationData)
            {
                UpdateAMLowRangeData(data);
            }
            if (data is IO_AM_HiRange_CalibrationData)
            {
                UpdateAMHiRangeData(data);
            }
        }

        /// <summary>
        /// Copies four consecutive entries, starting at index test, into ranges 1.1, 1.2, 2.1 and
        /// 2.2. The nominal values are FineValue for 1.x and CoarseValue for 2.x, divided by 1000
        /// and negated for the .2 slots; a FineValue of 5000 gives 5.0 for 1.1 and -5.0 for 1.2.
        /// Measured values are also divided by 1000, and the fine tolerance applies to 1.x and the
        /// coarse tolerance to 2.x.
        /// </summary>
        private void SetRangeDataVG(CalibrationData data, int test)
        {
            VG_CalibrationData vgData;
            vgData = (VG_CalibrationData)data;
            // Removes any leading '+' characters from the stored label before the values are set.
            // The same step comes before every SetValues call in these methods.
            Range_11.RANGE_NAME = Range_11.RANGE_NAME.TrimStart(new char[] { '+' });
            Range_11.SetValues(Convert.ToDouble(VG_CalibrationData.FineValue) / 1000.0,
            Convert.ToDouble(vgData.MeasuredValues[test]) / 1000.0,
            vgData.CalculatedError[test],
            VG_CalibrationData.allowedErrFine, vgData.PassFail[test]);
            // test is a local copy, so stepping it does not affect the caller. Starting at 4, the
            // four ranges read entries 4, 5, 6 and 7.
            test++;
            Range_12.RANGE_NAME = Range_12.RANGE_NAME.TrimStart(new char[] { '+' });
            Range_12.SetValues(Convert.ToDouble(VG_CalibrationData.FineValue) / 1000.0 * -1,
            Convert.ToDouble(vgData.MeasuredValues[test]) / 1000.0,
            vgData.CalculatedError[test],
            VG_CalibrationData.allowedErrFine,
            vgData.PassFail[test]);
            test++;
            Range_21.RANGE_NAME = Range_21.RANGE_NAME.TrimStart(new char[] { '+' });
            Range_21.SetValues(Convert.ToDouble(VG_CalibrationData.CoarseValue) / 1000.0,
            Convert.ToDouble(vgData.MeasuredValues[test]) / 1000.0,
            vgData.CalculatedError[test],
            VG_CalibrationData.allowedErrCoarse,
            vgData.PassFail[test]);
            test++;
            Range_22.RANGE_NAME = Range_22.RANGE_NAME.TrimStart(new char[] { '+' });
            // The coarse nominal is negated for the 2.2 slot in the same way as the fine nominal
            // for 1.2.
            Range_22.SetValues(Convert.ToDouble(VG_CalibrationData.CoarseValue) / 1000.0 * -1,
            Convert.ToDouble(vgData.MeasuredValues[test]) / 1000.0,
            vgData.CalculatedError[test],
            VG_CalibrationData.allowedErrCoarse,
            vgData.PassFail[test]);
        }

        /// <summary>
        /// Same entry layout, scaling and sign rules as SetRangeDataVG, but reads
        /// CG_CalibrationData with its AllowedErrFine and AllowedErrCoarse tolerances.
        /// </summary>
        private void SetRangeDataCG(CalibrationData data, int test)
        {
            CG_CalibrationData cgData;
            cgData = (CG_CalibrationData)data;
            Range_11.RANGE_NAME = Range_11.RANGE_NAME.TrimStart(new char[] { '+' });
            Range_11.SetValues(Convert.ToDouble(CG_CalibrationData.FineValue) / 1000.0,
            Convert.ToDouble(cgData.MeasuredValues[test]) / 1000.0,
            cgData.CalculatedError[test],
            CG_CalibrationData.AllowedErrFine, cgData.PassFail[test]);
            test++;
            Range_12.RANGE_NAME = Range_12.RANGE_NAME.TrimStart(new char[] { '+' });
            Range_12.SetValues(Convert.ToDouble(CG_CalibrationData.FineValue) / 1000.0 * -1,
            Convert.ToDouble(cgData.MeasuredValues[test]) / 1000.0,
            cgData.CalculatedError[test],
            CG_CalibrationData.AllowedErrFine,
            cgData.PassFail[test]);
            test++;
            Range_21.RANGE_NAME = Range_21.RANGE_NAME.TrimStart(new char[] { '+' });
            Range_21.SetValues(Convert.ToDouble(CG_CalibrationData.CoarseValue) / 1000.0,
            Convert.ToDouble(cgData.MeasuredValues[test]) / 1000.0,
            cgData.CalculatedError[test],
            CG_CalibrationData.AllowedErrCoarse,
            cgData.PassFail[test]);
            test++;
            Range_22.RANGE_NAME = Range_22.RANGE_NAME.TrimStart(new char[] { '+' });
            Range_22.SetValues(Convert.ToDouble(CG_CalibrationData.CoarseValue) / 1000.0 * -1,
            Convert.ToDouble(cgData.MeasuredValues[test]) / 1000.0,
            cgData.CalculatedError[test],
            CG_CalibrationData.AllowedErrCoarse,
            cgData.PassFail[test]);
        }

        /// <summary>
        /// Copies eight consecutive entries, starting at test, into all eight slots, so the record
        /// must have been built with eight ranges. The DMM reading takes the position the VG path
        /// uses for the nominal value and the VM reading the measured one; both are divided by
        /// 1000, so 2500 becomes 2.5.
        /// </summary>
        private void SetRangeDataVM(CalibrationData data, int test)
        {
            // Tolerance index for each range pair: 1.x uses 4, 2.x uses 1, 3.x uses 2 and 4.x uses
            // 3. AcceptedDeviation therefore needs at least five entries.
            int range = 4;
            IO_VM_CalibrationData vmData = (IO_VM_CalibrationData)data;
            Range_11.RANGE_NAME = Range_11.RANGE_NAME.TrimStart(new char[] { '+' });
            Range_11.SetValues(
            Convert.ToDouble(vmData.DMM_MeasuredValues[test]) / 1000.0,
            Convert.ToDouble(vmData.VM_MeasuredValues[test]) / 1000.0,
            vmData.CalculatedError[test],
            vmData.AcceptedDeviation[range], vmData.PassFail[test]);
            test++; 
            Range_12.RANGE_NAME = Range_12.RANGE_NAME.TrimStart(new char[] { '+' });
            Range_12.SetValues(
            Convert.ToDouble(vmData.DMM_MeasuredValues[test]) / 1000.0,
            Convert.ToDouble(vmData.VM_MeasuredValues[test]) / 1000.0,
            vmData.CalculatedError[test],
            vmData.AcceptedDeviation[range],
            vmData.PassFail[test]);
            // The switch to index 1 comes before the increment, so both 2.x slots share it.
            range = 1;
            test++;
            Range_21.RANGE_NAME = Range_21.RANGE_NAME.TrimStart(new char[] { '+' });
            Range_21.SetValues(
            Convert.ToDouble(vmData.DMM_MeasuredValues[test]) / 1000.0,
            Convert.ToDouble(vmData.VM_MeasuredValues[test]) / 1000.0,
            vmData.CalculatedError[test],
            vmData.AcceptedDeviation[range],
            vmData.PassFail[test]);
            test++;
            Range_22.RANGE_NAME = Range_22.RANGE_NAME.TrimStart(new char[] { '+' });
            Range_22.SetValues(
            Convert.ToDouble(vmData.DMM_MeasuredValues[test]) / 1000.0,
            Convert.ToDouble(vmData.VM_MeasuredValues[test]) / 1000.0,
            vmData.CalculatedError[test],
            vmData.AcceptedDeviation[range],
            vmData.PassFail[test]);
            // Ranges 3.x take their tolerance from index 2.
            range = 2;
            test++;
            Range_31.RANGE_NAME = Range_31.RANGE_NAME.TrimStart(new char[] { '+' });
            Range_31.SetValues(
            Convert.ToDouble(vmData.DMM_MeasuredValues[test]) / 1000.0,
            Convert.ToDouble(vmData.VM_MeasuredValues[test]) / 1000.0,
            vmData.CalculatedError[test],
            vmData.AcceptedDeviation[range],
            vmData.PassFail[test]);
            test++;
            Range_32.RANGE_NAME = Range_32.RANGE_NAME.TrimStart(new char[] { '+' });
            Range_32.SetValues(
            Convert.ToDouble(vmData.DMM_MeasuredValues[test]) / 1000.0,
            Convert.ToDouble(vmData.VM_MeasuredValues[test]) / 1000.0,
            vmData.CalculatedError[test],
            vmData.AcceptedDeviation[range],
            vmData.PassFail[test]);
            // Ranges 4.x take their tolerance from index 3.
            range = 3;
            test++;
            Range_41.RANGE_NAME = Range_41.RANGE_NAME.TrimStart(new char[] { '+' });
            Range_41.SetValues(
            Convert.ToDouble(vmData.DMM_MeasuredValues[test]) / 1000.0,
            Convert.ToDouble(vmData.VM_MeasuredValues[test]) / 1000.0,
            vmData.CalculatedError[test],
            vmData.AcceptedDeviation[range],
            vmData.PassFail[test]);
            test++;
            Range_42.RANGE_NAME = Range_42.RANGE_NAME.TrimStart(new char[] { '+' });
            Range_42.SetValues(
            Convert.ToDouble(vmData.DMM_MeasuredValues[test]) / 1000.0,
            Convert.ToDouble(vmData.VM_MeasuredValues[test]) / 1000.0,
            vmData.CalculatedError[test],
            vmData.AcceptedDeviation[range],
            vmData.PassFail[test]);
        }

        /// <summary>
        /// Consumes four entries from test. Both readings are divided by 1000000.0, so a raw value
        /// of 50000 is stored as 0.05. range_1 supplies the tolerance for ranges 1.x and range_2
        /// for ranges 2.x.
        /// </summary>
        private void SetRangeDataAM(CalibrationData data, int test, int range_1, int range_2)
        {
            // The cast requires the AM data types to be IO_AM_CalibrationData; Update calls this
            // method only for the low-range and high-range types.
            IO_AM_CalibrationData amData = (IO_AM_CalibrationData)data;
            Range_11.RANGE_NAME = Range_11.RANGE_NAME.TrimStart(new char[] { '+' });
            // As in the VM path, the DMM reading takes the nominal position and the AM reading the
            // measured one.
            Range_11.SetValues(
            Convert.ToDouble(amData.DMM_MeasuredValues[test]) / 1000000.0,
            Convert.ToDouble(amData.AM_MeasuredValues[test]) / 1000000.0,
            amData.CalculatedError[test], amData.AcceptedDeviation[range_1],
            amData.PassFail[test]);
            test++;
            Range_12.RANGE_NAME = Range_12.RANGE_NAME.TrimStart(new char[] { '+' });
            Range_12.SetValues(
            Convert.ToDouble(amData.DMM_MeasuredValues[test]) / 1000000.0,
            Convert.ToDouble(amData.AM_MeasuredValues[test]) / 1000000.0,
            amData.CalculatedError[test],
            amData.AcceptedDeviation[range_1],
            amData.PassFail[test]);
            test++;
            Range_21.RANGE_NAME = Range_21.RANGE_NAME.TrimStart(new char[] { '+' });
            Range_21.SetValues(
            Convert.ToDouble(amData.DMM_MeasuredValues[test]) / 1000000.0,
            Convert.ToDouble(amData.AM_MeasuredValues[test]) / 1000000.0,
            amData.CalculatedError[test],
            amData.AcceptedDeviation[range_2],
            amData.PassFail[test]);
            test++;
            Range_22.RANGE_NAME = Range_22.RANGE_NAME.TrimStart(new char[] { '+' });
            Range_22.SetValues(
            Convert.ToDouble(amData.DMM_MeasuredValues[test]) / 1000000.0,
            Convert.ToDouble(amData.AM_MeasuredValues[test]) / 1000000.0,
            amData.CalculatedError[test],
            amData.AcceptedDeviation[range_2],
            amData.PassFail[test]);
        }


        /// <summary>
        /// Picks the start index from the stage: BEFORE reads entries 0 to 3, CALIBRATION 4 to 7
        /// and AFTER 8 to 11, so the arrays need twelve entries. A record with any other header
        /// name is left unchanged.
        /// </summary>
        private void UpdateVGData(CalibrationData data)
        {          
            
            int test;
            if (CalRecord_Hd == CAL_RECORD.CAL_BEFORE)
            {
                test = 0;
                SetRangeDataVG(data, test);
                return;
            }
            if (CalRecord_Hd==CAL_RECORD.CAL_CALIBRATION)
            {
                test = 4;
                SetRangeDataVG(data, test);
                return;
            }
            if (CalRecord_Hd == CAL_RECORD.CAL_AFTER)
            {
                test = 8;
                SetRangeDataVG(data, test);
                return;
            }
        }

        /// <summary>
        /// Uses the same offsets as the VG path, 0, 4 and 8 for BEFORE, CALIBRATION and AFTER,
        /// because both paths consume four entries per stage.
        /// </summary>
        private void UpdateCGData(CalibrationData data)
        {

            int test;
            if (CalRecord_Hd == CAL_RECORD.CAL_BEFORE)
            {
                test = 0;
                SetRangeDataCG(data, test);
                return;
            }
            if (CalRecord_Hd == CAL_RECORD.CAL_CALIBRATION)
            {
                test = 4;
                SetRangeDataCG(data, test);
                return;
            }
            if (CalRecord_Hd == CAL_RECORD.CAL_AFTER)
            {
                test = 8;
                SetRangeDataCG(data, test);
                return;
            }
        }


        /// <summary>
        /// VM entries get no CALIBRATION record, so only BEFORE (entries 0 to 7) and AFTER (entries
        /// 8 to 15) are handled, and the arrays need sixteen entries. Index 8 follows directly from
        /// the eight entries BEFORE consumes.
        /// </summary>
        private void UpdateVMData(CalibrationData data)
        {

            int test;
            if (CalRecord_Hd == CAL_RECORD.CAL_BEFORE)
            {
                test = 0;
                
                SetRangeDataVM(data, test);
                return;
            }
            if (CalRecord_Hd == CAL_RECORD.CAL_AFTER)
            {
                test = 8;
                SetRangeDataVM(data, test);
                return;
            }
        }

        /// <summary>
        /// Current meters have only BEFORE and AFTER, so AFTER starts at entry 4 and the arrays
        /// need eight entries. The low range draws its tolerances from AcceptedDeviation[4] and [1].
        /// </summary>
        private void UpdateAMLowRangeData(CalibrationData data)
        {

            int test;
            if (CalRecord_Hd == CAL_RECORD.CAL_BEFORE)
            {
                test = 0;
                SetRangeDataAM(data, test, 4, 1);
                return;
            }
            if (CalRecord_Hd == CAL_RECORD.CAL_AFTER)
            {
                test = 4;
                SetRangeDataAM(data, test, 4, 1);
                return;
            }
        }


        /// <summary>
        /// The high range uses the same entry layout as the low range, but draws its tolerances from
        /// AcceptedDeviation[2] and [3].
        /// </summary>
        private void UpdateAMHiRangeData(CalibrationData data)
        {

            int test;
            if (CalRecord_Hd == CAL_RECORD.CAL_BEFORE)
            {
                test = 0;
                SetRangeDataAM(data, test, 2, 3);
                return;
            }
            if (CalRecord_Hd == CAL_RECORD.CAL_AFTER)
            {
                test = 4;
                SetRangeDataAM(data, test, 2, 3);
                return;
            }
        }

        /// <summary>
        /// Each label table maps a range key to a signed label for one entry type and returns an
        /// empty string for keys outside it. The VG, CG and both AM tables cover only the four keys
        /// 1.1 to 2.2.
        /// </summary>
        private string getVGRangeName(string rangeHDName)
        {
            if (rangeHDName.Equals("RANGE_1.1"))
            {
                return "70V";
            }            
            if (rangeHDName.Equals("RANGE_1.2"))
            {
                return "-70V";
            }            
            if (rangeHDName.Equals("RANGE_2.1"))
            {
                return "300V";
            }            
            if (rangeHDName.Equals("RANGE_2.2"))
            {
                return "-300V";
            }            
            return "";
        }

        /// <summary>
        /// The low-range labels pair with tolerance indices 4 and 1 in UpdateAMLowRangeData.
        /// </summary>
        private string getAMLowRange_RangeName(string rangeHDName)
        {
            if (rangeHDName.Equals("RANGE_1.1"))
            {
                return "0.05A";
            }
            if (rangeHDName.Equals("RANGE_1.2"))
            {
                return "-0.05A";
            }
            if (rangeHDName.Equals("RANGE_2.1"))
            {
                return "0.2A";
            }
            if (rangeHDName.Equals("RANGE_2.2"))
            {
                return "-0.2A";
            }
            return "";
        }

        /// <summary>
        /// The high-range labels pair with tolerance indices 2 and 3 in UpdateAMHiRangeData.
        /// </summary>
        private string getAMHiRange_RangeName(string rangeHDName)
        {
            if (rangeHDName.Equals("RANGE_1.1"))
            {
                return "1.5A";
            }
            if (rangeHDName.Equals("RANGE_1.2"))
            {
                return "-1.5A";
            }
            if (rangeHDName.Equals("RANGE_2.1"))
            {
                return "10A";
            }
            if (rangeHDName.Equals("RANGE_2.2"))
            {
                return "-10A";
            }
            return "";
        }

        private string getCGRangeName(string rangeHDName)
        {
            if (rangeHDName.Equals("RANGE_1.1"))
            {
                return "0.95A";
            }
            if (rangeHDName.Equals("RANGE_1.2"))
            {
                return "-0.95A";
            }
            if (rangeHDName.Equals("RANGE_2.1"))
            {
                return "16A";
            }
            if (rangeHDName.Equals("RANGE_2.2"))
            {
                return "-16A";
            }
            return "";
        }

        /// <summary>
        /// This is the only table with 3.x and 4.x keys, matching the eight ranges REC_ENTRY gives
        /// VM entries.
        /// </summary>
        private string getVMRangeName(string rangeHDName)
        {
            if (rangeHDName.Equals("RANGE_1.1"))
            {
                return "1V";
            }
            if (rangeHDName.Equals("RANGE_1.2"))
            {
                return "-1V";
            }
            if (rangeHDName.Equals("RANGE_2.1"))
            {
                return "10V";
            }
            if (rangeHDName.Equals("RANGE_2.2"))
            {
                return "-10V";
            }
            if (rangeHDName.Equals("RANGE_3.1"))
            {
                return "100V";
            }
            if (rangeHDName.Equals("RANGE_3.2"))
            {
                return "-100V";
            }
            if (rangeHDName.Equals("RANGE_4.1"))
            {
                return "900V";
            }
            if (rangeHDName.Equals("RANGE_4.2"))
            {
                return "-900V";
            }
            return "";
        }

        /// <summary>
        /// Chooses the label table by entry name; the names compared here must stay equal to the
        /// REC_ENTRY header constants. An unknown entry name returns an empty string, so every
        /// range of such a record gets an empty label.
        /// </summary>
        private string getRangeName(string recEntryName, string rangeHDName)
        {
            string rangeName = "";
            if (recEntryName.Equals("VG1") || recEntryName.Equals("VG2") || recEntryName.Equals("VG3") || recEntryName.Equals("VG4"))
            {
                return getVGRangeName(rangeHDName);
            }
            else if (recEntryName.Equals("CG1") || recEntryName.Equals("CG2") || recEntryName.Equals("CG3"))
            {
                return getCGRangeName(rangeHDName);
            }
            else if (recEntryName.Equals("VM"))
            {
                return getVMRangeName(rangeHDName);
            }
            else if (recEntryName.Equals("AM_LOW_RANGE"))
            {
                return getAMLowRange_RangeName(rangeHDName);
            }
            else if (recEntryName.Equals("AM_HI_RANGE"))
            {
                return getAMHiRange_RangeName(rangeHDName);
            }



            return rangeName;
        }
    }


    /// <summary>
    /// Stored as a single BOARD_VERSION element with no content, whose Version attribute holds the
    /// version string.
    /// </summary>
    public class BOARD_VERSION
    {
        /// <summary>
        /// Element and attribute names; REC_ENTRY.Read compares against the literal
        /// "BOARD_VERSION", so the two must match.
        /// </summary>
        public const string VERSION_Hd = "BOARD_VERSION";
        public const string Version = "Version";
        string _version = "";

        public BOARD_VERSION()
        {
        }

        public string VERSION
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
            }
        }

        /// <summary>
        /// Emits a start tag, one attribute and an end tag; other file versions write nothing.
        /// </summary>
        public void Write(XmlWriter wr, int fileVer)
        {
            if (fileVer == FILE_VERSION.VERSION_ONE || fileVer == FILE_VERSION.VERSION_TWO)
            {
                wr.WriteStartElement(VERSION_Hd);
                wr.WriteAttributeString(Version, _version);
                wr.WriteEndElement();
            }
        }

        /// <summary>
        /// Expects the reader on the BOARD_VERSION element. XmlReader.GetAttribute returns null for
        /// a missing attribute, so _version can be null after reading; the catch handles only
        /// exceptions.
        /// </summary>
        public void Read(XmlReader xmlReader, int fileVer)
        {
            if (fileVer == FILE_VERSION.VERSION_ONE || fileVer == FILE_VERSION.VERSION_TWO)
            {
                try
                {
                    _version = xmlReader.GetAttribute(Version);
                }
                catch
                {
                    _version = "";
                }
                // Moves the reader off this element, so the caller's loop continues from the next
                // node.
                xmlReader.Read();

            }
        }


    }



    /// <summary>
    /// One board entry in the report. The header constants are its XML element names and also the
    /// entry names getRangeName compares, so both sets of strings must change together.
    /// </summary>
    public class REC_ENTRY
    {
        public const string VG1_Hd = "VG1";
        public const string VG2_Hd = "VG2";
        public const string VG3_Hd = "VG3";
        public const string VG4_Hd = "VG4";

        public const string CG1_Hd = "CG1";
        public const string CG2_Hd = "CG2";
        public const string CG3_Hd = "CG3";

        public const string IO_VM_Hd = "VM";

        public const string IO_AM_LOW_RANGE_Hd = "AM_LOW_RANGE";
        public const string IO_AM_HI_RANGE_Hd = "AM_HI_RANGE";



        string RecEntry_Hd;
        string Name;
        /// <summary>
        /// The calibration and verification dates. RecCalCalibration stays null for VM and both AM
        /// entries, and verify_Date stays null after the two-argument constructor until Read
        /// assigns it.
        /// </summary>
        CAL_DATE_TIME cal_Date;
        VER_DATE_TIME verify_Date;
        CAL_RECORD RecCalBefore;
        CAL_RECORD RecCalCalibration;
        CAL_RECORD RecCalAfter;
        BOARD_VERSION BoardVersion;

        /// <summary>
        /// Set to 8 for VM entries and 4 otherwise by both constructors. Read reuses it when it
        /// rebuilds records from XML.
        /// </summary>
        private int nrOfRanges = 4;



        /// <summary>
        /// Builds an entry for fresh results. Range labels come from HdName; the board version and
        /// calibration date come from data when it is given, and the verification date starts
        /// empty.
        /// </summary>
        public REC_ENTRY(string HdName, string entryName, CalibrationData data)
        {            
            BoardVersion = new BOARD_VERSION();

            if (data != null)
            {
                BoardVersion.VERSION = data.VERSION_STRING;                
                cal_Date = new CAL_DATE_TIME("CAL_DATE", data.CalDate_String, "");
            }
            else
            {
                cal_Date = new CAL_DATE_TIME("CAL_DATE", "", "");
            }
            verify_Date = new VER_DATE_TIME("VER_DATE", "", "");

            // Only the VM header gets eight ranges; every other header, including unknown ones,
            // gets four.
            nrOfRanges = HdName.Equals(IO_VM_Hd) ? 8 : 4;
            RecEntry_Hd = HdName;
            Name = entryName;
            RecCalBefore = new CAL_RECORD(HdName, "BEFORE", nrOfRanges);
            // VM and both AM headers get only BEFORE and AFTER, matching the stages their Update
            // paths handle. Every other header also gets CALIBRATION.
            if (!(HdName.Equals(IO_VM_Hd) || HdName.Equals(IO_AM_LOW_RANGE_Hd) || HdName.Equals(IO_AM_HI_RANGE_Hd)))
                RecCalCalibration = new CAL_RECORD(HdName, "CALIBRATION", nrOfRanges);

            RecCalAfter = new CAL_RECORD(HdName, "AFTER", nrOfRanges);
        }

        /// <summary>
        /// Builds an entry meant to be filled by Read. Its ranges have no labels, the board version
        /// is empty, and verify_Date is not created here.
        /// </summary>
        public REC_ENTRY(string name, string entryName)
        {
            BoardVersion = new BOARD_VERSION();
            nrOfRanges = name.Equals(IO_VM_Hd) ? 8 : 4;
            cal_Date = new CAL_DATE_TIME("CAL_DATE", "", "");            
            RecEntry_Hd = name;
            Name = entryName;
            RecCalBefore = new CAL_RECORD("BEFORE", nrOfRanges);
            if (!(name.Equals(IO_VM_Hd) || name.Equals(IO_AM_LOW_RANGE_Hd) || name.Equals(IO_AM_HI_RANGE_Hd)))
                RecCalCalibration = new CAL_RECORD("CALIBRATION", nrOfRanges);
            RecCalAfter = new CAL_RECORD("AFTER", nrOfRanges);
        }

        
        public string NAME
        {
            get
            {
                return Name;
            }
        }


        public string CAL_DATE
        {
            get
            {
                return cal_Date.DATE;
            }
        }

        public string CAL_TIME
        {
            get
            {
                return cal_Date.TIME;
            }
        }


        public string VER_DATE
        {
            get
            {
                return verify_Date.DATE;
            }
        }

        public string VER_TIME
        {
            get
            {
                return verify_Date.TIME;
            }
        }

        /// <summary>
        /// Labels are taken from the BEFORE record; the constructors give every record of an entry
        /// the same labels.
        /// </summary>
        public string GET_RANGE_NAME(string rangeHdName)
        {
            return RecCalBefore.GET_RANGE_NAME(rangeHdName);
        }


        public string FW_VERSION
        {
            get
            {
                return BoardVersion.VERSION;
            }
        }

        /// <summary>
        /// Serves only BEFORE and AFTER. CALIBRATION or any other name returns null even when a
        /// CALIBRATION record exists.
        /// </summary>
        public RANGE GetRangeData(string calEntryName, string rangeName)
        {
            if (calEntryName == "BEFORE")
            {
                return RecCalBefore.GetRangeData(rangeName);
            }
            if (calEntryName == "AFTER")
            {
                return RecCalAfter.GetRangeData(rangeName);
            }
            return null;
        }


        /// <summary>
        /// data must not be null, and verify_Date must exist: it exists after the three-argument
        /// constructor or after Read. The date strings come from the arguments, not from data. Each
        /// present record takes its own slice of the measurement arrays, chosen by its stage name.
        /// </summary>
        public void Update(CalibrationData data, string date, string time)
        {            
            BoardVersion.VERSION = data.VERSION_STRING;
            cal_Date.SetDateTime(data.CalDate_String, data.CalDayTimeMs_String);
            verify_Date.SetDateTime(date, time);
            RecCalBefore.Update(data);
            if (RecCalCalibration != null)
            {
                RecCalCalibration.Update(data);
            }
            RecCalAfter.Update(data);
        }


        /// <summary>
        /// Element order is BOARD_VERSION, calibration date, verification date (version two only),
        /// then BEFORE, CALIBRATION if present, and AFTER. Version one output therefore has no
        /// verification date.
        /// </summary>
        public void Write(XmlWriter wr, int fileVer)
        {
            if (fileVer == FILE_VERSION.VERSION_ONE || fileVer == FILE_VERSION.VERSION_TWO)
            {
                wr.WriteStartElement(RecEntry_Hd);
                BoardVersion.Write(wr, fileVer);
                cal_Date.Write(wr, fileVer);
                if (fileVer == FILE_VERSION.VERSION_TWO)
                {
                    verify_Date.Write(wr, fileVer);
                }
                RecCalBefore.Write(wr, fileVer);
                if (RecCalCalibration != null)
                {
                    RecCalCalibration.Write(wr, fileVer);
                }
                RecCalAfter.Write(wr, fileVer);
                wr.WriteEndElement();
            }
        }
        /// <summary>
        /// Expects the reader on this entry's start element and loops until its end element. Each
        /// child it meets is rebuilt and consumed by its own Read. Rebuilt records use nrOfRanges
        /// from the constructor and carry no labels.
        /// </summary>
        public void Read(XmlReader xmlReader, int fileVer)
        {
            if (fileVer == FILE_VERSION.VERSION_ONE || fileVer == FILE_VERSION.VERSION_TWO)
            {
                while (!(xmlReader.Name == RecEntry_Hd && !xmlReader.IsStartElement()))
                {
                    // The four date and version checks are separate ifs, so the node a child's
                    // Read leaves the reader on is still tested in this pass before the trailing
                    // Read. BOARD_VERSION.Read advances the reader itself.
                    if ((xmlReader.Name == "BOARD_VERSION") && (xmlReader.IsStartElement()))
                    {
                        BoardVersion = new BOARD_VERSION();
                        BoardVersion.Read(xmlReader, fileVer);
                    }
                    if ((xmlReader.Name == "CAL_DATE") && (xmlReader.IsStartElement()))
                    {
                        cal_Date = new CAL_DATE_TIME("CAL_DATE","","");
                        cal_Date.Read(xmlReader, fileVer);
                    }
                    if ((xmlReader.Name == "VER_DATE") && (xmlReader.IsStartElement()))
                    {
                        verify_Date = new VER_DATE_TIME("VER_DATE", "", "");
                        verify_Date.Read(xmlReader, fileVer);
                    }
                    // An element named DATE is accepted as well and loaded into cal_Date under
                    // that name.
                    if ((xmlReader.Name == "DATE") && (xmlReader.IsStartElement()))
                    {
                        cal_Date = new CAL_DATE_TIME("DATE", "", "");
                        cal_Date.Read(xmlReader, fileVer);
                    }
                    // The stage checks form one else-if chain, so at most one record is read per
                    // pass.
                    if ((xmlReader.Name == "BEFORE") && (xmlReader.IsStartElement()))
                    {
                        RecCalBefore = new CAL_RECORD("BEFORE", nrOfRanges);
                        RecCalBefore.Read(xmlReader, fileVer);
                    }
                    else if ((xmlReader.Name == "CALIBRATION") && (xmlReader.IsStartElement()))
                    {
                        RecCalCalibration = new CAL_RECORD("CALIBRATION", nrOfRanges);
                        RecCalCalibration.Read(xmlReader, fileVer);
                    }
                    else if ((xmlReader.Name == "AFTER") && (xmlReader.IsStartElement()))
                    {
                        RecCalAfter = new CAL_RECORD("AFTER", nrOfRanges);
                        RecCalAfter.Read(xmlReader, fileVer);
                    }
                    // Steps past the node the last handler stopped on, which for a record is its
                    // end element.
                    xmlReader.Read();
                }
                
            }
            // Version one files carry no VER_DATE, because Write emits it only for version two.
            // The two-argument constructor leaves verify_Date null, so this gives VER_DATE,
            // VER_TIME and Update an empty object to use.
            if (fileVer == FILE_VERSION.VERSION_ONE)
            {
                verify_Date = new VER_DATE_TIME("VER_DATE", "", "");
            }
        }
    }
}
