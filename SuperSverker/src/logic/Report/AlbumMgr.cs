/*
 * Manages the album store for test recordings. Each album lives in a subdirectory of
 * AlbumDirectory named by its Id, holding Head.s9 and one numbered record file per recording.
 * Initialize must run first: it starts a background AlbumLoader and creates three empty slots, of
 * which slot 0 is Storage and slot 1 is Reference. Collection and USBCollection block with a
 * progress box until their loader finishes, then cache and sort the result, and index-based
 * methods address entries in those caches. Deleting an album renames its directory with a '~'
 * prefix, which AlbumLoader later purges.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Text;
using BulkParser;
using System.IO;
using SuperSverker.hmi;
using SuperSverker.hmi.tools;
using System.Windows.Forms;
using Languages;
using T = Languages.Translate;

namespace SuperSverker.logic.Report
{
    public static class AlbumMgr
    {
        // IO
        public const string RecExt = ".s9r";
        /// <summary>
        /// Files with this extension are treated as deleted records; AlbumLoader removes ones older
        /// than seven days.
        /// </summary>
        public const string DelRecExt = ".~9r";
        public const string HeadExt = ".s9";
        /// <summary>
        /// Extension of single-file albums, used both for export and for scanning the USB report
        /// path.
        /// </summary>
        public const string AlbumExt = ".s9a";

        public static AlbumHead PrevAlbumHead;
        public static string PrevTestName;
        public static string PrevTestComment;

        enum AlbumSlot
        {
            STORAGE, REFERENCE, SELECTED
        }

        #region Test Cycle

        /// <summary>
        /// Slot 0 backs Storage and slot 1 backs Reference; a null entry means that slot is empty.
        /// </summary>
        private static List<Album> _loadedAlbum; // Non persistent until saved
        /// <summary>
        /// Must run before Collection, Storage or Reference are used. The loader begins scanning at
        /// once on its own thread.
        /// </summary>
        public static void Initialize()
        {
            AlbumLoader = new AlbumLoader(AlbumDirectory, AlbumLoader.Mode.Head);
            _loadedAlbum = new List<Album>(3) { null, null, null };
        }

        public static string AlbumDirectory
        {
            // To avoid possible sync issues, it's creation is made here
            get
            {
                // The directory is created on each read if it is missing. A failed creation is
                // swallowed, so the returned path may not exist and later file calls will then
                // throw.
                string p = "\\SDMemory\\Album";
                if (!Directory.Exists(p))
                {
                    try
                    {
                        Directory.CreateDirectory(p);
                    }
                    catch (Exception) { }
                }
                return p;
            }
        }

        /// <summary>
        /// The only Recording on test is that one in the Storage album at the moment.
        /// </summary>
        public static Recording LoadedRecording
        {
            get; set;
        }

        #endregion Test Cycle

        #region Directory browsing

        private static AlbumLoader AlbumLoader;
        private static List<AlbumHead> _collection;

        /// <summary>
        /// All albums in directory are loaded except those part of the reference and/or storage slot.
        /// </summary>
        public static List<AlbumHead> Collection
        {
            // Queue loading in a worker thread to avoid long delays.
            // Simulate progress in main thread to avoid ugly waiting.
            // Also always use lock() to make sure everything stays in a safe state.
            get
            {
                // Cached after the first read. Later additions and removals edit _collection
                // directly, and the directory is not rescanned.
                if (_collection == null)
                {
                    if (!AlbumLoader.Loaded())
                    {
                        InfoBox ib = new InfoBox(T.T("Report direcory scanned"), T.T("Please Wait"));
                        ib.Show();
                        ib.Update();
                        // t rises by 10 every 250 ms, so the progress bar cycles through 10..90,0
                        // every 2.5 s. The count text refreshes when t is divisible by both 10 and
                        // 12, i.e. at t = 60, 120 and so on, about every 1.5 s.
                        int t = 0;
                        while (!AlbumLoader.Loaded())
                        {
                            t += 10;
                            ib.Progress(t % 100);
                            Thread.Sleep(250);
                            if ((t % 12) == 0)
                            {
                                ib.InfoText(2, T.T("Reports scanned:") + " " + AlbumLoader.FilesRead);
                                ib.Update();
                            }
                        }
                        ib.Close();
                    }
                    // Takes the loader's own list, so the cache and the loader share one list.
                    // Sort uses AlbumHead's default comparison.
                    _collection = AlbumLoader.Collection;
                    _collection.Sort();
                }
                return _collection;
            }
        }

        /// <summary>
        /// Builds a file name from the non-empty Id texts, trimmed, joined by '-' and with path
        /// separators, dots, colons, wildcards and invalid path characters replaced. For example,
        /// 'Sub/A' and 'T1.2' give 'Sub-A-T1_2', and with no usable text a fixed default name is
        /// used. It then tries name, name(2), name(3) and so on up to name(998), and writes both
        /// files at the first candidate where neither the album file nor the .csv exists. If all
        /// candidates exist, nothing is written, and any exception is swallowed.
        /// </summary>
        public static void ExportAlbum(int ix, string path)
        {
            // ix indexes the sorted cache, so Collection must have been read first for _collection
            // to be non-null.
            AlbumHead ah = _collection[ix];
            try
            {
                string newname = "";

                string[] parts = { ah.IdText1, ah.IdText2, ah.IdText3, ah.IdText4 };
                for (int i = 0; i < parts.Length; i++)
                {
                    if (parts[i] != null && parts[i].Length > 0)
                    {
                        string tmp = parts[i].Trim();
                        tmp = tmp.Replace('\\', '_');
                        tmp = tmp.Replace('/', '-');
                        tmp = tmp.Replace('.', '_');
                        tmp = tmp.Replace(':', '_');
                        tmp = tmp.Replace('?', '_');
                        tmp = tmp.Replace('*', '_');
                        int irc;
                        // Repeats until no invalid path character is left; each pass replaces
                        // every occurrence of the first one found.
                        while ((irc = tmp.IndexOfAny(Path.GetInvalidPathChars())) > -1)
                            tmp = tmp.Replace(tmp[irc], '_');
                        if (newname.Length > 0) newname += "-";
                        newname += tmp;
                    }
                }
                if (newname.Length == 0)
                    newname = "TestFile";
                string candidate = path + "\\" + newname;
                for (int i = 1; i < 999; i++)
                {
                    if (!System.IO.File.Exists(candidate + AlbumMgr.AlbumExt) &&
                        !System.IO.File.Exists(candidate + ".csv"))
                    {
                        WriteExportAlbum(ah, candidate);
                        break;
                    }
                    candidate = path + "\\" + newname +
                    "(" + (i + 1) + ")";
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Copies a text file line by line. The reader detects a byte-order mark and otherwise uses
        /// the system default encoding.
        /// </summary>
        private static void CopyText(TextWriter tw, string srcFile)
        {
            TextReader tr = new StreamReader(srcFile, System.Text.Encoding.Default, true);
            string line;
            while ((line = tr.ReadLine()) != null)
            {
                tw.WriteLine(line);
            }
        }

        /// <summary>
        /// Turns tabs into spaces so a value cannot split a tab-separated row.
        /// </summary>
        private static string tsString(string src)
        {
            return src.Replace('\t', ' ');
        }

        /// <summary>
        /// Loads the album's recordings from its store directory and saves them as one album file.
        /// It then writes a UTF-16 tab-separated text file containing the creation stamp, the four
        /// label/text pairs and each recording with a result, timer, VAM or event data. Signature
        /// lines are added only if at least one recording was written. Any failure shows a message
        /// naming the first Id text, and the writer is closed afterwards either way.
        /// </summary>
        private static void WriteExportAlbum(AlbumHead ah, string fname)
        {
            string ffname = fname + AlbumMgr.AlbumExt;
            string tname = fname + ".csv";
            TextWriter tw = null;
            try
            {
                Album a = new Album(ah);
                // Cleared before the recordings load, so the exported head starts with an empty
                // instrument list.
                ah.InstrumentList = new List<string>();
                LoadAlbumRecordings(a);
                // Copies the loaded count into the head so the saved album states how many
                // recordings were actually loaded.
                a.Head.StoredRecordings = a.StoredRecordings;
                a.Save(ffname);
                tw = new StreamWriter(tname, false, System.Text.Encoding.Unicode);
                tw.WriteLine(ah.Created);
                tw.WriteLine();
                tw.WriteLine(ah.IdLabel1 + "\t" + ah.IdText1);
                tw.WriteLine(ah.IdLabel2 + "\t" + ah.IdText2);
                tw.WriteLine(ah.IdLabel3 + "\t" + ah.IdText3);
                tw.WriteLine(ah.IdLabel4 + "\t" + ah.IdText4);
                tw.WriteLine();
                tw.WriteLine();
                bool found = false;
                for (int i = 0; i < a.StoredRecordings; i++)
                {
                    Recording r = a[i];
                    if (r.HasResult || r.HasTimer || r.HasVAM || r.HasEventResult)
                    {
                        Conv.RecordingToTSV(r, tw);
                        found = true;
                    }
                }
                if (found)
                {
                    tw.WriteLine();
                    tw.WriteLine();
                    tw.WriteLine(T.T("Tested by") + ":\t\t" + T.T("Approved by") + ":");
                    string date = T.T("Date");
                    tw.WriteLine(date + ":\t\t" + date + ":");
                }
            }
            catch (Exception)
            {
                string msg = T.T("Failed to export test file!");
                msg += Environment.NewLine + ah.IdText1 + Environment.NewLine;
                SverkerMessageBox.Show(msg);
            }
            if (tw != null) tw.Close();
        }

        /// <summary>
        /// Writes the trip time for a recording whose first result record is a trip, followed by a
        /// generator table if the first state has generators. A recording with no mode, mode HOLD,
        /// no result records or a non-trip first record writes nothing.
        /// </summary>
        private static void Main2Text(Recording r, TextWriter cw)
        {
            string stypstr = r.Settings.Mode;
            if (stypstr != null && stypstr.Length > 0)
            {
                if (r.Settings.Mode.Equals("HOLD")) return;
                if (r.HasResult)
                    if (r.Result.Records.Count > 0)
                    {
                        ResultRecord rr = r.Result.Records[0];
                        if (rr.Event == ResultRecord.RecordEvent.Trip)
                        {
                            cw.WriteLine(T.T("Trip time") + ":\t" + rr.Time);
                            cw.WriteLine();
                            if (r.Settings.States.Count > 0)
                            {
                                State s = r.Settings.States[0];
                                if (s.Generators.Count > 0)
                                {
                                    cw.WriteLine(T.T("Channel") + "\t" + T.T("Injected values") +
                                        ":\t" + T.T("Amplitude") + "\t" +
                                        T.T("Phase angle (°)") + "\t" +
                                        T.T("Frequency (Hz)"));
                                    for (int i = 0; i < s.Generators.Count; i++)
                                    {
                                        RptGenerator g = s.Generators[i];
                                        string Line = g.Name + "\t" + g.Amplitude + "\t" +
                                            g.Phase + "\t" + g.Frequency;
                                        cw.WriteLine(Line);
                                    }
                                }
                            }
                        }
                    }
            }
        }

        #endregion Directory browsing

        #region USB support
        /// <summary>
        /// Drops any cached USB list and starts a fresh Album-mode scan of the USB report path.
        /// This must be called before USBCollection, because usbLoader starts null.
        /// </summary>
        public static void LoadUSB()
        {
            string path = USBWatcher.Instance.GetUsbReportPath;
            _usbcollection = null;
            usbLoader = new AlbumLoader(path, AlbumLoader.Mode.Album);
        }
        private static List<AlbumHead> _usbcollection;
        private static AlbumLoader usbLoader;
        /// <summary>
        /// Uses the same wait loop and timing as Collection.
        /// </summary>
        public static List<AlbumHead> USBCollection
        {
            // Basically the same as Collection, but another slow directory
            get
            {
                if (_usbcollection == null)
                {
                    if (!usbLoader.Loaded())
                    {
                        InfoBox ib = new InfoBox(T.T("USB directory scanned"), T.T("Please Wait"));
                        ib.Show();
                        ib.Update();
                        int t = 0;
                        while (!usbLoader.Loaded())
                        {
                            t += 10;
                            ib.Progress(t % 100);
                            Thread.Sleep(250);
                            if ((t % 12) == 0)
                            {
                                ib.InfoText(2, T.T("Test Files scanned:") + " " + usbLoader.FilesRead);
                                ib.Update();
                            }
                        }
                        ib.Close();
                    }
                    _usbcollection = usbLoader.Collection;
                    _usbcollection.Sort();
                }
                return _usbcollection;
            }
        }

        /// <summary>
        /// Copies the USB album at index ix into the local store. If a directory for its Id already
        /// exists, it shows the album's details and stops. Otherwise it creates the directory,
        /// loads the album file and saves it, then appends the head to the local cache without
        /// re-sorting. On failure it removes the directory it made so no partial import remains,
        /// and shows a message.
        /// </summary>
        public static void ImportAlbum(int ix)
        {
            // ix indexes the sorted USB cache, so USBCollection must have been read first.
            AlbumHead ah = _usbcollection[ix];
            string dir = AlbumDirectory + "\\" + ah.Id;
            if (Directory.Exists(dir))
            {
                string msg = T.T("This test file is already stored in Sverker:") + Environment.NewLine + Environment.NewLine;
                msg += T.T("Created: ") + ah.Created + Environment.NewLine + Environment.NewLine;
                msg += ah.IdLabel1 + ": " + ah.IdText1 + Environment.NewLine;
                msg += ah.IdLabel2 + ": " + ah.IdText2 + Environment.NewLine;
                msg += ah.IdLabel3 + ": " + ah.IdText3 + Environment.NewLine;
                msg += ah.IdLabel4 + ": " + ah.IdText4 + Environment.NewLine + Environment.NewLine;
                SverkerMessageBox.Show(msg);
                return;
            }
            try
            {
                Directory.CreateDirectory(dir);
                Album a = new Album(ah.srcAlbum);
                a.Save();
                _collection.Add(ah);
            }
            catch (Exception)
            {
                try
                {
                    if (Directory.Exists(dir))
                        Directory.Delete(dir, true);
                }
                catch (Exception) { }
                string msg = T.T("Failed to import test file!");
                msg += Environment.NewLine + ah.IdText1 + Environment.NewLine;
                SverkerMessageBox.Show(msg);
            }
        }
        #endregion USB support

        /// <summary>
        /// Slot 0 of _loadedAlbum. AddRecToStorage writes into whatever album is held here, so it
        /// must be non-null by then.
        /// </summary>
        public static Album Storage
        {
            get
            {
                return _loadedAlbum[0];
            }
            set
            {
                _loadedAlbum[0] = value;
            }
        }
        public static Album Reference
        {
            get
            {
                return _loadedAlbum[1];
            }
            set
            {
                _loadedAlbum[1] = value;
            }
        }
        /// <summary>
        /// Collects the numeric names of record files in the album directory and sorts them as
        /// integers, so 10, 2, 1 become 1, 2, 10. Each file's TEST section is then added as a
        /// recording in that order. A record file whose name is not a number makes Convert.ToInt32
        /// throw out of the method. A file that fails to parse or lacks a TEST section is skipped.
        /// </summary>
        private static void LoadAlbumRecordings(Album a)
        {
            string dir = AlbumDirectory + "\\" + a.Head.Id;
            List<int> recNr = new List<int>();
            foreach (string f in Directory.GetFiles(dir))
            {
                if (Path.GetExtension(f).ToLower().Equals(AlbumMgr.RecExt))
                {
                    recNr.Add(Convert.ToInt32(Path.GetFileNameWithoutExtension(f)));
                }
            }
            if (recNr.Count > 0)
            {
                recNr.Sort();
                foreach (int nr in recNr)
                {
                    try
                    {
                        string name = dir + "\\" + nr + AlbumMgr.RecExt;
                        FileSection fs = new FileSection(name);
                        Section sec = fs.GetSection("TEST");
                        if (sec != null)
                        {
                            Recording r = new Recording();
                            r.Transfer(sec);
                            a.AddExistingRecording(r);
                        }
                    }
                    catch (Exception) { }
                }
            }
        }

        /// <summary>
        /// Reuses an album with the same Id if one is already loaded in a slot. If that album was
        /// the Reference, Reference is cleared so one loaded album is not both Storage and
        /// Reference. Otherwise a new Album is built from the head and its recordings are read from
        /// disk.
        /// </summary>
        public static void SetStorage(AlbumHead ah)
        {
            foreach (Album a in _loadedAlbum)
            {
                if (a != null)
                    if (a.Head.Id.Equals(ah.Id))
                    {
                        if (a.Equals(AlbumMgr.Reference)) AlbumMgr.Reference = null;
                        AlbumMgr.Storage = a;
                        return;
                    }
            }
            Storage = new Album(ah);
            LoadAlbumRecordings(Storage);
        }
        /// <summary>
        /// ix indexes the sorted Collection, which is loaded first if needed.
        /// </summary>
        public static void SetStorage(int ix)
        {
            SetStorage(Collection[ix]);
        }
        /// <summary>
        /// Mirror of SetStorage: it reuses a loaded album with the same Id and clears Storage if
        /// Storage held that album.
        /// </summary>
        public static void SetReference(AlbumHead ah)
        {
            foreach (Album a in _loadedAlbum)
            {
                if (a != null)
                    if (a.Head.Id.Equals(ah.Id))
                    {
                        if (a.Equals(AlbumMgr.Storage)) AlbumMgr.Storage = null;
                        AlbumMgr.Reference = a;
                        return;
                    }
            }
            Reference = new Album(ah);
            LoadAlbumRecordings(Reference);
        }
        public static void SetReference(int ix)
        {
            SetReference(Collection[ix]);
        }
        /// <summary>
        /// Writes the head first, so the album directory exists before any recording is saved into
        /// it. It then makes the album current and inserts its head into the sorted cache, which
        /// requires Collection to have been read.
        /// </summary>
        public static void NewStorageAlbum(AlbumHead ah)
        {
            SaveAlbumHead(ah);
            Storage = new Album(ah);
            _collection.Add(ah);
            _collection.Sort();
        }

        #region Storage of album and recordings

        public static void SaveAlbumHead(Album a)
        {
            SaveAlbumHead(a.Head);
        }

        /// <summary>
        /// Creates the album directory on demand and writes the head to Head.s9, the file
        /// AlbumLoader looks for. If the directory cannot be created, nothing is written, and save
        /// errors are swallowed.
        /// </summary>
        public static void SaveAlbumHead(AlbumHead ah)
        {
            string dir = AlbumDirectory + "\\" + ah.Id;
            if (!Directory.Exists(dir))
            {
                try
                {
                    Directory.CreateDirectory(dir);
                }
                catch (Exception)
                {
                    return;
                }
            }
            try
            {
                FileSection fs = new FileSection();
                ah.Load(fs);
                fs.Save(dir + "\\Head.s9");
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The recording number comes from RecordingCounter, not from StoredRecordings. For
        /// example, counter 5 and count 3 become 6 and 4, and the record file is named 6 with the
        /// record extension. The head is saved before the record file is written.
        /// </summary>
        public static void AddRecToStorage(Recording rec)
        {
            rec.Nr = ++Storage.Head.RecordingCounter;
            // The pre-increment followed by assigning the result back increments only once: 3
            // becomes 4.
            Storage.Head.StoredRecordings = ++Storage.Head.StoredRecordings;
            SaveAlbumHead(Storage);
            AddRec(Storage, rec);
        }

        /// <summary>
        /// Writes the record file before adding the recording in memory, so a failed save throws
        /// before the album changes.
        /// </summary>
        public static void AddRec(Album a, Recording rec)
        {
            SaveRec(a, rec);
            a.AddExistingRecording(rec);
        }

        /// <summary>
        /// The file name is the recording number, which LoadAlbumRecordings parses back as an
        /// integer. The content is a single TEST section.
        /// </summary>
        public static void SaveRec(Album a, Recording rec)
        {
            string dir = AlbumDirectory + "\\" + a.Head.Id;
            string name = dir + "\\" + rec.Nr + AlbumMgr.RecExt;
            FileSection fs = new FileSection();
            Section s = fs.CreateSubSection("TEST");
            rec.Transfer(s);
            fs.Save(name);
        }

        #endregion Storage of album and recordings

        /// <summary>
        /// Finds the first recording with the same Id, deletes it from the album and saves the
        /// head. If none matches, nothing changes.
        /// </summary>
        public static void DeleteTest(Album a, Recording t)
        {
            for (int ix = 0; ix < a.StoredRecordings; ix++)
            {
                if (a[ix].Id.Equals(t.Id))
                {
                    a.Delete(ix);
                    SaveAlbumHead(a);
                    return;
                }
            }
            return;
        }

        #region Directory housekeeping

        private static string AlbumPath(AlbumHead ah)
        {
            return AlbumDirectory + "\\" + ah.Id + ".S9A";
        }

        /// <summary>
        /// To use on a brand new album only.
        /// </summary>
        /// <param name="a"></param>
        public static void AddAlbum(Album a)
        {
            Collection.Add(a.Head);
        }

        public static void DeleteAlbum(Album a)
        {
        }

        /// <summary>
        /// Clears Storage and Reference if they hold this album. It then renames the directory with
        /// a '~' prefix, so AlbumLoader skips it and later purges it. If the rename fails, it tries
        /// a recursive delete and shows a message only if that fails too. The entry is removed from
        /// the cache whichever branch ran.
        /// </summary>
        public static void DeleteAlbum(int ix)
        {
            AlbumHead ah = _collection[ix];
            if (Storage != null)
                if (Storage.Head.Id.Equals(ah.Id))
                    Storage = null;
            if (Reference != null)
                if (Reference.Head.Id.Equals(ah.Id))
                    Reference = null;
            string temp = AlbumDirectory + "\\~" + ah.Id;
            try
            {
                Directory.Move(AlbumDirectory + "\\" + ah.Id, temp);
            }
            catch (Exception)
            {
                try
                {
                    Directory.Delete(AlbumDirectory + "\\" + ah.Id, true);
                }
                catch (Exception)
                {
                    string msg = T.T("Failed to delete test file!");
                    msg += Environment.NewLine + Environment.NewLine;
                    msg += ah.IdLabel1 + ": " + ah.IdText1 + Environment.NewLine;
                    msg += ah.IdLabel2 + ": " + ah.IdText2 + Environment.NewLine;
                    msg += ah.IdLabel3 + ": " + ah.IdText3 + Environment.NewLine;
                    msg += ah.IdLabel4 + ": " + ah.IdText4 + Environment.NewLine + Environment.NewLine;
                    SverkerMessageBox.Show(msg);
                }
            }
            _collection.RemoveAt(ix);
        }

        #endregion Directory housekeeping

        /// <summary>
        /// Returns the distinct first Id texts, compared case-insensitively after trimming, stored
        /// trimmed and sorted, with a single-space entry included. For example, 'ABC ', 'abc' and
        /// 'Xyz' give ' ', 'ABC' and 'Xyz'. The space entry also absorbs blank Id texts, since ' '
        /// trims to empty.
        /// </summary>
        public static List<string> TopIds
        {
            get
            {
                List<string> ret = new List<string>();
                ret.Add(" ");
                bool newtext;
                foreach (AlbumHead ah in _collection)
                {
                    newtext = true;
                    foreach (string prev in ret)
                    {
                        if ((prev.ToUpper().Trim()).Equals(ah.IdText1.ToUpper().Trim()))
                        {
                            newtext = false;
                            break;
                        }
                    }
                    if (newtext) ret.Add(ah.IdText1.Trim());
                }
                ret.Sort();
                return ret;
            }
        }
    }
}
