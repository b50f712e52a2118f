/*
 * Runs a calibration session on top of BaseSession. It owns SM, built as a TheStateMachine over
 * DeviceDatabase.Instance, and reacts to CAN errors and warnings only while a test is running,
 * stopping generation and showing dialogs on the calibration form. StartTestSession and
 * StopTestSession switch testIsRunning and the error reading on and off, and most other overrides
 * accept their call without doing work. Init and InitSession must supply the form and the
 * calibration data before errors arrive, because the error handler uses both.
 */
using System;
using System.Linq;
using SverkerDLL;
using SverkerDLL.Database;
using P2pQueue;
using Halloween;
using SuperSverker.logic.Sessions;
using System.Collections.Generic;
using SuperSverker.Messages;
using SuperSverker.logic;

namespace SuperSverker.hmi.tools.Calibration
{
    public class SessionCal : BaseSession
    {
        IntPtr old_knob_hwnd;
        CalibrationData calData;

        private SverkerCalibrationForm calForm;
        public ErrorStrings strings = new ErrorStrings();

        public SessionCal()
        {
            // Starting with testIsRunning false means CAN errors and warnings are ignored until
            // StartTestSession.
            testIsRunning = false;
            SM = new TheStateMachine(this, DeviceDatabase.Instance, 5);
        }

        public void Init(SverkerCalibrationForm CalForm)
        {
            calForm = CalForm;
        }

        public void InitSession(CalibrationData Data)
        {
            calData = Data;
        }


        public void Start()
        {
            SM.Start(1);
        }

        public override void StateMachineCanError(PdoQmsg CanErr, uint h_q, bool clearTripPanel)
        {
            // Generation is stopped for any error during a test. Only when the calibration data is
            // not yet TEST_READY is the test restarted and the errors shown. Node errors come from
            // the first message alone, while each further message that P2PQ.ReadPdoQ returns from
            // h_q is added to the code list. If no warning text results, no dialog is shown.
            if (testIsRunning)
            {
                calForm.deactivateGeneration();
            }
            if (testIsRunning && !calData.TEST_READY)
            {
                calForm.deactivateGeneration();
                // Trig the event to restart test, after deactivating generation
                calForm.RestartTest(true);
                Dictionary<string, List<int>> nodeErrors = new Dictionary<string, List<int>>();
                List<string> errorList = new List<string>();
                nodeErrors = AddErrorTo_NodeErrorList(CanErr, nodeErrors);
                errorList = AddErrorTo_ErrorCodeList(CanErr, errorList);
                while (P2PQ.ReadPdoQ(h_q, CanErr, 100))
                {
                    errorList = AddErrorTo_ErrorCodeList(CanErr, errorList);
                }
                Error_Warning_Msg errorWarningMsg = new Error_Warning_Msg();
                List<string> errorMsgToGui = errorWarningMsg.GetWarningMsg(4, nodeErrors, true, true);

                if (errorMsgToGui == null || errorMsgToGui.Count() == 0)
                {
                    return;
                }
                using (GeneratorErrorWarningDisplay errorMsg = new GeneratorErrorWarningDisplay(4, errorMsgToGui, errorList))
                {            
                    // While the dialog is open the knob is captured by its panel, and afterwards
                    // it is handed back to the previous handle. The using block disposes the
                    // dialog.
                    old_knob_hwnd = SShw.CaptureKnob(errorMsg.panelText.Handle);
                    errorMsg.ShowDialog();
                    SShw.CaptureKnob(old_knob_hwnd);
                }
            }
        }

        public override void StateMachineCanWarning(PdoQmsg CanWarning, uint h_q)
        {
            uint data;
            // A cmd of 0 is ignored; StopTestSession writes such a message. Of MDH, only bit 13 is
            // kept: 0x2001 becomes 0x2000 and is shown with MDH reduced to that bit, while 0x0001
            // becomes 0 and is dropped.
            if (CanWarning.cmd != 0)
            {
                if (testIsRunning)
                {
                    data = CanWarning.MDH;
                    if (data != 0)
                    {
                        const uint zeroRefMask = (uint)1 << 13;
                        data &= zeroRefMask;
                        if (data == zeroRefMask)
                        {
                            CanWarning.MDH = data;
                            Form_CanGenWarningDisplay emcyMsgDisplay = new Form_CanGenWarningDisplay();
                            emcyMsgDisplay.SetCanGenWarning(CanWarning);
                            emcyMsgDisplay.ShowDlg(h_q);
                        }
                    }
                }
            }
        }

        public override event TripPanelUpdateEventHandler TripPanelUpdateHandler;
        public override Action<MessageToGui> MessageToGuiAction { get; set; }  // Messages communicated to GUI
        public override event EventHandler SystemErrorEventHandler;
        public override string SESSION_NAME
        {
            get { return "CalGen"; }
            // The setter ignores its value, so the name stays "CalGen".
            set { }
        }



        public override bool StateMachineStateChange(int state_nr, int old_state)
        {
            // Every state change is accepted, and StateMachineTrip below likewise accepts every
            // trip.
            return true;
        }

        public override bool StateMachineTrip(ushort trip_byte, uint trip_time_us, int state_nr)
        {
           return true;
        }

        public override void StateMachine_StateTimeout(int state, uint biStatus)
        {
        }

        public override void StateMachineDone(int state_nr, uint biStatus)
        {
        }

        public override void LoadDefaultGeneratorSettings()
        {
            return;
        }

        public override void ReadGeneratorValues(string generatorView, object generatorValues)
        {
            return;
        }

        public override bool StartTestSession(string generatorView, string actionType)
        {
            // DisplayErrorWarningMsgs and testIsRunning are set before SM.StartErrorThread. That
            // way the handlers above see a running test as soon as errors start arriving.
            DisplayErrorWarningMsgs = true;  // Display warnings and errrors from the moment the flag is "set"
            testIsRunning = true;
            SM.StartErrorThread();
            return true;
        }

        public override bool StopTestSession()
        {
            // Opens the queue by name with room for 0x40 (64) entries and writes a message with
            // cmd 0. It then closes the handle and only then clears testIsRunning.
            uint h_q = P2PQ.CreatePdoQ("CanWarningEmcyQueue", 0x40, false);  // 64 items Fifo is big enough
            PdoQmsg CanWarning = new PdoQmsg();
            CanWarning.cmd = 0;
            P2PQ.WritePdoQ(h_q, CanWarning, 100);  // Stop the error reader thread
            P2PQ.Close(h_q);
            testIsRunning = false;
            return true;
        }

        public override bool CloseTestSession()
        {
            // SM.Exit is followed by a fixed 500 ms wait before returning.
            SM.Exit();
            System.Threading.Thread.Sleep(500);
            return true;
        }

        public override string GetInstrumentString(string sessionState)
        {
            return "";
        }
    }
}
