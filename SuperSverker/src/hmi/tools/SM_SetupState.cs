/*
 * Panel that edits one sequencer state, a MachineState. FromState2Panel loads the state into the
 * toggle buttons, the time field and the title, and FromPanel2State writes them back. While it
 * loads, enable_StateChg is false, so the button handlers don't report a change to the
 * Application_Sequencer. The time field is built in code and is edited through a modal keypad.
 * Whether the time is shown in milliseconds or converted through the generator frequency depends
 * on the TimeInCycles registry setting, which is read on each load and save.
 */
using System;
using SuperSverker.hmi;
using SuperSverker.hmi.controls;
using SuperSverker.hmi.tools.Keypad;
using System.Windows.Forms;
using System.Drawing;
using SuperSverker.logic;
using SuperSverker.hmi.applications;
using SverkerDLL;
using Languages;

namespace SuperSverker.hmi.tools
{
    public partial class SM_SetupState : UserControl
    {

	    private const int MIN_TIME = 0;

        /// <summary>
        /// Replaced by MS.STATE_NAME on load and by the state edit dialog, and used as the prefix
        /// of the title button.
        /// </summary>
        String StateName = "SM_SetupState";
        Application_Sequencer AppSqr;
        /// <summary>
        /// Guards the SatePanelValuesChg calls so that values set while loading are not reported as
        /// user edits.
        /// </summary>
        bool enable_StateChg = false;
        /// <summary>
        /// Taken from the state on load and written back unchanged on save.
        /// </summary>
        public BI_SETUP m_BiSetup;
        public PropertyStateTime m_Time_tb;

		public SM_SetupState(Application_Sequencer _AppSqr)
        {
            AppSqr = _AppSqr;
            // InitializeComponent must run before SetTranslations and CreateTimeField, because
            // both use labelTime and panelState.
            InitializeComponent();

			SetTranslations ();

            state_left_50x50.Text = " <- ";
            // All four navigation buttons share the same handler on the sequencer.
            state_left_50x50.button_event +=new hmi.controls.buttons.DisableConfirmationButton.ConfirmationActionEventHandler(AppSqr.EventListener_StateSelectButton);

            state_left_last_50x501.Text = " << ";
            state_left_last_50x501.button_event += new hmi.controls.buttons.DisableConfirmationButton.ConfirmationActionEventHandler(AppSqr.EventListener_StateSelectButton);

            state_right_50x50.Text = " -> ";
            state_right_50x50.button_event +=new hmi.controls.buttons.DisableConfirmationButton.ConfirmationActionEventHandler(AppSqr.EventListener_StateSelectButton);

            state_right_last_50x501.Text = " >> ";
            state_right_last_50x501.button_event += new hmi.controls.buttons.DisableConfirmationButton.ConfirmationActionEventHandler(AppSqr.EventListener_StateSelectButton);

            buttonState.BackColor = HMISettings.TRAFFIC_BLUE;

			CreateTimeField ();

        }

        /// <summary>
        /// A negative state_nr makes the title use the sequencer's current state. For example,
        /// StateName "Pre", state_nr 2 and last state 5 give "Pre 2(5)".
        /// </summary>
        public void RefreshStateBtText(int state_nr)
        {
            if (state_nr < 0)
            {
                buttonState.Text = StateName + " " + AppSqr.GetCurrentState();
            }
            else
            {
                buttonState.Text = StateName + " " + state_nr;
            }
            
            buttonState.Text += "(" + AppSqr.GetCurrentLastState() + ")";
        }

		private void SetTranslations(){
			labelTime.Text = Translate.T ("Time");
		}

		private void CreateTimeField(){
			m_Time_tb = new PropertyStateTime (null, 120, 0);
			m_Time_tb.TabIndex = 4;
			m_Time_tb.OnFocusListener += EventListener_OnFocusListener;
			m_Time_tb.Active = true;
            panelState.Controls.Add(m_Time_tb);
            // The field sits right after the label and is centred on it vertically. With the label
            // at (267, 15), 57 wide and 20 high, and a field 30 high, it goes to (324, 15 + 10 -
            // 15 = 10).
            m_Time_tb.Location = new System.Drawing.Point(labelTime.Location.X + labelTime.Width,
                                                         labelTime.Location.Y + (labelTime.Height / 2) - (m_Time_tb.Height / 2));
		}

