/*
 * Wraps one directory path and caches its immediate subdirectories and files along with their
 * counts, then answers name lookups and file counts from that cache. Init must run first: it
 * builds the DirectoryInfo and fills dirs, files and both counts, which DirExists, the count
 * properties and GetNumberOfFiles then read. Recursive counting walks the tree by building a fresh
 * DirInfo for each cached subdirectory.
 */
using System;
using System.IO;
using System.Linq;

namespace AutoExec.DiskInfo
{
    class DirInfo
    {
        /* Class specific code */
        public string m_path;
        public DirectoryInfo dirInfo;
        int nrOfSubDirectories;
        public DirectoryInfo[] dirs;
        public FileInfo[] files;
        int nrOfFiles;

        public DirInfo(string path) {
            this.m_path = path;
        }

        public int NR_OF_SUBDIRECTORIES {
            get { return nrOfSubDirectories; }
            set { }
        }

        public int NR_OF_FILES {
            get { return nrOfFiles; }
            set { }
        }

        public Boolean DirExists(String dirName)
        {
            DirectoryInfo[] dirs = null;
            try {
                // Lists the directory again instead of using the cached dirs, so it needs Init to
                // have set dirInfo first; any failure is printed and reported as not found.
                dirs = this.dirInfo.GetDirectories();
            } catch (Exception e) {
                Console.WriteLine("Couldn't get directories: msg = " + e.Message);
                return false;
            }
            foreach (DirectoryInfo d in dirs)
            {
                // The match ignores case, so "Logs" matches a folder named "LOGS".
                if (d.Name.ToUpper().Equals(dirName.ToUpper()))
                    return true;
            }
            return false;
        }

        /* Initialize new DirInfo class, with specified path */
        public bool Init() {
            dirInfo = null;
            if (!getDirInfo(m_path, ref dirInfo))
                return false;
            return getFileInfo(dirInfo);
        }

        /* Get Number Of Files on directory and sub-directories */
        public UInt32 GetNumberOfFiles(bool rekursive) {
            UInt32 nrOfFiles = 0;

            if (rekursive) {
                /* get sub-directories and add nr of files */
                for (int i = 0; i < NR_OF_SUBDIRECTORIES; i++) {
                    DirectoryInfo subDir = dirs[i];
                    DirInfo di = new DirInfo(subDir.FullName);
                    di.Init();
                    nrOfFiles += di.GetNumberOfFiles(rekursive);
                }
            }
            nrOfFiles += (UInt32)NR_OF_FILES;
            return nrOfFiles;
        }

        /// <summary>
        /// Get NumberOfFiles as a LINQ query
        /// </summary>
        private Boolean getFileInfo(DirectoryInfo directoryInfo)
        {
            nrOfFiles = 0; 
            try {
                files = directoryInfo.GetFiles();
            } catch (Exception) {
                nrOfFiles = 0;
                return true;
            }
            /* Use LINQ to query for the number of files */
            nrOfFiles = files.Count();
            return true;
        }

        /// <summary>
        /// Get number of sub-directories as a LINQ query
        /// </summary>
        private Boolean getDirInfo(string path, ref DirectoryInfo directoryInfo)
        {
            nrOfSubDirectories = 0;
            try {
                directoryInfo = new DirectoryInfo(path);
            } catch (Exception e) {
                Console.WriteLine("Couldn't create DirectoryInfo: msg = " + e.Message);
                // Only a failure to build the DirectoryInfo makes Init return false; a failure to
                // list subdirectories below leaves the count at zero and still succeeds.
                return false;
            }
            try {
                dirs = directoryInfo.GetDirectories();
            } catch (Exception) {
                nrOfSubDirectories = 0;
                return true;
            }
            /* Use LINQ to query for the number of sub-directories */
            nrOfSubDirectories = dirs.Count();
            return true;
        }

    }
}
