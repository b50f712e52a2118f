/*
 * A single shared manager runs a background thread that reads subscribed CAN PDO messages and
 * turns external timer start/stop inputs into elapsed-time readings. These readings are sent to a
 * view queue and kept in the static ExtTimerTripValue; all other messages are forwarded to an
 * outgoing PDO queue. ActivateManager starts the thread, and CloseBusManager clears the active
 * flag, joins the thread and stops the controller. A separate timer drives periodic
 * voltmeter/ammeter auto-calibration through CanOpenManager, using a bitmask of active devices.
 * The static Suspended flag pauses both the message handling and the calibration ticks.
 */
using System;
using System.Threading;

using P2pQueue;

namespace SverkerDLL.CANOpen
{
    public class CanbusManager
    {
        private static CanbusManager instance = null;

        private Thread                      ExtTimerStartStopThread;
        private Thread                      canStatusThread;

        private AccessWrapperCanbus         canWriteHandle;
        private AccessWrapperCanbus.CanStatusParameters
                                            canStatus;

        private bool                        managerActive;


        /// <summary>
        /// -2 means no reading, -1 means a start has been seen and the timer is running, and a
        /// positive value is the last elapsed time in seconds.
        /// </summary>
        public static float ExtTimerTripValue   = -2;

        private System.Threading.Timer      AutoCallVAMTimer;
        private DateTime                    LastVAMcalibTime;
        private int                         curr_active_wam_devs = 0;
        /// <summary>
        /// The -100000 sentinel makes the first tick after a start see a temperature jump above
        /// 5000, so it calibrates at once.
        /// </summary>
        private int                         old_io_board_temp    = -100000;
        public  static bool                 Suspended            = false;

        private CanbusManager()
        {
            canWriteHandle   = new AccessWrapperCanbus();
            managerActive    = false;
        }

        public static CanbusManager Instance
        {
            get
            {
                if (instance != null)
                {
                    return instance;
                }
                // Creation is lazy on first access, and later accesses return the same object.
                instance = new CanbusManager();
                return instance;
            }
        }

        public  void        CloseBusManager()
        {
            // Clearing managerActive first is what ends the reader loop, so the Join calls can
            // return.
            if (managerActive)
            {
                managerActive = false;

                // Thread close between appl and dll, only when running Runtime env. (managerActive = true)
                //
                if (ExtTimerStartStopThread != null)
                {
                    ExtTimerStartStopThread.Join();
                }

                if (canStatusThread != null)
                {
                    canStatusThread.Join();
                }

                canWriteHandle.CANWrapper_StopController();
            }
        }

        public bool CanInterfaceStatus
        {
            get
            {
                // Returns true only when the controller state is STARTED.
                if (canStatus.CtrlState != AccessWrapperCanbus.WinceCtrlStateType.STARTED)
                {
                    return false;
                }
                return true;
            }
        }

        public  bool        ActivateManager()
        {
            // Repeated calls start no second thread; they only report that the manager is active.
            if( managerActive == false )
            {
                managerActive = true;
                StartThreads();
            }

            return managerActive;
        }

        private void        StartThreads()
        {
            ExtTimerStartStopThread = new Thread(new ThreadStart(Thread_ProcessExtTimerStartStop));
            ExtTimerStartStopThread.Start();
        }