        public void FromState2Panel(ref MachineState MS)
        {
            m_BiSetup = MS.bi_setup;

            // Turned back on only at the end, after every control has its loaded value.
            enable_StateChg = false;   
            
            // TRIP and TRIP_STOP_EXE differ only in whether Stop On Trip is selected. IGNORE
            // disables the controls that depend on tripping. Any other value throws.
            switch (MS.ON_TRIP)
            {
                case MachineState.TRIP_TYPE.IGNORE:
                    m_EnTrip_cb.Selected = false;
                    m_StopOnTrip_cb.Enabled = false;
                    m_BiConfigButton.Enabled = false;
		            m_end_Timeout.Enabled = false;
                    break;
                case MachineState.TRIP_TYPE.TRIP:
                    m_EnTrip_cb.Selected = true;
                    m_StopOnTrip_cb.Enabled = true;
                    m_StopOnTrip_cb.Selected = false;
                    // The BI config button stays disabled whenever the MCB mode check returns
                    // true.
                    m_BiConfigButton.Enabled = (Utilities.CheckSetup_MCB_Mode() ? false : true);
			        m_end_Timeout.Enabled = true;
		            m_end_Timeout.Selected = false;
		            if (MS.ON_NO_TRIP == MachineState.NO_TRIP_TYPE.STOP_EXE) {
			            m_end_Timeout.Selected = true;
		            }
                    break;
                case MachineState.TRIP_TYPE.TRIP_STOP_EXE:
                    m_EnTrip_cb.Selected = true;
                    m_StopOnTrip_cb.Enabled = true;
                    m_StopOnTrip_cb.Selected = true;
                    m_BiConfigButton.Enabled = (Utilities.CheckSetup_MCB_Mode() ? false : true);
			        m_end_Timeout.Enabled = true;
		            m_end_Timeout.Selected = false;
		            if (MS.ON_NO_TRIP == MachineState.NO_TRIP_TYPE.STOP_EXE) {
			            m_end_Timeout.Selected = true;
		            }
                    break;
                default:
                    throw (new Exception("Error: No such Trip mode"));
            }

            m_BoOn_cb.Selected = MS.BO;

            // The stored time is multiplied by 1000 before display, so 0.25 shows as 250. Zero or
            // negative values fall back to the field's MIN_VALUE_LOW.
            float tmptime = (MS.Property.pdo_time) * 1000;
            if (tmptime <= 0) {
                tmptime = (float)m_Time_tb.MIN_VALUE_LOW;
            }

            SverkerDLL.SYSTEM_SETTINGS m_SYSset = new SYSTEM_SETTINGS ();
            m_SYSset.Reg2val ("SOFTWARE\\Sverker900");

            // In cycle mode, the value is multiplied by 1000 again (250 becomes 250000) and goes
            // through the converter with the generator frequency divided by 1000. Otherwise it is
            // shown as plain text.
            if (m_SYSset.TimeInCycles == 1) {
                DEFAULT_GENERATOR_SETUP gen = new DEFAULT_GENERATOR_SETUP ();
                gen.Reg2val ();
                double freq_100ms = System.Convert.ToDouble (gen.frequency) / 1000;
                m_Time_tb.PropertyValue = Utilities.ConvTimer_µsfloatTo_ms_ccs_String (tmptime * 1000, true, freq_100ms, "F1");
            } else {
                m_Time_tb.PropertyValue = tmptime.ToString ();
            }

            m_EndState_cb.Selected = MS.Property.last_state;

            StateName = MS.STATE_NAME;
            
            RefreshStateBtText(-1);

            enable_StateChg = true;

        }

