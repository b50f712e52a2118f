/*
 * Queries every node listed in the system dictionary over CANopen and builds a StatusInfo for each
 * board. Get runs the scan either on a new thread, returning null at once, or inline, returning
 * the list after closing the CAN interface. For each board, GetSystemStatus probes the boot loader
 * and then the application at the configured address before scanning other addresses. It reads
 * CRCs, versions and type only when the boot loader answers at its configured address with a
 * usable status word. StatusProgress advances a bouncing progress value through HMIMsg as the bus
 * steps proceed.
 */
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;


using AutoExec.Logic.CANOpen;

namespace AutoExec.Logic {
    /// <summary>
    /// An int field of -1 or a uint field of UInt32.MaxValue marks data that could not be read.
    /// </summary>
    public class StatusInfo {
        public string nameID;
        public bool updateBoard;
        public int configuredAddress = -1;
        /// <summary>
        /// usedAddress is the address the board answered on, which after the address scan can
        /// differ from configuredAddress.
        /// </summary>
        public int usedAddress = -1;
        public int boardStatus = -1;
        public uint peripheralType;
        public int boardType = -1;

        public uint BlMajorVer;
        public uint BlMinorVer;
        public uint BlCRC;
        public int BLStatus = -1;

        public uint AppMajorVer;
        public uint AppMinorVer;
        public uint AppCRC;
        public int AppStatus = -1;

        public string ArticleNumber = "";

        public StatusInfo(string name) {
            nameID = name;
            updateBoard = false;
            usedAddress = -1;
            configuredAddress = -1;
            boardStatus = -1;
            peripheralType = 0;
            boardType = -1;

            BLStatus = -1;
            AppStatus = -1;
            BlMajorVer = 0;
            BlMinorVer = 0;
            BlCRC = 0;

            AppMajorVer = 0;
            AppMinorVer = 0;
            AppCRC = 0;
        }
    }

    public class StatusProgress {
        public HMIMsg hmiMsg;
        public uint total;

        public int currentVal;
        public int addVal;

        public StatusProgress( HMIMsg hmiMsg, uint maxValue) {
            total = maxValue;
            currentVal = 0;
            addVal = 1;

            this.hmiMsg = hmiMsg;
        }

        /// <summary>
        /// Moves currentVal one step and reports [total, current, 0] to trxInfo. The direction
        /// flips at total and at 0, so with a total of 25 the value runs 1 to 25, back down to 0,
        /// then up again.
        /// </summary>
        public void ShowProgress() {
            List<uint> data = new List<uint>();
            currentVal += addVal;

            data.Add(total);
            data.Add((uint)currentVal);
            data.Add(0);

            hmiMsg.trxInfo(data);

            if (currentVal == total) {
                addVal = -1;
            } else if (currentVal == 0) {
                addVal = +1;
            }
        }
    }


    public class SystemStatus {
        private UserActionEventHandler statusHandler;
        public event UserActionEventHandler StatusHandler {
            add { statusHandler += value; }
            remove { statusHandler -= value; }
        }


        /// <summary>
        /// Set once in the constructor; true makes Get return null and fill boardStatusList on a
        /// background thread.
        /// </summary>
        private bool asynchronously = true;
        private List<StatusInfo> boardStatusList = new List<StatusInfo>();
        public StatusProgress StatProgress;

        private CanOpenManager canopen;
        private Thread statusThread;
        private SystemDictionary systemDictionary;
        private HMIMsg hmiMsg;

        public SystemStatus(bool asynch, HMIMsg hmiMsg) {
            canopen = CanOpenManager.Instance;
            systemDictionary = SystemDictionary.Instance;
            asynchronously = asynch;

            // 25 is the top of the bouncing progress range, not a count of steps.
            StatProgress = new StatusProgress( hmiMsg, 25);

            this.hmiMsg = hmiMsg;

            if (boardStatusList.Count() > 0)
                boardStatusList.Clear();
        }


        public List<StatusInfo> Get() {


            // In the asynchronous case the results collect in boardStatusList while the thread
            // runs, and the null return carries no status.
            if (asynchronously) {


                StartThreads();
                // The worker thread closes the interface once it has finished using the bus.

                return null;
            } else {
                // On the inline path the progress bar is shown only during the scan, and the
                // interface is closed before the list is returned.
                hmiMsg.enableProgressBar(true);

                thread_getSystemStatus();

                hmiMsg.enableProgressBar(false);
                closeCanInterface();

                return boardStatusList;
            }
        }

        private void closeCanInterface() {
            canopen.CloseInterface();
        }

        private void StartThreads() {
            statusThread = new Thread(new ThreadStart(() => {
                // finally closes the CAN interface even when a query throws, so a failed scan does
                // not leave it open.
                try {
                    thread_getSystemStatus();
                } finally {
                    closeCanInterface();
                }
            }));
            statusThread.Start();
        }


