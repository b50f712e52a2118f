/*
 * On Windows CE, this code unpacks the assembly's embedded resources whose names include the
 * device's OEM info string. Resources ending in .reg are parsed into registry writes, and every
 * other resource is copied into \Windows. Keys under HKEY_LOCAL_MACHINE\Drivers seen while parsing
 * are collected without duplicates and activated only after every resource is processed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace LowLevel {
	public class Native {
		/// <summary>
		/// Last-error value from a failed ActivateDeviceEx that Deploy tolerates instead of
		/// throwing.
		/// </summary>
		const int DriverLoadError = 2404;

		[DllImport("coredll.dll", SetLastError=true)]
		static extern IntPtr ActivateDeviceEx(string device, IntPtr regEnts, uint cRegEnts, IntPtr devKey);

		static void Add<T>(List<T> set, T item) {
			if (!set.Contains(item))
				set.Add(item);
		}

		static bool Match(string input, string pattern, out Match match) {
			// Searches right to left, and returns the match through out even when it fails.
			return (match = Regex.Match(input, pattern, RegexOptions.RightToLeft)).Success;
		}

		public static void Deploy() {
			Deploy(typeof(Native).Assembly);
		}

		public static void Deploy(Assembly assembly) {
			if (Environment.OSVersion.Platform != PlatformID.WinCE)
				return;
			
			List<string> driverKeys = new List<string>();
			
			// Normalizes the OEM string so it can match resource names, e.g. "ABC 1-2" becomes
			// "ABC_1_2".
			string oemInfo = SystemParameters.OemInfo.Replace(' ', '_').Replace('-', '_');
			// For "App.Res.ABC_1_2.foo.dll" this captures fileName "foo.dll".
			string pattern = string.Format(@".*\.{0}\.(?<fileName>.*)", oemInfo);
			foreach (string path in assembly.GetManifestResourceNames()) {
				Match match;
				if (!Match(path, pattern, out match))
					continue;

				string fileName = match.Result("${fileName}");
				if (Path.GetExtension(fileName) == ".reg") {
					using (TextReader reader = new StreamReader(assembly.GetManifestResourceStream(path))) {
						string keyName = null;
						for (string line = reader.ReadLine(); line != null; line = reader.ReadLine()) {
							if ((line.Length == 0) || (line[0] == ';'))
								continue;
							
							if (Match(line, @"^\[(?<keyName>.*)\]$", out match)) {
								keyName = match.Result("${keyName}");

								// Stores the path relative to HKEY_LOCAL_MACHINE, such as
								// "Drivers\X", which is the form ActivateDeviceEx receives.
								if (Match(keyName, @"HKEY_LOCAL_MACHINE\\(?<devKey>Drivers\\.*)", out match))
									Add(driverKeys, match.Result("${devKey}"));

								continue;
							}

							if (Match(line, "^\"(?<valueName>.*)\"=\"(?<value>.*)\"$", out match)) {
								Registry.SetValue(keyName, match.Result("${valueName}"), match.Result("${value}"));
								continue;
							}

							if (Match(line, @"^""(?<valueName>.*)""=dword:(?<value>.*)$", out match)) {
								// Hex is parsed as uint and reinterpreted, so "ffffffff" is stored
								// as -1.
								Registry.SetValue(keyName, match.Result("${valueName}"), unchecked((int)uint.Parse(match.Result("${value}"), System.Globalization.NumberStyles.HexNumber)), RegistryValueKind.DWord);
								continue;
							}

							// Any other line format aborts the whole deployment.
							throw new NotImplementedException(line);
						}
					}
					continue;
				}

				try {
					using (Stream src = assembly.GetManifestResourceStream(path))
					using (Stream dst = File.Create(Path.Combine(@"\Windows", fileName))) {
						// The buffer holds the whole resource, which is copied with a single Read.
						byte[] buffer = new byte[src.Length];
						dst.Write(buffer, 0, src.Read(buffer, 0, buffer.Length));
					}
				} catch (IOException) {
				}
			}

			// Throws with the last Win32 error unless that error is DriverLoadError.
			foreach (string path in driverKeys)
				if (ActivateDeviceEx(path, IntPtr.Zero, 0, IntPtr.Zero) == IntPtr.Zero && Marshal.GetLastWin32Error() != DriverLoadError)
					throw new Win32Exception();
		}
	}
}
