/*
 * Probes every board listed in the system dictionary over CAN and condenses the outcome into
 * CANStatus bit flags and name lists. RunEnumeration or RunEnumerationThread drives
 * Thread_EnumerationRunner, which opens a PDO subscriber queue and then calls GetBoardStatus for
 * each entry. Each probe sends a status request through the CANopen manager, and ReadMsgQueue
 * counts the replies collected within 100 ms. A silent board is reset and probed again, after
 * which node addresses 0-15 are swept for a board answering at another address. GetBoardStatus
 * stores nodeId and canId in fields that the sweep reads, so the sweep can only run after it. When
 * all entries are done, the queue and controller are shut down and NotifyResultEvent is raised on
 * the enumerating thread.
 */
using System;
using System.Runtime.InteropServices;
using SuperSverker.logic.CANOpen;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using P2pQueue;
using SuperSverker.logic;
using SverkerDLL;
using AccessWrapperCanbus = SuperSverker.logic.AccessWrapperCanbus;

namespace Initialization
{
	public class DeviceEnumerator
	{
        /// <summary>
        /// Raised once at the end of each run, on the thread that ran it, with empty EventArgs;
        /// handlers then read CANSTATUS and the lists.
        /// </summary>
        public event EventHandler NotifyResultEvent;
		/// <summary>
		/// Devices kept after the scan: every entry except those whose result was exactly
		/// NO_APPLICATION_IO or exactly BOARD_UNAVAILABLE. A missing board with an address error (4
		/// | 128 = 132) is still listed, with EXIST false.
		/// </summary>
		private List<CANDevice> deviceList = new List<CANDevice>();
		/// <summary>
		/// Names of entries that gave no valid status reply. Its count is compared with the
		/// dictionary size to set NO_BOARD_AVAILABLE and NO_GEN_BOARD_AVAILABLE.
		/// </summary>
		private List<string> boardUnavailableList = new List<string>();
		/// <summary>
		/// Names of VG/CG-type entries whose status word did not equal APP_EXIST. IO entries in
		/// that state only raise NO_APPLICATION_IO.
		/// </summary>
		private List<string> appUnavailableList = new List<string>();
		/// <summary>
		/// Node instances, as decimal strings, that answered twice or with the wrong software type.
		/// They are copied from the conflict dictionary at the end of a run, and entries are only
		/// ever added.
		/// </summary>
		private List<string> addressConflictList = new List<string>();
		/// <summary>
		/// Addresses 0-15, as decimal strings, where the sweep got a reply for a board that did not
		/// answer at its own address.
		/// </summary>
		private List<string> addressOutOfRangeList = new List<string>();
        /// <summary>
        /// Compared with the status word returned by ReadMsgQueue; an exact match means the board
        /// reports an application.
        /// </summary>
        const uint APP_EXIST = 0x00010000;
        const uint APP_NOT_EXIST = 0x00010001;

        /// <summary>
        /// Return codes shared by ReadMsgQueue, GetBoardStatus and GetAddressesOutOfRange. The
        /// runner maps the conflict and out-of-range codes onto ADDRESS_ERROR.
        /// </summary>
        const uint STATUS_OK = 0;

        const uint STATUS_BOARD_NOT_FOUND = 1;

        const uint STATUS_ADDRESS_CONFICT = 2;

        const uint STATUS_ADDRESS_OUT_OF_RANGE = 3;

	    CanbusManager canbus;
        SystemDictionary systemDictionary;
        /// <summary>
        /// Bitmask of CANStatus flags built by the runner and set to 0 at the start of each run.
        /// </summary>
        uint canstatus;
        CanOpenManager canopen;
        /// <summary>
        /// Handle of the subscriber queue, valid between InitCanMsgQueue and ExitCanMsgQueue; every
        /// enable, disable and read uses it.
        /// </summary>
        uint h_can_q;
        /// <summary>
        /// A single reusable buffer that each queue read overwrites.
        /// </summary>
        PdoQmsg pdoMsg;
        AccessWrapperCanbus CanWrapper;
        AccessWrapperCanbus.Subscibers subscribers;
        SystemDictionary systemDic;
        /// <summary>
        /// nodeId and canId hold the node being probed. GetBoardStatus sets both, and the address
        /// sweep replaces canId for each probed address and takes the peripheral type from nodeId.
        /// </summary>
        NodeID nodeId;
        CanID canId;