        /// <summary>
        /// Inverse of FromState2Panel. STATE_T is always set to ON, whatever it was before.
        /// </summary>
        public void FromPanel2State(ref MachineState MS)
        {
            MS.bi_setup = m_BiSetup;
            
            MS.STATE_T =  MachineState.STATE_TYPE.ON;
            // When Enable Trip is off, both trip fields become IGNORE, whatever the Stop On Trip
            // and end timeout buttons show.
            if (m_EnTrip_cb.Selected) {
                MS.ON_TRIP = (m_StopOnTrip_cb.Selected ? MachineState.TRIP_TYPE.TRIP_STOP_EXE : MachineState.TRIP_TYPE.TRIP);
                MS.ON_NO_TRIP = (m_end_Timeout.Selected ? MachineState.NO_TRIP_TYPE.STOP_EXE : MachineState.NO_TRIP_TYPE.ON_NO_TRIP);
            } else {
                MS.ON_TRIP =  MachineState.TRIP_TYPE.IGNORE;
                MS.ON_NO_TRIP = MachineState.NO_TRIP_TYPE.IGNORE;
            }

            // Enable Trip also picks the timer direction and the format string of the trip
            // display.
            if (m_EnTrip_cb.Selected)
            {
                MS.Property.start_trip_timer = true;
                MS.T_MODE = TripPanelUpdateEventArgs.TIMER_MODE.START_UP_COUNT;
                MS.TripFormat = "Trip: {0:F03}";
            }
            else
            {
                MS.Property.start_trip_timer = false;
                MS.T_MODE = TripPanelUpdateEventArgs.TIMER_MODE.START_DOWN_COUNT;
                MS.TripFormat = "PreT: {0:F03}";
            }

            MS.BO = m_BoOn_cb.Selected;


            SverkerDLL.SYSTEM_SETTINGS m_SYSset = new SYSTEM_SETTINGS ();
            m_SYSset.Reg2val ("SOFTWARE\\Sverker900");

            if (m_SYSset.TimeInCycles == 1) {
                DEFAULT_GENERATOR_SETUP gen = new DEFAULT_GENERATOR_SETUP ();
                gen.Reg2val ();
                double freq_100ms = System.Convert.ToDouble (gen.frequency) / 1000;
                MS.M_TIME = Utilities.ConvTimerString_ms_ccs_ToµsFloat (m_Time_tb.PropertyValue, true, freq_100ms) / 1000000;
            } else {
                MS.M_TIME = ((float)System.Convert.ToDouble (m_Time_tb.PropertyValue) / 1000);
            }
            
            MS.STATE_NAME = StateName;
            MS.Property.last_state = m_EndState_cb.Selected;
            
        }
     
        /// <summary>
        /// Losing selection moves focus to the hidden dummy button. Gaining it opens a modal keypad
        /// captioned "text(unit)", with the translated unit and the field's current value.
        /// </summary>
        void EventListener_OnFocusListener(object sender, FocusEventArgs e)
        {
            if (e.Selected == false) {
                m_dummy_bt.Focus();
                return;
            }

			using (GenericToolsForm<KeypadUi> focusControl = new GenericToolsForm<KeypadUi>(new KeypadUi(m_Time_tb.PropertyText + "(" + Languages.Translate.T(m_Time_tb.PropertyUnit) + ")", m_Time_tb.PropType, m_Time_tb.PropertyValue))) {
				focusControl.Child.KeypadConfirmHandler += EventListener_KeypadConfirm;
				focusControl.ShowDialog ();
			}           
			// The focus back on the field, as Windows CE gives it when the keypad closes, deselects it.
			m_Time_tb.Focus();
            
        }

        /// <summary>
        /// Only Ok copies the keypad value into the field. Cancel and any other function leave the
        /// field unchanged.
        /// </summary>
        private void EventListener_KeypadConfirm(object sender, NumericalKeypadEventArgs args)
        {
            if (args.Function == Keypad.Enumerations.FunctionEnum.Cancel)
            {
                return;
            }

            if(args.Function == Keypad.Enumerations.FunctionEnum.Ok)
            {
                m_Time_tb.PropertyValue = args.KeypadValue;
            }
        }

