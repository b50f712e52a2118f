/*
 * Serializes calibration metadata and records to and from XML: small classes each write one
 * element with string attributes and read them back from a reader already on that element, gated
 * by a file version number. FILE_VERSION holds that number, which callers pass into the other
 * Write and Read methods. CAL_DATE_TIME, SERIAL_NUM and the record container act for versions one
 * and two, while VER_DATE_TIME acts only for version two. CAL_RECORD_ENTRY_CONTAINER keeps ten
 * named REC_ENTRY objects, routes incoming calibration data to the matching one, and writes and
 * reads them in a fixed order inside a RECORDS element, so reading relies on the file holding them
 * in that same order.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using GardeRix;

namespace SuperSverker.hmi.tools.Calibration {
    /// <summary>
    /// Holds a date and a time as plain strings and stores them as two attributes on one element
    /// whose name is chosen at construction; the parameterless constructor uses DATE, and
    /// CAL_DATE_HD is not used inside this class.
    /// </summary>
    public class CAL_DATE_TIME {

        public const string DATE_HD = "DATE";
        public const string CAL_DATE_HD = "CAL_DATE";

        string Date_Hd;
        string Date = "Date"; //attribute name
        string Time = "Time";//attribute name
        string _date = ""; //value
        string _time = ""; //value
       
        public CAL_DATE_TIME() {
            Date_Hd = DATE_HD; 
        }
        public CAL_DATE_TIME(string hd_string, string date, string time) {
            Date_Hd= hd_string;
            _date = date;
            _time = time;
        }
        public string DATE { 
            get { return _date; } 
        }
        public string TIME { 
            get { return _time; } 
        }
        /// <summary>
        /// A null Date clears both values, and a null Time then clears the time and returns before
        /// anything is assigned, so SetDateTime("d", null) keeps the old date and empties the time,
        /// while SetDateTime(null, null) leaves both empty.
        /// </summary>
        public void SetDateTime(string Date, string Time) {
            if (Date == null) { _date = ""; _time = ""; }
            if (Time == null) { _time = ""; return; }
            _date = Date;
            _time = Time;
        }

        /// <summary>
        /// Writes nothing for any version other than one or two, for example -1 from a FILE_VERSION
        /// read without its attribute; otherwise it produces one element named by Date_Hd with Date
        /// and Time attributes.
        /// </summary>
        public void Write(XmlWriter wr, int fileVer) {
            if (fileVer == FILE_VERSION.VERSION_ONE || fileVer == FILE_VERSION.VERSION_TWO) {
                wr.WriteStartElement(Date_Hd);
                wr.WriteAttributeString(Date, _date);
                wr.WriteAttributeString(Time, _time);
                wr.WriteEndElement();
            }
        }

        /// <summary>
        /// Expects the reader to sit on this object's element already and does not check the
        /// element name. A missing attribute makes GetAttribute return null rather than throw, so
        /// the catch blocks only cover reader exceptions and a value can end up null.
        /// </summary>
        public void Read(XmlReader xmlReader, int fileVer) {
            if (fileVer == FILE_VERSION.VERSION_ONE || fileVer == FILE_VERSION.VERSION_TWO) {
                try {
                    _date = xmlReader.GetAttribute(Date);
                } catch { _date = ""; }
                try {
                    _time = xmlReader.GetAttribute(Time);
                } catch { _time = ""; }
                xmlReader.Read(); //read end element
            }
        }
    }

    /// <summary>
    /// Same layout as CAL_DATE_TIME but bound to version two only, so version-one files neither
    /// contain nor expect this element; with no parameterless constructor, the element name must
    /// always be supplied.
    /// </summary>
    public class VER_DATE_TIME {

        public const string VER_DATE_HD = "VER_DATE";

        string Date_Hd;
        string Date = "Date"; //attribute name
        string Time = "Time";//attribute name
        string _date = ""; //value
        string _time = ""; //value

        public VER_DATE_TIME(string hd_string, string date, string time) {
            Date_Hd = hd_string;
            _date = date;
            _time = time;
        }
        public string DATE {
            get { return _date; }
        }
        public string TIME {
            get { return _time; }
        }
        public void SetDateTime(string Date, string Time) {
            if (Date == null) { _date = ""; _time = ""; }
            if (Time == null) { _time = ""; return; }
            _date = Date;
            _time = Time;
        }

        public void Write(XmlWriter wr, int fileVer) {
            // Version one skips this element entirely, and Read mirrors the same check so the
            // reader is not advanced for version-one files.
            if (fileVer == FILE_VERSION.VERSION_TWO) {
                wr.WriteStartElement(Date_Hd);
                wr.WriteAttributeString(Date, _date);
                wr.WriteAttributeString(Time, _time);
                wr.WriteEndElement();
            }
        }

        public void Read(XmlReader xmlReader, int fileVer) {
            if (fileVer == FILE_VERSION.VERSION_TWO) {
                try {
                    _date = xmlReader.GetAttribute(Date);
                } catch { _date = ""; }
                try {
                    _time = xmlReader.GetAttribute(Time);
                } catch { _time = ""; }
                xmlReader.Read(); //read end element
            }
        }
    }

    /// <summary>
    /// Stores one serial number string as the Num attribute of a SERIAL element, for versions one
    /// and two.
    /// </summary>
    public class SERIAL_NUM {

        public const string SerialNum_Hd = "SERIAL";

        string Num = "Num"; //attribute name
        string _serial = ""; //value

        public SERIAL_NUM() { }
        public SERIAL_NUM(string num) {
            _serial = num;
        }

        public string NUM { get { return _serial; } }

        public void Write(XmlWriter wr, int fileVersion) {
            if (fileVersion == FILE_VERSION.VERSION_ONE || fileVersion == FILE_VERSION.VERSION_TWO) // the actual thing that does the writing to the xml file.
            {
                wr.WriteStartElement(SerialNum_Hd);
                wr.WriteAttributeString(Num, _serial);
                wr.WriteEndElement();
            }
        }


        /// <summary>
        /// Same pattern as the date classes: read the attribute from the current element, fall back
        /// to an empty string only if the reader throws, then advance the reader once.
        /// </summary>
        public void Read(XmlReader xmlReader, int fileVer) {
            if ((fileVer == FILE_VERSION.VERSION_ONE) || (fileVer == FILE_VERSION.VERSION_TWO)) {
                try {
                    _serial = xmlReader.GetAttribute(Num);
                } catch { _serial = ""; }
                xmlReader.Read(); //read end element
            }
        }

    }

    /// <summary>
    /// Carries the format number that decides what the other classes write and read; a new instance
    /// defaults to version two, which is also the value LATEST_VERSION reports.
    /// </summary>
    public class FILE_VERSION {
        public const int VERSION_ONE = 1;
        public const int VERSION_TWO = 2;
        public const string FileVersion_Hd = "FILE_VERSION";

        int theVersion;
        public int VERSION { get { return theVersion; } }
        public int LATEST_VERSION { get { return latestVersion; } }
        /// <summary>
        /// Despite its name this setter stores whatever number it is given, not necessarily the
        /// latest, and keeps the string copy used by Write in step with it.
        /// </summary>
        public int SET_VERSION_TO_LATEST { set { theVersion = value; _version = Convert.ToString(theVersion); } }

        string Version= "Version"; //attribute name
        string _version= ""; //value
        int latestVersion = VERSION_TWO;

        public FILE_VERSION() {
            theVersion = VERSION_TWO;
            _version = Convert.ToString(theVersion);
        }


        public void Write(XmlWriter wr) // the actual thing that does the writing to the xml file.
        {
            // The version element itself has no version check, since its value is what decides the
            // checks elsewhere.
            wr.WriteStartElement(FileVersion_Hd);
            wr.WriteAttributeString(Version, _version); 
            wr.WriteEndElement();
        }


        /// <summary>
        /// Unlike the other Read methods, this one does not advance the reader afterwards. A
        /// Version attribute of "1" gives 1; a missing attribute gives -1, which matches neither
        /// constant, so every version-gated Write and Read then does nothing.
        /// </summary>
        public void Read(XmlReader xmlReader) {
            try {
                _version = xmlReader.GetAttribute(Version);
            } catch { _version = null; }

            if (_version != null) {
                theVersion = Convert.ToInt32(_version);
            } else {
                theVersion = -1;
            }
        }
    }

    /// <summary>
    /// Groups the ten calibration record entries; each REC_ENTRY is made with a channel name and a
    /// second label (U1 to U4, I1 to I3, or the name repeated).
    /// </summary>
    public class CAL_RECORD_ENTRY_CONTAINER {

        public const string Record_Hd= "RECORDS";

        REC_ENTRY VG1_Entry;
        REC_ENTRY VG2_Entry;
        REC_ENTRY VG3_Entry;
        REC_ENTRY VG4_Entry;
        REC_ENTRY CG1_Entry;
        REC_ENTRY CG2_Entry;
        REC_ENTRY CG3_Entry;
        REC_ENTRY VM_Entry;
        REC_ENTRY AM_LOW_Range_Entry;
        REC_ENTRY AM_HI_Range_Entry;

        /// <summary>
        /// Binds each entry to the matching data object of the calibration form, whereas the
        /// parameterless constructor below makes entries without one.
        /// </summary>
        public CAL_RECORD_ENTRY_CONTAINER(SverkerCalibrationForm parent) {
            VG1_Entry = new REC_ENTRY("VG1", "U1", parent.vg1Data);
            VG2_Entry = new REC_ENTRY("VG2", "U2", parent.vg2Data);
            VG3_Entry = new REC_ENTRY("VG3", "U3", parent.vg3Data);
            VG4_Entry = new REC_ENTRY("VG4", "U4", parent.vg4Data);
            CG1_Entry = new REC_ENTRY("CG1", "I1", parent.cg1Data);
            CG2_Entry = new REC_ENTRY("CG2", "I2", parent.cg2Data);
            CG3_Entry = new REC_ENTRY("CG3", "I3", parent.cg3Data);
            VM_Entry = new REC_ENTRY("VM", "VM", parent.ioVMData);
            AM_LOW_Range_Entry = new REC_ENTRY("AM_LOW_RANGE", "AM_LOW_RANGE", parent.ioAMLowRangeData);
            AM_HI_Range_Entry = new REC_ENTRY("AM_HI_RANGE", "AM_HI_RANGE", parent.ioAMHiRangeData);
        }
        public CAL_RECORD_ENTRY_CONTAINER() {
            VG1_Entry = new REC_ENTRY("VG1", "U1");
            VG2_Entry = new REC_ENTRY("VG2", "U2");
            VG3_Entry = new REC_ENTRY("VG3", "U3");
            VG4_Entry = new REC_ENTRY("VG4", "U4");
            CG1_Entry = new REC_ENTRY("CG1", "I1");
            CG2_Entry = new REC_ENTRY("CG2", "I2");
            CG3_Entry = new REC_ENTRY("CG3", "I3");
            VM_Entry = new REC_ENTRY("VM", "VM");
            AM_LOW_Range_Entry = new REC_ENTRY("AM_LOW_RANGE", "AM_LOW_RANGE");
            AM_HI_Range_Entry = new REC_ENTRY("AM_HI_RANGE", "AM_HI_RANGE");
        }

        /// <summary>
        /// Looks an entry up by exact, case-sensitive name; any other string returns null, and a
        /// null name throws because Equals is called on it.
        /// </summary>
        public REC_ENTRY GET_REC_ENTRY(string name) {
            if (name.Equals("VG1")) {
                return VG1_Entry;
            } else if (name.Equals("VG2")) {
                return VG2_Entry;
            } else if (name.Equals("VG3")) {
                return VG3_Entry;
            }else if (name.Equals("VG4")) {
                return VG4_Entry;
            } else if (name.Equals("CG1")) {
                return CG1_Entry;
            } else if (name.Equals("CG2")) {
                return CG2_Entry;
            } else if (name.Equals("CG3")) {
                return CG3_Entry;
            } else if (name.Equals("VM")) {
                return VM_Entry;
            } else if (name.Equals("AM_LOW_RANGE")) {
                return AM_LOW_Range_Entry;
            } else if (name.Equals("AM_HI_RANGE")) {
                return AM_HI_Range_Entry;
            }
            return null;
        }

     
        /// <summary>
        /// Chooses the target entry first by the runtime type of data, then for VG and CG data by
        /// comparing data.NAME with each entry's NAME; a name matching no entry of its group, or a
        /// type outside the five handled, shows an error box and updates nothing.
        /// </summary>
        public void Update(CalibrationData data, string date, string time) {
            if(data is VG_CalibrationData){
                if (data.NAME.Equals(VG1_Entry.NAME)) {
                    VG1_Entry.Update(data, date, time);
                } else if (data.NAME.Equals(VG2_Entry.NAME)) {
                    VG2_Entry.Update(data, date, time);
                } else if (data.NAME.Equals(VG3_Entry.NAME)) {
                    VG3_Entry.Update(data, date, time);
                }else if (data.NAME.Equals(VG4_Entry.NAME)) {
                    VG4_Entry.Update(data, date, time);
                } else {
                    MsgBox.Show("ERROR: " +data.NAME+" not found", "CAL_RECORD_ENTRY_CONTAINER.Update");
                }
            }else if( data is CG_CalibrationData){
                if (data.NAME.Equals(CG1_Entry.NAME)) {
                    CG1_Entry.Update(data, date, time);
                } else if (data.NAME.Equals(CG2_Entry.NAME)) {
                    CG2_Entry.Update(data, date, time);
                } else if (data.NAME.Equals(CG3_Entry.NAME)) {
                    CG3_Entry.Update(data, date, time);
                } else {
                    MsgBox.Show("ERROR: " + data.NAME + " not found", "CAL_RECORD_ENTRY_CONTAINER.Update");
                }
            }else if(data is IO_VM_CalibrationData){
                // VM and the two AM ranges have one entry each, so their names are not compared.
                VM_Entry.Update(data, date, time);
            }else if(data is IO_AM_LowRange_CalibrationData){
                AM_LOW_Range_Entry.Update(data, date, time);
            }else if(data is IO_AM_HiRange_CalibrationData){
                AM_HI_Range_Entry.Update(data, date, time);
            }else{
                MsgBox.Show("calibration data is of unknown type", "CAL_RECORD_ENTRY_CONTAINER.Update");
            }

        }

        /// <summary>
        /// Entries are written in a fixed order inside RECORDS, and Read consumes them by position
        /// in the same order, so reordering one list without the other moves data between channels.
        /// </summary>
        public void Write(XmlWriter wr, int fileVer) {
            if (fileVer == FILE_VERSION.VERSION_ONE || fileVer == FILE_VERSION.VERSION_TWO) {
                wr.WriteStartElement(Record_Hd);
                VG1_Entry.Write(wr, fileVer);
                VG2_Entry.Write(wr, fileVer);
                VG3_Entry.Write(wr, fileVer);
                VG4_Entry.Write(wr, fileVer);
                CG1_Entry.Write(wr, fileVer);
                CG2_Entry.Write(wr, fileVer);
                CG3_Entry.Write(wr, fileVer);
                VM_Entry.Write(wr, fileVer);
                AM_LOW_Range_Entry.Write(wr, fileVer);
                AM_HI_Range_Entry.Write(wr, fileVer);
                wr.WriteEndElement();
            }
        }

        /// <summary>
        /// Replaces every entry with a new one made without form data before reading, so after a
        /// load the entries no longer refer to the form's data objects given to the first
        /// constructor. Nothing here checks or reads past the opening RECORDS element.
        /// </summary>
        public void Read(XmlReader xmlReader, int fileVer) {
            if (fileVer == FILE_VERSION.VERSION_ONE || fileVer == FILE_VERSION.VERSION_TWO) {
                VG1_Entry = new REC_ENTRY("VG1", "U1");
                VG1_Entry.Read(xmlReader, fileVer);
                VG2_Entry = new REC_ENTRY("VG2", "U2");
                VG2_Entry.Read(xmlReader, fileVer);
                VG3_Entry = new REC_ENTRY("VG3", "U3");
                VG3_Entry.Read(xmlReader, fileVer);
                VG4_Entry = new REC_ENTRY("VG4", "U4");
                VG4_Entry.Read(xmlReader, fileVer);
                CG1_Entry = new REC_ENTRY("CG1", "I1");
                CG1_Entry.Read(xmlReader, fileVer);
                CG2_Entry = new REC_ENTRY("CG2", "I2");
                CG2_Entry.Read(xmlReader, fileVer);
                CG3_Entry = new REC_ENTRY("CG3", "I3");
                CG3_Entry.Read(xmlReader, fileVer);
                VM_Entry = new REC_ENTRY("VM", "VM");
                VM_Entry.Read(xmlReader, fileVer);
                AM_LOW_Range_Entry = new REC_ENTRY("AM_LOW_RANGE", "AM_LOW_RANGE");
                AM_LOW_Range_Entry.Read(xmlReader, fileVer);
                AM_HI_Range_Entry = new REC_ENTRY("AM_HI_RANGE", "AM_HI_RANGE");
                AM_HI_Range_Entry.Read(xmlReader, fileVer);
                xmlReader.Read(); //read end element
            }
        }
    }
}