		/// <summary>
		/// Only fetches the bus and dictionary singletons; no CAN traffic happens until an
		/// enumeration runs.
		/// </summary>
		public DeviceEnumerator()
		{
			canbus = CanbusManager.Instance;
         	systemDictionary = SystemDictionary.Instance;
	
         	if (boardUnavailableList.Count > 0)
         	{
         		boardUnavailableList.Clear();
         	}

         	if (appUnavailableList.Count > 0) 
         	{
         		appUnavailableList.Clear();
         	}
		}

        public List<string> GetAddressConflictList()
        {
            return addressConflictList;
        }

        public List<string> GetAddressOutOfRangeList()
        {
            return addressOutOfRangeList;
        }

       
		/// <summary>
		/// Runs the whole scan on a new foreground thread and returns at once; completion is
		/// signalled only through NotifyResultEvent.
		/// </summary>
		public void RunEnumerationThread()
		{
			Thread thd = new Thread(Thread_EnumerationRunner);
			thd.Start();
		}

        // function to read on this modules meassage queue and get messages defined by msgToRead.
        // if more than 1 message of the specied id is found a addrconflict will be detected, indicted by the
        // function return value
        // Returns, 0=OK,1=value not found,2=two or more forund (addr conflict)
        uint ReadMsgQueue(uint msgToRead, CanID canId, out uint data)
        {
            // The message is pinned for the whole read loop, and the handle is freed after it.
            GCHandle h = GCHandle.Alloc(pdoMsg, GCHandleType.Pinned);
            // Only the first match's MDH word is kept in data. A second match ends the loop early,
            // because more replies cannot change the result.
            uint matches = 0;
            data = 0;
            // TickCount is a signed millisecond counter, and the int subtraction below still gives
            // the elapsed time when it wraps.
            int start = System.Environment.TickCount;
            bool loop = true;

            // read for x num of ms
            while (loop == true)
            {
                // A false return means nothing was read this round. Polling continues until the
                // 100 ms limit, so a single good reply still waits out the full window.
                if (P2pQueue.P2PQ.ReadPdoQ(h_can_q, pdoMsg, 2) == true)
                {
                    ushort CanId = pdoMsg.GetCanId();
                    // Msg is bits 8-23 of the low data word and is compared with the requested
                    // dictionary index; for example, MDL 0x00123456 gives 0x1234.
                    uint Msg = ((pdoMsg.MDL >> 8) & 0xFFFF);

                    // Also accepts the id with bits 0x0030 cleared, so a reply under either id
                    // counts; for example, 0x5B2 & 0xFFCF = 0x582.
                    if (CanId == canId.CAN_ID || CanId == (canId.CAN_ID & 0xFFCF))     // seek pdo for typ & 0xFC (0xFFCF replieded pdo)
                    {
                        if (Msg == msgToRead)
                        {
                            matches++;
                            if (matches == 1)       // save data
                                data = pdoMsg.MDH;

                            if (matches > 1)
                                loop = false;
                        } 
                    }
                }

                if (System.Environment.TickCount - start > 100)      // 100 ms timeout
                    loop = false;
            }

            h.Free();

            // Maps the count to a code: 1 gives STATUS_OK, 0 gives STATUS_BOARD_NOT_FOUND and 2
            // gives STATUS_ADDRESS_CONFICT. The count cannot pass 2 because the loop stops there.
            if (matches == 1)
                return STATUS_OK;
            else if (matches == 0)
                return STATUS_BOARD_NOT_FOUND;     //MISSING CANDEVICE

        
            return STATUS_ADDRESS_CONFICT;     //ADDR ERROR
        }

  

