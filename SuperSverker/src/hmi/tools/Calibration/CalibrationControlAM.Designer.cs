using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using Languages;
using SuperSverker;

namespace SuperSverker.hmi.tools.Calibration
{
	public class CalibrationControlAM : UserControl
	{
		public delegate void RESTART();

		private const int MEASUREMENTS_TO_READ = 9;

		private const uint MAX_NO_CALIBRATIONS = 2u;

		private const Keys KEY_KNOB_FAST_INCREASE = (Keys)146;

		private const Keys KEY_KNOB_FAST_DECREASE = (Keys)147;

		private IO_AM_CalibrationData data;

		private string serialNumber;

		public SverkerCalibrationForm parent;

		public int currentTest;

		private bool getDMMValue;

		public bool measureCallBackRespons;

		private KeyEventHandler keyDownEvent;

		public TabPage currentTab;

		public bool TestRunning;

		public Thread measureThreadDMM;

		public int measureThreadDMM_ID;

		private CalibrationData.CALIBRATION_STATE CalibrationState;

		private bool isCalibration;

		private bool ContinueTest = true;

		private uint CalibrationCounter = 1u;

		private int listIndexCalibrationList;

		private List<IO_AM_CalibrationData.MEASURE_TYPE> calibrationList = new List<IO_AM_CalibrationData.MEASURE_TYPE>();

		private Point panelAfterDefaultLocation;

		public SessionCal session;

		private RESTART restart;

		private IContainer components;

		private Panel panel1;

		private Label labelControlName;

		private Label labelSerialNumber;

		private Label labelSerialNumHeader;

		private Label labelSverker;

		private Label labelAllowedError;

		private Label labelLastCalibDateHeader;

		private Label labelLastCalibDate;

		public Panel panelManually;

		private Label labelManually;

		public Panel panelBeforeCal_1;

		private Label labelRange2Before;

		private Label labelRange1Before;

		private Label labelAMBef;

		private Label labelBeforeCal;

		public Panel panelBeforeCal;

		private Label labelErr10VNegBef;

		private Label labelMeas10VNegBef;

		private Label labelSet10VNegBef;

		private Label labelErr10VPosBef;

		private Label labelMeas10VPosBef;

		private Label labelSet10VPosBef;

		private Label labelErr1VNegBef;

		private Label labelMeas1VNegBef;

		private Label labelSet1VNegBef;

		private Label labelErr1VPosBef;

		private Label labelMeas1VPosBef;

		private Label labelSet1VPosBef;

		private Label labelErrNegBef;

		private Label labelMeasureNegBef;

		private Label labelSetNegBef;

		private Label labelErrPosBef;

		private Label labelMeasurePosBef;

		private Label labelSetPosBef;

		private Button buttonNext1;

		public Panel panelAfter_1;

		public Panel panelAfter;

		private Label labelSet1VPosCal;

		private Label labelMeas1VPosCal;

		private Label labelErr1VPosCal;

		private Label labelSet1VNegCal;

		private Label labelMeas1VNegCal;

		private Label labelErr1VNegCal;

		private Label labelSet10VPosCal;

		private Label labelMeas10VPosCal;

		private Label labelErr10VPosCal;

		private Label labelSet10VNegCal;

		private Label labelMeas10VNegCal;

		private Label labelErr10VNegCal;

		private Label labelErrNegAft;

		private Label labelMeasureNegAft;

		private Label labelSetNegAft;

		private Label labelErrPosAft;

		private Label labelMeasurePosAft;

		private Label labelSetPosAft;

		private Label labelRange2After;

		private Label labelRange1After;

		private Label labelAMAft;

		private Label labelAfterCal;

		public TextBox textBoxManualValue;

		public Control[] labelGenerate = new Control[8];

		public Control[] labelMeasured = new Control[8];

		public Control[] labelError = new Control[8];

		public Color ERROR_COLOR_AM = Color.Pink;

		public Color OK_COLOR_AM = Color.Lime;

		public Color ONGOING_COLOR_AM = Color.Orange;

		public Color PERFORMED_COLOR_AM = Color.Yellow;

		public Color CLEARED_COLOR_AM = Color.White;

		public CalibrationControlAM(SverkerCalibrationForm Parent, SessionCal Session, TabPage tabPage)
		{
			currentTab = tabPage;
			parent = Parent;
			session = Session;
			InitializeComponent();
			InitStrings();
			panelAfterDefaultLocation = new Point(panelAfter_1.Location.X, panelAfter_1.Location.Y);
			foreach (Control control in panelBeforeCal.Controls)
			{
				if (control is Label && control.Tag != null)
				{
					int tag = Convert.ToInt32(control.Tag);
					int part = tag % 3;
					int range = tag / 3;
					if (part == 0)
					{
						labelGenerate[range] = control;
					}
					else if (part == 1)
					{
						labelMeasured.SetValue(control, range);
					}
					else
					{
						labelError.SetValue(control, range);
					}
				}
			}
			foreach (Control control in panelAfter.Controls)
			{
				if (control is Label && control.Tag != null)
				{
					int tag = Convert.ToInt32(control.Tag);
					int part = tag % 3;
					int range = tag / 3;
					if (part == 0)
					{
						labelGenerate[range] = control;
					}
					else if (part == 1)
					{
						labelMeasured.SetValue(control, range);
					}
					else
					{
						labelError.SetValue(control, range);
					}
				}
			}
			panelBeforeCal_1.Visible = true;
			panelAfter_1.Visible = true;
		}

		private void InitStrings()
		{
			labelSerialNumHeader.Text = Translate.T("Serial no:");
			labelLastCalibDateHeader.Text = Translate.T("Last calibrated:");
			labelBeforeCal.Text = Translate.T("Before:");
			labelAfterCal.Text = Translate.T("After:");
			labelAMBef.Text = Translate.T("Amperemeter");
			labelAMAft.Text = Translate.T("Amperemeter");
			labelSetPosBef.Text = Translate.T("Set") + " +";
			labelMeasurePosBef.Text = Translate.T("Meas") + " +";
			labelErrPosBef.Text = Translate.T("Dev") + " %";
			labelSetNegBef.Text = Translate.T("Set") + " -";
			labelMeasureNegBef.Text = Translate.T("Meas") + " -";
			labelErrNegBef.Text = Translate.T("Dev") + " %";
			labelSetPosAft.Text = Translate.T("Set") + " +";
			labelMeasurePosAft.Text = Translate.T("Meas") + " +";
			labelErrPosAft.Text = Translate.T("Dev") + " %";
			labelSetNegAft.Text = Translate.T("Set") + " -";
			labelMeasureNegAft.Text = Translate.T("Meas") + " -";
			labelErrNegAft.Text = Translate.T("Dev") + " %";
			labelManually.Text = Translate.T("Enter measured value") + " (A):";
		}

		public void StopTestSession()
		{
			if (session != null)
			{
				session.StopTestSession();
			}
		}

		public void CloseCtrl()
		{
			TestRunning = false;
			data.deactivateGeneration();
			STOP_MEASUREMENT_THREAD = true;
			if (measureThreadDMM != null)
			{
				ThreadRegistartion.UnregisterThread(measureThreadDMM_ID);
				measureThreadDMM.Abort();
				measureThreadDMM.Join();
				measureThreadDMM = null;
			}
			Thread.Sleep(1000);
			if (keyDownEvent != null)
			{
				textBoxManualValue.KeyDown -= keyDownEvent;
			}
			keyDownEvent = null;
			StopTestSession();
		}

		public void RestartTest()
		{
			if (InvokeRequired)
			{
				restart = RestartTest;
				Invoke(restart);
			}
			else
			{
				if (session != null)
				{
					session.StopTestSession();
				}
				STOP_MEASUREMENT_THREAD = true;
				if (parent.theDMM.CONNECTED && measureThreadDMM != null)
				{
					ThreadRegistartion.UnregisterThread(measureThreadDMM_ID);
					measureThreadDMM.Abort();
					measureThreadDMM.Join();
					measureThreadDMM = null;
				}
				panelManually.Enabled = false;
				parent.RestartTest(false);
			}
		}

		private void buttonNext1_Click(object sender, EventArgs e)
		{
			buttonNext1Click();
		}

		private void buttonNext1Click()
		{
			buttonNext1.Enabled = false;
			Refresh();
			Thread.Sleep(100);
			int value = 0;
			try
			{
				value = Convert.ToInt32(Convert.ToDouble(textBoxManualValue.Text) * 1000000.0);
			}
			catch
			{
				textBoxManualValue.Focus();
				textBoxManualValue.SelectAll();
				buttonNext1.Enabled = true;
				Refresh();
				return;
			}
			measureCallBackRespons = true;
			measureCallback(0, value);
			if (!measureCallBackRespons)
			{
				MsgBox.Show(Translate.T("Illegal measured value") + "\n" + Translate.T("Check connections"), Translate.T("Measurement Error"));
			}
			textBoxManualValue.Focus();
			textBoxManualValue.SelectAll();
			Refresh();
			Thread.Sleep(1000);
			buttonNext1.Enabled = true;
			Refresh();
		}

