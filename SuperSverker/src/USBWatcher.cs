using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Halloween;
using System.Windows.Forms;

namespace SuperSverker
{

	/// <summary>
	/// usb connection info
	/// </summary>
	public class UsbNotification : EventArgs
	{
		/// <summary>
		/// true if connected
		/// </summary>
		public bool IsUsbConnected { get; set; }

		/// <summary>
		/// the usb path
		/// </summary>
		public string Path { get; set; }
	}

	/// <summary>
	/// class for handling usb 
	/// </summary>
	public class USBWatcher
	{
		/// <summary>
		/// Lazily created on first access with no lock; the first caller of Instance is expected to
		/// be the UI thread, before the watcher threads exist.
		/// </summary>
		private static USBWatcher instance;
		public static USBWatcher Instance
		{
			get
			{
				if (instance == null)
				{
				    instance = new USBWatcher();
				}
			    return instance;
			}
		}

	    /// <summary>
	    /// Only root folders whose name contains this text are treated as removable drives.
	    /// </summary>
	    readonly string usbName = "Hard Disk";

	    private USBWatcher()
	    {
	    }

		public event EventHandler<UsbNotification> UsbConnectedEvent;
		public event EventHandler<UsbNotification> UsbDisconnectedEvent;

        /// <summary>
        /// true if usb connected
        /// </summary>
        public bool IsUsbConnected
        {
            // A null or empty UsbPath means no drive; UsbPath is the single source of truth for
            // the connected state.
            get { return !UsbPath.IsNullOrEmpty(); }
        }

	    /// <summary>
        /// gets the usb path
        /// </summary>
		public String UsbPath { get; private set; }

	    /// <summary>
        /// gets the path to be used for usb report files
        /// </summary>
        public string GetUsbReportPath
        {
            get
            {
                string path = string.Empty;
                if (!UsbPath.IsNullOrEmpty()) path = UsbPath;
                return path;
            }
        }

        /// <summary>
        /// called when usb connect message is received
        /// </summary>
        /// <param name="deviceName"> name of device connected</param>
		public void UsbConnected(string deviceName)
		{
            // start check in different thread since it will lock input and cause errors
            var thrd = new System.Threading.Thread(new System.Threading.ThreadStart(UsbConnected));
            thrd.Start();
		}

        /// <summary>
        /// Shared by the connect and disconnect threads; each poll loop compares against it to
        /// detect that the drive list has settled on a new count.
        /// </summary>
        private int numberOfConnectedDevices;
        private readonly object syncLock = new object();
        /// <summary>
        /// called when usb connect message is received
        /// </summary>
        private void UsbConnected()
        {
            // this is not a perfect way of doing this sense it uses a timer. 
            // but this event is only called twice for CF card.
            // use 5 s timeout to make sure  events are fired
            var nrOfDevices = new List<string>();
            // Polls up to 10 times at 500 ms (5 s total) and stops early once the drive count
            // differs from the last known count; on timeout the last poll is used.
            for(int i = 0; i < 10; i++)
            {
                System.Threading.Thread.Sleep(500);
                nrOfDevices = GetUsbPaths();
                if (nrOfDevices.Count != numberOfConnectedDevices) break;
            }

            lock (syncLock)
            {
            numberOfConnectedDevices = nrOfDevices.Count;

            // Keeps the first drive already reported; a second drive arriving never replaces it or
            // raises another event.
            if (!IsUsbConnected)
            {
                // FirstOrDefault gives null when no drive was found, so the connected event can
                // fire with IsUsbConnected false.
                UsbPath = nrOfDevices.FirstOrDefault();
                SendConnectedEvent();
            }
            }
	    }

        /// <summary>
        /// called when usb disconnect message is received
        /// </summary>
        /// <param name="deviceName"> name of device connected</param>
        public void UsbDisconnected(string deviceName)
        {
            var thrd = new System.Threading.Thread(new System.Threading.ThreadStart(UsbDisconnected));
            thrd.Start();
        }

        /// <summary>
        /// Runs on a worker thread, so subscribers to the events must marshal to the UI thread
        /// themselves.
        /// </summary>
        private void UsbDisconnected()
        {
            // this is not a perfect way of doing this sense it uses a timer, but it works (this event is only called once)
            var nrOfDevices = new List<string>();
            for (int i = 0; i < 10; i++)
            {
                System.Threading.Thread.Sleep(500);
                nrOfDevices = GetUsbPaths();
                if (nrOfDevices.Count != numberOfConnectedDevices) break;
            }
            lock (syncLock)
            {
            numberOfConnectedDevices = nrOfDevices.Count;

            // Only reacts when the reported drive itself vanished; removing some other drive
            // changes nothing.
            if (IsUsbConnected && !nrOfDevices.Contains(UsbPath))
            {
                // If another drive is still present it becomes the new path and a connected event
                // is raised instead of a disconnected one.
                UsbPath = nrOfDevices.FirstOrDefault();
                if (IsUsbConnected)
                    SendConnectedEvent();
                else
                    SendDisconnectedEvent();

            }
            }
        }