        /// <summary>
        /// Must run before any probe. It creates the queue, subscribes it to one PDO id and leaves
        /// delivery disabled, so nothing collects until a probe enables it.
        /// </summary>
        void InitCanMsgQueue()
        {
            // CAN SUBSCRIBE Queue, THIS QUEUE WILL CONTAIN ALL DATA THAT WE HAVE SUBSCRIBED TO
            h_can_q = P2PQ.CreatePdoQ("Downloader_Q", 64, false);       // 64 lines of snabbtillstånd

            // The wrapper instance is kept only so ExitCanMsgQueue can stop the controller; the
            // queue calls themselves are static.
            if (CanWrapper == null)
                CanWrapper = new AccessWrapperCanbus();

            // CREATE A STRUCTURE FOR REQUEST ON SUBSCRIBE PDOs THAT WE ARE INTRESTED IN
            subscribers = new AccessWrapperCanbus.Subscibers();
            subscribers.Add(0x3B8, 1);      // SNAB
            // REGISTRATE SUBSCRIBE STRUCTURE WITH THE QUEUE
            h_can_q = AccessWrapperCanbus.CANWrapper_PdoSubscribe("Downloader_Q", subscribers);
            pdoMsg = new PdoQmsg();     // container that will hold the data from the Q

            // disable on queue first
            AccessWrapperCanbus.CANWrapper_PdoSubscribeEnable(h_can_q, AccessWrapperCanbus.SUBSCRIBE_ENTRY_DISABLED);      // stop the data stream
        }

        void DisablePdoSubscription()
        {
            AccessWrapperCanbus.CANWrapper_PdoSubscribeEnable(h_can_q, AccessWrapperCanbus.SUBSCRIBE_ENTRY_DISABLED);      // stop the data stream
        }

        void EnablePdoSubscription(ushort mode)
        {
            // Mode 1 selects promiscuous delivery and any other value plain enabled delivery.
            // Every caller here passes 1, so replies from any id reach ReadMsgQueue, which filters
            // them by CAN id.
            if (mode == 1)
                AccessWrapperCanbus.CANWrapper_PdoSubscribeEnable(h_can_q, AccessWrapperCanbus.SUBSCRIBE_ENTRY_PROMISCIOUS);      // start the data stream
            else
                AccessWrapperCanbus.CANWrapper_PdoSubscribeEnable(h_can_q, AccessWrapperCanbus.SUBSCRIBE_ENTRY_ENABLED);      // start the data stream

        }


        /// <summary>
        /// Teardown runs in this order: disable, unsubscribe, close the queue, then release the CAN
        /// port and stop the controller. After it, h_can_q is not usable until InitCanMsgQueue runs
        /// again.
        /// </summary>
        void ExitCanMsgQueue()
        {
            AccessWrapperCanbus.CANWrapper_PdoSubscribeEnable(h_can_q, AccessWrapperCanbus.SUBSCRIBE_ENTRY_DISABLED);

            // destroy subscriber queue & disable can port
            AccessWrapperCanbus.CANWrapper_PdoUnSubscribe(h_can_q);
            P2PQ.Close(h_can_q);
            Halloween.SShw.Close_CAN();

			if (CanWrapper != null) 			
			{
                CanWrapper.CANWrapper_StopController();		
			}
        }

        /// <summary>
        /// Runs the scan synchronously on the caller's thread. Each status probe waits up to 100
        /// ms, and every silent board adds a 1 s reset wait plus up to 32 sweep probes.
        /// </summary>
        public void RunEnumeration()
        {
            Thread_EnumerationRunner();
        }
        
        /// <summary>
        /// Bitmask of CANStatus values. Read it after NotifyResultEvent, since the runner changes
        /// it throughout the scan.
        /// </summary>
        public uint CANSTATUS
        {
            get{ return canstatus; }
        }
        
        public List<CANDevice> LIST
        {
		    get {return deviceList;}
        } 
        
        /// <summary>
        /// The setter swaps in a caller's list, which the next run then appends to.
        /// </summary>
        public List<string> BOARD_UNAVAILABLE
        {
            get { return boardUnavailableList; }
            set { boardUnavailableList = value;}
        }
        
        public List<string> APP_UNAVAILABLE
        {
            get { return appUnavailableList; }
            set { appUnavailableList = value;}
        }