		public void InitializeData(CalibrationData Data, string SerialNumber)
		{
			data = (IO_AM_CalibrationData)Data;
			data.mainForm = parent;
			session.InitSession(data);
			labelControlName.Text = ((Data is IO_AM_LowRange_CalibrationData) ? Translate.T("AM-Low") : Translate.T("AM-HI"));
			CalibrationState = CalibrationData.CALIBRATION_STATE.STATE_READ;
			ChangeBackgroundColors();
			labelRange1Before.Text = data.RANGE_1_LABEL;
			labelRange1After.Text = data.RANGE_1_LABEL;
			labelRange2Before.Text = data.RANGE_2_LABEL;
			labelRange2After.Text = data.RANGE_2_LABEL;
			labelAllowedError.Text = data.errString;
			if (!data.STORED)
			{
				if (session != null)
				{
					session.StopTestSession();
				}
				currentTest = 0;
				data.CURRENT_TEST = currentTest;
				data.Initialize();
				serialNumber = SerialNumber;
				labelLastCalibDate.Text = Data.CALDATE_STRING;
				labelSerialNumber.Text = serialNumber;
				InitializeForMeasurement();
			}
			else
			{
				InitializeMeasurementData();
			}
		}

		private void doMeasure(bool automaticTest)
		{
			startMeasurement(automaticTest);
			GET_DMM_VALUE = automaticTest;
		}

		private void InitializeForMeasurement()
		{
			isCalibration = false;
			if (calibrationList.Count() > 0)
			{
				calibrationList.Clear();
			}
			listIndexCalibrationList = 0;
			for (int i = 0; i < 8; i++)
			{
				data.CURRENT_TEST = i;
				labelGenerate[i].Text = data.INITIAL_VALUE_TO_DISPLAY;
				labelGenerate[i].BackColor = CLEARED_COLOR_AM;
				labelMeasured[i].Text = "";
				labelMeasured[i].BackColor = CLEARED_COLOR_AM;
				labelError[i].Text = "";
				labelError[i].BackColor = CLEARED_COLOR_AM;
			}
			currentTest = 0;
			data.CURRENT_TEST = currentTest;
			data.deactivateGeneration();
		}

		public void DisplayConnectionImage()
		{
			data.SetRange();
			data.DisplayConnectionImage(this, parent.theDMM.CONNECTED);
			Refresh();
		}

		public bool StartMeasurement()
		{
			TestRunning = true;
			bool result = true;
			bool autoTest = false;
			if (session != null)
			{
				session.StartTestSession("", "");
			}
			Refresh();
			data.Generate();
			labelGenerate[currentTest].BackColor = ONGOING_COLOR_AM;
			Thread.Sleep(200);
			if (parent.theDMM.CONNECTED)
			{
				WriteReadMsg("");
				int i = 0;
				string measure;
				while ((measure = WriteReadMsg("CONF:CURR:DC")) == null && i++ <= 10)
				{
					Thread.Sleep(500);
				}
				if (measure != null)
				{
					autoTest = true;
				}
				else
				{
					MsgBox.Show(Translate.T("Configuration of measurement device failed"), Translate.T("ERROR"));
					data.deactivateGeneration();
					autoTest = false;
					result = false;
					TestRunning = false;
				}
			}
			doMeasure(autoTest);
			return result;
		}

		private void InitializeMeasurementData()
		{
			for (int i = 0; i < 8; i++)
			{
				labelGenerate[i].Text = Math.Round((double)data.DMM_MeasuredValues[i] / 1000000.0, 3).ToString("F3");
				labelMeasured[i].Text = Math.Round((double)data.AM_MeasuredValues[i] / 1000000.0, 3).ToString("F3");
				labelError[i].Text = data.CalculatedError[i].ToString("F3");
			}
			data.deactivateGeneration();
			enableManualMode(enable: false);
			if (parent.theDMM.CONNECTED)
			{
				STOP_MEASUREMENT_THREAD = true;
			}
		}

		public bool STOP_MEASUREMENT_THREAD
		{
			set
			{
				ContinueTest = false;
			}
		}

		public bool GET_DMM_VALUE
		{
			set
			{
				getDMMValue = value;
			}
		}

		private void startMeasurement(bool autoTest)
		{
			ContinueTest = true;
			GET_DMM_VALUE = false;
			if (autoTest)
			{
				measureThreadDMM = new Thread(thread_MeasureDMM);
				measureThreadDMM_ID = measureThreadDMM.ManagedThreadId;
				measureThreadDMM.Start();
				ThreadRegistartion.RegisterThread(measureThreadDMM_ID, "measureThreadDMM_AM");
			}
		}

		private void thread_MeasureDMM()
		{
			bool ErrorInMeasurement = false;
			short errorCount = 0;
			while (ContinueTest)
			{
				if (getDMMValue)
				{
					long val = 0L;
					int value = 0;
					int maxVal = int.MinValue;
					int minVal = int.MaxValue;
					GET_DMM_VALUE = false;
					Thread.Sleep(2000);
					int noOfMeasurements = 0;
					short nDmmErrors = 0;
					while (noOfMeasurements < 9)
					{
						if (!ContinueTest)
						{
							break;
						}
						if (measure(out value))
						{
							maxVal = ((value > maxVal) ? value : maxVal);
							minVal = ((value < minVal) ? value : minVal);
							val += value;
							noOfMeasurements++;
							nDmmErrors = 0;
						}
						else if (++nDmmErrors > 5)
						{
							maxVal = 0;
							minVal = 0;
							val = 0L;
							break;
						}
					}
					if (!ContinueTest)
					{
						break;
					}
					val -= maxVal + minVal;
					value = Convert.ToInt32(val / 7);
					measureCallBackRespons = true;
					measureCallback(0, value);
					if (measureCallBackRespons)
					{
						errorCount = 0;
					}
					else if (errorCount++ > 2)
					{
						ErrorInMeasurement = true;
						ContinueTest = false;
						break;
					}
				}
				Thread.Sleep(50);
			}
			if (ErrorInMeasurement)
			{
				data.deactivateGeneration();
				MsgBox.Show(Translate.T("Illegal measured value") + "\n" + Translate.T("Check connections"), Translate.T("Measurement Error"));
				RestartTest();
			}
			ThreadRegistartion.UnregisterThread(measureThreadDMM_ID);
		}

		public string WriteReadMsg(string message)
		{
			int sleepTime = 700;
			string response = null;
			if (parent.theDMM.Write(message) == COM_RESPONSE.OK)
			{
				Thread.Sleep(sleepTime);
				if (parent.theDMM.Read(out response) != COM_RESPONSE.OK)
				{
					response = null;
				}
				else if (parent.theDMM.ParseMessage(response, message) == null)
				{
					parent.theDMM.Write("");
					response = null;
					parent.theDMM.Read(out response);
					response = null;
				}
			}
			return response;
		}

		private bool measure(out int value)
		{
			int sleepTime = 10;
			bool result = false;
			value = 0;
			string message = "READ?";
			string response = null;
			Thread.Sleep(sleepTime);
			message = "READ?";
			response = null;
			if ((response = WriteReadMsg(message)) == null)
			{
				response = null;
			}
			else
			{
				Thread.Sleep(sleepTime);
				string measurement = parent.theDMM.ParseResponse(response, message);
				if (measurement == null)
				{
					parent.theDMM.Write("");
				}
				else
				{
					try
					{
						double meas = Convert.ToDouble(measurement);
						value = Convert.ToInt32(Math.Round(meas, 6) * 1000000.0);
						result = true;
					}
					catch
					{
						parent.theDMM.Write("");
					}
				}
			}
			return result;
		}

		private void ChangeDisplay(bool displayBoth)
		{
			if (!parent.theDMM.CONNECTED)
			{
				if (displayBoth)
				{
					panelBeforeCal_1.Visible = true;
					panelAfter_1.Location = new Point(panelAfterDefaultLocation.X, panelAfterDefaultLocation.Y);
					panelAfter_1.Visible = true;
					panelManually.Visible = false;
				}
				else
				{
					if (currentTest == 0 || currentTest == 2)
					{
						if (!panelBeforeCal_1.Visible)
						{
							panelBeforeCal_1.Visible = true;
							panelAfter_1.Visible = false;
						}
					}
					else if ((currentTest == 4 || currentTest == 6) && !panelAfter_1.Visible)
					{
						panelAfter_1.Location = new Point(panelBeforeCal_1.Location.X, panelBeforeCal_1.Location.Y);
						panelBeforeCal_1.Visible = false;
						panelAfter_1.Visible = true;
					}
					textBoxManualValue.Text = data.GetManuallValueToDisplay();
					textBoxManualValue.Focus();
					textBoxManualValue.SelectAll();
				}
			}
		}

		private void displayMeanValue(int value)
		{
			labelMeasured[currentTest].Text = Math.Round((double)value / 1000000.0, 4).ToString("F4");
			labelMeasured[currentTest].BackColor = PERFORMED_COLOR_AM;
		}

