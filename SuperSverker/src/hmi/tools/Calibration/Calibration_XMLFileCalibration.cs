/*
 * Keeps one calibration XML file per serial number under the SDMemory calibration folder and
 * exposes its parts through a FileRecord. The constructor either writes a fresh record built from
 * the calibration form, with empty date and time, or loads the existing file and rewrites it when
 * its version is not the latest. StoreToFile stamps the current date and time into the record and
 * saves it through WriteToXmlFile. That method writes a temporary _A copy, keeps the previous file
 * as _B and then renames _A into place. FileRecord writes and reads a root element holding
 * version, serial, date and record entries.
 */
using System;
using System.IO;
using System.Xml;

namespace SuperSverker.hmi.tools.Calibration
{
    public class XMLFileCalibration
    {
        /// <summary>
        /// Starts as the folder path and is reassigned in the constructor to the full file path;
        /// FileNameBase is built before that, so it holds folder plus serial without extension.
        /// </summary>
        private string CalibrationFile = "\\SDMemory\\Calibration\\";
        private string FileNameBase;
        private string SerialNumber;
        private FileRecord rec;
        private SverkerCalibrationForm parent;

        public XMLFileCalibration(string serial, SverkerCalibrationForm Parent)
        {
            SerialNumber = serial;
            parent = Parent;

            // For serial 123 this gives \SDMemory\Calibration\123, from which the main file
            // 123.XML and the rotation files 123_A.XML and 123_B.XML are named.
            FileNameBase = CalibrationFile + SerialNumber;

            if (!Directory.Exists(CalibrationFile))
            {
                Directory.CreateDirectory(CalibrationFile);
            }
            // From here CalibrationFile and FileNameBase + ".XML" name the same file, so the load
            // branch below reads the file that was just checked.
            CalibrationFile = CalibrationFile + SerialNumber + ".XML";

            // A missing file is written directly, not through the _A/_B rotation, and its record
            // has empty date and time, so CALIBRATION_SAVED stays false until StoreToFile runs.
            if (!File.Exists(CalibrationFile))
            {
                //Create file. Form is created with the current data
                createFile(parent, CalibrationFile, SerialNumber);
            }
            else
            {
                //Load calibration record
                CreateCalibrationRecordFromFile(FileNameBase+".XML", SerialNumber);
            }
        }