		/// <summary>
		/// Stop On Trip and end timeout exclude each other: selecting one clears the other. A
		/// change is reported only for a real sender and only after loading has finished.
		/// </summary>
		private void m_StopOnTrip_cb_button_event(controls.buttons.DisableSelectionImageButton sender)
		{
			m_StopOnTrip_cb.Selected = !m_StopOnTrip_cb.Selected;
			if (m_StopOnTrip_cb.Selected) {
				m_end_Timeout.Selected = false;
			}

            if (sender != null && enable_StateChg) {
                AppSqr.SatePanelValuesChg(true);
            }
        }

        private void m_EndState_cb_button_event(controls.buttons.DisableSelectionImageButton sender)
        {
            m_EndState_cb.Selected = !m_EndState_cb.Selected;

            if (sender != null && enable_StateChg) {
                AppSqr.SatePanelValuesChg(true);
            }

            // The sequencer's state text is updated on every toggle, even while enable_StateChg is
            // false.
            AppSqr.UpdateStateText(m_EndState_cb.Selected);

        }

        private void m_BoOn_cb_button_event(controls.buttons.DisableSelectionImageButton sender)
        {
            m_BoOn_cb.Selected = !m_BoOn_cb.Selected;

            if (sender != null && enable_StateChg) {
                AppSqr.SatePanelValuesChg(true);
            }

        }

        /// <summary>
        /// The dependent buttons' enabled state follows Enable Trip, and the BI config button also
        /// stays off in MCB mode.
        /// </summary>
        private void m_EnTrip_cb_button_event(controls.buttons.DisableSelectionImageButton sender)
        {
            m_EnTrip_cb.Selected = !m_EnTrip_cb.Selected;
            m_StopOnTrip_cb.Enabled = m_EnTrip_cb.Selected;
            m_BiConfigButton.Enabled = !Utilities.CheckSetup_MCB_Mode() && m_EnTrip_cb.Selected;
			m_end_Timeout.Enabled = m_EnTrip_cb.Selected;
        }

        /// <summary>
        /// Dependent buttons follow both the panel's Enabled and Enable Trip. The title button
        /// turns white when the panel is disabled.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            m_EnTrip_cb.Enabled = base.Enabled;
            if (m_EnTrip_cb.Selected)
            {
                m_StopOnTrip_cb.Enabled = base.Enabled;
                m_BiConfigButton.Enabled = !Utilities.CheckSetup_MCB_Mode() && base.Enabled;
            }
            else
            {
                m_StopOnTrip_cb.Enabled = false;
                m_BiConfigButton.Enabled = false;
            }
            m_BoOn_cb.Enabled = base.Enabled;
            m_Time_tb.Enabled = base.Enabled;
            m_EndState_cb.Enabled = base.Enabled;
            if (base.Enabled)
            {
                buttonState.BackColor = HMISettings.TRAFFIC_BLUE;
            }
            else
            {
                buttonState.BackColor = HMISettings.TRAFFIC_WHITE;
            }
        }

        /// <summary>
        /// The new name is applied only when the dialog result is OK, and the title is then rebuilt
        /// from the sequencer's current and last state.
        /// </summary>
        private void buttonState_Click(object sender, EventArgs e)
        {
			StateEditControl seCtrl = new StateEditControl (AppSqr, StateName);

			using (GenericToolsForm<StateEditControl> genForm = new GenericToolsForm<StateEditControl> (seCtrl, ScreenPositions.CenterOfApplication)) {
				genForm.ShowDialog ();

				if (seCtrl.dialog_result != DialogResult.OK) {
					return;
				}
				StateName = seCtrl.GetText ();
                buttonState.Text = StateName + " " +  AppSqr.GetCurrentState();
                buttonState.Text += "(" + AppSqr.GetCurrentLastState() + ")";
			}
		}

		/// <summary>
		/// Mirror of the Stop On Trip handler: selecting end timeout clears Stop On Trip.
		/// </summary>
		private void m_end_Timeout_button_event(controls.buttons.DisableSelectionImageButton sender)
		{
			m_end_Timeout.Selected = !m_end_Timeout.Selected;
			if (m_end_Timeout.Selected) {
				m_StopOnTrip_cb.Selected = false;
			}

			if (sender != null && enable_StateChg) {
				AppSqr.SatePanelValuesChg(true);
			}
		}

    }
}