        /// <summary>
        /// Clears canstatus and opens the queue, then handles each dictionary entry in turn, ORing
        /// its result into canstatus. The summary flags, address lists and queue teardown follow
        /// the loop, and the event is raised last.
        /// </summary>
        private void Thread_EnumerationRunner()
        {
            uint err;
            uint result = 0;
            // Both dictionaries are keyed by node instance or address, so a value found by several
            // boards is recorded once, for the first module that found it.
            Dictionary<uint, string> addrConflictDic = new Dictionary<uint, string>();
            Dictionary<uint, string> addrOutOfRangeDic = new Dictionary<uint, string>();
            bool ioStatusOk = true;
            Command_Status newState = new Command_Status();
            canopen = CanOpenManager.Instance;
            canstatus = 0;

            InitCanMsgQueue();
            // loop to scan for online units
            foreach (KeyValuePair<string, NodeID> sysDic in systemDictionary.systemDictionary)
            {
                NodeID nod = systemDictionary.GetNodeID(sysDic.Key);
                CANDevice device = null;
                // PERIPHTYPE picks the device class: 1 is VG, 2 is CG, 3 is IO.
                switch (nod.PERIPHTYPE)
                {
                    case 1:
                        device = new VGDevice(sysDic.Key);
                    break;

                    case 2:
                        device = new CGDevice(sysDic.Key);
                    break;

                    case 3:
                        device = new IODevice(sysDic.Key);
                    break;

                    default:
                        // An unknown type assigns BUS_ERROR outright, replacing bits already ORed
                        // in. The null device below then ends the whole loop, so later entries are
                        // not probed.
                        canstatus = CANStatus.BUS_ERROR;
                    break;
                    
                }

                if (device == null)
                    break;
                
                // err receives the status word of the reply, or 0 when no reply was read.
                uint status = GetBoardStatus(sysDic.Key, nod.PERIPHTYPE, out err, ref addrConflictDic, ref addrOutOfRangeDic);
                if (status == STATUS_OK)        // On CAN bus
                {
                    // Only the exact APP_EXIST value counts as an application; any other word,
                    // including APP_NOT_EXIST, marks it as missing.
                    device.APPLICATION = (err == APP_EXIST) ? true : false;
                    device.EXIST = true;
                    result = CANStatus.OK;

                    // The enabled flag saved under the entry's key is 1 only when the board
                    // answered and reports an application; every other outcome saves 0.
                    SverkerDLL.GENERATOR_SETUP setup = new SverkerDLL.GENERATOR_SETUP();
                    setup.isEnabled = 1;
                    if(!device.APPLICATION)
                    {
                        // An IO board without an application is not added to appUnavailableList.
                        // It only sets NO_APPLICATION_IO, which the splash screen treats as fatal.
                        if (nod.PERIPHTYPE == 3)
                        {
                            result = CANStatus.NO_APPLICATION_IO;
                        }
                        else 
                        {	
                            appUnavailableList.Add(device.NAME);
                            result = CANStatus.NO_APPLICATION;
                        }
                        setup.isEnabled = 0;
                    }
                    setup.SaveEnabled2Reg(sysDic.Key);
                }
                else        // CANBusError
                {
                    device.EXIST = false;
                    // For example, an address conflict gives 4 | 128 = 132, while a plain missing
                    // board gives 4.
                    result = CANStatus.BOARD_UNAVAILABLE;        // Not on CAN bus
                    if (status == STATUS_ADDRESS_CONFICT || status == STATUS_ADDRESS_OUT_OF_RANGE)
                    {
						result |= CANStatus.ADDRESS_ERROR;
                    }

                    boardUnavailableList.Add(device.NAME);

                    // Any missing IO board, whatever its address result, later adds
                    // IO_BOARD_UNAVAILABLE.
                    if (nod.PERIPHTYPE == 3)
                    {
                        ioStatusOk = false;
                    }

                    SverkerDLL.GENERATOR_SETUP setup = new SverkerDLL.GENERATOR_SETUP();
                    setup.isEnabled = 0;
                    setup.SaveEnabled2Reg(sysDic.Key);
                }
                // These are exact comparisons, so combined values such as 132 pass and the device
                // is kept.
                if (result != CANStatus.NO_APPLICATION_IO && result != CANStatus.BOARD_UNAVAILABLE)
                {
                    deviceList.Add(device);
                }
                canstatus |= result;
            }

            if (ioStatusOk != true)
            {
                canstatus |= CANStatus.IO_BOARD_UNAVAILABLE;
            }
            
            // Keys are copied as decimal strings in dictionary enumeration order.
            if (addrConflictDic.Count() > 0) 
            {
                foreach (KeyValuePair<uint, string> dic in addrConflictDic) 
                {
                    addressConflictList.Add(dic.Key.ToString()); 
                }
            }
            
            if (addrOutOfRangeDic.Count() > 0) 
            {
                foreach (KeyValuePair<uint, string> dic in addrOutOfRangeDic) 
                {
                    addressOutOfRangeList.Add(dic.Key.ToString()); 
                }
            }

            // The queue and controller are closed before the summary flags are computed, so all
            // CAN traffic has ended before the event fires.
            ExitCanMsgQueue();

            var numOfSysDicEntries = systemDictionary.systemDictionary.Count;
            var numOfBoardUnavaibleEntries = boardUnavailableList.Count;
            
            // With 3 entries all missing, NO_BOARD_AVAILABLE (32) is added. With 3 entries, 2
            // missing and canstatus exactly 4, NO_GEN_BOARD_AVAILABLE (64) is added instead,
            // giving 68.
            if(numOfBoardUnavaibleEntries == numOfSysDicEntries)
            {
                canstatus |= CANStatus.NO_BOARD_AVAILABLE;
            }
            else if(numOfBoardUnavaibleEntries == (numOfSysDicEntries-1) && canstatus == CANStatus.BOARD_UNAVAILABLE)
            {
                canstatus |= CANStatus.NO_GEN_BOARD_AVAILABLE;
            } 
            
            if(NotifyResultEvent != null) 
                NotifyResultEvent(this, new EventArgs());
        }

