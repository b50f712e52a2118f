using System;

namespace SverkerDLL
{
	/// <summary>
	/// Most members take the device as object, so the compiler checks neither its type nor its
	/// value; the implementation decides what designators it accepts.
	/// </summary>
	public interface ISverkerHal
	{
		// BEGIN Public events

		/// <summary>
		/// A transition has been detected (occurs on generators).
		/// </summary>
		event EventHandler<TransitionEventArgs> Transitioned;

		/// <summary>
		/// One or more ESVERKER breaches have occurred in hardware (measurement)
		/// </summary>
		event EventHandler<TripEventArgs> Tripped;

		/// <summary>
		/// Notify subscriber every heart beat.
		/// </summary>
		event EventHandler<TripEventArgs> Clocked;

		/// <summary>
		/// Occurs when HAL receives error event from back-end.
		/// </summary>
		event EventHandler<ErrorEventArgs> Error;

		// END Public events

		/// <summary>
		/// Close the connection
		/// </summary>
		void Close();

		// request I1 status
		object I1 { get; }

		// request I2 status
		object I2 { get; }

		// request I3 status
		object I3 { get; }

		// request U1 status
		object U1 { get; }

		// request U2 status
		object U2 { get; }

		// request U3 status
		object U3 { get; }

		// request U4 status
		object U4 { get; }

		// request binary output status
		object IO { get; }

		// request BI1 status
		object BI1 { get; }
		// request BI2 status
		object BI2 { get; }
		// request BI3 status
		object BI3 { get; }
		// request BI4 status
		object BI4 { get; }

		// request START button status
		object START { get; }

		// request STOP button status
		object STOP { get; }

		/// <summary>
		/// Determines whether the specified module hardware is active.
		/// </summary>
		/// <returns><c>true</c> if the specified device is active, otherwise <c>false</c>.</returns>
		/// <param name="device">Device.</param>
		bool ReadActiveStatus(object device);

		/// <summary>
		/// Reads the number of the active worksheet.
		/// </summary>
		/// <returns>The active worksheet.</returns>
		/// <param name="device">Device.</param>
		int ReadActiveWorksheet(object device);

		/// <summary>
		/// Reads the DC offset value.
		/// </summary>
		/// <returns>The DC offset.</returns>
		/// <param name="device">Device.</param>
		/// <param name="wsNumber">WS number.</param>
		double ReadDCOffset(object device, int wsNumber);

		/// <summary>
		/// Activates the worksheet.
		/// </summary>
		/// <param name="device">Device.</param>
		/// <param name="wsNumber">WS number.</param>
		void ActivateWorksheet(object device, int wsNumber);

		/// <summary>
		/// Writes the DC offset value.
		/// </summary>
		/// <param name="device">Device.</param>
		/// <param name="wsNumber">WS number.</param>
		/// <param name="value">Value.</param>
		void WriteDCOffset(object device, int wsNumber, double value);

		/// <summary>
		/// Activate or deactivate a generator
		/// </summary>
		/// <param name='device'>int enum</param>
		/// <param name='activate'>generator active yes/no</param>
		void ActivateGenerator(object device, bool activate);

		/// <summary>
		/// Heartbeat control; the Clocked event carries its data in TripEventArgs, so a subscriber
		/// must not read Clocked as a trip.
		/// </summary>
		void EnableHeartbeat();

		/// <summary>
		/// Pairs with EnableHeartbeat; the order in which the two are called is left to the caller.
		/// </summary>
		void DisableHeartbeat();

		/// <summary>
		/// data is a single byte, so any payload must fit 0 to 255.
		/// </summary>
		void SendHeartbeat(int nodeId, byte data);

		/// <summary>
		/// Resets the worksheet.
		/// </summary>
		/// <param name="device">Device.</param>
		void ResetWorksheet(object device);

		/// <summary>
		/// Enables the emergency.
		/// </summary>
		/// <param name="device">Device.</param>
		/// <param name="enable">If set to <c>true</c> enable.</param>
		void EnableEmergency(object device, bool enable);

		/// <summary>
		/// Ds sets the amplitude of the WS plafond.
		/// </summary>
		/// <param name="device">Device.</param>
		/// <param name="value">Value.</param>
		/// <param name="wsNumber">WS number.</param>
		void DownloadAmp1(object device, double value, int wsNumber);

