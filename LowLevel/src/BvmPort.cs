/*
 * Looks up the serial number stored in the registry under PortName, then opens the FTDI device by
 * that serial number.
 */
using System;
using Microsoft.Win32;

namespace LowLevel
{	
	public class BvmPort:	FtdiPort
	{
		public string PortName = String.Empty;

		public override void Open()
		{
			using (RegistryKey key =
				Registry.LocalMachine.OpenSubKey(
				@"Drivers\\BuiltIn\\FTDIDevices\\" + PortName))
			{
				// With no registry key, SerialNumber keeps its current value.
				if (key != null)
				{
					SerialNumber = key.GetValue("SerialNumber")
						as String;
				}
			}
			base.Open();
		}
		
	}
}
