/*
 * Drives the main test screen: it keeps the selected operating mode (hold, on+time, off+time,
 * on-time-hold) as a MainBaseState in currentState and stores it in the registry. It forwards
 * start/stop clicks to the session through UserActionEvent and MessageToSessionAction, and applies
 * session replies arriving through the GuiMessage overloads. The trip timer panel, the generator
 * table held in fa, the phasor diagram, the mode buttons and the two timer panels are built by
 * Initialize in a fixed order, because later steps read controls that earlier steps create. Timer
 * values, the selected state and several change flags are kept under the DEVICE registry key, so
 * they survive a recall or restart. Cross-thread updates are marshalled back to the UI thread
 * through the stored delegates TableUpdateHandler, bcc and udc.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using ImageContainer;
using Microsoft.Win32;
using SuperSverker;
using SuperSverker.hmi;
using SuperSverker.hmi.applications;
using SuperSverker.hmi.applications.GuiStates;
using SuperSverker.hmi.applications.GuiStates.Action;
using SuperSverker.hmi.controls.buttons;
using SuperSverker.hmi.controls.distance;
using SuperSverker.hmi.tools;
using SuperSverker.Messages;
using SuperSverker.Messages.ToGui;
using SuperSverker.Messages.ToSession;
using SuperSverker.logic;
using SverkerDLL;
using SverkerDLL.CANOpen;
using SverkerDLL.Database;

namespace SuperSverker.hmi.applications
{
	public partial class Application_MainMenu : BaseApplicationPanel, IMenuView
	{
		/// <summary>
		/// Timing mode read from the BiSettings subkey; it is read in the constructor and read
		/// again on every application recall, after the expert-mode setting has been applied.
		/// </summary>
		public int TimingMode_BI { get; set; }
        /// <summary>
        /// Registry path under HKLM that holds this screen's persisted values (State, AppTimers,
        /// OnTimeHoldMaxTimerEnabled, GUIVariablesChanged, GUIValuesChanges) and the BiSettings
        /// subkey.
        /// </summary>
        private const string DEVICE = "SOFTWARE\\Sverker900\\APP\\MAIN";

		public string REG_KEY_APP
		{
			get { return DEVICE; }
		}

		/// <summary>
		/// Only sets up fields and the meas-mode timer here; the child panels are built later by
		/// Initialize, which must run before any event or GuiMessage that touches fa, phasorView or
		/// the timer panels.
		/// </summary>
		public Application_MainMenu(int viewWidth, int viewHeight, string appName, uint worksheet)
		{
			buttonlist = new List<DisableSelectionImageButton>();
			screenEditable = true;

			// current_state is the worksheet/state number handed to fa.UpdateGeneratorTable and
			// UpdateTableValues; it starts at 1 and is later replaced by any non-zero gen_ws_nr
			// from a GenTabUpdate.
			current_state = 1;
			measModeEnabled = true;
			// Seeds the click-debounce clock, so a button press within the debounce window right
			// after construction is ignored.
			PrevTickCounter = Environment.TickCount;

			applicationName = appName;

			this.worksheet = worksheet;

			// A Windows Forms timer ticks on the UI thread; it stays disabled until meas mode is
			// switched on in buttonMeasMode_Click, and then polls once per 1000 ms.
			MeasModeTimer = new System.Windows.Forms.Timer();
			MeasModeTimer.Tick += new System.EventHandler(MeasMode_timer_Tick);
			MeasModeTimer.Interval = 1000;
			MeasModeTimer.Enabled = false;

			EnableVamHold(true);

			Size panelsize = new Size(viewWidth, viewHeight);

			base.Size = screenSize = panelsize;


			AdjustPanelDimensions();

			// Live-copy lists passed to fa.SetLiveMultiCopyList: the three-entry list goes with
			// hold mode and the two-entry list with on-time-hold; the other modes pass null.
			liveCopyListHold = new List<uint> { 1, 2, 3 };
			liveCopyListOnTimeHold = new List<uint> { 1, 2 };

			TimingMode_BI = Utilities.GetTimingMode(DEVICE + "\\BiSettings");
		}

		/// <summary>
		/// Reads the system settings before building the table, because the Show3Uo choice is
		/// passed into the GeneratorTable constructor and decides later residual-voltage view
		/// updates.
		/// </summary>
		private void CreateViewGeneratorTable()
		{
			Size panelsize = GetPanelSize_GeneratorTable();

			SverkerDLL.SYSTEM_SETTINGS sys = new SverkerDLL.SYSTEM_SETTINGS(); sys.Reg2val("SOFTWARE\\Sverker900");

			// Show3Uo is only ever set to true here and on a config-changed recall; a setting of 0
			// leaves whatever value the field already has.
			if (sys.Show3UoOnOff == 1)
			{
				Show3Uo = true;
			}

			fa = new GeneratorTable(this, panelsize, applicationName, worksheet, Show3Uo);

			AddGeneratorTable(fa.MySelf);

			// Both listeners must be attached to every new table instance; the config-changed
			// branch of the ApplicationRecalled handler repeats these two lines for the
			// replacement table.
			fa.TableUpdateListener += EventListener_GeneratorTableChanged;
			fa.GeneratorSelectedListener += EventListener_GeneratorSelectedListener;
		}

		private void CreateTripTimePanel()
		{
			Size panelsize = GetPanelSize_TripTime();

			tripTimerPanel = new TripTimePanel(panelsize);

			AddTripTimePanel(tripTimerPanel);

			tripTimerPanel.Click += tripTimerPanel_Click;
		}

		/// <summary>
		/// Opens the stored trip log only while the screen is editable (not during a running test)
		/// and only when the log has entries; the state string returned by GetTripLog picks which
		/// log form is shown.
		/// </summary>
		private void tripTimerPanel_Click(object sender, EventArgs e)
		{
           
			if (screenEditable == true)
			{
                string state = null; 
                TripLog disp = MC.Session.GetTripLog(ref state);
                if((disp != null) && (disp.Count > 0))
				    DisplayResultLog(disp, state);
			}
		}

		/// <summary>
		/// Builds the mode strip. Hold, ON+TIME and OFF+TIME are docked left with spacer controls
		/// between them, so buttonlist ends up ordered hold (0), on+time (1), off+time (2), then
		/// on-time-hold (3); the index-based access in the ApplicationRecalled handler relies on
		/// this order.
		/// </summary>
		private void CreateViewActionButtons()
		{
			Panel panel_btn = new Panel();

			panel_btn.BackColor = HMISettings.LIGHT_BLUE;

			DisableSelectionImageButton state = new DisableSelectionImageButton("Hold_110x50.bmp");

			state.Text = HMISettings.MODE_HOLD;
			state.button_event += EventListener_StateSelectButton;
			state.Dock = DockStyle.Left;
			// Hold starts disabled; SetButtonHoldState later shows and enables it only in the
			// situations that allow hold.
			state.ButtonState = SuperSverker.hmi.controls.buttons.ButtonState.Disabled;

			panel_btn.Controls.Add(state);

			buttonlist.Add(state);

			ActionButtonDistance distance_button1 = new ActionButtonDistance(120);

			distance_button1.Dock = DockStyle.Left;

			panel_btn.Controls.Add(distance_button1);

			state = new DisableSelectionImageButton("ON+TIME_110x50.bmp", 4);

			state.Text = HMISettings.MODE_ONTIME;
			state.button_event += EventListener_StateSelectButton;
			state.Dock = DockStyle.Left;

			panel_btn.Controls.Add(state);

			buttonlist.Add(state);

			ActionButtonDistance distance_button2 = new ActionButtonDistance();
			distance_button2.Dock = DockStyle.Left;

			panel_btn.Controls.Add(distance_button2);

			state = new DisableSelectionImageButton("OFF+TIME_110x50.bmp", 4);

			state.Text = HMISettings.MODE_OFFTIME;
			state.button_event += EventListener_StateSelectButton;
			state.Dock = DockStyle.Left;

			panel_btn.Controls.Add(state);

			buttonlist.Add(state);


			AddButtonTabs(panel_btn);

			actionButton = new StartTestButton();
			actionButton.Font = HMISettings.font_text_table;
			actionButton.button_event += EventListener_ActionButton;
			AddActionControl(actionButton);


			// The on-time-hold button is not docked; it is placed on top of the hold button's
			// position, so the two share one slot and the code shows at most one of them at a time
			// through their Visible flags.
			var holdButtonLocation = new Point(0, 0);
			foreach (var btn in buttonlist)
			{
				if (btn.Text.Equals(HMISettings.MODE_HOLD))
				{
					holdButtonLocation.X = btn.Location.X;
					holdButtonLocation.Y = btn.Location.Y;
					break;
				}
			} 


			state = new DisableSelectionImageButton("IDMT-manual_110x50.bmp", 4);
			state.Text = HMISettings.MODE_ONTIME_HOLD;
			state.button_event += EventListener_StateSelectButton;
			state.ButtonState = SuperSverker.hmi.controls.buttons.ButtonState.Disabled;
			panel_btn.Controls.Add(state);

			state.Location = new Point(holdButtonLocation.X, holdButtonLocation.Y);

			buttonlist.Add(state);
		}


		/// <summary>
		/// Drives SetButtonHoldState and SetButtonOnTimeHoldState: MODE_UP is enabled and
		/// unselected, MODE_DOWN is enabled and selected, and any other value (including
		/// MODE_DOWN_DISABLED) is disabled and unselected.
		/// </summary>
		public enum BUTTON_MODE { MODE_UP = 1, MODE_DOWN = 2, MODE_DISABLED = 3, MODE_DOWN_DISABLED = 4 };

		/// <summary>
		/// Finds the button by its Text, so the visible label doubles as the button identity; the
		/// visible argument is applied first and the mode then sets Enabled and Selected.
		/// </summary>
		private void SetButtonHoldState(bool visible, BUTTON_MODE mode)
		{
			foreach (var item in buttonlist)
			{
				if (item.Text.Equals(HMISettings.MODE_HOLD))
				{
					item.Visible = visible;
					item.Enabled = true;
					if (mode == BUTTON_MODE.MODE_UP)
					{
						item.Selected = false;
						
					}
					else if (mode == BUTTON_MODE.MODE_DOWN)
					{
						item.Selected = true;
					}
					else
					{
						item.Enabled = false;
						item.Selected = false;
					}
					
				}
			}

		}




		/// <summary>
		/// Same mapping as SetButtonHoldState, applied to the on-time-hold button that shares the
		/// hold button's position.
		/// </summary>
		private void SetButtonOnTimeHoldState(bool visible, BUTTON_MODE mode)
		{
			foreach (var item in buttonlist)
			{
				if (item.Text.Equals(HMISettings.MODE_ONTIME_HOLD))
				{
					item.Visible = visible;
					item.Enabled = true;
					if (mode == BUTTON_MODE.MODE_UP)
					{
						item.Selected = false;
						
					}
					else if (mode == BUTTON_MODE.MODE_DOWN)
					{
						item.Selected = true;
					}
					else
					{
						item.Enabled = false;
						item.Selected = false;
					}
					
				}
			}



		}



		/// <summary>
		/// Accepts only clicks on the hold button; any other sender returns false, so the caller
		/// re-enables that button and does nothing else.
		/// </summary>
		private bool HandleStateButton_OnState(DisableSelectionImageButton sender, ref bool measModeEnabled)
		{
			bool retVal = true;

			if (!sender.Text.Equals(HMISettings.MODE_HOLD))
			{
				return false;
			}

			if (!SetHoldState(ref measModeEnabled))
			{
				return false;
			}

			return retVal;
		}


		/// <summary>
		/// Advances the hold state's action cycle by one step and reports through measMode whether
		/// meas mode should stay available: leaving MainOnAction gives false, leaving either
		/// hold-trip action copies the measModeEnabled field. Any other active action, or a missing
		/// hold button, returns false without advancing.
		/// </summary>
		private bool SetHoldState(ref bool measMode)
		{
			DisableSelectionImageButton holdButton = null;
			bool measModeEna = false;

			foreach (var item in buttonlist)
			{
				if (item.Text.Equals(HMISettings.MODE_HOLD))
				{
					holdButton = item;
					break;
				}
			}


			if (holdButton != null)
			{
				if (currentState.ActiveAction is MainOnAction)
				{
					currentState.SetNextAction();
					measMode = false;
					return true;
				}
				else if (currentState.ActiveAction is MainHoldTripAction)
				{
					currentState.SetNextAction();
					measMode = measModeEnabled;
					return true;
				}
                else if (currentState.ActiveAction is MainHoldPreTripAction)
				{
					currentState.SetNextAction();
					measMode = measModeEnabled;
					return true;
				}
				else
				{
					return false;
				}
			}

			return measModeEna;
		}


		/// <summary>
		/// Chooses the log form by state string: on-time-hold gets its own form, hold and the
		/// fallback use Form_TripLog with different flags. State is compared with Equals, so it
		/// must not be null when DispRes is set.
		/// </summary>
		private void DisplayResultLog(TripLog DispRes, string State)
		{
			if (DispRes != null)
			{
				if (State.Equals(HMISettings.MODE_ONTIME_HOLD))
				{
					var statistics = new Form_TripLogOnTimeHold(true, false);
					statistics.ConnectDataSource(DispRes);
					statistics.ShowDialog(false);
				}
				else if (State.Equals(HMISettings.MODE_HOLD))
				{
					var statistics = new Form_TripLog(true, true, false);
					statistics.ConnectDataSource(DispRes);
					statistics.ShowDialog(false);
				}
				else
				{
					var statistics = new Form_TripLog(false, false, false);
					statistics.ConnectDataSource(DispRes);
					statistics.ShowDialog(false);
				}
			}
		}

		/// <summary>
		/// Locks or unlocks the editable parts of the screen. When a popup is open and the screen
		/// is already locked, the call is ignored, so nothing unlocks the screen while the popup is
		/// still showing.
		/// </summary>
		private void SetScreenEditable(bool edit, bool measEnable)
		{
			if(popup_active && !screenEditable)
			{
				return;
			}
			screenEditable = edit;

			this.SetSharedButtonEditable(edit);

			// In plain hold/off states only the meas-mode button follows measEnable; the timed
			// modes skip it and instead manage their timer panels below.
			if( !(currentState is MainOffPlusTimeState) && !(currentState is MainOnPlusTimeState) && !(currentState is MainOnPlusTimeHoldState))
			{
				bool mode_stat = measEnable;

				SverkerDLL.SYSTEM_SETTINGS sys = new SverkerDLL.SYSTEM_SETTINGS(); sys.Reg2val("SOFTWARE\\Sverker900");
				this.SetMeasModeButtonState(mode_stat, mode_stat, false);
			}
			else if (currentState is MainOnPlusTimeHoldState)
			{
				// In on-time-hold the timer panels stay locked while a trip log with entries
				// exists, and also whenever edit is false; e.g. edit true with an empty log
				// activates them, edit true with 3 log entries keeps them locked.
				bool setActive = true;
				TripLog log = MC.Session.GetTripLog();
				if (log != null && log.Count > 0)
				{
					setActive = false;
				}

				if (!edit)
				{
					setActive = edit;
				}

                offDelayTimer.SetPanelActive(setActive);
				onTimeHoldMaxTimer.SetPanelActive(setActive);
				buttonOnTimeHoldMaxTime.Enabled = setActive;
			}
			else if (currentState is MainOnPlusTimeState)
			{
				offDelayTimer.SetPanelActive(edit);
			}

			phasorView.DisableDiagram(!edit);

			facadeOwner.SetNavigationButtonEnabled(edit);

			// The hold button is left out because its enabled state is owned by SetButtonHoldState
			// and the running-state logic.
			foreach (var item in buttonlist)
			{
				if (!item.Text.Equals(HMISettings.MODE_HOLD))
				{
					item.Enabled = edit;
				}
			}
		}

		/// <summary>
		/// Reads fa.GetCurrentGeneratorList, so fa must already exist; the ApplicationRecalled
		/// handler calls this again after replacing fa.
		/// </summary>
		private void CreatePhasorDiagram()
		{
			Size panelsize = GetPanelSize_Diagram();

			phasorView = new PhasorDiagram(panelsize, fa.GetCurrentGeneratorList());

			
			AddPhasorDiagram(phasorView);
		}

		/// <summary>
		/// Splits the timer row: the off-delay panel gets offDelayPanel_width and the on-time-hold
		/// max-time panel gets the rest of the row's width.
		/// </summary>
		private void CreateTimerSettings(int offDelayPanel_width)
		{
			Size panelsize = GetPanelSize_TimerValues();

			offDelayTimer = new TimerSettings_OnPlusTime(new Size(offDelayPanel_width, panelsize.Height));
			offDelayTimer.SetFont(HMISettings.font_text_field);
			offDelayTimer.TimerValueChangedEvent += EventListener_TimerValuesChanged;

			onTimeHoldMaxTimer = new TimerSettings_OnTimeHold(new Size(panelsize.Width - offDelayPanel_width, panelsize.Height));
			onTimeHoldMaxTimer.SetFont(HMISettings.font_text_field);
			onTimeHoldMaxTimer.TimerValueChangedEvent += EventListener_TimerValuesChanged;

			buttonOnTimeHoldMaxTime = new DisableSelectionImageButton("Pulse_length_110x50.bmp", 4);
			buttonOnTimeHoldMaxTime.Text = HMISettings.MODE_ONTIME_HOLD;
			buttonOnTimeHoldMaxTime.button_event += EventListener_MaxHoldTimeButton;
			buttonOnTimeHoldMaxTime.Enabled = true;
			buttonOnTimeHoldMaxTime.Visible = true;
			buttonOnTimeHoldMaxTime.Selected = false;

			// Every build resets the persisted max-time flag to 0, so the max-time button starts
			// unselected until a later recall or click writes 1.
			RegistryKey appKey = Registry.LocalMachine.CreateSubKey(DEVICE);
			appKey.SetValue("OnTimeHoldMaxTimerEnabled", 0, RegistryValueKind.DWord);
			appKey.Close();
		}



		/// <summary>
		/// Puts the screen into hold mode with the action button off and clears the
		/// GUIVariablesChanged flag; it needs fa and actionButton, so Initialize calls it after
		/// both are created.
		/// </summary>
		private void SetStatusOnLoad()
		{
			buttonFocusColor = Color.Red;
			buttonIdleColor = SystemColors.Control;

			currentState = new MainHoldState();
			fa.SetLiveMultiCopyList(liveCopyListHold);

			MC.Session.SetMachineState(HMISettings.MODE_HOLD);
			actionButton.TestState = StartTestButtonState.Off;

			setGuiVarChg(false);
		}

        /// <summary>
        /// The bool is stored as a DWORD, so true is written as 1 and false as 0.
        /// </summary>
        private void setGuiVarChg(bool var)
		{
			RegistryKey appKey = Registry.LocalMachine.CreateSubKey(DEVICE);
            appKey.SetValue("GUIVariablesChanged", var, RegistryValueKind.DWord);
			appKey.Close();
		}


		private void EventListener_GeneratorTableChanged(object sender, GeneratorUpdateEventArgs args)
		{

			// Events can arrive from a non-UI thread; the call is re-posted through
			// TableUpdateHandler, so that delegate must already be set (Initialize sets it) before
			// the table raises events from another thread.
			if (this.phasorView.InvokeRequired)
			{
				base.Invoke(this.TableUpdateHandler, new object[] { sender, args });
				return;
			}

			if (Show3Uo)
			{
				this.fa.UpdateResidualVoltageView();
			}

			phasorView.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());

			// Only a user edit (IsUpdated and not a live update) marks variables as changed and
			// saves the worksheet; live value refreshes only redraw.
			if (args.IsUpdated && !args.IsLiveUpdate)
			{
				setGuiVarChg(true);
				MC.Session.SaveWSToRegistry(applicationName);
			}
		}



		//denna metod används när man byter generator
		private bool EventListener_GeneratorSelectedListener(object sender, GeneratorSelectedEventArgs args)
		{
			// The selection is only accepted when an outside handler is attached and returns true;
			// otherwise the phasor view keeps showing the old generator set and false goes back to
			// the table.
			if (GeneratorSelectedEvent != null && GeneratorSelectedEvent(this, args))
			{
				if (Show3Uo)
				{
					this.fa.UpdateResidualVoltageView();
				}

				phasorView.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());
				return true;
			}

			return false;
		}

		// metoden används när man går in och ut ur avgivningläget
		private void EventListener_ActionButton(object sender, UserActionEventArgs args)
		{
			// Int subtraction of TickCount stays correct across the counter's wrap-around, because
			// C# int arithmetic is unchecked by default.
			int nowTickCounter = Environment.TickCount;
			int tickDiff = nowTickCounter - PrevTickCounter;

			StartTestButton mes = ((StartTestButton)sender);

			// Kontrollerar så att ikke ett klick registreringen på mindre än 0,8 sek
			if (tickDiff < HMISettings.MIN_TICK_ACTION_EVENT)
			{
				mes.Enabled = true;
				return;
			}
			// Marks this as a non-hold event, so a state-button press right after it is held to
			// the 1500 ms debounce in EventListener_StateSelectButton.
			prevButtonEventIsHold = false;
			PrevTickCounter = nowTickCounter;


			// Turning the test off is refused while any popup window is counted as open; the
			// button is re-enabled so the user can try again later.
			if ((mes.TestState == StartTestButtonState.On) && (NrPopUpWnds.Instance.GetNrPopUpWnds() != 0))
			{
				mes.Enabled = true;
				Trace.WriteLine("mes.TestState == StartTestButtonState.Off");
				return;
			}

			// In off+time the next step is sent as a session message and the action advances
			// locally, without raising UserActionEvent or showing the blocker.
			if (currentState.ActiveAction.NextAction is MainOffPlusTimeAction)
			{
				var message = new MainOffTimeStopGeneratorStartTime();
				MessageToSessionAction(message);
				currentState.SetNextAction();
				mes.TestState = StartTestButtonState.OffPlusTime;

				fa.PropertyReset();
				return;
			}

			if (UserActionEvent != null)
			{
				// Meas mode is switched off before any output change: the poll timer stops and the
				// table leaves meas mode.
				MeasModeTimer.Enabled = false;
				measModeEnabled = true;
				fa.SetGeneratorPropertiesMeasMode(false, false);
				
				// measMod is true when the action being left is MainOnAction: the screen then
				// becomes editable with meas mode off; otherwise it is locked with meas mode
				// allowed.
				bool measMod = currentState.ActiveAction is MainOnAction;
				SetScreenEditable(measMod, !measMod);
				

				currentState.SetNextAction();
				int i = 0;

				// Waits up to 1000 passes of 1 ms for a running meas-mode tick to clear its flag,
				// so the table reload below does not mix with a tick's values.
				while (MeasModeTimerExecuting && (i++ < 1000))
				{
					Thread.Sleep(1);
				}

				fa.UpdateTableValues(1, false);

				if (currentState.ActiveAction is MainOnAction)
				{
					mes.TestState = StartTestButtonState.On;
					setGuiVarChg(false);
					if (currentState is MainHoldState)
					{
						fa.UpdateGeneratorTable(1);
						SetButtonHoldState(true, BUTTON_MODE.MODE_UP);
					}
				}
				else
				{
					// In hold, stepping away from MainOnAction rewinds the action cycle to its
					// start and hides the hold button.
					if (currentState is MainHoldState)
					{
						currentState.SetStartAction();
						SetButtonHoldState(false,BUTTON_MODE.MODE_DISABLED);
					}
					else if (currentState is MainOnPlusTimeHoldState)
					{
						fa.SetTableViewActive(true);
					}

					mes.TestState = StartTestButtonState.Off;
				}

				args.ApplicationName = applicationName;
				// Fills the arguments the session handler reads; Type is the new action's
				// ToString, and the same string selects the DC phase behaviour in fa.
				args.GeneratorViewer = "PREFAULT";
				args.TimerValues = null;
				args.Type = currentState.ActiveAction.ToString();
				args.ActionType = "";
				args.ActionState = currentState.STATE;
				args.ConfirmAction = true;

				fa.EnableDCPhase(args.Type);

				UserActionEvent(this, args);

				tripTimerPanel.ToggleLabelBackground(false);
				// The blocker stays up until Callback_ActionButtonConfirmed closes it.
				GuiBlocker.ShowBlocker();
			}
		}

		//denna metod sköter event för onTimeHoldMaxTime, eller MaxFelTidsknapen.
		private void EventListener_MaxHoldTimeButton(DisableSelectionImageButton sender)
		{

			// Toggles the max-time panel together with the button's selection, then stores 1 or 0
			// so a later recall can restore the choice.
			if (sender.Selected)
			{
				onTimeHoldMaxTimer.Visible = false;
				sender.Selected = false;
   
			}
			else
			{
				onTimeHoldMaxTimer.Visible = true;
				sender.Selected = true;
			}

			RegistryKey appKey = Registry.LocalMachine.CreateSubKey(DEVICE);
			appKey.SetValue("OnTimeHoldMaxTimerEnabled", sender.Selected? 1 : 0, RegistryValueKind.DWord);
			appKey.Close();

			// Re-sends the current state to the session, which is allowed to update even when the
			// state name is unchanged.
			UpdateState();
		}

		private void EventListener_StateSelectButton(DisableSelectionImageButton sender)
		{
			bool holdState = false;

			// While a test is running only the hold button responds, and the debounce is skipped
			// when the previous event was also a state-button event.
			if (this.facadeOwner.IsDeviceInRunningState())
			{
				int nowTickCounter = Environment.TickCount;
				int tickDiff = nowTickCounter - PrevTickCounter;
				
				// E.g. an action-button click at tick 10000 followed by a hold click at 11000
				// gives tickDiff 1000 < 1500, so the hold click is dropped.
				if (!prevButtonEventIsHold && tickDiff < 1500)
				{
					sender.Enabled = true;
					return;
				}
				prevButtonEventIsHold = true;
				PrevTickCounter = nowTickCounter;
				
				
	            if(!HandleStateButton_OnState(sender, ref holdState))
				{
					sender.Enabled = true;
					return;
				}
				// holdState is the meas-mode availability that SetHoldState reports through
				// HandleStateButton_OnState.
				SetMeasModeState (holdState);
			}
			else
			{
				// When idle, a hold click only hides both hold buttons and returns without
				// changing the mode.
				if (sender.Text.Equals(HMISettings.MODE_HOLD))
				{
					SetButtonOnTimeHoldState(false,BUTTON_MODE.MODE_DISABLED);
					SetButtonHoldState(false,BUTTON_MODE.MODE_DISABLED);
					sender.Enabled = true;
					return;
				}
				if (sender.Text.Equals(HMISettings.MODE_ONTIME_HOLD))
				{
					SetButtonHoldState(false,BUTTON_MODE.MODE_DISABLED);
				}
				else if (sender.Text.Equals(HMISettings.MODE_ONTIME) && !sender.Selected)
				{
					SetButtonOnTimeHoldState(true, BUTTON_MODE.MODE_UP);
					SetButtonHoldState(false, BUTTON_MODE.MODE_DISABLED);
					offDelayTimer.SetPanelActive(true);
					offDelayTimer.SetPanelVisable(true);
				}
				else
				{
					SetButtonOnTimeHoldState(false, BUTTON_MODE.MODE_DISABLED);
					SetButtonHoldState(false, BUTTON_MODE.MODE_DISABLED);
					offDelayTimer.SetPanelActive(false);
					offDelayTimer.SetPanelVisable(false);
				}
			}


			// Passes init as the on-time-hold init flag, so entering on-time-hold from a click
			// always starts with the max-time option off.
			bool init = true;
			SetModeSelectButtonStatus(sender, !sender.Selected, false, init);
			


			// The state name is persisted after every handled click, so a restart comes back to
			// the last chosen mode.
			RegistryKey pathKey = Registry.LocalMachine.CreateSubKey(DEVICE);
			pathKey.SetValue("State", currentState.STATE, RegistryValueKind.String);
			pathKey.Close();
		}

		/// <summary>
		/// Rebuilds both stored timer values whenever either panel changes, and writes them back
		/// only if they differ from the stored copy.
		/// </summary>
		private void EventListener_TimerValuesChanged(object sender, EventArgs evt)
		{
			var value = (TimerSettings)sender;

			var allVals = new List<string>();
			var tempList = new List<PropertyTime>();

			foreach (var property in offDelayTimer.PropertyList)
			{
				tempList.Add((PropertyTime)(property));

				if( property.PropertyValue == "" )
				{
					allVals.Add(property.PropertyValue);
				}
				else
				{
					var doubleValue = Convert.ToDouble(property.PropertyValue);
					property.PropertyValue = doubleValue.ToString(property.DecimalString(doubleValue));

					allVals.Add(property.PropertyValue);
				}
			}

			foreach (var property in onTimeHoldMaxTimer.PropertyList)
			{
				tempList.Add((PropertyTime)(property));
				if (property.PropertyValue == "")
				{
					allVals.Add(property.PropertyValue);
				}
				else
				{
					var doubleValue = Convert.ToDouble(property.PropertyValue);
					property.PropertyValue = doubleValue.ToString(property.DecimalString(doubleValue));

					allVals.Add(property.PropertyValue);
				}
            }

            // Two slots: index 0 comes from the off-delay panel and index 1 from the max-time
            // panel, so each panel is expected to supply one property; e.g. values "" and "20"
            // leave slot 0 at 0 and convert "20" into slot 1.
            float[] AppTimers = new float[2];
			for (int index = 0; index < allVals.Count(); ++index)
			{
				if (allVals.ElementAt(index).Length > 0)
				{
					AppTimers[index] = Utilities.ConvTimerString_ms_ccs_ToµsFloat(allVals.ElementAt(index), tempList.ElementAt(index).timeInCycles, tempList.ElementAt(index).Frequency);
				}
			}

            uint ptr = RegBinaryAccess.RegCreateKey(DEVICE);
            float[] AppTimersOld = new float[2];
			ptr = RegBinaryAccess.RegCreateKey(DEVICE);
			RegBinaryAccess.RegReadValue(ptr, "AppTimers", AppTimersOld);

			bool valueChanged = false;

            // Exact float comparison against the stored array; an unchanged entry yields the same
            // float, so re-entering a value does not rewrite the registry.
            if ((AppTimers[0] != AppTimersOld[0]) || (AppTimers[1] != AppTimersOld[1]))
			{
				valueChanged = true;
			}

			if (valueChanged)
			{
				RegBinaryAccess.RegSetValue(ptr, "AppTimers", AppTimers);

				// GUIValuesChanges is set only when a stored timer value actually changed.
				RegistryKey appKey = Registry.LocalMachine.CreateSubKey(DEVICE);
                appKey.SetValue("GUIValuesChanges", 1, RegistryValueKind.DWord);
				appKey.Close();
			}

			RegBinaryAccess.RegCloseKey(ptr);
			UpdateState();
		}

		/// <summary>
		/// Pushes the current state name to the session with updating allowed; called after timer
		/// and max-time changes.
		/// </summary>
		private void UpdateState()
		{
            bool allow_update = true;
            MC.Session.SetMachineState(currentState.STATE, allow_update); 
		}



		/// <summary>
		/// Applies a mode-button choice: it sets the button's selection, clears the previously
		/// selected mode button, switches currentState and the live-copy list, and tells the
		/// session the new machine state. initHoldState and initOnTimeHoldState pick between a
		/// fresh start and restoring stored values.
		/// </summary>
		private void SetModeSelectButtonStatus(DisableSelectionImageButton messenger, bool isSelected, bool initHoldState, bool initOnTimeHoldState) //funktionen används vid val av vilket Driftläge
		{
			if (messenger == null)
			{
				return;
			}

			
			messenger.Selected = isSelected;
			
			

			// The on-time-hold button is a sub-mode layered over on+time, so selecting it neither
			// deselects nor replaces the tracked previous button; e.g. on+time then on-time-hold
			// keeps on+time selected.
			if ((previousButton != null) && (!messenger.Text.Equals(previousButton.Text))
					&& (!messenger.Text.Equals(HMISettings.MODE_ONTIME_HOLD)))
			{
				previousButton.Selected = false;
			}


			if (!(messenger.Text.Equals(HMISettings.MODE_ONTIME_HOLD)))
			{
				previousButton = messenger;
			}
			

			// Leaving or entering on+time always turns the max-time option off, clearing its
			// stored flag only when it was on.
			if (messenger.Text.Equals(HMISettings.MODE_ONTIME))
			{
				if (buttonOnTimeHoldMaxTime.Selected)
				{
					RegistryKey appKey = Registry.LocalMachine.CreateSubKey(DEVICE);
					appKey.SetValue("OnTimeHoldMaxTimerEnabled", 0, RegistryValueKind.DWord);
					appKey.Close();
				}
				buttonOnTimeHoldMaxTime.Selected = false;
				onTimeHoldMaxTimer.Visible = false;

				EnableOnPlusTimeMaxTime(false);

				if (messenger.Selected)
				{
					SetButtonOnTimeHoldState(true, BUTTON_MODE.MODE_UP);
					currentState = new MainOnPlusTimeState();
					fa.SetLiveMultiCopyList(null);

					MC.Session.SetMachineState(HMISettings.MODE_ONTIME);
				}
				else
				{
					SetButtonOnTimeHoldState(false,BUTTON_MODE.MODE_DISABLED);
					currentState = new MainHoldState();
					fa.SetLiveMultiCopyList(liveCopyListHold);

					MC.Session.SetMachineState(HMISettings.MODE_HOLD);
				}
			}
			else if (messenger.Text.Equals(HMISettings.MODE_OFFTIME))
			{
				SetButtonOnTimeHoldState(false,BUTTON_MODE.MODE_DISABLED);
				if (buttonOnTimeHoldMaxTime.Selected)
				{
					RegistryKey appKey = Registry.LocalMachine.CreateSubKey(DEVICE);
					appKey.SetValue("OnTimeHoldMaxTimerEnabled", 0, RegistryValueKind.DWord);
					appKey.Close();
				}

				onTimeHoldMaxTimer.Visible = false;
				buttonOnTimeHoldMaxTime.Selected = false;
				EnableOnPlusTimeMaxTime(false);

				if (messenger.Selected)
				{
					currentState = new MainOffPlusTimeState();
					fa.SetLiveMultiCopyList(null);

					MC.Session.SetMachineState(HMISettings.MODE_OFFTIME);
				}
				else
				{
					currentState = new MainHoldState();
					fa.SetLiveMultiCopyList(liveCopyListHold);

					MC.Session.SetMachineState(HMISettings.MODE_HOLD);
				}

			}
			else if (messenger.Text.Equals(HMISettings.MODE_ONTIME_HOLD))
			{
				offDelayTimer.SetPanelActive(true);
				if (messenger.Selected)
				{
					// Init forces the max-time option off; otherwise its selection and panel
					// visibility are restored from OnTimeHoldMaxTimerEnabled, where 1 means
					// selected.
					if (initOnTimeHoldState)
					{
						if (buttonOnTimeHoldMaxTime.Selected)
						{
							RegistryKey appKey = Registry.LocalMachine.CreateSubKey(DEVICE);
							appKey.SetValue("OnTimeHoldMaxTimerEnabled", 0, RegistryValueKind.DWord);
							appKey.Close();
						}
						onTimeHoldMaxTimer.SetPanelActive(true);
						onTimeHoldMaxTimer.Visible = false;
						buttonOnTimeHoldMaxTime.Enabled = true;
						buttonOnTimeHoldMaxTime.Selected = false;
					}
					else
					{
						RegistryKey appKey = Registry.LocalMachine.CreateSubKey(DEVICE);
						var tmp = (int)appKey.GetValue("OnTimeHoldMaxTimerEnabled", 0);
						appKey.Close();
						if (tmp == 1)
						{
							onTimeHoldMaxTimer.SetPanelActive(true);
							onTimeHoldMaxTimer.Visible = true;
							buttonOnTimeHoldMaxTime.Enabled = true;
							buttonOnTimeHoldMaxTime.Selected = true;
						}
						else
						{
							onTimeHoldMaxTimer.SetPanelActive(true);
							onTimeHoldMaxTimer.Visible = false;
							buttonOnTimeHoldMaxTime.Enabled = true;
							buttonOnTimeHoldMaxTime.Selected = false;
						}
					}

					EnableOnPlusTimeMaxTime(true);

					SetButtonOnTimeHoldState(true,BUTTON_MODE.MODE_DOWN);
					currentState = new MainOnPlusTimeHoldState();
					fa.SetLiveMultiCopyList(liveCopyListOnTimeHold);

					MC.Session.SetMachineState(HMISettings.MODE_ONTIME_HOLD, true);
				}
				else
				{
					if (buttonOnTimeHoldMaxTime.Selected)
					{
						RegistryKey appKey = Registry.LocalMachine.CreateSubKey(DEVICE);
						appKey.SetValue("OnTimeHoldMaxTimerEnabled", 0, RegistryValueKind.DWord);
						appKey.Close();
					}
					onTimeHoldMaxTimer.Visible = false;
					buttonOnTimeHoldMaxTime.Selected = false;

					EnableOnPlusTimeMaxTime(false);

					SetButtonOnTimeHoldState(true,BUTTON_MODE.MODE_UP);
					currentState = new MainOnPlusTimeState();
					fa.SetLiveMultiCopyList(null);

					MC.Session.SetMachineState(HMISettings.MODE_ONTIME);
				}

			}
			else
			{
				SetButtonOnTimeHoldState(false,BUTTON_MODE.MODE_DISABLED);
				onTimeHoldMaxTimer.Visible = false;
				buttonOnTimeHoldMaxTime.Selected = false;
				EnableOnPlusTimeMaxTime(false);
				if (initHoldState)
				{
					currentState = new MainHoldState();
					fa.SetLiveMultiCopyList(liveCopyListHold);

					MC.Session.SetMachineState(HMISettings.MODE_HOLD);
				}
				else
				{
					MC.Session.SetMachineState(HMISettings.MODE_HOLD);
					var message = new SetStateMessage();

					if (currentState.ActiveAction is MainOnAction)
					{
						message.state = 1;
					}
					else if (currentState.ActiveAction is MainHoldTripAction)
					{
						message.state = 2;
					}
					else
					{
						message.state = 1;
					}

					MessageToSessionAction(message);
				}
				
				
			}
		}

        public override void GuiMessage(GenTabUpdate message)
		{
            // In on-time-hold, an update with gen_ws_nr 3 unlocks the table, sends a re-arm
            // request and reloads the table values.
            if (currentState is MainOnPlusTimeHoldState)
			{
                if (message.gen_ws_nr == 3)
				{
                    fa.SetTableViewActive(true);

                    var m2 = new SetArmedStateFromActiveStateMessage();
                    m2.state = 3;
                    MessageToSessionAction(m2);

                    fa.PropertyReset();
                    fa.RefreshTable();
				}
			}
			
            if (currentState is MainHoldState)
			{
                // On a trip in hold, the hold button is offered again and the action advances, but
                // only when the worksheet number matches the active action: 2 with the trip
                // action, 1 or 3 with the pre-trip action.
                if (message.State.ON_TRIP == MachineState.TRIP_TYPE.TRIP)
				{
                    if ((message.gen_ws_nr == 2 && currentState.ActiveAction is MainHoldTripAction)
                        || ((message.gen_ws_nr == 3 || message.gen_ws_nr == 1) && currentState.ActiveAction is MainHoldPreTripAction))
					{
						SetButtonHoldState(true,BUTTON_MODE.MODE_UP);
						bool measMode = false;
						SetHoldState(ref measMode);
                        // A non-zero BI value forces meas mode off and also clears
                        // measModeEnabled, so later hold steps keep it off.
                        if (Convert.ToInt32(message.State.BI) != 0)
						{
							measModeEnabled = false;
							SetMeasModeState(false);
						}
						else
						{
							SetMeasModeState(measMode);
						}
					}

					// The check runs after the advance above, so the SetStateMessage with state 1
					// is sent only when the action is the pre-trip one at this point.
					var m4 = new SetStateMessage();

					if (currentState.ActiveAction is MainHoldPreTripAction)
					{
						m4.state = 1;
						MessageToSessionAction(m4);
					}
				}

				// A gen_ws_nr of 0 keeps the previous worksheet number for the table reload.
				if (message.gen_ws_nr != 0)
				{
                    current_state = message.gen_ws_nr;
				}

                fa.UpdateTableValues(current_state, false);
			}
            else if (message.genResult != null && message.genResult is TripLog)
			{
				if (currentState is MainHoldState)
				{
                    if (message.genResult != null)
					{
                        DisplayResultLog((TripLog)message.genResult, HMISettings.MODE_HOLD);
					}
				}
				else if (currentState is MainOnPlusTimeHoldState)
				{
                    if (message.genResult != null)
					{
                        DisplayResultLog((TripLog)message.genResult, HMISettings.MODE_ONTIME_HOLD);
					}
				}
			}


            // The trip panel is refreshed whenever the message carries panel data, whatever the
            // state.
            if (message.TPe != null)
			{
                tripTimerPanel.UpdatePanel(message.TPe);
			}
		}

        public override void GuiMessage(ResultSaved message)
		{
            // genResult is cast straight to bool, so this message is expected to carry a boolean
            // result; false resets the trip panel to dashes with a stopped timer at 0.
            bool tripResult = (bool)message.genResult;

            if (!(bool)message.genResult)
			{
				TripPanelUpdateEventArgs a = new TripPanelUpdateEventArgs();

				a.trip_panel_text = "------";
				a.run_timer_mode = TripPanelUpdateEventArgs.TIMER_MODE.STOP;
				a.timer_value = 0;

				tripTimerPanel.UpdatePanel(a);
			}
            tripTimerPanel.ToggleLabelBackground(tripResult);

			// Saving a result unlocks both timer panels and the max-time button, which
			// SetScreenEditable may have locked while a log existed.
			onTimeHoldMaxTimer.SetPanelActive(true);
			offDelayTimer.SetPanelActive(true);

			buttonOnTimeHoldMaxTime.Enabled = true;
		}

        /// <summary>
        /// Shows the returned trip log for the two hold-type states; the other states only refresh
        /// the trip panel.
        /// </summary>
        public override void GuiMessage(SessionStopped message)
		{
			if (currentState is MainHoldState)
			{
                if (message.genResult != null)
				{
                    DisplayResultLog((TripLog)message.genResult, HMISettings.MODE_HOLD);
				}
			}
			else if (currentState is MainOnPlusTimeHoldState)
			{
                if (message.genResult != null)
				{
                    DisplayResultLog((TripLog)message.genResult, HMISettings.MODE_ONTIME_HOLD);
				}
			}

            if (message.TPe != null)
			{
                tripTimerPanel.UpdatePanel(message.TPe);
			}
		}

        /// <summary>
        /// Restores the screen after a stored application is recalled: it may rebuild the table,
        /// reloads timers, re-applies the timing mode and reselects the saved mode button.
        /// </summary>
        public override void GuiMessage(ApplicationRecalled message)
		{
			SuperSverker.hmi.controls.buttons.DisableSelectionImageButton selectMode = null;

			bool init = false;

            if (message.HasResult)
			{
				tripTimerPanel.ToggleLabelBackground(true);
			}
			else
			{
				tripTimerPanel.ToggleLabelBackground(false);
			}

            // A recalled OFF session is treated as hold.
            if (message.SessionState.Equals(HMISettings.MODE_OFF))
			{
                message.SessionState = HMISettings.MODE_HOLD;
			}

            // On a configuration change the table is rebuilt with fresh listeners, the old control
            // is swapped out, the phasor diagram is recreated from the new table, and the
            // live-copy list matching the current state is re-applied.
            if (message.ConfigChanged)
			{
                Size panelsize = GetPanelSize_GeneratorTable();

                GeneratorTable newFa = null;

                SverkerDLL.SYSTEM_SETTINGS sys = new SverkerDLL.SYSTEM_SETTINGS(); sys.Reg2val("SOFTWARE\\Sverker900");

				if (sys.Show3UoOnOff == 1)
				{
					Show3Uo = true;
				}

                newFa = new GeneratorTable(this, panelsize, applicationName, worksheet, Show3Uo);
				newFa.TableUpdateListener += EventListener_GeneratorTableChanged;
				newFa.GeneratorSelectedListener += EventListener_GeneratorSelectedListener;

				RemoveGeneratorTable(fa.MySelf);
				AddGeneratorTable(newFa.MySelf);

				fa = newFa;

				CreatePhasorDiagram();

				if (currentState is MainHoldState)
				{
					fa.SetLiveMultiCopyList(liveCopyListHold);
				}
				else if (currentState is MainOnPlusTimeHoldState)
				{
					fa.SetLiveMultiCopyList(liveCopyListOnTimeHold);
				}
			}

			RestoreTimerValues();

            fa.UpdateGeneratorTable(1);
			phasorView.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());
			// Both timer panels start hidden and locked; only the on+time branches below make the
			// off-delay panel visible again.
			offDelayTimer.SetPanelVisable(false);
			offDelayTimer.SetPanelActive(false);


            if (message.SessionState.Contains(HMISettings.MODE_ONTIME))
			{
				// An on-time-hold session ("ONTIME_HOLD") does not match here but the hold branch
				// below; the last branch then handles it.
				selectMode = buttonlist.FirstOrDefault(x => x.Text == HMISettings.MODE_ONTIME);
				offDelayTimer.SetPanelVisable(true);
				offDelayTimer.SetPanelActive(true);
			}
            else if (message.SessionState.Contains(HMISettings.MODE_OFFTIME))
			{
				selectMode = buttonlist.FirstOrDefault(x => x.Text == HMISettings.MODE_OFFTIME);
			}
            else if (message.SessionState.Contains(HMISettings.MODE_HOLD))
			{
				selectMode = buttonlist.FirstOrDefault(x => x.Text == HMISettings.MODE_HOLD);
				init = true;
			}
			else
			{
				// With no matching mode, the hold and on+time buttons (list positions 0 and 1) are
				// deselected and the screen falls back to MainOffState.
				buttonlist.ElementAt(0).Selected = false;
				buttonlist.ElementAt(1).Selected = false;

				currentState = new MainOffState();
				fa.SetLiveMultiCopyList(null);
				MC.Session.SetMachineState(HMISettings.MODE_OFFTIME);
			}

			SverkerDLL.SYSTEM_SETTINGS BI_timingmode = new SverkerDLL.SYSTEM_SETTINGS();
			BI_timingmode.Reg2val("SOFTWARE\\Sverker900");
			// The BI timing mode follows the expert-mode setting and is then re-read into
			// TimingMode_BI.
			if (BI_timingmode.EXPERT_MODE_ON_OFF == 1)
			{
				Utilities.EnableTimingMode(true, DEVICE + "\\BiSettings", false);
			}
			else
			{
				Utilities.EnableTimingMode(false, DEVICE + "\\BiSettings", false);
			}

			TimingMode_BI = Utilities.GetTimingMode(DEVICE + "\\BiSettings");


            if (!message.SessionState.Contains(HMISettings.MODE_ONTIME_HOLD))
			{
        		bool initOnTimeHold = true;
        		// initOnTimeHold is true, so a recalled on-time-hold setup does not restore the
        		// max-time option along this path; selectMode may be null, in which case
        		// SetModeSelectButtonStatus returns at once.
        		SetModeSelectButtonStatus(selectMode, true, init, initOnTimeHold);
			}
			else
			{
				DisableSelectionImageButton selectOfftime;
				bool falseInit = false;
				// Selects on+time first and then on-time-hold, with both init flags false, so
				// previousButton ends as on+time and the max-time choice is read back from the
				// registry.
				selectMode = buttonlist.FirstOrDefault(x => x.Text == HMISettings.MODE_ONTIME);
				SetModeSelectButtonStatus(selectMode, true, falseInit, falseInit);

				selectOfftime = buttonlist.FirstOrDefault(x => x.Text == HMISettings.MODE_ONTIME_HOLD);
				offDelayTimer.SetPanelVisable(true);
				offDelayTimer.SetPanelActive(true);
				SetModeSelectButtonStatus(selectOfftime, true, falseInit, falseInit);

				RestoreMaxTimeButton();
			}
		}


		/// <summary>
		/// Restores only the selected case; a stored 0 or a missing value leaves the button as it
		/// is.
		/// </summary>
		private void RestoreMaxTimeButton()
		{
			RegistryKey appKey = Registry.LocalMachine.CreateSubKey(DEVICE);
			var tmp = (int)appKey.GetValue("OnTimeHoldMaxTimerEnabled", 0);
			appKey.Close();

			if (tmp == 1)
			{
				onTimeHoldMaxTimer.SetPanelActive(true);
				buttonOnTimeHoldMaxTime.Selected = true;
			}
		}

		/// <summary>
		/// Loads both stored timer values and shows them in the current time-in-cycles setting.
		/// </summary>
		private void RestoreTimerValues()
		{
			SverkerDLL.SYSTEM_SETTINGS sys = new SverkerDLL.SYSTEM_SETTINGS(); sys.Reg2val("SOFTWARE\\Sverker900");
			bool timeInCycles = sys.TimeInCycles != 0;

			float[] AppTimers = new float[2];
			uint ptr = RegBinaryAccess.RegCreateKey(DEVICE);
			RegBinaryAccess.RegReadValue(ptr, "AppTimers", AppTimers);

			var offDelayProperty = offDelayTimer.PropertyList.ElementAt(0);
			((PropertyTime)offDelayProperty).TIMEINCYCLES = timeInCycles;
			// The stored float is converted into a display string using the property's cycles
			// setting, frequency and zero-value decimal format.
			offDelayProperty.PropertyValue = Utilities.ConvTimer_µsfloatTo_ms_ccs_String(AppTimers[0], ((PropertyTime)offDelayProperty).timeInCycles, ((PropertyTime)offDelayProperty).Frequency, ((PropertyTime)offDelayProperty).DecimalString(0.0));
			offDelayProperty.Invalidate();

			var maxTimeProperty = onTimeHoldMaxTimer.PropertyList.ElementAt(0);
			((PropertyTime)maxTimeProperty).TIMEINCYCLES = timeInCycles;
			// The max-time value is formatted with the off-delay property's cycles, frequency and
			// decimal settings.
			maxTimeProperty.PropertyValue = Utilities.ConvTimer_µsfloatTo_ms_ccs_String(AppTimers[1], ((PropertyTime)offDelayProperty).timeInCycles, ((PropertyTime)offDelayProperty).Frequency, ((PropertyTime)offDelayProperty).DecimalString(0.0));
			maxTimeProperty.Invalidate();

			RegBinaryAccess.RegCloseKey(ptr);
		}

		/// <summary>
		/// Set by the owner before use; handlers call MessageToSessionAction without a null check.
		/// </summary>
		public System.Action<MessageToGui> MessageToGuiAction { get; set; }
		public System.Action<MessageToSession> MessageToSessionAction { get; set; }

		public event UserActionEventHandler UserActionEvent;
		public event GeneratorSelectedEventHandler GeneratorSelectedEvent;

		/// <summary>
		/// Reports the loaded application to the session with "FAULT" for on+time and "PREFAULT"
		/// for every other state.
		/// </summary>
		public void ApplicationLoaded()
		{
			string state = (currentState is MainOnPlusTimeState ? "FAULT" : "PREFAULT");

			MessageToSessionAction(new SuperSverker.Messages.ToSession.ApplicationLoaded(applicationName, state));
		}

		public void RegisterListener_SystemConfigButtons(EventHandler listener)
		{
			button_dcout.Click += listener;
			button_binary.Click += listener;
			button_open.Click += listener;
			button_save.Click += listener;
		}

		/// <summary>
		/// Build order matters: fa must exist before the phasor diagram and SetStatusOnLoad, the
		/// timer panels before UpdateOffDelayTimer, and TableUpdateHandler before table events
		/// arrive from other threads.
		/// </summary>
		public void Initialize()
		{
			CreateTripTimePanel();

			CreateViewGeneratorTable();

			MachineState state = new MachineState(MachineState.STATE_TYPE.ON);
			// Loads the machine state for worksheet current_state before the first table fill.
			state.Reg2val("SOFTWARE\\Sverker900\\APP\\MAIN\\Main", current_state);
			fa.UpdateGeneratorTable(current_state);

			CreateViewActionButtons();

			CreatePhasorDiagram();

			Size panelsize = GetPanelSize_TimerValues();
			// E.g. a row 800 wide gives the off-delay panel 402 and the max-time panel 398.
			int offDelayPanel_width = panelsize.Width / 2 + 2;
			CreateTimerSettings(offDelayPanel_width);

			phasorView.UpdateGeneratorPhases(fa.GetCurrentGeneratorList());
			SetStatusOnLoad();

			bcc = new ButtonConfirmCallback(Callback_ActionButtonConfirmed);

			// Subscribed here and removed in Callback_ApplicationShuttDown.
			SverkerDLL.BI_SETUP.PropertyChanged += BI_SETUP_PropertyChanged;
			button_binary.Enabled = !Utilities.CheckSetup_MCB_Mode();

			ResizeTimerPanel(offDelayPanel_width, 50);
			AddTimersField(offDelayTimer);

			CreateOnTimeHoldMaxTime(offDelayPanel_width);
			AddOnTimeMaxTimeField(onTimeHoldMaxTimer, buttonOnTimeHoldMaxTime);

			// The max-time panel starts visible and the off-delay panel hidden; choosing a mode
			// later changes both.
			onTimeHoldMaxTimer.SetPanelActive(true);
			onTimeHoldMaxTimer.SetPanelVisable(true);
			offDelayTimer.SetPanelActive(false);
			offDelayTimer.SetPanelVisable(false);

			UpdateOffDelayTimer();

			TableUpdateHandler = new GeneratorUpdateEventHandler(EventListener_GeneratorTableChanged);

			// Both hold buttons start hidden; they appear only through mode selection or a trip.
			SetButtonOnTimeHoldState(false, BUTTON_MODE.MODE_DISABLED);
			SetButtonHoldState(false, BUTTON_MODE.MODE_DISABLED);
		}

		/// <summary>
		/// Delegates kept so Invoke can re-enter the same callbacks on the UI thread.
		/// </summary>
		private Application_MainMenu.ButtonConfirmCallback bcc;
		private Application_MainMenu.UpdateDCButtonCallback udc;
		private TimerSettings offDelayTimer;
		/// <summary>
		/// Marshalling delegate for EventListener_GeneratorTableChanged; null until Initialize sets
		/// it.
		/// </summary>
		private GeneratorUpdateEventHandler TableUpdateHandler;
		private string applicationName;
		private uint worksheet;
		private TripTimePanel tripTimerPanel;
		private List<DisableSelectionImageButton> buttonlist;
		/// <summary>
		/// Mode and action state that most handlers branch on; it is replaced whenever the mode
		/// changes.
		/// </summary>
		private MainBaseState currentState;
		private StartTestButton actionButton;
		private TimerSettings onTimeHoldMaxTimer;
		/// <summary>
		/// True while the user may edit the screen; tripTimerPanel_Click and SetScreenEditable read
		/// it.
		/// </summary>
		private bool screenEditable;
		private Size screenSize;
		private PhasorDiagram phasorView;
		private DisableSelectionImageButton buttonOnTimeHoldMaxTime;
		/// <summary>
		/// Worksheet number for table updates; starts at 1 and only takes non-zero gen_ws_nr
		/// values.
		/// </summary>
		private uint current_state;
		/// <summary>
		/// Meas-mode availability carried through hold steps by SetHoldState; it is reset to true
		/// whenever output starts or stops.
		/// </summary>
		private bool measModeEnabled;
		/// <summary>
		/// Hold button remembered while a popup is open, so ModelessVDCButtonHelper can restore it.
		/// </summary>
		private DisableSelectionImageButton btnHoldOld;

		/// <summary>
		/// Meas-mode button state saved when a popup opens and written back when it closes.
		/// </summary>
		private int measModeBtnCSOld;

		private bool Show3Uo;

		private System.Windows.Forms.Timer MeasModeTimer;
		/// <summary>
		/// Set for the duration of a meas-mode tick; the stop paths poll it before reloading table
		/// values.
		/// </summary>
		private bool MeasModeTimerExecuting;

		/// <summary>
		/// Tick count of the last accepted action or state click, shared by both debounce checks.
		/// </summary>
		private int PrevTickCounter;
		/// <summary>
		/// True when the last accepted click came from a state button, which lets another state
		/// click skip the 1500 ms debounce.
		/// </summary>
		private bool prevButtonEventIsHold;

           
        private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// Application_MainMenu
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Name = "Application_MainMenu";
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Last value passed to PopupIsActive; SetScreenEditable reads it to keep the screen locked
		/// while a popup is open.
		/// </summary>
		private bool popup_active;

		/// <summary>
		/// While a test runs, only the table and the hold/meas buttons are toggled and false is
		/// returned; otherwise the whole screen is locked or unlocked and true is returned.
		/// </summary>
		public bool PopupIsActive(bool active)
		{
			popup_active = active;

			if (this.IsDeviceInRunningState() || this.IsDeviceInArmedRunningState())
			{
				fa.SetTableViewActive(!active);

				ModelessVDCButtonHelper(active);
				return false;
			}
			SetScreenEditable(!active, false);
			fa.SetTableViewActive(!active);

			return true;
		}

		private List<uint> liveCopyListHold;
		private List<uint> liveCopyListOnTimeHold;

		/// <summary>
		/// On popup open it disables the hold button and saves and turns off meas mode; on close it
		/// re-enables hold and restores the saved meas-mode button state.
		/// </summary>
		private void ModelessVDCButtonHelper(bool active)
		{
			StateImageButton measbtn = buttonMeasMode;
			DisableSelectionImageButton hold = GetButton(HMISettings.MODE_HOLD);

			if (hold != null && hold.Visible)
			{
				if (active)
				{
					btnHoldOld = hold;
					hold.Enabled = false;
				}
				else
				{
					hold.Enabled = true;
					hold = btnHoldOld;
				}
			}

			if (measbtn != null && measbtn.Visible)
			{
				// Meas mode is only touched when hold is visible but unselected, or hidden; a
				// selected hold button leaves meas mode alone.
				if ((hold != null && hold.Visible && hold.Selected == false)
					|| (hold != null &&  hold.Visible == false) )
				{
					if (active)
					{
						measModeBtnCSOld = measbtn.CurrentState;
						SetMeasModeState(false);
					}
					else
					{
						SetMeasModeState(true);
						measbtn.CurrentState = measModeBtnCSOld;
					}
				}
			}
		}

		/// <summary>
		/// Returns the first button whose Text equals buttonName, or null.
		/// </summary>
		private DisableSelectionImageButton GetButton(string buttonName)
		{
			DisableSelectionImageButton hold = null;
			foreach (var item in buttonlist)
			{
				if (item.Text.Equals(buttonName))
				{
					hold = item;
					break;
				}
			}

			return hold;
		}
		public override bool IsDeviceInArmedRunningState()
		{
			return this.facadeOwner.IsDeviceInArmedRunningState();
		}

		private void BI_SETUP_PropertyChanged(object sender, EventArgs e)
		{
			button_binary.Enabled = !Utilities.CheckSetup_MCB_Mode();
		}


		/// <summary>
		/// Runs on the UI thread once per second while meas mode is on, fetching meas-mode values
		/// into the table.
		/// </summary>
		private void MeasMode_timer_Tick(object sender, EventArgs e)
		{
			MeasModeTimerExecuting = true;
			MC.Session.GetMeasModeValues(GeneratorData.GenValMeasMode);
			fa.UpdateTableValues(GeneratorData.GenValMeasMode, false);
			MeasModeTimerExecuting = false;
		}

		/// <summary>
		/// Fills both timer panels from the stored values at start-up.
		/// </summary>
		private void UpdateOffDelayTimer()
		{
			float[] AppTimers = new float[2];

			uint ptr = RegBinaryAccess.RegCreateKey(DEVICE);
			RegBinaryAccess.RegReadValue(ptr, "AppTimers", AppTimers);
			RegBinaryAccess.RegCloseKey(ptr);

			var tmpList = offDelayTimer.PropertyList;
			tmpList.ElementAt(0).PropertyValue = Utilities.ConvTimer_µsfloatTo_ms_ccs_String(AppTimers[0], ((PropertyTime)tmpList.ElementAt(0)).timeInCycles, ((PropertyTime)tmpList.ElementAt(0)).Frequency, ((PropertyTime)tmpList.ElementAt(0)).DecimalString(0.0));
			tmpList = onTimeHoldMaxTimer.PropertyList;

			// The max-time value is raised to at least 5000 for display only, so a stored 0 shows
			// as 5000; the registry copy is not changed here.
			if (AppTimers[1] <= 5000) { AppTimers[1] = 5000; }

			tmpList.ElementAt(0).PropertyValue = Utilities.ConvTimer_µsfloatTo_ms_ccs_String(AppTimers[1], ((PropertyTime)tmpList.ElementAt(0)).timeInCycles, ((PropertyTime)tmpList.ElementAt(0)).Frequency, ((PropertyTime)tmpList.ElementAt(0)).DecimalString(0.0));
		}
		/// <summary>
		/// Used by Callback_ActionButtonConfirmed to re-enter itself on the UI thread through bcc.
		/// </summary>
		public delegate void ButtonConfirmCallback(bool confirm);

		public delegate void UpdateDCButtonCallback(double value, string state, string text);

		/**
		 * Update for ActionButtonConfirmedEvent
		 */
		public void Callback_ActionButtonConfirmed(bool confirmed)
		{
			// The blocker shown by EventListener_ActionButton is closed before the call is
			// marshalled.
			GuiBlocker.CloseBlocker();

			if (this.actionButton.InvokeRequired)
			{
				base.Invoke(this.bcc, new object[] { confirmed });
			}
			else
			{
				// A confirmed off action refreshes the table; any other confirmed action marks
				// output as active, except in on-time-hold, where Callback_ConfirmUserKnob does
				// that step.
				if (confirmed)
				{
					if (currentState.ActiveAction is MainOffAction)
					{
						fa.RefreshTable();
					}
					else if (!(currentState is MainOnPlusTimeHoldState))
					{
						fa.OnOutputGenerationActive();
					}
				}
			}
		}

		/// <summary>
		/// Colours the named generator: distortion and error warnings get their own colours, every
		/// other error type resets to light blue.
		/// </summary>
		public override void GuiMessage(CanErrors message)
		{
			var genName = message.CanError.GeneratorName;
			var color = HMISettings.LIGHT_BLUE;

			if (message.CanError.ErrorType == CanErrorEventArgs.ERROR_TYPE.WARNING_DISTORTION)
			{
				color = HMISettings.WARNING_DISTORTION_COLOR;
			}
			else if (message.CanError.ErrorType == CanErrorEventArgs.ERROR_TYPE.WARNING_ERROR)
			{
				color = HMISettings.WARNING_ERROR_COLOR;
			}

			fa.SetGeneratorBackground(genName, color);
		}

		public override void GuiMessage(TripPanelUpdate message)
		{
			tripTimerPanel.UpdatePanel(message.EventArgs);
		}

        /// <summary>
        /// Ends a generation run: it stops meas mode if it was on, saves the worksheet, rewinds the
        /// action cycle, stops DC updates and unlocks the screen with hold hidden.
        /// </summary>
        public override void GuiMessage(GenerationEnd message)
		{
			if (this.measModeOn)
			{
				MeasModeTimer.Enabled = false;
				measModeEnabled = true;
				fa.SetGeneratorPropertiesMeasMode(false, false);
				int i = 0;
				while (MeasModeTimerExecuting && (i++ < 1000))
				{
					Thread.Sleep(1);
				}
				fa.UpdateTableValues(1, false);
			}

			MC.Session.SaveWSToRegistry(applicationName);
			fa.PropertyReset();


			currentState.SetStartAction();
			actionButton.TestState = StartTestButtonState.Off;
			fa.EnableDCPhase("OFF"); //We stop updating DC
			fa.RefreshTable();
			SetScreenEditable(true, false);
			SetButtonHoldState(false,BUTTON_MODE.MODE_DISABLED);

            // Timed modes show the returned log in the on+time form.
            if (currentState is MainOnPlusTimeState || currentState is MainOffPlusTimeState)
			{
                if (message.genResult != null && message.genResult is TripLog)
				{
                    DisplayResultLog((TripLog)message.genResult, HMISettings.MODE_ONTIME);
				}
			}

			if (currentState is MainOnPlusTimeHoldState)
			{
				fa.SetTableViewActive(true);
			}
				
		}

		/// <summary>
		/// Acts only in on-time-hold while the device is armed; it moves the session from armed to
		/// active after the optional limit checks.
		/// </summary>
		public void Callback_ConfirmUserKnob(object value)
		{
            if (currentState is MainOnPlusTimeHoldState)
            {
                if (!this.IsDeviceInArmedRunningState())
                {
                    return;
                }

				if (SverkerDLL.SYSTEM_SETTINGS.CG_IMPROVED == 1)
				{
					// Check values against bs(Normal), P(Parallel) and Ps(Serial) limits. Group number 1 is used for live copy CGs
					List<uint> GrpNos = new List<uint> { 1 };

					// Each failing limit check shows its error and aborts, so the session is not
					// moved to active.
					if (Utilities.IsCGValuesOutOfBoundry_Normal(GrpNos, 15000, 72000))
					{
						Utilities.ShowError(SverkerDLL.GeneratorModeEnum.NORMAL);
						return;
					}

					if (Utilities.IsCGValuesOutOfBoundry_Serial(GrpNos, 15000, 72000))
					{
						Utilities.ShowError(SverkerDLL.GeneratorModeEnum.SERIAL);
						return;
					}

					if (Utilities.IsCGValuesOutOfBoundry_Parallel(GrpNos, 45000, 72000)) // Parallel connected amplifiers need 3 times higher current
					{
						Utilities.ShowError(SverkerDLL.GeneratorModeEnum.PARALLEL);
						return;
					}
				}


                fa.OnOutputGenerationActive();
				fa.SetTableViewActive(false);

                var m1 = new SetActiveStateFromArmedStateMessage();
                m1.state = 1;
                MessageToSessionAction(m1);
            }
		}
       
		public void Callback_UpdateDCButtonText(double value, string state, string buttonText)
		{
			// Builds udc on first use and re-enters on the UI thread; in OFF state the value is
			// shown as 0.
			if (this.button_dcout.InvokeRequired)
			{
				udc = new UpdateDCButtonCallback(Callback_UpdateDCButtonText);
				base.Invoke(this.udc, new object[] { value, state, buttonText });
                return;
			}
            if (state.Equals(HMISettings.MODE_OFF))
            {
                this.button_dcout.Text = "0 " + buttonText;
            }
            else
            {
                this.button_dcout.Text = value.ToString() + " " + buttonText;
            }
		}

		/// <summary>
		/// Turns CC mode off for the active generators only when CC mode is both enabled and on,
		/// then removes the BI_SETUP handler added in Initialize.
		/// </summary>
		public void Callback_ApplicationShuttDown()
		{
			SverkerDLL.SYSTEM_SETTINGS sys = new SverkerDLL.SYSTEM_SETTINGS(); sys.Reg2val("SOFTWARE\\Sverker900");
			if ((sys.CCModeEnabledDisabled == 1) && (sys.CCModeOnOff == 1))
			{
				List<GeneratorBase> genList = DeviceDatabase.Instance.GetActiveGenerators();
				CanOpenManager.Instance.SetCCMode(genList, false);
			}
			SverkerDLL.BI_SETUP.PropertyChanged -= BI_SETUP_PropertyChanged;
		}

        public void UpdateBISettingsStates(string keyName)
		{
		}

		public void SaveBISettingCurrentState()
		{
		}

		public override void buttonMeasMode_Click(object sender, EventArgs e)
		{
			// The base handler runs first; the branches below read measModeOn as it stands
			// afterwards.
			base.buttonMeasMode_Click(sender, e);

			// Entering meas mode hides hold, initialises and loads meas-mode values, then starts
			// the one-second poll.
			if (measModeOn)
			{
				SetButtonHoldState(false,BUTTON_MODE.MODE_DISABLED);

				fa.SetGeneratorPropertiesMeasMode(measModeOn, true);
				MC.Session.InitMeasModeWs(1, GeneratorData.GenValMeasMode);
				MC.Session.GetMeasModeValues(GeneratorData.GenValMeasMode);
				fa.UpdateTableValues(GeneratorData.GenValMeasMode, false);
				MeasModeTimer.Enabled = true;

			}
			else
			{
				// Leaving meas mode stops the poll and waits briefly for a running tick before
				// reloading worksheet 1.
				MeasModeTimer.Enabled = false;
				SetButtonHoldState(true,BUTTON_MODE.MODE_UP);
				fa.SetGeneratorPropertiesMeasMode(measModeOn, true);
				int i = 0;

				while (MeasModeTimerExecuting && (i++ < 1000))
				{
					Thread.Sleep(1);
				}

				fa.UpdateTableValues(1, false);

			}

			((StateImageButton)sender).CurrentState = measModeOn ? 1 : 0;
		}


	}
}
