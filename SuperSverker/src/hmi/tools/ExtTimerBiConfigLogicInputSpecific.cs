/*
 * Drives the image buttons for one external timer binary input, Start or Stop, on a binary-input
 * configuration form, reading and writing that input's setup through ExtTimerBiSetupHelper. The
 * constructor creates the buttons and syncs them to the setup, and ShowControls then places them
 * into the form's eight panels and loads the save-to-report flag from the registry. Each button
 * handler changes the setup first and then calls SetCurrentStateToControls, which redraws every
 * button from the setup, so the setup is the single source of truth. Switching between voltage,
 * internal and contact may change the open-current trip on the active generators and save the
 * setup to the registry. The filter time is edited in a keypad dialog in ms and stored as ms times
 * 1000.
 */
using System;
using System.Collections.Generic;

using SverkerDLL.Database;
using SverkerDLL.CANOpen;
using SuperSverker.hmi.controls.buttons;
using SuperSverker;
using SuperSverker.logic;


namespace SuperSverker.hmi.tools
{
	public class ExtTimerBiConfigLogicInputSpecific : IDisposable
	{
		#region Registry Constants
		/// <summary>
		/// Key under LocalMachine used both for the SaveToReport value and as the target of
		/// Save2Reg for the whole setup.
		/// </summary>
		const string REG_PATH = @"SOFTWARE\Sverker900\ExtClock";
		#endregion


		#region Member Variables
		private IBiConfigLogic m_BiConfigLogic;
		private BiConfigNew m_BiForm;
		private UppDownDisableImageButton m_Voltage;
		private SelectionImageButton m_Internal;
		private UppDownDisableImageButton m_Contact;
		private UppDownDisableImageButton m_NormallyOpen;
		private UppDownDisableImageButton m_NormallyClosed;
		private UppDownDisableImageButton m_Changing;
		private DisableSelectionImageButton m_SaveToReport;
		private System.Windows.Forms.Button m_FilterTime;
		/// <summary>
		/// Holds the filter time while the keypad dialog is open, in stored units of 1000 per ms;
		/// the confirm handler writes it and OpenFilterTimerSetForm copies it back.
		/// </summary>
		private int m_FilterTimeValue;
		private bool m_IsDisposed;
		#endregion

		/// <summary>
		/// Chooses which input the helper calls act on and which field, Start or Stop, the filter
		/// time switches read and write.
		/// </summary>
		public ExtTimerBinaryInputType Type { get; private set; }

		string OC_MESSAGE_ENABLED = Languages.Translate.T("Note: \nOpen current circuit alarm is now enabled\n");
		string OC_MESSAGE_DISABLED = Languages.Translate.T("Note: \nOpen current circuit alarm is now disabled\n");
		string MCB_MODE_MESSAGE_ENABLED = Languages.Translate.T("MCB mode\n Note: Open current circuit alarm is now disabled\n");
		string MCB_MODE_MESSAGE_DISABLED = Languages.Translate.T("MCB mode disabled\n Note: Open current circuit alarm is now enabled\n");
		string Header = Languages.Translate.T("Information");


		#region CONSTRUCTOR(S) / DESTRUCTOR
		/// <summary>
		/// The logic must be assigned before CreateControls, because that method reads
		/// WorkWithRegistry and the state sync reads BiSetupWrapper. The buttons are not put on the
		/// form until ShowControls is called.
		/// </summary>
		public ExtTimerBiConfigLogicInputSpecific(BiConfigNew biForm, IBiConfigLogic biConfigLogic, ExtTimerBinaryInputType type)
		{
			this.m_BiForm = biForm;
			this.m_BiConfigLogic = biConfigLogic;
			this.Type = type;

			this.CreateControls();
			this.SetCurrentStateToControls();
		}
		#endregion


