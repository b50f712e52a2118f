#region Using
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using SverkerDLL;
using System.Linq;
using Languages;
using ImageContainer;
#endregion

namespace SuperSverker.hmi.tools.Calibration
{
    /// <summary>
    /// One instance serves one generator, chosen by the data object passed to InitializeData. Its
    /// fields are used both on the UI thread and on the measurement thread, so label changes made
    /// from the thread go through InvokeIfRequired.
    /// </summary>
    public class CalibrationControlGenerator : UserControl
    {
        #region Member variables
        /// <summary>
        /// Label per row holding the value the generator is set to. InitalizeControlArray fills it
        /// from the label Tags, so a slot is only non-null if a label with a matching Tag exists.
        /// </summary>
        public Control[] labelGenerate = new Control[12];
        /// <summary>
        /// Label per row for the measured value; its BackColor shows whether the row is cleared,
        /// ongoing or performed.
        /// </summary>
        public Control[] labelMeasured = new Control[12];
        /// <summary>
        /// Label per row for the deviation in percent; its BackColor shows pass (OK colour) or fail
        /// (error colour).
        /// </summary>
        public Control[] labelError = new Control[12];

        /// <summary>
        /// Compared with CalibrationCounter in IsLastTestCalibration. CalibrationCounter is only
        /// ever set to 1, so with the limit also at 1 that comparison never holds, and the end of
        /// the calibration list alone ends the run.
        /// </summary>
        private const uint MAX_NO_CALIBRATIONS = 1;

        // Key codes sent by the rotation knob when turned fast
        private const Keys KEY_KNOB_FAST_INCREASE = (Keys)146;
        private const Keys KEY_KNOB_FAST_DECREASE = (Keys)147;

        /// <summary>
        /// Calibration data for the generator under test, set by InitializeData and used for
        /// output, limits, error calculation and storage. The casts to CalibrationDataGenerators
        /// elsewhere need it to be of that type.
        /// </summary>
        private CalibrationData data;
        private string serialNumber;
        public SverkerCalibrationForm parent;
        /// <summary>
        /// Row index 0 to 11 of the test in progress. It indexes both the label arrays and the data
        /// arrays, and is copied into data.CURRENT_TEST before each Generate.
        /// </summary>
        public int currentTest;

        /// <summary>
        /// Worker thread created by startMeasurement to run thread_DMMMeasure. The stop paths set
        /// it to null after aborting or joining it.
        /// </summary>
        public Thread measureThreadDMM;
        public int measureThreadDMM_ID;
        /// <summary>
        /// True when no worker counts as running. startMeasurement clears it, and the stop paths
        /// set it before they abort the thread.
        /// </summary>
        public bool measureThreadDMMStopped = true;
        /// <summary>
        /// Loop condition of the worker thread. STOP_MEASUREMENT_THREAD clears it, and so does the
        /// worker itself when a callback fails.
        /// </summary>
        private bool ContinueTest = true;
        /// <summary>
        /// Request flag for one averaged reading. GET_DMM_VALUE sets it and the worker clears it as
        /// it starts measuring, so each request gives one callback.
        /// </summary>
        private bool measureValue = false;
        public AccessWrapperGpio Gpio = AccessWrapperGpio.Instance;
        /// <summary>
        /// Shared CANopen manager, used here for storing data, setting the control mode and sending
        /// the calibrate command.
        /// </summary>
        public SverkerDLL.CANOpen.CanOpenManager canopen = SverkerDLL.CANOpen.CanOpenManager.Instance;
        /// <summary>
        /// Result of the last measureCallback. The worker presets it to OK and the callback chain
        /// overwrites it with MEAS_ERROR or COMM_ERROR, which makes the worker stop.
        /// </summary>
        public CALLBACK_RESPONSE measureCallBackRespons;

        /// <summary>
        /// Designer positions of the after and calibration panels. They are saved in the
        /// constructor so ChangeDisplay(true) can move the panels back after manual mode has moved
        /// them to the top slot.
        /// </summary>
        private Point panelAfterDefaultLocation;
        private Point panelCalDefaultLocation;
        public SessionCal session;
        /// <summary>
        /// Set to zero in InitializeForMeasurement and each time a reading falls within limits.
        /// </summary>
        private int errorCounter;
        /// <summary>
        /// Kept so that CloseCtrl can detach the same handler that enableManualMode attached to the
        /// text box.
        /// </summary>
        private KeyEventHandler keyDownEvent;
        /// <summary>
        /// Holds the object created for the latest Next press, so it stays referenced.
        /// </summary>
        private HandleButtonNext handleButtonNext;
        /// <summary>
        /// Passed to parent.SET_PASS_FAIL so that the result is marked on this tab.
        /// </summary>
        public TabPage currentTab;
        /// <summary>
        /// True from StartMeasurement until the run is stopped or closed, or until device
        /// configuration fails.
        /// </summary>
        public bool TestRunning;

        // Colors for the output table
        public Color ERROR_COLOR_GEN = Color.Pink;
        /// <summary>
        /// These colours are not constant: ChangeBackgroundColors replaces all five with the data
        /// object's calibration colours or its normal colours when the calibration state changes.
        /// </summary>
        public Color OK_COLOR_GEN = Color.Lime;
        public Color ONGOING_COLOR_GEN = Color.Orange;
        public Color PERFORMED_COLOR_GEN = Color.Yellow;
        public Color CLEARED_COLOR_GEN = Color.White;

        // Element for the calibration procedure
        private CalibrationData.CALIBRATION_STATE CalibrationState;
        /// <summary>
        /// False during rows 0 to 3. It turns true when failed rows lead into the calibration
        /// phase, after which rows come from calibrationList.
        /// </summary>
        private bool isCalibration;
        private uint CalibrationCounter = 1;
        /// <summary>
        /// Has two roles. During rows 0 to 3 it collects each failed row, cast to MEASURE_TYPE.
        /// When that phase ends, setupCalibrationList replaces it with the rows to calibrate and
        /// re-check.
        /// </summary>
        private List<CalibrationDataGenerators.MEASURE_TYPE> calibrationList = new List<CalibrationDataGenerators.MEASURE_TYPE>();
        /// <summary>
        /// Next position to read from calibrationList; it advances each time a row is taken from
        /// the list.
        /// </summary>
        private int listIndexCalibrationList;
        /// <summary>
        /// Set true on the UI thread once stored data has been reported to the parent.
        /// </summary>
        public bool CalibrationFinished;

        /// <summary>
        /// Delegate types used to re-run RestartTest and StopTest on the UI thread through Invoke.
        /// </summary>
        public delegate void RESTART();
        private RESTART restart;
        public delegate void STOP_TST();
        private STOP_TST stopTst;

        #endregion

        #region Constructors
        /// <summary>
        /// The label arrays are filled from the three inner panels before anything reads them. The
        /// panel positions are saved after all three group panels are made visible at their
        /// designer places.
        /// </summary>
        public CalibrationControlGenerator(SverkerCalibrationForm Parent, SessionCal Session, TabPage tabPage)
        {
            parent = Parent;
            InitializeComponent();
            InitStrings();
            session = Session;
            currentTab = tabPage;

            InitalizeControlArray(this.panelBeforeCal);
            InitalizeControlArray(this.panelCal);
            InitalizeControlArray(this.panelAfterCal);
            panelBeforeCal_1.Visible = true;
            panelAfterCal_1.Visible = true;
            panelCal_1.Visible = true;
            panelAfterDefaultLocation = new Point(panelAfterCal_1.Location.X, panelAfterCal_1.Location.Y);
            panelCalDefaultLocation = new Point(panelCal_1.Location.X, panelCal_1.Location.Y);

            // Manual entry stays hidden until enableManualMode(true) is called.
            this.panelManually.Visible = false;           
        }
        #endregion
        #region Methods

        /// <summary>
        /// Replaces the designer texts with translated ones; each deviation header gets the
        /// translated word followed by a percent sign.
        /// </summary>
        private void InitStrings()
        {
            labelSerialNumHeader.Text = Languages.Translate.T("Serial no:");
            labelLastCalibDateHeader.Text = Languages.Translate.T("Last calibrated:");
            labelBeforeName.Text = Languages.Translate.T("Before:");
            labelCalibrationName.Text = Languages.Translate.T("Calibration:");
            labelAfterName.Text = Languages.Translate.T("After:");
            labelErr1Bef.Text = Languages.Translate.T("Dev") + " %";
            labelErr2Bef.Text = Languages.Translate.T("Dev") + " %";
            labelErr3Bef.Text = Languages.Translate.T("Dev") + " %";
            labelErr4Bef.Text = Languages.Translate.T("Dev") + " %";
            labelErr1Cal.Text = Languages.Translate.T("Dev") + " %";
            labelErr2Cal.Text = Languages.Translate.T("Dev") + " %";
            labelErr3Cal.Text = Languages.Translate.T("Dev") + " %";
            labelErr4Cal.Text = Languages.Translate.T("Dev") + " %";
            labelErr1After.Text = Languages.Translate.T("Dev") + " %";
            labelErr2After.Text = Languages.Translate.T("Dev") + " %";
            labelErr3After.Text = Languages.Translate.T("Dev") + " %";
            labelErr4After.Text = Languages.Translate.T("Dev") + " %";
            labelManually.Text = Languages.Translate.T("Enter measured value") + " (V):";
        }

        /// <summary>
        /// Steps the manual value up by an amount that data.IncreaseValue derives from speed, which
        /// the knob handler sends as 1, 10 or 100. It only acts without a multimeter and while Next
        /// is enabled, and it expects the text box to hold a number. The result is written back
        /// with NUMBER_OF_FORMAT_DIGITS_MANUAL_FIELD decimals; for example, 3 gives the format
        /// "F3".
        /// </summary>
        public void Increase(int speed)
        {
            if (!parent.theDMM.CONNECTED && buttonNext.Enabled)
            {
                double value = Convert.ToDouble(textBoxManualValue.Text);
                value = data.IncreaseValue(value, speed);
                string format = "F" + data.NUMBER_OF_FORMAT_DIGITS_MANUAL_FIELD;
                textBoxManualValue.Text = value.ToString(format);
            }
        }

        /// <summary>
        /// Mirror of Increase that uses data.DecreaseValue, with the same guards and formatting.
        /// </summary>
        public void Decrease(int speed)
        {
            if (!parent.theDMM.CONNECTED && buttonNext.Enabled)
            {
                double value = Convert.ToDouble(textBoxManualValue.Text);
                value = data.DecreaseValue(value, speed);
                string format = "F" + data.NUMBER_OF_FORMAT_DIGITS_MANUAL_FIELD;
                textBoxManualValue.Text = value.ToString(format);
            }
        }

        /// <summary>
        /// Knob Enter path: submits the typed value just as the Next button does, but only when no
        /// multimeter is connected.
        /// </summary>
        public void Enter()
        {
            if (!parent.theDMM.CONNECTED)
            {
                buttonNextClick();
            }
        }