		private void measureCallback(int Cmd, int valueIn_myA)
		{
			if (Cmd != 0)
			{
				return;
			}
			bool withinLimits = data.ValueWhithinLimits(valueIn_myA);
			if (!withinLimits)
			{
				measureCallBackRespons = false;
			}
			this.InvokeIfRequired(delegate
			{
				DMM_Value(valueIn_myA);
			});

			int AM_valueIn_myA = getAmperemeterValue();
			if (!data.ReadValueWhithinLimits(AM_valueIn_myA))
			{
				measureCallBackRespons = false;
			}
			this.InvokeIfRequired(delegate
			{
				displayMeanValue(AM_valueIn_myA);
			});
			int diff = 0;
			if (!checkValue(valueIn_myA, out diff))
			{
				valueIn_myA = adjustGenerateOutPut(data.VALUE_TO_SET, diff);
				data.ValuesToGenerate[currentTest] = valueIn_myA;
				data.CURRENT_TEST = currentTest;
				data.SetRange();
				data.Generate();
				GET_DMM_VALUE = true;
			}
			else
			{
				if (measureCallBackRespons)
				{
					data.DMM_MeasuredValues[currentTest] = valueIn_myA;
					EndOfCalibrateRange(AM_valueIn_myA);
					SetupNextCalibrationRange();
					return;
				}

				GET_DMM_VALUE = true;
			}
		}

		private void EndOfCalibrateRange(int value)
		{
			data.AM_MeasuredValues[currentTest] = value;
			double error = data.calculateError(value);
			double deviation = data.CalculateDeviation();
			double allowedDeviation = data.AcceptedDeviation[(int)data.RANGE];
			bool passed = deviation <= allowedDeviation;
			Color backColor_LabelError = passed ? OK_COLOR_AM : ERROR_COLOR_AM;
			if (!isCalibration || (isCalibration && CalibrationState.Equals(CalibrationData.CALIBRATION_STATE.STATE_READ)))
			{
				data.PassFail[currentTest] = passed;
			}
			this.InvokeIfRequired(delegate
			{
				labelGenerate[currentTest].BackColor = PERFORMED_COLOR_AM;
				labelMeasured[currentTest].Text = Math.Round((double)value / 1000000.0, 4).ToString("F4");
				labelMeasured[currentTest].BackColor = PERFORMED_COLOR_AM;
				labelError[currentTest].Text = error.ToString("F4");
				labelError[currentTest].BackColor = backColor_LabelError;
			});
			if (isLastTestOfOneRange_BeforeCal())
			{
				this.InvokeIfRequired(delegate
				{
					copyDataToAfterCal();
				});
			}
			if (!passed && !data.IS_CALIBRATION_AFTER && !isCalibration)
			{
				data.RESULT_OK = false;
				calibrationList.Add((IO_AM_CalibrationData.MEASURE_TYPE)currentTest);
			}
			if (isCalibration && CalibrationState.Equals(CalibrationData.CALIBRATION_STATE.STATE_CALIBRATE) && isTimeToWriteMeanValue())
			{
				int dmmValue = data.DMM_MeasuredValues[currentTest];
				if (!data.WriteMeanValue(data.NAME, dmmValue))
				{
					MsgBox.Show(Translate.T("Failed to write mean value"), Translate.T("ERROR"));
				}
			}
		}

		private void copyDataToAfterCal()
		{
			bool resultAfterCalibration = data.PassFail[currentTest] && data.PassFail[currentTest - 1];
			int toTest = getRangeAfterCalFromBeforeCalRange();
			int fromTest = toTest - 1;
			data.DMM_MeasuredValues[fromTest] = data.DMM_MeasuredValues[currentTest - 1];
			data.DMM_MeasuredValues[toTest] = data.DMM_MeasuredValues[currentTest];
			data.ValuesToGenerate[fromTest] = data.ValuesToGenerate[currentTest - 1];
			data.ValuesToGenerate[toTest] = data.ValuesToGenerate[currentTest];
			data.AM_MeasuredValues[fromTest] = data.AM_MeasuredValues[currentTest - 1];
			data.AM_MeasuredValues[toTest] = data.AM_MeasuredValues[currentTest];
			data.CalculatedError[fromTest] = data.CalculatedError[currentTest - 1];
			data.CalculatedError[toTest] = data.CalculatedError[currentTest];
			data.PassFail[fromTest] = data.PassFail[currentTest - 1];
			data.PassFail[toTest] = data.PassFail[currentTest];
			labelGenerate[fromTest].Text = Math.Round((double)data.DMM_MeasuredValues[fromTest] / 1000000.0, 4).ToString("F4");
			labelMeasured[fromTest].Text = Math.Round((double)data.AM_MeasuredValues[fromTest] / 1000000.0, 4).ToString("F4");
			labelError[fromTest].Text = data.CalculatedError[fromTest].ToString("F4");
			labelGenerate[toTest].Text = Math.Round((double)data.DMM_MeasuredValues[toTest] / 1000000.0, 4).ToString("F4");
			labelMeasured[toTest].Text = Math.Round((double)data.AM_MeasuredValues[toTest] / 1000000.0, 4).ToString("F4");
			labelError[toTest].Text = data.CalculatedError[toTest].ToString("F4");
			labelGenerate[fromTest].BackColor = PERFORMED_COLOR_AM;
			labelMeasured[fromTest].BackColor = PERFORMED_COLOR_AM;
			labelGenerate[toTest].BackColor = PERFORMED_COLOR_AM;
			labelMeasured[toTest].BackColor = PERFORMED_COLOR_AM;
			if (resultAfterCalibration)
			{
				labelError[fromTest].BackColor = OK_COLOR_AM;
				labelError[toTest].BackColor = OK_COLOR_AM;
			}
			else
			{
				labelError[fromTest].BackColor = ERROR_COLOR_AM;
				labelError[toTest].BackColor = ERROR_COLOR_AM;
			}
		}

		private int getRangeAfterCalFromBeforeCalRange()
		{
			switch (currentTest)
			{
			case 1:
				return 5;
			case 3:
				return 7;
			default:
				return 0;
			}
		}

		private bool isLastTestOfOneRange_BeforeCal()
		{
			return currentTest == 1 || currentTest == 3;
		}

		private void SetupNextCalibrationRange()
		{
			bool isLastTest;
			if (!isCalibration)
			{
				isLastTest = currentTest >= 3;
			}
			else
			{
				isLastTest = IsLastTestCalibration();
			}
			if (!isLastTest)
			{
				if (!isCalibration)
				{
					currentTest++;
				}
				else
				{
					currentTest = SetNextCalibrationTestAndState();
				}
				SetInitialGeneratorValue(currentTest);
				data.CURRENT_TEST = currentTest;
				data.SetRange();
				data.Generate();
				Thread.Sleep(300);
				ChangeDisplay(displayBoth: false);
				this.InvokeIfRequired(delegate
				{
					labelGenerate[currentTest].BackColor = ONGOING_COLOR_AM;
				});
				GET_DMM_VALUE = true;
			}
			else
			{
				if (!isCalibration && calibrationList.Count > 0)
				{
					listIndexCalibrationList = 0;
					isCalibration = true;
					CalibrationState = CalibrationData.CALIBRATION_STATE.STATE_CALIBRATE;
					CalibrationCounter = 1u;
					ChangeBackgroundColors();
					calibrationList = setupCalibrationList();
					setupCalibrationData();
					currentTest = (int)calibrationList.ElementAt(listIndexCalibrationList++);
					SetInitialGeneratorValue(currentTest);
					data.CURRENT_TEST = currentTest;
					data.SetRange();
					data.Generate();
					Thread.Sleep(300);
					ChangeDisplay(displayBoth: false);
					this.InvokeIfRequired(delegate
					{
						labelGenerate[currentTest].BackColor = ONGOING_COLOR_AM;
					});
					GET_DMM_VALUE = true;
					return;
				}
				ChangeDisplay(displayBoth: true);
				data.deactivateGeneration();
				Thread.Sleep(500);
				if (session != null)
				{
					session.StopTestSession();
				}
				if (isCalibration && CalibrationState.Equals(CalibrationData.CALIBRATION_STATE.STATE_READ) && isTimeToStoreResults() && !data.Store(true))
				{
					MsgBox.Show(Translate.T("Failed to Store calibration data"), Translate.T("ERROR"));
				}
				if (!data.STORED && data.RESULT_OK && !data.Store(true))
				{
					return;
				}
				if (data.STORED || data.RESULT_OK)
				{
					data.TEST_READY = true;
					data.STORED = true;
					data.GetCalibrationDateTime();
					this.InvokeIfRequired(delegate
					{
						labelLastCalibDate.Text = data.CALDATE_STRING;
						parent.CalibrationStored();
						parent.SET_PASS_FAIL(data.PASSED, currentTab);
					});
				}
			}
		}