		#region METHODS
		private void CreateControls()
		{
			m_Voltage = new UppDownDisableImageButton("Voltage_120x55.bmp");
			m_Voltage.button_event += new UppDownDisableImageButton.UppDownDisableActionEventHandler(this.m_Voltage_button_event);
			m_Internal = new SelectionImageButton("Internal_120x55.bmp");
			m_Internal.button_event += new SelectionImageButton.SelectionActionEventHandler(this.m_Internal_button_event);
			m_Contact = new UppDownDisableImageButton("Contact_120x55.bmp");
			m_Contact.button_event += new UppDownDisableImageButton.UppDownDisableActionEventHandler(this.m_Contact_button_event);
			m_NormallyOpen = new UppDownDisableImageButton("NO_120x55.bmp");
			m_NormallyOpen.button_event += new UppDownDisableImageButton.UppDownDisableActionEventHandler(this.m_NormallyOpen_button_event);
			m_NormallyClosed = new UppDownDisableImageButton("NC_120x55.bmp");
			m_NormallyClosed.button_event += new UppDownDisableImageButton.UppDownDisableActionEventHandler(m_NormallyClosed_button_event);
			m_Changing = new UppDownDisableImageButton("Change_120x55.bmp");
			m_Changing.button_event += new UppDownDisableImageButton.UppDownDisableActionEventHandler(this.m_Changing_button_event);
			m_SaveToReport = new DisableSelectionImageButton("Save_120x55.bmp");
			m_SaveToReport.button_event += new DisableSelectionImageButton.DisableSelectionActionEventHandler(this.m_SaveToReport_button_event);
			m_FilterTime = new System.Windows.Forms.Button();
			m_FilterTime.BackColor = System.Drawing.Color.FromArgb(255, 200, 46);
			m_FilterTime.Font = new System.Drawing.Font("Tahoma", 18, System.Drawing.FontStyle.Bold);
			m_FilterTime.Click += new EventHandler(this.m_FilterTime_Click);

			// Without registry support the filter time button is still shown but cannot be
			// clicked, so the debounce time can't be edited.
			if(!m_BiConfigLogic.WorkWithRegistry)
				this.m_FilterTime.Enabled = false;
		}

		public void ShowControls()
		{
			m_BiForm.AddPanel1Control(m_Voltage);
			m_BiForm.AddPanel2Control(m_Internal);
			m_BiForm.AddPanel3Control(m_Contact);
			m_BiForm.AddPanel4Control(m_NormallyOpen);
			m_BiForm.AddPanel5Control(m_NormallyClosed);
			m_BiForm.AddPanel6Control(m_Changing);

			//Because the setup object doesn't support writingto registry we do it here.
			Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(REG_PATH);
			// CreateSubKey opens the key or creates it, so the read works on first run; a missing
			// value defaults to 0 and leaves the button unselected.
			int save = (int)key.GetValue("SaveToReport",0);
			// Only a stored value of exactly 1 counts as selected.
			m_SaveToReport.Selected = (save==1);
			key.Close();
			m_BiForm.AddPanel7Control(m_SaveToReport);

			m_BiForm.AddPanel8Control(m_FilterTime);
		}

		/// <summary>
		/// Recomputes every button from the setup rather than from the last click. When internal is
		/// on, the NO, NC and changing buttons are disabled and the filter time is hidden.
		/// </summary>
		private void SetCurrentStateToControls()
		{
			bool isInternalOn = ExtTimerBiSetupHelper.IsInternalActive(m_BiConfigLogic.BiSetupWrapper, this.Type);
			if(isInternalOn)
			{
				m_NormallyOpen.ButtonState = ButtonState.Disabled;
				m_NormallyClosed.ButtonState = ButtonState.Disabled;
				m_Changing.ButtonState = ButtonState.Disabled;

				this.m_FilterTime.Visible = false;
			}
			else
			{
				m_NormallyOpen.ButtonState = ExtTimerBiSetupHelper.IsNoActive(m_BiConfigLogic.BiSetupWrapper, this.Type) ? 
					ButtonState.Down : ButtonState.Up;
				m_NormallyClosed.ButtonState = ExtTimerBiSetupHelper.IsNcActive(m_BiConfigLogic.BiSetupWrapper, this.Type) ?
					ButtonState.Down : ButtonState.Up;
				m_Changing.ButtonState = ExtTimerBiSetupHelper.IsChgActive(m_BiConfigLogic.BiSetupWrapper, this.Type) ?
					ButtonState.Down : ButtonState.Up;

				this.m_FilterTime.Visible = true;
				switch(this.Type)
				{
					case ExtTimerBinaryInputType.Start :
						// Integer division turns the stored value into whole ms, dropping any
						// fraction, so 12500 shows as "12 ms".
						this.m_FilterTime.Text = (m_BiConfigLogic.BiSetupWrapper.BiSetup.F_Time_Start / 1000).ToString() ;
						this.m_FilterTime.Text += " ms";
						break;
					
					case ExtTimerBinaryInputType.Stop:
						this.m_FilterTime.Text = (m_BiConfigLogic.BiSetupWrapper.BiSetup.F_Time_Stop / 1000).ToString() ;
						this.m_FilterTime.Text += " ms";
						break;
				}
			}

			m_Voltage.ButtonState = ExtTimerBiSetupHelper.IsVoltageActive(m_BiConfigLogic.BiSetupWrapper, this.Type) ?
				ButtonState.Down : ButtonState.Up;
			m_Internal.Selected = isInternalOn;
			// Voltage, internal and contact behave as three exclusive choices: contact is shown
			// down only when neither voltage nor internal is active.
			m_Contact.ButtonState = (ExtTimerBiSetupHelper.IsVoltageActive(m_BiConfigLogic.BiSetupWrapper, this.Type) || isInternalOn)
				? ButtonState.Up : ButtonState.Down;
		}

