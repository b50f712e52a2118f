/*
 * Provides I2C master access through a platform-specific backend chosen by board name. Create
 * returns an I2cSdk bound to the bus for that board, and that class opens the handle, sets master
 * mode and sets the frequency in its constructor. Transfers go through one native write-then-read
 * call that reports three failure levels. The handle is closed by Close, Dispose or the finalizer.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace LowLevel
{
	/// <summary>
	/// A common base so callers can catch I2C transfer errors whatever the backend.
	/// </summary>
	public class I2cException:	Exception
	{
	}

	public abstract	class	I2c	:	IDisposable
	{
		/// <summary>
		/// Any board not listed throws NotImplementedException.
		/// </summary>
		public static I2c Create(int freq)
		{
			switch (SystemParameters.OemInfo)
			{
				case "Congatec QMX6":
					return new I2cSdk("I2C1:", freq);
				case "emtrion DIMM-MX53":
					return new I2cSdk("I2C3:", freq);
			}
			throw new NotImplementedException();
		}
		public abstract void WriteAndRead(byte byAddr, byte[] inBuf, short inLen, [Out] byte[] outBuf, short outLen);
		/// <summary>
		/// A write-only transfer: it passes a null read buffer of length 0 to WriteAndRead.
		/// </summary>
		public void Write(byte byAddr, byte[] inBuf, short inLen)
		{
			WriteAndRead(byAddr, inBuf, inLen, null, 0);
		}
		protected virtual void Dispose(bool disposing)
		{
		}
		void IDisposable.Dispose()
		{
			Dispose(true);
		}
		public void Close()
		{
			Dispose(true);
		}
	}

	internal class I2cSdk : I2c
	{
		public const int I2C_NO_ERROR = 0;

		private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

		protected IntPtr hI2C = INVALID_HANDLE_VALUE;

		[DllImport("coredll.dll", SetLastError = true)]
		private static extern int GetLastError();

		[DllImport("i2csdk.dll", SetLastError = true)]
		private static extern IntPtr I2COpenHandle ([MarshalAs(UnmanagedType.LPWStr)] String lpDevName);

		[DllImport("i2csdk.dll", SetLastError = true)]
		private static extern bool I2CSetMasterMode(IntPtr hI2C);

		[DllImport("i2csdk.dll", SetLastError = true)]
		private static extern bool I2CSetFrequency(IntPtr hI2C, uint dwFreq);

		[DllImport("i2csdk.dll", SetLastError = true)]
		private static extern bool I2CCloseHandle(IntPtr hI2C);

		[DllImport("PInvoke.dll", SetLastError = true)]
		private static extern bool I2CWriteAndRead(IntPtr hI2C, byte byAddr, [In] byte[] wrBuf, short wrLen, out int wrResult, [Out] byte[] rdBuf, short rdLen, out int rdResult);

		/// <summary>
		/// Setup runs in order: open, master mode, frequency. The first failure throws a
		/// Win32Exception carrying GetLastError.
		/// </summary>
		internal I2cSdk(string devName, int freq)
		{
			hI2C = I2COpenHandle(devName);
			if (hI2C == INVALID_HANDLE_VALUE)
			{
				throw new Win32Exception(GetLastError(),
					"LowLevel.Native.Deploy() performed?");
			}
			if (!I2CSetMasterMode(hI2C))
			{
				throw new Win32Exception(GetLastError(),
					"LowLevel.Native.Deploy() performed?");
			}
			if (!I2CSetFrequency(hI2C, (uint)freq))
			{
				throw new Win32Exception(GetLastError(),
					"LowLevel.Native.Deploy() performed?");
			}
		}
		/// <summary>
		/// A false return from the native call throws Win32Exception; otherwise the write result is
		/// checked before the read result, and either one throws I2cSdkException.
		/// </summary>
		public override void WriteAndRead(byte byAddr, byte[] wrBuf, short wrLen, [Out] byte[] rdBuf, short rdLen)
		{
			int result = 0;
			int rdResult = 0;
			if (!I2CWriteAndRead(hI2C, byAddr, wrBuf, wrLen, out result, rdBuf, rdLen, out rdResult))
			{
				throw new Win32Exception(GetLastError(),
					"LowLevel.Native.Deploy() performed?");
			}
			if (result != I2C_NO_ERROR)
			{
				throw new I2cSdkException(result);
			}
			if (rdResult != I2C_NO_ERROR)
			{
				throw new I2cSdkException(rdResult);
			}
		}
		/// <summary>
		/// The handle is reset only after I2CCloseHandle succeeds, so a second call after a
		/// successful close does nothing.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (hI2C != INVALID_HANDLE_VALUE)
			{
				if (!I2CCloseHandle(hI2C))
				{
					throw new Win32Exception();
				}
				hI2C = INVALID_HANDLE_VALUE;
			}
			if (disposing)
			{
				GC.SuppressFinalize(this);
			}
		}
		~I2cSdk()
		{
			Dispose(false);
		}
	}

	public class I2cSdkException : I2cException
	{
		public const int I2C_ERR_NO_ACK_ISSUED = -7;

		public readonly int Result;

		public I2cSdkException(int result)
		{
			Result = result;
		}

		/// <summary>
		/// For example, -7 gives "No Acknowledge Issued." and -3 gives "(-3)".
		/// </summary>
		public override String Message
		{
			get
			{
				return Result == I2C_ERR_NO_ACK_ISSUED ? "No Acknowledge Issued." : "(" + Result + ")";
			}
		}
	}
}