		private void ChangeBackgroundColors()
		{
			if (CalibrationState.Equals(CalibrationData.CALIBRATION_STATE.STATE_CALIBRATE))
			{
				CLEARED_COLOR_AM = data.CLEARED_COLOR_CALIBRATION;
				ERROR_COLOR_AM = data.ERROR_COLOR_CALIBRATION;
				OK_COLOR_AM = data.OK_COLOR_CALIBRATION;
				ONGOING_COLOR_AM = data.ONGOING_COLOR_CALIBRATION;
				PERFORMED_COLOR_AM = data.PERFORMED_COLOR_CALIBRATION;
			}
			else
			{
				CLEARED_COLOR_AM = data.CLEARED_COLOR;
				ERROR_COLOR_AM = data.ERROR_COLOR;
				OK_COLOR_AM = data.OK_COLOR;
				ONGOING_COLOR_AM = data.ONGOING_COLOR;
				PERFORMED_COLOR_AM = data.PERFORMED_COLOR;
			}
		}

		private int SetNextCalibrationTestAndState()
		{
			int testToClear = 0;
			bool changedIndex = false;
			if (currentTest == 5 || currentTest == 7)
			{
				if (CalibrationState.Equals(CalibrationData.CALIBRATION_STATE.STATE_CALIBRATE))
				{
					CalibrationState = CalibrationData.CALIBRATION_STATE.STATE_READ;
					if (listIndexCalibrationList >= 2)
					{
						listIndexCalibrationList -= 2;
						changedIndex = true;
					}
					else
					{
						MsgBox.Show("Illegal calibration list index", "ERROR");
					}
				}
				else
				{
					if (CalibrationCounter < MAX_NO_CALIBRATIONS)
					{
						if (data.CALIBRATION_PASSED)
						{
							CalibrationCounter = 1u;
						}
						else
						{
							CalibrationCounter++;
							if (listIndexCalibrationList >= 2)
							{
								listIndexCalibrationList -= 2;
								changedIndex = true;
							}
							else
							{
								MsgBox.Show("Illegal calibration list index", "ERROR");
							}
						}
					}
					else
					{
						CalibrationCounter = 1u;
					}
					CalibrationState = CalibrationData.CALIBRATION_STATE.STATE_CALIBRATE;
				}
				ChangeBackgroundColors();
			}
			if (changedIndex)
			{
				testToClear = (int)calibrationList.ElementAt(listIndexCalibrationList);
				this.InvokeIfRequired(delegate
				{
					ClearField(testToClear);
					ClearField(testToClear + 1);
					labelGenerate[testToClear].BackColor = ONGOING_COLOR_AM;
				});
			}
			return (int)calibrationList.ElementAt(listIndexCalibrationList++);
		}

		private void ClearField(int field)
		{
			labelGenerate[field].BackColor = CLEARED_COLOR_AM;
			labelMeasured[field].Text = "";
			labelMeasured[field].BackColor = CLEARED_COLOR_AM;
			labelError[field].Text = "";
			labelError[field].BackColor = CLEARED_COLOR_AM;
		}

		private bool IsLastTestCalibration()
		{
			if (CalibrationState.Equals(CalibrationData.CALIBRATION_STATE.STATE_CALIBRATE))
			{
				return false;
			}
			if (CalibrationCounter < MAX_NO_CALIBRATIONS && !data.CALIBRATION_PASSED)
			{
				return false;
			}
			return listIndexCalibrationList >= calibrationList.Count();
		}

		private bool isTimeToWriteMeanValue()
		{
			bool result = false;
			if (isCalibration)
			{
				byte b;
				if (currentTest != 4 && currentTest != 5 && currentTest != 6)
				{
					b = ((currentTest == 7) ? ((byte)1) : ((byte)0));
				}
				else
				{
					b = 1;
				}
				result = (b != 0);
			}
			return result;
		}

		private bool isTimeToStoreResults()
		{
			bool result = false;
			if (isCalibration)
			{
				if (calibrationList.Contains(IO_AM_CalibrationData.MEASURE_TYPE.RANGE_2_NEG_AFT))
				{
					result = ((byte)((currentTest == 7) ? 1 : 0) != 0);
				}
				else if (calibrationList.Contains(IO_AM_CalibrationData.MEASURE_TYPE.RANGE_1_NEG_AFT))
				{
					result = ((byte)((currentTest == 5) ? 1 : 0) != 0);
				}
			}
			return result;
		}

		private void SetInitialGeneratorValue(int test)
		{
			switch (test)
			{
			case 1:
				data.ValuesToGenerate[test] = -1 * data.ValuesToGenerate[0];
				break;
			case 3:
				data.ValuesToGenerate[test] = -1 * data.ValuesToGenerate[2];
				break;
			case 4:
				data.ValuesToGenerate[test] = data.ValuesToGenerate[0];
				break;
			case 5:
				data.ValuesToGenerate[test] = data.ValuesToGenerate[1];
				break;
			case 6:
				data.ValuesToGenerate[test] = data.ValuesToGenerate[2];
				break;
			case 7:
				data.ValuesToGenerate[test] = data.ValuesToGenerate[3];
				break;
			}
		}

		private int getAmperemeterValue()
		{
			long val = 0L;
			int value = 0;
			int maxVal = int.MinValue;
			int minVal = int.MaxValue;
			int noOfMeasurements = 0;
			int noOfReadAttempts = 0;
			while (noOfMeasurements < MEASUREMENTS_TO_READ)
			{
				if (!ContinueTest)
				{
					return 0;
				}
				value = 0;
				if (data.ReadMeanValue(data.NAME, out value))
				{
					maxVal = ((value > maxVal) ? value : maxVal);
					minVal = ((value < minVal) ? value : minVal);
					val += value;
					noOfMeasurements++;
				}
				if (noOfReadAttempts++ > 100)
				{
					if (noOfMeasurements != 0)
					{
						break;
					}
					return 0;
				}
			}
			if (noOfMeasurements > 8)
			{
				val -= maxVal + minVal;
				noOfMeasurements -= 2;
			}
			try
			{
				if (noOfMeasurements > 0)
				{
					value = Convert.ToInt32(val / noOfMeasurements);
				}
			}
			catch
			{
				value = 0;
			}
			return value;
		}

		private void cleanupWindow()
		{
			foreach (IO_AM_CalibrationData.MEASURE_TYPE item in calibrationList)
			{
				int test = (int)item;
				labelGenerate[test].Text = "";
				labelGenerate[test].BackColor = CLEARED_COLOR_AM;
				labelMeasured[test].Text = "";
				labelMeasured[test].BackColor = CLEARED_COLOR_AM;
				labelError[test].Text = "";
				labelError[test].BackColor = CLEARED_COLOR_AM;
			}
		}

		private void setupCalibrationData()
		{
			this.InvokeIfRequired(delegate
			{
				foreach (IO_AM_CalibrationData.MEASURE_TYPE item in calibrationList)
				{
					int test = (int)item;
					data.CURRENT_TEST = test;
					data.ValuesToGenerate[test] = data.INITAL_VALUE_TO_SET;
					labelGenerate[test].Text = (Convert.ToDouble(data.INITAL_VALUE_TO_SET) / 1000000.0).ToString("F3");
					labelGenerate[test].BackColor = CLEARED_COLOR_AM;
					labelMeasured[test].Text = "";
					labelMeasured[test].BackColor = CLEARED_COLOR_AM;
					labelError[test].Text = "";
					labelError[test].BackColor = CLEARED_COLOR_AM;
				}
			});
		}

		private List<IO_AM_CalibrationData.MEASURE_TYPE> setupCalibrationList()
		{
			List<IO_AM_CalibrationData.MEASURE_TYPE> list = new List<IO_AM_CalibrationData.MEASURE_TYPE>();
			if (calibrationList.Contains(IO_AM_CalibrationData.MEASURE_TYPE.RANGE_1_POS_BEF) || calibrationList.Contains(IO_AM_CalibrationData.MEASURE_TYPE.RANGE_1_NEG_BEF))
			{
				AddRange1ToList(ref list);
			}
			if (calibrationList.Contains(IO_AM_CalibrationData.MEASURE_TYPE.RANGE_2_POS_BEF) || calibrationList.Contains(IO_AM_CalibrationData.MEASURE_TYPE.RANGE_2_NEG_BEF))
			{
				AddRange2ToList(ref list);
			}
			return list;
		}

		private void AddRange1ToList(ref List<IO_AM_CalibrationData.MEASURE_TYPE> theList)
		{
			theList.Add(IO_AM_CalibrationData.MEASURE_TYPE.RANGE_1_POS_AFT);
			theList.Add(IO_AM_CalibrationData.MEASURE_TYPE.RANGE_1_NEG_AFT);
		}

		private void AddRange2ToList(ref List<IO_AM_CalibrationData.MEASURE_TYPE> theList)
		{
			theList.Add(IO_AM_CalibrationData.MEASURE_TYPE.RANGE_2_POS_AFT);
			theList.Add(IO_AM_CalibrationData.MEASURE_TYPE.RANGE_2_NEG_AFT);
		}

