/*
 * Lazily created singleton for the CAN controller: it holds separate read and write wrappers,
 * drives indicator LEDs through GPIO and polls controller status on a background loop.
 * managerActive gates that loop, and CloseBusManager clears it, joins the threads and then stops
 * the controller. CanInterfaceStatus reports whether the last status read found the controller
 * started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace SuperSverker.logic.CANOpen
{
    public class CanbusManager
    {
        private const UInt32 CAN_SYSTEM_BAUDRATE = 1000000;
        private static CanbusManager instance = null;
        private EventHandler binaryTripHandlers = null;
        private AccessWrapperGpio Gpio;
        private Byte io_led_state;

        /// <summary>
        /// Public flag; this class does not read it.
        /// </summary>
        public Boolean trip_enabled = false;

        private Thread canRecvThread = null;
        private Thread canStatusThread = null;

        private AccessWrapperCanbus canWriteHandle = null;
        private AccessWrapperCanbus canReadHandle = null;
        AccessWrapperCanbus.CanStatusParameters canStatus;

        private List<CANPackage> PDOFifo = new List<CANPackage>();
        private List<CANPackage> VAMFifo = new List<CANPackage>();

        private Boolean managerActive;

        private CanbusManager()
        {
            canWriteHandle = new AccessWrapperCanbus();
            canReadHandle = new AccessWrapperCanbus();
            this.Gpio = AccessWrapperGpio.Instance;
            managerActive = false;
        }

        public static CanbusManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CanbusManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// The flag is cleared before the joins so that loops testing managerActive can exit;
        /// joining first would wait forever on such a loop. The controller is stopped only after
        /// the threads have ended.
        /// </summary>
        public void CloseBusManager()
        {
            if (managerActive)
            {
                managerActive = false;
                if (canRecvThread != null) canRecvThread.Join();

                if (canStatusThread != null) canStatusThread.Join();

                canWriteHandle.CANWrapper_StopController();
            }
        }


        /// <summary>
        /// Reflects the most recent GetStatus result stored in canStatus by
        /// Thread_ReadControllerStatusCAN; true only when the controller state is STARTED.
        /// </summary>
        public Boolean CanInterfaceStatus
        {
            get
            {
                if (canStatus.CtrlState != AccessWrapperCanbus.WinceCtrlStateType.STARTED)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Only bits whose value differs from the previous call are written to GPIO. Bits 1 to 6
        /// are used (i + 1 for i = 5 down to 0); bits 0 and 7 are ignored. A 0 bit calls SetOutput
        /// and a 1 bit calls ClrOutput. For i 0 to 3 the pin is LED_BI1 - i, for i = 4 it is
        /// LED_TIMER_START and for i = 5 it is LED_TIMER_STOP. For example, going from 0x00 to 0x06
        /// clears LED_BI1 and LED_BI1 - 1.
        /// </summary>
        public void SetBiLeds(Byte data)
        {
            byte leds_to_change = (byte)(data ^ io_led_state);
            // The new state is stored before the loop; io_led_state starts at 0, so on the first
            // call every 1 bit counts as a change.
            io_led_state = data;

            for (int i = 5; i >= 0; i--)
            {
                byte bit_mask = (byte)(1 << (i + 1));
                if ((leds_to_change & bit_mask) != 0)
                {
                    if ((bit_mask & data) == 0)
                    {
                        if (i <= 3)
                        {
                            Gpio.SetOutput(GPIOPinMap.LED_BI1 - (uint)i);
                        }
                        else if (i == 5)
                        {
                            Gpio.SetOutput(GPIOPinMap.LED_TIMER_STOP);
                        }
                        else
                        {
                            Gpio.SetOutput(GPIOPinMap.LED_TIMER_START);
                        }
                    }
                    else
                    {
                        if (i <= 3)
                        {
                            Gpio.ClrOutput(GPIOPinMap.LED_BI1 - (uint)i);
                        }
                        else if (i == 5)
                        {
                            Gpio.ClrOutput(GPIOPinMap.LED_TIMER_STOP);
                        }
                        else
                        {
                            Gpio.ClrOutput(GPIOPinMap.LED_TIMER_START);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Subscribers are combined into the private binaryTripHandlers delegate.
        /// </summary>
        public event EventHandler BinaryTripEvent
        {
            add
            {
                this.binaryTripHandlers += value;
            }
            remove
            {
                this.binaryTripHandlers -= value;
            }
        }

        /// <summary>
        /// Returns true on every call, whether or not the manager was already active.
        /// </summary>
        public Boolean ActivateManager()
        {
            if (!managerActive)
            {
                managerActive = true;
            }
            return managerActive;
        }

        /// <summary>
        /// Polls the controller once per second until managerActive is cleared. The GetStatus call
        /// holds the lock on canWriteHandle, so it does not overlap other code that locks the same
        /// handle. A positive result refreshes canStatus, and exceptions are printed to the console
        /// while the loop keeps running.
        /// </summary>
        public void Thread_ReadControllerStatusCAN()
        {
            canStatus = new AccessWrapperCanbus.CanStatusParameters(AccessWrapperCanbus.NB_TX_PRIORITIES);
            String cmp = "";
            
            while (managerActive)
            {
                try
                {
                    Int32 res = 0;
                    lock (canWriteHandle)
                    {
                        res = this.canWriteHandle.CANWrapper_GetStatus(ref canStatus);
                    }

                    if (res > 0)
                    {
                        cmp = "currxmsg: " + canStatus.currentRxMsg + "\r\n";
                        cmp += "maxrxmsg: " + canStatus.maxRxMsg + "\r\n";
                        cmp += "busstate: " + canStatus.BusState + "\r\n";
                        cmp += "ctrlstate: " + canStatus.CtrlState + "\r\n";
                        cmp += "rxdiscarded: " + canStatus.RxDiscarded + "\r\n";
                        cmp += "rxlost: " + canStatus.RxLost + "\r\n";
                        cmp += "totalreceived: " + canStatus.TotalReceived + "\r\n";
                        cmp += "totalsent: " + canStatus.TotalSent + "\r\n";
                        cmp += "CAN tec/rec: " + canStatus.CANTEC + "/" + canStatus.CANREC + "\r\n";
                    }
                    Thread.Sleep(1000);
                }
                catch (Exception exc)
                {

                    System.Console.WriteLine(exc.ToString());

                }
            }
        }
    }
}