        /// <summary>
        /// Reads each node's status once. A board that reports APP_RUNNING is reset, given 100 ms,
        /// and read again, and the second result is kept whatever it is. The cast to
        /// List&lt;string&gt; throws InvalidCastException if GetNodeList returns another collection
        /// type.
        /// </summary>
        private void thread_getSystemStatus() {
            hmiMsg.sendStatus("Fetching board status");

            List<string> nodeList = (List<string>)systemDictionary.GetNodeList();

            for (int i = 0; i < nodeList.Count; i++) {
                string boardName = nodeList.ElementAt(i);
                hmiMsg.sendStatus("  Board name: " + boardName);
                StatProgress.ShowProgress();

                StatusInfo status = GetSystemStatus(boardName);
                if (status.boardStatus == Response.BOARD_STATUS_APP_RUNNING) // Reset the board
                {
                    ResetBoard(boardName);
                    Thread.Sleep(100);
                    status = GetSystemStatus(boardName);
                }
                
                    StatProgress.ShowProgress();

                    Thread.Sleep(10);
                    boardStatusList.Add(status);
                


            }
        }


        /// <summary>
        /// Resets the board using the node's peripheral type and a timeout value of 500; the result
        /// is ignored.
        /// </summary>
        private void ResetBoard(string name) {
            SystemDictionary sd = SystemDictionary.Instance;
            NodeID id = (NodeID)sd.GetNodeID(name);
            canopen.ResetBoard(name, id.PERIPHTYPE, 500);
        }

