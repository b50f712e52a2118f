/*
 * Runs the device start-up checks on a background thread that the constructor starts. The thread
 * first sets up GPIO-driven LEDs and the PFC relay and reads them back, then enumerates CAN bus
 * devices, and packs the outcome into a CustomEventArgs raised through ModelTriggerEvent. The
 * constructor subscribes its own handler, so each result is passed on to the view facade's
 * NotifySystemInitDone. The CAN step blocks in a polling loop until the enumerator's result event
 * clears a shared flag. The public methods let callers rerun enumeration, close the bus manager,
 * or search the storage directory for a file name.
 */
namespace Initialization
{
    using System.IO;    // for accessing file system
    using System;
    using SuperSverker.logic.CANOpen;
    using System.Collections.Generic;
    using SuperSverker.logic;
    using System.Threading;
    using System.Linq;
    using System.Runtime.CompilerServices;
    
    public class Session : ISession
    {
        #region Definitions
        private const string filesystem_root = "/SDMemory/SuperSverker";
        /// <summary>
        /// Sets the low 15 bits, while 16 pins are read back. If the dictionary yields entries in
        /// the order they were added, RED_RING lands at bit 15, so the check passes only when the
        /// 15 LEDs read 1 and RED_RING reads 0.
        /// </summary>
        private const int GPIO_VALID_MASK = 0x7FFF;

        #endregion

        #region Default values and local copies of DLL objects/variable

        /// <summary>
        /// Holds the singleton only while InitiateCANInterface runs, because that method sets it
        /// back to null before returning.
        /// </summary>
        private CanbusManager canManager;
        private IViewFacade viewfacade;
        

        #region Event Handlers copies

        /// <summary>
        /// Backing delegate for ModelTriggerEvent, so the custom add and remove accessors can
        /// combine handlers into it.
        /// </summary>
        private CustomEventHandler modelTriggerHandlers;
        

        #endregion

        #region IO Objects and temporary objects
        
        /// <summary>
        /// Filled with Add in InitiateInputOutput. A second call on the same instance would throw
        /// on the duplicate keys.
        /// </summary>
        private Dictionary<String, UInt32> gpioPinNumber = new Dictionary<String, UInt32>();
        #endregion

        #region Thread Objects
        private Thread InitThread;
        

        #endregion

        #region CAN Object and temporary objects
        /// <summary>
        /// Set true before enumeration starts and cleared by EventListener_NotifyResultEvent. The
        /// waiting thread polls it to know when results are ready.
        /// </summary>
        private bool can_enum_running;

        private DeviceEnumerator canenum;
        #endregion

        #endregion

        #region EventListeners

        /// <summary>
        /// This event fires when the device initialization has finished and
        /// carries the results of the IO and CAN checks.
        /// </summary>
        public event CustomEventHandler ModelTriggerEvent
        {
            // Synchronized on an instance accessor locks on this object, so adds and removes from
            // different threads do not interleave.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                modelTriggerHandlers += value;

            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                modelTriggerHandlers -= value;
            }
        }
        #endregion

        #region private handlers

        /// <summary>
        /// Raised on the init thread, so the facade call also runs on that thread, not on the UI
        /// thread.
        /// </summary>
        private void model_ModelTriggerEvent(object sender, CustomEventArgs args)
        {
            viewfacade.NotifySystemInitDone(args);
        }
        
        #endregion



        #region Public Methods
        

        /// <summary>
        /// Session class constructor
        /// </summary>
        /// <param name="facade">
        /// A reference to the view facade
        /// </param>
        public Session(IViewFacade facade) 
        {
            viewfacade = facade;
            viewfacade.RegisterListener(this);
            // The thread is created before the handler is subscribed but started only after, so
            // the forwarding handler is always in place before the first raise.
            InitThread = new Thread(Thread_DeviceInitialization);
            
            modelTriggerHandlers += new CustomEventHandler(model_ModelTriggerEvent);
            
            InitThread.Start();
            
        }