        private void        Thread_ProcessExtTimerStartStop()
        {
            uint            timeSave     = 0;
            bool            timeSaveFlag = false;
            uint            appMeasQ = P2PQ.CreateWinQ("AppMeasureViewQ", 64, false);
            uint            pdoQout  = P2PQ.CreatePdoQ("SmCbPdoQ", 64, false);

            AccessWrapperCanbus.Subscibers      subs = new AccessWrapperCanbus.Subscibers();
            subs.Add( (int)AccessWrapperCanbus.COBs.InmList, 1 );
            uint                        canQin = AccessWrapperCanbus.CANWrapper_PdoSubscribe("CanbusManagerCanRxQ", subs);

            PdoQmsg                     cmsg = new PdoQmsg();

            while (managerActive)
            {
                // The read runs before Suspended is tested, so a message that arrives while
                // suspended is consumed and dropped.
                if (P2PQ.ReadPdoQ(canQin, cmsg, 2000) && Suspended == false)
                {
                    if (cmsg.cmd == (uint)NodeInm.CmdById.ExtTimerState)
                    {
                        WinFloatQmsg    wmsg = new WinFloatQmsg(WIN_PARAM.WIN.VIEW_EXT_TIMER);
                        wmsg.MDL = (float)cmsg.MDL;
                        P2PQ.WriteWinFloatQ(appMeasQ, wmsg, 5000);

                        // A non-positive reported value is stored as -2, the no-reading state.
                        ExtTimerTripValue = (cmsg.MDL > 0) ? (float)cmsg.MDL : -2;

                        // Clearing the flag means a later open input is ignored until a new start
                        // is seen.
                        timeSaveFlag = false;
                    }
                    else
                    {
                        // The input status is bits 8–15 of MDL.
                        byte    ioStatus = (byte)(cmsg.MDL >> 8);

                        if ((ioStatus & (byte)((int)InmInputBits.Mask.start | (int)InmInputBits.Mask.start_start | (int)InmInputBits.Mask.openActive | (int)InmInputBits.Mask.opened)) != 0)
                        {
                            uint        timeNow = cmsg.MDH;

                            // When start and open bits are set together, the start branch wins.
                            if ((ioStatus & (byte)((int)InmInputBits.Mask.start | (int)InmInputBits.Mask.start_start)) != 0)
                            {
                                // Only the first start message records the start time; repeats are
                                // ignored until an open ends the run.
                                if (timeSaveFlag == false)
                                {
                                    WinFloatQmsg    wmsg = new WinFloatQmsg(WIN_PARAM.WIN.VIEW_EXT_TIMER_START);;
                                    timeSave = timeNow;

                                    wmsg.MDL = 0;
                                    P2PQ.WriteWinFloatQ(appMeasQ, wmsg, 200);

                                    timeSaveFlag = true;
                                    ExtTimerTripValue = -1;
                                }
                            }
                            else if ((ioStatus & (byte)((int)InmInputBits.Mask.openActive | (int)InmInputBits.Mask.opened)) != 0)
                            {
                                if (timeSaveFlag == true)
                                {
                                    WinFloatQmsg    wmsg = new WinFloatQmsg(WIN_PARAM.WIN.VIEW_EXT_TIMER);

                                    if (timeSave < timeNow)
                                    {
                                        // Example: with timeSave 1000 and timeNow 3500, MDL
                                        // becomes 2500 / 1000 = 2.5. If timeNow is not greater
                                        // than timeSave, 0 is sent instead.
                                        wmsg.MDL = (float)(timeNow - timeSave) / 1000;
                                    }
                                    else
                                    {
                                        wmsg.MDL = 0;
                                    }
                                    P2PQ.WriteWinFloatQ(appMeasQ, wmsg, 5000);

                                    ExtTimerTripValue = wmsg.MDL;
                                    timeSaveFlag = false;
                                }
                            }
                        }
                        else
                        {
                            // Messages with none of the four timer bits are passed on unchanged.
                            // ExtTimerState messages are not forwarded.
                            P2PQ.WritePdoQ(pdoQout, cmsg, 200);
                        }

                        Thread.Sleep(0);
                    }
                }
            }

            // This runs after managerActive goes false; it unsubscribes and closes the input and
            // forwarding queues.
            AccessWrapperCanbus.CANWrapper_PdoUnSubscribe(canQin);

            P2PQ.Close(canQin);
            P2PQ.Close(pdoQout);
         }

        public void StartVAMautoCallibrateFromReg( bool start )
        {
            int                         devs = 0;
            AMPMETER_SETUP              ampMeter = new AMPMETER_SETUP();
            VOLTMETER_SETUP             voltMeter = new VOLTMETER_SETUP();

            ampMeter.Reg2val();
            voltMeter.Reg2val();

            if (voltMeter.CALIBRATION_Auto_OnOff != 0)
            {
                // Bit 1 marks the voltmeter and bit 2 the ammeter, so both enabled gives 3.
                devs |= 1;
            }
            if (ampMeter.CALIBRATION_Auto_OnOff != 0)
            {
                devs |= 2;
            }

            StartStopVAMAutoCallibrate(devs, start);
        }

        public  void StartStopVAMAutoCallibrate(int device, bool start)
        {
            if (AutoCallVAMTimer == null)
            {
                // The timer fires at once when it is created; the branches below then reset or
                // stop it.
                AutoCallVAMTimer = new System.Threading.Timer(new System.Threading.TimerCallback(VAMCallTick), null, 0, 60000);
            }

            if (start)
            {
                // Start ORs the given device bits into the active mask; stop clears them. The
                // timer runs only while the mask is non-zero.
                curr_active_wam_devs |= device;
                if (curr_active_wam_devs != 0)
                {
                    old_io_board_temp = -100000;
                    // The next time-based calibration is due 10 minutes after start, and Change(0,
                    // 60000) makes the first tick happen immediately.
                    LastVAMcalibTime  = new DateTime(System.DateTime.Now.Ticks).AddMinutes(10);
                    AutoCallVAMTimer.Change(0, 60000);
                }
                else
                {
                    AutoCallVAMTimer.Change(System.Threading.Timeout.Infinite, 0);
                }
            }
            else
            {
                curr_active_wam_devs &= ~device;
                if (curr_active_wam_devs == 0)
                {
                    AutoCallVAMTimer.Change(System.Threading.Timeout.Infinite, 0);
                }
            }
        }

        private void VAMCallTick(object obj)
        {
            if (Suspended == false)
            {
                int     curr_io_board_temp = CanOpenManager.Instance.GetIoBoardTemp();
                int     tmp = Math.Abs(old_io_board_temp - curr_io_board_temp);

                // Calibration runs when the board temperature has moved more than 5000 since the
                // last calibration, or when the 10-minute deadline has passed.
                if (   (Math.Abs(tmp) > 5000)
                    || (LastVAMcalibTime.CompareTo(DateTime.Now) < 0))
                {
                    // Indexed by the active mask: 1 (voltmeter only) gives 0, 2 (ammeter only)
                    // gives 1, 3 (both) gives 2, and 0 gives 100.
                    uint[]  devs = new uint[] { 100, 0, 1, 2 };

                    CanOpenManager.Instance.CalibrateBoard("", devs[curr_active_wam_devs]);

                    // The current temperature and a new 10-minute deadline become the reference
                    // for the next tick.
                    old_io_board_temp = curr_io_board_temp;
                    LastVAMcalibTime        = new DateTime(System.DateTime.Now.Ticks).AddMinutes(10);

                    LastVAMcalibTime.AddMinutes(10);
                }
            }
        }
    }
}
