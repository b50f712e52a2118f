/*
 * Scans a directory on a background thread, started by the constructor, and gathers AlbumHead
 * entries in one of two modes. Head mode reads the head file of each album subdirectory; Album
 * mode opens each album file in a flat directory. Callers poll Loaded() until it returns true and
 * then read Collection, while FilesRead and msUsed report progress and elapsed time. In head mode
 * the scan also purges '~'-prefixed subdirectories and deleted-record files older than seven days.
 * A failing entry is logged and skipped, so it does not stop the scan.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using Halloween;

namespace SuperSverker.logic.Report
{
    class AlbumLoader
    {
        private bool _loaded;
        private readonly Thread m_Processer;
        private List<AlbumHead> _collection;
        private string directory;
        private AlbumLoader.Mode mode;

        public AlbumLoader(string dir, Mode m)
        {
            directory = dir;
            mode = m;
            _collection = new List<AlbumHead>();
            // A background thread does not keep the process alive. Below-normal priority yields
            // CPU to normal-priority threads.
            m_Processer = new Thread(new ThreadStart(this.Process));
            m_Processer.IsBackground = true;
            m_Processer.Priority = ThreadPriority.BelowNormal;
            m_Processer.Start();
        }

        public int FilesRead
        {
            get;
            private set;
        }

        /// <summary>
        /// Milliseconds between scan start and scan end, taken from Environment.TickCount and
        /// written once when Process finishes.
        /// </summary>
        public int msUsed
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the live list, not a copy; the lock covers only reading the reference. The list
        /// is complete once Loaded() returns true.
        /// </summary>
        public List<AlbumHead> Collection
        {
            get
            {
                lock (_collection)
                {
                    return _collection;
                }
            }
        }

        public bool Loaded()
        {
            return Loaded(false);
        }

        /// <summary>
        /// Passing true marks the scan complete, which Process does as its last step. The public
        /// overload passes false just to read the flag. Both paths use the same lock as Collection.
        /// </summary>
        private bool Loaded(bool LoadingKnownToBeComplete)
        {
            lock (_collection)
            {
                if (LoadingKnownToBeComplete) _loaded = true;
                return _loaded;
            }
        }

        private void Process()
        {
            int bt = Environment.TickCount;
            if (mode == Mode.Head)
            {
                string[] dirs;
                try { dirs = Directory.GetDirectories(directory); }
                catch (Exception ex) { Logger.LoggW("AlbumLoader: " + ex.Message); dirs = new string[0]; }
                foreach (string dir in dirs)
                {
                    string dname = System.IO.Path.GetFileName(dir);
                    // Names starting with '~' are never loaded. Such a directory is deleted
                    // recursively once its last write is more than seven whole days old.
                    // TimeSpan.Days truncates, so 7 days 23 hours does not yet qualify.
                    if (dname[0] == '~')
                    {
                        TimeSpan ts = DateTime.Now - Directory.GetLastWriteTime(dir);
                        if (ts.Days > 7)
                        {
                            try { Directory.Delete(dir, true); }
                            catch (Exception ex) { Logger.LoggW("AlbumLoader: " + ex.Message); }
                        }
                        continue;
                    }
                    string headFile = dir + "\\Head.s9";
                    if (!File.Exists(headFile)) continue;
                    try
                    {
                        // Counted before parsing, so a head file that fails to load is still
                        // counted; in Album mode the count comes after a successful load.
                        FilesRead++;
                        AlbumHead ah = new AlbumHead(headFile);
                        if (ah != null)
                            _collection.Add(ah);
                        foreach (string f in Directory.GetFiles(dir))
                        {
                            // Runs only for directories whose head file loaded, because an
                            // exception from AlbumHead jumps past this loop to the catch.
                            if (System.IO.Path.GetExtension(f).ToLower().Equals(".~9r")) // deleted
                            {
                                TimeSpan ts = DateTime.Now - File.GetLastWriteTime(f);
                                if (ts.Days > 7)
                                {
                                    try { File.Delete(f); }
                                    catch (Exception ex) { Logger.LoggW("AlbumLoader: " + ex.Message); }
                                }
                            }
                        }
                    }
                    catch (Exception ex) { Logger.LoggW("AlbumLoader: " + ex.Message); }
                }
            }
            else // Album
            {
                string[] files;
                try { files = Directory.GetFiles(directory, "*.s9a"); }
                catch (Exception ex) { Logger.LoggW("AlbumLoader: " + ex.Message); files = new string[0]; }
                foreach (string f in files)
                {
                    try
                    {
                        Album a = new Album(f);
                        FilesRead++;
                        // Each album file is a .s9a and must have the srcAlbum filled in
                        a.Head.srcAlbum = a.FileName;
                        _collection.Add(a.Head);
                    }
                    catch (Exception ex) { Logger.LoggW("AlbumLoader: " + ex.Message); }

                }
            }
            msUsed = Environment.TickCount - bt;
            // Set last, so Collection is fully filled by the time Loaded() reports true.
            Loaded(true);
        }

        public enum Mode
        {
            /// <summary>
            /// Collect all Head.s9 in subdirectories
            /// </summary>
            Head,
            /// <summary>
            /// Collect all *.s9a in the directory
            /// </summary>
            Album
        }
    }
}
