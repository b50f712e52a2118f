/*
 * Enumerates the disks and their partitions on a background thread through native store functions
 * and keeps one DiskInfo per disk. StartScanning launches FindAllConnectedDiskDrives, which walks
 * the disks with one reused store-info buffer and nested disk and partition find handles. It fills
 * SystemDisks and then raises ScanningDoneEvent. DISK_LIST and GetDiskInfo read that list, so they
 * only give full results once the event has fired.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Threading;

namespace Initialization
{
    public class DiskScanner
    {
        /// <summary>
        /// Raised from FindAllConnectedDiskDrives, so handlers run on the scanner thread and not on
        /// the caller's thread.
        /// </summary>
        public event EventHandler ScanningDoneEvent;
        private Thread scanner = null;

        /// <summary>
        /// Filled only by the scanner thread, with one entry per disk found; nothing in this class
        /// removes entries.
        /// </summary>
        private List<DiskInfo> SystemDisks = new List<DiskInfo>();


        /// <summary>
        /// These native entry points share one store-info buffer from NewStoreInfo: the find
        /// functions fill it, and the Get* functions return string pointers read from it.
        /// </summary>
        [DllImport("SSDiskFuncsDLL.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool FormatDiskTFAT(string StoreName, string PartitionName);

        [DllImport("SSDiskFuncsDLL.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool FormatDiskTFATEx(string FolderName);

        [DllImport("SSDiskFuncsDLL.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr StartFindDisk(IntPtr pStoreInfo);

        [DllImport("SSDiskFuncsDLL.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool DeleteStoreInfo(IntPtr hStore, IntPtr FindDiskInfo);

        [DllImport("SSDiskFuncsDLL.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool DeletePartitionInfo(IntPtr hFind);

        [DllImport("SSDiskFuncsDLL.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool FindNextDisk(IntPtr hFind, IntPtr pStoreInfo);

        [DllImport("SSDiskFuncsDLL.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr StartFindPartition(IntPtr pStoreInfo);

        [DllImport("SSDiskFuncsDLL.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool FindNextPart(IntPtr hFind, IntPtr pStoreInfo);

        [DllImport("SSDiskFuncsDLL.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr GetStoreDeviceName(IntPtr pStoreInfo);

        [DllImport("SSDiskFuncsDLL.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr GetStoreFolderName(IntPtr pStoreInfo);

        [DllImport("SSDiskFuncsDLL.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr GetStorePartitionName(IntPtr pStoreInfo);

        [DllImport("SSDiskFuncsDLL.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr GetStorePartitionVolumeName(IntPtr pStoreInfo);

        [DllImport("SSDiskFuncsDLL.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr NewStoreInfo();

        public DiskScanner()
        {
        }

        public Boolean StartScanning()
        {
            // scanner is assigned only below, so after the first scan has started, every later
            // call returns false, even once that scan has finished.
            if (scanner != null)
            {
                return false;
            }
            scanner = new Thread(FindAllConnectedDiskDrives);
            scanner.Start();
            return true;
        }

        /// <summary>
        /// Yields one name per disk, taken from VolumeName, which ends up holding the volume of
        /// that disk's last partition. Returns null rather than an empty list when no disks are
        /// known yet.
        /// </summary>
        public List<String> DISK_LIST
        {
            get
            {
                List<String> ret = new List<String>();
                if (SystemDisks.Count > 0)
                {
                    foreach (DiskInfo t in SystemDisks)
                    {
                        ret.Add(t.VolumeName);
                    }
                    return ret;
                }
                return null;
            }
        }

        /// <summary>
        /// Linear search with String.Equals, so the match is exact and case-sensitive. Returns the
        /// first disk with that DeviceName, or null when there is no match or the list is empty.
        /// </summary>
        public DiskInfo GetDiskInfo(String deviceName)
        {
            DiskInfo ret = null;
            if (SystemDisks.Count > 0)
            {
                foreach (DiskInfo di in SystemDisks)
                {
                    if (di.DeviceName.Equals(deviceName))
                    { 
                        ret = di; 
                        break; 
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Runs on the scanner thread. The first disk and first partition are read right after
        /// their Start* calls because those calls already fill hStore. The Next* calls then refill
        /// the same buffer for each further item.
        /// </summary>
        private void FindAllConnectedDiskDrives()
        {
            IntPtr hStore;
            IntPtr returnPtr;
            IntPtr hFind;
            IntPtr hFindPart;

            DiskInfo di = new DiskInfo();

            hStore = NewStoreInfo();

            // The first disk's data is read from hStore right after this call; hFind stays open
            // until DeleteStoreInfo below.
            hFind = StartFindDisk(hStore);

            returnPtr = GetStoreDeviceName(hStore);
            di.DeviceName = Marshal.PtrToStringUni(returnPtr).ToString();

            // Partition search is nested inside the current disk and reads from the same hStore
            // that holds that disk.
            hFindPart = StartFindPartition(hStore);
            returnPtr = GetStorePartitionName(hStore);
            di.PartitionName = Marshal.PtrToStringUni(returnPtr).ToString();
            returnPtr = GetStorePartitionVolumeName(hStore);
            di.VolumeName = Marshal.PtrToStringUni(returnPtr).ToString();

            // PartitionList and VolumeList grow together, so index i of each comes from the same
            // partition.
            di.PartitionList.Add(di.PartitionName);
            di.VolumeList.Add(di.VolumeName);


            while (FindNextPart(hFindPart, hStore))
            {
                returnPtr = GetStorePartitionName(hStore);
                di.PartitionName = Marshal.PtrToStringUni(returnPtr).ToString();
                returnPtr = GetStorePartitionVolumeName(hStore);
                di.VolumeName = Marshal.PtrToStringUni(returnPtr).ToString();
                di.PartitionList.Add(di.PartitionName);
                di.VolumeList.Add(di.VolumeName);

            }
            // Each disk's partition handle is released before the disk search moves on, because
            // hFindPart is reassigned for the next disk.
            DeletePartitionInfo(hFindPart);

            SystemDisks.Add(di);


            // Each pass builds a fresh DiskInfo, so disks never share partition lists.
            while (FindNextDisk(hFind, hStore))
            {
                di = new DiskInfo();
                returnPtr = GetStoreDeviceName(hStore);
                di.DeviceName = Marshal.PtrToStringUni(returnPtr).ToString();
                hFindPart = StartFindPartition(hStore);
                returnPtr = GetStorePartitionName(hStore);
                di.PartitionName = Marshal.PtrToStringUni(returnPtr).ToString();
                returnPtr = GetStorePartitionVolumeName(hStore);
                di.VolumeName = Marshal.PtrToStringUni(returnPtr).ToString();
                di.PartitionList.Add(di.PartitionName);
                di.VolumeList.Add(di.VolumeName);

                while (FindNextPart(hFindPart, hStore))
                {
                    returnPtr = GetStorePartitionName(hStore);
                    di.PartitionName = Marshal.PtrToStringUni(returnPtr).ToString();
                    returnPtr = GetStorePartitionVolumeName(hStore);
                    di.VolumeName = Marshal.PtrToStringUni(returnPtr).ToString();
                    di.PartitionList.Add(di.PartitionName);
                    di.VolumeList.Add(di.VolumeName);
                }
                DeletePartitionInfo(hFindPart);

                SystemDisks.Add(di);
            }

            // Releases the disk search handle together with the store-info buffer from
            // NewStoreInfo.
            DeleteStoreInfo(hFind, hStore);

            if (ScanningDoneEvent != null)
            {
                ScanningDoneEvent(this, new EventArgs());
            }
        }
    }

    /// <summary>
    /// Per-disk record; PartitionName and VolumeName keep the values of the last partition read,
    /// while the two lists keep all of them in order.
    /// </summary>
    public class DiskInfo
    {
        public String FolderName = "";
        public String DeviceName = "";
        public String PartitionName = "";
        /// <summary>
        /// Unlike the other string fields, VolumeName starts as null and is only set during a scan.
        /// </summary>
        public String VolumeName;
        
        public List<String> PartitionList = new List<String>();
        public List<String> VolumeList = new List<String>();
    }
}