		/// <summary>
		/// Reads the amplitude of the WS plafond.
		/// </summary>
		/// <returns>The amp1.</returns>
		/// <param name="device">Device.</param>
		/// <param name="wsNumber">WS number.</param>
		double ReadAmp1(object device, int wsNumber);

		/// <summary>
		/// Downloads the angle of the generation in the WS plafond.
		/// </summary>
		/// <param name="device">Device.</param>
		/// <param name="value">Value.</param>
		/// <param name="wsNumber">WS number.</param>
		void DownloadAngle(object device, double value, int wsNumber);

		/// <summary>
		/// Downloads the frequency of the generation in the WS plafond.
		/// </summary>
		/// <param name="device">Device.</param>
		/// <param name="wsNumber">WS number.</param>
		/// <param name="value">Value.</param>
		void DownloadFrequency(object device, double value, int wsNumber);

		/// <summary>
		/// Set the led blink On and Off
		/// </summary>
		/// <param name="device">Device.</param>
		/// <param name="LedOn">If set to <c>true</c> led on.</param>
		void SetGeneratorLedBlink_OnOff(object device, bool LedOn);

		/// <summary>
		/// Activates the worksheet.
		/// </summary>
		/// <param name="worksheet_index">Worksheet index.</param>
		/// <param name="timeStamp">Time stamp.</param>
		void ActivateWorksheet(int worksheet_index, int timeStamp);

		/// <summary>
		/// Set/clear the global tripping flag. This flag stops the test upon trip condition.
		/// </summary>
		/// <param name="enable_trip">If set to <c>true</c> enable_trip.</param>
		void SetGlobalBiTrip(bool enable_trip);

		/// <summary>
		/// Enables the system state relay broadcasting.
		/// </summary>
		/// <param name="enable">If set to <c>true</c> enable.</param>
		void EnableSystemStateRelayBroadcasting(bool enable);

		/// <summary>
		/// Enables the system state relay reception.
		/// </summary>
		/// <param name="enable">If set to <c>true</c> enable.</param>
		/// <param name="module">Module number or char designator.</param>
		void EnableSystemStateRelayReception(bool enable, object module);

		/// <summary>
		/// Clears the binary input and mask.
		/// </summary>
		void ClearBinaryInputAndMask();

		/// <summary>
		/// Sets a binary input trip or next state transition.
		/// </summary>
		/// <param name="enable_trip">If set to <c>true</c> enable_trip.</param>
		/// <param name="subindex">Subindex.</param>
		/// <param name="next_ws">Number of the next worksheet</param>
		/// <param name="next_ws_delay">Next ws delay in seconds</param>
		void SetBinaryInputTrip(bool enable_trip, int subindex, int next_ws, double next_ws_delay);

		/// <summary>
		/// Sets the worksheet time out.
		/// </summary>
		/// <param name="ws_nr">WS number counted from zero.</param>
		/// <param name="next_ws_nr">Next worksheet in time-out situation.</param>
		/// <param name="time_out_s">Time out in seconds.</param>
		void SetWorksheetTimeout(int ws_nr, int next_ws_nr, double time_out_s);

		/// <summary>
		/// Gets the state of zero crossing option at generation end.
		/// </summary>
		/// <returns><c>true</c>, if zero crossing enabled, <c>false</c> otherwise.</returns>
		/// <param name="device">0=I, 1=U</param>
		bool GetZxAtGenerationEnd(object device);

		/// <summary>
		/// Sets the state zero crossing option at generation end.
		/// </summary>
		/// <param name="device">0=I, 1=U</param>
		/// <param name="enable">If set to <c>true</c> enable.</param>
		void SetZxAtGenerationEnd(object device, bool enable);

		/// <summary>
		/// Gets the state zero crossing option at WS end transition.
		/// </summary>
		/// <returns><c>true</c>, if zero crossing enabled, <c>false</c> otherwise.</returns>
		/// <param name="ws_nr">WS number</param>
		bool GetZxAtStateChange(int ws_nr);

		/// <summary>
		/// Sets the state zero crossing option at WS end transition.
		/// </summary>
		/// <param name="ws_nr">Ws nr.</param>
		/// <param name="enable">If set to <c>true</c> enable.</param>
		void SetZxAtStateChange(int ws_nr, bool enable);