        /// <summary>
        /// Shuts the control down. It stops output and asks the worker to end; if the worker is
        /// still marked running after 1 ms, it unregisters it, waits up to 200 ms and aborts it if
        /// it has not finished. Each step has its own catch, so a failure in one step still lets
        /// the later steps run. A one-second sleep comes before the key handler is removed and the
        /// session stopped.
        /// </summary>
        public void CloseCtrl()
        {
            TestRunning = false;
            try
            {
                data.deactivateGeneration();
            }
            catch
            {
                MsgBox.Show("Gen.CloseCtrl: 1", "Error");
            }
            STOP_MEASUREMENT_THREAD = true;
            if (measureThreadDMM != null && !measureThreadDMMStopped)
            {
                Thread.Sleep(1);
                if (!measureThreadDMMStopped)
                {
                    try
                    {
                        measureThreadDMMStopped = true;
                    }
                    catch
                    {
                        MsgBox.Show("Gen.CloseCtrl: 2", "Error");
                    }
                    try
                    {
                        if (measureThreadDMM != null)
                        {
                            ThreadRegistartion.UnregisterThread(measureThreadDMM_ID);
                            // Join with a 200 ms timeout returns false only if the thread is still
                            // alive, and that is the only case that leads to Abort.
                            if (!measureThreadDMM.Join(200))
                            {
                                measureThreadDMM.Abort();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MsgBox.Show("Gen.CloseCtrl: " + ex.Message, "Error");
                    }
                    measureThreadDMM = null;
                }
            }
            Thread.Sleep(1000);
            if (keyDownEvent != null)
                textBoxManualValue.KeyDown -= keyDownEvent;
            keyDownEvent = null;
            StopTestSession();
        }

        public void StopTestSession()
        {
            if (session != null)
                session.StopTestSession();
        }

        /// <summary>
        /// Layout switch for manual mode only; with a multimeter connected it does nothing. Passing
        /// displayAll restores all three group panels to their saved positions and hides the entry
        /// panel.
        /// </summary>
        public void ChangeDisplay(bool displayAll)
        {
            if (!parent.theDMM.CONNECTED)
            {
                if (displayAll)
                {
                    this.panelManually.Visible = false;
                    this.panelBeforeCal_1.Visible = true;
                    panelAfterCal_1.Location = new Point(panelAfterDefaultLocation.X, panelAfterDefaultLocation.Y);
                    panelAfterCal_1.Visible = true;
                    panelCal_1.Location = new Point(panelCalDefaultLocation.X, panelCalDefaultLocation.Y);
                    panelCal_1.Visible = true;

                }
                else
                {
                    // Marks the current row ongoing and arranges the panels by the row's group. It
                    // then refills, selects and focuses the text box, so the operator can type a
                    // value or turn the knob straight away.
                    labelMeasured[currentTest].BackColor = ONGOING_COLOR_GEN;

                    if (currentTest >= 0 && currentTest <= 3)
                    {
                        if (!this.panelBeforeCal_1.Visible)
                        {
                            this.panelBeforeCal_1.Visible = true;
                            this.panelAfterCal_1.Visible = false;
                            this.panelBeforeCal_1.Visible = false;
                        }
                    }
                    else if (currentTest >= 4 && currentTest <= 7)
                    {
                        if (!this.panelCal.Visible)
                        {
                            // Rows 4 to 7: the calibration panel moves to the before panel's
                            // place, so it shows in the top slot while the other group panels are
                            // hidden.
                            this.panelCal_1.Location = new Point(this.panelBeforeCal_1.Location.X, this.panelBeforeCal_1.Location.Y);
                            this.panelBeforeCal_1.Visible = false;
                            this.panelCal_1.Visible = true;
                            this.panelAfterCal_1.Visible = false;
                        }
                    }
                    else if (currentTest >= 8 && currentTest <= 11)
                    {
                        if (!this.panelAfterCal_1.Visible)
                        {
                            // Rows 8 to 11: the after panel is moved to the top slot in the same
                            // way.
                            this.panelAfterCal_1.Location = new Point(this.panelBeforeCal_1.Location.X, this.panelBeforeCal_1.Location.Y);
                            this.panelBeforeCal_1.Visible = false;
                            this.panelAfterCal_1.Visible = true;
                            this.panelCal_1.Visible = false;
                        }
                    }
                    textBoxManualValue.Text = data.GetManuallValueToDisplay();
                    textBoxManualValue.SelectAll();
                    textBoxManualValue.Focus();
                }
            }
        }

        /// <summary>
        /// Maps labels to rows by their Tag. The row is Tag / 3 and the column is Tag % 3, where 0
        /// is the generate label, 1 the measured label and 2 the deviation label. For example, Tag
        /// 16 gives 16 % 3 = 1 and 16 / 3 = 5, so the label becomes labelMeasured[5]. Labels
        /// without a Tag, such as headers, are skipped. A Tag of 36 or more would index past the
        /// 12-slot arrays.
        /// </summary>
        private void InitalizeControlArray(Control Control)
        {

            foreach (Control control in Control.Controls)
            {
                if (control is Label)
                {
                    if (((Label)control).Tag != null)
                    {
                        // Convert.ToInt32 throws if a Tag is not a whole number.
                        int i = Convert.ToInt32(((Label)control).Tag);
                        int c = i % 3;
                        int d = i / 3;
                        if (c == 0)
                            labelGenerate[d] = control;
                        else if (c == 1)
                            labelMeasured[d] = control;
                        else
                            labelError[d] = control;
                    }
                }
            }
        }

        /// <summary>
        /// Binds the control to a generator's data and to the session. Unstored data starts a fresh
        /// run from row 0 with a cleared table. Stored data is only shown: generation is turned off
        /// and no run is started.
        /// </summary>
        public void InitializeData(CalibrationData Data, string SerialNumber)
        {
            data = Data;
            session.InitSession(data);
            labelAllowedError.Text = data.ALLOWED_ERR_STRING_CONTROL;
            // Reset here so that each new pass through the failed rows begins in the calibrate
            // state.
            CalibrationState = CalibrationData.CALIBRATION_STATE.STATE_CALIBRATE;
            if (!data.STORED)
            {
                if (session != null)
                    session.StopTestSession();
                currentTest = 0;
                data.CURRENT_TEST = currentTest;
                data.Initialize();
                serialNumber = SerialNumber;
                labelLastCalibDate.Text = data.CALDATE_STRING;
                labelSerialNumber.Text = serialNumber;
                labelBoardName.Text = data.NAME;
                InitializeForMeasurement();
            }
            else
            {
                InitializeMeasurementData();
            }
        }

        /// <summary>
        /// Stops the session on the calling thread, then re-enters itself on the UI thread, so the
        /// session stop runs a second time there. If a multimeter is connected and the worker is
        /// still marked running after 5 ms, the worker is unregistered, aborted and joined before
        /// the parent restarts the test with false.
        /// </summary>
        public void RestartTest()
        {
            if (session != null)
            {
                session.StopTestSession();
            }
            if (this.InvokeRequired)
            {
                restart = new RESTART(RestartTest);
                this.Invoke(restart);
                return;
            }
            STOP_MEASUREMENT_THREAD = true;
            if (parent.theDMM.CONNECTED)
            {
                if (measureThreadDMM != null && !measureThreadDMMStopped)
                {
                    Thread.Sleep(5);
                    if (!measureThreadDMMStopped)
                    {
                        ThreadRegistartion.UnregisterThread(measureThreadDMM_ID);
                        measureThreadDMMStopped = true;
                        measureThreadDMM.Abort();
                        measureThreadDMM.Join();
                        measureThreadDMM = null;
                    }
                }
            }
            parent.RestartTest(false);
        }

        /// <summary>
        /// Works like RestartTest, but it clears TestRunning first and waits 11 ms before checking
        /// the worker. parent.StopTest is only called when the worker had to be aborted; if the
        /// worker had already ended, the parent is not told from here.
        /// </summary>
        public void StopTest()
        {
            TestRunning = false;
            if (session != null)
            {
                session.StopTestSession();
            }
            if (this.InvokeRequired)
            {
                stopTst = new STOP_TST(StopTest);
                this.Invoke(stopTst);
                return;
            }
            STOP_MEASUREMENT_THREAD = true;
            if (measureThreadDMM != null && !measureThreadDMMStopped)
            {
                Thread.Sleep(11);
                if (!measureThreadDMMStopped)
                {
                    ThreadRegistartion.UnregisterThread(measureThreadDMM_ID);
                    measureThreadDMMStopped = true;
                    measureThreadDMM.Abort();
                    measureThreadDMM.Join();
                    measureThreadDMM = null;
                    parent.StopTest();
                }
            }
        }

        /// <summary>
        /// Shows a stored result. For each row it sets CURRENT_TEST so that VALUE_TO_DISPLAY refers
        /// to that row, then prints the stored value divided by 1000 and the stored deviation with
        /// three decimals. For example, a stored 1234 with 3 format digits shows 1.234.
        /// </summary>
        private void InitializeMeasurementData()
        {
            for (int i = 0; i < 12; i++)
            {
                data.CURRENT_TEST = i;
                labelGenerate[i].Text = data.VALUE_TO_DISPLAY;
                labelMeasured[i].Text = (Convert.ToDouble(((CalibrationDataGenerators)data).MeasuredValues[i]) / 1000).ToString("F" + data.NUMBER_OF_FORMAT_DIGITS);
                labelError[i].Text = ((CalibrationDataGenerators)data).CalculatedError[i].ToString("F3");
            }
            data.CURRENT_TEST = 0;
            data.deactivateGeneration();
            // Leaves manual mode off, but this call still refreshes the text box and re-enables
            // Next.
            enableManualMode(false);
            if (parent.theDMM.CONNECTED)
            {
                STOP_MEASUREMENT_THREAD = true;
            }
        }

        /// <summary>
        /// Resets the run to row 0. It clears the calibration flag, the failed-row list, the list
        /// index and the finished flag, then blanks every measured and deviation cell while
        /// refilling the generate column.
        /// </summary>
        private void InitializeForMeasurement()
        {
            isCalibration = false;
            if (calibrationList.Count() > 0)
                calibrationList.Clear();
            listIndexCalibrationList = 0;
            CalibrationFinished = false;
            errorCounter = 0;
        
            for (int i = 0; i < 12; i++)
            {
                data.CURRENT_TEST = i;
                labelGenerate[i].Text = data.VALUE_TO_DISPLAY;
                labelMeasured[i].Text = "";
                labelMeasured[i].BackColor = CLEARED_COLOR_GEN;
                labelError[i].Text = "";
                labelError[i].BackColor = CLEARED_COLOR_GEN;
            }
            data.CURRENT_TEST = 0;
            currentTest = 0;
            // Output stays off until StartMeasurement calls Generate.
            data.deactivateGeneration();
        }

        /// <summary>
        /// Shows a wiring picture for this generator. When getImageName finds none, which happens
        /// when data is neither a current nor a voltage generator type, it shows a plain message
        /// instead.
        /// </summary>
        public void DisplayConnectionImage()
        {
            string imageName;
            string message = Languages.Translate.T("Connect ") + data.NAME + Languages.Translate.T(" to measurement equipment");
            string caption = Languages.Translate.T("INFORMATION");
            if ((imageName = getImageName(parent.theDMM.CONNECTED)) != null)
            {
                ImageBox.Show(imageName, message);
            }
            else
            {
                MsgBox.Show(message, caption);
            }
        }

        /// <summary>
        /// Starts row currentTest: it opens the session, marks the row ongoing, sets the generator
        /// output and waits 700 ms. With a multimeter, it starts the worker, sends an empty message
        /// and then configures DC voltage; only if that reply parses does it request the first
        /// averaged reading. Without a multimeter it returns true and waits for manual entry. It
        /// returns false only when configuration fails, after turning output off.
        /// </summary>
        public bool StartMeasurement()
        {
            TestRunning = true;
            bool result = true;
            if (session != null)
            {
                session.StartTestSession("", "");
            }
            // Refresh repaints at once, so the table is current before the blocking waits that
            // follow.
            Refresh();
            Refresh();
            this.InvokeIfRequired(e =>
            {
                labelMeasured[currentTest].BackColor = ONGOING_COLOR_GEN;
            });
            data.Generate();
            Thread.Sleep(700);
            if (parent.theDMM.CONNECTED)
            {
                startMeasurement();
                WriteReadMsg("");
                if (WriteReadMsg("CONF:VOLT:DC") == null)
                {
                    MsgBox.Show(Languages.Translate.T("Configuration of measurement device failed"), Languages.Translate.T("ERROR"));
                    data.deactivateGeneration();
                    result = false;
                    TestRunning = false;
                }
                else
                {
                    GET_DMM_VALUE = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Picks the picture by generator type and name. For current generator data, "I1" and "I2"
        /// get pictures 1 and 2 and any other name gets picture 3. For voltage data, "U1" to "U3"
        /// get pictures 1 to 3 and any other name gets picture 4. Without a multimeter the "_man"
        /// picture is used. Any other data type returns null.
        /// </summary>
        private string getImageName(bool DMMConnected)
        {
            string name = null;

            #region Current generator
            if (data is CG_CalibrationData)
            {
                if (data.NAME.Equals("I1"))
                {
                    if (!DMMConnected)
                        name = "SVERKER-900_Cal_Curr-gen_1_man.jpg";
                    else
                        name = "SVERKER-900_Cal_Curr-gen_1.jpg";
                }
                else if (data.NAME.Equals("I2"))
                {
                    if (!DMMConnected)
                        name = "SVERKER-900_Cal_Curr-gen_2_man.jpg";
                    else
                        name = "SVERKER-900_Cal_Curr-gen_2.jpg";
                }
                else
                {
                    if (!DMMConnected)
                        name = "SVERKER-900_Cal_Curr-gen_3_man.jpg";
                    else
                        name = "SVERKER-900_Cal_Curr-gen_3.jpg";
                }
            }
            #endregion
         
            #region Voltage generator
            else if (data is VG_CalibrationData)
            {
                if (data.NAME.Equals("U1"))
                {
                    if (!DMMConnected)
                        name = "SVERKER-900_Cal_Volt-gen_1_man.jpg";
                    else
                        name = "SVERKER-900_Cal_Volt-gen_1.jpg";
                }
                else if (data.NAME.Equals("U2"))
                {
                    if (!DMMConnected)
                        name = "SVERKER-900_Cal_Volt-gen_2_man.jpg";
                    else
                        name = "SVERKER-900_Cal_Volt-gen_2.jpg";
                }
                else if (data.NAME.Equals("U3"))
                {
                    if (!DMMConnected)
                        name = "SVERKER-900_Cal_Volt-gen_3_man.jpg";
                    else
                        name = "SVERKER-900_Cal_Volt-gen_3.jpg";
                }
                else
                {
                    if (!DMMConnected)
                        name = "SVERKER-900_Cal_Volt-gen_4_man.jpg";
                    else
                        name = "SVERKER-900_Cal_Volt-gen_4.jpg";
                }
            }
            #endregion
         
            return name;
        }

        /// <summary>
        /// Write-only switch: assigning any value, true or false, clears ContinueTest, so the
        /// worker loop ends at its next check.
        /// </summary>
        public bool STOP_MEASUREMENT_THREAD
        {
            set
            {
                ContinueTest = false;
            }
        }

        /// <summary>
        /// Write-only switch: assigning any value, even false, sets measureValue, so the worker
        /// takes one averaged reading.
        /// </summary>
        public bool GET_DMM_VALUE
        {
            set
            {
                this.measureValue = true;
            }
        }

        /// <summary>
        /// Must run before GET_DMM_VALUE is set, because it resets both flags and a request made
        /// earlier would be lost. ManagedThreadId is read before Start so the thread can be
        /// registered under that ID.
        /// </summary>
        private void startMeasurement()
        {
            this.ContinueTest = true;
            measureValue = false;
            measureThreadDMM = new Thread(new ThreadStart(thread_DMMMeasure));
            measureThreadDMM_ID = measureThreadDMM.ManagedThreadId;
            ThreadRegistartion.RegisterThread(measureThreadDMM_ID, "measureThreadDMM_GEN");
            measureThreadDMMStopped = false;
            measureThreadDMM.Start();
        }

        /// <summary>
        /// Worker loop that polls every 50 ms. When a reading is requested, it takes 12 multimeter
        /// readings, drops the highest and lowest, and averages the other 10 with integer division.
        /// For example, six readings of 1000 and six of 1002 sum to 12012; removing 1002 and 1000
        /// leaves 10010, and 10010 / 10 = 1001. A non-OK callback response stops the loop and turns
        /// output off, then restarts the test on MEAS_ERROR or stops it otherwise.
        /// </summary>
        private void thread_DMMMeasure()
        {
            bool breakThread = false;
            while (ContinueTest)
            {
                if (measureValue)
                {
                    // The sum is a long because twelve readings near the Int32 limit would
                    // overflow an int.
                    long tempValue = 0;
                    int measuredValue;
                    // Start values that the first reading replaces in both comparisons.
                    int maxValue = -999999999, minValue = 999999999;
                    measureValue = false;
                    bool dummyLoopOneTime;
                    // This loop runs its body once; it lets the stop check inside break out to the
                    // common stop test below.
                    for (dummyLoopOneTime = false; !dummyLoopOneTime; dummyLoopOneTime = true)
                    {
                        for (int i = 0; i < 12; i++)
                        {
                            if (!ContinueTest)
                                break;
                            // Each reading takes at least 800 ms (a 100 ms pause plus the 700 ms
                            // reply wait), so one averaged result needs roughly 9.6 s or more.
                            measuredValue = measure();
                            maxValue = measuredValue > maxValue ? measuredValue : maxValue;
                            minValue = measuredValue < minValue ? measuredValue : minValue;
                            tempValue += measuredValue;
                        }
                        if (!ContinueTest)
                            break;
                    }
                    if (!ContinueTest)
                        break;
                    // If a stop cut the readings short, the loop has already ended above, so this
                    // line only runs with all 12 readings summed.
                    tempValue -= maxValue + minValue;
                    measuredValue = Convert.ToInt32(tempValue / 10);
                    // Preset to OK so that only an explicit error from the callback chain ends the
                    // thread.
                    measureCallBackRespons = CALLBACK_RESPONSE.OK;
                    measureCallback(0, measuredValue);
                    if (measureCallBackRespons != CALLBACK_RESPONSE.OK)
                    {
                        breakThread = true;
                        ContinueTest = false;
                        break;
                    }
                }
                Thread.Sleep(50);
            }
            if (breakThread)
            {
                data.deactivateGeneration();
                if (measureCallBackRespons == CALLBACK_RESPONSE.MEAS_ERROR)
                {
                    MsgBox.Show(Languages.Translate.T("Illegal measured value") + "\n" + Languages.Translate.T("Check connections"), Languages.Translate.T("Measurement Error"));
                    RestartTest();
                }
                else
                {
                    StopTest();
                }
            }
            // Unregisters on exit; the stop paths also unregister the same ID before they abort
            // the thread.
            ThreadRegistartion.UnregisterThread(measureThreadDMM_ID);
        }

        /// <summary>
        /// Sends one command, waits 700 ms and reads the reply. It returns the raw reply only when
        /// write, read and ParseMessage all succeed. If parsing fails, it sends an empty message,
        /// reads once more to clear the reply, and returns null; callers treat null as a failed
        /// exchange.
        /// </summary>
        public string WriteReadMsg(string message)
        {
            int messageSleepTime = 700;
            string result = null;
            if (parent.theDMM.Write(message) == COM_RESPONSE.OK)
            {
                System.Threading.Thread.Sleep(messageSleepTime);
                if (parent.theDMM.Read(out result) == COM_RESPONSE.OK)
                {
                    if (parent.theDMM.ParseMessage(result, message) == null)
                    {
                        parent.theDMM.Write("");
                        result = null;
                        parent.theDMM.Read(out result);
                        result = null;
                    }
                }
                else
                {
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Takes one reading with "READ?" after a 100 ms pause and returns it in millionths: the
        /// value is rounded to 6 decimals and multiplied by 1,000,000, so "1.2345678" becomes
        /// 1234568. Any failure returns 0. Failures include no reply, an unparsable field (after an
        /// empty message is sent) and a conversion error, which covers values beyond the Int32
        /// range of about ±2147.
        /// </summary>
        private int measure()
        {
            int time = 100;
            int value = 0;
            string message = "INIT";
            string response;

            //Measure voltage

            System.Threading.Thread.Sleep(time);
            message = "READ?";
            response = null;
            if ((response = WriteReadMsg(message)) == null)
            {
                response = null;
            }
            else
            {
                string strValue = parent.theDMM.ParseResponse(response, message);
                if (strValue == null)
                {
                    parent.theDMM.Write("");
                }
                else
                {
                    try
                    {
                        double dblValue = Convert.ToDouble(strValue);
                        value = Convert.ToInt32(Math.Round(dblValue, 6) * 1000000);
                    }
                    catch (Exception)
                    {
                        parent.theDMM.Write("");
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Entry point for a finished reading; only Cmd 0 is handled. A reading that
        /// EndOfCalibrateRange rejects sets MEAS_ERROR, and an accepted reading moves the sequence
        /// on. SetupNextCalibrationRange can itself set COMM_ERROR, which also ends the worker.
        /// </summary>
        public void measureCallback(int Cmd, int value)
        {
            if (Cmd == 0)
            {
                if (EndOfCalibrateRange(value))
                {
                    SetupNextCalibrationRange();
                }
                else
                {
                    measureCallBackRespons = CALLBACK_RESPONSE.MEAS_ERROR;
                    return;
                }
            }
        }

        /// <summary>
        /// Shows or hides the entry panel and swaps the group panels to match. The entry panel is
        /// left disabled, and RotationKnobEventListener ignores keys while it is. Each call with
        /// true attaches another knob handler. Next is made visible and enabled on every call.
        /// </summary>
        public void enableManualMode(bool enable)
        {
            panelManually.Visible = enable;
            panelManually.Enabled = false;
            panelAfterCal_1.Visible = !enable;
            panelCal_1.Visible = !enable;
            panelBeforeCal_1.Visible = true;
            textBoxManualValue.Text = data.GetManuallValueToDisplay();
            if (enable)
            {
                keyDownEvent = new KeyEventHandler(RotationKnobEventListener);
                textBoxManualValue.KeyDown += keyDownEvent;
                // Enabling manual mode also enables the parent's main tab page.
                parent.tabPageMain.Enabled = true;
            }
            textBoxManualValue.Focus();
            textBoxManualValue.SelectAll();
            buttonNext.Visible = true;
            buttonNext.Enabled = true;
        }

        /// <summary>
        /// Maps knob and arrow keys to steps: Right and Left by 1, Down and Up by 10 (Down
        /// increases), and the fast knob codes by 100. Enter disables Next first, so a second Enter
        /// cannot submit twice. Every key that reaches the switch is marked handled, unmapped ones
        /// included.
        /// </summary>
        private void RotationKnobEventListener(object sender, KeyEventArgs e)
        {
            if (!panelManually.Enabled || !panelManually.Visible)
                return;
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
                case Keys.Enter:
                    if (buttonNext.Enabled)
                    {
                        buttonNext.Enabled = false;
                        Enter();
                    }
                    break;
                default:
                    break;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Ends the calibration phase only after the state has switched to reading and every list
        /// entry has been taken; while still in the calibrate state it returns false. For example,
        /// a four-entry list with the index at 4 in the read state returns true.
        /// </summary>
        private bool IsLastTestCalibration()
        {
            if (CalibrationState.Equals(CalibrationData.CALIBRATION_STATE.STATE_CALIBRATE))
                return false;
            if (CalibrationCounter < MAX_NO_CALIBRATIONS && !data.CALIBRATION_PASSED)
                return false;
            return listIndexCalibrationList >= calibrationList.Count();
        }

        /// <summary>
        /// Returns the next row from calibrationList and advances the index. If the row just
        /// measured is the last calibrate row (row 7 when coarse calibration is listed, otherwise
        /// row 5 for fine), it switches to the read state, restores normal colours and clears the
        /// entry at the current index and the row after it. For example, with only fine rows
        /// listed, after the FINE_NEG_CAL row it clears FINE_POS_AFT and the next row, returns
        /// FINE_POS_AFT and moves the index from 2 to 3.
        /// </summary>
        private int SetNextCalibrationTestAndState()
        {
            int testNr = 0;
            bool resetFields = false;
            
            if (CalibrationState.Equals(CalibrationData.CALIBRATION_STATE.STATE_CALIBRATE))
            {
                bool isLastTest = false;
                if (calibrationList.Contains(CalibrationDataGenerators.MEASURE_TYPE.COARSE_NEG_CAL))
                {
                    if (currentTest == 7)
                    {
                        isLastTest = true;
                    }
                }
                else if (calibrationList.Contains(CalibrationDataGenerators.MEASURE_TYPE.FINE_NEG_CAL))
                {
                    if (currentTest == 5)
                        isLastTest = true;
                }
                if (isLastTest)
                {
                    CalibrationState = CalibrationData.CALIBRATION_STATE.STATE_READ;
                    resetFields = true;
                    ChangeBackgroundColors();
                }
            }
            //Calibration already performed
            if (resetFields)
            {
                int testToClear = (int)calibrationList.ElementAt(listIndexCalibrationList);
                this.InvokeIfRequired(e =>
                {
                    ClearField(testToClear);
                    ClearField(testToClear + 1);
                    labelMeasured[testToClear].BackColor = ONGOING_COLOR_GEN;
                });
            }
            testNr = (int)calibrationList.ElementAt(listIndexCalibrationList++);
            return testNr;
        }

        /// <summary>
        /// Blanks one row's measured and deviation cells in the current cleared colour; callers
        /// that may run on the worker thread wrap it in InvokeIfRequired.
        /// </summary>
        private void ClearField(int field)
        {
            labelMeasured[field].Text = "";
            labelMeasured[field].BackColor = CLEARED_COLOR_GEN;
            labelError[field].Text = "";
            labelError[field].BackColor = CLEARED_COLOR_GEN;
        }

        /// <summary>
        /// Runs after each accepted reading, on the worker thread when a multimeter is used. Before
        /// calibration it steps through rows 0 to 3 in order; during calibration it takes rows from
        /// calibrationList. When rows remain, it generates the next one and either reconfigures the
        /// multimeter and requests a reading, or switches the display for manual entry. When none
        /// remain, failed rows start the calibration phase; otherwise the run ends.
        /// </summary>
        private void SetupNextCalibrationRange()
        {
            bool lastTest;
            if (!isCalibration)
            {
                // Row 3 is the last row checked before calibration.
                lastTest = currentTest >= 3;
            }
            else
            {
                lastTest = IsLastTestCalibration();
            }
            // Output goes off before the next row is chosen, including at the end of the run.
            data.deactivateGeneration();
            if (!(lastTest))
            {
                //Setup next test
                if (!isCalibration)
                {
                    currentTest++;
                }
                else
                {
                    currentTest = SetNextCalibrationTestAndState();
                }

                // data.Generate runs only after CURRENT_TEST has been moved to the new row.
                data.CURRENT_TEST = currentTest;
                this.InvokeIfRequired(e =>
                {
                    labelMeasured[currentTest].BackColor = ONGOING_COLOR_GEN;
                });

                data.Generate();
                Thread.Sleep(500);
                WriteReadMsg("");
                if (parent.theDMM.CONNECTED)
                {
                    if (WriteReadMsg("CONF:VOLT:DC") == null)
                    {
                        MsgBox.Show(Languages.Translate.T("Configuration of measurement device failed"), Languages.Translate.T("ERROR"));
                        data.deactivateGeneration();
                        // Any response other than OK ends the worker, and since only MEAS_ERROR
                        // leads to a restart, COMM_ERROR leads to StopTest.
                        measureCallBackRespons = CALLBACK_RESPONSE.COMM_ERROR;
                        return;
                    }
                    else
                    {
                        GET_DMM_VALUE = true;
                    }
                }
                else
                {
                    this.InvokeIfRequired(e =>
                    {
                        ChangeDisplay(false);
                    });
                }
            }
            else //no more test to perform
            {
                //Check if not in calibration mode and calibration is needed
                if (!isCalibration && calibrationList.Count() > 0)
                {
                    //Setup calibration input
                    listIndexCalibrationList = 0;
                    // Order matters here. Colours switch while the state is calibrate.
                    // setupCalibrationList reads the failed rows from the old list before that
                    // list is replaced. setupCalibrationData then clears the rows of the new list.
                    // Unlike the step above, no DC configuration is sent before the reading is
                    // requested.
                    isCalibration = true;
                    CalibrationState = CalibrationData.CALIBRATION_STATE.STATE_CALIBRATE;
                    CalibrationCounter = 1; //Add one loop wit calibration
                    
                    ChangeBackgroundColors();
                    calibrationList = setupCalibrationList();
                    setupCalibrationData();

                    // The first calibration row is taken directly, so the index is 1 when
                    // SetNextCalibrationTestAndState first runs.
                    this.currentTest = (int)calibrationList.ElementAt(listIndexCalibrationList++);
                    data.CURRENT_TEST = currentTest;
                    data.Generate();
                    Thread.Sleep(500);
                    this.InvokeIfRequired(e =>
                    {
                        ChangeDisplay(false);
                        labelMeasured[currentTest].BackColor = ONGOING_COLOR_GEN;
                    });
                    // Set even without a multimeter, in which case StartMeasurement started no
                    // worker to act on it.
                    GET_DMM_VALUE = true;
                }
                else
                {
                    // Final branch: shows all panels again and stops the session.
                    Thread.Sleep(500);
                    this.InvokeIfRequired(e =>
                    {
                        ChangeDisplay(true);
                    });
                    if (session != null)
                    {
                        session.StopTestSession();
                    }
                    // Data is stored only once, and only for a run that passed. The pass or fail
                    // report is shown only when data is stored.
                    if (!data.STORED && data.RESULT_OK)
                    {
                        Store();
                    }
                    // This is also true when Store already ran at the last re-check row, so a
                    // calibrated run reports here even though RESULT_OK was cleared when its first
                    // rows failed.
                    if (data.STORED)
                    {
                        this.InvokeIfRequired(e =>
                        {
                            // Refreshes the shown date from the stored calibration time before the
                            // parent is told.
                            data.GetCalibrationDateTime();
                            labelLastCalibDate.Text = data.CALDATE_STRING;
                            parent.CalibrationStored();
                            data.STORED = true;
                            parent.SET_PASS_FAIL(data.PASSED, currentTab);
                            CalibrationFinished = true;
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Clears the measured and deviation cells of every row in the new calibration list.
        /// data.CURRENT_TEST is left on the last entry and is set again before the next Generate.
        /// </summary>
        private void setupCalibrationData()
        {
            this.InvokeIfRequired(e =>
            {
                foreach (CalibrationDataGenerators.MEASURE_TYPE i in calibrationList)
                {
                    int a = (int)i;
                    data.CURRENT_TEST = a;
                    labelMeasured[a].Text = "";
                    labelMeasured[a].BackColor = CLEARED_COLOR_GEN;
                    labelError[a].Text = "";
                    labelError[a].BackColor = CLEARED_COLOR_GEN;
                }
            });
        }

        /// <summary>
        /// Builds the run list from the failed rows. Any failed fine row (FINE_POS_BEF or
        /// FINE_NEG_BEF) adds both fine calibrate rows, and any failed coarse row adds both coarse
        /// calibrate rows; the matching after rows then follow in the same order. For example, a
        /// failure only in COARSE_NEG_BEF gives COARSE_POS_CAL, COARSE_NEG_CAL, COARSE_POS_AFT,
        /// COARSE_NEG_AFT. Failures in both ranges give eight entries, with fine before coarse in
        /// each half.
        /// </summary>
        private List<CalibrationDataGenerators.MEASURE_TYPE> setupCalibrationList()
        {
            List<CalibrationDataGenerators.MEASURE_TYPE> calibList = new List<CalibrationDataGenerators.MEASURE_TYPE>();
            bool isFineRange = false;
            bool isCoarseRange = false;

            bool addCal = true;
            if (calibrationList.Contains(CalibrationDataGenerators.MEASURE_TYPE.FINE_POS_BEF) || calibrationList.Contains(CalibrationDataGenerators.MEASURE_TYPE.FINE_NEG_BEF))
            {
                isFineRange = true;
                AddFineRangeToList(ref calibList, addCal);
            }
            if (calibrationList.Contains(CalibrationDataGenerators.MEASURE_TYPE.COARSE_POS_BEF) || calibrationList.Contains(CalibrationDataGenerators.MEASURE_TYPE.COARSE_NEG_BEF))
            {
                isCoarseRange = true;
                AddCoarseRangeToList(ref calibList, addCal);
            }

            addCal = false;
            if (isFineRange)
            {
                AddFineRangeToList(ref calibList, addCal);
            }
            if (isCoarseRange)
            {
                AddCoarseRangeToList(ref calibList, addCal);
            }
            return calibList;
        }

        /// <summary>
        /// Appends the fine pair, positive then negative: the calibrate pair when addCal is true,
        /// otherwise the after pair.
        /// </summary>
        private void AddFineRangeToList(ref List<CalibrationDataGenerators.MEASURE_TYPE> theList, bool addCal)
        {
            if (addCal)
            {
                theList.Add(CalibrationDataGenerators.MEASURE_TYPE.FINE_POS_CAL);
                theList.Add(CalibrationDataGenerators.MEASURE_TYPE.FINE_NEG_CAL);
            }
            else
            {
                theList.Add(CalibrationDataGenerators.MEASURE_TYPE.FINE_POS_AFT);
                theList.Add(CalibrationDataGenerators.MEASURE_TYPE.FINE_NEG_AFT);
            }

        }

        /// <summary>
        /// Coarse counterpart of AddFineRangeToList, with the same positive-then-negative order.
        /// </summary>
        private void AddCoarseRangeToList(ref List<CalibrationDataGenerators.MEASURE_TYPE> theList, bool addCal)
        {
            if (addCal)
            {
                theList.Add(CalibrationDataGenerators.MEASURE_TYPE.COARSE_POS_CAL);
                theList.Add(CalibrationDataGenerators.MEASURE_TYPE.COARSE_NEG_CAL);
            }
            else
            {
                theList.Add(CalibrationDataGenerators.MEASURE_TYPE.COARSE_POS_AFT);
                theList.Add(CalibrationDataGenerators.MEASURE_TYPE.COARSE_NEG_AFT);
            }
        }

        /// <summary>
        /// Copies the five table colours from data: calibration colours in the calibrate state,
        /// normal colours otherwise. Cells already painted keep their colour; only later paints use
        /// the new set.
        /// </summary>
        private void ChangeBackgroundColors()
        {
            if (CalibrationState.Equals(CalibrationData.CALIBRATION_STATE.STATE_CALIBRATE))
            {
                CLEARED_COLOR_GEN = data.CLEARED_COLOR_CALIBRATION;
                ERROR_COLOR_GEN = data.ERROR_COLOR_CALIBRATION;
                OK_COLOR_GEN = data.OK_COLOR_CALIBRATION;
                ONGOING_COLOR_GEN = data.ONGOING_COLOR_CALIBRATION;
                PERFORMED_COLOR_GEN = data.PERFORMED_COLOR_CALIBRATION;
            }
            else
            {
                CLEARED_COLOR_GEN = data.CLEARED_COLOR;
                ERROR_COLOR_GEN = data.ERROR_COLOR;
                OK_COLOR_GEN = data.OK_COLOR;
                ONGOING_COLOR_GEN = data.ONGOING_COLOR;
                PERFORMED_COLOR_GEN = data.PERFORMED_COLOR;
            }
        }

        /// <summary>
        /// Checks and records one reading for currentTest. data.ConvertValue converts the raw
        /// value, and an out-of-limit result returns false at once with nothing recorded. An
        /// accepted value is stored and its deviation computed and shown. The reading may then
        /// trigger copying to the later groups, marking the row for calibration, writing a mean
        /// value, calibrating the generator or storing the data. A false return makes
        /// measureCallback report MEAS_ERROR.
        /// </summary>
        private bool EndOfCalibrateRange(int valueIn)
        {
            int value = data.ConvertValue(valueIn);
            if (!data.ValueWhithinLimits(value))
            {
                return false; 
            }
            else
            {
                errorCounter = 0;
                ((CalibrationDataGenerators)data).MeasuredValues[currentTest] = value;
                double error = data.calculateError(Convert.ToDouble(value));
                bool curPassFail = ((CalibrationDataGenerators)data).PassFail[currentTest];
                // PassFail is read after calculateError, so the colour follows the entry as it
                // stands after that call.
                Color backColor_LabelError = curPassFail ? OK_COLOR_GEN : ERROR_COLOR_GEN;
                if (!isCalibration || (isCalibration && CalibrationState.Equals(CalibrationData.CALIBRATION_STATE.STATE_READ)))
                {
                    ((CalibrationDataGenerators)data).PassFail[currentTest] = curPassFail;
                }
                parent.InvokeIfRequired(e =>
                {
                    // The stored value is shown divided by 1000; for example, 2500 with 3 format
                    // digits shows 2.500.
                    labelMeasured[currentTest].Text = (Convert.ToDouble(value) / 1000).ToString("F" + data.NUMBER_OF_FORMAT_DIGITS);
                    labelMeasured[currentTest].BackColor = PERFORMED_COLOR_GEN;
                    labelError[currentTest].Text = error.ToString("F3");
                    labelError[currentTest].BackColor = backColor_LabelError;
                    ((CalibrationDataGenerators)data).CalculatedError[currentTest] = error;
                    labelMeasured[currentTest].Enabled = false;
                });

                // At rows 1 and 3 both points of a range are known, so they are copied into the
                // calibration and after groups.
                if (isLastTestOfOneRange_BeforeCal())
                {
                    this.InvokeIfRequired(e =>
                    {
                        copyDataToAfterCal();
                    });
                }
                // Only rows 0 to 3 of the first pass add to the list, and any such failure marks
                // the whole result as not OK.
                if (!curPassFail && isBeforeCalibration() && !isCalibration)
                {
                    data.RESULT_OK = false;
                    // setupCalibrationList later tests this list for the _BEF members, and other
                    // code casts list entries back to row indexes.
                    calibrationList.Add((CalibrationDataGenerators.MEASURE_TYPE)currentTest);
                }

                #region Calibration
                if (isCalibration && CalibrationState.Equals(CalibrationData.CALIBRATION_STATE.STATE_CALIBRATE))
                {
                    if (isTimeToWriteMeanValue())
                    {
                        // Each calibrate row waits 4 s before its value is written as a mean
                        // value. A failed write is reported, but the sequence continues.
                        Thread.Sleep(4000);
                        if (!data.WriteMeanValue(data.NAME, value))
                        {
                            MsgBox.Show(Languages.Translate.T("Failed to write mean value"), Languages.Translate.T("ERROR"));
                        }
                    }

                    if (isTimeToCalibrate())
                    {
                        // At the last calibrate row, the control mode is set with 0 and false, and
                        // after 100 ms the calibrate command is sent. A failure returns false,
                        // which stops the sequence with MEAS_ERROR.
                        canopen.ActivateControlMode(data.NAME, 0, false);
                        Thread.Sleep(100);
                        if (!CalibrateGenerator(data.NAME))
                        {
                            MsgBox.Show(Languages.Translate.T("Failed to Calibrate"), Languages.Translate.T("ERROR"));
                            return false;
                        }
                        Thread.Sleep(1000);
                    }
                }
                #endregion
            }

            //Store
            if (isTimeToStore())
            {
                if (!Store())
                {
                    MsgBox.Show(Languages.Translate.T("Failed to Store calibration data"), Languages.Translate.T("ERROR"));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True only for rows 4 to 7 while calibrating.
        /// </summary>
        private bool isTimeToWriteMeanValue()
        {
            bool result = false;
            if (isCalibration)
            {
                if (currentTest == 4 || currentTest == 5 || currentTest == 6 || currentTest == 7)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// True at the last calibrate row: row 7 when coarse calibration is listed, otherwise row 5
        /// when only fine calibration is.
        /// </summary>
        private bool isTimeToCalibrate()
        {
            bool result = false;
            if (isCalibration)
            {
                if (calibrationList.Contains(CalibrationDataGenerators.MEASURE_TYPE.COARSE_NEG_CAL))
                {
                    result = currentTest == 7;
                }
                else if (calibrationList.Contains(CalibrationDataGenerators.MEASURE_TYPE.FINE_NEG_CAL))
                {
                    result = currentTest == 5;
                }
            }
            return result;
        }

        /// <summary>
        /// True at the last re-check row: row 11 when the coarse after rows are listed, otherwise
        /// row 9 when only the fine ones are. Store runs there, before SetupNextCalibrationRange
        /// ends the run.
        /// </summary>
        private bool isTimeToStore()
        {
            bool result = false;
            if (isCalibration)
            {
                if (calibrationList.Contains(CalibrationDataGenerators.MEASURE_TYPE.COARSE_NEG_AFT))
                {
                    result = currentTest == 11;
                }
                else if (calibrationList.Contains(CalibrationDataGenerators.MEASURE_TYPE.FINE_NEG_AFT))
                {
                    result = currentTest == 9;
                }
            }
            return result;
        }

        /// <summary>
        /// Rows 0 to 3 form the check before calibration.
        /// </summary>
        private bool isBeforeCalibration()
        {
            switch (currentTest)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Runs at the second row of a range before calibration and copies both points of that
        /// range into the calibration and after groups. For example, at row 3 the after rows are 10
        /// and 11 and the calibration rows are 6 and 7, so rows 2 and 3 are copied to 10, 11, 6 and
        /// 7. Values are shown divided by 1000 and rounded to three decimals. If both points
        /// passed, the after cells turn the OK colour and the calibration cells the performed
        /// colour; otherwise the after cells show the error colour and the calibration cells are
        /// blanked.
        /// </summary>
        private void copyDataToAfterCal()
        {
            CalibrationDataGenerators thecalData = (CalibrationDataGenerators)data;
            // Both points of the range must pass for the copied rows to count as passed.
            bool passedFirstPart = thecalData.PassFail[currentTest] && thecalData.PassFail[currentTest - 1];
            int rangeAfterCal = getRange_AfterCal_FromBeforeCalRange();
            int actRangeOffset_AfterCal = rangeAfterCal - 1;
            int rangeCalibration = getRange_Cal_FromBeforeCalRange();
            int actRangeOffset_Calibration = rangeCalibration - 1;

            // Copy data from before calibration to after calibration.
            // Copied as two points. Two first data is set to value of first test.
            // Last two data is set to value of the second test.
            thecalData.MeasuredValues[actRangeOffset_AfterCal] = thecalData.MeasuredValues[currentTest - 1];
            thecalData.MeasuredValues[rangeAfterCal] = thecalData.MeasuredValues[currentTest];
            thecalData.MeasuredValues[actRangeOffset_Calibration] = thecalData.MeasuredValues[currentTest - 1];
            thecalData.MeasuredValues[rangeCalibration] = thecalData.MeasuredValues[currentTest];

            thecalData.CalculatedError[actRangeOffset_AfterCal] = thecalData.CalculatedError[currentTest - 1];
            thecalData.CalculatedError[rangeAfterCal] = thecalData.CalculatedError[currentTest];
            thecalData.PassFail[actRangeOffset_AfterCal] = thecalData.PassFail[currentTest - 1];
            thecalData.PassFail[rangeAfterCal] = thecalData.PassFail[currentTest];

            thecalData.CalculatedError[actRangeOffset_Calibration] = thecalData.CalculatedError[currentTest - 1];
            thecalData.CalculatedError[rangeCalibration] = thecalData.CalculatedError[currentTest];
            thecalData.PassFail[actRangeOffset_Calibration] = thecalData.PassFail[currentTest - 1];
            thecalData.PassFail[rangeCalibration] = thecalData.PassFail[currentTest];

            labelMeasured[actRangeOffset_AfterCal].Text = (Math.Round(Convert.ToDouble(thecalData.MeasuredValues[actRangeOffset_AfterCal]) / 1000, 3).ToString("F" + data.NUMBER_OF_FORMAT_DIGITS));
            labelError[actRangeOffset_AfterCal].Text = thecalData.CalculatedError[actRangeOffset_AfterCal].ToString("F3");
            labelMeasured[rangeAfterCal].Text = (Math.Round(Convert.ToDouble(thecalData.MeasuredValues[rangeAfterCal]) / 1000, 3).ToString("F" + data.NUMBER_OF_FORMAT_DIGITS));
            labelError[rangeAfterCal].Text = thecalData.CalculatedError[rangeAfterCal].ToString("F3");

            labelMeasured[actRangeOffset_Calibration].Text = (Math.Round(Convert.ToDouble(thecalData.MeasuredValues[actRangeOffset_AfterCal]) / 1000, 3).ToString("F" + data.NUMBER_OF_FORMAT_DIGITS));
            labelError[actRangeOffset_Calibration].Text = thecalData.CalculatedError[actRangeOffset_AfterCal].ToString("F3");
            labelMeasured[rangeCalibration].Text = (Math.Round(Convert.ToDouble(thecalData.MeasuredValues[rangeCalibration]) / 1000, 3).ToString("F" + data.NUMBER_OF_FORMAT_DIGITS));
            labelError[rangeCalibration].Text = thecalData.CalculatedError[rangeCalibration].ToString("F3");

            labelMeasured[actRangeOffset_AfterCal].BackColor = PERFORMED_COLOR_GEN;
            labelMeasured[rangeAfterCal].BackColor = PERFORMED_COLOR_GEN;
            labelMeasured[actRangeOffset_Calibration].BackColor = PERFORMED_COLOR_GEN;
            labelMeasured[rangeCalibration].BackColor = PERFORMED_COLOR_GEN;
            if (passedFirstPart)
            {
                labelError[actRangeOffset_AfterCal].BackColor = OK_COLOR_GEN;
                labelError[rangeAfterCal].BackColor = OK_COLOR_GEN;
                labelError[actRangeOffset_Calibration].BackColor = PERFORMED_COLOR_GEN;
                labelError[rangeCalibration].BackColor = PERFORMED_COLOR_GEN;
            }
            else
            {
                labelError[actRangeOffset_AfterCal].BackColor = ERROR_COLOR_GEN;
                labelError[rangeAfterCal].BackColor = ERROR_COLOR_GEN;
                labelMeasured[actRangeOffset_Calibration].Text = "";
                labelError[actRangeOffset_Calibration].Text = "";
                labelMeasured[rangeCalibration].Text = "";
                labelError[rangeCalibration].Text = "";
                labelMeasured[actRangeOffset_Calibration].BackColor = CLEARED_COLOR_GEN;
                labelMeasured[rangeCalibration].BackColor = CLEARED_COLOR_GEN;
                labelError[actRangeOffset_Calibration].BackColor = CLEARED_COLOR_GEN;
                labelError[rangeCalibration].BackColor = CLEARED_COLOR_GEN;
            }
            this.Refresh();
        }

        /// <summary>
        /// After-group row paired with the current before row: 1 maps to 9 and 3 maps to 11. Other
        /// rows return 0, but copyDataToAfterCal only runs for rows 1 and 3.
        /// </summary>
        private int getRange_AfterCal_FromBeforeCalRange()
        {
            switch (currentTest)
            {
                case 1:
                    return 9;
                case 3:
                    return 11;
                case 2:
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Calibration-group counterpart: 1 maps to 5, 3 maps to 7, and other rows return 0.
        /// </summary>
        private int getRange_Cal_FromBeforeCalRange()
        {
            switch (currentTest)
            {
                case 1:
                    return 5;
                case 3:
                    return 7;
                case 2:
                default:
                    return 0;
            }
        }

        /// <summary>
        /// True at rows 1 and 3, the second point of the fine range and of the coarse range.
        /// </summary>
        private bool isLastTestOfOneRange_BeforeCal()
        {
            switch (currentTest)
            {
                case 1:
                case 3:
                    return true;
                case 2:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Reads the typed value in volts and scales it to millionths, as measure() does; for
        /// example, "1.5" becomes 1500000. It then hands the value, this control and data to a new
        /// HandleButtonNext. A value that does not parse or overflows Int32 leaves the entry
        /// focused and re-enables Next.
        /// </summary>
        private void buttonNextClick()
        {
            parent.Refresh();

            string text = textBoxManualValue.Text;
            double value;
            int value_int;
            try
            {
                value = Convert.ToDouble(text);
                value_int = Convert.ToInt32(value * 1000000);
            }
            catch
            {
                textBoxManualValue.Focus();
                textBoxManualValue.SelectAll();
                Thread.Sleep(100);
                buttonNext.Enabled = true;
                this.Refresh();
                return;
            }
            handleButtonNext = new HandleButtonNext(this, data, value_int);
        }

        /// <summary>
        /// Ignores clicks while Next is disabled and disables it before processing, so one entry is
        /// handled once. Here it is enabled again by a failed parse or by enableManualMode.
        /// </summary>
        private void buttonNext1_Click(object sender, EventArgs e)
        {
            if (!buttonNext.Enabled)
            {
                return;
            }
            buttonNext.Enabled = false;
            buttonNextClick();
        }

        /// <summary>
        /// Marks the test ready and stamps the calibration time on the data, then asks the CANopen
        /// manager to store for this generator. A return of -1 counts as failure and leaves STORED
        /// unchanged.
        /// </summary>
        public bool Store()
        {
            data.TEST_READY = true;
            data.SetCalibrationTime();
            if (canopen.Store(data.NAME, 0) == -1)
            {
                MsgBox.Show(Languages.Translate.T("Failed to Store calibration data"), Languages.Translate.T("ERROR"));
                return false;
            }
            data.STORED = true;
            return true;
        }

        /// <summary>
        /// Sends one SDO download with fixed arguments to the named device and returns the
        /// manager's success flag.
        /// </summary>
        public bool CalibrateGenerator(string device)
        {
            return canopen.DownloadSdo(device, 24869, 1, 1);
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so this check is skipped and only the
            // base call does work.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelSverker = new System.Windows.Forms.Label();
            this.labelSerialNumHeader = new System.Windows.Forms.Label();
            this.labelSerialNumber = new System.Windows.Forms.Label();
            this.labelLastCalibDateHeader = new System.Windows.Forms.Label();
            this.labelLastCalibDate = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panelManually = new System.Windows.Forms.Panel();
            this.textBoxManualValue = new System.Windows.Forms.TextBox();
            this.labelManually = new System.Windows.Forms.Label();
            this.buttonNext = new System.Windows.Forms.Button();
            this.labelAllowedError = new System.Windows.Forms.Label();
            this.panelAfterCal_1 = new System.Windows.Forms.Panel();
            this.labelAfterName = new System.Windows.Forms.Label();
            this.panelAfterCal = new System.Windows.Forms.Panel();
            this.labelErrCoarseNegAfter = new System.Windows.Forms.Label();
            this.labelCoarseNegMeasAft = new System.Windows.Forms.Label();
            this.labelCoarseNegAfter = new System.Windows.Forms.Label();
            this.labelErrCoarseAfter = new System.Windows.Forms.Label();
            this.labelCoarseMeasAft = new System.Windows.Forms.Label();
            this.labelCoarseAfter = new System.Windows.Forms.Label();
            this.labelErrFineNegAfter = new System.Windows.Forms.Label();
            this.labelFineNegMeasAft = new System.Windows.Forms.Label();
            this.labelFineNegAfter = new System.Windows.Forms.Label();
            this.labelErrFineAfter = new System.Windows.Forms.Label();
            this.labelFineMeasAft = new System.Windows.Forms.Label();
            this.labelFineAfter = new System.Windows.Forms.Label();
            this.labelErr4After = new System.Windows.Forms.Label();
            this.labelErr3After = new System.Windows.Forms.Label();
            this.labelErr2After = new System.Windows.Forms.Label();
            this.labelErr1After = new System.Windows.Forms.Label();
            this.panelCal_1 = new System.Windows.Forms.Panel();
            this.panelCal = new System.Windows.Forms.Panel();
            this.labelErrCoarseNegCalib = new System.Windows.Forms.Label();
            this.labelCoarseNegMeasCalib = new System.Windows.Forms.Label();
            this.labelCoarseNegCalib = new System.Windows.Forms.Label();
            this.labelErrCoarseCalib = new System.Windows.Forms.Label();
            this.labelCoarseMeasCalib = new System.Windows.Forms.Label();
            this.labelCoarseCalib = new System.Windows.Forms.Label();
            this.labelErrFineNegCalib = new System.Windows.Forms.Label();
            this.labelFineNegMeasCalib = new System.Windows.Forms.Label();
            this.labelFineNegCalib = new System.Windows.Forms.Label();
            this.labelErrFineCalib = new System.Windows.Forms.Label();
            this.labelFineMeasCalib = new System.Windows.Forms.Label();
            this.labelFineCalib = new System.Windows.Forms.Label();
            this.labelErr4Cal = new System.Windows.Forms.Label();
            this.labelErr3Cal = new System.Windows.Forms.Label();
            this.labelErr2Cal = new System.Windows.Forms.Label();
            this.labelErr1Cal = new System.Windows.Forms.Label();
            this.labelCalibrationName = new System.Windows.Forms.Label();
            this.panelBeforeCal_1 = new System.Windows.Forms.Panel();
            this.labelBeforeName = new System.Windows.Forms.Label();
            this.panelBeforeCal = new System.Windows.Forms.Panel();
            this.labelErrCoarseNegBefore = new System.Windows.Forms.Label();
            this.labelErr4Bef = new System.Windows.Forms.Label();
            this.labelCoarseNegMeasBef = new System.Windows.Forms.Label();
            this.labelCoarseNegBefore = new System.Windows.Forms.Label();
            this.labelErrCoarseBefore = new System.Windows.Forms.Label();
            this.labelErr3Bef = new System.Windows.Forms.Label();
            this.labelCoarseMeasBef = new System.Windows.Forms.Label();
            this.labelCoarseBefore = new System.Windows.Forms.Label();
            this.labelErr2Bef = new System.Windows.Forms.Label();
            this.labelErrFineNegBefore = new System.Windows.Forms.Label();
            this.labelFineNegMeasBef = new System.Windows.Forms.Label();
            this.labelFineNegBefore = new System.Windows.Forms.Label();
            this.labelErrFineBefore = new System.Windows.Forms.Label();
            this.labelFineMeasBef = new System.Windows.Forms.Label();
            this.labelErr1Bef = new System.Windows.Forms.Label();
            this.labelFineBefore = new System.Windows.Forms.Label();
            this.labelBoardName = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.panelManually.SuspendLayout();
            this.panelAfterCal_1.SuspendLayout();
            this.panelAfterCal.SuspendLayout();
            this.panelCal_1.SuspendLayout();
            this.panelCal.SuspendLayout();
            this.panelBeforeCal_1.SuspendLayout();
            this.panelBeforeCal.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelSverker
            // 
            this.labelSverker.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.labelSverker.Location = new System.Drawing.Point(8, 4);
            this.labelSverker.Name = "labelSverker";
            this.labelSverker.Size = new System.Drawing.Size(148, 20);
            this.labelSverker.Text = "SVERKER 900";
            // 
            // labelSerialNumHeader
            // 
            this.labelSerialNumHeader.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.labelSerialNumHeader.Location = new System.Drawing.Point(190, 4);
            this.labelSerialNumHeader.Name = "labelSerialNumHeader";
            this.labelSerialNumHeader.Size = new System.Drawing.Size(190, 20);
            this.labelSerialNumHeader.Text = "Serial no:";
            // 
            // labelSerialNumber
            // 
            this.labelSerialNumber.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.labelSerialNumber.Location = new System.Drawing.Point(386, 4);
            this.labelSerialNumber.Name = "labelSerialNumber";
            this.labelSerialNumber.Size = new System.Drawing.Size(244, 20);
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
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(197, 211, 215);
            this.panel1.Controls.Add(this.panelManually);
            this.panel1.Controls.Add(this.labelAllowedError);
            this.panel1.Controls.Add(this.panelAfterCal_1);
            this.panel1.Controls.Add(this.panelCal_1);
            this.panel1.Controls.Add(this.panelBeforeCal_1);
            this.panel1.Location = new System.Drawing.Point(0, 62);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(640, 288);
            // 
            // panelManually
            // 
            this.panelManually.BackColor = System.Drawing.Color.FromArgb(197, 211, 215);
            this.panelManually.Controls.Add(this.textBoxManualValue);
            this.panelManually.Controls.Add(this.labelManually);
            this.panelManually.Controls.Add(this.buttonNext);
            this.panelManually.Location = new System.Drawing.Point(1, 192);
            this.panelManually.Name = "panelManually";
            this.panelManually.Size = new System.Drawing.Size(542, 94);
            // 
            // textBoxManualValue
            // 
            this.textBoxManualValue.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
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
            this.labelManually.Text = "Enter measured value (V):";
            // 
            // buttonNext
            // 
            this.buttonNext.BackColor = System.Drawing.Color.DodgerBlue;
            this.buttonNext.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.buttonNext.ForeColor = System.Drawing.Color.White;
            this.buttonNext.Location = new System.Drawing.Point(367, 30);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new System.Drawing.Size(110, 50);
            this.buttonNext.TabIndex = 30;
            this.buttonNext.Text = ">>";
            this.buttonNext.Click += new System.EventHandler(this.buttonNext1_Click);
            // 
            // labelAllowedError
            // 
            this.labelAllowedError.BackColor = System.Drawing.Color.FromArgb(197, 211, 215);
            this.labelAllowedError.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelAllowedError.Location = new System.Drawing.Point(8, 13);
            this.labelAllowedError.Name = "labelAllowedError";
            this.labelAllowedError.Size = new System.Drawing.Size(532, 19);
            this.labelAllowedError.Text = "Allowed error reading";
            // 
            // panelAfterCal_1
            // 
            this.panelAfterCal_1.BackColor = System.Drawing.Color.FromArgb(197, 211, 215);
            this.panelAfterCal_1.Controls.Add(this.labelAfterName);
            this.panelAfterCal_1.Controls.Add(this.panelAfterCal);
            this.panelAfterCal_1.Location = new System.Drawing.Point(1, 207);
            this.panelAfterCal_1.Name = "panelAfterCal_1";
            this.panelAfterCal_1.Size = new System.Drawing.Size(639, 81);
            // 
            // labelAfterName
            // 
            this.labelAfterName.BackColor = System.Drawing.Color.FromArgb(197, 211, 215);
            this.labelAfterName.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelAfterName.Location = new System.Drawing.Point(4, 8);
            this.labelAfterName.Name = "labelAfterName";
            this.labelAfterName.Size = new System.Drawing.Size(118, 17);
            this.labelAfterName.Text = "After:";
            // 
            // panelAfterCal
            // 
            this.panelAfterCal.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panelAfterCal.Controls.Add(this.labelErrCoarseNegAfter);
            this.panelAfterCal.Controls.Add(this.labelCoarseNegMeasAft);
            this.panelAfterCal.Controls.Add(this.labelCoarseNegAfter);
            this.panelAfterCal.Controls.Add(this.labelErrCoarseAfter);
            this.panelAfterCal.Controls.Add(this.labelCoarseMeasAft);
            this.panelAfterCal.Controls.Add(this.labelCoarseAfter);
            this.panelAfterCal.Controls.Add(this.labelErrFineNegAfter);
            this.panelAfterCal.Controls.Add(this.labelFineNegMeasAft);
            this.panelAfterCal.Controls.Add(this.labelFineNegAfter);
            this.panelAfterCal.Controls.Add(this.labelErrFineAfter);
            this.panelAfterCal.Controls.Add(this.labelFineMeasAft);
            this.panelAfterCal.Controls.Add(this.labelFineAfter);
            this.panelAfterCal.Controls.Add(this.labelErr4After);
            this.panelAfterCal.Controls.Add(this.labelErr3After);
            this.panelAfterCal.Controls.Add(this.labelErr2After);
            this.panelAfterCal.Controls.Add(this.labelErr1After);
            this.panelAfterCal.Location = new System.Drawing.Point(2, 30);
            this.panelAfterCal.Name = "panelAfterCal";
            this.panelAfterCal.Size = new System.Drawing.Size(632, 44);
            // 
            // labelErrCoarseNegAfter
            // 
            this.labelErrCoarseNegAfter.BackColor = System.Drawing.Color.White;
            this.labelErrCoarseNegAfter.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelErrCoarseNegAfter.Location = new System.Drawing.Point(561, 21);
            this.labelErrCoarseNegAfter.Name = "labelErrCoarseNegAfter";
            this.labelErrCoarseNegAfter.Size = new System.Drawing.Size(70, 22);
            this.labelErrCoarseNegAfter.Tag = "35";
            // 
            // labelCoarseNegMeasAft
            // 
            this.labelCoarseNegMeasAft.BackColor = System.Drawing.Color.White;
            this.labelCoarseNegMeasAft.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelCoarseNegMeasAft.Location = new System.Drawing.Point(475, 21);
            this.labelCoarseNegMeasAft.Name = "labelCoarseNegMeasAft";
            this.labelCoarseNegMeasAft.Size = new System.Drawing.Size(85, 22);
            this.labelCoarseNegMeasAft.Tag = "34";
            // 
            // labelCoarseNegAfter
            // 
            this.labelCoarseNegAfter.BackColor = System.Drawing.SystemColors.ControlLight;
            this.labelCoarseNegAfter.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelCoarseNegAfter.Location = new System.Drawing.Point(475, 1);
            this.labelCoarseNegAfter.Name = "labelCoarseNegAfter";
            this.labelCoarseNegAfter.Size = new System.Drawing.Size(85, 19);
            this.labelCoarseNegAfter.Tag = "33";
            // 
            // labelErrCoarseAfter
            // 
            this.labelErrCoarseAfter.BackColor = System.Drawing.Color.White;
            this.labelErrCoarseAfter.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelErrCoarseAfter.Location = new System.Drawing.Point(403, 21);
            this.labelErrCoarseAfter.Name = "labelErrCoarseAfter";
            this.labelErrCoarseAfter.Size = new System.Drawing.Size(70, 22);
            this.labelErrCoarseAfter.Tag = "32";
            // 
            // labelCoarseMeasAft
            // 
            this.labelCoarseMeasAft.BackColor = System.Drawing.Color.White;
            this.labelCoarseMeasAft.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelCoarseMeasAft.Location = new System.Drawing.Point(317, 21);
            this.labelCoarseMeasAft.Name = "labelCoarseMeasAft";
            this.labelCoarseMeasAft.Size = new System.Drawing.Size(85, 22);
            this.labelCoarseMeasAft.Tag = "31";
            // 
            // labelCoarseAfter
            // 
            this.labelCoarseAfter.BackColor = System.Drawing.SystemColors.ControlLight;
            this.labelCoarseAfter.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelCoarseAfter.Location = new System.Drawing.Point(317, 1);
            this.labelCoarseAfter.Name = "labelCoarseAfter";
            this.labelCoarseAfter.Size = new System.Drawing.Size(85, 19);
            this.labelCoarseAfter.Tag = "30";
            // 
            // labelErrFineNegAfter
            // 
            this.labelErrFineNegAfter.BackColor = System.Drawing.Color.White;
            this.labelErrFineNegAfter.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelErrFineNegAfter.Location = new System.Drawing.Point(245, 21);
            this.labelErrFineNegAfter.Name = "labelErrFineNegAfter";
            this.labelErrFineNegAfter.Size = new System.Drawing.Size(70, 22);
            this.labelErrFineNegAfter.Tag = "29";
            // 
            // labelFineNegMeasAft
            // 
            this.labelFineNegMeasAft.BackColor = System.Drawing.Color.White;
            this.labelFineNegMeasAft.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelFineNegMeasAft.Location = new System.Drawing.Point(159, 21);
            this.labelFineNegMeasAft.Name = "labelFineNegMeasAft";
            this.labelFineNegMeasAft.Size = new System.Drawing.Size(85, 22);
            this.labelFineNegMeasAft.Tag = "28";
            // 
            // labelFineNegAfter
            // 
            this.labelFineNegAfter.BackColor = System.Drawing.SystemColors.ControlLight;
            this.labelFineNegAfter.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelFineNegAfter.Location = new System.Drawing.Point(159, 1);
            this.labelFineNegAfter.Name = "labelFineNegAfter";
            this.labelFineNegAfter.Size = new System.Drawing.Size(85, 19);
            this.labelFineNegAfter.Tag = "27";
            // 
            // labelErrFineAfter
            // 
            this.labelErrFineAfter.BackColor = System.Drawing.Color.White;
            this.labelErrFineAfter.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelErrFineAfter.Location = new System.Drawing.Point(87, 21);
            this.labelErrFineAfter.Name = "labelErrFineAfter";
            this.labelErrFineAfter.Size = new System.Drawing.Size(70, 22);
            this.labelErrFineAfter.Tag = "26";
            // 
            // labelFineMeasAft
            // 
            this.labelFineMeasAft.BackColor = System.Drawing.Color.White;
            this.labelFineMeasAft.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelFineMeasAft.Location = new System.Drawing.Point(1, 21);
            this.labelFineMeasAft.Name = "labelFineMeasAft";
            this.labelFineMeasAft.Size = new System.Drawing.Size(85, 22);
            this.labelFineMeasAft.Tag = "25";
            // 
            // labelFineAfter
            // 
            this.labelFineAfter.BackColor = System.Drawing.SystemColors.ControlLight;
            this.labelFineAfter.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelFineAfter.Location = new System.Drawing.Point(1, 1);
            this.labelFineAfter.Name = "labelFineAfter";
            this.labelFineAfter.Size = new System.Drawing.Size(85, 19);
            this.labelFineAfter.Tag = "24";
            // 
            // labelErr4After
            // 
            this.labelErr4After.BackColor = System.Drawing.SystemColors.ControlLight;
            this.labelErr4After.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelErr4After.Location = new System.Drawing.Point(561, 1);
            this.labelErr4After.Name = "labelErr4After";
            this.labelErr4After.Size = new System.Drawing.Size(70, 19);
            this.labelErr4After.Text = "Err";
            // 
            // labelErr3After
            // 
            this.labelErr3After.BackColor = System.Drawing.SystemColors.ControlLight;
            this.labelErr3After.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelErr3After.Location = new System.Drawing.Point(403, 1);
            this.labelErr3After.Name = "labelErr3After";
            this.labelErr3After.Size = new System.Drawing.Size(70, 19);
            this.labelErr3After.Text = "Err";
            // 
            // labelErr2After
            // 
            this.labelErr2After.BackColor = System.Drawing.SystemColors.ControlLight;
            this.labelErr2After.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelErr2After.Location = new System.Drawing.Point(245, 1);
            this.labelErr2After.Name = "labelErr2After";
            this.labelErr2After.Size = new System.Drawing.Size(70, 19);
            this.labelErr2After.Text = "Err";
            // 
            // labelErr1After
            // 
            this.labelErr1After.BackColor = System.Drawing.SystemColors.ControlLight;
            this.labelErr1After.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelErr1After.Location = new System.Drawing.Point(87, 1);
            this.labelErr1After.Name = "labelErr1After";
            this.labelErr1After.Size = new System.Drawing.Size(70, 19);
            this.labelErr1After.Text = "Err";
            // 
            // panelCal_1
            // 
            this.panelCal_1.BackColor = System.Drawing.Color.FromArgb(197, 211, 215);
            this.panelCal_1.Controls.Add(this.panelCal);
            this.panelCal_1.Controls.Add(this.labelCalibrationName);
            this.panelCal_1.Location = new System.Drawing.Point(0, 125);
            this.panelCal_1.Name = "panelCal_1";
            this.panelCal_1.Size = new System.Drawing.Size(640, 81);
            // 
            // panelCal
            // 
            this.panelCal.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panelCal.Controls.Add(this.labelErrCoarseNegCalib);
            this.panelCal.Controls.Add(this.labelCoarseNegMeasCalib);
            this.panelCal.Controls.Add(this.labelCoarseNegCalib);
            this.panelCal.Controls.Add(this.labelErrCoarseCalib);
            this.panelCal.Controls.Add(this.labelCoarseMeasCalib);
            this.panelCal.Controls.Add(this.labelCoarseCalib);
            this.panelCal.Controls.Add(this.labelErrFineNegCalib);
            this.panelCal.Controls.Add(this.labelFineNegMeasCalib);
            this.panelCal.Controls.Add(this.labelFineNegCalib);
            this.panelCal.Controls.Add(this.labelErrFineCalib);
            this.panelCal.Controls.Add(this.labelFineMeasCalib);
            this.panelCal.Controls.Add(this.labelFineCalib);
            this.panelCal.Controls.Add(this.labelErr4Cal);
            this.panelCal.Controls.Add(this.labelErr3Cal);
            this.panelCal.Controls.Add(this.labelErr2Cal);
            this.panelCal.Controls.Add(this.labelErr1Cal);
            this.panelCal.Location = new System.Drawing.Point(2, 30);
            this.panelCal.Name = "panelCal";
            this.panelCal.Size = new System.Drawing.Size(632, 44);
            // 
            // labelErrCoarseNegCalib
            // 
            this.labelErrCoarseNegCalib.BackColor = System.Drawing.Color.White;
            this.labelErrCoarseNegCalib.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelErrCoarseNegCalib.Location = new System.Drawing.Point(561, 21);
            this.labelErrCoarseNegCalib.Name = "labelErrCoarseNegCalib";
            this.labelErrCoarseNegCalib.Size = new System.Drawing.Size(70, 22);
            this.labelErrCoarseNegCalib.Tag = "23";
            // 
            // labelCoarseNegMeasCalib
            // 
            this.labelCoarseNegMeasCalib.BackColor = System.Drawing.Color.White;
            this.labelCoarseNegMeasCalib.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelCoarseNegMeasCalib.Location = new System.Drawing.Point(475, 21);
            this.labelCoarseNegMeasCalib.Name = "labelCoarseNegMeasCalib";
            this.labelCoarseNegMeasCalib.Size = new System.Drawing.Size(85, 22);
            this.labelCoarseNegMeasCalib.Tag = "22";
            // 
            // labelCoarseNegCalib
            // 
            this.labelCoarseNegCalib.BackColor = System.Drawing.SystemColors.ControlLight;
            this.labelCoarseNegCalib.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelCoarseNegCalib.Location = new System.Drawing.Point(475, 1);
            this.labelCoarseNegCalib.Name = "labelCoarseNegCalib";
            this.labelCoarseNegCalib.Size = new System.Drawing.Size(85, 19);
            this.labelCoarseNegCalib.Tag = "21";
            // 
            // labelErrCoarseCalib
            // 
            this.labelErrCoarseCalib.BackColor = System.Drawing.Color.White;
            this.labelErrCoarseCalib.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelErrCoarseCalib.Location = new System.Drawing.Point(403, 21);
            this.labelErrCoarseCalib.Name = "labelErrCoarseCalib";
            this.labelErrCoarseCalib.Size = new System.Drawing.Size(70, 22);
            this.labelErrCoarseCalib.Tag = "20";
            // 
            // labelCoarseMeasCalib
            // 
            this.labelCoarseMeasCalib.BackColor = System.Drawing.Color.White;
            this.labelCoarseMeasCalib.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelCoarseMeasCalib.Location = new System.Drawing.Point(317, 21);
            this.labelCoarseMeasCalib.Name = "labelCoarseMeasCalib";
            this.labelCoarseMeasCalib.Size = new System.Drawing.Size(85, 22);
            this.labelCoarseMeasCalib.Tag = "19";
            // 
            // labelCoarseCalib
            // 
            this.labelCoarseCalib.BackColor = System.Drawing.SystemColors.ControlLight;
            this.labelCoarseCalib.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelCoarseCalib.Location = new System.Drawing.Point(317, 1);
            this.labelCoarseCalib.Name = "labelCoarseCalib";
            this.labelCoarseCalib.Size = new System.Drawing.Size(85, 19);
            this.labelCoarseCalib.Tag = "18";
            // 
            // labelErrFineNegCalib
            // 
            this.labelErrFineNegCalib.BackColor = System.Drawing.Color.White;
            this.labelErrFineNegCalib.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelErrFineNegCalib.Location = new System.Drawing.Point(245, 21);
            this.labelErrFineNegCalib.Name = "labelErrFineNegCalib";
            this.labelErrFineNegCalib.Size = new System.Drawing.Size(70, 22);
            this.labelErrFineNegCalib.Tag = "17";
            // 
            // labelFineNegMeasCalib
            // 
            this.labelFineNegMeasCalib.BackColor = System.Drawing.Color.White;
            this.labelFineNegMeasCalib.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelFineNegMeasCalib.Location = new System.Drawing.Point(159, 21);
            this.labelFineNegMeasCalib.Name = "labelFineNegMeasCalib";
            this.labelFineNegMeasCalib.Size = new System.Drawing.Size(85, 22);
            this.labelFineNegMeasCalib.Tag = "16";
            // 
            // labelFineNegCalib
            // 
            this.labelFineNegCalib.BackColor = System.Drawing.SystemColors.ControlLight;
            this.labelFineNegCalib.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelFineNegCalib.Location = new System.Drawing.Point(159, 1);
            this.labelFineNegCalib.Name = "labelFineNegCalib";
            this.labelFineNegCalib.Size = new System.Drawing.Size(85, 19);
            this.labelFineNegCalib.Tag = "15";
            // 
            // labelErrFineCalib
            // 
            this.labelErrFineCalib.BackColor = System.Drawing.Color.White;
            this.labelErrFineCalib.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelErrFineCalib.Location = new System.Drawing.Point(87, 21);
            this.labelErrFineCalib.Name = "labelErrFineCalib";
            this.labelErrFineCalib.Size = new System.Drawing.Size(70, 22);
            this.labelErrFineCalib.Tag = "14";
            // 
            // labelFineMeasCalib
            // 
            this.labelFineMeasCalib.BackColor = System.Drawing.Color.White;
            this.labelFineMeasCalib.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelFineMeasCalib.Location = new System.Drawing.Point(1, 21);
            this.labelFineMeasCalib.Name = "labelFineMeasCalib";
            this.labelFineMeasCalib.Size = new System.Drawing.Size(85, 22);
            this.labelFineMeasCalib.Tag = "13";
            // 
            // labelFineCalib
            // 
            this.labelFineCalib.BackColor = System.Drawing.SystemColors.ControlLight;
            this.labelFineCalib.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelFineCalib.Location = new System.Drawing.Point(1, 1);
            this.labelFineCalib.Name = "labelFineCalib";
            this.labelFineCalib.Size = new System.Drawing.Size(85, 19);
            this.labelFineCalib.Tag = "12";
            // 
            // labelErr4Cal
            // 
            this.labelErr4Cal.BackColor = System.Drawing.SystemColors.ControlLight;
            this.labelErr4Cal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelErr4Cal.Location = new System.Drawing.Point(561, 1);
            this.labelErr4Cal.Name = "labelErr4Cal";
            this.labelErr4Cal.Size = new System.Drawing.Size(70, 19);
            this.labelErr4Cal.Text = "Err";
            // 
            // labelErr3Cal
            // 
            this.labelErr3Cal.BackColor = System.Drawing.SystemColors.ControlLight;
            this.labelErr3Cal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelErr3Cal.Location = new System.Drawing.Point(403, 1);
            this.labelErr3Cal.Name = "labelErr3Cal";
            this.labelErr3Cal.Size = new System.Drawing.Size(70, 19);
            this.labelErr3Cal.Text = "Err";
            // 
            // labelErr2Cal
            // 
            this.labelErr2Cal.BackColor = System.Drawing.SystemColors.ControlLight;
            this.labelErr2Cal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelErr2Cal.Location = new System.Drawing.Point(245, 1);
            this.labelErr2Cal.Name = "labelErr2Cal";
            this.labelErr2Cal.Size = new System.Drawing.Size(70, 19);
            this.labelErr2Cal.Text = "Err";
            // 
            // labelErr1Cal
            // 
            this.labelErr1Cal.BackColor = System.Drawing.SystemColors.ControlLight;
            this.labelErr1Cal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelErr1Cal.Location = new System.Drawing.Point(87, 1);
            this.labelErr1Cal.Name = "labelErr1Cal";
            this.labelErr1Cal.Size = new System.Drawing.Size(70, 19);
            this.labelErr1Cal.Text = "Err";
            // 
            // labelCalibrationName
            // 
            this.labelCalibrationName.BackColor = System.Drawing.Color.FromArgb(197, 211, 215);
            this.labelCalibrationName.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelCalibrationName.Location = new System.Drawing.Point(4, 8);
            this.labelCalibrationName.Name = "labelCalibrationName";
            this.labelCalibrationName.Size = new System.Drawing.Size(118, 17);
            this.labelCalibrationName.Text = "Calibration:";
            // 
            // panelBeforeCal_1
            // 
            this.panelBeforeCal_1.BackColor = System.Drawing.Color.FromArgb(197, 211, 215);
            this.panelBeforeCal_1.Controls.Add(this.labelBeforeName);
            this.panelBeforeCal_1.Controls.Add(this.panelBeforeCal);
            this.panelBeforeCal_1.Location = new System.Drawing.Point(0, 43);
            this.panelBeforeCal_1.Name = "panelBeforeCal_1";
            this.panelBeforeCal_1.Size = new System.Drawing.Size(640, 81);
            // 
            // labelBeforeName
            // 
            this.labelBeforeName.BackColor = System.Drawing.Color.FromArgb(197, 211, 215);
            this.labelBeforeName.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelBeforeName.Location = new System.Drawing.Point(4, 8);
            this.labelBeforeName.Name = "labelBeforeName";
            this.labelBeforeName.Size = new System.Drawing.Size(118, 17);
            this.labelBeforeName.Text = "Before:";
            // 
            // panelBeforeCal
            // 
            this.panelBeforeCal.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panelBeforeCal.Controls.Add(this.labelErrCoarseNegBefore);
            this.panelBeforeCal.Controls.Add(this.labelErr4Bef);
            this.panelBeforeCal.Controls.Add(this.labelCoarseNegMeasBef);
            this.panelBeforeCal.Controls.Add(this.labelCoarseNegBefore);
            this.panelBeforeCal.Controls.Add(this.labelErrCoarseBefore);
            this.panelBeforeCal.Controls.Add(this.labelErr3Bef);
            this.panelBeforeCal.Controls.Add(this.labelCoarseMeasBef);
            this.panelBeforeCal.Controls.Add(this.labelCoarseBefore);
            this.panelBeforeCal.Controls.Add(this.labelErr2Bef);
            this.panelBeforeCal.Controls.Add(this.labelErrFineNegBefore);
            this.panelBeforeCal.Controls.Add(this.labelFineNegMeasBef);
            this.panelBeforeCal.Controls.Add(this.labelFineNegBefore);
            this.panelBeforeCal.Controls.Add(this.labelErrFineBefore);
            this.panelBeforeCal.Controls.Add(this.labelFineMeasBef);
            this.panelBeforeCal.Controls.Add(this.labelErr1Bef);
            this.panelBeforeCal.Controls.Add(this.labelFineBefore);
            this.panelBeforeCal.Location = new System.Drawing.Point(2, 30);
            this.panelBeforeCal.Name = "panelBeforeCal";
            this.panelBeforeCal.Size = new System.Drawing.Size(632, 44);
            // 
            // labelErrCoarseNegBefore
            // 
            this.labelErrCoarseNegBefore.BackColor = System.Drawing.Color.White;
            this.labelErrCoarseNegBefore.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelErrCoarseNegBefore.Location = new System.Drawing.Point(561, 21);
            this.labelErrCoarseNegBefore.Name = "labelErrCoarseNegBefore";
            this.labelErrCoarseNegBefore.Size = new System.Drawing.Size(70, 22);
            this.labelErrCoarseNegBefore.Tag = "11";
            // 
            // labelErr4Bef
            // 
            this.labelErr4Bef.BackColor = System.Drawing.SystemColors.ControlLight;
            this.labelErr4Bef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelErr4Bef.Location = new System.Drawing.Point(561, 1);
            this.labelErr4Bef.Name = "labelErr4Bef";
            this.labelErr4Bef.Size = new System.Drawing.Size(70, 19);
            this.labelErr4Bef.Text = "Err";
            // 
            // labelCoarseNegMeasBef
            // 
            this.labelCoarseNegMeasBef.BackColor = System.Drawing.Color.White;
            this.labelCoarseNegMeasBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelCoarseNegMeasBef.Location = new System.Drawing.Point(475, 21);
            this.labelCoarseNegMeasBef.Name = "labelCoarseNegMeasBef";
            this.labelCoarseNegMeasBef.Size = new System.Drawing.Size(85, 22);
            this.labelCoarseNegMeasBef.Tag = "10";
            // 
            // labelCoarseNegBefore
            // 
            this.labelCoarseNegBefore.BackColor = System.Drawing.SystemColors.ControlLight;
            this.labelCoarseNegBefore.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelCoarseNegBefore.Location = new System.Drawing.Point(475, 1);
            this.labelCoarseNegBefore.Name = "labelCoarseNegBefore";
            this.labelCoarseNegBefore.Size = new System.Drawing.Size(85, 19);
            this.labelCoarseNegBefore.Tag = "9";
            // 
            // labelErrCoarseBefore
            // 
            this.labelErrCoarseBefore.BackColor = System.Drawing.Color.White;
            this.labelErrCoarseBefore.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelErrCoarseBefore.Location = new System.Drawing.Point(403, 21);
            this.labelErrCoarseBefore.Name = "labelErrCoarseBefore";
            this.labelErrCoarseBefore.Size = new System.Drawing.Size(70, 22);
            this.labelErrCoarseBefore.Tag = "8";
            // 
            // labelErr3Bef
            // 
            this.labelErr3Bef.BackColor = System.Drawing.SystemColors.ControlLight;
            this.labelErr3Bef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelErr3Bef.Location = new System.Drawing.Point(403, 1);
            this.labelErr3Bef.Name = "labelErr3Bef";
            this.labelErr3Bef.Size = new System.Drawing.Size(70, 19);
            this.labelErr3Bef.Text = "Err";
            // 
            // labelCoarseMeasBef
            // 
            this.labelCoarseMeasBef.BackColor = System.Drawing.Color.White;
            this.labelCoarseMeasBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelCoarseMeasBef.Location = new System.Drawing.Point(317, 21);
            this.labelCoarseMeasBef.Name = "labelCoarseMeasBef";
            this.labelCoarseMeasBef.Size = new System.Drawing.Size(85, 22);
            this.labelCoarseMeasBef.Tag = "7";
            // 
            // labelCoarseBefore
            // 
            this.labelCoarseBefore.BackColor = System.Drawing.SystemColors.ControlLight;
            this.labelCoarseBefore.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelCoarseBefore.Location = new System.Drawing.Point(317, 1);
            this.labelCoarseBefore.Name = "labelCoarseBefore";
            this.labelCoarseBefore.Size = new System.Drawing.Size(85, 19);
            this.labelCoarseBefore.Tag = "6";
            // 
            // labelErr2Bef
            // 
            this.labelErr2Bef.BackColor = System.Drawing.SystemColors.ControlLight;
            this.labelErr2Bef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelErr2Bef.Location = new System.Drawing.Point(245, 1);
            this.labelErr2Bef.Name = "labelErr2Bef";
            this.labelErr2Bef.Size = new System.Drawing.Size(70, 19);
            this.labelErr2Bef.Text = "Err";
            // 
            // labelErrFineNegBefore
            // 
            this.labelErrFineNegBefore.BackColor = System.Drawing.Color.White;
            this.labelErrFineNegBefore.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelErrFineNegBefore.Location = new System.Drawing.Point(245, 21);
            this.labelErrFineNegBefore.Name = "labelErrFineNegBefore";
            this.labelErrFineNegBefore.Size = new System.Drawing.Size(70, 22);
            this.labelErrFineNegBefore.Tag = "5";
            // 
            // labelFineNegMeasBef
            // 
            this.labelFineNegMeasBef.BackColor = System.Drawing.Color.White;
            this.labelFineNegMeasBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelFineNegMeasBef.Location = new System.Drawing.Point(159, 21);
            this.labelFineNegMeasBef.Name = "labelFineNegMeasBef";
            this.labelFineNegMeasBef.Size = new System.Drawing.Size(85, 22);
            this.labelFineNegMeasBef.Tag = "4";
            // 
            // labelFineNegBefore
            // 
            this.labelFineNegBefore.BackColor = System.Drawing.SystemColors.ControlLight;
            this.labelFineNegBefore.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelFineNegBefore.Location = new System.Drawing.Point(159, 1);
            this.labelFineNegBefore.Name = "labelFineNegBefore";
            this.labelFineNegBefore.Size = new System.Drawing.Size(85, 19);
            this.labelFineNegBefore.Tag = "3";
            // 
            // labelErrFineBefore
            // 
            this.labelErrFineBefore.BackColor = System.Drawing.Color.White;
            this.labelErrFineBefore.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelErrFineBefore.Location = new System.Drawing.Point(87, 21);
            this.labelErrFineBefore.Name = "labelErrFineBefore";
            this.labelErrFineBefore.Size = new System.Drawing.Size(70, 22);
            this.labelErrFineBefore.Tag = "2";
            // 
            // labelFineMeasBef
            // 
            this.labelFineMeasBef.BackColor = System.Drawing.Color.White;
            this.labelFineMeasBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelFineMeasBef.Location = new System.Drawing.Point(1, 21);
            this.labelFineMeasBef.Name = "labelFineMeasBef";
            this.labelFineMeasBef.Size = new System.Drawing.Size(85, 22);
            this.labelFineMeasBef.Tag = "1";
            // 
            // labelErr1Bef
            // 
            this.labelErr1Bef.BackColor = System.Drawing.SystemColors.ControlLight;
            this.labelErr1Bef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelErr1Bef.Location = new System.Drawing.Point(87, 1);
            this.labelErr1Bef.Name = "labelErr1Bef";
            this.labelErr1Bef.Size = new System.Drawing.Size(70, 19);
            this.labelErr1Bef.Text = "Err";
            // 
            // labelFineBefore
            // 
            this.labelFineBefore.BackColor = System.Drawing.SystemColors.ControlLight;
            this.labelFineBefore.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelFineBefore.Location = new System.Drawing.Point(1, 1);
            this.labelFineBefore.Name = "labelFineBefore";
            this.labelFineBefore.Size = new System.Drawing.Size(85, 19);
            this.labelFineBefore.Tag = "0";
            // 
            // labelBoardName
            // 
            this.labelBoardName.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.labelBoardName.Location = new System.Drawing.Point(8, 32);
            this.labelBoardName.Name = "labelBoardName";
            this.labelBoardName.Size = new System.Drawing.Size(59, 20);
            this.labelBoardName.Text = "VG1";
            // 
            // CalibrationControlGenerator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(197, 211, 215);
            this.Controls.Add(this.labelBoardName);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.labelLastCalibDate);
            this.Controls.Add(this.labelLastCalibDateHeader);
            this.Controls.Add(this.labelSerialNumber);
            this.Controls.Add(this.labelSerialNumHeader);
            this.Controls.Add(this.labelSverker);
            this.Name = "CalibrationControlGenerator";
            this.Size = new System.Drawing.Size(640, 350);
            this.panel1.ResumeLayout(false);
            this.panelManually.ResumeLayout(false);
            this.panelAfterCal_1.ResumeLayout(false);
            this.panelAfterCal.ResumeLayout(false);
            this.panelCal_1.ResumeLayout(false);
            this.panelCal.ResumeLayout(false);
            this.panelBeforeCal_1.ResumeLayout(false);
            this.panelBeforeCal.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label labelSverker;
        private System.Windows.Forms.Label labelSerialNumHeader;
        private System.Windows.Forms.Label labelSerialNumber;
        private System.Windows.Forms.Label labelLastCalibDateHeader;
        /// <summary>
        /// This date label, the manual panel, the text box and the Next button are public, so they
        /// can be reached from outside the control.
        /// </summary>
        public System.Windows.Forms.Label labelLastCalibDate;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label labelBoardName;
        private System.Windows.Forms.Label labelManually;
        /// <summary>
        /// The outer panels carry the group caption and are moved and hidden in manual mode; the
        /// inner panels hold the tagged labels that InitalizeControlArray reads.
        /// </summary>
        private System.Windows.Forms.Panel panelBeforeCal_1;
        private System.Windows.Forms.Panel panelBeforeCal;
        private System.Windows.Forms.Label labelCoarseBefore;
        private System.Windows.Forms.Label labelErrCoarseBefore;
        private System.Windows.Forms.Label labelErrFineBefore;
        private System.Windows.Forms.Label labelFineMeasBef;
        private System.Windows.Forms.Label labelFineBefore;
        private System.Windows.Forms.Panel panelCal_1;
        private System.Windows.Forms.Panel panelCal;
        private System.Windows.Forms.Label labelErrCoarseNegBefore;
        private System.Windows.Forms.Label labelCoarseNegMeasBef;
        private System.Windows.Forms.Label labelCoarseNegBefore;
        private System.Windows.Forms.Label labelCoarseMeasBef;
        private System.Windows.Forms.Label labelErrFineNegBefore;
        private System.Windows.Forms.Label labelFineNegMeasBef;
        private System.Windows.Forms.Label labelFineNegBefore;
        private System.Windows.Forms.Label labelErrCoarseNegCalib;
        private System.Windows.Forms.Label labelCoarseNegMeasCalib;
        private System.Windows.Forms.Label labelCoarseNegCalib;
        private System.Windows.Forms.Label labelErrCoarseCalib;
        private System.Windows.Forms.Label labelCoarseMeasCalib;
        private System.Windows.Forms.Label labelCoarseCalib;
        private System.Windows.Forms.Label labelErrFineNegCalib;
        private System.Windows.Forms.Label labelFineNegMeasCalib;
        private System.Windows.Forms.Label labelFineNegCalib;
        private System.Windows.Forms.Label labelErrFineCalib;
        private System.Windows.Forms.Label labelFineMeasCalib;
        private System.Windows.Forms.Label labelFineCalib;
        private System.Windows.Forms.Label labelCalibrationName;
        private System.Windows.Forms.Panel panelAfterCal_1;
        private System.Windows.Forms.Panel panelAfterCal;
        private System.Windows.Forms.Label labelErrCoarseNegAfter;
        private System.Windows.Forms.Label labelCoarseNegMeasAft;
        private System.Windows.Forms.Label labelCoarseNegAfter;
        private System.Windows.Forms.Label labelErrCoarseAfter;
        private System.Windows.Forms.Label labelCoarseMeasAft;
        private System.Windows.Forms.Label labelCoarseAfter;
        private System.Windows.Forms.Label labelErrFineNegAfter;
        private System.Windows.Forms.Label labelFineNegMeasAft;
        private System.Windows.Forms.Label labelFineNegAfter;
        private System.Windows.Forms.Label labelErrFineAfter;
        private System.Windows.Forms.Label labelFineMeasAft;
        private System.Windows.Forms.Label labelFineAfter;
        private System.Windows.Forms.Label labelBeforeName;
        private System.Windows.Forms.Label labelAfterName;
        private System.Windows.Forms.Label labelErr1Bef;
        private System.Windows.Forms.Label labelErr2Bef;
        private System.Windows.Forms.Label labelErr3Bef;
        private System.Windows.Forms.Label labelErr4Bef;
        private System.Windows.Forms.Label labelErr1Cal;
        private System.Windows.Forms.Label labelErr2Cal;
        private System.Windows.Forms.Label labelErr3Cal;
        private System.Windows.Forms.Label labelErr4Cal;
        private System.Windows.Forms.Label labelErr1After;
        private System.Windows.Forms.Label labelErr2After;
        private System.Windows.Forms.Label labelErr3After;
        private System.Windows.Forms.Label labelErr4After;
        private System.Windows.Forms.Label labelAllowedError;
        public System.Windows.Forms.Panel panelManually;
        public System.Windows.Forms.TextBox textBoxManualValue;
        public System.Windows.Forms.Button buttonNext;
        #endregion

        #endregion

    }
}
