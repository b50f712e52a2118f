/*
 * Simulates the test-set hardware interface in memory. Configuration calls store values in 16-slot
 * per-worksheet arrays or in per-device dictionaries, and read calls return those values or fixed
 * defaults. Worksheet sequencing runs on one timer: ActivateWorksheet arms it with the current
 * worksheet's timeout, and Callback moves on to that worksheet's configured successor, which
 * rearms it. SimTrip and SimError raise events on thread-pool threads, and a trip can also jump to
 * a worksheet set by SetBinaryInputTrip. GetAmVm turns the stored I1 and U4 settings into meter
 * readings, mapping out-of-range values to infinity or NaN.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;

namespace SverkerDLL
{
	public class SverkerSim : ISverkerHal
	{
		/// <summary>
		/// Static, so this one switch turns logging on or off for every instance; when it is set,
		/// each method writes its call and result through Trace.WriteLine.
		/// </summary>
		public static bool trace = true;
		readonly bool standard = true;

		System.Threading.Timer timer;
		/// <summary>
		/// The worksheet the simulator is currently in. Only ActivateWorksheet(int, int) sets it,
		/// and Callback, TripProc and GetAmVm use it to pick per-worksheet values.
		/// </summary>
		int worksheet_index;

		/// <summary>
		/// Per-worksheet settings for I1 and U4 only, indexed by worksheet number 0–15; downloads
		/// for other generators are not kept.
		/// </summary>
		double[] i1Amp1 = new double[16];
		double[] u4Amp1 = new double[16];
		double[] i1Angle = new double[16];
		double[] u4Angle = new double[16];
		double[] i1Frequency = new double[16];
		double[] u4Frequency = new double[16];
		/// <summary>
		/// -1 marks an unset slot. A time of -1 means no timeout, since it equals Timeout.Infinite
		/// when passed to the timer, and a next or trip of -1 means there is no follow-on
		/// worksheet.
		/// </summary>
		int[] time = NewArray<int>(16, -1);
		int[] next = NewArray<int>(16, -1);
		int[] trip = NewArray<int>(16, -1);
		/// <summary>
		/// Keyed by the device or input object; the getters fill in or fall back to a default for
		/// keys that were never set.
		/// </summary>
		Dictionary<object, bool> zxAtGenerationEnd = new Dictionary<object, bool>();
		bool[] zxAtStateChange = new bool[16];
		bool[] boWsProperty = new bool[16];
		bool binaryOutputState;
		Dictionary<object, Sense> biSense = new Dictionary<object, Sense>();
		Dictionary<object, Change> biChange = new Dictionary<object, Change>();
		/// <summary>
		/// One pair of thresholds shared by every binary input.
		/// </summary>
		double biLo = 5;
		double biHi = 10;
		Dictionary<object, double> biFilterTime = new Dictionary<object, double>();
		Dictionary<object, bool> activeStatus = new Dictionary<object, bool>();
		Dictionary<object, int> activeWorksheet = new Dictionary<object, int>();
		Dictionary<object, double[]> dcOffset = new Dictionary<object, double[]>();

		public SverkerSim(bool standard)
		{
			this.standard = standard;
			// The timer starts disarmed; only ActivateWorksheet arms it.
			timer = new System.Threading.Timer(Callback, null, Timeout.Infinite, Timeout.Infinite);
		}

		/// <summary>
		/// Runs on a timer thread when the current worksheet's timeout elapses. Moving on rearms
		/// the timer with the new worksheet's own timeout, so worksheet 1 (1.5 s, next 2) followed
		/// by worksheet 2 (timeout -1) makes a single step and stops.
		/// </summary>
		void Callback(object state)
		{
			if (next[worksheet_index] != -1)
				ActivateWorksheet(next[worksheet_index], 0);
		}

		public void SetGeneratorLedBlink_OnOff(object device, bool LedOn)
		{
			string s = "Gen: " + ((int)device).ToString() + ", LedOn: " + (LedOn ? "ON" : "OFF");
			if (trace)
				Trace.WriteLine(string.Format(s));
		}

		public void Close()
		{
			if (trace)
				Trace.WriteLine(string.Format("Close()"));
		}

		public bool Standard { get { return standard; } }

		/// <summary>
		/// The device handles are string literals, and the methods compare them with == on object,
		/// which is reference equality; matching works because the same interned literal instance
		/// is returned on every call.
		/// </summary>
		public object I1 { get { return "I1"; } }
		public object I2 { get { return "I2"; } }
		public object I3 { get { return "I3"; } }
		public object U1 { get { return "U1"; } }
		public object U2 { get { return "U2"; } }
		public object U3 { get { return "U3"; } }
		public object U4 { get { return "U4"; } }
		public object IO { get { return "IO"; } }
		public object BI1 { get { return "BI1"; } }
		public object BI2 { get { return "BI2"; } }
		public object BI3 { get { return "BI3"; } }
		public object BI4 { get { return "BI4"; } }
		public object START { get { return "START"; } }
		public object STOP { get { return "STOP"; } }

		public void ActivateGenerator(object device, bool activate)
		{
			if (trace)
				Trace.WriteLine(string.Format("ActivateGenerator({0}, {1})", device, activate));
			// Read back through ReadActiveStatus, which GetAmVm uses to decide whether I1 or U4
			// contributes readings.
			activeStatus[device] = activate;
		}
		public void ResetWorksheet(object device)
		{
			if (trace)
				Trace.WriteLine(string.Format("ResetWorksheet({0})", device));
		}
		public void EnableEmergency(object device, bool enable)
		{
			if (trace)
				Trace.WriteLine(string.Format("EnableEmergency({0}, {1})", device, enable));
		}
		public void DownloadAmp1(object device, double value, int wsNumber)
		{
			if (trace)
				Trace.WriteLine(string.Format("DownloadAmp1({0}, {1}, {2})", device, value, wsNumber));
			// Any device other than I1 or U4 is logged but not stored.
			if (device == I1)
				i1Amp1[wsNumber] = value;
			else if (device == U4)
				u4Amp1[wsNumber] = value;
		}
		public void DownloadAngle(object device, double value, int wsNumber)
		{
			if (trace)
				Trace.WriteLine(string.Format("DownloadAngle({0}, {1}, {2})", device, value, wsNumber));
			if (device == I1)
				i1Angle[wsNumber] = value;
			else if (device == U4)
				u4Angle[wsNumber] = value;
		}
		public void DownloadFrequency(object device, double value, int wsNumber)
		{
			if (trace)
				Trace.WriteLine(string.Format("DownloadFrequency({0}, {1}, {2})", device, value, wsNumber));
			if (device == I1)
				i1Frequency[wsNumber] = value;
			else if (device == U4)
				u4Frequency[wsNumber] = value;
		}
		/// <summary>
		/// The worksheet index must be 0–15. Transitioned fires only when the index changes, and
		/// the field is assigned inside the argument so handlers already see the new index. The
		/// timer is rearmed either way, so re-activating the current worksheet restarts its
		/// timeout.
		/// </summary>
		public void ActivateWorksheet(int worksheet_index, int timeStamp)
		{
			if (trace)
				Trace.WriteLine(string.Format("ActivateWorksheet({0}, {1})",
					worksheet_index, timeStamp));
			if (worksheet_index != this.worksheet_index)
				OnTransitioned(new TransitionEventArgs(Environment.TickCount / 1000.0, this.worksheet_index = worksheet_index));
			// time[] holds milliseconds, and -1 disarms the timer.
			timer.Change(time[worksheet_index], Timeout.Infinite);
		}
		public void SetGlobalBiTrip(bool enable_trip)
		{
			if (trace)
				Trace.WriteLine(string.Format("SetGlobalBiTrip({0})", enable_trip));
		}
		public void EnableSystemStateRelayBroadcasting(bool enable)
		{
			if (trace)
				Trace.WriteLine(string.Format("EnableSystemStateRelayBroadcasting({0})", enable));
		}
		public void EnableSystemStateRelayReception(bool enable, object module)
		{
			if (trace)
				Trace.WriteLine(string.Format("EnableSystemStateRelayReception({0}, {1})", enable, module));
		}
		public void ClearBinaryInputAndMask()
		{
			if (trace)
				Trace.WriteLine(string.Format("ClearBinaryInputAndMask"));
		}
		public void SetBinaryInputTrip(bool enable_trip, int subindex, int next_ws, double next_ws_delay)
		{
			if (trace)
				Trace.WriteLine(string.Format("SetBinaryInputTrip({0}, {1}, {2}, {3})",
					enable_trip, subindex, next_ws, next_ws_delay));
			// subindex selects the worksheet whose trip target is set; TripProc reads trip[] by
			// the current worksheet index.
			Trace.Assert(subindex > 0);
			trip[subindex] = next_ws;
		}

		/// <summary>
		/// Fills a new array with one value, so unset slots can hold -1 instead of 0.
		/// </summary>
		static T[] NewArray<T>(int length, T value)
		{
			var result = new T[length];
			for (int index = 0; index < length; index++)
				result[index] = value;
			return result;
		}

		public void SetWorksheetTimeout(int ws_nr, int next_ws_nr, double time_out_s)
		{
			if (trace)
				Trace.WriteLine(string.Format("SetWorksheetTimeout({0}, {1}, {2})",
					ws_nr, next_ws_nr, time_out_s));
			Trace.Assert(ws_nr > 0);
			// Converts seconds to whole milliseconds, for example 1.5 s becomes 1500; any negative
			// timeout becomes -1, meaning no timeout.
			time[ws_nr] = time_out_s < 0 ? -1 : Convert.ToInt32(1000 * time_out_s);
			next[ws_nr] = next_ws_nr;
		}
		public bool GetZxAtGenerationEnd(object device)
		{
			// An unknown device is recorded as false first, so the indexer below does not throw.
			if (!zxAtGenerationEnd.ContainsKey(device))
				zxAtGenerationEnd[device] = false;
			if (trace)
				Trace.WriteLine(string.Format("GetZxAtGenerationEnd({0}) == {1}", device, zxAtGenerationEnd[device]));
			return zxAtGenerationEnd[device];
		}
		public void SetZxAtGenerationEnd(object device, bool enable)
		{
			if (trace)
				Trace.WriteLine(string.Format("SetZxAtGenerationEnd({0}, {1})", device, enable));
			zxAtGenerationEnd[device] = enable;
		}
		public bool GetZxAtStateChange(int ws_nr)
		{
			if (trace)
				Trace.WriteLine(string.Format("GetZxAtStateChange({0}) == {1}", ws_nr, zxAtStateChange[ws_nr]));
			return zxAtStateChange[ws_nr];
		}
		public void SetZxAtStateChange(int ws_nr, bool enable)
		{
			if (trace)
				Trace.WriteLine(string.Format("SetZxAtStateChange({0}, {1})", ws_nr, enable));
			zxAtStateChange[ws_nr] = enable;
		}
		public bool ReadBinaryOutputState()
		{
			if (trace)
				Trace.WriteLine(string.Format("ReadBinaryOutputState() == {0}", binaryOutputState));
			return binaryOutputState;
		}
		/// <summary>
		/// OnTransitioned also calls this with the per-worksheet flag, so each worksheet change
		/// overwrites the value written here.
		/// </summary>
		public void WriteBinaryOutputState(bool wrvalue)
		{
			binaryOutputState = wrvalue;
			if (trace)
				Trace.WriteLine(string.Format("WriteBinaryOutputState({0})", binaryOutputState));
		}
		public void SetBoWsProperty(int ws_nr, bool wrvalue)
		{
			// OnTransitioned reads this flag on each worksheet change to set the binary output.
			boWsProperty[ws_nr] = wrvalue;
			if (trace)
				Trace.WriteLine(string.Format("SetBoWsProperty({0}, {1})", ws_nr, boWsProperty[ws_nr]));
		}
		public int ReadBinaryInputStatus()
		{
			if (trace)
				Trace.WriteLine(string.Format("ReadBinaryInputStatus() == {0:X2}", 0));
			// No binary input is ever reported as set; trips come only from SimTrip.
			return 0;
		}
		public void SetBiSense(object bi, Sense sense)
		{
			if (trace)
				Trace.WriteLine(string.Format("SetBiSense({0}, {1})", bi, sense));
			biSense[bi] = sense;
		}
		public void SetBiChange(object bi, Change change)
		{
			if (trace)
				Trace.WriteLine(string.Format("SetBiChange({0}, {1})", bi, change));
			biChange[bi] = change;
		}
		public void SetBiVoltageLevels(object bi, double lo, double hi)
		{
			// The bi argument is not used for storage, so these levels apply to all inputs.
			biLo = lo;
			biHi = hi;
			if (trace)
				Trace.WriteLine(string.Format("SetBiVoltageLevels({0}, {1}, {2})",
					bi, biLo, biHi));
		}
		public void SetBiFilterTime(object bi, double time)
		{
			biFilterTime[bi] = time;
			if (trace)
				Trace.WriteLine(string.Format("SetBiFilterTime({0}, {1})", bi, biFilterTime[bi]));
		}
		public bool ReadActiveStatus(object device)
		{
			if (!activeStatus.ContainsKey(device))
				activeStatus[device] = false;
			if (trace)
				Trace.WriteLine(string.Format("ReadActiveStatus({0}) == {1}", device, activeStatus[device]));
			return activeStatus[device];
		}
		public int ReadActiveWorksheet(object device)
		{
			// Per-device worksheet set by ActivateWorksheet(object, int), kept apart from the
			// timer-driven worksheet_index; it defaults to 0.
			if (!activeWorksheet.ContainsKey(device))
				activeWorksheet[device] = 0;
			if (trace)
				Trace.WriteLine(string.Format("ReadActiveWorksheet({0}) == {1}", device, activeWorksheet[device]));
			return activeWorksheet[device];
		}
		public double ReadDCOffset(object device, int wsNumber)
		{
			// A device seen for the first time gets 16 zeroed offsets, so unwritten slots read as
			// 0.
			if (!dcOffset.ContainsKey(device))
				dcOffset[device] = new double[16];
			if (trace)
				Trace.WriteLine(string.Format("ReadDCOffset({0}, {1}) == {2}",
					device, wsNumber, dcOffset[device][wsNumber]));
			return dcOffset[device][wsNumber];
		}
		public double ReadAmp1(object device, int wsNumber)
		{
			if (!dcOffset.ContainsKey(device))
				dcOffset[device] = new double[16];
			// Only I1 and U4 keep amplitudes; any other device reads 0.
			double amp = device == I1 ? i1Amp1[wsNumber] : device == U4 ? u4Amp1[wsNumber] : 0.0;
			if (trace)
				Trace.WriteLine(string.Format("ReadAmp1({0}, {1}) == {2}",
					device, wsNumber, amp));
			return amp;
		}
		/// <summary>
		/// Records the device's worksheet for ReadActiveWorksheet only; it neither raises
		/// Transitioned nor touches the timer.
		/// </summary>
		public void ActivateWorksheet(object device, int wsNumber)
		{
			if (trace)
				Trace.WriteLine(string.Format("ActivateWorksheet({0}, {1})", device, wsNumber));
			activeWorksheet[device] = wsNumber;
		}
		public void WriteDCOffset(object device, int wsNumber, double value)
		{
			if (trace)
				Trace.WriteLine(string.Format("WriteDCOffset({0}, {1}, {2})",
					device, wsNumber, value));
			if (!dcOffset.ContainsKey(device))
				dcOffset[device] = new double[16];
			dcOffset[device][wsNumber] = value;
		}

		/// <summary>
		/// Indexed by (int)VamRange, so the range's integer value must be 0–4; for example, value 2
		/// gives limits of 101.1 rms and 120.1 dc.
		/// </summary>
		static double[] max_voltage_range_rms = { 920.1, 10.1, 101.1, 920.1, 1.1 };

		static double[] max_voltage_range_dc = { 1200.1, 12.1, 120.1, 1200.1, 1.2 };

		public void GetAmVm(
			ref double am_rms, ref double am_mean, ref double am_freq,
			ref double vm_rms, ref double vm_mean, ref double vm_freq,
			ref double vam_phi)
		{
			var vam = (int)voltMeterRange;
			// RMS and frequency come from the timer-driven worksheet_index, while the DC mean uses
			// the device's ReadActiveWorksheet entry. An inactive generator reads 0, or NaN for
			// frequency.
			am_rms = ReadActiveStatus(I1) ? i1Amp1[worksheet_index] : 0.0;
			// Over-range current reads as positive infinity, so 12.0 becomes PositiveInfinity.
			if (am_rms > 10.0)
				am_rms = Double.PositiveInfinity;
			am_mean = ReadActiveStatus(I1) ? ReadDCOffset(I1, ReadActiveWorksheet(I1)) : 0.0;
			if (am_mean > 15.0)
				am_mean = Double.PositiveInfinity;
			else if (am_mean < -15.0)
				am_mean = Double.NegativeInfinity;
			am_freq = ReadActiveStatus(I1) ? i1Frequency[worksheet_index] : Double.NaN;
			// Frequencies above 400 read as positive infinity, and those below 5 read as NaN,
			// including 0 from a worksheet that was never set.
			if (am_freq > 400.0)
				am_freq = Double.PositiveInfinity;
			else if (am_freq < 5.0)
				am_freq = Double.NaN;

			vm_rms = ReadActiveStatus(U4) ? u4Amp1[worksheet_index] : 0.0;
			// With range value 1, 10.1 is the highest finite rms reading; 10.2 becomes positive
			// infinity.
			if (vm_rms > max_voltage_range_rms[vam])
				vm_rms = Double.PositiveInfinity;
			vm_mean = ReadActiveStatus(U4) ? ReadDCOffset(U4, ReadActiveWorksheet(U4)) : 0.0;
			if (vm_mean > max_voltage_range_dc[vam])
				vm_mean = Double.PositiveInfinity;
			else if (vm_mean < -max_voltage_range_dc[vam])
				vm_mean = Double.NegativeInfinity;
			vm_freq = ReadActiveStatus(U4) ? u4Frequency[worksheet_index] : Double.NaN;
			if (vm_freq > 400.0)
				vm_freq = Double.PositiveInfinity;
			else if (vm_freq < 5.0)
				vm_freq = Double.NaN;

			// Phase is the U4 angle minus the I1 angle, so 1.0 - 0.25 gives 0.75. Because NaN
			// never equals NaN, a NaN frequency on either side makes the phase NaN, and results
			// beyond ±2π also become NaN.
			vam_phi = ReadActiveStatus(I1) && ReadActiveStatus(U4) && am_freq == vm_freq ?
				u4Angle[worksheet_index] - i1Angle[worksheet_index] :
				Double.NaN;
			if (Math.Abs(vam_phi) > 2 * Math.PI)
				vam_phi = Double.NaN;
		}

		public double GetBoardTemp(object device)
		{
			if (trace)
				Trace.WriteLine(string.Format("GetBoardTemp({0}) == {1}", device, 25));
			// Fixed reading; no temperature is simulated.
			return 25.0;
		}
		public void CalibrateBoard(object device)
		{
			if (trace)
				Trace.WriteLine(string.Format("CalibrateBoard({0})", device));
		}

		/// <summary>
		/// Starts at the enum's zero value, which selects the first entry of the limit tables in
		/// GetAmVm.
		/// </summary>
		VamRange voltMeterRange;

		public VamRange GetVoltMeterRange()
		{
			if (trace)
				Trace.WriteLine(string.Format("GetVoltMeterRange() == {0}", voltMeterRange));
			return voltMeterRange;
		}
		public void SetVoltMeterRange(VamRange range)
		{
			if (trace)
				Trace.WriteLine(string.Format("SetVoltMeterRange({0})", range));
			voltMeterRange = range;
		}
		public Sense GetBiSense(object bi)
		{
			// Unconfigured inputs default to Voltage here, Change.No below and a 0.01 filter time.
			var sense = biSense.ContainsKey(bi) ? biSense[bi] : Sense.Voltage;
			if (trace)
				Trace.WriteLine(string.Format("GetBiSense({0}) == {1}", bi, sense));
			return sense;
		}
		public Change GetBiChange(object bi)
		{
			var change = biChange.ContainsKey(bi) ? biChange[bi] : Change.No;
			if (trace)
				Trace.WriteLine(string.Format("GetBiChange({0}) == {1}", bi, change));
			return change;
		}
		public void GetBiVoltageLevels(object bi, ref double lo, ref double hi)
		{
			lo = biLo;
			hi = biHi;
			if (trace)
				Trace.WriteLine(string.Format("GetBiVoltageLevels({0}, {1}, {2})",
					bi, lo, hi));
		}
		public double GetBiFilterTime(object bi)
		{
			var time = biFilterTime.ContainsKey(bi) ? biFilterTime[bi] : 0.01;
			if (trace)
				Trace.WriteLine(string.Format("GetBiFilterTime({0}) == {1}", bi, time));
			return time;
		}
		/// <summary>
		/// Always reports 0.
		/// </summary>
		public void GetIOError(ref int response)
		{
			response = 0;
		}

		/// <summary>
		/// Backing delegates for the four events. The custom add and remove accessors are marked
		/// Synchronized, which locks on this instance.
		/// </summary>
		private System.EventHandler<TransitionEventArgs> transitioned;
		private System.EventHandler<TripEventArgs> tripped;
		private System.EventHandler<ErrorEventArgs> error;
		private System.EventHandler<TripEventArgs> clocked;
		public event System.EventHandler<TransitionEventArgs> Transitioned
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				transitioned += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				transitioned -= value;
			}
		}

		/// <summary>
		/// Sets the binary output from the SetBoWsProperty flag for e.State before the handlers
		/// run, so they see the updated output.
		/// </summary>
		protected virtual void OnTransitioned(TransitionEventArgs e)
		{
			WriteBinaryOutputState(boWsProperty[e.State]);
			if (transitioned != null)
				transitioned(this, e);
		}

		public event System.EventHandler<TripEventArgs> Tripped
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				tripped += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				tripped -= value;
			}
		}

		protected virtual void OnTrip(TripEventArgs e)
		{
			if (tripped != null)
				tripped(this, e);
		}

		public event System.EventHandler<ErrorEventArgs> Error
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				error += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				error -= value;
			}
		}

		protected virtual void OnError(ErrorEventArgs e)
		{
			if (error != null)
				error(this, e);
		}

		public event System.EventHandler<TripEventArgs> Clocked
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				clocked += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				clocked -= value;
			}
		}

		protected virtual void OnClocked(TripEventArgs e)
		{
			if (clocked != null)
				clocked(this, e);
		}

		/// <summary>
		/// Sources 1–4 select BI1–BI4. An input whose change setting was explicitly set to
		/// Change.No ignores the trip, while an input that was never configured still trips. The
		/// work is queued to the thread pool, so the caller returns at once and handlers run on
		/// another thread.
		/// </summary>
		public void SimTrip(int source)
		{
			object[] inputs = { null, BI1, BI2, BI3, BI4 };
			if (biChange.ContainsKey(inputs[source]) && biChange[inputs[source]] == Change.No)
				return;
    	if (trace)
	      Trace.WriteLine(string.Format("Trip({0})", source));
  	  System.Threading.ThreadPool.QueueUserWorkItem(TripProc,
    		  new TripEventArgs(Environment.TickCount / 1000.0, source));
		}

		/// <summary>
		/// Raises Tripped and then Clocked with the same arguments, then follows the current
		/// worksheet's trip target if there is one, which raises Transitioned and rearms the timer.
		/// </summary>
		void TripProc(object state)
		{
			OnTrip(state as TripEventArgs);
			OnClocked(state as TripEventArgs);
			if (trip[worksheet_index] != -1)
				ActivateWorksheet(trip[worksheet_index], 0);
		}

		/// <summary>
		/// Queued like SimTrip; errorCode goes into the event arguments but not into the trace
		/// text.
		/// </summary>
		public void SimError(int type, int instance, int cause, int severity, int errorCode)
		{
    	if (trace)
				Trace.WriteLine(string.Format("Error({0}, {1}, {2}, {3})",
					type, instance, cause, severity));
		  System.Threading.ThreadPool.QueueUserWorkItem(ErrorProc,
			  new ErrorEventArgs(type, instance, cause, severity, errorCode));
		}

		void ErrorProc(object state)
		{
			OnError(state as ErrorEventArgs);
		}

		/// <summary>
		/// The heartbeat calls do nothing in the simulator.
		/// </summary>
		public void EnableHeartbeat()
		{
		}

		public void DisableHeartbeat()
		{
		}

		public void SendHeartbeat(int nodeId, byte data)
		{
		}
	}
}