        private void Thread_DeviceInitialization()
        {
            // All three flags start true, and each failed check clears only its own flag.
            // CONFIG_FILE is never cleared here.
            CustomEventArgs args = new CustomEventArgs();
            args.CONFIG_FILE = true;
            args.IO_INTERFACE = true;
            args.CAN_NETWORK = true;
            
            /**************************/
            /*******CHECK IO HWD*******/
            /**************************/
            if(!InitiateInputOutput())
            {
                // An IO failure reports at once and returns, so the CAN check is skipped and
                // CAN_NETWORK stays true in the args.
                args.IO_INTERFACE = false;
                if (modelTriggerHandlers != null)
                {
                    modelTriggerHandlers(this, args);
                }
                return;
            }
            
            
            /**************************/
            /*******CHECK CAN HWD******/
            /**************************/
            if (!InitiateCANInterface())
            {
                args.CAN_NETWORK = false;
                // The conflict and out-of-range lists are copied on any CAN failure, whatever the
                // status bits say.
                args.ADDRESS_CONFLICT = canenum.GetAddressConflictList();
                args.ADDRESS_OUT_OF_RANGE = canenum.GetAddressOutOfRangeList();
                // Any of these six bits being set also copies the device list and the availability
                // data. A status equal to exactly EMPTY_ENUMERATION copies only the status. Any
                // other non-NULL status sends just CAN_NETWORK false and the two lists.
                if ((canenum.CANSTATUS & (uint)CommandSupervisor.CommandError.MANY_APP_DEVICES) != 0x0 ||
                    (canenum.CANSTATUS & (uint)CommandSupervisor.CommandError.MANY_BOARD_DEVICES) != 0x0 ||
                    (canenum.CANSTATUS & (uint)CommandSupervisor.CommandError.NO_APP_DEVICE) != 0x0 ||
                    (canenum.CANSTATUS & (uint)CommandSupervisor.CommandError.NO_BOARD_DEVICE) != 0x0 ||
                    (canenum.CANSTATUS & (uint)CommandSupervisor.CommandError.ADDRESSING_CONFLICT) != 0x0 ||
                    (canenum.CANSTATUS & (uint)CommandSupervisor.CommandError.INVALID_ADDRESS) != 0x0) 
                {
                    List<CANDevice> Devicelist = canenum.LIST;
                    args.CAN_STATUS = canenum.CANSTATUS;
                    args.APP_UNAVAILABLE = canenum.APP_UNAVAILABLE;
                    args.BOARD_UNAVAILABLE = canenum.BOARD_UNAVAILABLE;
                    args.ActionValue = Devicelist;
                }
                else if (canenum.CANSTATUS == (uint)CommandSupervisor.CommandError.EMPTY_ENUMERATION)
                {
                    args.CAN_STATUS = canenum.CANSTATUS;
                }
                
            }

            
            // The check is needed because the remove accessor can leave the delegate null.
            if(modelTriggerHandlers!=null)
            {
                modelTriggerHandlers(this, args);
            }
        }
        #endregion