		private void DMM_Value(int valueInMyA)
		{
			labelGenerate[currentTest].Text = Math.Round((double)valueInMyA / 1000000.0, 4).ToString("F4");
			labelGenerate[currentTest].BackColor = ONGOING_COLOR_AM;
		}

		private int adjustGenerateOutPut(int value, int Diff)
		{
			int value_part;
			if (!data.adjustedValue(out value_part, value, Diff))
			{
				this.InvokeIfRequired(delegate
				{
					string format = "F" + data.NUMBER_OF_FORMAT_DIGITS_MANUAL_FIELD;
					string text = (Convert.ToDouble(value_part) / 1000000.0).ToString(format);
					textBoxManualValue.Text = text;
				});
			}
			return value_part;
		}

		private bool checkValue(int value, out int diff)
		{
			diff = data.INITAL_VALUE_TO_SET - value;
			if (Math.Abs(diff) > data.MAX_DIFF)
			{
				return false;
			}
			return true;
		}

		public void enableManualMode(bool enable)
		{
			panelBeforeCal_1.Visible = true;
			panelManually.Visible = enable;
			panelAfter_1.Visible = !enable;
			panelAfter_1.Location = new Point(panelAfterDefaultLocation.X, panelAfterDefaultLocation.Y);
			textBoxManualValue.Text = data.GetManuallValueToDisplay();
			if (enable)
			{
				keyDownEvent = RotationKnobEventListener;
				textBoxManualValue.KeyDown += keyDownEvent;
			}
			textBoxManualValue.Focus();
			textBoxManualValue.SelectAll();
		}

		public void Enter()
		{
			if (!parent.theDMM.CONNECTED && buttonNext1.Enabled)
			{
				buttonNext1Click();
			}
		}

		public void Increase(int speed)
		{
			if (!parent.theDMM.CONNECTED && buttonNext1.Enabled)
			{
				double value;
				if (!double.TryParse(textBoxManualValue.Text, out value))
				{
					return;
				}
				value = data.IncreaseValue(value, speed);
				string format = "F" + data.NUMBER_OF_FORMAT_DIGITS_MANUAL_FIELD;
				textBoxManualValue.Text = value.ToString(format);
			}
		}

		public void Decrease(int speed)
		{
			if (!parent.theDMM.CONNECTED && buttonNext1.Enabled)
			{
				double value;
				if (!double.TryParse(textBoxManualValue.Text, out value))
				{
					return;
				}
				value = data.DecreaseValue(value, speed);
				string format = "F" + data.NUMBER_OF_FORMAT_DIGITS_MANUAL_FIELD;
				textBoxManualValue.Text = value.ToString(format);
			}
		}