        private void SendConnectedEvent()
        {
            if (UsbConnectedEvent != null)
                UsbConnectedEvent(this, new UsbNotification { IsUsbConnected = IsUsbConnected, Path = UsbPath });
            
        }

        private void SendDisconnectedEvent()
        {
            if (UsbDisconnectedEvent != null)
                UsbDisconnectedEvent(this, new UsbNotification { IsUsbConnected = IsUsbConnected, Path = UsbPath });
        }
        // finds usb connections
        private List<string> GetUsbPaths()
        {
            // Lists only top-level folders of the root, so a drive shows up as a root folder such
            // as one containing "Hard Disk".
            // Each is named \name, as the code's own paths name it (Mono lists them as \/name).
            List<string> result = Directory.GetDirectories("\\").Select(x => "\\" + Path.GetFileName(x)).ToList();
            return result.Where(x => x.Contains(usbName)).ToList();
        }

        /// <summary>
        /// Must be called once before device messages can arrive; it also seeds the count and path
        /// so the first change is measured against the real state.
        /// </summary>
        public void Init()
        {
            // create message window to catch messages
            messageWindow = new MsgWindow();
            messageWindow.UsbConnected = UsbConnected;
            messageWindow.UsbDisconnected = UsbDisconnected;

            // Off Windows CE no WM_DEVICECHANGE arrives: a drive is seen as a root folder coming
            // or going.
            rootWatcher = new FileSystemWatcher(Path.DirectorySeparatorChar.ToString());
            rootWatcher.NotifyFilter = NotifyFilters.DirectoryName;
            rootWatcher.Created += (s, e) => UsbConnected(e.FullPath);
            rootWatcher.Deleted += (s, e) => UsbDisconnected(e.FullPath);
            rootWatcher.EnableRaisingEvents = true;

            var devices = GetUsbPaths();
            numberOfConnectedDevices = devices.Count;
            UsbPath = devices.FirstOrDefault();
        }

	    private MsgWindow messageWindow;
	    private FileSystemWatcher rootWatcher;
	}



	/// <summary>
	/// class that listens to usb messages
	/// </summary>
	public class MsgWindow : NativeWindow
	{
		public struct DEV_BROADCAST_HDR
		{
			public Int32 dbch_size;
			public Int32 dbch_devicetype;
			public Int32 dbch_reserved;
		}

		private const Int32 WM_DEVICECHANGE = 0x0219;
		private const Int32 DBT_DEVICEARRIVAL = 0x8000;
		private const Int32 DBT_DEVICEREMOVECOMPLETE = 0x8004;
		private const Int32 DBT_DEVTYP_PORT = 0x0003;
		private DEV_BROADCAST_HDR hdr;

        public Action<string> UsbConnected { get; set; }
        public Action<string> UsbDisconnected { get; set; }

		/// <summary>
		/// Only port-type device broadcasts are forwarded; other device types and messages go
		/// straight to the base handler.
		/// </summary>
		protected override void WndProc(ref Message msg)
		{
			string devPathString;
			string devPathStringRemoved;
			Int32 Msg = msg.Msg;


            if (Msg == WM_DEVICECHANGE)
            {
                switch (msg.WParam.ToInt32())
                {
                    //a device was added//
                    case (DBT_DEVICEARRIVAL):
                        //cast our generic struct to our specific struct so we have access to our headers.
                        hdr = (DEV_BROADCAST_HDR)System.Runtime.InteropServices.Marshal.PtrToStructure(msg.LParam, typeof(DEV_BROADCAST_HDR));
                        if (hdr.dbch_devicetype == DBT_DEVTYP_PORT)
                        {
							devPathString = GetDeviceName(msg.LParam);
                            // Throws if no handler was assigned, so Init must set both actions
                            // before messages arrive.
                            UsbConnected(devPathString);
                        }
                        break;
                    case (DBT_DEVICEREMOVECOMPLETE):
                        //cast our generic struct to our specific struct so we have access to our headers.
                        hdr = (DEV_BROADCAST_HDR)System.Runtime.InteropServices.Marshal.PtrToStructure(msg.LParam, typeof(DEV_BROADCAST_HDR));
                        if (hdr.dbch_devicetype == DBT_DEVTYP_PORT)
                        {
                            devPathStringRemoved = GetDeviceName(msg.LParam);
                            UsbDisconnected(devPathStringRemoved);
                        }
                        break;
                }

            }
		   base.WndProc(ref msg);
		}

		/// <summary>
		/// Reads a null-terminated UTF-16 name starting at byte 12 of the broadcast, right after
		/// the three 4-byte header fields.
		/// </summary>
		private string GetDeviceName(IntPtr lParam)
		{
			var deviceName = string.Empty;
			var c = '\n';
			int i = 0;
			while (c != 0)
			{
				c = Convert.ToChar(System.Runtime.InteropServices.Marshal.ReadInt16(lParam, 0x0C + i * 2));
				if (c != 0) deviceName += c;
				i++;
			}
			return deviceName;
		}
	}
}