        #region setup initiation
        private bool InitiateInputOutput()
        {
            AccessWrapperGpio ioports = AccessWrapperGpio.Instance;
           
            // Returns before any pin is configured if the GPIO device cannot be opened.
            if(!ioports.GpioOpen())
            {
                return false;
            }

            ioports.SetMode(GPIOPinMap.PFC_SENSE, GPIOPinMap.GPIO_INPUT);
            ioports.SetMode(GPIOPinMap.PFC_RELAY, GPIOPinMap.GPIO_OUTPUT);
            ioports.ClrOutput(GPIOPinMap.PFC_RELAY);

            gpioPinNumber.Add("U3", GPIOPinMap.LED_U3);
            gpioPinNumber.Add("U2", GPIOPinMap.LED_U2);
            gpioPinNumber.Add("U1", GPIOPinMap.LED_U1);
            gpioPinNumber.Add("DC", GPIOPinMap.LED_DC);
            gpioPinNumber.Add("TIMER_STOP", GPIOPinMap.LED_TIMER_STOP);
            gpioPinNumber.Add("TIMER_START", GPIOPinMap.LED_TIMER_START);
            gpioPinNumber.Add("I3", GPIOPinMap.LED_I3);
            gpioPinNumber.Add("I2", GPIOPinMap.LED_I2);
            gpioPinNumber.Add("I1", GPIOPinMap.LED_I1);
            gpioPinNumber.Add("BO_R", GPIOPinMap.LED_BO_R);
            gpioPinNumber.Add("BO_L", GPIOPinMap.LED_BO_L);
            gpioPinNumber.Add("BI4", GPIOPinMap.LED_BI4);
            gpioPinNumber.Add("BI3", GPIOPinMap.LED_BI3);
            gpioPinNumber.Add("BI2", GPIOPinMap.LED_BI2);
            gpioPinNumber.Add("BI1", GPIOPinMap.LED_BI1);
            gpioPinNumber.Add("RED_RING", GPIOPinMap.RED_RING);
            
            
            // Lamp test: RED_RING is switched on and every other LED off, held for 1.5 s, then
            // each output is inverted.
            foreach(KeyValuePair<String, UInt32> entry in gpioPinNumber)
            {
                ioports.SetMode(entry.Value, GPIOPinMap.GPIO_OUTPUT);
                if (entry.Value.Equals(GPIOPinMap.RED_RING))
                {
                    ioports.SetOutput(entry.Value);
                }
                else
                {    
                    ioports.ClrOutput(entry.Value);
                }
            }
            Thread.Sleep(1500);
            foreach (KeyValuePair<String, UInt32> entry in gpioPinNumber)
            {
                if (entry.Value.Equals(GPIOPinMap.RED_RING))
                {
                    ioports.ClrOutput(entry.Value);
                }
                else
                {   
                    ioports.SetOutput(entry.Value);
                }
            }
            bool status = true;
            {
                UInt32 val = 0;
                int shift_val = 0;
                // form the bitmask
                foreach (KeyValuePair<String, UInt32> entry in gpioPinNumber)
                {
                    // Packs one bit per entry. For example, 15 LEDs reading 1 and RED_RING reading
                    // 0 give 0x7FFF.
                    val |= ioports.GetPinValue(entry.Value) << shift_val++;
                }

                if (!val.Equals(GPIO_VALID_MASK))
                {
                    status = false;
                }
            }
            

            return status;
        }

        #region CAN and MIB Functions

        /// <summary>
        /// Method to set up connection to peripheral busnodes
        /// </summary>
        /// <returns>True if the enumeration reported no error, otherwise false</returns>
        private bool InitiateCANInterface()
        {
            bool ret = true;
            canManager = CanbusManager.Instance;
            canManager.ActivateManager();
            can_enum_running = true;
            canenum = new DeviceEnumerator();
            // Subscribes before RunEnumerationThread so the result event cannot fire before the
            // handler is attached.
            canenum.NotifyResultEvent+=new EventHandler(EventListener_NotifyResultEvent);
            canenum.RunEnumerationThread();
            // Waits in 10 ms steps for as long as the enumerator takes to report.
            while (can_enum_running)
            {
                Thread.Sleep(10);
            }
            // Any status other than NULL counts as a failure.
            if (canenum.CANSTATUS != (uint)CommandSupervisor.CommandError.NULL)
            {
                ret = false;
            }
                
            // The bus manager is closed after every enumeration, but canenum is kept so the caller
            // can still read its lists and status.
            if (canManager != null)
            {
                canManager.CloseBusManager();
                canManager = null;
            }
            return ret;
        }

        private void EventListener_NotifyResultEvent(object sender, EventArgs e)
        {
            can_enum_running = false;
        }

        #endregion

        /// <summary>
        /// This method finds a special application in the directory while scanning for CAN devices
        /// </summary>
        /// <param name="path">An application specific name to be found</param>
        /// <returns>True if application is on disk, otherwise false</returns>
        public bool FindApplicationOnDisk(String path)
        {
            // GetFiles lists full paths in the top directory only, and Contains matches
            // case-sensitively anywhere in the path. For example, "ab" matches
            // "/SDMemory/SuperSverker/xaby.bin".
            String[] fileEntries = Directory.GetFiles(filesystem_root);

            foreach (String fileName in fileEntries)
            {
                if (fileName.Contains(path))
                {
                    return true;
                }
            }

            return false;
        }

        public void ExitDevice()
        {
            if (canManager != null)
                canManager.CloseBusManager();   
        }

        /// <summary>
        /// Runs a fresh enumeration, which replaces canenum and its results.
        /// </summary>
        public bool EnumerateCANDevices()
        {
            return InitiateCANInterface();
        }
       
        #endregion
       
    }
}