        /// <summary>
        /// Probes in this order: the boot loader at the configured address, then the application
        /// there, then addresses 1 to 15 except 8 and 9, first in boot loader mode and then in
        /// application mode. That is up to 28 requests, each with a timeout value of 1000.
        /// </summary>
        private StatusInfo GetSystemStatus(string name) {
            uint nodeState = 0;

            uint boardStatus = 0;
            bool response;

            StatusInfo status = new StatusInfo(name);

            SystemDictionary sd = SystemDictionary.Instance;
            NodeID id = (NodeID)sd.GetNodeID(name);
            status.configuredAddress = (int)id.INSTANCE;
            status.peripheralType = id.PERIPHTYPE;

            uint delayVal = 1000;
            bool bootLoader = true;
            response = false;
                StatProgress.ShowProgress();

            if ((response = canopen.GetBoardStatus(name, bootLoader, delayVal, out boardStatus)) == true) {
                status.usedAddress = status.configuredAddress;
            } else {

                StatProgress.ShowProgress();

                bootLoader = false;
                if ((response = canopen.GetBoardStatus(name, bootLoader, delayVal, out boardStatus)) == true) {
                    status.usedAddress = status.configuredAddress;
                } else {
                    UInt16 j;

                    bootLoader = true;

                    for (j = 0; j < 2; j++) {
                        if (j == 1)
                            bootLoader = false;

                        // Skipping 0, 8 and 9 leaves 13 addresses per mode.
                        for (UInt16 i = 0; i < 16; i++) {
                            switch (i) {
                                case 0:
                                case 8:
                                case 9:
                                    continue;
                                default:

                                    break;
                            }


                            StatProgress.ShowProgress();


                            if ((response = canopen.GetBoardStatusSpecAddress(name, i, bootLoader, delayVal, out boardStatus)) == true) {
                                status.usedAddress = i;
                                break;
                            }
                        }

                        // bootLoader is left at the mode that answered, and the decision below
                        // relies on it.
                        if (response) {
                            break;
                        }
                    }
                }
            }

            // No answer gives NO_CONNECTION, an application answer gives APP_RUNNING, a boot
            // loader answer at another address gives ILLEGAL_ADDRESS, and a status word with zero
            // upper 16 bits is also treated as APP_RUNNING. Only the remaining case leaves
            // nodeState at 0, which is OK, and goes on to read details.
            if (!response) {
                nodeState = Response.BOARD_STATUS_NO_CONNECTION;
            }
            else if (!bootLoader) // The board is in the Appication
            {
                nodeState = Response.BOARD_STATUS_APP_RUNNING;
            } else if (status.usedAddress != status.configuredAddress) {
                nodeState = Response.BOARD_STATUS_ILLEGAL_ADDRESS;
            } else if ((boardStatus & 0xffff0000) != 0) {
                status.boardStatus = 0;

                // Bit 0 is the application's status and bit 1 the boot loader's, so BLStatus gets
                // bit 1 and AppStatus gets bit 0.
                uint appStatus = (boardStatus & 0x0001);
                // blStatus is masked but not shifted, so BLStatus is 0 or 2 while AppStatus is 0
                // or 1: 0x00010002 gives BLStatus 2 and AppStatus 0.
                uint blStatus = (boardStatus & 0x0002);
                status.BLStatus = (int)blStatus;
                status.AppStatus = (int)appStatus;

                StatProgress.ShowProgress();


                // boardStatus is reused as the ref output of every read below, so from here on it
                // no longer holds the status word.
                bool bootLoaderCRC = true;
                if ((response = canopen.GetFlashCRC(name, 0, ref boardStatus, bootLoaderCRC)) == true) {
                    status.BlCRC = boardStatus;
                } else {
                    status.BlCRC = UInt32.MaxValue;
                }

                StatProgress.ShowProgress();


                // The boot loader major version is tried first without useBLSWVersion and, if that
                // fails, again with it.
                bool bootLoaderVersion = true;
                if ((response = canopen.GetVersion(name, 0, ref boardStatus, bootLoaderVersion, true, false)) == true) {
                    status.BlMajorVer = boardStatus;
                } else {


                    StatProgress.ShowProgress();


                    if ((response = canopen.GetVersion(name, 0, ref boardStatus, bootLoaderVersion, true, true)) == true) {
                        status.BlMajorVer = boardStatus;
                    } else {
                        status.BlMajorVer = UInt32.MaxValue;
                    }
                }

                StatProgress.ShowProgress();


                if ((response = canopen.GetVersion(name, 0, ref boardStatus, bootLoaderVersion, false, false)) == true) {
                    status.BlMinorVer = boardStatus;
                } else {
                    status.BlMinorVer = UInt32.MaxValue;
                }

                // The application CRC, versions and board type are read only when bit 0 is clear;
                // otherwise they are set to the unreadable markers.
                if (appStatus == 0) {
                    bootLoaderCRC = false;



                    StatProgress.ShowProgress();


                    if ((response = canopen.GetFlashCRC(name, 0, ref boardStatus, bootLoaderCRC)) == true) {
                        status.AppCRC = boardStatus;
                    } else {
                        status.AppCRC = UInt32.MaxValue;
                    }

                    bootLoaderVersion = false;


                    StatProgress.ShowProgress();


                    if ((response = canopen.GetVersion(name, 0, ref boardStatus, bootLoaderVersion, true, false)) == true) {
                        status.AppMajorVer = boardStatus;
                    } else {
                        status.AppMajorVer = UInt32.MaxValue;
                    }


                    StatProgress.ShowProgress();


                    if ((response = canopen.GetVersion(name, 0, ref boardStatus, bootLoaderVersion, false, false)) == true) {
                        status.AppMinorVer = boardStatus;
                    } else {
                        status.AppMinorVer = UInt32.MaxValue;
                    }


                    StatProgress.ShowProgress();


                    if ((response = canopen.GetBoardType(name, 0, out boardStatus)) == true) {
                        // Only types 1 to 3 are accepted; 0 or any larger value becomes -1.
                        if ((boardStatus > 0) && (boardStatus <= 3)) {
                            status.boardType = (int)boardStatus;
                        } else {
                            status.boardType = -1;
                        }
                    } else {
                        status.boardType = -1;
                    }
                } else {
                    status.AppCRC = UInt32.MaxValue;
                    status.AppMajorVer = UInt32.MaxValue;
                    status.AppMinorVer = UInt32.MaxValue;
                    status.boardType = -1;
                }

            } else // Bad status
            {
                nodeState = Response.BOARD_STATUS_APP_RUNNING;
            }

            List<uint> boardData = new List<uint>();
            // Requested for every board with peripheral type 2, whatever the connection result
            // was, and the return value is not checked.
            CanOpenManager.Instance.getGeneratorArticleNumber(name, 2, ref boardData);

            foreach (uint value in boardData) {
                // Each word becomes four ASCII characters in BitConverter's machine byte order, so
                // on a little-endian host 0x34333231 gives "1234". NUL and '?' are trimmed from
                // both ends of each four-character piece; '?' is what ASCII decoding produces for
                // bytes above 0x7F.
                byte[] bytes = BitConverter.GetBytes(value);
                status.ArticleNumber += Encoding.ASCII.GetString(bytes, 0, bytes.Length).Trim('\0', '?');
            }

            // Any state other than OK overwrites the versions, CRCs, sub-statuses and type with
            // the unreadable markers. boardStatus, the addresses and the article number are then
            // the only data left.
            if (nodeState != Response.OK) {
                status.boardStatus = (int)nodeState;
                status.BlCRC = UInt32.MaxValue;

                status.AppCRC = UInt32.MaxValue;
                status.AppMajorVer = UInt32.MaxValue;
                status.AppMinorVer = UInt32.MaxValue;
                status.AppStatus = -1;

                status.BlMajorVer = UInt32.MaxValue;
                status.BlMinorVer = UInt32.MaxValue;
                status.BLStatus = -1;

                status.boardType = -1;
            }

            return status;
        }
    }
}