		#region BUTTON EVENTS
		private void m_Voltage_button_event(UppDownDisableImageButton sender)
		{
			// Captured before the setup changes, so the branch below reacts to the state from
			// before this click.
			bool oc = Utilities.OCerrorMessageOn(m_BiConfigLogic.BiSetupWrapper.BiSetup);

			ExtTimerBiSetupHelper.SetVoltage(m_BiConfigLogic.BiSetupWrapper, this.Type, true);
			ExtTimerBiSetupHelper.SetInternal(m_BiConfigLogic.BiSetupWrapper, this.Type, false);

			SetCurrentStateToControls();

			// Runs only when OCerrorMessageOn was false before the switch. It shows the message,
			// clears the OC trip on the active generators, saves the setup under REG_PATH and
			// raises the setup's change event.
			if(!oc)
			{
				MsgBox.Show(MCB_MODE_MESSAGE_DISABLED, Header);
				List<SverkerDLL.GeneratorBase> gens = DeviceDatabase.Instance.GetActiveGenerators();
				CanOpenManager.Instance.SetOCTrip(gens, false);

				m_BiConfigLogic.BiSetupWrapper.BiSetup.Save2Reg(REG_PATH);
				m_BiConfigLogic.BiSetupWrapper.BiSetup.OnPropertyChanged(EventArgs.Empty);
			}
		}

		private void m_Internal_button_event(SelectionImageButton sender)
		{
			bool oc = Utilities.OCerrorMessageOn(m_BiConfigLogic.BiSetupWrapper.BiSetup);

			ExtTimerBiSetupHelper.SetVoltage(m_BiConfigLogic.BiSetupWrapper, this.Type, false);
			ExtTimerBiSetupHelper.SetInternal(m_BiConfigLogic.BiSetupWrapper, this.Type, true);

			SetCurrentStateToControls();

			// Read again after the switch so the branch fires only on the change from true to
			// false that choosing internal causes.
			bool oc2 = Utilities.OCerrorMessageOn(m_BiConfigLogic.BiSetupWrapper.BiSetup);
			if(oc == true && oc2 == false)
			{
				MsgBox.Show(MCB_MODE_MESSAGE_ENABLED, Header);
				List<SverkerDLL.GeneratorBase> gens = DeviceDatabase.Instance.GetActiveGenerators();
				// Unlike the voltage and contact handlers, this one sets the OC trip to true on
				// the active generators.
				CanOpenManager.Instance.SetOCTrip(gens, true);

				m_BiConfigLogic.BiSetupWrapper.BiSetup.Save2Reg(REG_PATH);
				m_BiConfigLogic.BiSetupWrapper.BiSetup.OnPropertyChanged(EventArgs.Empty);
			}
		}

