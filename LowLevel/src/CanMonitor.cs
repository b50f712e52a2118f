/*
 * Receives CAN frames on a background thread and raises Frame for each one. Monitor starts the
 * thread and blocks until the first receive attempt has finished. Close stops the loop and waits
 * for the thread to close the device. Id, IdMask and BitRate must be set before Monitor, because
 * Run reads them only once, when it creates the device.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace LowLevel
{
	public class CanMonitor : Component
	{
		Can	can;
		int	id;
		int idMask;
		int	bitRate = 1000000;

		public CanMonitor()
		{
		}
		public CanMonitor(IContainer container)
		{
			container.Add(this);
		}
		public int Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}
		public int IdMask
		{
			get
			{
				return idMask;
			}
			set
			{
				idMask = value;
			}
		}
		public int BitRate
		{
			get
			{
				return bitRate;
			}
			set
			{
				bitRate = value;
			}
		}
		private object lockObject = new object();
		public event EventHandler<CANEventArgs> Frame;
		/// <summary>
		/// Runs on the monitor thread, so handlers must marshal to a UI thread themselves.
		/// </summary>
		protected void OnFrame(CANEventArgs e)
		{
			if (Frame != null)
			{
				Frame(this, e);
			}
		}
		bool running = false;
		bool monitorExited = false;
		bool monitorStarted = false;
		/// <summary>
		/// Blocks until Run sets monitorStarted, which the finally block also sets if the device
		/// can't be created.
		/// </summary>
		public void Monitor()
		{
			Thread monitor = new Thread(Run);
			running = true;
			monitor.Start();
			while (!monitorStarted)
			{
				Thread.Sleep(1);
			}
		}

		private void Run()
		{
			try
			{
				// A null result ends Run without looping, and Monitor still returns.
				can = Can.Create(BitRate, Id, IdMask);
				if (can	!= null)
				{
					// The first Rx call waits with 1 and later calls with 100, so Monitor returns
					// quickly.
					int delay = 1;
					while (running)
					{
						Int32 id;
                        Byte[] data = new Byte[8];
                        if ( can.Rx(out id, data,delay) )
                        {
                            OnFrame(new CANEventArgs(id, data));
							Thread.Sleep(0);
                        }
						monitorStarted = true;
						delay = 100;
					}
					if (can	!= null)
					{
						can.Close();
					}
					can	= null;
				}
				monitorExited = true;
			}
			catch (Exception x)
			{
				System.Diagnostics.Trace.WriteLine("CanMonitor.Run: " + x.Message + x.StackTrace);
			}
			finally
			{
				monitorStarted = true;
				monitorExited = true;
			}
		}
		
		/// <summary>
		/// can is set only while Run's loop is active, so call this after Monitor and before Close.
		/// </summary>
		public void Tx(int id, params byte[] data)
		{
			can.Tx(id, data);
		}

		public void Close()
		{
			Dispose(true);
		}
		
		/// <summary>
		/// Waits only if Monitor was called, so closing an unstarted monitor returns at once.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				bool wasRunning = running;
				running = false;
				while (wasRunning && !monitorExited)
				{
					Thread.Sleep(1);
				}
			}
			base.Dispose(disposing);
		}
	}

	public class CANEventArgs : EventArgs
	{
		public readonly Int32 ID;
        public readonly Byte[] Data;
        public CANEventArgs(Int32 id, Byte[] data)
		{
			ID = id;
			Data = data;
		}
	}
}