        /// <summary>
        /// Returns STATUS_OK, STATUS_BOARD_NOT_FOUND, STATUS_ADDRESS_CONFICT or
        /// STATUS_ADDRESS_OUT_OF_RANGE. It sets statusValue to the status word of the last reply
        /// read, or 0 if none, and sets systemDic, nodeId and canId for the address sweep.
        /// </summary>
        uint GetBoardStatus(string module, uint peripheralType, out uint statusValue, ref Dictionary<uint, string> addrConflictDic, ref Dictionary<uint, string> addrOutOfRangeDic)
        {
            uint errStatusQ = STATUS_BOARD_NOT_FOUND;      // default is board not found
            uint timeout = 100;		//msec

            
            systemDic = SystemDictionary.Instance;
            nodeId = systemDic.GetNodeID(module);
            // Replies are matched against the node's SDO transmit id, built from its NodeID.
            canId = new CanID(FunctionCode.SDOTX, nodeId);       // 11bit CAN id

            EnablePdoSubscription(1);
            // The out value of this request is overwritten by the queue read below; only the
            // subscribed reply is used.
            canopen.GetBoardStatus(module, 0, 0, out statusValue);

            // ueue contain 1 status 911 else 0 or 2
            errStatusQ = ReadMsgQueue(DictionaryIndex.STATUS_REGISTER, canId, out statusValue);
            // Subscription is enabled only for the span of each request and its read.
            DisablePdoSubscription();

            string addrConflict;

            if (errStatusQ == STATUS_ADDRESS_CONFICT)
            {
                if (addrConflictDic.TryGetValue(canId.NODEID.INSTANCE, out addrConflict) == false)
                {
                    addrConflictDic.Add(canId.NODEID.INSTANCE, module);
                }
            }
            
            // A board that did not answer is reset and given one second to boot before a second
            // probe. The address sweep runs only if that probe also finds nothing.
            if (errStatusQ == STATUS_BOARD_NOT_FOUND)
            {
                canopen.ResetBoard(module, peripheralType, timeout);

                Thread.Sleep(1000);     // Wait for board to boot

                // SEARHC AFTER BOARD, IF NO BOARD IS AVAILABLE AFTER BOOT THAN IS OUR CAN<->DEVICE UNAVAILABLE
                EnablePdoSubscription(1);
                canopen.GetBoardStatus(module, 0, 0, out statusValue);
                errStatusQ = ReadMsgQueue(DictionaryIndex.STATUS_REGISTER, canId, out statusValue);

                DisablePdoSubscription();

                if (errStatusQ == STATUS_ADDRESS_CONFICT)
                {
                    if (addrConflictDic.TryGetValue(canId.NODEID.INSTANCE, out addrConflict) == false)
                    {
                        addrConflictDic.Add(canId.NODEID.INSTANCE, module);
                    }
                }

                if (errStatusQ == STATUS_BOARD_NOT_FOUND)
                {
                    errStatusQ = GetAddressesOutOfRange(module, peripheralType, ref addrOutOfRangeDic);
                }
                
            }
            else if (errStatusQ == STATUS_OK)
            {
                // A board that reports an application is also asked for its software type, with a
                // timeout argument of 200. A type different from the expected peripheral type is
                // recorded and returned as an address conflict.
                if (statusValue == APP_EXIST)
                {
                    uint msg;

                    if (canopen.GetSoftwareType(module, (uint)0, (uint)200, out msg) == true)
                    {
                        if (msg != peripheralType)
                        {
                            if (addrConflictDic.TryGetValue(canId.NODEID.INSTANCE, out addrConflict) == false)
                            {
                                addrConflictDic.Add(canId.NODEID.INSTANCE, module);
                            }

                            errStatusQ = STATUS_ADDRESS_CONFICT;
                        }

                    }
                }
            }

            return errStatusQ;
            
        }