		private void m_Contact_button_event(UppDownDisableImageButton sender)
		{
			bool oc = Utilities.OCerrorMessageOn(m_BiConfigLogic.BiSetupWrapper.BiSetup);

			ExtTimerBiSetupHelper.SetVoltage(m_BiConfigLogic.BiSetupWrapper, this.Type, false);
			ExtTimerBiSetupHelper.SetInternal(m_BiConfigLogic.BiSetupWrapper, this.Type, false);

			SetCurrentStateToControls();

			if(!oc)
			{
				MsgBox.Show(MCB_MODE_MESSAGE_DISABLED, Header);
				List<SverkerDLL.GeneratorBase> gens = DeviceDatabase.Instance.GetActiveGenerators();
				CanOpenManager.Instance.SetOCTrip(gens, false);

				m_BiConfigLogic.BiSetupWrapper.BiSetup.Save2Reg(REG_PATH);
				m_BiConfigLogic.BiSetupWrapper.BiSetup.OnPropertyChanged(EventArgs.Empty);
			}
		}

		private void m_NormallyOpen_button_event(UppDownDisableImageButton sender)
		{			
			// Each of the three handlers sets exactly one of NO, NC and changing, so the setup
			// always holds a single contact mode.
			ExtTimerBiSetupHelper.SetNo(m_BiConfigLogic.BiSetupWrapper, this.Type, true);
			ExtTimerBiSetupHelper.SetNc(m_BiConfigLogic.BiSetupWrapper, this.Type, false);
			ExtTimerBiSetupHelper.SetChg(m_BiConfigLogic.BiSetupWrapper, this.Type, false);
			
			SetCurrentStateToControls();
		}

		private void m_NormallyClosed_button_event(UppDownDisableImageButton sender)
		{
			ExtTimerBiSetupHelper.SetNo(m_BiConfigLogic.BiSetupWrapper, this.Type, false);
			ExtTimerBiSetupHelper.SetNc(m_BiConfigLogic.BiSetupWrapper, this.Type, true);
			ExtTimerBiSetupHelper.SetChg(m_BiConfigLogic.BiSetupWrapper, this.Type, false);
			
			SetCurrentStateToControls();
		}

		private void m_Changing_button_event(UppDownDisableImageButton sender)
		{		
			ExtTimerBiSetupHelper.SetNo(m_BiConfigLogic.BiSetupWrapper, this.Type, false);
			ExtTimerBiSetupHelper.SetNc(m_BiConfigLogic.BiSetupWrapper, this.Type, false);
			ExtTimerBiSetupHelper.SetChg(m_BiConfigLogic.BiSetupWrapper, this.Type, true);

			SetCurrentStateToControls();
		}

		/// <summary>
		/// save to report button event
		/// </summary>
		/// <param name="sender"></param>
		private void m_SaveToReport_button_event(DisableSelectionImageButton sender)
		{
			// Flips the selection and writes 1 or 0 straight to the registry, separate from
			// Save2Reg of the setup.
			sender.Selected = sender.Selected == false;
			Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(REG_PATH);
			key.SetValue("SaveToReport", sender.Selected?1:0);
			key.Close();
		}
		private void m_check_boxSave_button_event(SelectionImageButton sender)
		{
			sender.Selected = sender.Selected == false;
		}

		private void m_FilterTime_Click(object sender, EventArgs e)
		{
			switch(this.Type)
			{
				case ExtTimerBinaryInputType.Start:
					// The setup field is passed by ref so the dialog result is written straight
					// into the Start or Stop time.
					this.OpenFilterTimerSetForm(ref m_BiConfigLogic.BiSetupWrapper.BiSetup.F_Time_Start);
					break;
						
				case ExtTimerBinaryInputType.Stop:
					this.OpenFilterTimerSetForm(ref m_BiConfigLogic.BiSetupWrapper.BiSetup.F_Time_Stop);		
					break;
			}
		}

