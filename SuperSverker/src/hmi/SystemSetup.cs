/*
 * A settings page that loads system, default-generator and supply settings from the registry,
 * shows them on toggle buttons and combo boxes, and writes each user change straight back to the
 * registry. The constructor fills the three settings objects before SetButtonsState, so the
 * buttons show the stored values. Most toggle handlers flip a 0/1 field, save under
 * "SOFTWARE\\Sverker900" and refresh the button text. Advanced mode and continuous current mode
 * are coupled: switching either one forces the other off and greys its button. Language and
 * keyboard choices go through lookup tables indexed by combo box position, and the measure view is
 * told about changes through Application_MeasureView.Instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Languages;
using Halloween;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using SverkerDLL;
using System.Linq;
using System.Runtime.InteropServices;
using SuperSverker.hmi.tools;
using SuperSverker.hmi.tools.Calibration;
using SuperSverker.logic;
using SuperSverker;
using SuperSverker.hmi.applications;
using ImageContainer;
using System.Net;
using System.Net.Sockets;
using SverkerDLL.Database;

namespace SuperSverker.hmi
{
	public class SystemSetup : UserControl
	{
		#region dll import

		/// <summary>
		/// Native touch calibration routine. imageButtonTouchCal_Click calls it before reading the
		/// resulting calibration data from the registry.
		/// </summary>
		[DllImport("coredll.dll")]
		private static extern int TouchCalibrate();

		/// <summary>
		/// KeyBoardValueChanged treats a return value of 0 as failure and then restores the stored
		/// layout.
		/// </summary>
		[DllImport("coredll.dll")]
		private static extern int ActivateKeyboardLayout(uint HKL, uint Flags);
		#endregion

		/// <summary>
		/// The frequency is held in thousandths of a hertz: 50000 is shown as "50 Hz" and 16667 as
		/// "16 2/3 Hz".
		/// </summary>
		private DEFAULT_GENERATOR_SETUP defaultSetup = new DEFAULT_GENERATOR_SETUP();
		private SYSTEM_SETTINGS systemSetup = new SYSTEM_SETTINGS();
		private SUPPLY_SETUP supplySetup = new SUPPLY_SETUP();

		private IController controller;

		/// <summary>
		/// Holds languages supported by the Sverker. Key = Native-Name, Value = Sverker-Name
		/// </summary>
		private Dictionary<String, String> supportedLanguage = new Dictionary<String, String>();

		// suppresses retranslation of the measure view on the first language selection
		Boolean _justEnteredSystemSetup = true;

		private DeviceDatabase _db;

		/// <summary>
		/// True if STS is licensed, false otherwise.
		/// </summary>
		Boolean Licensed;

		private IContainer components;
		private Button button_5060;
		private Button iecIeeButton;
		private ComboBox comboBoxLanguage;
		private Label labelIpAdress;
		private Label labelSerialNumber;
		private Label labelLanguage;
		private Label labelKeyboard;
		private Button buttonAdvancedMode;
		private Label labelAdvancedMode;
		private Button buttonZXonOff;
		private Label labelZX;
		private ImageContainer.ImageButton imageButtonVersion;
		private ImageContainer.ImageButton imageButtonSetDateTime;
		private ImageContainer.ImageButton imageButtonTouchCal;
		private ImageContainer.ImageButton imageButtonLabels;
		private ImageContainer.ImageButton imageButtonLicense;
		private ImageContainer.ImageButton imageButtonCalibrate;
		private Label lblHideWarningMsgs;
		private Button btnHideWarningMsgs;
		private Label labelShow3Uo;
		private Button buttonShow3Uo;
		private Button buttonCCMODE;
		private Label labelCCMODE;
		private Button buttonInternalAmp;
		private Label labelInternalAmp;

		/// <summary>
		/// The order of steps matters. InitializeComponent must create the labels before
		/// SetTranslations writes to them, and Reg2val must load the settings before
		/// SetButtonsState reads them. SetupSupportedLanguages and SetKbLayout set combo
		/// selections, which run their change handlers during construction.
		/// </summary>
		public SystemSetup(IController controller, Boolean licensed)
		{
            this._db = DeviceDatabase.Instance;
			InitializeComponent();
			Licensed = licensed;
			SetTranslations();
			this.controller = controller;

			systemSetup.Reg2val("SOFTWARE\\Sverker900");
			defaultSetup.Reg2val();
			supplySetup.Reg2val();

			SetButtonsState();
			GetIPConfigInformation();
			GetSerialNumber();
			SetupSupportedLanguages();

			SetKbLayout();
		}

		private void SetImageTimeStamp()
		{
		}

		private void SetTranslations()
		{
			this.labelLanguage.Text = Translate.T("Language");
			this.labelKeyboard.Text = Translate.T("External Keyboard");
			this.labelAdvancedMode.Text = Translate.T("Advanced mode");
			this.labelZX.Text = Translate.T("Change State On 0-crossing");
			this.lblHideWarningMsgs.Text = Translate.T("Hide Error and Warning messages");
            this.labelShow3Uo.Text = Translate.T("Show 3Uo");
            this.labelCCMODE.Text = Translate.T("Continuous Current mode");
		}

		/// <summary>
		/// Each subdirectory name under the language directory is treated as a culture name. Names
		/// that CultureInfo rejects throw and are skipped. The combo box shows the native name with
		/// its first letter upper-cased, for example "español" becomes "Español".
		/// </summary>
		private void SetupSupportedLanguages()
		{
			String[] languageDirs = Directory.Exists(HMISettings.LANGUAGE_DIR) ? Directory.GetDirectories(HMISettings.LANGUAGE_DIR) : new string[0]; // No dirs returned
			foreach (String dir in languageDirs)
			{
				String subDirName = String.Empty;
				try
				{
					String[] dirParts = dir.Split(Path.DirectorySeparatorChar);
					subDirName = dirParts[dirParts.Length - 1];
					CultureInfo c = CultureInfo.GetCultureInfo(subDirName);
					String lang = c.NativeName;

					String newName = lang.Substring(1, lang.Length - 1);
					String currentCharacter = lang.Substring(0, 1);
					currentCharacter = currentCharacter.ToUpper();
					lang = currentCharacter + newName;

					// The dictionary add comes before the combo add, so a duplicate native name
					// throws before its item is added. This keeps combo positions and dictionary
					// entries in step for the ElementAt lookups.
					supportedLanguage.Add(c.NativeName, subDirName);
					comboBoxLanguage.Items.Add(lang);
				}
				catch (Exception)
				{
					// The culture name does not represent an actual culture 
					// E.g. "template" is not a correct input as CultureInfo could not get a ambient info for this dir.
				}
			}

			// Get the current ui culture
			String UICultureDirName = String.Empty;
			// The saved culture defaults to "en". The loop looks for the position of its native
			// name and falls back to index 0 if there is no match. Setting SelectedIndex fires
			// comboBoxLanguage_SelectedValueChanged.
			try
			{
				UICultureDirName = LoadLanguageFromReg("en");
				String culture = CultureInfo.GetCultureInfo(UICultureDirName).NativeName;

				Int32 tmp = 0;
				for (Int32 i = 0; i < supportedLanguage.Count; i++)
				{
					if (this.supportedLanguage.ElementAt(i).Key.Equals(culture))
					{
						tmp = i;
						break;
					}
				}
				comboBoxLanguage.SelectedIndex = tmp;
			}
			catch (Exception)
			{
				// Set default.
				comboBoxLanguage.SelectedItem = CultureInfo.GetCultureInfo("en").NativeName;
			}
		}

		/// <summary>
		/// Maps the combo position back to the language directory name via the dictionary, saves it
		/// and switches the culture. It then rebuilds every label that contains translated text,
		/// including the IP and serial labels, whose prefixes are translated.
		/// </summary>
		private void comboBoxLanguage_SelectedValueChanged(object sender, EventArgs e)
		{
			ComboBox cb = sender as ComboBox;
			if (cb != null)
			{
				String languageCode = supportedLanguage.ElementAt(cb.SelectedIndex).Value;
				//save language code to registry
				SystemSetup.SaveLanguage2Reg(languageCode);
				//set current culture
				Translate.Culture = CultureInfo.GetCultureInfo(languageCode);
				this.SetTranslations();
				this.SetButtonsState();
				this.GetIPConfigInformation();
				this.GetSerialNumber();

				// The first selection happens during construction. On that call the measure view
				// is not retranslated, and only later selections retranslate it.
				if (!_justEnteredSystemSetup)
				{
					Application_MeasureView.Instance.translateTexts();
				}
				_justEnteredSystemSetup = false;
			}
		}

		/// <summary>
		/// Rebuilds all toggle captions and colours from the loaded settings. IEEE 45° takes
		/// precedence over IEEE 30°, and IEC is shown only when neither of those flags reads "ON".
		/// </summary>
		private void SetButtonsState()
		{
			// Measurement mode setting 
			CTMSetup ctms = new CTMSetup();
			Boolean ieee30 = "ON" == ctms.LoadCTMFromReg("IEEE_30", "OFF");
			Boolean ieee45 = "ON" == ctms.LoadCTMFromReg("IEEE", "OFF");
			Boolean iec = "ON" == ctms.LoadCTMFromReg("IEC", "ON");

			if (ieee45)
			{
				iecIeeButton.Text = "IEEE 45°";
			}
			else if (ieee30)
			{
				iecIeeButton.Text = "IEEE 30°";
			}
			else
			{
				iecIeeButton.Text = "IEC";
			}

			switch (defaultSetup.frequency)
			{
				case 50000:
					this.button_5060.Text = "50 Hz";
					break;

				case 60000:
					this.button_5060.Text = "60 Hz";
					break;

				case 16667:
					this.button_5060.Text = "16 2/3 Hz";
					break;

				default:
					this.button_5060.Text = "?";
					break;
			}

			// The CC mode controls are shown only when CCModeEnabledDisabled is 1. If CC mode is
			// on, the advanced-mode button is greyed below, and if advanced mode is on, the CC
			// button is greyed.
			bool showCCMode = false;
			if (systemSetup.CCModeEnabledDisabled == 1)
			{
				buttonCCMODE.Visible = true;
				labelCCMODE.Visible = true;
				showCCMode = true;
			}
			else
			{
				buttonCCMODE.Visible = false;
				labelCCMODE.Visible = false;
				showCCMode = false;
			}

			if (showCCMode)
			{
				if (systemSetup.CCModeOnOff == 1)
				{
					btn_Enable(buttonCCMODE, true);
					this.buttonCCMODE.Text = "X";
				}
				else
				{
					if (systemSetup.EXPERT_MODE_ON_OFF == 1)
					{
						btn_Enable(buttonCCMODE, false);
					}

					this.buttonCCMODE.Text = "";
				}
			}

			if (systemSetup.EXPERT_MODE_ON_OFF == 1)
			{
				btn_Enable(buttonAdvancedMode, true);
				this.buttonAdvancedMode.Text = "X";
			}
			else
			{
				if (showCCMode && systemSetup.CCModeOnOff == 1)
				{
					btn_Enable(buttonAdvancedMode, false);
				}

				this.buttonAdvancedMode.Text = "";
			}

			if (systemSetup.ZXOnOff == 1)
			{
				this.buttonZXonOff.Text = "X";
			}
			else
			{
				this.buttonZXonOff.Text = "";
			}

			if (systemSetup.HideWarningMsgs == 1)
			{
				this.btnHideWarningMsgs.Text = "X";
			}
			else
			{
				this.btnHideWarningMsgs.Text = "";
			}

            if (systemSetup.Show3UoOnOff == 1)
            {
                this.buttonShow3Uo.Text = "X";
            }
            else
            {
                this.buttonShow3Uo.Text = "";
            }

            // The frequency button's Enabled state changes only while the supply is on; it is then
            // enabled only for a DC supply.
            if (supplySetup.OnOff)
            {
                button_5060.Enabled = supplySetup.IsDCSupply;
            }
		}

		/// <summary>
		/// Shows the host name with the second entry of its address list, and needs at least two
		/// addresses. Otherwise the text stays "..." or becomes the host name followed by "...".
		/// Socket and argument errors are only traced, and the label is still set.
		/// </summary>
		private void GetIPConfigInformation()
		{
			String hostName = "";
			String displayInfo = "...";

			try
			{
				// Read DatName
				IPHostEntry thisHost = null;
				hostName = Dns.GetHostName();

				// Read and set values
				if (hostName != "")
				{
					thisHost = Dns.GetHostEntry(hostName);
				}

				if (thisHost != null)
				{
					IPAddress[] ips = thisHost.AddressList;
					if (ips != null && ips.Length >= 2)
					{
						displayInfo = hostName + " " + ips[1];
					}
				}
				else
				{
					displayInfo = hostName + "...";
				}
			}
			catch (SocketException e)
			{
				Trace.WriteLine(e.ToString());
			}
			catch (ArgumentException e)
			{
				Trace.WriteLine(e.ToString());
			}

			labelIpAdress.Text = Translate.T("IP adress: ") + displayInfo;
		}

		/// <summary>
		/// Licensed units show "LICENSED". Otherwise the variant number is read over CAN, and -1 is
		/// shown as STS5.
		/// </summary>
		void GetSerialNumber()
		{
			labelSerialNumber.Text = Translate.T("S/N: ") + Utilities.GetSystemSerialNumber();
			if (Licensed)
			{
				labelSerialNumber.Text += "  " + Translate.T("LICENSED");
			}
			else
			{
				SystemSettings.VARIANT variant = (SystemSettings.VARIANT)SverkerDLL.CANOpen.CanOpenManager.Instance.GetSystemVariantNr();
				if ((Int32)variant == -1)
				{
					variant = SystemSettings.VARIANT.STS5;
				}
				labelSerialNumber.Text += "  " + SystemSettings.GetVariantString((Int32)variant);
			}
		}

		/// <summary>
		/// Cycles 50000 → 60000 → 16667 → 50000, and any unknown value restarts at 50000. The work
		/// runs inside the GUI blocker, which the action closes itself as its last step.
		/// </summary>
		private void button_50_60HZ(object sender, EventArgs e)
		{
			// Block the GUI to prevent unwanted user actions in the time
			// when changes is made to menu enabling status.
			GuiBlocker.ShowBlocker(() =>
			{
				switch (defaultSetup.frequency)
				{
					case 50000: defaultSetup.frequency = 60000; break;
					case 60000: defaultSetup.frequency = 16667; break;
					case 16667: defaultSetup.frequency = 50000; break;
					default: defaultSetup.frequency = 50000; break;
				}

				defaultSetup.Save2Reg();
				Utilities.SetDefaultFrequency(defaultSetup.frequency);
				SetButtonsState();

				Application_MeasureView.Instance.SettingsChanged();
				GuiBlocker.CloseBlocker();
			});
		}

		public static void SaveLanguage2Reg(String language)
		{
			// CreateSubKey opens the key, or creates it if it is missing, so saving works on a
			// fresh registry.
			RegistryKey key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Sverker900");
			key.SetValue("LANGUAGE", language);
			key.Close();
		}

		public static String LoadLanguageFromReg(String defaultLanguage)
		{
			// Because the key is created if absent, loading never fails on a missing key, and the
			// default is returned when the LANGUAGE value is absent.
			RegistryKey key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Sverker900");
			String Language = (String)key.GetValue("LANGUAGE", defaultLanguage);
			key.Close();
			return Language;
		}

		/// <summary>
		/// Cycles IEC → IEEE 45° → IEEE 30° → IEC and stores exactly one of the three flags as on.
		/// Both IEEE modes set U_Char 0 and TimeInCycles 1, while IEC sets U_Char 1 and
		/// TimeInCycles 0.
		/// </summary>
		private void iecIeeeButton_Click(object sender, EventArgs e)
		{
			// Measurement mode setting 
			CTMSetup ctmSetup = new CTMSetup();

			Boolean ieee30 = "ON" == ctmSetup.LoadCTMFromReg("IEEE_30", "OFF");
			Boolean ieee45 = "ON" == ctmSetup.LoadCTMFromReg("IEEE", "OFF");
			Boolean iec = "ON" == ctmSetup.LoadCTMFromReg("IEC", "ON");

			if (ieee45)
			{
				ieee45 = false;
				iec = false;
				ieee30 = true;
				systemSetup.U_Char = 0u;
				systemSetup.TimeInCycles = 1u;
			}
			else if (ieee30)
			{
				ieee30 = false;
				ieee45 = false;
				iec = true;
				systemSetup.U_Char = 1u;
				systemSetup.TimeInCycles = 0u;
			}
			else
			{
				ieee30 = false;
				ieee45 = true;
				iec = false;
				systemSetup.U_Char = 0u;
				systemSetup.TimeInCycles = 1u;
			}

			ctmSetup.SaveCTM2Reg("IEC", iec);
			ctmSetup.SaveCTM2Reg("IEEE", ieee45);
			ctmSetup.SaveCTM2Reg("IEEE_30", ieee30);

			systemSetup.Save2Reg("SOFTWARE\\Sverker900");
			Application_MeasureView.Instance.SettingsChanged();
			Utilities.Set_U_I_DisplayNames();
			SetButtonsState();
		}

		private void set_Time_110x501_Click(object sender, EventArgs e)
		{
			using (var GTF = new GenericToolsForm<SetDateTime>(
				new SetDateTime()
			))
			{
				GTF.ShowDialog();
			}
		}

		/// <summary>
		/// These three fields are shared between the UI thread and the save thread. The thread
		/// reads calibvalues and writes ftc.wait.
		/// </summary>
		private Thread tSaveCalib;
		string calibvalues;
		Form_TouchCalibWait ftc;

		/// <summary>
		/// Runs on tSaveCalib. A negative result from SaveReg2Eeprom sets ftc.wait to -1, and any
		/// other result sets it to 1.
		/// </summary>
		private void Thread_SaveCalib()
		{
			if (SShw.SaveReg2Eeprom(calibvalues) < 0)
			{
				ftc.wait = -1;
				return;
			}
			ftc.wait = 1;
		}

		/// <summary>
		/// Order matters. The calibration runs first so that CalibrationData holds the new values,
		/// and ftc is created before the thread starts because the thread writes to it.
		/// </summary>
		private void imageButtonTouchCal_Click(object sender, EventArgs e)
		{
			if (ConfirmationMessageBox.ConfirmAction(Translate.T("Calibrate the touch screen?")))
			{
				tSaveCalib = new Thread(Thread_SaveCalib);
				TouchCalibrate();
				RegistryKey keyTouch = Registry.LocalMachine.CreateSubKey("HARDWARE\\DEVICEMAP\\TOUCH");
				calibvalues = (String)keyTouch.GetValue("CalibrationData");
				keyTouch.Close();

				ftc = new Form_TouchCalibWait();

				tSaveCalib.Start();
				ftc.ShowDlg();
			}
		}

		#region #################################################################################################### KeyBoard Option


		/// <summary>
		/// Index-aligned with the KeyBoardLayOut items added in InitializeComponent. The last entry
		/// has a matching item only when the OEM check there adds it.
		/// </summary>
		private uint[] KbLay = new uint[] { 
					1033u, 
					1031u, 
					1034u, 
					1036u, 
					1035u,
					1040u,
					1049u,
					2052u
				};


		protected ComboBox KeyBoardLayOut;


		/// <summary>
		/// On hardware whose OEM string differs from the one checked, two entries are swapped for
		/// other codes before activation, and the Chinese input setting follows the chosen entry.
		/// </summary>
		private void KeyBoardValueChanged(object sender, EventArgs e)
		{
			ComboBox cb = sender as ComboBox;
			if (cb != null)
			{
				uint kb_layout = KbLay[cb.SelectedIndex];

				if (kb_layout == 1035u && SShw.OemInfo() != "emtrion DIMM-MX53")
                {
					kb_layout = 1053u;
                }

                if (SShw.OemInfo() != "emtrion DIMM-MX53")
                {
					if (kb_layout == 2052u)
					{
						kb_layout = 0xe0020804;
						ChineseInput(true);
					}
					else
					{
						ChineseInput(false);
					}
				}

                int ret = ActivateKeyboardLayout(kb_layout, 0x100u);

                // The untranslated KbLay entry is saved, not kb_layout, so that SetKbLayout can
                // later find it in KbLay.
                if (ret != 0)
				{
					// Save on registry.
					systemSetup.KeyBoardLayout = KbLay[cb.SelectedIndex];
					systemSetup.Save2Reg("SOFTWARE\\Sverker900");
				}
				else
				{
					using (var GTF = new GenericToolsForm<InformationMessageBox>(
						new InformationMessageBox(cb.SelectedItem + Translate.T(" is not supported in this version!"))
					))
					{
						GTF.ShowDialog();
					}
					// After a failure the combo box is reset to the stored layout, which runs this
					// handler again with that layout.
					SetKbLayout();
				}

			}
		}


		/// <summary>
		/// Enabling sets TurnOffAutoDeploy to 0 only if it currently reads "1"; disabling sets it
		/// to 1 only if it reads "0". Any other value, including a missing one, is left alone.
		/// </summary>
		private void ChineseInput(bool enable)
		{
			if (enable)
			{
				// CE DE ADT Launch it is indicated by the registry keys...
				//[HKEY_CURRENT_USER\ControlPanel\SIP]
				//"TurnOffAutoDeploy"=dword:1
				RegistryKey ceDeADT = Registry.CurrentUser.CreateSubKey("ControlPanel\\SIP");
				if (ceDeADT != null)
				{
					// Verify if the value is there.
					if (Convert.ToString(ceDeADT.GetValue("TurnOffAutoDeploy")) == "1")
					{
						ceDeADT.SetValue("TurnOffAutoDeploy", 0);
						ceDeADT.Close();
					}
				}
			}
			else
			{
				// CE DE ADT Launch it is indicated by the registry keys...
				//[HKEY_CURRENT_USER\ControlPanel\SIP]
				//"TurnOffAutoDeploy"=dword:1
				RegistryKey ceDeADT = Registry.CurrentUser.CreateSubKey("ControlPanel\\SIP");
				if (ceDeADT != null)
				{
					// Verify if the value is there.
					if (Convert.ToString(ceDeADT.GetValue("TurnOffAutoDeploy")) == "0")
					{
						ceDeADT.SetValue("TurnOffAutoDeploy", 1);
						ceDeADT.Close();
					}
				}
			}

			return;
		}


		/// <summary>
		/// Selects the KbLay position that matches the saved layout. With no match the selection is
		/// unchanged. A changed selection fires KeyBoardValueChanged, which activates and saves the
		/// layout.
		/// </summary>
		private void SetKbLayout()
		{
			for (int i = 0; i < KbLay.Length; i++)
			{
				if (systemSetup.KeyBoardLayout == KbLay[i])
				{
					KeyBoardLayOut.SelectedIndex = i;
					break;
				}
			}
		}
		#endregion

		/// <summary>
		/// For example, switching advanced mode on forces CC mode to 0 with a greyed button, and
		/// switching it off leaves CC mode at 0 with its button coloured normally.
		/// </summary>
		private void buttonAdvancedMode_Click(object sender, EventArgs e)
		{
			systemSetup.EXPERT_MODE_ON_OFF ^= 1;
			buttonAdvancedModeState(systemSetup.EXPERT_MODE_ON_OFF, true);
			
			// Set CC mode off, greyed if advanced mode is on.
			if (systemSetup.EXPERT_MODE_ON_OFF == 1)
			{
				buttonCCMODEState(0, false);
			}
			else
			{
				buttonCCMODEState(0, true);
			}
		}

		/// <summary>
		/// Turning advanced mode off also resets the BI settings to their defaults before saving.
		/// </summary>
		private void buttonAdvancedModeState(UInt32 state, bool enable)
		{
			systemSetup.EXPERT_MODE_ON_OFF = (Byte)state;

			if (state == 0)
			{
				// Clear BI settings.
				Utilities.SetBI_Default();
			}

			systemSetup.Save2Reg("SOFTWARE\\Sverker900");
			SetButtonsState();

			btn_Enable(buttonAdvancedMode, enable);
		}

		/// <summary>
		/// Only BackColor changes. The button's Enabled property is untouched, so clicks still
		/// reach its handler.
		/// </summary>
		private void btn_Enable(Button btn, bool enable)
		{
			if (enable)
			{
				btn.BackColor = Color.FromArgb(0, 114, 207);
			}
			else
			{
				btn.BackColor = Color.LightGray;
			}
		}

		/// <summary>
		/// After saving, the IO module is told so it picks up the new zero-crossing setting.
		/// </summary>
		private void buttonZXonOff_Click(object sender, EventArgs e)
		{
			systemSetup.ZXOnOff ^= 1;
			((Button)sender).Text = systemSetup.ZXOnOff == 1 ? "X" : "";
			systemSetup.Save2Reg("SOFTWARE\\Sverker900");
			IOModule.Instance.SetZXatStateChange();
		}

		private void imageButtonVersion_Click(object sender, EventArgs e)
		{
			using (var GTF = new GenericToolsForm<VersionControl>(
				new VersionControl(this.controller),
				ScreenPositions.CenterOfScreen
			))
			{
				GTF.ShowDialog();
			}
		}

		private void imageButtonSetDateTime_Click(object sender, EventArgs e)
		{
			using (var GTF = new GenericToolsForm<SetDateTime>(
				new SetDateTime()
			))
			{
				GTF.ShowDialog();
			}
		}

		private void imageButtonLabels_Click(object sender, EventArgs e)
		{
			using (var GTF = new GenericToolsForm<ReportFieldSetup>(
				new ReportFieldSetup()
			))
			{
				GTF.ShowDialog();
			}
		}
		
		/// <summary>
		/// An OK result marks the unit licensed and any other result marks it unlicensed. The
		/// serial label is rebuilt afterwards to match.
		/// </summary>
		private void imageButtonLicense_Click(object sender, EventArgs e)
		{
			using (var GTF = new GenericToolsForm<LicenseSetup>(
				new LicenseSetup(Licensed)
			))
			{
				GTF.ShowDialog();

				if ((GTF.DialogResult == System.Windows.Forms.DialogResult.OK))
				{
					Licensed = true;
				}
				else
				{
					Licensed = false;
				}
				this.GetSerialNumber();
			}
		}

		private void imageButtonCalibrate_Click(object sender, EventArgs e)
		{
			using (SverkerCalibrationForm sF = new SverkerCalibrationForm(Translate.T("SVERKER 900 CALIBRATION")))
			{
				sF.ShowDialog();
			}
		}

		private void btnHideWarningMsgs_Click(object sender, EventArgs e)
		{
			systemSetup.HideWarningMsgs ^= 1;
			((Button)sender).Text = systemSetup.HideWarningMsgs == 1 ? "X" : "";
			systemSetup.Save2Reg("SOFTWARE\\Sverker900");
		}

        private void lableShow3Uo_ParentChanged(object sender, System.EventArgs e)
        {
        }

        private void buttonShow3Uo_Click(object sender, EventArgs e)
        {
            systemSetup.Show3UoOnOff ^= 1u;
            ((Button)sender).Text = systemSetup.Show3UoOnOff == 1 ? "X" : "";
            systemSetup.Save2Reg("SOFTWARE\\Sverker900");
        }

        /// <summary>
        /// For example, turning CC mode on stores CCModeOnOff 1 and forces advanced mode to 0 with
        /// a greyed button. Forcing it to 0 through buttonAdvancedModeState also resets the BI
        /// settings.
        /// </summary>
        private void buttonCCMODE_Click(object sender, EventArgs e)
        {
            systemSetup.CCModeOnOff ^= 1;
        	buttonCCMODEState(systemSetup.CCModeOnOff, true);
            
			// Set Exp & Std mode off if CC Mode is on.
            if (systemSetup.CCModeOnOff == 1u)
            {
                buttonAdvancedModeState(0u, false);
            }
            else
			{
                buttonAdvancedModeState(0u, true);
            }
        }

        /// <summary>
        /// Stores the given state, updates the caption, saves and colours the button. It is called
        /// from both mode handlers.
        /// </summary>
        private void buttonCCMODEState(uint state, bool enable)
        {
            systemSetup.CCModeOnOff = state;
            this.buttonCCMODE.Text = systemSetup.CCModeOnOff == 1 ? "X" : "";
            systemSetup.Save2Reg("SOFTWARE\\Sverker900");
			btn_Enable(buttonCCMODE, enable);
        }

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The keyboard item list must stay in the same order as KbLay, and the last item is added
		/// only when the OEM check passes.
		/// </summary>
		private void InitializeComponent()
		{
			this.button_5060 = new System.Windows.Forms.Button();
			this.comboBoxLanguage = new System.Windows.Forms.ComboBox();
			this.labelIpAdress = new System.Windows.Forms.Label();
			this.labelSerialNumber = new System.Windows.Forms.Label();
			this.iecIeeButton = new System.Windows.Forms.Button();
			this.labelLanguage = new System.Windows.Forms.Label();
			this.labelKeyboard = new System.Windows.Forms.Label();
			this.KeyBoardLayOut = new System.Windows.Forms.ComboBox();
			this.buttonAdvancedMode = new System.Windows.Forms.Button();
			this.labelAdvancedMode = new System.Windows.Forms.Label();
			this.buttonZXonOff = new System.Windows.Forms.Button();
			this.labelZX = new System.Windows.Forms.Label();
			this.lblHideWarningMsgs = new System.Windows.Forms.Label();
			this.btnHideWarningMsgs = new System.Windows.Forms.Button();
			this.labelShow3Uo = new System.Windows.Forms.Label();
			this.buttonShow3Uo = new System.Windows.Forms.Button();
			this.buttonCCMODE = new System.Windows.Forms.Button();
			this.labelCCMODE = new System.Windows.Forms.Label();
			this.imageButtonCalibrate = new ImageContainer.ImageButton();
			this.imageButtonLicense = new ImageContainer.ImageButton();
			this.imageButtonLabels = new ImageContainer.ImageButton();
			this.imageButtonTouchCal = new ImageContainer.ImageButton();
			this.imageButtonSetDateTime = new ImageContainer.ImageButton();
			this.imageButtonVersion = new ImageContainer.ImageButton();
			((System.ComponentModel.ISupportInitialize)(this.imageButtonCalibrate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imageButtonLicense)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imageButtonLabels)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imageButtonTouchCal)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imageButtonSetDateTime)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imageButtonVersion)).BeginInit();
			this.SuspendLayout();
			// 
			// button_5060
			// 
			this.button_5060.BackColor = System.Drawing.Color.FromArgb(0, 114, 207);
			this.button_5060.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.button_5060.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
			this.button_5060.Location = new System.Drawing.Point(521, 67);
			this.button_5060.Name = "button_5060";
			this.button_5060.Size = new System.Drawing.Size(110, 50);
			this.button_5060.TabIndex = 15;
			this.button_5060.Text = "50Hz";
			this.button_5060.Click += new System.EventHandler(this.button_50_60HZ);
			// 
			// comboBoxLanguage
			// 
			this.comboBoxLanguage.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.comboBoxLanguage.Location = new System.Drawing.Point(10, 309);
			this.comboBoxLanguage.Name = "comboBoxLanguage";
			this.comboBoxLanguage.Size = new System.Drawing.Size(200, 35);
			this.comboBoxLanguage.TabIndex = 78;
			this.comboBoxLanguage.SelectedValueChanged += new System.EventHandler(this.comboBoxLanguage_SelectedValueChanged);
			// 
			// labelIpAdress
			// 
			this.labelIpAdress.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.labelIpAdress.Location = new System.Drawing.Point(10, 389);
			this.labelIpAdress.Name = "labelIpAdress";
			this.labelIpAdress.Size = new System.Drawing.Size(415, 31);
			this.labelIpAdress.Text = "IP adress: ";
			// 
			// labelSerialNumber
			// 
			this.labelSerialNumber.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.labelSerialNumber.Location = new System.Drawing.Point(10, 357);
			this.labelSerialNumber.Name = "labelSerialNumber";
			this.labelSerialNumber.Size = new System.Drawing.Size(365, 32);
			this.labelSerialNumber.Text = "S/N: ";
			// 
			// iecIeeButton
			// 
			this.iecIeeButton.BackColor = System.Drawing.Color.FromArgb(0, 114, 207);
			this.iecIeeButton.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.iecIeeButton.ForeColor = System.Drawing.Color.White;
			this.iecIeeButton.Location = new System.Drawing.Point(521, 11);
			this.iecIeeButton.Name = "iecIeeButton";
			this.iecIeeButton.Size = new System.Drawing.Size(110, 50);
			this.iecIeeButton.TabIndex = 45;
			this.iecIeeButton.Text = "IEEE";
			this.iecIeeButton.Click += new System.EventHandler(this.iecIeeeButton_Click);
			// 
			// labelLanguage
			// 
			this.labelLanguage.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.labelLanguage.Location = new System.Drawing.Point(10, 282);
			this.labelLanguage.Name = "labelLanguage";
			this.labelLanguage.Size = new System.Drawing.Size(237, 24);
			this.labelLanguage.Text = "Language";
			// 
			// labelKeyboard
			// 
			this.labelKeyboard.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.labelKeyboard.Location = new System.Drawing.Point(255, 282);
			this.labelKeyboard.Name = "labelKeyboard";
			this.labelKeyboard.Size = new System.Drawing.Size(248, 24);
			this.labelKeyboard.Text = "External Keyboard";
			// 
			// KeyBoardLayOut
			// 
			this.KeyBoardLayOut.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
			this.KeyBoardLayOut.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.KeyBoardLayOut.Items.Add("US");
			this.KeyBoardLayOut.Items.Add("German");
			this.KeyBoardLayOut.Items.Add("Spanish");
			this.KeyBoardLayOut.Items.Add("French");
			this.KeyBoardLayOut.Items.Add("Swedish");
			this.KeyBoardLayOut.Items.Add("Italian");
			this.KeyBoardLayOut.Items.Add("Russian");
			if (SShw.OemInfo() != "emtrion DIMM-MX53")
			{
				this.KeyBoardLayOut.Items.Add("Chinese simplified");
			}
			this.KeyBoardLayOut.Location = new System.Drawing.Point(255, 309);
			this.KeyBoardLayOut.Name = "KeyBoardLayOut";
			this.KeyBoardLayOut.Size = new System.Drawing.Size(200, 35);
			this.KeyBoardLayOut.TabIndex = 107;
			this.KeyBoardLayOut.SelectedValueChanged += new System.EventHandler(this.KeyBoardValueChanged);
			// 
			// buttonAdvancedMode
			// 
			this.buttonAdvancedMode.BackColor = System.Drawing.Color.FromArgb(0, 114, 207);
			this.buttonAdvancedMode.Font = new System.Drawing.Font("Tahoma", 24F, System.Drawing.FontStyle.Regular);
			this.buttonAdvancedMode.ForeColor = System.Drawing.Color.White;
			this.buttonAdvancedMode.Location = new System.Drawing.Point(9, 11);
			this.buttonAdvancedMode.Name = "buttonAdvancedMode";
			this.buttonAdvancedMode.Size = new System.Drawing.Size(50, 50);
			this.buttonAdvancedMode.TabIndex = 118;
			this.buttonAdvancedMode.Text = "X";
			this.buttonAdvancedMode.Click += new System.EventHandler(this.buttonAdvancedMode_Click);
			// 
			// labelAdvancedMode
			// 
			this.labelAdvancedMode.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.labelAdvancedMode.Location = new System.Drawing.Point(65, 26);
			this.labelAdvancedMode.Name = "labelAdvancedMode";
			this.labelAdvancedMode.Size = new System.Drawing.Size(224, 35);
			this.labelAdvancedMode.Text = "Advanced mode";
			// 
			// buttonZXonOff
			// 
			this.buttonZXonOff.BackColor = System.Drawing.Color.FromArgb(0, 114, 207);
			this.buttonZXonOff.Font = new System.Drawing.Font("Tahoma", 24F, System.Drawing.FontStyle.Regular);
			this.buttonZXonOff.ForeColor = System.Drawing.Color.White;
			this.buttonZXonOff.Location = new System.Drawing.Point(9, 58);
			this.buttonZXonOff.Name = "buttonZXonOff";
			this.buttonZXonOff.Size = new System.Drawing.Size(50, 50);
			this.buttonZXonOff.TabIndex = 123;
			this.buttonZXonOff.Text = "X";
			this.buttonZXonOff.Click += new System.EventHandler(this.buttonZXonOff_Click);
			// 
			// labelZX
			// 
			this.labelZX.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.labelZX.Location = new System.Drawing.Point(65, 73);
			this.labelZX.Name = "labelZX";
			this.labelZX.Size = new System.Drawing.Size(442, 35);
			this.labelZX.Text = "Change State On 0-crossing";
			// 
			// lblHideWarningMsgs
			// 
			this.lblHideWarningMsgs.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.lblHideWarningMsgs.Location = new System.Drawing.Point(66, 119);
			this.lblHideWarningMsgs.Name = "lblHideWarningMsgs";
			this.lblHideWarningMsgs.Size = new System.Drawing.Size(442, 35);
			this.lblHideWarningMsgs.Text = "Hide HW warning message box";
			// 
			// btnHideWarningMsgs
			// 
			this.btnHideWarningMsgs.BackColor = System.Drawing.Color.FromArgb(0, 114, 207);
			this.btnHideWarningMsgs.Font = new System.Drawing.Font("Tahoma", 24F, System.Drawing.FontStyle.Regular);
			this.btnHideWarningMsgs.ForeColor = System.Drawing.Color.White;
			this.btnHideWarningMsgs.Location = new System.Drawing.Point(9, 104);
			this.btnHideWarningMsgs.Name = "btnHideWarningMsgs";
			this.btnHideWarningMsgs.Size = new System.Drawing.Size(50, 50);
			this.btnHideWarningMsgs.TabIndex = 130;
			this.btnHideWarningMsgs.Text = "X";
			this.btnHideWarningMsgs.Click += new System.EventHandler(this.btnHideWarningMsgs_Click);
			// 
			// labelShow3Uo
			// 
			this.labelShow3Uo.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.labelShow3Uo.Location = new System.Drawing.Point(340, 26);
			this.labelShow3Uo.Name = "labelShow3Uo";
			this.labelShow3Uo.Size = new System.Drawing.Size(179, 35);
			this.labelShow3Uo.Text = "Show 3Uo";
			this.labelShow3Uo.ParentChanged += new System.EventHandler(this.lableShow3Uo_ParentChanged);
			// 
			// buttonShow3Uo
			// 
			this.buttonShow3Uo.BackColor = System.Drawing.Color.FromArgb(0, 114, 207);
			this.buttonShow3Uo.Font = new System.Drawing.Font("Tahoma", 24F, System.Drawing.FontStyle.Regular);
			this.buttonShow3Uo.ForeColor = System.Drawing.Color.White;
			this.buttonShow3Uo.Location = new System.Drawing.Point(284, 11);
			this.buttonShow3Uo.Name = "buttonShow3Uo";
			this.buttonShow3Uo.Size = new System.Drawing.Size(50, 50);
			this.buttonShow3Uo.TabIndex = 144;
			this.buttonShow3Uo.Text = "X";
			this.buttonShow3Uo.Click += new System.EventHandler(this.buttonShow3Uo_Click);
			// 
			// buttonCCMODE
			// 
			this.buttonCCMODE.BackColor = System.Drawing.Color.FromArgb(0, 114, 207);
			this.buttonCCMODE.Font = new System.Drawing.Font("Tahoma", 24F, System.Drawing.FontStyle.Regular);
			this.buttonCCMODE.ForeColor = System.Drawing.Color.White;
			this.buttonCCMODE.Location = new System.Drawing.Point(9, 151);
			this.buttonCCMODE.Name = "buttonCCMODE";
			this.buttonCCMODE.Size = new System.Drawing.Size(50, 50);
			this.buttonCCMODE.TabIndex = 144;
			this.buttonCCMODE.Text = "X";
			this.buttonCCMODE.Click += new System.EventHandler(this.buttonCCMODE_Click);
			// 
			// labelCCMODE
			// 
			this.labelCCMODE.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.labelCCMODE.Location = new System.Drawing.Point(66, 166);
			this.labelCCMODE.Name = "labelCCMODE";
			this.labelCCMODE.Size = new System.Drawing.Size(565, 35);
			this.labelCCMODE.Text = "Continuous Current mode";
			// 
			// imageButtonCalibrate
			// 
			this.imageButtonCalibrate.ImageFile = "Calibration_110x50.bmp";
			this.imageButtonCalibrate.Location = new System.Drawing.Point(521, 229);
			this.imageButtonCalibrate.Name = "imageButtonCalibrate";
			this.imageButtonCalibrate.Size = new System.Drawing.Size(110, 50);
			this.imageButtonCalibrate.Click += new System.EventHandler(this.imageButtonCalibrate_Click);
			// 
			// imageButtonLicense
			// 
			this.imageButtonLicense.ImageFile = "Certificate_110x50.bmp";
			this.imageButtonLicense.Location = new System.Drawing.Point(393, 357);
			this.imageButtonLicense.Name = "imageButtonLicense";
			this.imageButtonLicense.Size = new System.Drawing.Size(110, 50);
			this.imageButtonLicense.Click += new System.EventHandler(this.imageButtonLicense_Click);
			// 
			// imageButtonLabels
			// 
			this.imageButtonLabels.ImageFile = "Label_110x50.bmp";
			this.imageButtonLabels.Location = new System.Drawing.Point(393, 229);
			this.imageButtonLabels.Name = "imageButtonLabels";
			this.imageButtonLabels.Size = new System.Drawing.Size(110, 50);
			this.imageButtonLabels.Click += new System.EventHandler(this.imageButtonLabels_Click);
			// 
			// imageButtonTouchCal
			// 
			this.imageButtonTouchCal.ImageFile = "TouchCal_110x50.bmp";
			this.imageButtonTouchCal.Location = new System.Drawing.Point(265, 229);
			this.imageButtonTouchCal.Name = "imageButtonTouchCal";
			this.imageButtonTouchCal.Size = new System.Drawing.Size(110, 50);
			this.imageButtonTouchCal.Click += new System.EventHandler(this.imageButtonTouchCal_Click);
			// 
			// imageButtonSetDateTime
			// 
			this.imageButtonSetDateTime.ImageFile = "Set-Time_110x50.bmp";
			this.imageButtonSetDateTime.Location = new System.Drawing.Point(137, 229);
			this.imageButtonSetDateTime.Name = "imageButtonSetDateTime";
			this.imageButtonSetDateTime.Size = new System.Drawing.Size(110, 50);
			this.imageButtonSetDateTime.Click += new System.EventHandler(this.imageButtonSetDateTime_Click);
			// 
			// imageButtonVersion
			// 
			this.imageButtonVersion.ImageFile = "Version_110x50.bmp";
			this.imageButtonVersion.Location = new System.Drawing.Point(9, 229);
			this.imageButtonVersion.Name = "imageButtonVersion";
			this.imageButtonVersion.Size = new System.Drawing.Size(110, 50);
			this.imageButtonVersion.Click += new System.EventHandler(this.imageButtonVersion_Click);
			// 
			// SystemSetup
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.FromArgb(197, 211, 215);
			this.Controls.Add(this.labelCCMODE);
			this.Controls.Add(this.labelInternalAmp);
			this.Controls.Add(this.buttonInternalAmp);
			this.Controls.Add(this.labelShow3Uo);
			this.Controls.Add(this.buttonCCMODE);
			this.Controls.Add(this.buttonShow3Uo);
			this.Controls.Add(this.lblHideWarningMsgs);
			this.Controls.Add(this.btnHideWarningMsgs);
			this.Controls.Add(this.imageButtonCalibrate);
			this.Controls.Add(this.imageButtonLicense);
			this.Controls.Add(this.imageButtonLabels);
			this.Controls.Add(this.imageButtonTouchCal);
			this.Controls.Add(this.imageButtonSetDateTime);
			this.Controls.Add(this.imageButtonVersion);
			this.Controls.Add(this.labelZX);
			this.Controls.Add(this.buttonZXonOff);
			this.Controls.Add(this.labelAdvancedMode);
			this.Controls.Add(this.buttonAdvancedMode);
			this.Controls.Add(this.labelKeyboard);
			this.Controls.Add(this.KeyBoardLayOut);
			this.Controls.Add(this.labelLanguage);
			this.Controls.Add(this.labelSerialNumber);
			this.Controls.Add(this.labelIpAdress);
			this.Controls.Add(this.comboBoxLanguage);
			this.Controls.Add(this.iecIeeButton);
			this.Controls.Add(this.button_5060);
			this.Name = "SystemSetup";
			this.Size = new System.Drawing.Size(640, 420);
			((System.ComponentModel.ISupportInitialize)(this.imageButtonCalibrate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imageButtonLicense)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imageButtonLabels)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imageButtonTouchCal)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imageButtonSetDateTime)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imageButtonVersion)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