        /// <summary>
        /// Sweeps node addresses 0-15 in two passes: first with resetMasterAddr true and NodeID
        /// type 0, then with it false and nodeId's peripheral type. Only addresses not yet recorded
        /// and not assigned to any dictionary entry are probed, except that address 0 is always
        /// probed in the first pass. Returns STATUS_ADDRESS_OUT_OF_RANGE if any probe answered,
        /// otherwise STATUS_BOARD_NOT_FOUND.
        /// </summary>
        uint GetAddressesOutOfRange(string module, uint periheralType, ref Dictionary<uint, string> addrOutOfRangeDic)
        {
            uint address;
            ushort loop = 0;
            bool resetMasterAddr = true;
            uint retval = 0;
            uint errStatusQ = STATUS_BOARD_NOT_FOUND;
            bool stopAtFirstHit = false;

            // Once an earlier board has recorded hits, the sweep stops at its first new hit; if
            // address 0 is already recorded, it returns at once.
            if (addrOutOfRangeDic.Count() > 0)
            {
                string modName;

                if (addrOutOfRangeDic.TryGetValue(0, out modName) == true)
                    return errStatusQ;

                stopAtFirstHit = true;
            }


            for (loop = 0; loop < 2; loop++)
            {
                if (loop == 1)
                    resetMasterAddr = false;

                for (address = 0; address < 16; address++)
                {
                    bool found = false;
                    string key;

                    if (addrOutOfRangeDic.TryGetValue(address, out key) == false)
                    {
                        if (address != 0 || resetMasterAddr == false)
                        {
                            foreach (KeyValuePair<string, NodeID> sysdic in systemDic.systemDictionary)
                            {
                                if (sysdic.Value.INSTANCE == address)   // created in system dictioary for this NODEID = instance, to pdo id
                                    found = true;
                            }
                        }

                        if (found == false)
                        {
                            NodeID nod = systemDic.GetNodeID(module);
                            uint data;

                            if (resetMasterAddr == true)
                            {
                                nod = new NodeID(0, address);
                            }
                            else
                            {
                                // nodeId here is the field set by GetBoardStatus for the board
                                // being searched.
                                nod = new NodeID(nodeId.PERIPHTYPE, address);   // address range is 0-15 only
                            }

                            canId = new CanID(FunctionCode.SDOTX, nod);  // 11bit CAN id
                            EnablePdoSubscription(1);
                            canopen.GetBoardStatusSpecAddress(module, Convert.ToInt32(address), resetMasterAddr, 0, out data);
                            errStatusQ = ReadMsgQueue(DictionaryIndex.STATUS_REGISTER, canId, out data);
                            DisablePdoSubscription();

                            // Both one reply and several replies count as a board answering at
                            // this address.
                            if (errStatusQ == STATUS_OK || errStatusQ == STATUS_ADDRESS_CONFICT)
                            {
                                if (addrOutOfRangeDic.TryGetValue(address, out key) == false)
                                {
                                    addrOutOfRangeDic.Add(address, module);
                                }

                                retval = STATUS_ADDRESS_OUT_OF_RANGE;

                                // Ends the inner loop; the check after it ends the outer loop too.
                                if (stopAtFirstHit == true)
                                    break;
                            }
                        }
                    }
                }

                if (stopAtFirstHit == true)
                    break;
                
            }

            // Without a hit, this returns the last probe's not-found code, or the initial one when
            // nothing was probed.
            if (retval == STATUS_ADDRESS_OUT_OF_RANGE)
                errStatusQ = retval;

            return errStatusQ;
        }