		private void OpenFilterTimerSetForm(ref int filterTime)
		{		
			// Keypad limits in ms; the stored field can therefore reach 999000 after the factor of
			// 1000 is applied.
			int maxTimeInMs = 999;
			int minTimeInMs = 0;
			// Preloading the current value means Cancel, or closing without OK, writes back the
			// same value and leaves the field unchanged.
			this.m_FilterTimeValue = filterTime;

			// The keypad opens with the stored value divided by 1000 using integer division, so
			// 12500 opens as "12".
			using(GenericToolsForm<SuperSverker.hmi.tools.Keypad.KeypadUi> form = new GenericToolsForm<SuperSverker.hmi.tools.Keypad.KeypadUi>(
				new SuperSverker.hmi.tools.Keypad.KeypadUi(
					Languages.Translate.T("Debounce time"), 
					new SuperSverker.hmi.tools.Keypad.Type.GenericTimeType(maxTimeInMs, 
					maxTimeInMs, 
					minTimeInMs, 
					minTimeInMs), 
					(filterTime/1000).ToString("F0")
					)))
			{
				form.Child.KeypadConfirmHandler += new NumericalKeypadEventHandler(EventListener_KeypadConfirm);
				form.TopMost = true;
				form.ShowDialog();
				// The handler is detached before the form is disposed so this form no longer holds
				// a reference to it.
				form.Child.KeypadConfirmHandler -= new NumericalKeypadEventHandler(EventListener_KeypadConfirm);

				// Copies the result back through the ref parameter into the setup field chosen by
				// the caller.
				filterTime = this.m_FilterTimeValue;
			}

			// Refreshes the button text so it shows the newly stored time.
			this.SetCurrentStateToControls();
		}

		private void EventListener_KeypadConfirm(object sender, NumericalKeypadEventArgs args)
		{
			// Any function other than Ok, including Cancel, leaves m_FilterTimeValue as it was
			// preloaded.
			if(args.Function == hmi.tools.Keypad.Enumerations.FunctionEnum.Cancel)
				return;
			
			if(args.Function == hmi.tools.Keypad.Enumerations.FunctionEnum.Ok)
			{
				// The keypad value is in ms and the setup field is stored in thousandths of
				// that unit, so 0.5 becomes 500 and 12 becomes 12000.
				m_FilterTimeValue = Convert.ToInt32(Convert.ToDouble(args.KeypadValue) * 1000);
			}
		}
		#endregion
		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			this.Dispose(true);
			
		}

		/// <summary>
		/// The m_IsDisposed flag makes repeated calls do nothing. When disposing, each of the six
		/// voltage, internal, contact, NO, NC and changing buttons has its handler detached before
		/// it is disposed.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if(!m_IsDisposed)
			{
				if(disposing)
				{
					if(this.m_Voltage != null)
					{
						this.m_Voltage.button_event -= new UppDownDisableImageButton.UppDownDisableActionEventHandler(this.m_Voltage_button_event);
						this.m_Voltage.Dispose();
					}
					if(this.m_Internal != null)
					{
						this.m_Internal.button_event -= new SelectionImageButton.SelectionActionEventHandler(this.m_Internal_button_event);
						this.m_Internal.Dispose();
					}
					if(this.m_Contact != null)
					{
						this.m_Contact.button_event -= new UppDownDisableImageButton.UppDownDisableActionEventHandler(this.m_Contact_button_event);
						this.m_Contact.Dispose();
					}
					if(this.m_NormallyOpen != null)
					{
						this.m_NormallyOpen.button_event -= new UppDownDisableImageButton.UppDownDisableActionEventHandler(this.m_NormallyOpen_button_event);
						this.m_NormallyOpen.Dispose();
					}
					if(this.m_NormallyClosed != null)
					{
						this.m_NormallyClosed.button_event -= new UppDownDisableImageButton.UppDownDisableActionEventHandler(this.m_NormallyClosed_button_event);
						this.m_NormallyClosed.Dispose();
					}
					if(this.m_Changing != null)
					{
						this.m_Changing.button_event -= new UppDownDisableImageButton.UppDownDisableActionEventHandler(this.m_Changing_button_event);
						this.m_Changing.Dispose();
					}
				}

				// These references are cleared even when disposing is false, so any handler or
				// method running after Dispose would dereference null.
				this.m_BiConfigLogic = null;
				this.m_Voltage = null;
				this.m_Internal = null;
				this.m_Contact = null;
				this.m_NormallyOpen = null;
				this.m_NormallyClosed = null;
				this.m_Changing = null;

				this.m_IsDisposed = true;
			}
		}

		#endregion
	}
}