		private void RotationKnobEventListener(object sender, KeyEventArgs e)
		{
			if (!panelManually.Enabled || !panelManually.Visible)
			{
				return;
			}
			switch (e.KeyCode)
			{
			case Keys.Right:
				Increase(1);
				break;
			case Keys.Left:
				Decrease(1);
				break;
			case Keys.Down:
				Increase(10);
				break;
			case Keys.Up:
				Decrease(10);
				break;
			case KEY_KNOB_FAST_INCREASE:
				Increase(100);
				break;
			case KEY_KNOB_FAST_DECREASE:
				Decrease(100);
				break;
			case Keys.Return:
				Enter();
				break;
			}
			e.Handled = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.panelAfter_1 = new System.Windows.Forms.Panel();
			this.panelAfter = new System.Windows.Forms.Panel();
			this.labelSet1VPosCal = new System.Windows.Forms.Label();
			this.labelMeas1VPosCal = new System.Windows.Forms.Label();
			this.labelErr1VPosCal = new System.Windows.Forms.Label();
			this.labelSet1VNegCal = new System.Windows.Forms.Label();
			this.labelMeas1VNegCal = new System.Windows.Forms.Label();
			this.labelErr1VNegCal = new System.Windows.Forms.Label();
			this.labelSet10VPosCal = new System.Windows.Forms.Label();
			this.labelMeas10VPosCal = new System.Windows.Forms.Label();
			this.labelErr10VPosCal = new System.Windows.Forms.Label();
			this.labelSet10VNegCal = new System.Windows.Forms.Label();
			this.labelMeas10VNegCal = new System.Windows.Forms.Label();
			this.labelErr10VNegCal = new System.Windows.Forms.Label();
			this.labelErrNegAft = new System.Windows.Forms.Label();
			this.labelMeasureNegAft = new System.Windows.Forms.Label();
			this.labelSetNegAft = new System.Windows.Forms.Label();
			this.labelErrPosAft = new System.Windows.Forms.Label();
			this.labelMeasurePosAft = new System.Windows.Forms.Label();
			this.labelSetPosAft = new System.Windows.Forms.Label();
			this.labelRange2After = new System.Windows.Forms.Label();
			this.labelRange1After = new System.Windows.Forms.Label();
			this.labelAMAft = new System.Windows.Forms.Label();
			this.labelAfterCal = new System.Windows.Forms.Label();
			this.panelBeforeCal_1 = new System.Windows.Forms.Panel();
			this.panelBeforeCal = new System.Windows.Forms.Panel();
			this.labelErr10VNegBef = new System.Windows.Forms.Label();
			this.labelMeas10VNegBef = new System.Windows.Forms.Label();
			this.labelSet10VNegBef = new System.Windows.Forms.Label();
			this.labelErr10VPosBef = new System.Windows.Forms.Label();
			this.labelMeas10VPosBef = new System.Windows.Forms.Label();
			this.labelSet10VPosBef = new System.Windows.Forms.Label();
			this.labelErr1VNegBef = new System.Windows.Forms.Label();
			this.labelMeas1VNegBef = new System.Windows.Forms.Label();
			this.labelSet1VNegBef = new System.Windows.Forms.Label();
			this.labelErr1VPosBef = new System.Windows.Forms.Label();
			this.labelMeas1VPosBef = new System.Windows.Forms.Label();
			this.labelSet1VPosBef = new System.Windows.Forms.Label();
			this.labelErrNegBef = new System.Windows.Forms.Label();
			this.labelMeasureNegBef = new System.Windows.Forms.Label();
			this.labelSetNegBef = new System.Windows.Forms.Label();
			this.labelErrPosBef = new System.Windows.Forms.Label();
			this.labelMeasurePosBef = new System.Windows.Forms.Label();
			this.labelSetPosBef = new System.Windows.Forms.Label();
			this.labelRange2Before = new System.Windows.Forms.Label();
			this.labelRange1Before = new System.Windows.Forms.Label();
			this.labelAMBef = new System.Windows.Forms.Label();
			this.labelBeforeCal = new System.Windows.Forms.Label();
			this.panelManually = new System.Windows.Forms.Panel();
			this.buttonNext1 = new System.Windows.Forms.Button();
			this.textBoxManualValue = new System.Windows.Forms.TextBox();
			this.labelManually = new System.Windows.Forms.Label();
			this.labelAllowedError = new System.Windows.Forms.Label();
			this.labelControlName = new System.Windows.Forms.Label();
			this.labelSerialNumber = new System.Windows.Forms.Label();
			this.labelSerialNumHeader = new System.Windows.Forms.Label();
			this.labelSverker = new System.Windows.Forms.Label();
			this.labelLastCalibDateHeader = new System.Windows.Forms.Label();
			this.labelLastCalibDate = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			this.panelAfter_1.SuspendLayout();
			this.panelAfter.SuspendLayout();
			this.panelBeforeCal_1.SuspendLayout();
			this.panelBeforeCal.SuspendLayout();
			this.panelManually.SuspendLayout();
			this.SuspendLayout();
			//
			// panel1
			//
			this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
			this.panel1.Controls.Add(this.panelAfter_1);
			this.panel1.Controls.Add(this.panelBeforeCal_1);
			this.panel1.Controls.Add(this.panelManually);
			this.panel1.Controls.Add(this.labelAllowedError);
			this.panel1.Location = new System.Drawing.Point(0, 62);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(640, 288);
			//
			// panelAfter_1
			//
			this.panelAfter_1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
			this.panelAfter_1.Controls.Add(this.panelAfter);
			this.panelAfter_1.Controls.Add(this.labelRange2After);
			this.panelAfter_1.Controls.Add(this.labelRange1After);
			this.panelAfter_1.Controls.Add(this.labelAMAft);
			this.panelAfter_1.Controls.Add(this.labelAfterCal);
			this.panelAfter_1.Location = new System.Drawing.Point(0, 168);
			this.panelAfter_1.Name = "panelAfter_1";
			this.panelAfter_1.Size = new System.Drawing.Size(640, 115);
			//
			// panelAfter
			//
			this.panelAfter.BackColor = System.Drawing.SystemColors.ControlDark;
			this.panelAfter.Controls.Add(this.labelSet1VPosCal);
			this.panelAfter.Controls.Add(this.labelMeas1VPosCal);
			this.panelAfter.Controls.Add(this.labelErr1VPosCal);
			this.panelAfter.Controls.Add(this.labelSet1VNegCal);
			this.panelAfter.Controls.Add(this.labelMeas1VNegCal);
			this.panelAfter.Controls.Add(this.labelErr1VNegCal);
			this.panelAfter.Controls.Add(this.labelSet10VPosCal);
			this.panelAfter.Controls.Add(this.labelMeas10VPosCal);
			this.panelAfter.Controls.Add(this.labelErr10VPosCal);
			this.panelAfter.Controls.Add(this.labelSet10VNegCal);
			this.panelAfter.Controls.Add(this.labelMeas10VNegCal);
			this.panelAfter.Controls.Add(this.labelErr10VNegCal);
			this.panelAfter.Controls.Add(this.labelErrNegAft);
			this.panelAfter.Controls.Add(this.labelMeasureNegAft);
			this.panelAfter.Controls.Add(this.labelSetNegAft);
			this.panelAfter.Controls.Add(this.labelErrPosAft);
			this.panelAfter.Controls.Add(this.labelMeasurePosAft);
			this.panelAfter.Controls.Add(this.labelSetPosAft);
			this.panelAfter.Location = new System.Drawing.Point(130, 30);
			this.panelAfter.Name = "panelAfter";
			this.panelAfter.Size = new System.Drawing.Size(459, 67);
			//
			// labelSet1VPosCal
			//
			this.labelSet1VPosCal.BackColor = System.Drawing.Color.White;
			this.labelSet1VPosCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelSet1VPosCal.Location = new System.Drawing.Point(1, 21);
			this.labelSet1VPosCal.Name = "labelSet1VPosCal";
			this.labelSet1VPosCal.Size = new System.Drawing.Size(75, 22);
			this.labelSet1VPosCal.Tag = "12";
			//
			// labelMeas1VPosCal
			//
			this.labelMeas1VPosCal.BackColor = System.Drawing.Color.White;
			this.labelMeas1VPosCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelMeas1VPosCal.Location = new System.Drawing.Point(77, 21);
			this.labelMeas1VPosCal.Name = "labelMeas1VPosCal";
			this.labelMeas1VPosCal.Size = new System.Drawing.Size(75, 22);
			this.labelMeas1VPosCal.Tag = "13";
			//
			// labelErr1VPosCal
			//
			this.labelErr1VPosCal.BackColor = System.Drawing.Color.White;
			this.labelErr1VPosCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelErr1VPosCal.Location = new System.Drawing.Point(153, 21);
			this.labelErr1VPosCal.Name = "labelErr1VPosCal";
			this.labelErr1VPosCal.Size = new System.Drawing.Size(75, 22);
			this.labelErr1VPosCal.Tag = "14";
			//
			// labelSet1VNegCal
			//
			this.labelSet1VNegCal.BackColor = System.Drawing.Color.White;
			this.labelSet1VNegCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelSet1VNegCal.Location = new System.Drawing.Point(231, 21);
			this.labelSet1VNegCal.Name = "labelSet1VNegCal";
			this.labelSet1VNegCal.Size = new System.Drawing.Size(75, 22);
			this.labelSet1VNegCal.Tag = "15";
			//
			// labelMeas1VNegCal
			//
			this.labelMeas1VNegCal.BackColor = System.Drawing.Color.White;
			this.labelMeas1VNegCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelMeas1VNegCal.Location = new System.Drawing.Point(307, 21);
			this.labelMeas1VNegCal.Name = "labelMeas1VNegCal";
			this.labelMeas1VNegCal.Size = new System.Drawing.Size(75, 22);
			this.labelMeas1VNegCal.Tag = "16";
			//
			// labelErr1VNegCal
			//
			this.labelErr1VNegCal.BackColor = System.Drawing.Color.White;
			this.labelErr1VNegCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelErr1VNegCal.Location = new System.Drawing.Point(383, 21);
			this.labelErr1VNegCal.Name = "labelErr1VNegCal";
			this.labelErr1VNegCal.Size = new System.Drawing.Size(75, 22);
			this.labelErr1VNegCal.Tag = "17";
			//
			// labelSet10VPosCal
			//
			this.labelSet10VPosCal.BackColor = System.Drawing.Color.White;
			this.labelSet10VPosCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelSet10VPosCal.Location = new System.Drawing.Point(1, 44);
			this.labelSet10VPosCal.Name = "labelSet10VPosCal";
			this.labelSet10VPosCal.Size = new System.Drawing.Size(75, 22);
			this.labelSet10VPosCal.Tag = "18";
			//
			// labelMeas10VPosCal
			//
			this.labelMeas10VPosCal.BackColor = System.Drawing.Color.White;
			this.labelMeas10VPosCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelMeas10VPosCal.Location = new System.Drawing.Point(77, 44);
			this.labelMeas10VPosCal.Name = "labelMeas10VPosCal";
			this.labelMeas10VPosCal.Size = new System.Drawing.Size(75, 22);
			this.labelMeas10VPosCal.Tag = "19";
			//
			// labelErr10VPosCal
			//
			this.labelErr10VPosCal.BackColor = System.Drawing.Color.White;
			this.labelErr10VPosCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelErr10VPosCal.Location = new System.Drawing.Point(153, 44);
			this.labelErr10VPosCal.Name = "labelErr10VPosCal";
			this.labelErr10VPosCal.Size = new System.Drawing.Size(75, 22);
			this.labelErr10VPosCal.Tag = "20";
			//
			// labelSet10VNegCal
			//
			this.labelSet10VNegCal.BackColor = System.Drawing.Color.White;
			this.labelSet10VNegCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelSet10VNegCal.Location = new System.Drawing.Point(231, 44);
			this.labelSet10VNegCal.Name = "labelSet10VNegCal";
			this.labelSet10VNegCal.Size = new System.Drawing.Size(75, 22);
			this.labelSet10VNegCal.Tag = "21";
			//
			// labelMeas10VNegCal
			//
			this.labelMeas10VNegCal.BackColor = System.Drawing.Color.White;
			this.labelMeas10VNegCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelMeas10VNegCal.Location = new System.Drawing.Point(307, 44);
			this.labelMeas10VNegCal.Name = "labelMeas10VNegCal";
			this.labelMeas10VNegCal.Size = new System.Drawing.Size(75, 22);
			this.labelMeas10VNegCal.Tag = "22";
			//
			// labelErr10VNegCal
			//
			this.labelErr10VNegCal.BackColor = System.Drawing.Color.White;
			this.labelErr10VNegCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelErr10VNegCal.Location = new System.Drawing.Point(383, 44);
			this.labelErr10VNegCal.Name = "labelErr10VNegCal";
			this.labelErr10VNegCal.Size = new System.Drawing.Size(75, 22);
			this.labelErr10VNegCal.Tag = "23";
			//
			// labelErrNegAft
			//
			this.labelErrNegAft.BackColor = System.Drawing.Color.White;
			this.labelErrNegAft.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelErrNegAft.Location = new System.Drawing.Point(383, 1);
			this.labelErrNegAft.Name = "labelErrNegAft";
			this.labelErrNegAft.Size = new System.Drawing.Size(75, 19);
			this.labelErrNegAft.Text = "Err %";
			//
			// labelMeasureNegAft
			//
			this.labelMeasureNegAft.BackColor = System.Drawing.Color.White;
			this.labelMeasureNegAft.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelMeasureNegAft.Location = new System.Drawing.Point(307, 1);
			this.labelMeasureNegAft.Name = "labelMeasureNegAft";
			this.labelMeasureNegAft.Size = new System.Drawing.Size(75, 19);
			this.labelMeasureNegAft.Text = "Meas -";
			//
			// labelSetNegAft
			//
			this.labelSetNegAft.BackColor = System.Drawing.Color.White;
			this.labelSetNegAft.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelSetNegAft.Location = new System.Drawing.Point(231, 1);
			this.labelSetNegAft.Name = "labelSetNegAft";
			this.labelSetNegAft.Size = new System.Drawing.Size(75, 19);
			this.labelSetNegAft.Text = "Set -";
			//
			// labelErrPosAft
			//
			this.labelErrPosAft.BackColor = System.Drawing.Color.White;
			this.labelErrPosAft.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelErrPosAft.Location = new System.Drawing.Point(153, 1);
			this.labelErrPosAft.Name = "labelErrPosAft";
			this.labelErrPosAft.Size = new System.Drawing.Size(75, 19);
			this.labelErrPosAft.Text = "Err %";
			//
			// labelMeasurePosAft
			//
			this.labelMeasurePosAft.BackColor = System.Drawing.Color.White;
			this.labelMeasurePosAft.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelMeasurePosAft.Location = new System.Drawing.Point(77, 1);
			this.labelMeasurePosAft.Name = "labelMeasurePosAft";
			this.labelMeasurePosAft.Size = new System.Drawing.Size(75, 19);
			this.labelMeasurePosAft.Text = "Meas +";
			//
			// labelSetPosAft
			//
			this.labelSetPosAft.BackColor = System.Drawing.Color.White;
			this.labelSetPosAft.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelSetPosAft.Location = new System.Drawing.Point(1, 1);
			this.labelSetPosAft.Name = "labelSetPosAft";
			this.labelSetPosAft.Size = new System.Drawing.Size(75, 19);
			this.labelSetPosAft.Text = "Set +";
			//
			// labelRange2After
			//
			this.labelRange2After.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelRange2After.Location = new System.Drawing.Point(4, 75);
			this.labelRange2After.Name = "labelRange2After";
			this.labelRange2After.Size = new System.Drawing.Size(114, 19);
			this.labelRange2After.Text = "Range 10V";
			//
			// labelRange1After
			//
			this.labelRange1After.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelRange1After.Location = new System.Drawing.Point(4, 52);
			this.labelRange1After.Name = "labelRange1After";
			this.labelRange1After.Size = new System.Drawing.Size(114, 19);
			this.labelRange1After.Text = "Range 1V";
			//
			// labelAMAft
			//
			this.labelAMAft.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelAMAft.Location = new System.Drawing.Point(4, 30);
			this.labelAMAft.Name = "labelAMAft";
			this.labelAMAft.Size = new System.Drawing.Size(114, 19);
			this.labelAMAft.Text = "Amperemeter";
			//
			// labelAfterCal
			//
			this.labelAfterCal.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
			this.labelAfterCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelAfterCal.Location = new System.Drawing.Point(130, 4);
			this.labelAfterCal.Name = "labelAfterCal";
			this.labelAfterCal.Size = new System.Drawing.Size(118, 17);
			this.labelAfterCal.Text = "After:";
			//
			// panelBeforeCal_1
			//
			this.panelBeforeCal_1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
			this.panelBeforeCal_1.Controls.Add(this.panelBeforeCal);
			this.panelBeforeCal_1.Controls.Add(this.labelRange2Before);
			this.panelBeforeCal_1.Controls.Add(this.labelRange1Before);
			this.panelBeforeCal_1.Controls.Add(this.labelAMBef);
			this.panelBeforeCal_1.Controls.Add(this.labelBeforeCal);
			this.panelBeforeCal_1.Location = new System.Drawing.Point(0, 43);
			this.panelBeforeCal_1.Name = "panelBeforeCal_1";
			this.panelBeforeCal_1.Size = new System.Drawing.Size(640, 115);
			//
			// panelBeforeCal
			//
			this.panelBeforeCal.BackColor = System.Drawing.SystemColors.ControlDark;
			this.panelBeforeCal.Controls.Add(this.labelErr10VNegBef);
			this.panelBeforeCal.Controls.Add(this.labelMeas10VNegBef);
			this.panelBeforeCal.Controls.Add(this.labelSet10VNegBef);
			this.panelBeforeCal.Controls.Add(this.labelErr10VPosBef);
			this.panelBeforeCal.Controls.Add(this.labelMeas10VPosBef);
			this.panelBeforeCal.Controls.Add(this.labelSet10VPosBef);
			this.panelBeforeCal.Controls.Add(this.labelErr1VNegBef);
			this.panelBeforeCal.Controls.Add(this.labelMeas1VNegBef);
			this.panelBeforeCal.Controls.Add(this.labelSet1VNegBef);
			this.panelBeforeCal.Controls.Add(this.labelErr1VPosBef);
			this.panelBeforeCal.Controls.Add(this.labelMeas1VPosBef);
			this.panelBeforeCal.Controls.Add(this.labelSet1VPosBef);
			this.panelBeforeCal.Controls.Add(this.labelErrNegBef);
			this.panelBeforeCal.Controls.Add(this.labelMeasureNegBef);
			this.panelBeforeCal.Controls.Add(this.labelSetNegBef);
			this.panelBeforeCal.Controls.Add(this.labelErrPosBef);
			this.panelBeforeCal.Controls.Add(this.labelMeasurePosBef);
			this.panelBeforeCal.Controls.Add(this.labelSetPosBef);
			this.panelBeforeCal.Location = new System.Drawing.Point(130, 30);
			this.panelBeforeCal.Name = "panelBeforeCal";
			this.panelBeforeCal.Size = new System.Drawing.Size(459, 67);
			//
			// labelErr10VNegBef
			//
			this.labelErr10VNegBef.BackColor = System.Drawing.Color.White;
			this.labelErr10VNegBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelErr10VNegBef.Location = new System.Drawing.Point(383, 44);
			this.labelErr10VNegBef.Name = "labelErr10VNegBef";
			this.labelErr10VNegBef.Size = new System.Drawing.Size(75, 22);
			this.labelErr10VNegBef.Tag = "11";
			//
			// labelMeas10VNegBef
			//
			this.labelMeas10VNegBef.BackColor = System.Drawing.Color.White;
			this.labelMeas10VNegBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelMeas10VNegBef.Location = new System.Drawing.Point(307, 44);
			this.labelMeas10VNegBef.Name = "labelMeas10VNegBef";
			this.labelMeas10VNegBef.Size = new System.Drawing.Size(75, 22);
			this.labelMeas10VNegBef.Tag = "10";
			//
			// labelSet10VNegBef
			//
			this.labelSet10VNegBef.BackColor = System.Drawing.Color.White;
			this.labelSet10VNegBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelSet10VNegBef.Location = new System.Drawing.Point(231, 44);
			this.labelSet10VNegBef.Name = "labelSet10VNegBef";
			this.labelSet10VNegBef.Size = new System.Drawing.Size(75, 22);
			this.labelSet10VNegBef.Tag = "9";
			//
			// labelErr10VPosBef
			//
			this.labelErr10VPosBef.BackColor = System.Drawing.Color.White;
			this.labelErr10VPosBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelErr10VPosBef.Location = new System.Drawing.Point(153, 44);
			this.labelErr10VPosBef.Name = "labelErr10VPosBef";
			this.labelErr10VPosBef.Size = new System.Drawing.Size(75, 22);
			this.labelErr10VPosBef.Tag = "8";
			//
			// labelMeas10VPosBef
			//
			this.labelMeas10VPosBef.BackColor = System.Drawing.Color.White;
			this.labelMeas10VPosBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelMeas10VPosBef.Location = new System.Drawing.Point(77, 44);
			this.labelMeas10VPosBef.Name = "labelMeas10VPosBef";
			this.labelMeas10VPosBef.Size = new System.Drawing.Size(75, 22);
			this.labelMeas10VPosBef.Tag = "7";
			//
			// labelSet10VPosBef
			//
			this.labelSet10VPosBef.BackColor = System.Drawing.Color.White;
			this.labelSet10VPosBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelSet10VPosBef.Location = new System.Drawing.Point(1, 44);
			this.labelSet10VPosBef.Name = "labelSet10VPosBef";
			this.labelSet10VPosBef.Size = new System.Drawing.Size(75, 22);
			this.labelSet10VPosBef.Tag = "6";
			//
			// labelErr1VNegBef
			//
			this.labelErr1VNegBef.BackColor = System.Drawing.Color.White;
			this.labelErr1VNegBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelErr1VNegBef.Location = new System.Drawing.Point(383, 21);
			this.labelErr1VNegBef.Name = "labelErr1VNegBef";
			this.labelErr1VNegBef.Size = new System.Drawing.Size(75, 22);
			this.labelErr1VNegBef.Tag = "5";
			//
			// labelMeas1VNegBef
			//
			this.labelMeas1VNegBef.BackColor = System.Drawing.Color.White;
			this.labelMeas1VNegBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelMeas1VNegBef.Location = new System.Drawing.Point(307, 21);
			this.labelMeas1VNegBef.Name = "labelMeas1VNegBef";
			this.labelMeas1VNegBef.Size = new System.Drawing.Size(75, 22);
			this.labelMeas1VNegBef.Tag = "4";
			//
			// labelSet1VNegBef
			//
			this.labelSet1VNegBef.BackColor = System.Drawing.Color.White;
			this.labelSet1VNegBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelSet1VNegBef.Location = new System.Drawing.Point(231, 21);
			this.labelSet1VNegBef.Name = "labelSet1VNegBef";
			this.labelSet1VNegBef.Size = new System.Drawing.Size(75, 22);
			this.labelSet1VNegBef.Tag = "3";
			//
			// labelErr1VPosBef
			//
			this.labelErr1VPosBef.BackColor = System.Drawing.Color.White;
			this.labelErr1VPosBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelErr1VPosBef.Location = new System.Drawing.Point(153, 21);
			this.labelErr1VPosBef.Name = "labelErr1VPosBef";
			this.labelErr1VPosBef.Size = new System.Drawing.Size(75, 22);
			this.labelErr1VPosBef.Tag = "2";
			//
			// labelMeas1VPosBef
			//
			this.labelMeas1VPosBef.BackColor = System.Drawing.Color.White;
			this.labelMeas1VPosBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelMeas1VPosBef.Location = new System.Drawing.Point(77, 21);
			this.labelMeas1VPosBef.Name = "labelMeas1VPosBef";
			this.labelMeas1VPosBef.Size = new System.Drawing.Size(75, 22);
			this.labelMeas1VPosBef.Tag = "1";
			//
			// labelSet1VPosBef
			//
			this.labelSet1VPosBef.BackColor = System.Drawing.Color.White;
			this.labelSet1VPosBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelSet1VPosBef.Location = new System.Drawing.Point(1, 21);
			this.labelSet1VPosBef.Name = "labelSet1VPosBef";
			this.labelSet1VPosBef.Size = new System.Drawing.Size(75, 22);
			this.labelSet1VPosBef.Tag = "0";
			//
			// labelErrNegBef
			//
			this.labelErrNegBef.BackColor = System.Drawing.Color.White;
			this.labelErrNegBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelErrNegBef.Location = new System.Drawing.Point(383, 1);
			this.labelErrNegBef.Name = "labelErrNegBef";
			this.labelErrNegBef.Size = new System.Drawing.Size(75, 19);
			this.labelErrNegBef.Text = "Err %";
			//
			// labelMeasureNegBef
			//
			this.labelMeasureNegBef.BackColor = System.Drawing.Color.White;
			this.labelMeasureNegBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelMeasureNegBef.Location = new System.Drawing.Point(307, 1);
			this.labelMeasureNegBef.Name = "labelMeasureNegBef";
			this.labelMeasureNegBef.Size = new System.Drawing.Size(75, 19);
			this.labelMeasureNegBef.Text = "Meas -";
			//
			// labelSetNegBef
			//
			this.labelSetNegBef.BackColor = System.Drawing.Color.White;
			this.labelSetNegBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelSetNegBef.Location = new System.Drawing.Point(231, 1);
			this.labelSetNegBef.Name = "labelSetNegBef";
			this.labelSetNegBef.Size = new System.Drawing.Size(75, 19);
			this.labelSetNegBef.Text = "Set -";
			//
			// labelErrPosBef
			//
			this.labelErrPosBef.BackColor = System.Drawing.Color.White;
			this.labelErrPosBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelErrPosBef.Location = new System.Drawing.Point(153, 1);
			this.labelErrPosBef.Name = "labelErrPosBef";
			this.labelErrPosBef.Size = new System.Drawing.Size(75, 19);
			this.labelErrPosBef.Text = "Err %";
			//
			// labelMeasurePosBef
			//
			this.labelMeasurePosBef.BackColor = System.Drawing.Color.White;
			this.labelMeasurePosBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelMeasurePosBef.Location = new System.Drawing.Point(77, 1);
			this.labelMeasurePosBef.Name = "labelMeasurePosBef";
			this.labelMeasurePosBef.Size = new System.Drawing.Size(75, 19);
			this.labelMeasurePosBef.Text = "Meas +";
			//
			// labelSetPosBef
			//
			this.labelSetPosBef.BackColor = System.Drawing.Color.White;
			this.labelSetPosBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelSetPosBef.Location = new System.Drawing.Point(1, 1);
			this.labelSetPosBef.Name = "labelSetPosBef";
			this.labelSetPosBef.Size = new System.Drawing.Size(75, 19);
			this.labelSetPosBef.Text = "Set +";
			//
			// labelRange2Before
			//
			this.labelRange2Before.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelRange2Before.Location = new System.Drawing.Point(4, 75);
			this.labelRange2Before.Name = "labelRange2Before";
			this.labelRange2Before.Size = new System.Drawing.Size(114, 19);
			this.labelRange2Before.Text = "Range 10V";
			//
			// labelRange1Before
			//
			this.labelRange1Before.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelRange1Before.Location = new System.Drawing.Point(4, 52);
			this.labelRange1Before.Name = "labelRange1Before";
			this.labelRange1Before.Size = new System.Drawing.Size(114, 19);
			this.labelRange1Before.Text = "Range 1V";
			//
			// labelAMBef
			//
			this.labelAMBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelAMBef.Location = new System.Drawing.Point(4, 30);
			this.labelAMBef.Name = "labelAMBef";
			this.labelAMBef.Size = new System.Drawing.Size(114, 19);
			this.labelAMBef.Text = "Amperemeter";
			//
			// labelBeforeCal
			//
			this.labelBeforeCal.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
			this.labelBeforeCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelBeforeCal.Location = new System.Drawing.Point(130, 4);
			this.labelBeforeCal.Name = "labelBeforeCal";
			this.labelBeforeCal.Size = new System.Drawing.Size(118, 17);
			this.labelBeforeCal.Text = "Before:";
			//
			// panelManually
			//
			this.panelManually.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
			this.panelManually.Controls.Add(this.buttonNext1);
			this.panelManually.Controls.Add(this.textBoxManualValue);
			this.panelManually.Controls.Add(this.labelManually);
			this.panelManually.Location = new System.Drawing.Point(3, 179);
			this.panelManually.Name = "panelManually";
			this.panelManually.Size = new System.Drawing.Size(572, 94);
			//
			// buttonNext1
			//
			this.buttonNext1.BackColor = System.Drawing.Color.DodgerBlue;
			this.buttonNext1.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
			this.buttonNext1.ForeColor = System.Drawing.Color.White;
			this.buttonNext1.Location = new System.Drawing.Point(367, 30);
			this.buttonNext1.Name = "buttonNext1";
			this.buttonNext1.Size = new System.Drawing.Size(110, 50);
			this.buttonNext1.TabIndex = 34;
			this.buttonNext1.Text = ">>";
			this.buttonNext1.Click += new System.EventHandler(this.buttonNext1_Click);
			//
			// textBoxManualValue
			//
			this.textBoxManualValue.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this.textBoxManualValue.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.textBoxManualValue.Location = new System.Drawing.Point(15, 51);
			this.textBoxManualValue.Name = "textBoxManualValue";
			this.textBoxManualValue.Size = new System.Drawing.Size(187, 29);
			this.textBoxManualValue.TabIndex = 32;
			//
			// labelManually
			//
			this.labelManually.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.labelManually.Location = new System.Drawing.Point(15, 14);
			this.labelManually.Name = "labelManually";
			this.labelManually.Size = new System.Drawing.Size(346, 25);
			this.labelManually.Text = "Enter measured value (A):";
			//
			// labelAllowedError
			//
			this.labelAllowedError.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.labelAllowedError.Location = new System.Drawing.Point(8, 13);
			this.labelAllowedError.Name = "labelAllowedError";
			this.labelAllowedError.Size = new System.Drawing.Size(622, 20);
			this.labelAllowedError.Text = "Allowed error:";
			//
			// labelControlName
			//
			this.labelControlName.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.labelControlName.Location = new System.Drawing.Point(8, 32);
			this.labelControlName.Name = "labelControlName";
			this.labelControlName.Size = new System.Drawing.Size(123, 20);
			this.labelControlName.Text = "AM";
			//
			// labelSerialNumber
			//
			this.labelSerialNumber.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.labelSerialNumber.Location = new System.Drawing.Point(386, 4);
			this.labelSerialNumber.Name = "labelSerialNumber";
			this.labelSerialNumber.Size = new System.Drawing.Size(244, 20);
			//
			// labelSerialNumHeader
			//
			this.labelSerialNumHeader.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.labelSerialNumHeader.Location = new System.Drawing.Point(190, 4);
			this.labelSerialNumHeader.Name = "labelSerialNumHeader";
			this.labelSerialNumHeader.Size = new System.Drawing.Size(190, 20);
			this.labelSerialNumHeader.Text = "Serial no:";
			//
			// labelSverker
			//
			this.labelSverker.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.labelSverker.Location = new System.Drawing.Point(8, 4);
			this.labelSverker.Name = "labelSverker";
			this.labelSverker.Size = new System.Drawing.Size(148, 20);
			this.labelSverker.Text = "SVERKER 900";
			//
			// labelLastCalibDateHeader
			//
			this.labelLastCalibDateHeader.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.labelLastCalibDateHeader.Location = new System.Drawing.Point(190, 32);
			this.labelLastCalibDateHeader.Name = "labelLastCalibDateHeader";
			this.labelLastCalibDateHeader.Size = new System.Drawing.Size(190, 20);
			this.labelLastCalibDateHeader.Text = "Last calibrated:";
			//
			// labelLastCalibDate
			//
			this.labelLastCalibDate.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.labelLastCalibDate.Location = new System.Drawing.Point(386, 32);
			this.labelLastCalibDate.Name = "labelLastCalibDate";
			this.labelLastCalibDate.Size = new System.Drawing.Size(244, 20);
			//
			// CalibrationControlAM
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
			this.Controls.Add(this.labelLastCalibDate);
			this.Controls.Add(this.labelLastCalibDateHeader);
			this.Controls.Add(this.labelControlName);
			this.Controls.Add(this.labelSerialNumber);
			this.Controls.Add(this.labelSerialNumHeader);
			this.Controls.Add(this.labelSverker);
			this.Controls.Add(this.panel1);
			this.Name = "CalibrationControlAM";
			this.Size = new System.Drawing.Size(640, 350);
			this.panel1.ResumeLayout(false);
			this.panelAfter_1.ResumeLayout(false);
			this.panelAfter.ResumeLayout(false);
			this.panelBeforeCal_1.ResumeLayout(false);
			this.panelBeforeCal.ResumeLayout(false);
			this.panelManually.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
