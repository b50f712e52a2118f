/*
 * Runs a two-phase voltmeter calibration screen. A generator steps through 16 set points: positive
 * and negative on four ranges, first the "before" rows 0–7, then the "after" rows 8–15. Each
 * output is read either by an external multimeter on a worker thread or from a value the operator
 * types, and is compared with the instrument's own averaged reading. measureCallback is the hub:
 * it takes a reference value in microvolts, nudges the generator until the reference is close to
 * the set point, records the row and calls SetupNextCalibrationRange. Failing before-rows are
 * gathered, and after row 7 the matching after-row pairs run alternately in calibrate and read
 * states, up to twice per pair, before results are stored. The UI thread and the worker share
 * ContinueTest, getDMMValue and measureCallBackRespons, and label writes from the worker go
 * through InvokeIfRequired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using SuperSverker;
using System.Runtime.InteropServices;

namespace SuperSverker.hmi.tools.Calibration {
  public partial class CalibrationControlVM : UserControl {

    /// <summary>
    /// Signature used to marshal RestartTest back onto the UI thread.
    /// </summary>
    public delegate void RESTART();
    /// <summary>
    /// Samples averaged per instrument reading in getVoltmeterValue; when all 9 are collected, the
    /// highest and lowest are dropped.
    /// </summary>
    private const int MEASUREMENTS_TO_READ = 9;
    /// <summary>
    /// Upper bound on calibrate-then-read rounds for one after-range pair; CalibrationCounter
    /// counts up to it.
    /// </summary>
    private const uint MAX_NO_CALIBRATIONS = 2;
    /// <summary>
    /// Extra key codes that RotationKnobEventListener treats as the ±100 steps.
    /// </summary>
    private const Keys KEY_KNOB_FAST_INCREASE = (Keys)146;
    private const Keys KEY_KNOB_FAST_DECREASE = (Keys)147;

    #region Fields

    public SverkerDLL.AccessWrapperGpio Gpio = SverkerDLL.AccessWrapperGpio.Instance;
    
    /// <summary>
    /// Row 0–15 being generated and measured. Rows 0–7 form the before table as positive/negative
    /// pairs for the 1V, 10V, 100V and 900V ranges; rows 8–15 form the after table in the same
    /// order.
    /// </summary>
    public int currentTest;
    /// <summary>
    /// Worker running thread_MeasureDMM; it is created only when a multimeter is connected.
    /// </summary>
    public Thread measureThreadDMM;
    private IO_VM_CalibrationData data;
    private string serialNumber;
    private SverkerCalibrationForm parent;
    public int measureThreadDMM_ID;
    private bool getDMMValue; //measureThreadDMM PERFORMS ONE MEASUREMENT WHEN  getDMMValue=true
    /// <summary>
    /// Cleared to end the worker loop and to abort getVoltmeterValue; startMeasurement sets it back
    /// to true, and any assignment to STOP_MEASUREMENT_THREAD clears it.
    /// </summary>
    private bool ContinueTest = true;

    /// <summary>
    /// STATE_CALIBRATE while an after-pair is being calibrated, STATE_READ while the result is
    /// checked; it also selects the colour set in ChangeBackgroundColors.
    /// </summary>
    private CalibrationData.CALIBRATION_STATE CalibrationState;
    private uint CalibrationCounter = 1; //each range shall be calibrated 2 times. If inside allowed error at the first time, the second calibration is by-passed
    /// <summary>
    /// False during the first pass over rows 0–7, true once the after-pair phase has begun.
    /// </summary>
    private bool isCalibration = false;
    /// <summary>
    /// Position of the next entry to run in calibrationList; SetNextCalibrationTestAndState steps
    /// it back by 2 to repeat a pair.
    /// </summary>
    private int listIndexCalibrationList = 0;
    /// <summary>
    /// During the first pass this collects each failing before-row; setupCalibrationList then
    /// replaces it with the after-row pairs to run.
    /// </summary>
    private List<IO_VM_CalibrationData.MEASURE_TYPE> calibrationList = new List<IO_VM_CalibrationData.MEASURE_TYPE>();
    /// <summary>
    /// Design-time position of panelAfter_1, captured in the constructor so it can be put back
    /// after ChangeDisplay moves the panel up.
    /// </summary>
    Point panelAfterDefaultLocation;
    private SessionCal session;
    /// <summary>
    /// Set true before each measureCallback call and cleared there when a reading is out of limits;
    /// the worker counts consecutive false results.
    /// </summary>
    public bool measureCallBackRespons = false;
    /// <summary>
    /// Kept so CloseCtrl can unsubscribe the knob handler added in enableManualMode.
    /// </summary>
    private KeyEventHandler keyDownEvent;

    public TabPage currentTab;
    public  bool measureThreadDMMStopped = true;
    public bool TestRunning = false;

    /// <summary>
    /// Set, measured and deviation cells indexed by row 0–15, filled in the constructor from the
    /// label Tags.
    /// </summary>
    public Control[] labelGenerate = new Control[16];
    public Control[] labelMeasured = new Control[16];
    public Control[] labelError = new Control[16];

    /// <summary>
    /// Defaults only; ChangeBackgroundColors replaces them from the data object's colour sets.
    /// </summary>
    public Color ERROR_COLOR_VM = Color.Pink;
    public Color OK_COLOR_VM = Color.Lime;
    public Color ONGOING_COLOR_VM = Color.Orange;
    public Color PERFORMED_COLOR_VM = Color.Yellow;
    public Color CLEARED_COLOR_VM = Color.White;

    #endregion

    private RESTART restart;
    /// <summary>
    /// InitializeComponent must run before InitStrings and before the label scan below, since both
    /// use the designer-created controls.
    /// </summary>
    public CalibrationControlVM(SverkerCalibrationForm Parent,  SessionCal Session, TabPage tabPage) {
      currentTab = tabPage;
      parent = Parent;

      session = Session;

      InitializeComponent();
      InitStrings();

      panelAfterDefaultLocation = new Point(panelAfter_1.Location.X, panelAfter_1.Location.Y);

      // Each tagged cell's Tag encodes row and column: row = tag / 3, column = tag % 3 (0 set, 1
      // measured, 2 deviation). For example, labelErr10VNegBef has Tag 11, so 11 / 3 = 3 and 11 %
      // 3 = 2, giving labelError[3]. Header labels carry no Tag and are skipped.
      foreach (Control control in panelBeforeCal.Controls) {
        if (control is Label && control.Tag != null) {
          int tag = Convert.ToInt32(control.Tag);
          int part = tag % 3;
          int range = tag / 3;
          switch (part) {
            case 0:
              labelGenerate[range] = control;
              break;
            case 1:
              labelMeasured[range] = control;
              break;
            case 2:
              labelError[range] = control;
              break;
            default:
              break;
          }
        }
      }
      // The after table uses Tags 24–47, so the same arithmetic places its cells in rows 8–15; Tag
      // 24 gives row 8, column 0.
      foreach (Control control in panelAfterCal.Controls) {
        if (control is Label && control.Tag != null) {
          int tag = Convert.ToInt32(control.Tag);
          int part = tag % 3;
          int range = tag / 3;
          switch (part) {
            case 0:
              labelGenerate[range] = control;
              break;
            case 1:
              labelMeasured[range] = control;
              break;
            case 2:
              labelError[range] = control;
              break;
            default:
              break;
          }
        }
      }
      panelBeforeCal_1.Visible = true;
      panelAfter_1.Visible = true;
    }

    /// <summary>
    /// Overwrites the designer texts with translated ones; the column headers are rebuilt from the
    /// words Set, Meas and Dev plus a sign or percent suffix.
    /// </summary>
    private void InitStrings() {
      labelSerialNumHeader.Text = Languages.Translate.T("Serial no:");
      labelLastCalibDateHeader.Text = Languages.Translate.T("Last calibrated:");

      labelBeforeCal.Text = Languages.Translate.T("Before:");
      labelAfterCal.Text = Languages.Translate.T("After:");

      labelVMBef.Text = Languages.Translate.T("Voltmeter");
      labelRange1VBef.Text = Languages.Translate.T("Range 1V");
      labelRange10VBef.Text = Languages.Translate.T("Range 10V");
      labelRange100VBef.Text = Languages.Translate.T("Range 100V");
      labelRange900VBef.Text = Languages.Translate.T("Range 900V");

      labelVMAft.Text = Languages.Translate.T("Voltmeter");
      labelRange1VAft.Text = Languages.Translate.T("Range 1V");
      labelRange10VAft.Text = Languages.Translate.T("Range 10V");
      labelRange100VAft.Text = Languages.Translate.T("Range 100V");
      labelRange900VAft.Text = Languages.Translate.T("Range 900V");

      labelSetPosBef.Text = Languages.Translate.T("Set") + " +";
      labelMeasurePosBef.Text = Languages.Translate.T("Meas") + " +";
      labelErrPosBef.Text = Languages.Translate.T("Dev") + " %";
      
      labelSetNegBef.Text = Languages.Translate.T("Set") + " -";
      labelMeasureNegBef.Text = Languages.Translate.T("Meas") + " -";
      labelErrNegBef.Text = Languages.Translate.T("Dev") + " %";
      
      labelSetPosAft.Text = Languages.Translate.T("Set") + " +";
      labelMeasurePosAft.Text = Languages.Translate.T("Meas") + " +";
      labelErrPosAft.Text = Languages.Translate.T("Dev") + " %";
      
      labelSetNegAft.Text = Languages.Translate.T("Set") + " -";
      labelMeasureNegAft.Text = Languages.Translate.T("Meas") + " -";
      labelErrNegAft.Text = Languages.Translate.T("Dev") + " %";
      
      labelManually.Text = Languages.Translate.T("Enter measured value") + " (V):";
    }
    /// <summary>
    /// Shuts the screen down step by step. Each step sits in its own try, so a failure shows a
    /// numbered error box and the remaining steps still run.
    /// </summary>
    public void CloseCtrl() {
     
      TestRunning = false;
      #region Stop Test
      try { if (data != null) data.deactivateGeneration(); } catch { MsgBox.Show("VM.CloseCtrl: 1", "ERROR"); }
      // The setter ignores the value and only clears ContinueTest, which ends the worker's loops.
      try {STOP_MEASUREMENT_THREAD = true; } catch { MsgBox.Show("VM.CloseCtrl: 2", "ERROR"); }
      // Gives the worker 1 ms to stop; if it is still not flagged as stopped, it is unregistered,
      // aborted and joined.
      if (measureThreadDMM != null && !measureThreadDMMStopped) {
        Thread.Sleep(1);
        if (!measureThreadDMMStopped) {
          ThreadRegistartion.UnregisterThread(measureThreadDMM_ID);
          measureThreadDMMStopped = true;
         try { measureThreadDMM.Abort(); } catch { MsgBox.Show("VM.CloseCtrl: 3_1", "ERROR"); }
          try { measureThreadDMM.Join(); } catch { MsgBox.Show("VM.CloseCtrl: 3_2", "ERROR"); }
          try { measureThreadDMM = null; } catch { MsgBox.Show("VM.CloseCtrl: 3_3", "ERROR"); }
        }
      }
     try { Thread.Sleep(1000); } catch { MsgBox.Show("VM.CloseCtrl: 5", "ERROR"); }
      #endregion

      // Detaches the handler added by enableManualMode, so key presses in the entry box no longer
      // reach RotationKnobEventListener.
      try {
        if (keyDownEvent != null)
         textBoxManualValue.KeyDown -= keyDownEvent;
        keyDownEvent = null;
      } catch { MsgBox.Show("VM.CloseCtrl: 6", "ERROR"); }
      try {StopTestSession(); } catch { MsgBox.Show("VM.CloseCtrl: 7", "ERROR"); }
   }

    /// <summary>
    /// Return-key path from the knob handler. It acts only in manual mode (no multimeter) and only
    /// while the Next button is enabled, so a submission still being processed is not repeated.
    /// </summary>
    public void Enter() {
      if (!parent.theDMM.CONNECTED && buttonNext1.Enabled) {
        buttonNext1Click();
      }
    }

    /// <summary>
    /// Called from the worker thread after repeated bad readings, so it first re-enters itself on
    /// the UI thread through Invoke.
    /// </summary>
    public void RestartTest() {
      if (this.InvokeRequired) {
        restart = new RESTART(RestartTest);
        this.Invoke(restart);
        return;
      }

      // Stops the session and the worker the same way CloseCtrl does, then asks the parent form to
      // restart, passing false.
      if (session != null) session.StopTestSession();
      STOP_MEASUREMENT_THREAD = true;
      if (parent.theDMM.CONNECTED && measureThreadDMM != null && !measureThreadDMMStopped) {
        Thread.Sleep(5);
        if (!measureThreadDMMStopped) {
          ThreadRegistartion.UnregisterThread(measureThreadDMM_ID);
          measureThreadDMMStopped = true;
          measureThreadDMM.Abort();
          measureThreadDMM.Join();
          measureThreadDMM = null;
        }
      }
      parent.RestartTest(false);
    }
    private void buttonNext1_Click(object sender, EventArgs e) {
      buttonNext1Click();
    }

    /// <summary>
    /// Manual-mode submission. The button stays disabled for the whole call, so a value cannot be
    /// submitted twice while measureCallback adjusts the generator and reads the instrument.
    /// </summary>
    private void buttonNext1Click() {
      buttonNext1.Enabled = false;
      Refresh();
      Thread.Sleep(100);
      
      int value = 0;
      try {
        // Typed volts become microvolts, the unit measureCallback expects: 1.0005 gives 1000500.
        // Text that is not a number, or a value too large for an int (about 2147 V), throws and
        // lands in the catch.
        value = Convert.ToInt32(Convert.ToDouble(textBoxManualValue.Text) * 1000000);
      } catch {
        // On bad input the text is reselected for retyping and the button re-enabled, without
        // calling measureCallback.
        textBoxManualValue.Focus();
        textBoxManualValue.SelectAll();
        Thread.Sleep(100);
        buttonNext1.Enabled = true;
        Refresh();
        return;
      }
      // Preset to true so measureCallback can report out-of-limit values by clearing it, matching
      // the worker's use of the flag.
      measureCallBackRespons = true;
      measureCallback(0, value);

      textBoxManualValue.Focus();
      textBoxManualValue.SelectAll();
      Refresh();
      // Keeps the button disabled for a further second after processing before another entry is
      // accepted.
      Thread.Sleep(1000);
      buttonNext1.Enabled = true;
      Refresh();
    }
    /// <summary>
    /// Starts the session and the read-state colours. It then either clears all 16 rows for a new
    /// run or, when the data object is already STORED, shows the saved values.
    /// </summary>
    public void InitializeData(CalibrationData Data, string SerialNumber) {
      data = (IO_VM_CalibrationData)Data;
      #region Init and start session
      session.InitSession(data);
      CalibrationState = CalibrationData.CALIBRATION_STATE.STATE_READ;
      ChangeBackgroundColors();
      #endregion
      
      labelAllowedError.Text = data.ALLOWED_ERR_STRING_CONTROL;

      if (!data.STORED) {
        if (session != null) session.StopTestSession();
        // A new run starts at row 0; CURRENT_TEST on the data object selects which row its
        // properties refer to.
        currentTest = 0;
        data.CURRENT_TEST = currentTest;

        data.Initialize();
        serialNumber = SerialNumber;

        labelLastCalibDate.Text = Data.CALDATE_STRING;
        labelSerialNumber.Text = serialNumber;
        labelBoardName.Text = "VM";

        InitializeForMeasurement();
      }
      else {
        InitializeMeasurementData();
      }
    }
    /// <summary>
    /// The worker starts with getDMMValue cleared, and only afterwards is the flag set, so its
    /// first measurement begins once it is running. With no multimeter the flag stays false and no
    /// worker exists.
    /// </summary>
    private void doMeasure(bool automaticTest) {
      startMeasurement(automaticTest);
      GET_DMM_VALUE = automaticTest;
    }
    public void StopTestSession() {
      if (session != null) session.StopTestSession();
    }

    #region For Complete test

    /// <summary>
    /// Resets the run to the first pass. It empties the failure list, stops generation and fills
    /// each set cell with the row's nominal value by pointing CURRENT_TEST at each row in turn.
    /// Always returns true.
    /// </summary>
    private bool InitializeForMeasurement() {
      isCalibration = false;
      if (calibrationList.Count() > 0)
        calibrationList.Clear();
      listIndexCalibrationList = 0;

      data.deactivateGeneration();
      for (int count = 0; count < 16; count++) {
        data.CURRENT_TEST = count;
        labelGenerate[count].Text = data.VALUE_TO_DISPLAY;
        labelGenerate[count].BackColor = CLEARED_COLOR_VM;
        labelMeasured[count].Text = "";
        labelMeasured[count].BackColor = CLEARED_COLOR_VM;
        labelError[count].Text = "";
        labelError[count].BackColor = CLEARED_COLOR_VM;
      }
      currentTest = 0;
      data.CURRENT_TEST = currentTest;
      return true;
    }
    /// <summary>
    /// Walks the operator through the two hookups. After the shorted-input image, the data object's
    /// range, offset and zero calibrations run. Generation is then stopped and the connection image
    /// shown, with an extra warning when the generator in use is not the default one.
    /// </summary>
    public void DisplayConnectionImage() {
      string labelText = Languages.Translate.T("Shortcircuit VM");
      string labelInformation = Languages.Translate.T("INFORMATION");
      string imageString = parent.theDMM.CONNECTED ? "SVERKER-900_Cal_Voltmeter-shortcut.jpg" : "SVERKER-900_Cal_Voltmeter-shortcut_man.jpg";
      if (imageString != null) {
        ImageBox.Show(imageString, labelText);
      }
      else {
        MsgBox.Show(labelText, labelInformation);
      }

      #region Onset
      data.SetRange();
      data.OffsetCalibrate();
      data.ZeroCalibrate();
      this.Refresh();
      parent.Refresh();
      Thread.Sleep(100);
      #endregion

      data.deactivateGeneration();
      labelText = Languages.Translate.T("Connect VM and ") + data.VG_NAME + Languages.Translate.T(" to measurement equipment");
      imageString = parent.theDMM.CONNECTED ? "SVERKER-900_Cal_Volt-meter_range 1-4.jpg" : "SVERKER-900_Cal_Volt-meter_range 1-4_man.jpg";

      if (imageString != null) {
        if (!data.VG_NAME.Equals(data.DEFAULT_GEN_NAME)) {
          MsgBox.Show(Languages.Translate.T("OBSERVE! \nUsing ") + data.VG_NAME + Languages.Translate.T(" in the calibration"), labelInformation);
        }
        ImageBox.Show(imageString, labelText);
      }
      else {
        MsgBox.Show(labelText, labelInformation);
      }
      this.Refresh();
      parent.Refresh();
    }

    /// <summary>
    /// Starts generation of the current row and waits 700 ms. If a multimeter is connected, it is
    /// configured for DC voltage before measuring. Returns false only when that configuration
    /// fails.
    /// </summary>
    public bool StartMeasurement() {
      TestRunning = true;
      bool result = true;
      bool autoTest = false;

      if (session != null)
        session.StartTestSession("", "");
      
      Refresh();
      data.Generate();
      labelGenerate[currentTest].BackColor = ONGOING_COLOR_VM;
      Thread.Sleep(700);

      if (parent.theDMM.CONNECTED) {
        WriteReadMsg("");
        int i = 0;
        string measure = null;
        // Retries the configuration command until a parsed reply arrives. With i starting at 0,
        // the loop gives up after the 12th failure; each attempt costs at least the 700 ms wait in
        // WriteReadMsg plus 200 ms.
        while ((measure = WriteReadMsg("CONF:VOLT:DC")) == null) {
          if (i++ > 10) {
            break;
          }
          Thread.Sleep(200);
        }
        if (measure != null) {
          autoTest = true;
        }
        else {
          // doMeasure is still called below, but with false, so no worker thread is started.
          MsgBox.Show(Languages.Translate.T("Configuration of measurement device failed"), Languages.Translate.T("ERROR"));
          data.deactivateGeneration();
          autoTest = false;
          result = false;
          TestRunning = false;
        }
      }
      doMeasure(autoTest);
      return result;
    }

    /// <summary>
    /// Shows a stored result. The set column shows the multimeter values and the measured column
    /// the instrument values, both stored in millivolts and shown in volts with
    /// NUMBER_OF_FORMAT_DIGITS decimals; 10005 with three digits shows as 10.005.
    /// </summary>
    private void InitializeMeasurementData() {
      for (int count = 0; count < 16; count++) {
        labelGenerate[count].Text = Convert.ToDouble(data.DMM_MeasuredValues[count]/1000.0).ToString("F" + data.NUMBER_OF_FORMAT_DIGITS.ToString());
        labelMeasured[count].Text = Convert.ToDouble(data.VM_MeasuredValues[count]/1000.0).ToString("F" + data.NUMBER_OF_FORMAT_DIGITS.ToString());
        labelError[count].Text = data.CalculatedError[count].ToString("F3");
      }
      
      data.deactivateGeneration();
      // Passing false shows the after table and hides the manual entry panel.
      enableManualMode(false);
      if (parent.theDMM.CONNECTED)
        STOP_MEASUREMENT_THREAD = true;
    }

    #endregion

    /// <summary>
    /// Write-only: any assignment, true or false, clears ContinueTest.
    /// </summary>
    public bool STOP_MEASUREMENT_THREAD {
      set { ContinueTest = false; }
    }
    /// <summary>
    /// Write-only switch that requests one measurement pass from the worker.
    /// </summary>
    public bool GET_DMM_VALUE {
      set { getDMMValue = value; }
    }
    /// <summary>
    /// ContinueTest must be true before the worker starts, or its loop ends at once. getDMMValue is
    /// cleared so the worker waits for doMeasure to request a reading.
    /// </summary>
    private void startMeasurement(bool autoTest) {
      ContinueTest = true;
      GET_DMM_VALUE = false;
      if (autoTest) {
        measureThreadDMM = new Thread(new ThreadStart(thread_MeasureDMM));
        measureThreadDMM_ID = measureThreadDMM.ManagedThreadId;
        ThreadRegistartion.RegisterThread(measureThreadDMM_ID, "measureThreadDMM_VM");
        measureThreadDMMStopped = false;
        measureThreadDMM.Start();
      }
    }


    /// <summary>
    /// Averages the instrument's own reading over up to 9 successful ReadMeanValue calls. It
    /// returns 0 at once if the test is stopped, and it gives up after 102 attempts, keeping any
    /// samples it has or returning 0 if there are none. With all 9 samples, the highest and lowest
    /// are dropped: seven 1000s, one 990 and one 1020 sum to 9010, minus 2010 leaves 7000, and 7000
    /// / 7 = 1000.
    /// </summary>
    private int getVoltmeterValue() {
      long val = 0;
      int noOfMeasurements = 0;
      int value;
      int maxVal = -999999999, minVal = 999999999;
      int noMeasurements = MEASUREMENTS_TO_READ;
      int noOfReadAttempts = 0;

      while (noOfMeasurements < noMeasurements) {
        if (!ContinueTest) {
          return 0;
        }
        value = 0;
        if (data.ReadMeanValue("IO", out value)) {
          maxVal = value > maxVal ? value : maxVal;
          minVal = value < minVal ? value : minVal;
          val = val + value;
          noOfMeasurements++;
        }
        if (noOfReadAttempts++ > 100) {
          if (noOfMeasurements != 0) {
            break;
          }
          return 0;
        }
      }
      if (noOfMeasurements > 8) {
        val = val - (maxVal + minVal);
        noOfMeasurements = noOfMeasurements - 2;
      }
      value = Convert.ToInt32(val / noOfMeasurements);
      return value;
    }

    /// <summary>
    /// Sends measured value in uV to calling tread
    /// </summary>

    #region TestThreads

    private void thread_MeasureDMM() {
      // Worker loop that polls getDMMValue every 50 ms. Each request waits 2 s, takes 9 multimeter
      // readings and passes their trimmed mean in microvolts to measureCallback, which may itself
      // request the next reading.
      bool ErrorInMeasurement = false;
      short errorCount = 0;

      while (ContinueTest) {
        if (getDMMValue) {
          long val = 0;
          int value = 0;
          int maxVal = -999999999, minVal = 999999999;
          int noMeasurements = 9;

          // Cleared before measuring, so a request made by measureCallback during this pass starts
          // a fresh pass afterwards.
          GET_DMM_VALUE = false;
          Thread.Sleep(2000);
          int noOfMeasurements = 0;
          short nDmmErrors = 0;
          // More than 5 consecutive failed reads abandon the pass with the sums zeroed, so the
          // value handed on is 0.
          while (noOfMeasurements < noMeasurements) {
            if (!ContinueTest) {
              break;
            }
            if (measure(ref value)) {
              maxVal = value > maxVal ? value : maxVal;
              minVal = value < minVal ? value : minVal;
              val = val + value;
              noOfMeasurements++;
              nDmmErrors = 0;
            }
            else {
              nDmmErrors++;
              if (nDmmErrors > 5) {
                maxVal = 0;
                minVal = 0;
                val = 0;
                break;
              }
            }
          }
          if(!ContinueTest) { // In case generator has been stopped/reset.
            break;
          }
          // Drops the highest and lowest readings and divides by 7. With nine readings of 5000000
          // µV except 4999990 and 5000020, the sum is 45000010, minus 10000010 leaves 35000000,
          // and dividing by 7 gives 5000000.
          val = val - (maxVal + minVal);
          value = Convert.ToInt32(val / 7);
          measureCallBackRespons = true;
          measureCallback(0, value);
          
          // measureCallback clears measureCallBackRespons when either reading is out of limits.
          // errorCount counts consecutive such results and a good result resets it; the
          // post-increment test trips on the fourth, which stops the loop.
          if (measureCallBackRespons) {
            errorCount = 0;
          }
          else if(errorCount++ > 2){
            ErrorInMeasurement = true;
            ContinueTest = false;
            break;
          }
        }
        Thread.Sleep(50);
      }
      // After an abort, generation is stopped, the operator is warned and the whole test restarts
      // through RestartTest, which marshals itself to the UI thread.
      if (ErrorInMeasurement) {
        data.deactivateGeneration();
        MsgBox.Show(Languages.Translate.T("Illegal measured value") + "\n" + Languages.Translate.T("Check connections"), Languages.Translate.T("Measurement Error"));
        RestartTest();
      }
      ThreadRegistartion.UnregisterThread(measureThreadDMM_ID);
    }

    /// <summary>
    /// One write/read exchange with the multimeter, waiting 700 ms after the write. It returns the
    /// raw reply, or null when the write or read fails or ParseMessage rejects the reply; a
    /// rejected reply is followed by an empty write and a discarded read.
    /// </summary>
    private string WriteReadMsg(string message) {
      int sleepTime = 700;
      string respons = null;
      if (parent.theDMM.Write(message) == COM_RESPONSE.OK) {
        Thread.Sleep(sleepTime);
        if (parent.theDMM.Read(out respons) != COM_RESPONSE.OK) {
          respons = null;
        }
        else if (parent.theDMM.ParseMessage(respons, message) == null) {
          parent.theDMM.Write("");
          respons = null;
          parent.theDMM.Read(out respons);
          respons = null;
        }
      }
      return respons;
    }
    /// <summary>
    /// Queries one reading with READ?, parses it and converts volts to whole microvolts after
    /// rounding to 6 decimals: 1.2345678 becomes 1.234568 and then 1234568. Returns false, with
    /// value 0, when no reply or no parsable value comes back.
    /// </summary>
    private bool measure(ref int value) {
      int sleepTime = 10;
      value = 0;
      bool ok = false;
      
      string message = "READ?";
      string measure = null;

      Thread.Sleep(sleepTime);
      
      message = "READ?";
      measure = null;
      if ((measure = WriteReadMsg(message)) == null)
      {
        return false;
      }
      
      Thread.Sleep(sleepTime);

      string measurement = parent.theDMM.ParseResponse(measure, message);
      if (measurement == null) {
        parent.theDMM.Write("");
      }
      else {
        Double meas = Convert.ToDouble(measurement);
        value = Convert.ToInt32(Math.Round(meas, 6) * 1000000);
        ok = true;
      }
      return ok;
    }
    #endregion

    /// <summary>
    /// Acts only in manual mode, where the entry panel covers the lower half. One table is shown at
    /// a time, and for rows 8–15 the after table is moved up into the before table's place;
    /// displayBoth restores the default layout with both tables.
    /// </summary>
    private void ChangeDisplay(bool displayBoth) {
      if (!parent.theDMM.CONNECTED) {
        if (displayBoth) {
          this.InvokeIfRequired(e => {
            panelBeforeCal_1.Visible = true;
            panelAfter_1.Location = new Point(panelAfterDefaultLocation.X, panelAfterDefaultLocation.Y);
            panelAfter_1.Visible = true;
          });
          return;
        }
        else {
          // Checked only at the positive rows, which start each range pair; the panels switch only
          // if the needed one is hidden.
          if (currentTest==0 || currentTest==2 || currentTest==4 || currentTest==6) {
            this.InvokeIfRequired(e => {
              if (!panelBeforeCal_1.Visible) {
                panelBeforeCal_1.Visible = true;
                panelAfter_1.Visible = false;
              }
            });


          }
          else if (currentTest == 8 || currentTest == 10 || currentTest == 12 || currentTest == 14) {
            this.InvokeIfRequired(e => {
              if (!panelAfter_1.Visible) {
                panelAfter_1.Location = new Point(panelBeforeCal_1.Location.X, panelBeforeCal_1.Location.Y);
                panelBeforeCal_1.Visible = false;
                panelAfter_1.Visible = true;
              }
            });
          }
        }
        // Pre-fills the entry box with GetManuallValueToDisplay's text for the current row and
        // selects it for overtyping.
        this.InvokeIfRequired(e => {
          textBoxManualValue.Text = data.GetManuallValueToDisplay();
          textBoxManualValue.Focus();
          textBoxManualValue.SelectAll();
        });
      }
    }
    /// <summary>
    /// Handles one reference value in microvolts (Cmd 0 only) from the worker or the Next button.
    /// It reads the instrument, then either corrects the generator and asks for a new reference, or
    /// records the row and moves on.
    /// </summary>
    private void measureCallback(int Cmd, int theValue) {
      if (Cmd == 0) {
        int DMM_valueInMicroV = theValue;
        if (!data.ValueWhithinLimits(DMM_valueInMicroV)) {
          measureCallBackRespons = false;
        }
        // Converts microvolts to whole millivolts: 1234568 µV gives 1234.568 and then 1235 mV.
        int DMM_valueIn_mV = Convert.ToInt32(Math.Round(Convert.ToDouble(DMM_valueInMicroV) / 1000, 3));
        
        this.InvokeIfRequired(e => DMM_Value(DMM_valueIn_mV));

        // This instrument read runs on the calling thread, so the worker or, in manual mode, the
        // UI thread blocks while up to 9 samples are taken.
        int VM_valueIn_mV = getVoltmeterValue();
        
        if (!data.ReadValueWhithinLimits(VM_valueIn_mV*1000)) {
          measureCallBackRespons = false;
        }
        this.InvokeIfRequired(e => displayMeanValue(VM_valueIn_mV));

        int diff = 0;
        // If the reference is more than MAX_DIFF from the set point, the generator moves by a
        // damped step from adjustGenerateOutPut and restarts on the same row, and a new reading is
        // requested; nothing is recorded for this pass.
        if (!checkValue(DMM_valueInMicroV, ref diff)) {
          DMM_valueInMicroV = adjustGenerateOutPut(data.VALUE_TO_SET*1000, diff);
          // adjustGenerateOutPut works in microvolts while ValuesToGenerate holds millivolts, so
          // the result is rounded back: 1004800 µV becomes 1005 mV.
          DMM_valueInMicroV = Convert.ToInt32(Math.Round(Convert.ToDouble(DMM_valueInMicroV) / 1000, 3));
          data.ValuesToGenerate[currentTest] = DMM_valueInMicroV;
          data.CURRENT_TEST = currentTest;
          data.SetRange();
          data.Generate();
          Thread.Sleep(300);
          GET_DMM_VALUE = true;

          return;
        }
        // Accepted: the reference is saved for the row, the results are evaluated, and the next
        // row starts or the run finishes.
        data.DMM_MeasuredValues[currentTest] = DMM_valueIn_mV;
        EndOfCalibrateRange(VM_valueIn_mV);
        SetupNextCalibrationRange();
      }
    }

    /// <summary>
    /// Picks the data object's calibration colour set while calibrating and its normal set
    /// otherwise.
    /// </summary>
    private void ChangeBackgroundColors() {
      if (CalibrationState.Equals(CalibrationData.CALIBRATION_STATE.STATE_CALIBRATE)) {
        CLEARED_COLOR_VM = data.CLEARED_COLOR_CALIBRATION;
        ERROR_COLOR_VM = data.ERROR_COLOR_CALIBRATION;
        OK_COLOR_VM = data.OK_COLOR_CALIBRATION;
        ONGOING_COLOR_VM = data.ONGOING_COLOR_CALIBRATION;
        PERFORMED_COLOR_VM = data.PERFORMED_COLOR_CALIBRATION;
      }
      else {
        CLEARED_COLOR_VM = data.CLEARED_COLOR;
        ERROR_COLOR_VM = data.ERROR_COLOR;
        OK_COLOR_VM = data.OK_COLOR;
        ONGOING_COLOR_VM = data.ONGOING_COLOR;
        PERFORMED_COLOR_VM = data.PERFORMED_COLOR;
      }
    }

    /// <summary>
    /// Returns the next row in the after phase and switches state at the end of each pair (rows 9,
    /// 11, 13, 15). After a calibrate pass, the state turns to read and the index steps back 2 so
    /// the same pair is checked. After a read pass, a failed pair with fewer than
    /// MAX_NO_CALIBRATIONS rounds raises the counter and is calibrated again; otherwise the counter
    /// resets and the next pair starts in calibrate state.
    /// </summary>
    private int SetNextCalibrationTestAndState() {
      int returnValue = 0;
      bool changedIndex = false;
      if (currentTest == 9 || currentTest == 11 || currentTest == 13 || currentTest == 15) {
        if (CalibrationState.Equals(CalibrationData.CALIBRATION_STATE.STATE_CALIBRATE)) {
          CalibrationState = CalibrationData.CALIBRATION_STATE.STATE_READ;
          if (listIndexCalibrationList >= 2) {
            listIndexCalibrationList -= 2;
            changedIndex = true;
          }
          else {
            MsgBox.Show("Illegal calibration list index", "ERROR");
          }
        }
        else {
          if (CalibrationCounter < MAX_NO_CALIBRATIONS) {
            if (data.CALIBRATION_PASSED) { //if the previous calibration was OK, we do not need to re-calibrate
              CalibrationCounter = 1; 
            }
            else {
              CalibrationCounter++;
              if (listIndexCalibrationList >= 2) {
                listIndexCalibrationList -= 2;
                changedIndex = true;
              }
              else {
                MsgBox.Show("Illegal calibration list index", "ERROR");
              }
            }
          }
          else {
            CalibrationCounter = 1;
          }
          CalibrationState = CalibrationData.CALIBRATION_STATE.STATE_CALIBRATE;
        }
        ChangeBackgroundColors();
      }
      // A rewound pair has its cells cleared and its positive row marked as ongoing before it
      // reruns.
      if (changedIndex) {
        int testToClear = (int)calibrationList.ElementAt(listIndexCalibrationList);
        this.InvokeIfRequired(e => {
          ClearField(testToClear);
          ClearField(testToClear + 1);
          labelGenerate[testToClear].BackColor = ONGOING_COLOR_VM;
        });
      }
      // Example with list [8, 9]: rows 8 and 9 run calibrating; at 9 the index drops to 0, so 8
      // and 9 run again reading. If that read fails, the index drops to 0 once more for a second
      // calibration.
      returnValue = (int)calibrationList.ElementAt(listIndexCalibrationList++);
      return returnValue;
    }

    private void ClearField(int field)
    {
      labelGenerate[field].BackColor = CLEARED_COLOR_VM;
      labelMeasured[field].Text = "";
      labelMeasured[field].BackColor = CLEARED_COLOR_VM;
      labelError[field].Text = "";
      labelError[field].BackColor = CLEARED_COLOR_VM;
    }

    /// <summary>
    /// Decides whether the after phase is finished. It is never finished right after a calibrate
    /// pass, nor after a failed read while another round is allowed; otherwise only when the index
    /// has passed the list's end.
    /// </summary>
    private bool IsLastTestCalibration() {
      if (CalibrationState.Equals(CalibrationData.CALIBRATION_STATE.STATE_CALIBRATE)) {
        return false;
      }
      if (CalibrationCounter < MAX_NO_CALIBRATIONS) {
        if (!data.CALIBRATION_PASSED) {
          return false;
        }
      }
      return (listIndexCalibrationList >= calibrationList.Count());
    }

    /// <summary>
    /// Advances the run after a row is recorded. The first pass runs rows 0–7 in order; after row 7
    /// the after phase begins if any row failed, otherwise the run ends. In the after phase,
    /// SetNextCalibrationTestAndState sets the order.
    /// </summary>
    private void SetupNextCalibrationRange() {
      bool isLastTest = false;
      //Test if it is last test
      if (!isCalibration) {
        isLastTest = (currentTest >= 7);
      }
      else {
        isLastTest = IsLastTestCalibration();
      }

      if (!isLastTest) {
        if (!isCalibration) {
          currentTest++;
        }
        else {
          currentTest = SetNextCalibrationTestAndState();
        }
        // Each new row is prepared the same way: initial set value, CURRENT_TEST, range,
        // generation, a 300 ms settle, a display update, then the reading request that wakes the
        // worker.
        SetInitialGeneratorValue(currentTest);
        data.CURRENT_TEST = currentTest;
        data.SetRange();
        data.Generate();
        Thread.Sleep(300);

        ChangeDisplay(false);
        this.InvokeIfRequired(e => labelGenerate[currentTest].BackColor = ONGOING_COLOR_VM);
        GET_DMM_VALUE = true;
      }
      else {//Last test before after calibration
        // First pass done with failures: build the pair list from the failing rows, clear those
        // after-rows and start the first pair in calibrate state.
        if (!isCalibration && calibrationList.Count > 0) {
          listIndexCalibrationList = 0;
          isCalibration = true;
          CalibrationState = CalibrationData.CALIBRATION_STATE.STATE_CALIBRATE;
          CalibrationCounter = 1;
          ChangeBackgroundColors();
          calibrationList = setupCalibrationList();
          setupCalibrationData();
          currentTest = (int)calibrationList.ElementAt(listIndexCalibrationList++);
          SetInitialGeneratorValue(currentTest);
          data.CURRENT_TEST = currentTest;
          data.SetRange();
          data.Generate();
          Thread.Sleep(300);
          ChangeDisplay(false);
          this.InvokeIfRequired(e => labelGenerate[currentTest].BackColor = ONGOING_COLOR_VM);
          GET_DMM_VALUE = true;
        }
        else {
          // Run finished: generation stops and both tables are shown.
          ChangeDisplay(true);
          data.deactivateGeneration();
          Thread.Sleep(500);
          if (session != null) session.StopTestSession();
          // Results of an after phase are stored when the read pass ends on the last pair's
          // negative row.
          if (isCalibration && CalibrationState.Equals(CalibrationData.CALIBRATION_STATE.STATE_READ) && isTimeToStoreResults()) {
            if (!data.Store(true)) {
              MsgBox.Show(Languages.Translate.T("Failed to Store calibration data"), Languages.Translate.T("ERROR"));
            }
          }
          // A run that passed without stored data is stored too; if that store fails, nothing
          // further happens.
          if (!data.STORED && data.RESULT_OK) {
            if (!data.Store(true)) return;
          }
          // Marks the board done and fetches the calibration time, then on the UI thread shows it
          // and reports pass or fail to the parent.
          if (data.STORED || data.RESULT_OK) {
            data.TEST_READY = true;
            data.STORED = true;
            data.GetCalibrationDateTime();
            this.InvokeIfRequired(e => {
              labelLastCalibDate.Text = data.CALDATE_STRING;
              parent.CalibrationStored();
              parent.SET_PASS_FAIL(data.PASSED, currentTab);
            });
          }
        }
      }
    }
    /// <summary>
    /// Seeds the set value for a row. Negative rows mirror their positive partner (row 1 gets -1 ×
    /// row 0), and each after-row 8–15 copies before-row test − 8. Since measureCallback may have
    /// corrected the positive row, the mirror starts from the corrected value.
    /// </summary>
    private void SetInitialGeneratorValue(int test) {
      switch (test) {
        case 0:
        case 2:
        case 4:
        case 6:
          //do nothing
          break;
        case 1:
          data.ValuesToGenerate[test] = -1 * data.ValuesToGenerate[0];
          break;
        case 3:
          data.ValuesToGenerate[test] = -1 * data.ValuesToGenerate[2];
          break;
        case 5:
          data.ValuesToGenerate[test] = -1 * data.ValuesToGenerate[4];
          break;
        case 7:
          data.ValuesToGenerate[test] = -1 * data.ValuesToGenerate[6];
          break;

        case 8:
          data.ValuesToGenerate[test] = data.ValuesToGenerate[0];
          break;
        case 9:
          data.ValuesToGenerate[test] = data.ValuesToGenerate[1];
          break;
        case 10:
          data.ValuesToGenerate[test] = data.ValuesToGenerate[2];
          break;
        case 11:
          data.ValuesToGenerate[test] = data.ValuesToGenerate[3];
          break;
        case 12:
          data.ValuesToGenerate[test] = data.ValuesToGenerate[4];
          break;
        case 13:
          data.ValuesToGenerate[test] = data.ValuesToGenerate[5];
          break;
        case 14:
          data.ValuesToGenerate[test] = data.ValuesToGenerate[6];
          break;
        case 15:
          data.ValuesToGenerate[test] = data.ValuesToGenerate[7];
          break;
        default:
          break;
      }
    }
    /// <summary>
    /// On the UI thread, clears the cells of every row in the new pair list and shows each row's
    /// initial set value.
    /// </summary>
    private void setupCalibrationData() {
      this.InvokeIfRequired(e =>
        {
          foreach (IO_VM_CalibrationData.MEASURE_TYPE i in calibrationList){
            int test = (int)i;
            data.CURRENT_TEST = test;
            labelGenerate[test].Text = (Convert.ToDouble(data.INITAL_VALUE_TO_SET)/1000).ToString("F" + data.NUMBER_OF_FORMAT_DIGITS.ToString());
            labelGenerate[test].BackColor = CLEARED_COLOR_VM;
            labelMeasured[test].Text = "";
            labelMeasured[test].BackColor = CLEARED_COLOR_VM;
            labelError[test].Text = "";
            labelError[test].BackColor = CLEARED_COLOR_VM;
          }
        });

    }
    /// <summary>
    /// Builds the after-phase list. For each range where the first pass recorded a failing positive
    /// or negative row, both after-rows of that range are added, positive first, in ascending range
    /// order. The enum values serve directly as row numbers.
    /// </summary>
    private List<IO_VM_CalibrationData.MEASURE_TYPE> setupCalibrationList() {
      List<IO_VM_CalibrationData.MEASURE_TYPE> calibrationList = new List<IO_VM_CalibrationData.MEASURE_TYPE>();
      if (this.calibrationList.Contains(IO_VM_CalibrationData.MEASURE_TYPE.RANGE_1_POS_BEF) || this.calibrationList.Contains(IO_VM_CalibrationData.MEASURE_TYPE.RANGE_1_NEG_BEF)) {
        AddRange1ToList(ref calibrationList);
      }
      if (this.calibrationList.Contains(IO_VM_CalibrationData.MEASURE_TYPE.RANGE_10_POS_BEF) || this.calibrationList.Contains(IO_VM_CalibrationData.MEASURE_TYPE.RANGE_10_NEG_BEF)) {
        AddRange10ToList(ref calibrationList);
      }
      if (this.calibrationList.Contains(IO_VM_CalibrationData.MEASURE_TYPE.RANGE_100_POS_BEF) || this.calibrationList.Contains(IO_VM_CalibrationData.MEASURE_TYPE.RANGE_100_NEG_BEF)) {
        AddRange100ToList(ref calibrationList);
      }
      if (this.calibrationList.Contains(IO_VM_CalibrationData.MEASURE_TYPE.RANGE_900_POS_BEF) || this.calibrationList.Contains(IO_VM_CalibrationData.MEASURE_TYPE.RANGE_900_NEG_BEF)) {
        AddRange900ToList(ref calibrationList);
      }
      return calibrationList;
    }
    private void AddRange1ToList(ref List<IO_VM_CalibrationData.MEASURE_TYPE> theList) {
      theList.Add(IO_VM_CalibrationData.MEASURE_TYPE.RANGE_1_POS_AFT);
      theList.Add(IO_VM_CalibrationData.MEASURE_TYPE.RANGE_1_NEG_AFT);
    }
    private void AddRange10ToList(ref List<IO_VM_CalibrationData.MEASURE_TYPE> theList) {
      theList.Add(IO_VM_CalibrationData.MEASURE_TYPE.RANGE_10_POS_AFT);
      theList.Add(IO_VM_CalibrationData.MEASURE_TYPE.RANGE_10_NEG_AFT);
    }
    private void AddRange100ToList(ref List<IO_VM_CalibrationData.MEASURE_TYPE> theList) {
      theList.Add(IO_VM_CalibrationData.MEASURE_TYPE.RANGE_100_POS_AFT);
      theList.Add(IO_VM_CalibrationData.MEASURE_TYPE.RANGE_100_NEG_AFT);
    }
    private void AddRange900ToList(ref List<IO_VM_CalibrationData.MEASURE_TYPE> theList) {
      theList.Add(IO_VM_CalibrationData.MEASURE_TYPE.RANGE_900_POS_AFT);
      theList.Add(IO_VM_CalibrationData.MEASURE_TYPE.RANGE_900_NEG_AFT);
    }

    /// <summary>
    /// Runs on the UI thread via InvokeIfRequired; millivolts are shown as volts.
    /// </summary>
    private void displayMeanValue(int value) {
      labelMeasured[currentTest].BackColor = PERFORMED_COLOR_VM;
      labelMeasured[currentTest].Text = Convert.ToDouble(value/1000.0).ToString("F" + data.NUMBER_OF_FORMAT_DIGITS.ToString());
    }
    /// <summary>
    /// True for any after-row 8–15, and only in the after phase.
    /// </summary>
    private bool isTimeToWriteMeanValue() {
      bool isTimeToWriteMeanValue = false;
      if (isCalibration) {
        if (currentTest == 8 || currentTest == 9 || currentTest == 10 || currentTest == 11 || currentTest == 12 || currentTest == 13 || currentTest == 14 || currentTest == 15) {
          isTimeToWriteMeanValue = true;
        }
      }
      return isTimeToWriteMeanValue;
    }
    /// <summary>
    /// The list ends with the negative after-row of its highest range, so storing happens only when
    /// that row is current. A list covering the 1V and 100V ranges stores at row 13.
    /// </summary>
    private bool isTimeToStoreResults() {
      bool isTimeToStore = false;
      if (isCalibration) {
        if (calibrationList.Contains(IO_VM_CalibrationData.MEASURE_TYPE.RANGE_900_NEG_AFT)) {
          isTimeToStore = (currentTest == 15);
        }
        else if (calibrationList.Contains(IO_VM_CalibrationData.MEASURE_TYPE.RANGE_100_NEG_AFT)) {
          isTimeToStore = (currentTest == 13);
        }
        else if (calibrationList.Contains(IO_VM_CalibrationData.MEASURE_TYPE.RANGE_10_NEG_AFT)) {
          isTimeToStore = (currentTest == 11);
        }
        else if (calibrationList.Contains(IO_VM_CalibrationData.MEASURE_TYPE.RANGE_1_NEG_AFT)) {
          isTimeToStore = (currentTest == 9);
        }
      }
      return isTimeToStore;
    }
    /// <summary>
    /// Records the instrument reading for the current row, gets error and deviation from the data
    /// object and judges the row against the accepted deviation for its range.
    /// </summary>
    private void EndOfCalibrateRange(int value) {
      data.VM_MeasuredValues[currentTest] = value;
      double error = data.calculateError(value);

      double deviation = data.CalculateDeviation();
      double allowedDeviation = data.AcceptedDeviation[(int)data.RANGE];

      bool passed = deviation <= allowedDeviation;
      Color backColor_LabelError = passed ? OK_COLOR_VM : this.ERROR_COLOR_VM;
      // Pass/fail is kept for the first pass and for read passes; calibrate passes only update the
      // display.
      if ((!isCalibration) || ( isCalibration && CalibrationState.Equals(CalibrationData.CALIBRATION_STATE.STATE_READ))) {
        data.PassFail[currentTest] = passed;
      }

      this.InvokeIfRequired(e => {
        labelGenerate[currentTest].BackColor = PERFORMED_COLOR_VM;
        labelMeasured[currentTest].Text = Convert.ToDouble(value/1000.0).ToString("F" + data.NUMBER_OF_FORMAT_DIGITS.ToString());
        labelMeasured[currentTest].BackColor = PERFORMED_COLOR_VM;
        labelError[currentTest].Text = error.ToString("F3");
        labelError[currentTest].BackColor = backColor_LabelError;
      });

      //Copy data to "AFTER-section"
      if (isLastTestOfOneRange_BeforeCal()) {
        // After the negative row of a before pair (1, 3, 5, 7), the pair's results are copied into
        // the matching after rows, so the after table is filled even for ranges that need no
        // calibration.
        this.InvokeIfRequired(e => {
          copyDataToAfterCal();
        });
      }
      //Set flags
      if (!passed) {
        // Only a first-pass failure marks the run failed and queues the row; the cast turns the
        // row number into the list's enum type.
        if (!data.IS_CALIBRATION_AFTER && !isCalibration) { 
          data.RESULT_OK = false;
          calibrationList.Add((IO_VM_CalibrationData.MEASURE_TYPE)currentTest);
        }
      }
      //Write mean-value if generator has been calibrated (if calibration after)
      if (isCalibration && CalibrationState.Equals(CalibrationData.CALIBRATION_STATE.STATE_CALIBRATE) && isTimeToWriteMeanValue()) {
        // In a calibrate pass, the accepted multimeter value in millivolts is written to the
        // instrument under data.NAME.
        int dmmValue = data.DMM_MeasuredValues[currentTest];
        if (!data.WriteMeanValue(data.NAME, dmmValue)) {
          MsgBox.Show(Languages.Translate.T("Failed to write mean value"), Languages.Translate.T("ERROR"));
        }
      }
    }
    private void copyDataToAfterCal() {
      // The pair passes only if both rows passed, and the error cells of both after rows are
      // coloured by that combined result. With currentTest 3, rows 2 and 3 are copied into rows 10
      // and 11.
      bool resultAfterCalibration = data.PassFail[currentTest] && data.PassFail[currentTest-1];
      int toTest = getRangeAfterCalFromBeforeCalRange(); //AFT-test
      int fromTest = toTest-1; //BEF-test
      
      //Data to variables
      data.DMM_MeasuredValues[fromTest] = data.DMM_MeasuredValues[currentTest - 1];
      data.DMM_MeasuredValues[toTest] = data.DMM_MeasuredValues[currentTest];

      data.ValuesToGenerate[fromTest] = data.ValuesToGenerate[currentTest - 1];
      data.ValuesToGenerate[toTest] = data.ValuesToGenerate[currentTest];

      data.VM_MeasuredValues[fromTest] = data.VM_MeasuredValues[currentTest - 1];
      data.VM_MeasuredValues[toTest] = data.VM_MeasuredValues[currentTest];

      data.CalculatedError[fromTest] = data.CalculatedError[currentTest - 1];
      data.CalculatedError[toTest] = data.CalculatedError[currentTest];

      data.PassFail[fromTest] = data.PassFail[currentTest - 1];
      data.PassFail[toTest] = data.PassFail[currentTest];

      labelGenerate[fromTest].Text = Convert.ToDouble(data.DMM_MeasuredValues[fromTest] / 1000.0).ToString("F" + data.NUMBER_OF_FORMAT_DIGITS.ToString());
      labelMeasured[fromTest].Text = Convert.ToDouble(data.VM_MeasuredValues[fromTest] / 1000.0).ToString("F" + data.NUMBER_OF_FORMAT_DIGITS.ToString());
      labelError[fromTest].Text = data.CalculatedError[fromTest].ToString("F3");

      labelGenerate[toTest].Text = Convert.ToDouble(data.DMM_MeasuredValues[toTest] / 1000.0).ToString("F" + data.NUMBER_OF_FORMAT_DIGITS.ToString());
      labelMeasured[toTest].Text = Convert.ToDouble(data.VM_MeasuredValues[toTest] / 1000.0).ToString("F" + data.NUMBER_OF_FORMAT_DIGITS.ToString());
      labelError[toTest].Text = data.CalculatedError[toTest].ToString("F3");

      labelGenerate[fromTest].BackColor = PERFORMED_COLOR_VM;
      labelMeasured[fromTest].BackColor = PERFORMED_COLOR_VM;
      labelGenerate[toTest].BackColor = PERFORMED_COLOR_VM;
      labelMeasured[toTest].BackColor = PERFORMED_COLOR_VM;
      if (resultAfterCalibration) {
        labelError[fromTest].BackColor = OK_COLOR_VM;
        labelError[toTest].BackColor = OK_COLOR_VM;
      }
      else {
        labelError[fromTest].BackColor = ERROR_COLOR_VM;
        labelError[toTest].BackColor = ERROR_COLOR_VM;
      }
    }

    private bool isLastTestOfOneRange_BeforeCal() {
      switch (currentTest) {
        case 1:
        case 3:
        case 5:
        case 7:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// Maps a negative before-row to its negative after-row (row + 8); any other row gives 0.
    /// </summary>
    private int getRangeAfterCalFromBeforeCalRange() {
      switch (currentTest) {
        case 1:
          return 9;
        case 3:
          return 11;
        case 5:
          return 13;
        case 7:
          return 15;
        default:
          return 0;
      }
    }

    /// <summary>
    /// Shows the reference reading, in millivolts, as volts in the current row's set cell.
    /// </summary>
    private void DMM_Value(int value) {
      labelGenerate[currentTest].Text = Convert.ToDouble(value/1000.0).ToString("F" + data.NUMBER_OF_FORMAT_DIGITS.ToString());
      labelGenerate[currentTest].BackColor = ONGOING_COLOR_VM;

    }
    /// <summary>
    /// Damped correction in microvolts. Differences of 10000 or more are applied at 90%, above 5000
    /// at 80%, above 2000 at 50%, and smaller ones in full. A set point of 1000000 with Diff 6000
    /// gives 6000 − 1200 = 4800 and a result of 1004800; Diff 3000 adds 1500. Results above
    /// 305000000 are capped there, and there is no lower cap.
    /// </summary>
    private int adjustGenerateOutPut(int value, int Diff) {
      int absDiff = Math.Abs(Diff);
      if (absDiff < 10000) {
        if (absDiff > 5000) {
          Diff = Diff - Diff / 5;
        }
        else if (absDiff > 2000) {
          Diff = Diff / 2;
        }
      }
      else {
        Diff = Diff - Diff / 10;
      }
      value = value + Diff;
      if (value > 305000000) {
        value = 305000000;
      }
      return value;
    }

    /// <summary>
    /// diff is the set point in microvolts minus the reading: a set point of 1000 mV and a reading
    /// of 995000 µV give diff 5000. The check fails when its absolute value exceeds MAX_DIFF.
    /// </summary>
    private bool checkValue(int value, ref int diff) {
      diff = data.INITAL_VALUE_TO_SET * 1000 - value;
      if (Math.Abs(diff) > data.MAX_DIFF) {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Switches between manual entry and the plain layout. With enable true, the manual panel
    /// replaces the after table at the bottom and the knob handler is attached to the entry box;
    /// the after table is always moved back to its default place.
    /// </summary>
    public void enableManualMode(bool enable) {
      panelBeforeCal_1.Visible = true;
      panelManually.Visible = enable;
      panelAfter_1.Visible = !enable;
      panelAfter_1.Location = new Point(panelAfterDefaultLocation.X, panelAfterDefaultLocation.Y);
      textBoxManualValue.Text = data.GetManuallValueToDisplay();
      if (enable) {
        keyDownEvent = new KeyEventHandler(RotationKnobEventListener);
        textBoxManualValue.KeyDown += keyDownEvent;
      }
      textBoxManualValue.Focus();
      textBoxManualValue.SelectAll();
    }
    /// <summary>
    /// Knob step up, only in manual mode while the Next button is enabled. Unparsable text is left
    /// as it is, and data.IncreaseValue decides the step.
    /// </summary>
    public void Increase(int speed) {
      if (!parent.theDMM.CONNECTED && buttonNext1.Enabled) {
        double Value;
        if (!double.TryParse(textBoxManualValue.Text, out Value)) {
          return;
        }
        Value = data.IncreaseValue(Value, speed);
        string format = "F" + data.NUMBER_OF_FORMAT_DIGITS_MANUAL_FIELD;
        textBoxManualValue.Text = Value.ToString(format);
      }
    }
    public void Decrease(int speed) {
      if (!parent.theDMM.CONNECTED && buttonNext1.Enabled) {
        double Value;
        if (!double.TryParse(textBoxManualValue.Text, out Value)) {
          return;
        }
        Value = data.DecreaseValue(Value, speed);
        string format = "F" + data.NUMBER_OF_FORMAT_DIGITS_MANUAL_FIELD;
        textBoxManualValue.Text = Value.ToString(format);
      }
    }



    #region Key event handler
    /// <summary>
    /// Maps knob keys on the entry box: Right/Left step by 1, Down/Up by 10 (Down increases), the
    /// two extra key codes by 100, and Return submits. Every key is marked handled while the manual
    /// panel is visible and enabled.
    /// </summary>
    private void RotationKnobEventListener(object sender, KeyEventArgs e) {
      if (panelManually.Enabled && panelManually.Visible) {
        switch (e.KeyCode) {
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
        case Keys.Return:{
          Enter();
          break;}
        default:
            break;
        }
        e.Handled = true;
      }
    }
    #endregion
  }
}
