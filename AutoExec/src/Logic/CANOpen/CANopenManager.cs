/*
 * Wraps CANopen SDO exchanges with boards behind one lazily created instance that holds the CAN
 * bus manager and the system dictionary. Most methods fill a positional string array (empty slot
 * 0, "WR" or "RD", board or module name, a value, then a peripheral type or 0), pass it to a fresh
 * Command subclass through execute, send with SendSDO and read the reply from CanSDO. Write-side
 * methods return Response codes, while read-side methods return bool with the reply word in an out
 * or ref parameter. Block downloads are split into init, segment sends, queue-read
 * acknowledgements and end, which the caller must drive in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AutoExec.Logic.CANOpen;



namespace AutoExec.Logic.CANOpen {
    public class CanOpenManager {
        #region VARIABLES

        /// <summary>
        /// Created on the first Instance access and kept in this static field; CloseInterface does
        /// not clear it.
        /// </summary>
        private static CanOpenManager instance;
        private CanbusManager canbus;
        private SystemDictionary systemDictionary;

        /// <summary>
        /// Server command specifiers of CANopen SDO replies. The block methods compare them with
        /// the top three bits of the reply's first byte, taken with SERVICE_COMMAND_SPEC_MASK.
        /// </summary>
        private const uint CAN_SERVICE_UPLOAD_RESPONSE = 0x40;
        private const uint CAN_SERVICE_DOWNLOAD_RESPONSE = 0x60;
        private const uint CAN_SERVICE_BLOCK_DOWNLOAD_RESPONSE = 0xA0;
        private const uint CAN_SERVICE_ABORT_RESPONSE = 0x80;

        /// <summary>
        /// Keeps bits 5 to 7 of the command byte, so 0xA2 &amp; 0xE0 = 0xA0 and a block download
        /// reply still matches when sub-command bits are set.
        /// </summary>
        private const uint SERVICE_COMMAND_SPEC_MASK = 0xE0;
        private const uint SERVICE_CRC_SUPPORT_MASK = 0x04;
        #endregion

        #region CONSTRUCTOR
        private CanOpenManager() {
            canbus = CanbusManager.Instance;
            systemDictionary = SystemDictionary.Instance;

            canbus.ActivateManager(); // Need to be called to initialize the queues
        }
        #endregion
        #region PROPERTIES
        /// <summary>
        /// The first access runs the private constructor, which activates the bus manager; every
        /// later access returns that same object.
        /// </summary>
        public static CanOpenManager Instance {
            get {
                if (instance == null)
                    instance = new CanOpenManager();
                return instance;
            }
        }
        #endregion

        #region METHODS

        /// <summary>
        /// Closes the bus manager but keeps the singleton and its canbus reference, so later
        /// Instance calls still use the same CanbusManager object.
        /// </summary>
        public void CloseInterface() {
            if (canbus != null)
                canbus.CloseBusManager();
        }

        /// <summary>
        /// Sends the transfer-init command with an empty value field. The reply's MDH is copied
        /// into data before the status is checked, so data holds whatever reply word arrived even
        /// on failure. A SendSDO status of 8 maps to OK, -8 to CAN_SDO_ABORT and any other value to
        /// CANBUS_ERROR.
        /// </summary>
        public UInt32 DataTransferInit(string boardName, ref UInt32 data) {
            string[] argsStr = new string[5];
            int status = 0;
            Command c = new Command_TxInit();

            argsStr[0] = "";
            argsStr[1] = "WR";
            argsStr[2] = boardName;
            argsStr[3] = "";
            argsStr[4] = Convert.ToString((UInt16)0);

            c.execute(argsStr);
            status = c.SendSDO();

            data = c.CanSDO.MDH;

            if (status != 8) {
                if (status == -8) {
                    return Response.CAN_SDO_ABORT;
                }

                return Response.CANBUS_ERROR;
            } else {
                return Response.OK;
            }
        }

        /// <summary>
        /// Uses the same status mapping as DataTransferInit, but MDH is copied only on -8, as the
        /// abort code; on success or on a bus error abortCode keeps the caller's value.
        /// </summary>
        public UInt32 DataTransferEnd(string boardName, ref UInt32 abortCode) {
            string[] argsStr = new string[5];
            int status = 0;
            Command c = new Command_TxEnd();

            argsStr[0] = "";
            argsStr[1] = "WR";
            argsStr[2] = boardName;
            argsStr[3] = "";
            argsStr[4] = Convert.ToString((UInt16)0);
            c.execute(argsStr);
            status = c.SendSDO();

            if (status != 8) {
                if (status == -8) {
                    abortCode = c.CanSDO.MDH;
                    return Response.CAN_SDO_ABORT;
                }

                return Response.CANBUS_ERROR;
            }

            return Response.OK;
        }

        /// <summary>
        /// Asks the board to start a block download of noBytes, which is placed in slot 3. On
        /// success the reply supplies the block size and the CRC flag. On -8 only abortCode is
        /// filled, and on any failure the other ref outputs keep their incoming values.
        /// </summary>
        public UInt32 BlockTransferInit(string boardName, UInt16 noBytes, ref UInt32 noSegmentsPerBlock, ref bool CRCSupport, ref UInt32 abortCode) {
            string[] argsStr = new string[5];
            int status = 0;
            Command c = new Command_BockTxInit();

            argsStr[0] = "";
            argsStr[1] = "WR";
            argsStr[2] = boardName;
            argsStr[3] = Convert.ToString(noBytes);
            argsStr[4] = Convert.ToString((UInt16)0);

            c.execute(argsStr);
            status = c.SendSDO();

            if (status != 8) {
                if (status == -8) {

                    abortCode = c.CanSDO.MDH;
                    return Response.CAN_SDO_ABORT;

                }
                return Response.CANBUS_ERROR;
            }

            // The low byte of MDH is the number of segments the board accepts per block; an MDH of
            // 0x0000007F gives 127.
            noSegmentsPerBlock = (UInt32)(c.CanSDO.MDH & 0xff);

            // Bit 2 of MDL is the CRC-support flag, the same bit as SERVICE_CRC_SUPPORT_MASK: an
            // MDL of 0xA4 gives (0xA4 >> 2) & 1 = 1, so the flag is true.
            CRCSupport = ((c.CanSDO.MDL >> 2) & 0x01) > 0 ? true : false;

            return Response.OK;
        }

        /// <summary>
        /// Passes the count of bytes left in slot 3 and the CRC in slot 4, with the trailing 0 in
        /// slot 5, then sends through SendSDODataBlockEnd. Nothing is read back, and OK is returned
        /// in every case; the check for a block download reply is done by BlockTransferEndResponse.
        /// </summary>
        public UInt32 BlockTransferEnd(string boardName, UInt32 bytesLeft, UInt16 CRCValue, ref UInt32 abortCode) {
            string[] argsStr = new string[6];
            Command c = new Command_BockTxEnd();

            argsStr[0] = "";
            argsStr[1] = "WR";
            argsStr[2] = boardName;
            argsStr[3] = Convert.ToString(bytesLeft);
            argsStr[5] = Convert.ToString((UInt16)0);
            argsStr[4] = Convert.ToString(CRCValue);

            c.execute(argsStr);

            c.SendSDODataBlockEnd();

            return Response.OK;
        }

        public UInt32 SendFlashCommand(string boardName, UInt32 delay, ref UInt32 abortCode) {
            string[] argsStr = new string[5];
            int status = 0;
            Command c = new Command_Flash();

            // The timeout is set on the command before execute and before the send.
            c.SetTimeOut(delay);

            argsStr[0] = "";
            argsStr[1] = "WR";
            argsStr[2] = boardName;
            argsStr[3] = "";
            argsStr[4] = Convert.ToString((UInt16)0);

            c.execute(argsStr);
            status = c.SendSDO();

            // Reset after the send, so that a caller's earlier value does not survive; only the -8
            // branch below writes an abort code.
            abortCode = 0;

            if (status != 8) {
                if (status == -8) {

                    abortCode = c.CanSDO.MDH;
                    return Response.CAN_SDO_ABORT;

                }
                return Response.CANBUS_ERROR;
            } else {
                return Response.OK;
            }
        }

        /// <summary>
        /// Sends FlashAddress as decimal text in slot 3. As in DataTransferInit, data takes MDH
        /// whatever the status, and the status maps to a result code the same way.
        /// </summary>
        public UInt32 SetStartAddress(string boardName, UInt32 FlashAddress, ref UInt32 data) {
            string[] argsStr = new string[5];
            int status = 0;

            Command c = new Command_SetAddress();

            argsStr[0] = "";
            argsStr[1] = "WR";
            argsStr[2] = boardName;
            argsStr[3] = Convert.ToString(FlashAddress);
            argsStr[4] = Convert.ToString((UInt16)0);

            c.execute(argsStr);
            status = c.SendSDO();

            data = c.CanSDO.MDH;

            if (status != 8) {
                if (status == -8) {
                    return Response.CAN_SDO_ABORT;
                }
                return Response.CANBUS_ERROR;
            } else {
                return Response.OK;
            }
        }

        /// <summary>
        /// Sets the timeout to delay and puts the peripheral type in slot 4. Only a SendSDO status
        /// of -1 gives false; every other status, -8 included, counts as success.
        /// </summary>
        public bool ResetBoard(string module, uint peripheralType, UInt32 delay) {
            string[] argsStr = new string[5];
            int status = 0;

            Command c = new Command_Reset();
            c.SetTimeOut(delay);

            argsStr[0] = "";
            argsStr[1] = "WR";
            argsStr[2] = module;
            argsStr[3] = "";
            argsStr[4] = Convert.ToString(peripheralType);
            c.execute(argsStr);

            status = c.SendSDO();

            if (status == -1) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Waits up to delay on queue h_can_q for a message read into pdoMsg, and a timeout returns
        /// NO_RESPONSE. The abort specifier is tested first and returns MDH as the abort code; any
        /// other specifier except 0xA0 is an illegal service code.
        /// </summary>
        public UInt32 BlockTransferEndResponse(UInt32 delay, ref UInt32 abortCode, UInt32 h_can_q, PdoQmsg pdoMsg) {
            if (!P2PQ.ReadPdoQ(h_can_q, pdoMsg, (int)delay)) {
                return Response.CAN_SDO_RESPONSE_NO_RESPONSE;
            }
            if ((pdoMsg.MDL & SERVICE_COMMAND_SPEC_MASK) == CAN_SERVICE_ABORT_RESPONSE) {
                abortCode = pdoMsg.MDH;
                return Response.CAN_SDO_ABORT;
            } else if ((pdoMsg.MDL & SERVICE_COMMAND_SPEC_MASK) != CAN_SERVICE_BLOCK_DOWNLOAD_RESPONSE) {
                return Response.CAN_SDO_RESPONSE_ILLEGAL_SERVICE_CODE;
            }

            return Response.OK;
        }

        /// <summary>
        /// Reads one block acknowledgement with the same timeout and specifier checks as
        /// BlockTransferEndResponse. Bits 8 to 15 of MDL must then equal lastAck, and bits 16 to 23
        /// give the block size for the next block. An MDL of 0x007F05A2 passes the 0xA0 test,
        /// acknowledges sequence 5 and sets the next block size to 127; nrOfSegmentsPerBlock
        /// changes only when every check passes.
        /// </summary>
        public UInt32 TransferSegmentResponse(ref UInt32 nrOfSegmentsPerBlock, UInt16 lastAck, UInt32 delay, ref UInt32 abortCode, UInt32 h_can_q, PdoQmsg pdoMsg) {
            if (!P2PQ.ReadPdoQ(h_can_q, pdoMsg, (int)delay)) {

                return Response.CAN_SDO_RESPONSE_NO_RESPONSE;
            }

            if ((pdoMsg.MDL & SERVICE_COMMAND_SPEC_MASK) == CAN_SERVICE_ABORT_RESPONSE) {
                abortCode = pdoMsg.MDH;
                return Response.CAN_SDO_ABORT;
            } else if ((pdoMsg.MDL & SERVICE_COMMAND_SPEC_MASK) != CAN_SERVICE_BLOCK_DOWNLOAD_RESPONSE) {
                return Response.CAN_SDO_RESPONSE_ILLEGAL_SERVICE_CODE;
            }

            if (lastAck != (((pdoMsg.MDL >> 8) & 0x00ff))) {
                return Response.CAN_SDO_RESPONSE_INCORRECT_SEQUENCE_NO;
            }

            nrOfSegmentsPerBlock = (pdoMsg.MDL >> 16) & 0xff;

            return Response.OK;
        }

        /// <summary>
        /// Packs the first four 16-bit words of dataList into two 32-bit values, each with the
        /// earlier word in the low half: 0x1111 followed by 0x2222 gives 0x22221111. Fewer than
        /// four words makes ElementAt throw ArgumentOutOfRangeException, and words after the fourth
        /// are ignored. The data is sent through SendSDODataBlock without reading a reply, and OK
        /// is returned.
        /// </summary>
        public UInt32 TransferSegment(string boardName, List<UInt16> dataList) {
            string[] argsStr = new string[6];

            UInt32 FlashData1 = dataList.ElementAt(0) | ((uint)dataList.ElementAt(1) << 16);
            UInt32 FlashData2 = dataList.ElementAt(2) | ((uint)dataList.ElementAt(3) << 16);

            Command c = new Command_TransferSegment();

            argsStr[0] = "";
            argsStr[1] = "WR";
            argsStr[2] = boardName;
            argsStr[3] = Convert.ToString(FlashData1);
            argsStr[4] = Convert.ToString(FlashData2);
            argsStr[5] = Convert.ToString((UInt16)0);

            c.execute(argsStr);

            c.SendSDODataBlock();
            return Response.OK;
        }

        public bool getGeneratorArticleNumber(string module, uint peripheralType, ref List<UInt32> boardData) {
            string[] argsStr = new string[6];
            Command c;
            int status = 0;

            c = new Command_ArticleNumber();

            argsStr[0] = "";
            argsStr[1] = "RD";
            argsStr[2] = module;
            argsStr[3] = "";
            argsStr[4] = Convert.ToString(peripheralType);
            // Slot 5 holds the sub-index being read. It starts at 0 and is rewritten before each
            // follow-up request, and each follow-up reuses the same Command object.
            argsStr[5] = "0";

            c.execute(argsStr);
            status = c.SendSDO();

            // Index 0 returns how many words follow, and each one is then read with its own
            // request. Those later replies are not checked, and when the count is 0 or the first
            // request fails the raw reply word is added instead.
            uint used = c.CanSDO.MDH;

            // Here the abort test compares the whole low byte of MDL with 0x80 rather than masking
            // with SERVICE_COMMAND_SPEC_MASK; the read methods below test it the same way.
            if (status == 8 && (c.CanSDO.MDL & 0xff) != CAN_SERVICE_ABORT_RESPONSE && c.CanSDO.MDH > 0) {
                for (uint i = 1; i <= used; i++) {
                    argsStr[5] = i.ToString();

                    c.execute(argsStr);
                    c.SendSDO();

                    boardData.Add(c.CanSDO.MDH);
                }
            } else
                boardData.Add(c.CanSDO.MDH);


            if (status == 8) {
                if ((c.CanSDO.MDL & 0xff) == CAN_SERVICE_ABORT_RESPONSE) {
                    // Normal error answer
                    return false;
                } else {
                    return true;
                }
            }

            return false; // Some error has occurred

        }

        /// <summary>
        /// Chooses the boot loader or the application version command. getMajorVersion goes to
        /// either constructor, and useBLSWVersion reaches only the boot loader one. boardData takes
        /// MDH before the checks, so it is filled even when false is returned. True needs status 8
        /// and a reply whose low MDL byte is not the abort specifier.
        /// </summary>
        public bool GetVersion(string module, uint peripheralType, ref UInt32 boardData, bool getBootLoaderVersion, bool getMajorVersion, bool useBLSWVersion) {
            string[] argsStr = new string[5];
            Command c;

            int status = 0;

            if (getBootLoaderVersion)
                c = new Command_BLVersion(getMajorVersion, useBLSWVersion);
            else
                c = new Command_AppVersion(getMajorVersion);

            argsStr[0] = "";
            argsStr[1] = "RD";
            argsStr[2] = module;
            argsStr[3] = "";
            argsStr[4] = Convert.ToString(peripheralType);

            c.execute(argsStr);
            status = c.SendSDO();

            boardData = c.CanSDO.MDH;

            if (status == 8) {
                if ((c.CanSDO.MDL & 0xff) == CAN_SERVICE_ABORT_RESPONSE) {
                    // Normal error answer
                    return false;
                } else {
                    return true;
                }
            }

            return false; // Some error has occurred
        }

        /// <summary>
        /// Follows the same request and result rules as GetVersion, using either the boot loader or
        /// the application flash CRC command.
        /// </summary>
        public bool GetFlashCRC(string module, uint peripheralType, ref UInt32 boardData, bool getBootLoaderCRC) {
            string[] argsStr = new string[5];
            Command c;

            int status = 0;

            if (getBootLoaderCRC)
                c = new Command_BLFlashCRC();
            else
                c = new Command_AppFlashCRC();

            argsStr[0] = "";
            argsStr[1] = "RD";
            argsStr[2] = module;
            argsStr[3] = "";
            argsStr[4] = Convert.ToString(peripheralType);

            c.execute(argsStr);
            status = c.SendSDO();

            boardData = c.CanSDO.MDH;

            if (status == 8) {
                if ((c.CanSDO.MDL & 0xff) == CAN_SERVICE_ABORT_RESPONSE) {
                    // Normal error answer
                    return false;
                } else {
                    return true;
                }
            }

            return false; // Some error has occurred
        }

        /// <summary>
        /// Works like GetBoardStatus but targets an explicit module address in slot 4, with
        /// bootLoader as the text "True" or "False" in slot 5; GetSystemStatus uses it to probe
        /// addresses other than the configured one.
        /// </summary>
        public bool GetBoardStatusSpecAddress(string module, int moduleAddress, bool bootLoader, uint delay, out UInt32 data) {
            string[] argsStr = new string[6];
            int status = 0;

            Command c = new Command_Status_SpecAddress();
            c.SetTimeOut(delay);

            argsStr[0] = "";
            argsStr[1] = "RD";
            argsStr[2] = module;
            argsStr[3] = "";
            argsStr[4] = Convert.ToString(moduleAddress);
            argsStr[5] = Convert.ToString(bootLoader);
            c.execute(argsStr);

            status = c.SendSDO();

            data = c.CanSDO.MDH;

            if (status == 8) {
                if ((c.CanSDO.MDL & 0xff) == CAN_SERVICE_ABORT_RESPONSE) {
                    // Normal error answer
                    return false;
                } else {
                    return true;
                }
            }

            return false; // Some error has occurred
        }

        /// <summary>
        /// Sends bootLoader as the text "True" or "False" in slot 4, with the timeout set to delay.
        /// data takes MDH even when false is returned.
        /// </summary>
        public bool GetBoardStatus(string module, bool bootLoader, uint delay, out UInt32 data) {
            string[] argsStr = new string[5];
            int status = 0;

            Command c = new Command_Status();
            c.SetTimeOut(delay);

            argsStr[0] = "";
            argsStr[1] = "RD";
            argsStr[2] = module;
            argsStr[3] = "";
            argsStr[4] = Convert.ToString(bootLoader);

            c.execute(argsStr);
            status = c.SendSDO();

            data = c.CanSDO.MDH;

            if (status == 8) {
                if ((c.CanSDO.MDL & 0xff) == CAN_SERVICE_ABORT_RESPONSE) {
                    // Normal error answer
                    return false;
                } else {
                    return true;
                }
            }

            return false; // Some error has occurred
        }

        /// <summary>
        /// Reads the board type without overriding the timeout, using the same result rules as the
        /// other read methods.
        /// </summary>
        public bool GetBoardType(string module, ushort peripheralType, out UInt32 data) {
            string[] argsStr = new string[5];
            int status = 0;

            Command c = new Command_Type();

            argsStr[0] = "";
            argsStr[1] = "RD";
            argsStr[2] = module;
            argsStr[3] = "";
            argsStr[4] = Convert.ToString(peripheralType);
            c.execute(argsStr);

            status = c.SendSDO();

            data = c.CanSDO.MDH;

            if (status == 8) {
                if ((c.CanSDO.MDL & 0xff) == CAN_SERVICE_ABORT_RESPONSE) {
                    // Normal error answer
                    return false;
                } else {
                    return true;
                }
            }

            return false; // Some error has occurred
        }
        #endregion
    }
}
