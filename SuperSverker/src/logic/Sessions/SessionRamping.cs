/*
 * Runs a ramping test. State 1 is an optional prefault state and state 2 is the ramp; state 2
 * lasts the computed ramp time and stops when a binary input trips. Machine states are written to
 * the registry and reloaded into the state machine, which calls back into StateMachineStateChange,
 * StateMachineTrip, StateMachineDone and StateMachineIdle. Worksheet 1 holds the start values,
 * worksheet 2 the ramp rates, worksheet 3 the end values and worksheet 4 the measured or reloaded
 * values. During state 2 a one-second timer pulls RMS readings into worksheet 4 for the modules in
 * rampFetchList. A trip captures the settings into ResultRecording, idle turns the measured values
 * into its result, and LoadRecording expands saved settings back to three states and reloads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using SuperSverker.Messages;
using ToGui = SuperSverker.Messages.ToGui;

namespace SuperSverker.logic.Sessions
{

    public partial class SessionRamping : BaseSession
	{
		private SuperSverker.logic.TripPanelUpdateEventHandler tripPanelUpdateHandler;
		private System.EventHandler systemErrorHandler;

		/// <summary>
		/// The timer starts at TIMER_STEP-3 ms and is then retuned to TIMER_STEP-10 or
		/// TIMER_STEP+5, so the average tick stays near one second.
		/// </summary>
		public const int TIMER_STEP = 1000;//1 sek
		/// <summary>
		/// Used both as a HKLM subkey and through RegBinaryAccess. Its AppTimers value holds two
		/// floats: [0] is the prefault time in microseconds and [1] is the ramp time from
		/// CalculateTripTime.
		/// </summary>
		private const string DEVICE = "SOFTWARE\\Sverker900\\APP\\RAMPING";

		//DISPATCHERS
		private System.Action<SuperSverker.Messages.MessageToGui> messageToGuiAction;
		/// <summary>
		/// Every GUI notification in this class goes through this delegate, so it must be assigned
		/// before the state machine calls back or a recording is loaded, or invoking it throws.
		/// </summary>
		public override System.Action<SuperSverker.Messages.MessageToGui> MessageToGuiAction
		{
			get { return this.messageToGuiAction; }
			set { this.messageToGuiAction = value; }
		}

		/// <summary>
		/// Set by SetMachineState, used as the fallback mode when a recording fails its config
		/// check, and written into Settings.Mode by settingsSave.
		/// </summary>
		private string currentState = "PREFAULT";


		private string applicationName;
		private SverkerDLL.Database.IDatabase dataBase;
		private SverkerDLL.CANOpen.CanOpenManager canopen;
		private SverkerDLL.AccessWrapperGpio gpio;

		/// <summary>
		/// Refreshed from the database by ResetWorkSheet, InitiateBinaryInputState and
		/// CalculateTripTime, and passed to SetMaxUsedWorksheets.
		/// </summary>
		private System.Collections.Generic.List<SverkerDLL.GeneratorBase> currentlyActiveDevices;
		private string current_generatorview;
		private uint prefault_timer_period;

		private System.Threading.Timer running_session_timer;
		private string current_actiontype;

		/// <summary>
		/// Together these give the average interval between ramp timer ticks. They are reset each
		/// time state 2 is entered.
		/// </summary>
		private int startTickConter=0;
		private int sumSteps = 0;


		/// <summary>
		/// Created fresh by StartTestSession and cleared by StopTestSession. StateMachineTrip fills
		/// its settings and trip record, and StateMachineIdle adds the measured generator values.
		/// </summary>
		private SuperSverker.logic.Report.Recording ResultRecording;
		/// <summary>
		/// Maps each ramping module to a bit mask of what it ramps: 1 amplitude, 2 dc, 4 angle, 8
		/// frequency. It is rebuilt by CalculateTripTime and passed to RetrieveRMSValues.
		/// </summary>
		private System.Collections.Generic.Dictionary<SverkerDLL.GeneratorBase, uint> rampFetchList;

		/// <summary>
		/// True only between StartTestSession and the next save, stop or load. SaveRecording copies
		/// the result only while it is set.
		/// </summary>
		private bool testExecuted;
		private bool NewRecordingFormat;
		private bool Show3Uo;//include 3Uo in result and settings

		/// <summary>
		/// Outputs of CalculateTripTime, read back through GetRampSetupErrorInfo. noRampValues
		/// stays true when no worksheet 2 ramp is nonzero, and limitValuesOK turns false when any
		/// ramped quantity has no distance to its end value.
		/// </summary>
		public bool noRampValues = true;
		public bool limitValuesOK = true;


		/// <summary>
		/// The order matters here: ResetWorkSheet fills currentlyActiveDevices before
		/// SetMaxUsedWorksheets uses it. The registry states must be written before LoadFromReg
		/// reads them, and sessionStarted is set only after everything else.
		/// </summary>
		public SessionRamping(string applicationName, string generatorviewer)
		{
			testIsRunning = false;
			sessionStarted = false;
			this.applicationName = applicationName;
			current_generatorview = generatorviewer;

			dataBase = SverkerDLL.Database.DeviceDatabase.Instance;
			canopen = SverkerDLL.CANOpen.CanOpenManager.Instance;
			gpio = SverkerDLL.AccessWrapperGpio.Instance;
			rampFetchList = new System.Collections.Generic.Dictionary<SverkerDLL.GeneratorBase, uint>();
			ResetWorkSheet();
			SverkerDLL.SYSTEM_SETTINGS.MaxUsedWorksheets = 4; // ID 0 är användas ej
			canopen.SetMaxUsedWorksheets(currentlyActiveDevices, SverkerDLL.SYSTEM_SETTINGS.MaxUsedWorksheets);
			InitiateBinaryInputState();
			// The machine is built with room for 7 states; this session writes states 1 to 4.
			SM = new TheStateMachine(this, dataBase, 7);//Endast 4st används v5.0
			hasResult = false;
			ResultRecording = null;
			testExecuted = false;
			InitializeBords();
			float[] timer_values = new float[2];
			uint reg_key = logic.RegBinaryAccess.RegCreateKey(DEVICE);
			logic.RegBinaryAccess.RegReadValue(reg_key, "AppTimers", timer_values);
			// Only the computed ramp time is cleared, so a stale value from an earlier session is
			// not kept; the stored prefault time in [0] is written back unchanged.
			timer_values[1] = 0F;		// resulting time from above
			logic.RegBinaryAccess.RegSetValue(reg_key, "AppTimers", timer_values);
			logic.RegBinaryAccess.RegCloseKey(reg_key);
			SetupPrefaultState();

			Microsoft.Win32.RegistryKey key0 = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(DEVICE);
			// Marks the GUI values as changed. StartTestSession clears this flag again.
			key0.SetValue("GUIValuesChanges", 1, Microsoft.Win32.RegistryValueKind.DWord);
			key0.Close();
			// After the states load, state 2's duration is zeroed and saved, and the registry is
			// read again so SM holds the zeroed value.
			SM.LoadFromReg("SOFTWARE\\Sverker900\\APP\\RAMPING\\Ramping");
			SuperSverker.logic.MachineState st2 = SM.States[2];
			st2.M_TIME = 0;
			st2.Save2Reg("SOFTWARE\\Sverker900\\APP\\RAMPING\\Ramping", 2);
			SM.LoadFromReg("SOFTWARE\\Sverker900\\APP\\RAMPING\\Ramping");

			sessionStarted = true;
		}

		/// <summary>
		/// Writes the prefault-only layout: state 1 runs with no trip handling and is the last
		/// state, then states 2 to 4 are rewritten.
		/// </summary>
		private void SetupPrefaultState()
		{
			SuperSverker.logic.MachineState State0 = new SuperSverker.logic.MachineState(SuperSverker.logic.MachineState.STATE_TYPE.ON);
			State0.ON_TRIP = SuperSverker.logic.MachineState.TRIP_TYPE.IGNORE;
			State0.Property.start_trip_timer = false;
			State0.T_MODE = TripPanelUpdateEventArgs.TIMER_MODE.OFF;
			State0.TripFormat = "------";
			State0.BO = true;
			// A nonzero M_TIME makes StartTestSession start at state 1.
			State0.M_TIME = -1;
			// With state 1 marked last, the check in StartTestSession fails, so no ramp time is
			// computed in prefault mode.
			State0.Property.last_state = true;
			State0.Save2Reg("SOFTWARE\\Sverker900\\APP\\RAMPING\\Ramping", 1);

			CreateSequenceState();
			CreateLimitState();
			CreateResultState();

		}

		/// <summary>
		/// Writes the sequence layout: a timed prefault in state 1 that is not the last state, so
		/// the machine goes on to ramp state 2.
		/// </summary>
		private void SetupSequenceState()
		{
			float[] timer_values = new float[2];
			uint reg_key = logic.RegBinaryAccess.RegCreateKey(DEVICE);
			logic.RegBinaryAccess.RegReadValue(reg_key, "AppTimers", timer_values);
			logic.RegBinaryAccess.RegCloseKey(reg_key);

			SuperSverker.logic.MachineState State1 = new SuperSverker.logic.MachineState(SuperSverker.logic.MachineState.STATE_TYPE.ON);
			State1.ON_TRIP = SuperSverker.logic.MachineState.TRIP_TYPE.IGNORE; // Ignore
			State1.Property.start_trip_timer = true;

			State1.T_MODE = TripPanelUpdateEventArgs.TIMER_MODE.START_DOWN_COUNT;

			State1.TripFormat = "PreT {0:F03}";
			State1.BO = true;
			// AppTimers[0] holds the prefault time in microseconds, and M_TIME is in seconds, so
			// the value is divided by 1e6. saveTimer divides the same value by 1000 to write
			// MaxDuration in ms, and LoadTimersFromRecord multiplies that by 1000 again.
			State1.M_TIME = timer_values[0] / (1000.0F * 1000.0F);
			// Marking state 1 as not last is what lets StartTestSession compute and store the ramp
			// time for state 2.
			State1.Property.last_state = false;
			State1.Save2Reg("SOFTWARE\\Sverker900\\APP\\RAMPING\\Ramping", 1);

			CreateSequenceState();
			CreateLimitState();
			CreateResultState();
		}

		/// <summary>
		/// State 2 is the ramp. A trip stops execution, and the trip timer counts up. M_TIME is 0
		/// here; StartTestSession replaces it with the computed ramp time.
		/// </summary>
		private void CreateSequenceState()
		{
			SuperSverker.logic.MachineState State2 = new SuperSverker.logic.MachineState(SuperSverker.logic.MachineState.STATE_TYPE.ON);
			State2.ON_TRIP = SuperSverker.logic.MachineState.TRIP_TYPE.TRIP_STOP_EXE;
			State2.Property.start_trip_timer = true;

			State2.T_MODE = TripPanelUpdateEventArgs.TIMER_MODE.START_UP_COUNT;

			State2.TripFormat = "Trip {0:F03}";
            State2.BO = true;
			State2.M_TIME = 0;
			State2.Property.last_state = true;
			State2.Save2Reg("SOFTWARE\\Sverker900\\APP\\RAMPING\\Ramping", 2);

		}

		/// <summary>
		/// Slots 3 and 4 are written as OFF states so that stale registry entries are not loaded by
		/// LoadFromReg.
		/// </summary>
		private void CreateLimitState()
		{
			SuperSverker.logic.MachineState State4 = new SuperSverker.logic.MachineState(SuperSverker.logic.MachineState.STATE_TYPE.OFF);
			State4.Property.last_state = true;
			State4.Save2Reg("SOFTWARE\\Sverker900\\APP\\RAMPING\\Ramping", 3);
		}

		private void CreateResultState()
		{
			SuperSverker.logic.MachineState State4 = new SuperSverker.logic.MachineState(SuperSverker.logic.MachineState.STATE_TYPE.OFF);
			State4.Property.last_state = true;
			State4.Save2Reg("SOFTWARE\\Sverker900\\APP\\RAMPING\\Ramping", 4);
		}


		/// <summary>
		/// Default harmonics for the RAMP view are applied only when expert mode is off. The
		/// worksheets are then initialised, prepared for worksheets 1, 2, 3 and 5, and saved to the
		/// registry.
		/// </summary>
		private void InitializeBords()
		{
			// SET DEFAULT HARMONICS
			System.Collections.Generic.List<string> generatorList = new System.Collections.Generic.List<string>()
			{ "U1", "U2", "U3", "U4", "I1", "I2", "I3" };

			SverkerDLL.SYSTEM_SETTINGS advancedSettings = new SverkerDLL.SYSTEM_SETTINGS();
			advancedSettings.Reg2val("SOFTWARE\\Sverker900");
			if (advancedSettings.EXPERT_MODE_ON_OFF == 0)
			{
				SuperSverker.Utilities.SetHarmonicsDefault(generatorList,
					new System.Collections.Generic.List<string>() { "RAMP" },
					new System.Collections.Generic.List<int>() { 4 });

			}
			// INITIATE WORKSHEETS
            SuperSverker.Utilities.InitializeWS(applicationName, 5);
			// SEND THE WORKSHEETS TO BOARDS
			System.Collections.Generic.List<uint> list2 = new System.Collections.Generic.List<uint>() { 1, 2, 3, 5 };
			dataBase.ConnectionDependentPrep(list2);
            SuperSverker.Utilities.SaveWSToRegistry(applicationName);
			// Worksheets 2 and 1 go to the boards, then worksheet 1 is copied into worksheet 4 so
			// the measured-value sheet starts from the prefault values.
			dataBase.WriteWorksheetToBoard(2, true);
			dataBase.WriteWorksheetToBoard(1, true);
			dataBase.CopyWorksheet(1, 4, false, 1);


		}

		/// <summary>
		/// Resets every active generator except U4 while the supply is switched on. For example, U4
		/// with OnOff true is skipped, while U4 with OnOff false is reset.
		/// </summary>
		private void ResetWorkSheet()
		{
			SverkerDLL.SUPPLY_SETUP supply = new SverkerDLL.SUPPLY_SETUP();

			supply.Reg2val();

			currentlyActiveDevices = dataBase.GetActiveGenerators();
			foreach (SverkerDLL.GeneratorBase device in currentlyActiveDevices)
			{
				if (!device.NAME.Equals("U4") || !supply.OnOff)
				{
					canopen.ResetWorksheet(device.NAME);
				}
			}
		}


		#region new SM -feed

		/// <summary>
		/// Timeouts need no handling here; the end of a state is handled in StateMachineDone and
		/// StateMachineIdle.
		/// </summary>
		public override void StateMachine_StateTimeout(int state, uint biStatus)
		{
		}

		/// <summary>
		/// If either state recorded a trip source, the trip panel is left as StateMachineTrip set
		/// it. Otherwise the test is marked stopped and the panel shows STOPPED with no time.
		/// </summary>
		public override void StateMachineDone(int state_nr, uint biStatus)
		{
			bool contactTimeout = false;
			Stop_timers();

			UInt32 state_nr_32 = System.Convert.ToUInt32(state_nr);

			if (SM.States[1].Property.trip_source != 0 || SM.States[2].Property.trip_source != 0)
			{
				contactTimeout = true;
			}

			if (!contactTimeout)
			{
				this.testIsRunning = false;
				TripPanelUpdateEventArgs e = new TripPanelUpdateEventArgs();
				e.trip_panel_text = "STOPPED";
				e.timer_value = -1;
				e.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.STOP;
				MessageToGuiAction(new ToGui.TripPanelUpdate(e));

			}
		}

		/// <summary>
		/// State 0 means there was no run, so only GenerationEnd is sent. For a real run, the timer
		/// is stopped first so it cannot fetch again, and the final RMS values are read into
		/// worksheet 4 after a short pause.
		/// </summary>
		public override void StateMachineIdle(int state_nr)
		{
			if (state_nr > 0)
			{
				testIsRunning = false;
				Stop_timers();
				System.Threading.Thread.Sleep(100);
				dataBase.RetrieveRMSValues(4, (uint)state_nr, rampFetchList, false);

				// --- test result
				if (ResultRecording != null)
				{
					if (ResultRecording.HasResult)
					{
						saveResult(ResultRecording,
							ResultRecording.Result.Records[0],
							ResultRecording.MachineConfig);
					}
				}
			}

			MessageToGuiAction(new ToGui.GenerationEnd());
		}

		/// <summary>
		/// Sorts the active non-supply generators into voltage and current masters and slaves by
		/// mode and device type. VOLTAGE_GEN1 generators get their worksheet copied directly from
		/// wsNumber to resultWs.
		/// </summary>
		private void AdjustResults(string applicationName, uint wsNumber, uint resultWs)
		{
			System.Collections.Generic.List<SverkerDLL.GeneratorBase> actDevices = dataBase.GetActiveGenerators();
			SverkerDLL.GeneratorBase voltageMaster = null;
			SverkerDLL.GeneratorBase currentMaster = null;
			System.Collections.Generic.List<SverkerDLL.GeneratorBase> voltageSlaves = new System.Collections.Generic.List<SverkerDLL.GeneratorBase>();
			System.Collections.Generic.List<SverkerDLL.GeneratorBase> currentSlaves = new System.Collections.Generic.List<SverkerDLL.GeneratorBase>();

			foreach (SverkerDLL.GeneratorBase gen in actDevices)
			{
				if (!gen.IS_SUPPLY)
				{
					if (gen.MODE == SverkerDLL.GeneratorModeEnum.VOLTAGE_GEN2 && gen.DEVICE_TYPE == 1)
					{
						voltageMaster = gen;
					}
					else if (gen.MODE == SverkerDLL.GeneratorModeEnum.CURRENT_GEN && gen.DEVICE_TYPE == 2)
					{
						currentMaster = gen;
					}
					else if (gen.MODE == SverkerDLL.GeneratorModeEnum.VOLTAGE_GEN_SLAVE && gen.DEVICE_TYPE == 1)
					{
						voltageSlaves.Add(gen);
					}
					else if (gen.MODE == SverkerDLL.GeneratorModeEnum.CURRENT_GEN_SLAVE && gen.DEVICE_TYPE == 2)
					{
						currentSlaves.Add(gen);
					}
					else if (gen.MODE == SverkerDLL.GeneratorModeEnum.VOLTAGE_GEN1)
					{
						gen.copyWorksheet(wsNumber, resultWs, false, false, 1);
					}
				}
			}

			// sum parallel voltage modules into the master
			if (voltageMaster != null && voltageSlaves.Count > 0)
			{
				// The current-worksheet selection is shared through the database, so it is saved
				// before the switches between wsNumber and resultWs and restored afterwards.
				uint savedWsNumber = voltageMaster.currentWSNumber;
				dataBase.SetCurrentWorksheet(wsNumber);
				SverkerDLL.WorkSheet masterWs = voltageMaster.getWorksheet();
				dataBase.SetCurrentWorksheet(resultWs);
				SverkerDLL.WorkSheet resultSheet = voltageMaster.getWorksheet();
				foreach (SverkerDLL.GeneratorBase slave in voltageSlaves)
				{
					resultSheet.WsData.amp1 = masterWs.WsData.amp1;
					resultSheet.WsData.dc = masterWs.WsData.dc;
					SverkerDLL.WorkSheet slaveWs = slave.getWorksheet();
					resultSheet.WsData.amp1 += slaveWs.WsData.amp1;
					resultSheet.WsData.dc += slaveWs.WsData.dc;
				}
				resultSheet.WsValues.saveTo(resultSheet.WsData, false, 7);
				dataBase.SetCurrentWorksheet(savedWsNumber);
			}

			// sum parallel current modules into the master
			if (currentMaster != null && currentSlaves.Count > 0)
			{
				uint savedWsNumber = currentMaster.currentWSNumber;
				dataBase.SetCurrentWorksheet(wsNumber);
				SverkerDLL.WorkSheet masterWs = currentMaster.getWorksheet();
				dataBase.SetCurrentWorksheet(resultWs);
				SverkerDLL.WorkSheet resultSheet = currentMaster.getWorksheet();
				foreach (SverkerDLL.GeneratorBase slave in currentSlaves)
				{
					resultSheet.WsData.amp1 = masterWs.WsData.amp1;
					resultSheet.WsData.dc = masterWs.WsData.dc;
					SverkerDLL.WorkSheet slaveWs = slave.getWorksheet();
					resultSheet.WsData.amp1 += slaveWs.WsData.amp1;
					resultSheet.WsData.dc += slaveWs.WsData.dc;
				}
				resultSheet.WsValues.saveTo(resultSheet.WsData, false, 7);
				dataBase.SetCurrentWorksheet(savedWsNumber);
			}
		}

		/// <summary>
		/// Builds the trip panel message and returns false on every path. When state_nr is nonzero,
		/// which means a live run, it also stores the settings and the trip into ResultRecording.
		/// Loaded results pass 0, so only the panel is updated.
		/// </summary>
		public override bool StateMachineTrip(ushort trip, UInt32 trip_time_us, int state_nr)
		{
			string s;
			s = "No TRIP";
            Stop_timers();

            TripPanelUpdateEventArgs e = new TripPanelUpdateEventArgs();

            if (trip != 0)
            {
                // Trip bits 0x0002 to 0x0010 are shown in TRIP[...] form, and any other source is
                // shown as plain text.
                if ((trip & 0x001E) != 0)
                {
                    s = "TRIP[" + logic.MachineState.GetTripSourceString(trip) + "] ";
                }
                else
                {
                    s = logic.MachineState.GetTripSourceString(trip) + " ";
                }
                // A time with the top bit set turns negative under the Int32 cast and is shown as
                // "?".
                if ((Int32)trip_time_us >= 0)
                {
                    e.trip_panel_text = s + "{0:F03} s";
                }
                else
                {
                    e.trip_panel_text = s + "?";
                }
                e.timer_value = (float)trip_time_us / (1000.0F * 1000.0F);
                e.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.TRIP_NO_BLINK;

                if (state_nr != 0)
                {
                    // SaveMachineConfig runs before settingsSave because settingsSave throws when
                    // the recording has no machine config.
                    SuperSverker.Utilities.SaveMachineConfig(ResultRecording);
                    settingsSave(ResultRecording);

                    ResultRecording.Result.Records[0].TrippingBi = logic.MachineState.GetTripSourceString(trip);
                    // The time is stored in milliseconds. For example, 1,234,567 µs becomes
                    // 1.234567 s, which rounds to 1235.
                    ResultRecording.Result.Records[0].Time = Convert.ToInt32(e.timer_value * 1000);
                }
            }
            else
            {
                e.trip_panel_text = s;
                e.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.OFF;
            }

            MessageToGuiAction(new ToGui.TripPanelUpdate(e));
            return false;
		}

		/// <summary>
		/// A state with an empty TripFormat returns true to skip it. Entering state 2 restarts the
		/// ramp timer and its averaging counters. No panel update is sent once state 1 or 2 has
		/// recorded a trip source.
		/// </summary>
		public override bool StateMachineStateChange(int state_nr, int old_state)
		{
            if (SM.States[state_nr].TripFormat.Length == 0)
            {
                // Skip this state
                return true;
            }

			if (state_nr == 2L)
			{
				sumSteps = 0;
				startTickConter = Environment.TickCount;
				startTickConter = Environment.TickCount;
				// The first period of 997 ms is corrected on each tick by
				// SessionHandler_RampingTimerHandler.
				running_session_timer = new System.Threading.Timer(SessionHandler_RampingTimerHandler, (object)0, TIMER_STEP-3, TIMER_STEP - 3);
			}

			if (SM.States[1].Property.trip_source != 0 || SM.States[2].Property.trip_source != 0)
			{
				return false;
			}
			else
			{	//main exe
				TripPanelUpdateEventArgs e = new TripPanelUpdateEventArgs();
				// States that start the trip timer show their own format, time and display mode;
				// other states show dashes with the timer off.
				if (SM.States[state_nr].Property.start_trip_timer)
				{
					e.trip_panel_text = SM.States[state_nr].TripFormat;
					e.timer_value = SM.States[state_nr].Property.pdo_time;
					e.run_timer_mode = SM.States[state_nr].Property.trip_display_mode;
				}
				else
				{
					e.trip_panel_text = "------";
					e.timer_value = 0;
					e.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.OFF;
				}
				MessageToGuiAction(new ToGui.TripPanelUpdate(e));
			}
			return false;
		}

		#endregion new SM -feed



		/// <summary>
		/// Turns the system state relay off, loads the binary input voltage and mode settings for
		/// this app, and turns on trip broadcasting.
		/// </summary>
		private void InitiateBinaryInputState()
		{
			currentlyActiveDevices = dataBase.GetActiveGenerators();
			canopen.EnableSystemStateRelay(false, currentlyActiveDevices);
			canopen.SetBiVoltandModefromReg("APP\\RAMPING\\BiSettings");
			canopen.EnableBinaryTripBroadcasting(true);
		}

		private void PrepareSystemTimers()
		{
			float[] timer_values = new float[2];
			uint reg_key = logic.RegBinaryAccess.RegCreateKey(DEVICE);
			logic.RegBinaryAccess.RegReadValue(reg_key, "AppTimers", timer_values);
			logic.RegBinaryAccess.RegCloseKey(reg_key);
			// The microsecond float is truncated to a whole number by the uint cast.
			prefault_timer_period = (uint)timer_values[0];
		}

		/// <summary>
		/// Runs on a thread-pool thread. The null checks cover a tick that arrives after
		/// Stop_timers has disposed the timer. Exceptions are swallowed, so one failed fetch does
		/// not end the process.
		/// </summary>
		private void SessionHandler_RampingTimerHandler(Object state)
		{
			try
			{
				if (running_session_timer == null)
				{
					return;
				}
				int endTickCounter = Environment.TickCount;
				double tickDiff = Convert.ToDouble(endTickCounter) - Convert.ToDouble(startTickConter);
				sumSteps++;
				// The average interval sets the next period. For example, 3 ticks in 3030 ms
				// average 1010, so the period becomes 990. An average of 995 gives 1005, and
				// exactly 1000 leaves the period as it is.
				tickDiff /= Convert.ToDouble(sumSteps);
				int tickStepTim = TIMER_STEP;

				if (running_session_timer != null)
				{
					if (tickDiff > Convert.ToDouble(TIMER_STEP) && running_session_timer != null)
					{
						running_session_timer.Change(tickStepTim - 10, tickStepTim - 10);
					}
					else if (tickDiff < 1000)
					{
						running_session_timer.Change(tickStepTim + 5, tickStepTim + 5);
					}
				}
				else
				{
					return;
				}

				// Reads the live values into worksheet 4 for the state 2 modules in rampFetchList,
				// then tells the GUI to refresh its RAMP view.
				dataBase.RetrieveRMSValues(4, 2, rampFetchList, false);

                DeviceTriggerEventArgs tripArgs = new DeviceTriggerEventArgs();
                tripArgs.EVENT_VALUE = null;
                tripArgs.EVENT_TYPE = "RAMP";
                tripArgs.EVENT_PREFIX = "TRIP ";

                MessageToGuiAction(new ToGui.SystemStateChange(tripArgs));
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Disposing and nulling the timer together is what lets a late tick see null and return.
		/// </summary>
		private void Stop_timers()
		{
			if (running_session_timer != null)
			{
				running_session_timer.Dispose();
				running_session_timer = null;
			}
		}

		/// <summary>
		/// Both events lock on this instance while adding or removing handlers.
		/// </summary>
		public override event SuperSverker.logic.TripPanelUpdateEventHandler TripPanelUpdateHandler
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { this.tripPanelUpdateHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { this.tripPanelUpdateHandler -= value; }
		}
		public override event System.EventHandler SystemErrorEventHandler
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { this.systemErrorHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { this.systemErrorHandler -= value; }
		}

		/// <summary>
		/// After an edit to worksheet 1, the values are copied into worksheet 2. Any table edit
		/// sets GUIValuesChanges.
		/// </summary>
		public override void SessionMessage(SuperSverker.Messages.ToSession.GeneratorTableUpdateMessage message)
		{
			UInt32 worksheet = message.Worksheet;
			if (worksheet == 1)
			{
				dataBase.CopyWorksheet(1, 2, false, 5);
			}

			Microsoft.Win32.RegistryKey key0 = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(DEVICE);
			key0.SetValue("GUIValuesChanges", 1, Microsoft.Win32.RegistryValueKind.DWord);
			key0.Close();
		}

		/// <summary>
		/// Computes the time each ramped quantity needs to go from its worksheet 1 start value to
		/// its worksheet 3 end value at its worksheet 2 rate, and returns the smallest, capped at
		/// 2100. The return value is true if any rate is nonzero, even when the time is 0.
		/// </summary>
		private bool GetTripTime(SverkerDLL.GeneratorBase module, ref double tripTime, out uint dataFetchMask)
		{
			bool abort = false;
			double tmpValue = 2100;

			module.setCurrentWorksheet(false, 1, false);
			SverkerDLL.WorkSheet ws0 = module.getWorksheet();
			module.setCurrentWorksheet(false, 2, false);
			SverkerDLL.WorkSheet ws1 = module.getWorksheet();
			module.setCurrentWorksheet(false, 3, false);
			SverkerDLL.WorkSheet ws2 = module.getWorksheet();
			dataFetchMask = 0;

			// For amplitude, the 1.414 factor on both sides cancels except for rounding. For
			// example, start 100000, end 110000 and rate 1000 give round(1414)=1414 and 14140, so
			// the time is 10.0.
			if (ws1.WsData.amp1_ramp != 0)
			{
				double calcTime = 0;
				double absDifeNoRamp;
				noRampValues = false; // Not all values can't be all 0 !
				double tmpValueX = Convert.ToDouble(ws0.WsData.amp1);
				double tmpValueY = Convert.ToDouble(ws2.WsData.amp1);
				absDifeNoRamp = Math.Abs(tmpValueY - tmpValueX);
				// A ramp with no distance forces the time to 0, and Math.Min keeps it at 0 for any
				// later quantity. It also clears limitValuesOK.
				if (absDifeNoRamp <= 0)
				{
					tmpValue = 0;
					limitValuesOK = false;
				}
				else
				{
					double tmpValue0 = Math.Round(((double)Math.Abs(ws1.WsData.amp1_ramp) * 1.414),0);
					double tmpValue1 = Math.Round(absDifeNoRamp * 1.414,3);
					calcTime = Math.Round((tmpValue1 / tmpValue0),3);
					tmpValue = Math.Min(tmpValue, calcTime);
					dataFetchMask |= 1;
				}
				// The bit for this quantity is set only when a time was computed. abort still
				// reports that a ramp exists.
				abort = true;
			}
			if (ws1.WsData.dc_ramp != 0)
			{
				double calcTime = 0;
				double absDifeNoRamp;
				noRampValues = false; // Not all values can't be all 0 !
				double tmpValueX = Convert.ToDouble(ws0.WsData.dc);
				double tmpValueY = Convert.ToDouble(ws2.WsData.dc);
				absDifeNoRamp = Math.Abs(tmpValueY - tmpValueX);
				if (absDifeNoRamp <= 0)
				{
					tmpValue = 0;
					limitValuesOK = false;
				}
				else
				{
					calcTime = absDifeNoRamp / (double)Math.Abs(ws1.WsData.dc_ramp);
					calcTime = Math.Round(calcTime, 3);
					tmpValue = Math.Min(tmpValue, calcTime);
					dataFetchMask |= 2;
				}
				abort = true;
			}
			if (ws1.WsData.angle_ramp != 0)
			{
				double calcTime = 0;
				double absDistNoRamp;
				noRampValues = false; // Not all values can't be all 0 !
				double tmpAngleX = Convert.ToDouble(ws0.WsData.angle);
				double tmpAngleY = Convert.ToDouble(ws2.WsData.angle);
				// Angles are stored times 1000, so a full turn is 360000. A negative rate measures
				// the clockwise distance start−end, and a positive rate measures end−start, each
				// wrapped into one turn.
				double fullTurn = 360 * 1000;
				// For example, start 10000 and end 350000 with a negative rate give
				// 10000+360000−350000 = 20000. Equal angles give a distance of 0.
				if (ws1.WsData.angle_ramp < 0)
				{     // rotate clockwise
					if (tmpAngleY > tmpAngleX)
					{
						tmpAngleX = tmpAngleX + fullTurn - tmpAngleY;
					}
					else
						tmpAngleX = tmpAngleX - tmpAngleY;
				}
				else if (ws1.WsData.angle_ramp > 0)
				{  // rotate counter clockwise
					if (tmpAngleY < tmpAngleX)
					{
						tmpAngleX = tmpAngleY + fullTurn - tmpAngleX;
					}
					else
						tmpAngleX = tmpAngleY - tmpAngleX;
				}
				absDistNoRamp = tmpAngleX;
				if (absDistNoRamp <= 0)
				{
					tmpValue = 0;
					limitValuesOK = false;
				}
				else
				{
					calcTime = absDistNoRamp / Math.Abs((double)ws1.WsData.angle_ramp);
					calcTime = Math.Round(calcTime, 3);
					tmpValue = Math.Min(tmpValue, calcTime);
					dataFetchMask |= 4;
				}
				abort = true;
			}
			if (ws1.WsData.frequency_ramp != 0)
			{
				double calcTime = 0;
				double absDifeNoRamp;
				noRampValues = false; // Not all values can't be all 0 !
				double tmpValueX = Convert.ToDouble(ws0.WsData.frequency);
				double tmpValueY = Convert.ToDouble(ws2.WsData.frequency);
				absDifeNoRamp = Math.Abs(tmpValueY - tmpValueX);
				if (absDifeNoRamp <= 0)
				{
					tmpValue = 0;
					limitValuesOK = false;
				}
				else
				{
					calcTime = absDifeNoRamp / Math.Abs((double)ws1.WsData.frequency_ramp);
					calcTime = Math.Round(calcTime, 3);
					tmpValue = Math.Min(tmpValue, calcTime);
					dataFetchMask |= 8;
				}
				abort = true;
			}

			tripTime = tmpValue;
			return abort;
		}

		/// <summary>
		/// Resets both setup flags and rampFetchList, then takes the minimum ramp time over every
		/// active non-supply master module. The result is 0 when nothing ramps. The value is also
		/// written to AppTimers[1], and [0] is kept.
		/// </summary>
		private float CalculateTripTime()
		{
			double calcTime = 2100;
			bool abort = false;
			float retVal;

			retVal = 0;
			currentlyActiveDevices = dataBase.GetActiveGenerators();
			limitValuesOK = true;
			noRampValues = true;
			rampFetchList.Clear();
			foreach (SverkerDLL.GeneratorBase module in currentlyActiveDevices)
			{
				if (module.ACTIVE && !module.IS_SUPPLY)
				{
					// Slave modes are not considered; only masters and VOLTAGE_GEN1 modules define
					// ramp times.
					if (module.MODE == SverkerDLL.GeneratorModeEnum.VOLTAGE_GEN1 ||
						 module.MODE == SverkerDLL.GeneratorModeEnum.VOLTAGE_GEN2 ||
						 module.MODE == SverkerDLL.GeneratorModeEnum.CURRENT_GEN)
					{
						double tripTime = 0;
						uint dataFetchMask;
						bool hasRamp = GetTripTime(module, ref tripTime, out dataFetchMask);
						if (hasRamp)
						{
							abort = true;
							calcTime = Math.Min(calcTime, tripTime);
							rampFetchList.Add(module, dataFetchMask);
						}
					}
				}
			}

			if (abort)
			{
				retVal = (float)calcTime;
			}

			float[] timer_values = new float[2];
			uint reg_key = logic.RegBinaryAccess.RegCreateKey(DEVICE);
			logic.RegBinaryAccess.RegReadValue(reg_key, "AppTimers", timer_values);
			timer_values[1] = retVal;
			logic.RegBinaryAccess.RegSetValue(reg_key, "AppTimers", timer_values);
			logic.RegBinaryAccess.RegCloseKey(reg_key);
			return retVal;
		}

		/// <summary>
		/// Only PREFAULT and SEQUENCE rewrite the registry states. Any other string is only stored.
		/// </summary>
		public override void SetMachineState(string State)
		{
			currentState = State;

			if (State == "PREFAULT")
			{
				SetupPrefaultState();
			}
			else if (State == "SEQUENCE")
			{
				SetupSequenceState();
			}
		}

		/// <summary>
		/// Clearing testExecuted means a later SaveRecording leaves out this run's result.
		/// </summary>
		public override void RecordingHasBeenSaved()
		{
			testExecuted = false;
			ToGui.ResultSaved resultMsg = new ToGui.ResultSaved();
			resultMsg.genResult = true;
			MessageToGuiAction(resultMsg);
		}

		/// <summary>
		/// Result and settings are copied only while a run is pending and ResultRecording has a
		/// result. Timer and VAM data are added whenever ResultRecording exists.
		/// </summary>
		public override void SaveRecording(SuperSverker.logic.Report.Recording rec)
		{
			rec.Instrument = applicationName;

			#region recording result
			if (ResultRecording != null)
			{
				rec.Version = 2;

				if (testExecuted && ResultRecording.HasResult)
				{
					// --- test result
					rec.Result = ResultRecording.Result;

					rec.Settings = ResultRecording.Settings;
				}

				// --- timer
				SuperSverker.logic.Report.ExtTimer timer_data = SuperSverker.hmi.applications.Application_MeasureView.Instance.GetTimerData();
				if (timer_data != null)
				{
					rec.Timer = timer_data;
				}

				// --- VAM
				SuperSverker.logic.Report.VAM vam_data = logic.VoltAmpereMeter.Instance.GetVAMData();
				if (vam_data != null)
				{
					rec.VAM = vam_data;
				}
			}
			#endregion recording result
		}

		/// <summary>
		/// Unlike SaveRecording, this always writes the settings, timer and VAM data. settingsSave
		/// throws if rec lacks a machine config.
		/// </summary>
		public override void SaveSettings(SuperSverker.logic.Report.Recording rec)
		{
			rec.Instrument = applicationName;
			rec.Version = 2;

			settingsSave(rec);
			#region save timer
			SuperSverker.logic.Report.ExtTimer timer_data = SuperSverker.hmi.applications.Application_MeasureView.Instance.GetTimerData();
			if (timer_data != null)
			{
				rec.Timer = timer_data;
			}
			#endregion save timer

			#region save VAM
			SuperSverker.logic.Report.VAM vam_data = logic.VoltAmpereMeter.Instance.GetVAMData();
			if (vam_data != null)
			{
				rec.VAM = vam_data;
			}
			#endregion save VAM
		}

		/// <summary>
		/// Reads the measured values from worksheet 4. For each active generator, the first entry
		/// in the saved ramp state whose name occurs in gen.NAME decides which fields are reported:
		/// only the ramped ones, and none if nothing ramps.
		/// </summary>
		private void saveResult(SuperSverker.logic.Report.Recording rec, logic.Report.ResultRecord resultRec, logic.Report.MachineConfig config)
		{
			System.Collections.Generic.List<SverkerDLL.GeneratorBase> actDevices = dataBase.GetActiveGenerators();
			System.Collections.Generic.List<SverkerDLL.GeneratorBase> actDevicesClean = actDevices.Where(x => !x.IS_SUPPLY).ToList();

			SuperSverker.logic.Report.RptGenerator rptGen;
			uint wsNumber = 4;
			// States[0] is the ramp state that settingsSave wrote from worksheet 2.
			logic.Report.Generator_Settings settingsGen = rec.Settings.States[0].Generators;

			foreach (SverkerDLL.GeneratorBase gen in actDevicesClean)
			{
				if (gen.ACTIVE && !gen.IS_SUPPLY)
				{
					// -- check if matching generator is chosen
					bool isMatching = false;
					bool addAmp = false;
					bool addFrq = false;
					bool addPhase = false;
					for (int i = 0; i < settingsGen.Count; i++)
					{
						SuperSverker.logic.Report.RptGenerator rptSettingGen = settingsGen[i];
						addAmp = (rptSettingGen.AmpRamp != null) && ((double) rptSettingGen.AmpRamp != 0);
						addFrq = (rptSettingGen.FreqRamp != null) && ((double)rptSettingGen.FreqRamp != 0);
						addPhase = (rptSettingGen.PhaseRamp != null) && ((double)rptSettingGen.PhaseRamp != 0);

						// The Contains test lets a grouped entry such as "U" match U1, U2 and so
						// on. AddResultsToRec then keeps only the group's reporting module.
						if (gen.NAME.Contains(rptSettingGen.Name))
						{
							if ( (addAmp == false) && (addFrq == false) && (addPhase == false))
							{
								break;
							}
							isMatching = true;
							break;
						}
					}

					if (isMatching)
					{
						rptGen = AddResultsToRec(gen, wsNumber, gen.DEVICE_TYPE == 1, config, addAmp, addFrq, addPhase);
						if (rptGen != null)
						{
							resultRec.Generators.Add(rptGen);
						}
					}
				}


            }

			// 3Uo in Result
			SverkerDLL.SYSTEM_SETTINGS advancedSettings = new SverkerDLL.SYSTEM_SETTINGS();
			advancedSettings.Reg2val("SOFTWARE\\Sverker900");
			
			// The 3Uo setting is read again here, so a change made between settings and result is
			// honoured.
			Show3Uo = advancedSettings.Show3UoOnOff == 1;

			if (Show3Uo)
			{
				SverkerDLL.ResidualVoltage residualVoltage = new SverkerDLL.ResidualVoltage(
					wsNumber, dataBase, applicationName);

				if (residualVoltage.IsAvailable)
				{
					// Values are scaled by 1000 to match the worksheet integers the rounding
					// helpers take. Frequency and phase are added only when the frequency is
					// positive, so a DC residual gets an amplitude alone.
					int amplitude = Convert.ToInt32(residualVoltage.Amplitude * 1000d);
					int frequency = Convert.ToInt32(residualVoltage.Frequency * 1000d);
					int angle = Convert.ToInt32(residualVoltage.Angle * 1000d);

					logic.Report.RptGenerator config3Uo = new logic.Report.RptGenerator();
					config3Uo.Name = residualVoltage.Name;
					config3Uo.Amplitude = SuperSverker.Utilities.Round_Voltage(amplitude);
					if (frequency > 0)
					{
						config3Uo.Frequency = Convert.ToDouble(frequency) / 1000;
						config3Uo.Phase = SuperSverker.Utilities.Round_Phase(angle);
					}
					if (config3Uo != null)
					{
						resultRec.Generators.Add(config3Uo);
					}
				}
			}
		}

		/// <summary>
		/// Appends up to two states to testRpt.Settings: the ramp state from worksheet 2 with
		/// registry state 2's BO and BI response, and a limit state when any generator has limit
		/// settings. It then sets the mode, timer and BI settings.
		/// </summary>
		private void settingsSave(SuperSverker.logic.Report.Recording testRpt)
		{
			SuperSverker.logic.Report.State tmpRptState;
			SuperSverker.logic.Report.Generator_Settings genSettings;
			SuperSverker.logic.Report.RptGenerator tmpRptGen;
			logic.Report.MachineConfig config = null;
			if (testRpt.HasMachineConfig)
			{
				config = testRpt.MachineConfig;
			}
			else
			{
				throw new Exception("Machine config missing in Recording");
			}

			System.Collections.Generic.List<SverkerDLL.GeneratorBase> actDevices = dataBase.GetActiveGenerators();
			System.Collections.Generic.List<SverkerDLL.GeneratorBase> actDevicesClean = actDevices.Where(x => !x.IS_SUPPLY).ToList();

			uint wsNumber = 2;

			#region state 0
			tmpRptState = new SuperSverker.logic.Report.State();

			SuperSverker.logic.MachineState State2 = new SuperSverker.logic.MachineState(SuperSverker.logic.MachineState.STATE_TYPE.ON);
			// The BO flag and BI response come from the state 2 registry entry, not from SM, so
			// the last saved values are used.
			State2.Reg2val("SOFTWARE\\Sverker900\\APP\\RAMPING\\Ramping", 2);
			tmpRptState.BO = State2.BO ? SuperSverker.logic.Report.State.BO_STATUS.On : SuperSverker.logic.Report.State.BO_STATUS.Off;

			tmpRptState.Bi.BI_Response = SuperSverker.logic.Report.BI_Settings.BI_ACTION.None;
			// IGNORE maps to None, TRIP maps to Next, and every other trip type maps to Trip.
			if (State2.ON_TRIP != SuperSverker.logic.MachineState.TRIP_TYPE.IGNORE)
			{
				if (State2.ON_TRIP == SuperSverker.logic.MachineState.TRIP_TYPE.TRIP)
				{
					tmpRptState.Bi.BI_Response = SuperSverker.logic.Report.BI_Settings.BI_ACTION.Next;
				}
				else
				{
					tmpRptState.Bi.BI_Response = SuperSverker.logic.Report.BI_Settings.BI_ACTION.Trip;
				}
			}

			genSettings = new logic.Report.Generator_Settings();
			foreach (SverkerDLL.GeneratorBase gen in actDevicesClean)
			{
				if (gen.ACTIVE && !gen.IS_SUPPLY)
				{
					tmpRptGen = AddSettings(gen, wsNumber, gen.DEVICE_TYPE == 1, config);
					if (tmpRptGen != null)
					{
						genSettings.Add(tmpRptGen);
					}
				}
			}

			// 3Uo
			SverkerDLL.SYSTEM_SETTINGS advancedSettings = new SverkerDLL.SYSTEM_SETTINGS();
			advancedSettings.Reg2val("SOFTWARE\\Sverker900");
			
			Show3Uo = advancedSettings.Show3UoOnOff == 1;

			if (Show3Uo)
			{
				SverkerDLL.ResidualVoltage residualVoltage = new SverkerDLL.ResidualVoltage(
					wsNumber, dataBase, applicationName);
				if (residualVoltage.IsAvailable)
				{
					int amplitude = Convert.ToInt32(residualVoltage.Amplitude * 1000d);
					int frequency = Convert.ToInt32(residualVoltage.Frequency * 1000d);
					int angle = Convert.ToInt32(residualVoltage.Angle * 1000d);

					SuperSverker.logic.Report.RptGenerator config3Uo = new logic.Report.RptGenerator();
					config3Uo.Name = residualVoltage.Name;
					config3Uo.Amplitude = SuperSverker.Utilities.Round_Voltage(amplitude);
					config3Uo.AmpRamp = residualVoltage.Amplitude_Ramp;
					config3Uo.PhaseRamp = residualVoltage.Angle_Ramp;
					if (frequency > 0)
					{
						config3Uo.Frequency = Convert.ToDouble(frequency) / 1000;
						config3Uo.Phase = SuperSverker.Utilities.Round_Phase(angle);
					}
					if (config3Uo != null)
					{
						genSettings.Add(config3Uo);
					}
				}
			}

			tmpRptState.Generators = genSettings;
			testRpt.Settings.States.Add(tmpRptState);
			#endregion state 0

			#region state 1
			tmpRptState = new SuperSverker.logic.Report.State();
			genSettings = new logic.Report.Generator_Settings();
			foreach (SverkerDLL.GeneratorBase gen in actDevicesClean)
			{
				if (gen.ACTIVE)
				{
					tmpRptGen = AddLimitSettings(gen, gen.DEVICE_TYPE == 1, config);
					if (tmpRptGen != null)
					{
						genSettings.Add(tmpRptGen);
					}
				}
			}
			// The limit state is added only when it has generators, so a recording may hold just
			// one state. GetRampingSettingsToLoad pads it back out on load.
			if (genSettings.Count > 0)
			{
				tmpRptState.Generators = genSettings;
				testRpt.Settings.States.Add(tmpRptState);
			}
			#endregion state 1

			testRpt.Settings.Mode = currentState;

			saveTimer(testRpt);
			SaveBiSettings("SOFTWARE\\Sverker900\\APP\\RAMPING\\BiSettings", ref testRpt);
		}

		private void saveTimer(SuperSverker.logic.Report.Recording rec)
		{
			float[] timer_values = new float[2];
			uint reg_key = logic.RegBinaryAccess.RegCreateKey(DEVICE);
			logic.RegBinaryAccess.RegReadValue(reg_key, "AppTimers", timer_values);
			logic.RegBinaryAccess.RegCloseKey(reg_key);

			// For example, 2,000,000 µs becomes MaxDuration 2000 ms.
			rec.Settings.States[0].MaxDuration = Convert.ToInt32((timer_values[0]) / 1000);
		}

		/// <summary>
		/// Both flags are only meaningful after CalculateTripTime has run for the current
		/// worksheets.
		/// </summary>
		public override bool GetRampSetupErrorInfo(bool rampValueInfo)
		{
			if (rampValueInfo == true)
			{
				return noRampValues;
			}
			else
			{
				return limitValuesOK;
			}
		}
		/// <summary>
		/// First the settings are expanded to three states, then the config and values are loaded.
		/// BI, timers, Timer, VAM and Supply are restored only when the config check passes;
		/// otherwise the result is dropped and the current mode is kept. The GUI is told in either
		/// case.
		/// </summary>
		public override void LoadRecording(SuperSverker.logic.Report.Recording rec)
		{
			bool checkConfig = false;
			string applicationMode = rec.Settings.Mode;
			string applicationInstrument = rec.Instrument;
			bool recordingHasResult = rec.HasResult;

			testExecuted = false;

			// Remove all states from recording if not compatible
			Report.StorableSettings tmpSettings = GetRampingSettingsToLoad(rec);
			rec.Settings = tmpSettings;

			// --- test if ANDs are used

			if ((!SuperSverker.Utilities.IsAdvancedModeActive(rec))
				&& SuperSverker.Utilities.IsAndActive(rec))
			{
				rec.MachineConfig.ExpertMode = Report.MachineConfig.EXPERTMODE.ON;
			}

			// --- detect recording version
			try
			{
				// Any recording with a Version value counts as the new format, which changes how
				// LoadBiSettings reads it.
				if (rec.Version.HasValue)
				{
					NewRecordingFormat = true;
				}
				else
				{
					NewRecordingFormat = false;
				}
			}
			catch
			{
				NewRecordingFormat = false;
			}

			// --- load settings -----------------------------------------
			if (logic.LoadTest.LoadMachineConfig(rec))
			{
				logic.LoadTest.LoadFromFile(rec, ref checkConfig);
			}

			// -- is recording valid ??
			if (checkConfig)
			{
				// --- load settings -----------------------------------------
				// --- BI
				LoadBiSettings("SOFTWARE\\Sverker900\\APP\\RAMPING\\BiSettings", rec, NewRecordingFormat);

				// Writes the stored MaxDuration back into AppTimers[0] as microseconds.
				LoadTimersFromRecord(rec);
				// --- Timer
				try
				{
					SuperSverker.hmi.applications.Application_MeasureView.Instance.UpdateTimer(rec);
				}
				catch (Exception) { }

				// --- VAM
				try
				{
					SuperSverker.logic.VoltAmpereMeter.Instance.UpdateVAM(rec);
				}
				catch (Exception) { }

				// --- Supply
				bool saveSettings = false;

				SuperSverker.Utilities.InitSupplySettings(saveSettings);
			}
			else
			{
				recordingHasResult = false;
				applicationMode = currentState;
			}
			// -- select ws

			dataBase.SetCurrentWorksheet(1);

			// --- results -----------------------------------------------
			LoadResult(rec, applicationMode, recordingHasResult);

			MessageToGuiAction(new ToGui.ApplicationRecalled()
			{
				ConfigChanged = checkConfig,
				HasResult = recordingHasResult,
				SessionState = applicationMode,
				SessionName = applicationInstrument
			});
		}

		/// <summary>
		/// Three states are kept as they are. With one or two, a prefault copy of the first state
		/// with its ramps zeroed is put in front. A single state also gets a zeroed limit state
		/// appended. For example, [ramp, limit] becomes [prefault, ramp, limit].
		/// </summary>
		private Report.StorableSettings GetRampingSettingsToLoad(Report.Recording rec)
		{
			Report.StorableSettings settings = new Report.StorableSettings();
			// The Count is read before the null test below, so a null Settings fails here.
			if (rec.Settings.States.Count == 3)
			{
				return rec.Settings;
			}
			else
			{
				if (rec.Settings != null && rec.Settings.States.Count > 0)
				{
					// Add preFault state
					Report.State preFaultState = new Report.State();

					Report.State faultState = rec.Settings.States[0]; // Use StateOn as PreFault

					// Copy Bi 
					for (int i = 0; i < faultState.Bi.Count; i++)
					{
						preFaultState.Bi[i] = faultState.Bi[i];
					}
					preFaultState.Bi.BI_Response = faultState.Bi.BI_Response;

					preFaultState.BO = faultState.BO;
					preFaultState.MaxDuration = faultState.MaxDuration;

					// Copy gen values and Zero ramps
					Report.Generator_Settings generatorList = new Report.Generator_Settings();

					for (int i = 0; i < faultState.Generators.Count; i++)
					{
						Report.RptGenerator gen = new Report.RptGenerator();
						Report.RptGenerator configGen = faultState.Generators[i];
						gen.Name = faultState.Generators[i].Name;
						if (configGen.Amplitude.HasValue)
						{
							gen.Amplitude = configGen.Amplitude;
							gen.AmpRamp = 0;
						}
						if (configGen.Frequency.HasValue)
						{
							gen.Frequency = configGen.Frequency;
							gen.FreqRamp = 0;
						}
						if (configGen.Phase.HasValue)
						{
							gen.Phase = configGen.Phase;
							gen.PhaseRamp = 0;
						}
						gen.Components = configGen.Components;
						generatorList.Add(gen);
					}
					preFaultState.Generators = generatorList;

					// Add states to new settings
					settings.States.Add(preFaultState);

					for (int i = 0; i < rec.Settings.States.Count; i++)
					{
						settings.States.Add(rec.Settings.States[i]);
					}

					// The appended limit state keeps only the presence of each field, with every
					// value and ramp set to 0.
					if (rec.Settings.States.Count == 1)
					{
						// No reLimit (Ramping Limit) state is recorded

						preFaultState = new Report.State();

						faultState = rec.Settings.States[0];

						generatorList = new Report.Generator_Settings();

						for (int i = 0; i < faultState.Generators.Count; i++)
						{
							Report.RptGenerator gen = new Report.RptGenerator();
							Report.RptGenerator configGen = faultState.Generators[i];
							gen.Name = faultState.Generators[i].Name;
							if (configGen.Amplitude.HasValue)
							{
								gen.Amplitude = 0;
								gen.AmpRamp = 0;
							}
							if (configGen.Frequency.HasValue)
							{
								gen.Frequency = 0;
								gen.FreqRamp = 0;
							}
							if (configGen.Phase.HasValue)
							{
								gen.Phase = 0;
								gen.PhaseRamp = 0;
							}
							generatorList.Add(gen);
						}

						preFaultState.Generators = generatorList;
						settings.States.Add(preFaultState);
					}

				}
			}
			settings.Mode = rec.Settings.Mode;
			return settings;
		}

		// -------------------------------------------------
		private void LoadResult(Report.Recording rec, string sessionState, bool hasResult)
		{
			// The recorded time is in milliseconds and is multiplied by 1000 to microseconds for
			// StateMachineTrip. State 0 keeps that call from touching ResultRecording. With no
			// result or no trip, the panel shows "No TRIP".
			UInt32 trip_time_us = 0;
			ushort trip = 0;
			if (hasResult && rec.HasResult && rec.Result.Records.Count > 0)
			{
				trip = SuperSverker.Utilities.GetBiFromString(rec.Result.Records[0].TrippingBi);
				if (trip != 0)
				{
					trip_time_us = (UInt32)rec.Result.Records[0].Time;
				}
			}

			//update generator viewers
			LoadResultData(rec);

			// Update TripPanel
			StateMachineTrip(trip, trip_time_us * 1000, 0);

			testExecuted = false;
		}

		/// <summary>
		/// Maps each recorded result generator to one unused active device and reloads that
		/// device's worksheet 4. Grouped voltage results map to U1 and grouped current results to
		/// I3. Any device left unmatched gets its prefault values. U4 is skipped when it serves as
		/// the DC supply.
		/// </summary>
		private void LoadResultData(Report.Recording rptTest)
		{
			List<SverkerDLL.GeneratorBase> actDevices = dataBase.GetActiveGenerators();
			List<string> usedGenerators = new List<string>();
			Report.MachineConfig.GENERATOR_CONFIG currentConfig = rptTest.MachineConfig.CurrentGenConfig;
			Report.MachineConfig.GENERATOR_CONFIG voltageConfig = rptTest.MachineConfig.VoltageGenConfig;

			// results from the recording
			if (rptTest.HasResult && rptTest.Result.Records.Count > 0)
			{
				Report.ResultRecord record = rptTest.Result.Records[0];
				SverkerDLL.GeneratorBase generator = null;
				bool found = false;
				for (int i = 0; i < record.Generators.Count; i++)
				{
					Report.RptGenerator rptGen = record.Generators[i];
					foreach (SverkerDLL.GeneratorBase device in actDevices)
					{
						found = false;
						// usedGenerators keeps a device from taking two result entries and keeps
						// it out of the prefault fill below.
						if (!usedGenerators.Contains(device.NAME))
						{
							generator = device;
							if (generator.NAME.Contains(rptGen.Name))
							{
								// With grouped (parallel or serial) modules the whole group is reported
								// under one name, which maps back to U1 for voltage or I3 for current.
								if (generator.DEVICE_TYPE == 1)
								{
									if (voltageConfig != Report.MachineConfig.GENERATOR_CONFIG.Individual && voltageConfig != Report.MachineConfig.GENERATOR_CONFIG.Undefined)
									{
										if (generator.NAME.Equals("U1"))
										{
											found = true;
										}
									}
									else if (generator.NAME.Equals(rptGen.Name))
									{
										found = true;
									}
								}
								else if (currentConfig != Report.MachineConfig.GENERATOR_CONFIG.Individual && currentConfig != Report.MachineConfig.GENERATOR_CONFIG.Undefined)
								{
									if (generator.NAME.Equals("I3"))
									{
										found = true;
									}
								}
								else if (generator.NAME.Equals(rptGen.Name))
								{
									found = true;
								}
							}
						}
						if (found)
						{
							usedGenerators.Add(generator.NAME);
							break;
						}
					}

					// found is checked because generator keeps the last device visited even when
					// nothing matched.
					if (found && generator.IS_ENABLED)
					{
						if ((rptTest.MachineConfig.U4Config != Report.MachineConfig.U4_USAGE.DC_Supply) || (!rptGen.Name.Equals("U4")))
						{
							generator.setCurrentWorksheet(false, 1, false);
							SverkerDLL.WorkSheet wsPrefault = generator.getWorksheet();
							SverkerDLL.WorkSheet_Data data = GetWorksheetData(rptGen, wsPrefault);
							dataBase.ReloadWS(generator, 4, data);
						}
					}
				}
			}

			// remaining generators get the prefault values
			foreach (SverkerDLL.GeneratorBase device in actDevices)
			{
				if (!usedGenerators.Contains(device.NAME))
				{
					if ((rptTest.MachineConfig.U4Config != Report.MachineConfig.U4_USAGE.DC_Supply) || (!device.NAME.Equals("U4")))
					{
						device.setCurrentWorksheet(false, 1, false);
						SverkerDLL.WorkSheet wsPrefault = device.getWorksheet();
						Report.RptGenerator emptyGen = new Report.RptGenerator();
						SverkerDLL.WorkSheet_Data data = GetWorksheetData(emptyGen, wsPrefault);
						dataBase.ReloadWS(device, 4, data);
					}
				}
			}
		}

		#region load grid structs

		/// <summary>
		/// Builds worksheet data with the prefault harmonics. Phase, frequency and amplitude come
		/// from the report where given and from the prefault otherwise, scaled by 1000: 57.735
		/// becomes 57735. All ramps are zeroed.
		/// </summary>
		private SverkerDLL.WorkSheet_Data GetWorksheetData(Report.RptGenerator generator, SverkerDLL.WorkSheet wsPrefault)
		{
			SverkerDLL.WorkSheet_Data wsData = new SverkerDLL.WorkSheet_Data();

			wsData.harmonicsBaseProcentage = wsPrefault.WsData.harmonicsBaseProcentage;
			wsData.freq_multiply2 = wsPrefault.WsData.freq_multiply2;
			wsData.harmonicsThirdProcentage = wsPrefault.WsData.harmonicsThirdProcentage;
			wsData.freq_multiply3 = wsPrefault.WsData.freq_multiply3;
			wsData.harmonicsFifthProcentage = wsPrefault.WsData.harmonicsFifthProcentage;

			if (generator.Phase != null)
			{
				wsData.angle = Convert.ToInt32(generator.Phase * 1000);
			}
			else
			{
				wsData.angle = wsPrefault.WsData.angle;
			}
			wsData.angle_ramp = 0;

			if (generator.Frequency != null)
			{
				wsData.frequency = Convert.ToInt32(generator.Frequency * 1000);
			}
			else
			{
				wsData.frequency = wsPrefault.WsData.frequency;
			}
			wsData.frequency_ramp = 0;

			// A frequency of 0 marks DC, so the amplitude goes into dc and amp1 is zeroed;
			// otherwise the reverse.
			if (wsData.frequency != 0)
			{
				if (generator.Amplitude != null)
				{
					wsData.amp1 = Convert.ToInt32(generator.Amplitude * 1000);
				}
				else
				{
					wsData.amp1 = wsPrefault.WsData.amp1;
				}
				wsData.amp1_ramp = 0;

				wsData.dc = 0;
				wsData.dc_ramp = 0;
			}
			else
			{
				if (generator.Amplitude != null)
				{
					wsData.dc = Convert.ToInt32(generator.Amplitude * 1000);
				}
				else
				{
					wsData.dc = wsPrefault.WsData.dc;
				}
				wsData.dc_ramp = 0;

				wsData.amp1 = 0;
				wsData.amp1_ramp = 0;
			}



			return wsData;
		}

		#endregion load grid structs

		#region load values
		/// <summary>
		/// With no tripping BI, generator data comes from settings state 0 and the time is 0.
		/// Otherwise it comes from the first result record. The data is written to worksheet 4, and
		/// the method returns whether a trip occurred.
		/// </summary>
		private bool LoadResult(Report.Recording rec, string sessionState)
		{
			bool GENERATION = true;

			UInt32 tripTimeMs = (UInt32)rec.Result.Records[0].Time;
			ushort BI = SuperSverker.Utilities.GetBiFromString(rec.Result.Records[0].TrippingBi);

			if (BI == 0)
			{
				GENERATION = false;
				tripTimeMs = 0;

                bool tmpRampOnOff = false;
                bool checkACSettings = false;
                //Must fill form with data as if rptTest.Result.Records[0] was used...
                loadGenData(rec, 0/*dummy*/, 4 /*dummy*/, rec.Instrument, tmpRampOnOff, checkACSettings);
            }
			else
			{
				bool tmpRampOnOff = true;
				bool checkACSettings = false;
				//Must fill form with data as if rptTest.Result.Records[0] was used...
				loadGenData(rec, 0/*dummy*/, 4 /*dummy*/, rec.Instrument, tmpRampOnOff, checkACSettings);
			}

			StateMachineTrip(BI, tripTimeMs,0);

			return GENERATION;
		}

        /// <summary>
        /// Reads the generator list from a settings state or from the first result record and
        /// writes each generator into wsNumber by name. U4 is skipped when it is a DC supply. Null
        /// values pass through Convert.ToInt32 as 0.
        /// </summary>
        private void loadGenData(Report.Recording rptTest, int state, UInt32 wsNumber, string applicationName, bool loadResult, bool checkACSettings)
		{
			#region get rpt gens
			List<Report.RptGenerator> rptGenList = new List<Report.RptGenerator>();
			if (!loadResult)
			{
				//gens from prefault
				Report.Generator_Settings rptGens = rptTest.Settings.States[state].Generators;
				for (int i = 0; i < rptGens.Count; i++)
				{
					Report.RptGenerator gen = rptGens[i];
					rptGenList.Add(gen);
				}
			}
			else
			{
				//gens from results
				for (int i = 0; i < rptTest.Result.Records[0].Generators.Count; i++)
				{
					Report.RptGenerator gen = rptTest.Result.Records[0].Generators[i];
					rptGenList.Add(gen);
				}
			}
			#endregion get rpt gens

			for (int j = 0; j < rptGenList.Count; j++)
			{
				Report.RptGenerator rptGen = rptGenList[j];
				if ((rptTest.MachineConfig.U4Config != Report.MachineConfig.U4_USAGE.DC_Supply) || (!rptGen.Name.Equals("U4")))
				{
					bool isAc = true;
					// AC or DC comes from the generator's registry setup when asked. Otherwise
					// only an explicit frequency of 0 means DC, and a missing frequency stays AC.
					if (checkACSettings)
					{
						SverkerDLL.GENERATOR_SETUP config = new SverkerDLL.GENERATOR_SETUP();
						config.Reg2val(rptGen.Name);
						isAc = config.isAc;
					}
					else
					{
						if (rptGen.Frequency == 0F && rptGen.Frequency != null)
						{
							isAc = false;
						}
					}

					SverkerDLL.WorkSheet ws = new SverkerDLL.WorkSheet();
					SverkerDLL.WorkSheet_Data data = new SverkerDLL.WorkSheet_Data();

					#region data
					// Components must hold at least three entries, or the indexing throws.
					data.harmonicsBaseProcentage = Convert.ToInt32(rptGen.Components[0].Percentage);
					data.freq_multiply2 = Convert.ToInt32(rptGen.Components[1].Nr * 1000);
					data.harmonicsThirdProcentage = Convert.ToInt32(rptGen.Components[1].Percentage);
					data.freq_multiply3 = Convert.ToInt32(rptGen.Components[2].Nr * 1000);
					data.harmonicsFifthProcentage = Convert.ToInt32(rptGen.Components[2].Percentage);

					data.angle = Convert.ToInt32(rptGen.Phase * 1000);
                    data.angle_ramp = Convert.ToInt32(rptGen.PhaseRamp * 1000);
					data.frequency = Convert.ToInt32(rptGen.Frequency * 1000);
					data.frequency_ramp = Convert.ToInt32(rptGen.FreqRamp * 1000);

					if (isAc)
					{
						data.amp1 = Convert.ToInt32(rptGen.Amplitude * 1000);
						data.amp1_ramp = Convert.ToInt32(rptGen.AmpRamp * 1000);
					}
					else
					{
						data.dc = Convert.ToInt32(rptGen.Amplitude * 1000);
						data.dc_ramp = Convert.ToInt32(rptGen.AmpRamp * 1000);
					}
					#endregion data

					#region set data

					dataBase.ReloadWS(rptGen.Name, wsNumber, data);

					#endregion set data
				}
			}
		}

		/// <summary>
		/// A fresh array is written, so AppTimers[1] is reset to 0 along with setting the prefault
		/// time.
		/// </summary>
		public void LoadTimersFromRecord(Report.Recording rec)
		{
			float[] timer_values = new float[2];
			timer_values[0] = (float)(Convert.ToDouble(rec.Settings.States[0].MaxDuration) * 1000);

			uint reg_key = logic.RegBinaryAccess.RegCreateKey(DEVICE);
			logic.RegBinaryAccess.RegSetValue(reg_key, "AppTimers", timer_values);
			logic.RegBinaryAccess.RegCloseKey(reg_key);
		}
		#endregion load values


		public override string SESSION_NAME
		{
			get
			{
				return applicationName;
			}
			set
			{
				applicationName = value;
			}
		}

		/// <summary>
		/// Recomputes the ramp time so GetRampSetupErrorInfo reflects the current worksheets.
		/// </summary>
		public override void SessionMessage(SuperSverker.Messages.ToSession.CalcRampTime message)
		{
			CalculateTripTime();
		}

		public override bool CloseTestSession()
		{
			SM.Exit();

			return true;
		}

		/// <summary>
		/// Starts a new ResultRecording and clears GUIValuesChanges. A PREFAULT action limits the
		/// boards to one worksheet. In sequence layout, state 2 gets the computed ramp time before
		/// the worksheets are copied and the machine starts.
		/// </summary>
		public override bool StartTestSession(string generatorView, string actionType)
		{
			DisplayErrorWarningMsgs = true;
			testIsRunning = true;
			current_actiontype = actionType;
			hasResult = true;

			ResultRecording = new Report.Recording();

			testExecuted = true;

			Microsoft.Win32.RegistryKey key0 = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(DEVICE);
			key0.SetValue("GUIValuesChanges", 0, Microsoft.Win32.RegistryValueKind.DWord);
			key0.Close();

			if (actionType == "PREFAULT")
			{
				canopen.SetMaxUsedWorksheets(currentlyActiveDevices, 1);
			}
			else
			{
				canopen.SetMaxUsedWorksheets(currentlyActiveDevices, SverkerDLL.SYSTEM_SETTINGS.MaxUsedWorksheets);
			}
			SM.LoadFromReg("SOFTWARE\\Sverker900\\APP\\RAMPING\\Ramping");
			// This holds only for the sequence layout, where state 1 is not last and state 2 is.
			if (!(SM.States[1].Property.last_state) && SM.States[2].Property.last_state)
			{
				float tripTime = CalculateTripTime();
				SuperSverker.logic.MachineState st2 = SM.States[2];
				st2.M_TIME = (float)tripTime;
				st2.Save2Reg("SOFTWARE\\Sverker900\\APP\\RAMPING\\Ramping", 2);
				SM.LoadFromReg("SOFTWARE\\Sverker900\\APP\\RAMPING\\Ramping");
			}

			// Worksheet 4 starts from the prefault values, and worksheet 1 is also copied into
			// worksheet 2 before the run.
			dataBase.CopyWorksheet(1, 4, false, false, 1);
			dataBase.CopyWorksheet(1, 2, true, true, 1);

			// The prefault layout uses M_TIME −1 and so starts at state 1. A sequence with no
			// prefault time starts directly at the ramp.
			if (SM.States[1].M_TIME != 0)
				SM.Start(1);
			else
				SM.Start(2);

			return true;
		}

		/// <summary>
		/// Dropping ResultRecording means a later Idle callback saves no result.
		/// </summary>
		public override bool StopTestSession()
		{
			testExecuted = false;
			SM.Stop((uint)0);
			ResultRecording = null;
			return true;
		}

		public override void LoadDefaultGeneratorSettings()
		{
			dataBase.LoadDefaultWorksheet(1);
			dataBase.LoadDefaultWorksheet(2);
		}

		/// <summary>
		/// Selects worksheet 1 for PREFAULT and worksheet 2 for RAMPING. Any other view reads
		/// whichever worksheet is selected.
		/// </summary>
		public override void ReadGeneratorValues(string generatorView, object generatorValues)
		{
			if (generatorView == "PREFAULT")
			{
				dataBase.SetCurrentWorksheet(1);
			}
			else if (generatorView == "RAMPING")
			{
				dataBase.SetCurrentWorksheet(2);
			}
			dataBase.ReadGeneratorValues(generatorView, generatorValues);
		}

		public override string GetInstrumentString(string sessionState)
		{
			return this.SESSION_NAME + " " + sessionState;
		}

		#region Result
		/// <summary>
		/// Builds a report entry from the generator's cached worksheet. It returns null when that
		/// worksheet is missing, or when the generator is a non-reporting member of a voltage or
		/// current group. The group reports only on U1 as "U" or on I3 as "I". Only the fields
		/// named by the flags are filled.
		/// </summary>
		public Report.RptGenerator AddResultsToRec(SverkerDLL.GeneratorBase gen, uint workSheetNo,
			bool isVoltageGen, Report.MachineConfig config,
			bool addAmp, bool addFrq, bool addPhase)
		{
			Report.RptGenerator rptGen = null;

			SverkerDLL.WorkSheet wsCache = null;
			bool success;
			try
			{
				success = gen.wsList.TryGetValue(workSheetNo, out wsCache);
			}
			catch
			{
				success = false;
			}

			if (success == true)
			{
				rptGen = new Report.RptGenerator();
				rptGen.Name = gen.NAME;

				#region parallella moduler
				if (isVoltageGen && config.VoltageGenConfig != Report.MachineConfig.GENERATOR_CONFIG.Individual && config.VoltageGenConfig != Report.MachineConfig.GENERATOR_CONFIG.Undefined)
				{
					if (gen.NAME.Equals("U1"))
					{
						rptGen.Name = gen.NAME.Substring(0, 1);
					}
					else
					{
						return null;
					}
				}
				if (!isVoltageGen && config.CurrentGenConfig != Report.MachineConfig.GENERATOR_CONFIG.Individual && config.CurrentGenConfig != Report.MachineConfig.GENERATOR_CONFIG.Undefined)
				{
					if (gen.NAME.Equals("I3"))
					{
						rptGen.Name = gen.NAME.Substring(0, 1);
					}
					else
					{
						return null;
					}
				}
				#endregion parallella moduler

				if (addAmp)// Amplitude / Current
				{
					// With a frequency of 0 the amplitude is read from dc, otherwise from amp1,
					// and it is rounded with the voltage or current helper.
					if (wsCache.WsData.frequency == 0)
					{ // we have a DC value
						if (isVoltageGen)
						{
							rptGen.Amplitude = SuperSverker.Utilities.Round_Voltage(wsCache.WsData.dc);
						}
						else
						{
							rptGen.Amplitude = SuperSverker.Utilities.Round_Current(wsCache.WsData.dc);
						}
					}
					else
					{ // we have an AC value
						if (isVoltageGen)
						{
							rptGen.Amplitude = SuperSverker.Utilities.Round_Voltage(wsCache.WsData.amp1);
						}
						else
						{
							rptGen.Amplitude = SuperSverker.Utilities.Round_Current(wsCache.WsData.amp1);
						}
					}
				}

				if (addFrq)// Frequency
				{
					rptGen.Frequency = SuperSverker.Utilities.Round_Freq(wsCache.WsData.frequency);
				}

				if (addPhase)// Phase
				{
					rptGen.Phase = SuperSverker.Utilities.Round_Phase(wsCache.WsData.angle);
				}
			}
			return rptGen;
		}
		#endregion
	}
}
