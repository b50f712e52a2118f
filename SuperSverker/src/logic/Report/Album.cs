/*
 * Stores test recordings as albums on disk. Each album lives in a folder named by its head's Id
 * under AlbumMgr.AlbumDirectory, with the head in Head.s9 and each recording in a file named by
 * its Nr with the .s9r extension. Deleting renames a recording to .~9r, and the loaders then skip
 * it because they read only .s9r files. An album can also be exported to, or read from, one file
 * whose TESTFILE section holds the head, a serial number, the license hash, a feature list and a
 * scrambled watermark, followed by the recordings. AlbumHead keeps the album's identity and
 * counters, sorts newest first, and can load and delete recordings on its own.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Collections.Generic;
using BulkParser;


namespace SuperSverker.logic.Report
{
    /// <summary>
    /// A container for recordings
    /// </summary>
    public class Album : DynamicList<Recording>
    {
        /// <summary>
        /// The folder of this album's recording files; only the Album(AlbumHead) constructor
        /// assigns it, and Delete builds its file paths from it.
        /// </summary>
        private string albumDir;

        private string _fileName;

        private List<Recording> _recLst;//efter implicit laddning

        /// <summary>
        /// Set only by the constructors; StorageDir, the indexer and albumDir all take their folder
        /// from its Id.
        /// </summary>
        public AlbumHead Head { get; private set; }

        /// <summary>
        /// Creates an empty album
        /// </summary>
        public Album()
        {
            // A new head brings a fresh GUID Id and the current time as Created, so each new empty
            // album gets its own folder name.
            Head = new AlbumHead();
        }

        public Album(AlbumHead ah)
        {
            Head = ah;
            albumDir = AlbumMgr.AlbumDirectory + @"\" + ah.Id;
        }


        public Album(string fileName)
            : this()
        {
            // this() has already created a new head, and Load fills it from the file's TESTFILE
            // section. If LoadSubSection returns null, that new head is kept and no recordings are
            // read.
            _fileName = fileName;
            FileSection file = new FileSection(fileName);
            Load(file);
        }


        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        /// <summary>
        /// Used when a loaded recording contains unknown instruments
        /// </summary>
        public void AddExistingRecording(Recording rec)
        {
			// When the head has no instrument list, only the recording is added.
			if (Head.InstrumentList != null)
				Head.InstrumentList.Add(rec.Instrument);
            base.Add(rec);
        }

        public void Delete(int index)
        {
            // Head.StoredRecordings is an int?, so when it is null this comparison is false and
            // deletion continues; a negative index also passes this check.
            if (index >= Head.StoredRecordings)
                return;
            // This lookup runs before the try block, so an index the list rejects throws to the
            // caller.
            string nr = this[index].Nr.ToString();
            try
            {
                // The rename happens first, so a failed move, such as a missing file or an
                // existing .~9r with the same number, leaves the list and the head unchanged. The
                // .~9r name keeps the file out of every .s9r scan.
                File.Move(albumDir + @"\" + nr + ".s9r",
                    albumDir + @"\" + nr + ".~9r");
                base.Delete(index);
                Head.StoredRecordings -= 1;
                SaveHead();
            }
            catch (Exception e)
            {
                // Any exception ends the delete here and does not reach the caller.
                string s = e.Message;
                s += Environment.NewLine + e.ToString();
            }
        }

        /// <summary>
        /// Recomputed on each use from the current Head.Id.
        /// </summary>
        private string StorageDir { get { return AlbumMgr.AlbumDirectory + @"\" + Head.Id; } }

        public void SaveHead()
        {
            // The same Load and TransferItem calls that read a head are applied to a new
            // FileSection, which is then saved as Head.s9 in StorageDir.
            FileSection head = new FileSection();
            this.Head.Load(head);
            head.Save(StorageDir + @"\" + "Head.s9");
        }

        public void Save()
        {
            // Writes the head first, then one file per recording in the base list, named by its Nr
            // and holding a TEST section; for example, recording 12 goes to 12.s9r.
            SaveHead();
            foreach (Recording rec in this)
            {
                FileSection f = new FileSection();
                Section test = f.CreateSubSection("TEST");
                rec.Transfer(test);
                f.Save(StorageDir + @"\" + rec.Nr + ".s9r");
            }
        }

        public void Save(string filename)
        {
            // Builds the whole album in memory through LoadExport and writes it as one file.
            FileSection file = new FileSection();
            LoadExport(file);
            file.Save(filename);
        }

        /// <summary>
        /// Create an export-file
        /// </summary>
        private void LoadExport(Section sec)
        {
            Section trp = sec.LoadSubSection("TESTFILE", true);
            if (trp != null)
            {
                string s = "";

                string signedHash = "";
                string featureList = "";
                Utilities.GetLicenseSignedHashAndFeatureList(ref signedHash, ref featureList);

                // The head's export fields are set before Head.LoadExport runs, so the export
                // carries the current serial number, signed hash, feature list and watermark.
                Head.SerialNo = Utilities.GetSystemSerialNumber();
                Head.SignedHash = signedHash;
                Head.FeatureList = featureList;

                // The watermark input is the serial number, "@", Created and "/", followed by the
                // instrument names joined with "+". For example, serial S with instruments A and B
                // gives "S@" + Created + "/A+B", which Scramble turns into WM.
                s = Head.SerialNo + "@" + Head.Created + "/";
                
                for (int i = 0; i < Head.InstrumentList.Count(); i++)
                {
                    string name = Head.InstrumentList[i];
                    s += name;
                    if (i + 1 < Head.InstrumentList.Count())
                        s += "+";
                }

                Head.WM = Utilities.Scramble(s);
                Head.LoadExport(trp);

                // The recordings follow in the same TESTFILE section, each under the TEST label.
                Transfer(trp, "TEST");
            }
        }

        private void Load(Section sec)
        {
            // Reads the layout LoadExport writes: the head and its four export items, then the
            // recordings under TEST.
            Section trp = sec.LoadSubSection("TESTFILE", true);
            if (trp != null)
            {
                Head.LoadExport(trp);
                Transfer(trp, "TEST");
            }
        }

        private void UpdateRecordingCounters()
        {
            // Takes the Nr of the last list entry, or 0 for an empty album, so it depends on the
            // list being in Nr order; Nr.Value throws if that Nr is null.
            int lastRec = 0;
            if (Count > 0)
                lastRec = this[Count - 1].Nr.Value;
            Head.UpdateRecordingCounter(Count, lastRec);
        }

        /// <summary>
        /// Counts the in-memory list; Head.StoredRecordings is a separate count that is kept in the
        /// head file.
        /// </summary>
        public int StoredRecordings 
        {
            get
            {
                return Count;
            }
        }

        /// <summary>
        /// Hides the base indexer with new, so it runs only through an Album-typed reference. On
        /// first access it scans the album folder for .s9r files that have a TEST section,
        /// comparing the extension in lower case so .S9R counts, and sorts them into _recLst. The
        /// element returned comes from the base list.
        /// </summary>
        public new Recording this[int index]
        {
            get
            {
                if (_recLst == null)
                {
                    _recLst = new List<Recording>();
                    string dir = AlbumMgr.AlbumDirectory + @"\" + Head.Id;
                    foreach (var f in Directory.GetFiles(dir))
                    {
                        if (Path.GetExtension(f).ToLower().Equals(".s9r"))
                        {
                            FileSection fs = new FileSection(f);
                            Section sec = fs.GetSection("TEST");
                            if (sec != null)
                            {
                                Recording r = new Recording();
                                r.Transfer(sec);
                                _recLst.Add(r);
                            }
                        }
                    }
                    _recLst.Sort();
                }
                return base[index];
            }
        }



    }

    /// <summary>
    /// Special attributes for a library of test results
    /// </summary>
    public class AlbumHead: IComparable
    {
        public string Id;
        public string Created;
        public string Name;//Albumname.
        public int? RecordingCounter;
        public int? StoredRecordings;//The number of stored recordings.
        public string IdLabel1,IdLabel2,IdLabel3,IdLabel4;
		public string IdText1, IdText2, IdText3, IdText4;
        public string srcAlbum;
        public string SerialNo;
        public string SignedHash;
        public string FeatureList;
        public string WM;
        public List<String> InstrumentList;
        private List<Recording> _recLst;//efter implicit laddning

		/// <summary>
		/// Null texts compare as empty strings in CompareTo.
		/// </summary>
		private string ID_VAL1 { get { return IdText1 == null ? "" : IdText1; } }
		private string ID_VAL2 { get { return IdText2 == null ? "" : IdText2; } }
		private string ID_VAL3 { get { return IdText3 == null ? "" : IdText3; } }
		private string ID_VAL4 { get { return IdText4 == null ? "" : IdText4; } }

        public AlbumHead()
        {
            Id = Guid.NewGuid().ToString();
            // The sortable "s" format (yyyy-MM-ddTHH:mm:ss) makes string order match time order,
            // which CompareTo depends on.
            Created = string.Format("{0:s}", DateTime.Now);
            RecordingCounter = 0;
            StoredRecordings = 0;
            IdText1 = ""; IdText2 = ""; IdText3 = ""; IdText4 = "";
			IdLabel1 = ""; IdLabel2 = ""; IdLabel3 = ""; IdLabel4 = "";
         }

        public AlbumHead(string fileName)
        {
			// No Id or Created value is generated here; they come only from the file's HEAD
			// section.
			IdText1 = ""; IdText2 = ""; IdText3 = ""; IdText4 = "";
			IdLabel1 = ""; IdLabel2 = ""; IdLabel3 = ""; IdLabel4 = "";
            FileSection file = new FileSection(fileName);
            // HEAD is looked up at the top level of this file, not under TESTFILE as in an export.
            Load(file);
        }

        public void LoadExport(Section sec)
        {
            // Reads the normal head items through Load, then the four items that only an export
            // carries.
            Section album = Load(sec);
            if (album == null) 
                throw new Exception("Unknown format");
            album.TransferItem("SERIAL_NO", ref SerialNo);
            album.TransferItem("WATERMARK", ref WM);
            album.TransferItem("SIGNED_HASH", ref SignedHash);
            album.TransferItem("FEATURE_LIST", ref FeatureList);
        }

        public Section Load(Section sec)
        {
            Section album = sec.LoadSubSection("HEAD");
            // Any section without HEAD is rejected with Unknown format.
            if (album == null)
                throw new Exception("Unknown format");

            album.TransferItem("ID", ref Id);
            album.TransferItem("CREATED", ref Created);
            album.TransferItem("NAME", ref Name);

            album.TransferItem("IDLABEL1", ref IdLabel1);
            album.TransferItem("IDTEXT1", ref IdText1);
            album.TransferItem("IDLABEL2", ref IdLabel2);
            album.TransferItem("IDTEXT2", ref IdText2);
            album.TransferItem("IDLABEL3", ref IdLabel3);
            album.TransferItem("IDTEXT3", ref IdText3);
            album.TransferItem("IDLABEL4", ref IdLabel4);
            album.TransferItem("IDTEXT4", ref IdText4);

            album.TransferItem("REC_COUNT", ref RecordingCounter);
            album.TransferItem("REC_STORED", ref StoredRecordings);

            return album;
        }

        /// <summary>
        /// StoredRecordings always takes the given count, while RecordingCounter only grows: a
        /// counter of 7 with last Nr 5 stays 7, and with last Nr 9 it becomes 9. A null counter
        /// compares as false and stays null.
        /// </summary>
        public void UpdateRecordingCounter(int storedRecordings, int lastRecordingNr)
        {
            StoredRecordings = storedRecordings;
            if (RecordingCounter < lastRecordingNr)
                RecordingCounter = lastRecordingNr;
        }

        public Recording this[int index]
        {
            get
            {
                // Loads on first access in the same way as Album's indexer but returns from its
                // own sorted _recLst, so files added to the folder later are not seen. A missing
                // album folder makes Directory.GetFiles throw.
                if (_recLst == null)
                {
                    _recLst = new List<Recording>();
                    string dir = AlbumMgr.AlbumDirectory + @"\" + Id;
                    foreach (var f in Directory.GetFiles(dir))
                    {
                        if (Path.GetExtension(f).ToLower().Equals(".s9r"))
                        {
                            FileSection fs = new FileSection(f);
                            Section sec = fs.GetSection("TEST");
                            if (sec != null)
                            {
                                Recording r = new Recording();
                                r.Transfer(sec);
                                _recLst.Add(r);
                            }
                        }
                    }
                    _recLst.Sort();
                }
                return _recLst[index];
            }
        }

        public void Delete(int index)
        {
            // Does nothing until the indexer has loaded _recLst. The index lookup runs before the
            // try block, so an index outside the list throws to the caller, while a failed rename
            // is swallowed and leaves everything unchanged.
            if (_recLst != null)
            {
                string albumDir = AlbumMgr.AlbumDirectory + @"\" + Id;
                string fileName = _recLst[index].Nr.ToString();
                try
                {
                    File.Move(albumDir + @"\" + fileName + ".s9r",
                        albumDir + @"\" + fileName + ".~9r");
                    _recLst.RemoveAt(index);
                    StoredRecordings -= 1;
                    // Saved through AlbumMgr rather than Album.SaveHead; a null StoredRecordings
                    // stays null after the decrement.
                    AlbumMgr.SaveAlbumHead(this);
                }
                catch (Exception)
                {
                }
            }
        }

        public String CombinedID
        {
            get
            {
                // The texts are trimmed and joined with single spaces even when they are empty, so
                // A with three blank texts gives A followed by three spaces.
                return IdText1.Trim() + " " + IdText2.Trim() + " " + IdText3.Trim() + " " + IdText4.Trim();
            }
        }

        /// <summary>
        /// Created is compared in reverse (the other head against this one), so sorting puts newer
        /// albums first, and ties fall back to the four ID texts in ascending order. An argument
        /// that is not an AlbumHead makes the cast throw.
        /// </summary>
        public int CompareTo(object obj)
        {
            int retval = 0;
            AlbumHead ah = (AlbumHead)obj;

			if ((retval = ah.Created.CompareTo(this.Created)) == 0)
				if ((retval = ID_VAL1.CompareTo(ah.ID_VAL1)) == 0)
					if ((retval = ID_VAL2.CompareTo(ah.ID_VAL2)) == 0)
						if ((retval = ID_VAL3.CompareTo(ah.ID_VAL3)) == 0)
							retval = ID_VAL4.CompareTo(ah.ID_VAL4);
            
            return retval;
        }
    }
}
