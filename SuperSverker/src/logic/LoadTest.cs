/*
 * Applies a saved test recording to the generators in two calls that share static state.
 * LoadMachineConfig builds a target connection setup for a fixed list of generators from the
 * recording's machine configuration and its first state. It compares that setup with the current
 * one, and on a mismatch it asks the user to confirm before saving. It stores whether the config
 * changed and whether U4 needs a reset. LoadFromFile reads those flags, so it must come after
 * LoadMachineConfig. It writes each state's generator values into the matching generator
 * worksheets and then sets each generator's ACTIVE flag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using SverkerDLL.CANOpen;
using SverkerDLL.Database;
using SuperSverker.hmi.tools;
using SverkerDLL;

namespace SuperSverker.logic
{
	class LoadTest
	{

		/// <summary>
		/// Both flags are written only by LoadMachineConfig and read by LoadFromFile; before the
		/// first LoadMachineConfig call they are false.
		/// </summary>
		static private bool ConfigChanged;
		static private bool ResetU4;

		/// <summary>
		/// Returns true when the setup already matched or the user confirmed the change, and false
		/// when the user declined; in that case the target setup is not saved. Device settings are
		/// reloaded either way.
		/// </summary>
		static public bool LoadMachineConfig(Report.Recording rptTest)
		{
			var userConfirmedConnectionChanged = true;

			GENERATOR_SETUP connectionChangeClass = new GENERATOR_SETUP();
			List<GeneratorSetupCheck> connectionSetupList = new List<GeneratorSetupCheck>();
			bool check = true;


			bool ok = LoadGenMachineState(rptTest, connectionSetupList, check);

			// Derived from the first pass's comparison list, so it reflects the difference between
			// the setup found and the target setup, not what is saved afterwards.
			bool resetU4 = doResetU4Supply(connectionSetupList);
			ResetU4 = resetU4;

			if (!ok)
			{
				// The dialog is built from the list of compared generators, so the user sees each
				// generator's current and next mode, enable, supply and AC values.
				using (var form = new GenericToolsForm<ConnectionChangeMessage>(new ConnectionChangeMessage(connectionSetupList), ScreenPositions.CenterOfScreen))
				{
					form.ShowDialog();
					userConfirmedConnectionChanged = form.DialogResult == System.Windows.Forms.DialogResult.OK;
				}

				if (userConfirmedConnectionChanged == true)
				{
					// With checking off, the second pass never reports a mismatch, so it saves
					// every generator setup and loads the machine config.
					check = false;
					ok = LoadGenMachineState(rptTest, connectionSetupList, check);
				}
			}
			
			DeviceDatabase.Instance.ReloadDeviceSettings();

			// inform baseseassion
			ConfigChanged = userConfirmedConnectionChanged;
			
			return userConfirmedConnectionChanged;
		}

		// load data from recording class to generator
		static public int LoadFromFile(Report.Recording rptTest, ref bool configChanged)
		{
			// The ref parameter receives the flag from the last LoadMachineConfig call, and
			// ResetU4 from that same call decides whether U4's worksheet is reset.
			configChanged = ConfigChanged; // inform baseseassion
			// Errors while writing generator data are not rethrown; the result is 0 on success
			// and -1 on error.
			try
			{
				LoadGeneratorData(rptTest, ResetU4);
			}
			catch (Exception exc)
			{
				string err = exc.Message;
				err += exc.StackTrace;
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Finds the U4 entry in the comparison list. U4 needs a reset unless it is a supply both
		/// now and next with the same AC flag. For example, AC supply now and AC supply next gives
		/// false, while AC supply now and DC supply next gives true. If either side is not a
		/// supply, or there is no U4 entry, the result is true.
		/// </summary>
		private static bool doResetU4Supply(List<GeneratorSetupCheck> setupList)
		{
			bool ret = true;

			foreach (GeneratorSetupCheck item in setupList)
			{
				if (item.NameId.Equals("U4"))
				{
					return (item.IsSupplyCurrent && item.IsSupplyNext) ? (item.IsACCurrent != item.IsACNext) : true;
				}
			}

			return ret;
		}

		// set up k90, also netpower and end stands
		private static void LoadGeneratorData(Report.Recording rptTest, bool resetU4)
		{
			// Writes state w of the recording into worksheet w+1 of each enabled database
			// generator whose name contains the setting's name. Generators that received data are
			// then marked active, and the rest are deactivated or reset.
			int iStates = rptTest.Settings.States.Count;
			CanOpenManager lib = CanOpenManager.Instance;
			List<GeneratorBase> generators = DeviceDatabase.Instance.GetActiveGenerators(); // Get the active generators from the database

			// write names to local list for work sheet handling
			List<String> generatorNames = new List<string>();

			Form_progress_bar progressbar = new Form_progress_bar();

			progressbar.progressBar.Maximum = 0;
			int iCtrl;
			if (iStates > 0)
			{
				progressbar.progressBar.Maximum = 0;

				for (iCtrl = 0; iCtrl < rptTest.Settings.States.Count; iCtrl++)
				{
					// The bar's maximum is the sum of generator settings over all states times the
					// number of active generators. For example, 2 states with 3 and 4 settings and
					// 7 generators give (3+4)*7 = 49. That is one step per inner loop pass.
					progressbar.progressBar.Maximum += rptTest.Settings.States[iCtrl].Generators.Count;
				}

				progressbar.progressBar.Maximum *= generators.Count;

			}
			progressbar.progressBar.Value = 0;
			progressbar.Show();
			int progressCount = 0;
			progressbar.Refresh();
			// for each work sheet
			for (int w = 0; w < iStates; w++)
			{
				Report.Generator_Settings genSettings = rptTest.Settings.States[w].Generators; // set temp variable for generators
				for (int i = 0; i < genSettings.Count; i++) // for all the generators
				{
					Report.RptGenerator genSetting = genSettings[i]; // gain access to generator settings

					foreach (GeneratorBase genBase in generators)
					{
						if (genBase.NAME.Contains(genSetting.Name) && genBase.IS_ENABLED)
						{
							// The current worksheet number is saved, and the state's worksheet is
							// selected so getWorksheet returns it. The saved number is selected
							// again once the data is written.
							uint saved_ws = genBase.currentWSNumber;
							genBase.setCurrentWorksheet(false, (uint)(w + 1), true);

							WorkSheet ws = genBase.getWorksheet();

							// When the recording uses U4 as a DC supply, U4 gets no worksheet data
							// and is not recorded as used.
							if (rptTest.MachineConfig.U4Config != Report.MachineConfig.U4_USAGE.DC_Supply ||
								!genBase.NAME.Equals("U4"))
							{




								WorkSheet newWorksheet = new WorkSheet();
								WorkSheet_Data workSheetData = new WorkSheet_Data();

								// With exactly three components, the first gives the base
								// percentage and the other two give harmonic number (times 1000)
								// and percentage. Any other count writes a pure base wave at 100
								// percent and keeps the harmonic numbers already in the worksheet.
								if (genSetting.Components.Count == 3)
								{
									workSheetData.harmonicsBaseProcentage = Convert.ToInt32(genSetting.Components[0].Percentage);
									workSheetData.freq_multiply2 = Convert.ToInt32(genSetting.Components[1].Nr * 1000);
									workSheetData.harmonicsThirdProcentage = Convert.ToInt32(genSetting.Components[1].Percentage);
									workSheetData.freq_multiply3 = Convert.ToInt32(genSetting.Components[2].Nr * 1000);
									workSheetData.harmonicsFifthProcentage = Convert.ToInt32(genSetting.Components[2].Percentage);


								}
								else
								{
									workSheetData.harmonicsBaseProcentage = 100;
									workSheetData.harmonicsThirdProcentage = 0;
									workSheetData.harmonicsFifthProcentage = 0;
									workSheetData.freq_multiply2 = ws.WsData.freq_multiply2;
									workSheetData.freq_multiply3 = ws.WsData.freq_multiply3;
								}

								// Values go out as integers in thousandths, so a phase of 120.5
								// becomes 120500; a missing value becomes 0.
								if (genSetting.Phase.HasValue)
								{
									workSheetData.angle = Convert.ToInt32(genSetting.Phase * 1000);
								}
								else
								{
									workSheetData.angle = 0;
								}
								if (genSetting.PhaseRamp.HasValue)
								{
									workSheetData.angle_ramp = Convert.ToInt32(genSetting.PhaseRamp.Value * 1000);
								}
								else
								{
									workSheetData.angle_ramp = 0;
								}
								if (genSetting.Frequency.HasValue)
								{
									workSheetData.frequency = Convert.ToInt32(genSetting.Frequency * 1000);
								}
								else
								{
									workSheetData.frequency = 0;
								}
								if (genSetting.FreqRamp.HasValue)
								{
									workSheetData.frequency_ramp = Convert.ToInt32(genSetting.FreqRamp.Value * 1000);
								}
								else
								{
									workSheetData.frequency_ramp = 0;
								}
								// A frequency of exactly 0 means DC, so the amplitude and its ramp
								// go to dc and dc_ramp and the AC amplitude is zeroed. Any other
								// frequency, or none at all, sends them to amp1 and amp1_ramp with
								// dc zeroed.
								if (genSetting.Frequency != 0 ||
									genSetting.Frequency == null)
								{
									workSheetData.dc = 0;
									workSheetData.dc_ramp = 0;
									if (genSetting.Amplitude.HasValue)
									{
										workSheetData.amp1 = Convert.ToInt32(genSetting.Amplitude * 1000);
									}
									else
									{
										workSheetData.amp1 = 0;
									}
									if (genSetting.AmpRamp.HasValue)
									{
										workSheetData.amp1_ramp = Convert.ToInt32(genSetting.AmpRamp.Value * 1000);
									}
									else
									{
										workSheetData.amp1_ramp = 0;
									}
								}
								else
								{
									workSheetData.amp1 = 0;
									workSheetData.amp1_ramp = 0;
									if (genSetting.Amplitude.HasValue)
									{
										workSheetData.dc = Convert.ToInt32(genSetting.Amplitude * 1000);
									}
									else
									{
										workSheetData.dc = 0;
									}
									if (genSetting.AmpRamp.HasValue)
									{
										workSheetData.dc_ramp = Convert.ToInt32(genSetting.AmpRamp.Value * 1000);
									}
									else
									{
										workSheetData.dc_ramp = 0;
									}
								}

								DeviceDatabase.Instance.ReloadWS(genBase, (uint)(w + 1), workSheetData);

								// Each generator that received data is listed once by name; the
								// activation pass below reads this list.
								if (!generatorNames.Contains(genBase.NAME))
								{
									generatorNames.Add(genBase.NAME);
								}
							}
							genBase.setCurrentWorksheet(false, saved_ws, false);
						}

						// The counter advances for every database generator of every setting,
						// matched or not, so it ends at the maximum computed above.
						progressbar.progressBar.Value = ++progressCount;
					}
				}
			}

			// Loop through list of generators active in the database and set them to active if they were used in the saved test
			foreach (GeneratorBase gen in generators)
			{
				// Here a generator counts as used only when its name exactly equals a listed name.
				bool bCtrlIsInnerview = false;
				try
				{
					foreach (String innerview in generatorNames)
					{
						if (gen.NAME.Equals(innerview))
						{
							bCtrlIsInnerview = true;
							break;
						}
					}
				}
				catch (Exception)
				{
				}
				if (!bCtrlIsInnerview)
				{
					if (gen.IS_ENABLED)
					{
						// Among unused generators, an enabled U4 stays active when the recording
						// uses it as a DC supply, and its worksheet is reset only when resetU4 is
						// set. Every other unused generator becomes inactive.
						if (gen.NAME.Equals("U4") && (rptTest.MachineConfig.U4Config == Report.MachineConfig.U4_USAGE.DC_Supply))
						{
							if (resetU4)
							{
								lib.ResetWorksheet(gen.NAME);
							}
							gen.ACTIVE = true;
						}
						else
						{
							gen.ACTIVE = bCtrlIsInnerview;
						}
					}
					else
					{
						gen.ACTIVE = bCtrlIsInnerview;
					}

					// Unused non-supply generators get their worksheets reset, and each worksheet
					// from 1 to the state count is selected in turn. Worksheet 1 is left selected.
					if (!bCtrlIsInnerview && !gen.IS_SUPPLY)
					{
						lib.ResetWorksheet(gen.NAME);

						// reset every worksheet
						for (int w = 0; w < iStates; w++)
						{
							gen.setCurrentWorksheet(false, (uint)(w + 1), true);
						}
						gen.setCurrentWorksheet(false, 1, false);
					}
				}
				else
				{
					gen.ACTIVE = bCtrlIsInnerview;
				}
			}
			progressbar.Hide();
			progressbar.Dispose();
		}

		/// <summary>
		/// Builds the target setup for each of seven named generators, starting from the state that
		/// Reg2val loads and changing it to suit the recording. With checkSetup true, every
		/// generator is compared and appended to connectionSetupList, and any mismatch makes it
		/// return false without saving anything. Otherwise every setup is saved with Save2Reg, the
		/// machine config is loaded, and the result is true.
		/// </summary>
		static private bool LoadGenMachineState(Report.Recording rptTest,
			List<GeneratorSetupCheck> connectionSetupList,
			bool checkSetup)
		{
			DeviceDatabase dbInst = DeviceDatabase.Instance;

			List<string> genList = new List<string>
			{
				"U1",
				"U2",
				"U3",
				"U4",
				"I1",
				"I2",
				"I3",
			};

			GENERATOR_SETUP connectionChangeClass = new GENERATOR_SETUP();
			List<GENERATOR_SETUP> genSetups = new List<GENERATOR_SETUP>();

			var success = true;

			bool forceU4AC = false; // ctrl if U4 should be forced to be AC supply
			bool u4SupplyType = false; // set to true if U4 should be set as AC
			bool u4SupplySpecificTime = false; // ctrl if supply should be active in test

			// A DC-supply U4 is kept out of the voltage group modes. If the test does not use it,
			// it becomes an active supply whose AC flag follows SupplyType; an Undefined type
			// leaves it false.
			if (rptTest.MachineConfig.U4Config == Report.MachineConfig.U4_USAGE.DC_Supply)
			{
				forceU4AC = true;
				
				// check supplytype
				u4SupplyType = false;
				if (rptTest.MachineConfig.SupplyType != Report.MachineConfig.SUPPLY_TYPE.Undefined)
				{
					u4SupplyType = rptTest.MachineConfig.SupplyType == Report.MachineConfig.SUPPLY_TYPE.AC;
				}
			}

			// check vgen mode
			// default
			GeneratorModeEnum vgenMode = GeneratorModeEnum.vgenInnerview;
			// Each group mode defaults to the single mode unless the recording says Serial or
			// Parallel.
			if (rptTest.MachineConfig.VoltageGenConfig == Report.MachineConfig.GENERATOR_CONFIG.Serial)
			{
				vgenMode = GeneratorModeEnum.vgenSerie;
			}
			else if (rptTest.MachineConfig.VoltageGenConfig == Report.MachineConfig.GENERATOR_CONFIG.Parallel)
			{
				vgenMode = GeneratorModeEnum.vgenParallell;
			}

			// check cgen mode			
			// default
			GeneratorModeEnum cgenMode = GeneratorModeEnum.cgenInnerview;
			if (rptTest.MachineConfig.CurrentGenConfig == Report.MachineConfig.GENERATOR_CONFIG.Serial)
			{
				cgenMode = GeneratorModeEnum.cgenSerie;
			}
			else if (rptTest.MachineConfig.CurrentGenConfig == Report.MachineConfig.GENERATOR_CONFIG.Parallel)
			{
				cgenMode = GeneratorModeEnum.cgenParallell;
			}

			// Only the first state decides which generators the test uses, so the recording needs
			// at least one state.
			Report.Generator_Settings genSettings = rptTest.Settings.States[0].Generators;
			bool innerview = false;

			foreach (var genName in genList)
			{
				GENERATOR_SETUP nextSetup = new GENERATOR_SETUP() ;

				connectionChangeClass.Reg2val(genName); // set current generator state
				nextSetup.Reg2val(genName); // set next generator state

				innerview = false;
				// check if generator should be active in the test
				for (int i = 0; i < genSettings.Count; i++)
				{
					// generator found
					if (genSettings[i].Name.Equals(genName))
					{
						innerview = true;
						break;
					}
				}

				// generator was not found in the test
				if (innerview == false)
				{
					if ((forceU4AC == true && nextSetup.nameId.Equals("U4")))
					{
						nextSetup.mode = GeneratorModeEnum.vgenInnerview;
						nextSetup.isSupply = true;
						nextSetup.isAc = u4SupplyType;
						nextSetup.connectedDevices = 0; // U4 only supply, not compatible
						nextSetup.isActive = true;
					}
					else
					{
						nextSetup.isActive = false;
					}
				}
				// generator was found in the test
				else
				{
					// unset supply generator
					if (nextSetup.nameId.Equals("U4"))
					{
						nextSetup.isSupply = false;
					}
					
					nextSetup.isActive = true;
					nextSetup.isEnabled = 1;
				}

				// connectedDevices is cleared for every generator. It is set again only for a
				// parallel current group (3) and a serial voltage group (3 when U4 is forced as a
				// supply, else 4).
				nextSetup.connectedDevices = 0;
				// cgens
				if (nextSetup.deviceType == 2)
				{
					// single
					if (cgenMode == GeneratorModeEnum.cgenInnerview)
					{
						nextSetup.mode = GeneratorModeEnum.cgenInnerview;
					}
					// serial
					else if (cgenMode == GeneratorModeEnum.cgenSerie)
					{
						nextSetup.isActive = true;
						nextSetup.isEnabled = 1;
						if (nextSetup.canBeMaster == 1)
						{
							nextSetup.mode = GeneratorModeEnum.cgenSerie;
						}
						else
						{
							nextSetup.mode = GeneratorModeEnum.cgenSerieSlave;
						}
					}
					// parallel
					else
					{
						nextSetup.connectedDevices = 3;
						nextSetup.isActive = true;
						nextSetup.isEnabled = 1;
						if (nextSetup.canBeMaster == 1)
						{
							nextSetup.mode = GeneratorModeEnum.cgenParallell;
						}
						else
						{
							nextSetup.mode = GeneratorModeEnum.cgenParallellSlave;
						}
					}
				}

				// vgens
				if (nextSetup.deviceType == 1)
				{
					// U4 not supported
					if ((!nextSetup.nameId.Equals("U4")) || forceU4AC == false)
					{
						// single
						if (vgenMode == GeneratorModeEnum.vgenInnerview)
						{
							nextSetup.mode = GeneratorModeEnum.vgenInnerview;
						}
						// serial
						else if (vgenMode == GeneratorModeEnum.vgenSerie)
						{
							nextSetup.isActive = true;
							nextSetup.isEnabled = 1;
							if (nextSetup.canBeMaster == 1)
							{
								nextSetup.mode = GeneratorModeEnum.vgenSerie;
							}
							else
							{
								nextSetup.mode = GeneratorModeEnum.vgenSerieSlave;
							}

							if (forceU4AC)
							{
								nextSetup.connectedDevices = 3;
							}
							else
							{
								nextSetup.connectedDevices = 4;
							}
						}
						// parallel
						else
						{
							nextSetup.isActive = true;
							nextSetup.isEnabled = 1;
							if (nextSetup.canBeMaster == 1)
							{
								nextSetup.mode = GeneratorModeEnum.vgenParallell;
							}
							else
							{
								nextSetup.mode = GeneratorModeEnum.vgenParallellSlave;
							}
						}
					}
				}

				genSetups.Add(nextSetup);

				// A mismatch clears success, but the loop goes on, so every generator is still
				// compared and listed for the dialog.
				if (checkSetup && !CheckConnectionSetup(connectionChangeClass, nextSetup, connectionSetupList))
				{
					success = false;
				}
				else
				{
					nextSetup.isEnabled = connectionChangeClass.isEnabled;
				}
			}

			if (success)
			{
				foreach (GENERATOR_SETUP item in genSetups)
				{
					item.Save2Reg(item.nameId);
				}
				Utilities.LoadMachineConfig(rptTest);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Setups match when mode, supply flag and enabled value are equal, plus the AC flag when
		/// the current setup is a supply. For example, a supply switching from AC to DC in the same
		/// mode is a mismatch. Each call appends both sides to the list whether or not they match,
		/// and doResetU4Supply and the dialog read that list.
		/// </summary>
		private static bool CheckConnectionSetup(
			GENERATOR_SETUP currentSetup,
			GENERATOR_SETUP nextSetup,
			List<GeneratorSetupCheck> connectionSetupList)
		{
			bool bRetVal = true;

			// first check if setup should be updated
			bRetVal = currentSetup.mode == nextSetup.mode &&
				currentSetup.isSupply == nextSetup.isSupply &&
				currentSetup.isEnabled == nextSetup.isEnabled;

			if (bRetVal && currentSetup.isSupply)
			{
				bRetVal = currentSetup.isAc == nextSetup.isAc;
			}

			// Add to list to be able to check which generators have been changed
			GeneratorSetupCheck setupInfo = new GeneratorSetupCheck()
			{
				NameId = nextSetup.nameId,
				ModeCurrent = currentSetup.mode,
				ModeNext = nextSetup.mode,
				IsEnabledCurrent = currentSetup.isEnabled == 0 ? false : true,
				IsEnabledNext = nextSetup.isEnabled == 0 ? false : true,
				IsSupplyCurrent = currentSetup.isSupply,
				IsSupplyNext = nextSetup.isSupply,
				IsACNext = nextSetup.isAc,
				IsACCurrent = currentSetup.isAc
			};
			connectionSetupList.Add(setupInfo);

			return bRetVal;
		}
	}
}