		/// <summary>
		/// Reads the binary output state.
		/// </summary>
		/// <returns>The binary output state.</returns>
		bool ReadBinaryOutputState();

		/// <summary>
		/// Writes the binary output state.
		/// </summary>
		/// <param name="wrvalue">If set to <c>true</c> wrvalue.</param>
		void WriteBinaryOutputState(bool wrvalue);

		/// <summary>
		/// Sets the binary output worksheet property.
		/// </summary>
		/// <param name="ws_nr">WSN umber.</param>
		/// <param name="wrvalue">Generator output state.</param>
		void SetBoWsProperty(int ws_nr, bool wrvalue);

		/// <summary>
		/// Reads the binary input status.
		/// </summary>
		/// <returns>The binary input status.</returns>
		int ReadBinaryInputStatus();

		/// <summary>
		/// Sets the binary input bi sense.
		/// </summary>
		/// <param name="bi">Object, the designator of specified bi.</param>
		/// <param name="sense">Sense: contact closing sense or voltage sense.</param>
		void SetBiSense(object bi, Sense sense);

		/// <summary>
		/// Sets the binary input bi state change.
		/// </summary>
		/// <param name="bi">Object, the designator of specified bi.</param>
		/// <param name="change">Open to close or close to open transition sense.</param>
		void SetBiChange(object bi, Change change);

		/// <summary>
		/// Sets the binary input bi voltage levels.
		/// </summary>
		/// <param name="bi">Object, the designator of specified bi.</param>
		/// <param name="lo">Maximum low voltage.</param>
		/// <param name="hi">Minimum high voltage.</param>
		void SetBiVoltageLevels(object bi, double lo, double hi);

		/// <summary>
		/// Sets the bi filter time.
		/// </summary>
		/// <param name="bi">Object, the designator of specified bi.</param>
		/// <param name="time">Length of filtering time in seconds.</param>
		void SetBiFilterTime(object bi, double time);

		/// <summary>
		/// Gets the am vm.
		/// </summary>
		/// <param name="am_rms">Am_rms.</param>
		/// <param name="am_mean">Am_mean.</param>
		/// <param name="am_freq">Am_freq.</param>
		/// <param name="vm_rms">Vm_rms.</param>
		/// <param name="vm_mean">Vm_mean.</param>
		/// <param name="vm_freq">Vm_freq.</param>
		/// <param name="vam_phi">Vam_phi.</param>
		void GetAmVm(ref double am_rms, ref double am_mean, ref double am_freq, ref double vm_rms, ref double vm_mean, ref double vm_freq, ref double vam_phi);

		/// <summary>
		/// Gets the first I/O error received.
		/// </summary>
		/// <param name="error">Error code.</param>
		void GetIOError(ref int error);

		/// <summary>
		/// Returns Internal temperature measured on specified board.
		/// </summary>
		/// <returns>Temperature</returns>
		/// <param name="device">Board designator: "DSM", "ISM", ...</param>
		double GetBoardTemp(object device);

		/// <summary>
		/// Calibrate DC zero of device.
		/// </summary>
		/// <param name="device">Object device.</param>
		void CalibrateBoard(object device);

		/// <summary>
		/// Gets the range of voltmeter.
		/// </summary>
		/// <returns>The volt meter range.</returns>
		VamRange GetVoltMeterRange();

		/// <summary>
		/// Sets the range of voltmeter.
		/// </summary>
		/// <param name='range'>Range</param> 
		void SetVoltMeterRange(VamRange range);

		/// <summary>
		/// Gets the sense of the input bi.
		/// </summary>
		/// <param name="bi">Bi.</param>
		Sense GetBiSense(object bi);

		/// <summary>
		/// Gets bi state change sense.
		/// </summary>
		/// <param name="bi">Bi.</param>
		Change GetBiChange(object bi);

		/// <summary>
		/// Gets bi low and high voltage levels into arguments lo and hi.
		/// </summary>
		/// <param name="bi">Bi.</param>
		/// <param name="lo">Lo.</param>
		/// <param name="hi">Hi.</param>
		void GetBiVoltageLevels(object bi, ref double lo, ref double hi);

		/// <summary>
		/// Returns bi minimum duration.
		/// </summary>
		/// <returns>The bi filter time.</returns>
		/// <param name="bi">Bi.</param>
		double GetBiFilterTime(object bi);

	}
}