        //If either the calibration time or date is "", then it has never been calibrated before
        public Boolean CALIBRATION_SAVED
        {
            get
            {
                if (rec.CALIBRATION_DATE != "" &&
                    rec.CALIBRATION_TIME != "")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        //Get Calibration data from a record value
        public REC_ENTRY GET_REC_ENTRY(string name)
        {
            // rec is assigned on both constructor branches, so this lookup always has a record to
            // ask.
            return (rec.GET_REC_ENTRY(name));
        }

        //Get the calibration file name base
        public string CALIBRATION_FILE_NAME_BASE
        {
            get { return FileNameBase; }
        }

        //Get the calibration time
        public string CALIBRATION_TIME
        {
            get { return rec.CALIBRATION_TIME; }
        }

        //Get the calibration Date
        public string CALIBRATION_DATE
        {
            get { return rec.CALIBRATION_DATE; }
        }

        //Get the calibration serial number
        public string SERIAL_NUMBER
        {
            get { return rec.SERIAL_NUMBER; }
        }

        //Write to XML file
        private void WriteCalibrationToFile(string fileName)
        {
            // Flush and Close must complete here, because WriteToXmlFile renames this file right
            // after.
            XmlWriter wr = XmlWriter.Create(fileName);

            rec.Write(wr);

            wr.Flush();
            wr.Close();
        }

        //Create record from file
        private void CreateCalibrationRecordFromFile(string fileName, string serialNum)
        {
            StreamReader sr = new StreamReader(fileName);
            XmlTextReader xr = new XmlTextReader(sr);
            // Whitespace nodes are dropped, so FileRecord.Read meets only elements and text; with
            // no resolver, external references in the file are not fetched.
            xr.WhitespaceHandling = WhitespaceHandling.None;
            xr.XmlResolver = null;

            //Get current date/time for calibration
            DateTime date = CalibrationData.GetSystemDate();
            string currentDate = date.ToString("yyyy-MM-dd");
            string currentTime = date.ToString("HH-mm-ss");

            rec = new FileRecord();
            // Read returns false when the stored version is not the latest, including when no
            // FILE_VERSION element was found.
            Boolean goodVersion = rec.Read(xr);

            //Close file
            xr.Close();
            // Both readers are closed before any rewrite because WriteToXmlFile moves and deletes
            // this same file.
            sr.Close();

            //If calibrationfile is an old file then rewrite the file
            if (!goodVersion)
            {
                // Read has already raised the in-memory version to the latest, so this rewrite
                // stores the file in the current format.
                WriteToXmlFile();
            }
        }
        private void createFile(SverkerCalibrationForm parent, string name, string serialNum)
        {
            //Get current date/time for calibration
            DateTime date = CalibrationData.GetSystemDate();
            string currentDate = date.ToString("yyyy-MM-dd");
            string currentTime = date.ToString("HH-mm-ss");

            // The record entries come from the form's current values, while the empty date and
            // time mark the file as never calibrated.
            rec = new FileRecord(serialNum, "", "", parent);  //date is none because calibration hasn't happened yet

            //Write to file
            XmlWriter wr = XmlWriter.Create(name);

            rec.Write(wr);

            wr.Flush();
            wr.Close();
        }

        //Store data to file
        public void StoreToFile(CalibrationData data)
        {
            // Update stamps the current system date and time into the record and its entries
            // before the whole record is written out.
            rec.Update(data);
            WriteToXmlFile();
        }

        //Write to the xml file 
        public void WriteToXmlFile()
        {
            //Step1: Delete old _A.XML calibration file if it exists
            try
            {
                // After a full run the main file holds the new data, _B holds the previous main
                // file and _A no longer exists.
                if (File.Exists(FileNameBase + "_A.XML"))
                    File.Delete(FileNameBase + "_A.XML");
            }
            catch
            {
                MsgBox.Show("Failed to delete " + FileNameBase + "_A.XML", "ERROR");
            }

            //Setp2: Write new _A.XML calibration file
            try
            {
                // A failed write returns here and leaves the main file untouched, so the previous
                // calibration stays in place; failures in the later steps are only reported and
                // the sequence goes on.
                WriteCalibrationToFile(FileNameBase + "_A.XML");
            }
            catch
            {
                MsgBox.Show("Failed to write  " + FileNameBase + "_A.XML", "ERROR");
                return;
            }

            //Step3: Delete old _B.XML calibration file if it exists
            try
            {
                if (File.Exists(FileNameBase + "_B.XML"))
                    File.Delete(FileNameBase + "_B.XML");
            }
            catch
            {
                MsgBox.Show("Failed to delete " + FileNameBase + "_B.XML", "ERROR");
            }

            //Step4: Copy the XML to the new _B.XML
            try
            {
                // The previous main file becomes the backup; if _B could not be deleted in step 3
                // this move fails and the main file stays where it is.
                File.Move(FileNameBase + ".XML", FileNameBase + "_B.XML");
            }
            catch
            {
                MsgBox.Show("Failed to copy  " + FileNameBase + ".XML to " + FileNameBase + "_B.XML", "ERROR");

            }

            //Step5: Delete XML file
            try
            {
                // After a successful move the main file is already gone and File.Delete does
                // nothing for a missing file; when the move failed, this removes the old main file
                // so the rename below can succeed.
                File.Delete(FileNameBase + ".XML");
            }
            catch
            {
                MsgBox.Show("Failed to delete " + FileNameBase + ".XML", "ERROR");
            }

            //Step6: Write XML file
            try
            {
                File.Move(FileNameBase + "_A.XML", FileNameBase + ".XML");
            }
            catch
            {
                MsgBox.Show("Failed to copy  " + FileNameBase + "_A.XML to " + FileNameBase + ".XML", "ERROR");
            }

        }
    }

    //The format of the file 
    public class FileRecord
    {
        /// <summary>
        /// Name of the root element that Write emits and Read searches for.
        /// </summary>
        public const string Header = "SVERKER9000";

        private FILE_VERSION FileVersion;
        private SERIAL_NUM SerialNum;
        private CAL_DATE_TIME CalibrationDate;
        private CAL_RECORD_ENTRY_CONTAINER RecordContainer;

        /// <summary>
        /// The parts start as empty placeholders that Read replaces as it meets each element; any
        /// part absent from the file keeps its placeholder.
        /// </summary>
        public FileRecord() //CreateFromFile_Constructor
        {
            FileVersion = new FILE_VERSION();
            SerialNum = new SERIAL_NUM();
            CalibrationDate = new CAL_DATE_TIME();
            RecordContainer = new CAL_RECORD_ENTRY_CONTAINER();
        }
        public FileRecord(string serial, string currentDate, string currentTime, SverkerCalibrationForm parent)     //CreateFile_Constructor
        {
            FileVersion = new FILE_VERSION();
            SerialNum = new SERIAL_NUM(serial);
            CalibrationDate = new CAL_DATE_TIME("DATE", currentDate, currentTime);
            RecordContainer = new CAL_RECORD_ENTRY_CONTAINER(parent);
        }

        //Get Calibration data from a record value
        public REC_ENTRY GET_REC_ENTRY(string name)
        {
            return (RecordContainer.GET_REC_ENTRY(name));
        }

        //CALIBRATION_DATE
        public string CALIBRATION_DATE
        {
            get { return CalibrationDate.DATE; }
        }

        //CALIBRATION_TIME
        public string CALIBRATION_TIME
        {
            get { return CalibrationDate.TIME; }
        }

        //SERIAL_NUMBER
        public string SERIAL_NUMBER
        {
            get { return SerialNum.NUM; }
        }

        //Update the calibration record
        public void Update(CalibrationData data)
        {
            //Get current date/time for calibration
            DateTime date = CalibrationData.GetSystemDate();
            string currentDate = date.ToString("yyyy-MM-dd");
            string currentTime = date.ToString("HH-mm-ss");

            // One timestamp feeds both the header date and the record container, so both always
            // carry the same stamp.
            CalibrationDate.SetDateTime(currentDate, currentTime);
            RecordContainer.Update(data, currentDate, currentTime);
        }

        //Write calibration record to XML File
        public void Write(XmlWriter wr)
        {
            // The version is read once and passed to every part, so all parts are written in the
            // format of that same version.
            int version = FileVersion.VERSION;
            wr.WriteStartElement(FileRecord.Header);

            FileVersion.Write(wr);
            SerialNum.Write(wr, version);
            CalibrationDate.Write(wr, version);
            RecordContainer.Write(wr, version);

            wr.WriteEndElement();
        }

        //Read data from file
        public bool Read(XmlReader xmlReader)
        {
            // Stays -1 when no FILE_VERSION element is found, which the check at the end treats as
            // an outdated file.
            int version = -1;
            bool goodVersion = true;

            try
            {
                xmlReader.Read();
                while (!xmlReader.EOF)
                {
                    if (xmlReader.Name == FileRecord.Header && xmlReader.IsStartElement() == false)
                    {
                        break;
                    }

                    else if (xmlReader.Name == FileRecord.Header && xmlReader.IsStartElement() == true)
                    {
                        // Scans forward to the FILE_VERSION start element, skipping anything
                        // before it.
                        while (!xmlReader.EOF)
                        {
                            xmlReader.Read();
                            if (xmlReader.Name == "FILE_VERSION" && xmlReader.IsStartElement() == true)
                            {
                                FileVersion = new FILE_VERSION();
                                FileVersion.Read(xmlReader);
                                version = FileVersion.VERSION;
                                break;
                            }
                        }

                        // Only versions one and two can be parsed; any other value leaves the scan
                        // without reading serial, date or records.
                        if (version != FILE_VERSION.VERSION_ONE && version != FILE_VERSION.VERSION_TWO)
                            break;

                        // Reads SERIAL, DATE and RECORDS in whatever order they appear, up to the
                        // end of the file; each part's Read gets the version to pick its format.
                        while (!xmlReader.EOF)
                        {
                            xmlReader.Read();
                            if (xmlReader.Name == "SERIAL" && xmlReader.IsStartElement() == true)
                            {
                                SerialNum = new SERIAL_NUM();
                                SerialNum.Read(xmlReader, version);
                            }
                            if (xmlReader.Name == "DATE" && xmlReader.IsStartElement() == true)
                            {
                                CalibrationDate = new CAL_DATE_TIME();
                                CalibrationDate.Read(xmlReader, version);
                            }
                            if (xmlReader.Name == "RECORDS" && xmlReader.IsStartElement() == true)
                            {
                                RecordContainer = new CAL_RECORD_ENTRY_CONTAINER();
                                RecordContainer.Read(xmlReader, version);
                            }
                            if (xmlReader.EOF)
                            {
                                break;
                            }
                        }
                    }
                    xmlReader.Read();
                }

                // Any version other than the latest, including -1, raises the in-memory version to
                // the latest and returns false so the caller rewrites the file.
                if (version != FileVersion.LATEST_VERSION)
                {
                    FileVersion.SET_VERSION_TO_LATEST = FileVersion.LATEST_VERSION;
                    goodVersion = false;
                }
            }
            catch
            {
                // goodVersion is still true at every point that can throw, so a parse failure
                // returns true and triggers no rewrite.
                MsgBox.Show("Error parsing file calibration XML file", "ERROR");
            }

            return (goodVersion);
        }
    }
}