        uint GetConfictingAddresses(string module, uint periheralType, ref Dictionary<uint, string> addrConflictDic)
        {
            uint address;
            ushort loop = 0;
            bool resetMasterAddr = true;
            uint retval = 0;
            uint errStatusQ = STATUS_BOARD_NOT_FOUND;
            uint timeout = 100;		//msec

            for (loop = 0; loop < 2; loop++)
            {
                if (loop == 1)
                {
                    resetMasterAddr = false;
                    timeout = 200;
                }

                for (address = 0; address < 16; address++)
                {
                    bool found = false;

                    foreach (KeyValuePair<string, NodeID> sysdic in systemDic.systemDictionary)
                    {
                        if (sysdic.Value.INSTANCE == address)   // created in system dictioary for this NODEID = instance, to pdo id
                        {
                            NodeID moduleNodeId = systemDic.GetNodeID(module);

                            if (moduleNodeId != null)
                            {
                                if (moduleNodeId.INSTANCE != address)
                                {
                                    found = true;
                                    break;
                                }
                            }
                        }
                    }

                    if (found == true)
                    {

                        NodeID nod = systemDic.GetNodeID(module);
                        uint data;

                        if (resetMasterAddr == true)         
                            nod = new NodeID(0, address);
                        else                        
                            nod = new NodeID(nodeId.PERIPHTYPE, address);
                        
                        canId = new CanID(FunctionCode.SDOTX, nod);  // 11bit CAN id

                        bool result = false;
                        result = canopen.GetBoardStatusSpecAddress(module, Convert.ToInt32(address), resetMasterAddr, timeout, out data);

                        if (result == true)
                        {
                            string key;

                            if (errStatusQ == STATUS_ADDRESS_CONFICT)
                            {
                                if (addrConflictDic.TryGetValue(canId.NODEID.INSTANCE, out key) == false)
                                {
                                    addrConflictDic.Add(canId.NODEID.INSTANCE, module);
                                }
                            }

                            retval = STATUS_ADDRESS_CONFICT;
                        }
                    }
                }
            }

            if (retval == STATUS_ADDRESS_CONFICT)
                errStatusQ = retval;
            
            return errStatusQ;
        }
	}
	    
	// End of class DeviceEnum

	public abstract class CANDevice
	{
		string name;
		string address;
		/// <summary>
		/// EXIST is true when the board answered its status probe. APPLICATION is set only for such
		/// boards and otherwise stays false.
		/// </summary>
		bool exist;
		bool application; 
		
		public CANDevice(string name)
		{	
			this.name = name; 
		}	
		
		public virtual string NAME
		{
			get {return name;}
			set {name = value;}	
		}
		
		public virtual bool EXIST
		{
			get {return exist;}
			set {exist = value;}	
		}
		
		public virtual bool APPLICATION
		{
			get {return application;}
            set { application = value; }	
		}
		
		public virtual string ADDRESS
		{
			get {return address;}
			set {address = value;}	
		}
	}
	
	/// <summary>
	/// The subclasses add nothing; the class chosen records the PERIPHTYPE (1, 2 or 3) the
	/// enumerator found.
	/// </summary>
	public class VGDevice: CANDevice {
		public VGDevice(string name) : base(name) {}
	}
	public class CGDevice: CANDevice {
		public CGDevice(string name) : base(name) {}
	}
	public class IODevice: CANDevice {
		public IODevice(string name) : base(name) {}
	}
}
