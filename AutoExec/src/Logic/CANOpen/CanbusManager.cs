using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace AutoExec.Logic.CANOpen
{
    /// <summary>
    /// Singleton that owns the CAN handles and the PDO and VAM buffers. Separate write and read
    /// handles keep transmit and receive on their own wrapper objects.
    /// </summary>
    public class CanbusManager
    {
        const UInt32 CAN_SYSTEM_BAUDRATE = 1000000;
        /// <summary>
        /// The lazy getter has no lock, so the first access from two threads could create two
        /// managers.
        /// </summary>
        static CanbusManager instance;
        
        /// <summary>
        /// The lock object is the list itself, so each list stays the same object for the life of
        /// the manager.
        /// </summary>
        List<CANPackage> PDOFifo = new List<CANPackage>();
        List<CANPackage> VAMFifo = new List<CANPackage>();
        
        Thread canRecvThread;
        Thread canStatusThread;
        AccessWrapperCanbus canWriteHandle;
        AccessWrapperCanbus canReadHandle;
        AccessWrapperCanbus.CanStatusParameters canStatus;
        
        /// <summary>
        /// The worker threads loop while this is true. Clearing it is the only stop signal they
        /// have.
        /// </summary>
        bool managerActive;

        /// <summary>
        /// Default constructor.
        /// </summary>
        private CanbusManager()
        {
            canWriteHandle = new AccessWrapperCanbus();
            canReadHandle = new AccessWrapperCanbus();
            managerActive = false;
        }

        /// <summary>
        /// Static method allowing access from other classes to the instance of the object.
        /// </summary>
        /// <returns>Singleton instance for the CANbus-manager.</returns>
        public static CanbusManager Instance
        {
            get
            {
                if (instance != null)
                {
                    return instance;
                }
                else
                {
                    instance = new CanbusManager();
                    return instance;
                }
            }
        }

        
        /// <summary>
        /// Closes the Bus-manager
        /// </summary>
        public void CloseBusManager()
        {
            if (managerActive)
            {
                // Cleared before the joins so the loops see it, exit, and let Join return. The
                // status loop can take up to about a second, because of its sleep.
                managerActive = false;
                if (canRecvThread != null)
                {
                    canRecvThread.Join();
                }
                if (canStatusThread != null)
                {
                    canStatusThread.Join();
                }
                
                // The controller is stopped only after both threads have finished, so no worker is
                // still using a handle at that point.
                canWriteHandle.CANWrapper_StopController();
                
            }
        }

        /// <summary>
        /// False until the status thread has filled canStatus with a started state.
        /// </summary>
        public bool CanInterfaceStatus
        {
            get
            {
                if(canStatus.CtrlState != AccessWrapperCanbus.WinceCtrlStateType.STARTED)
                {
                    return false;
                }
                return true;
            }
        }
        
        /// <summary>
        /// Activates the Bus-manager
        /// </summary>
        /// <returns> flag to indicate if the manager is active or not. </returns>
        public bool ActivateManager()
        {
			// Only sets the flag. It returns true every time and does not start any thread here.
			if (!managerActive)
            {
                managerActive = true;
            }
            return managerActive;
        }

        /// <summary>
        /// Get the PDO fifo-buffer.
        /// </summary>
        /// <returns>The PDO-fifo.</returns>
        public List<CANPackage> GetPDOFifo()
        {
            // Returns the live list, not a copy. Callers that use it outside the lock race with
            // writers.
            List<CANPackage> pdos = null;
            lock (PDOFifo)
            {
                pdos = PDOFifo;
            }
            return pdos;
        }

        /// <summary>
        /// Removes the element at the top of the PDO-FIFO
        /// </summary>
        public void RemoveElementZeroFromPDOFifo()
        {
            // If the count is 0, the else branch runs and leaves the list empty, so an empty FIFO
            // does not throw.
            int items;
            List<CANPackage> tmpFifo;

            lock (PDOFifo)
            {
                items = PDOFifo.Count;
                if (PDOFifo.Count == 1)
                {
                    PDOFifo.Clear();
                }
                else
                {
                    // Rebuilds the list without element 0, which is O(n). It refills the same list
                    // object, so the lock object stays the same.
                    tmpFifo = new List<CANPackage>();
                    for (int i = 1; i < items; i++)
                    {
                        tmpFifo.Add(PDOFifo.ElementAt(i));
                    }
                    PDOFifo.Clear();
                    PDOFifo.AddRange(tmpFifo);
                }
            }
        }

        /// <summary>
        /// Clear the PDO-fifo.
        /// </summary>
        public void ClearPDOFifo()
        {
            lock (PDOFifo)
            {
                PDOFifo.Clear();
            }
        }

        /// <summary>
        /// Get the count of the PDO-fifo.
        /// </summary>
        /// <returns>The count of the PDO-fifo.</returns>
        public int GetPDOFifoCount()
        {
            int res = 0;
            lock (PDOFifo)
            {
                res = PDOFifo.Count;
            }
            return res;
        }

        /// <summary>
        /// get the VAM-fifo.
        /// </summary>
        /// <returns> the VAM-fifo.</returns>
        public List<CANPackage> GetVAMFifo()
        {
            // Hands over a copy of the current list and empties it in the same lock, so a caller
            // gets each VAM exactly once. The lock object stays the same.
            List<CANPackage> vams = null;
            lock (VAMFifo)
            {
                vams = new List<CANPackage>(VAMFifo);
                VAMFifo.Clear();
            }
            return vams;
        }

        /// <summary>
        /// Clear the VAM-fifo.
        /// </summary>
        public void ClearVAMFifo()
        {
            lock (VAMFifo)
            {
                VAMFifo.Clear();
            }
        }

        /// <summary>
        /// Get the count of the VAM-fifo.
        /// </summary>
        /// <returns>The count of the VAM-fifo.</returns>
        public int GetVAMFifoCount()
        {
            int res = 0;
            lock (VAMFifo)
            {
                res = VAMFifo.Count;
            }
            return res;
        }

        /// <summary>
        /// Thread worker polling the status of the CAN controller.
        /// </summary>
        public void Thread_ReadControllerStatusCAN()
        {
            // The constructor argument NB_TX_PRIORITIES (3) is passed to the wrapper as is.
            this.canStatus = new AccessWrapperCanbus.CanStatusParameters(AccessWrapperCanbus.NB_TX_PRIORITIES);
            String canStatusString="";
            while (managerActive)
            {
                try
                {
                    int result = 0;
                    // Locks the write handle so status queries do not overlap with others using
                    // that same lock.
                    lock (canWriteHandle)
                    {
                        result = canWriteHandle.CANWrapper_GetStatus(ref this.canStatus);
                    }

                    // A positive result means the status was read. The text built from it is not
                    // used further.
                    if(result > 0)
                    {
                        canStatusString = "currxmsg: " + canStatus.currentRxMsg + "\r\n";
                        canStatusString += "maxrxmsg: " + canStatus.maxRxMsg + "\r\n";
                        canStatusString += "busstate: " + canStatus.BusState + "\r\n";
                        canStatusString += "ctrlstate: " + canStatus.CtrlState + "\r\n";
                        canStatusString += "rxdiscarded: " + canStatus.RxDiscarded + "\r\n";
                        canStatusString += "rxlost: " + canStatus.RxLost + "\r\n";
                        canStatusString += "totalreceived: " + canStatus.TotalReceived + "\r\n";
                        canStatusString += "totalsent: " + canStatus.TotalSent + "\r\n";
                        canStatusString += "CAN tec/rec: " + canStatus.CANTEC + "/" + canStatus.CANREC + "\r\n";
                    }

                    // Polls once per second. The sleep is skipped after an exception, so a fault
                    // that repeats would spin without a pause.
                    Thread.Sleep(1000);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                }
            }
        }
    }
}
