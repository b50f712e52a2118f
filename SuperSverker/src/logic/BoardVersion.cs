/*
 * Reads version and CRC data for each board over CANopen and stores six uint values per board name
 * in a dictionary supplied by the caller. Start runs the whole collection on the calling thread
 * and returns Response.OK. Boards are queried in reverse sorted name order with "IO" last, with a
 * 10 ms pause between boards. Response groups result codes by base value, and VERSION.NO_VALUE
 * marks any value that could not be read.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using SverkerDLL;
using SverkerDLL.CANOpen;
using SverkerDLL.Database;
using SuperSverker.hmi;
using SuperSverker.hmi.controls;

namespace SuperSverker.logic
{
    public class Response
    {
        public const uint OK = 0x0;
        public const uint CANCEL_ACTION_USER = 0xA000;
        // CAN error responses
        public const uint CANBUS_ERROR = 0x2000;                      // General error
        /// <summary>
        /// The specific CAN codes are offsets from CANBUS_ERROR, so they run from 0x2001 to 0x2008.
        /// </summary>
        public const uint CAN_UNKNOWN_NODE_ID = CANBUS_ERROR + 1;     // Unknown nodeID
        public const uint CAN_SDO_CREATION_FAILED = CANBUS_ERROR + 2; // Failed to create SDO
        // SDO errors
        public const uint CAN_SDO_RESPONSE_ILLEGAL_SERVICE_CODE = CANBUS_ERROR + 3;
        public const uint CAN_SDO_RESPONSE_NO_RESPONSE = CANBUS_ERROR + 4;
        public const uint CAN_SDO_RESPONSE_INCORRECT_SEQUENCE_NO = CANBUS_ERROR + 5;
        public const uint CAN_SDO_ABORT = CANBUS_ERROR + 6;
        public const uint CAN_SDO_ILLEGAL_SEQUENCE_NUMBER = CANBUS_ERROR + 7;
        public const uint CAN_ADDRESS_ERROR = CANBUS_ERROR + 8;
        public const uint BOARD_STATUS = 0x3000; // Ever kind of board status -> errors
        /// <summary>
        /// The board status codes likewise run from 0x3001 to 0x3005.
        /// </summary>
        public const uint BOARD_STATUS_ERROR = BOARD_STATUS + 1;
        public const uint BOARD_STATUS_OK_SHOW = BOARD_STATUS + 2;
        public const uint BOARD_STATUS_APP_NOT_OK = BOARD_STATUS + 3;
        public const uint BOARD_STATUS_BL_NOT_OK = BOARD_STATUS + 4;
        public const uint BOARD_STATUS_BL_APP_NOT_OK = BOARD_STATUS + 5;
       

        public Response()
        {
        }
    }

    public class VERSION
    {
        /// <summary>
        /// All 32 bits are set, the largest uint.
        /// </summary>
        public const uint NO_VALUE = 0xffffffff;

        public VERSION()
        {
        }
    }

    public class BoardVersion
    {
        #region Members
        private UserActionEventHandler es;
        private CanOpenManager canbusIf;
        Thread statusThread;
        SSModel model;
        List<GeneratorBase> submoduleList;
        Dictionary<string, List<uint>> statusList;

        /// <summary>
        /// Explicit accessors store subscribers in the private delegate es, which sendStatus
        /// invokes.
        /// </summary>
        public event UserActionEventHandler handlerBoardVersion
        {
            add { es += value; }
            remove { es -= value; }
        }
        #endregion

        public BoardVersion(SSModel theModel, CanOpenManager canopen, List<GeneratorBase> list, Dictionary<string, List<uint>> sList)
        {
            this.canbusIf = canopen;
            this.model = theModel;
            submoduleList = list;
            statusList = sList;
        }

        public uint Start()
        {
            // Called directly rather than on a thread, so Start returns only after every board has
            // been queried.
            thread_getBoardVersion();

            return Response.OK;
        }

        #region Private Methods
        /// <summary>
        /// Raises handlerBoardVersion with action code 0, the text "SystemStatus" and the given
        /// object as ActionValue.
        /// </summary>
        private void sendStatus(object StatusList)
        {
            UserActionEventArgs entryArg;
            uint resp = 0;
            entryArg = new UserActionEventArgs(resp, "SystemStatus");
            entryArg.ActionValue = StatusList;
            if (null != es)
                es(this, entryArg);

        }

        public void thread_getBoardVersion()
        {
            List<string> stringList = new List<string>();

            // Names other than "IO" are collected, sorted and reversed. For example, I1, U1 and I2
            // become U1, I2, I1. "IO" is then appended even when no submodule has that name.
            foreach (GeneratorBase generator in submoduleList)
            {
                if (generator.NAME != "IO")
                    stringList.Add(generator.NAME);
            }
            stringList.Sort();
            stringList.Reverse();
            stringList.Add("IO");

            foreach (string nameString in stringList)
            {
                string name = nameString;

                // Dictionary.Add throws on a duplicate key, so statusList must not already hold
                // any of these names, and neither can two submodules share a name.
                GetSystemStatus(name, statusList);

                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// The list for a name always has six entries in this order: type 1, type 2, CRC with
        /// IsApplication false, type 3, type 4, CRC with IsApplication true. Readers depend on
        /// these positions.
        /// </summary>
        private void GetSystemStatus(string name, Dictionary<string, List<uint>> boardStatusList)
        {
            // Reused for every read. On a failed read NO_VALUE is stored instead of whatever the
            // call left here.
            uint version = 0;
            List<uint> list = new List<uint>();

            if (canbusIf.GetApplicationStatus(name))
            {
                // get version
                // application
                uint type = 1;
                if (canbusIf.GetVersion(name, ref version, type))
                    list.Add(version);
                else
                    list.Add(VERSION.NO_VALUE);
                // bootloader
                type = 2;
                if (canbusIf.GetVersion(name, ref version, type))
                    list.Add(version);
                else
                    list.Add(VERSION.NO_VALUE);
                // crc releated to application
                bool IsApplication = false;
                if (canbusIf.GetFlashCRC(name, ref version, IsApplication))
                    list.Add(version);
                else
                    list.Add(VERSION.NO_VALUE);
                // hardware version
                type = 3;
                if (canbusIf.GetVersion(name, ref version, type))
                    list.Add(version);
                else
                    list.Add(VERSION.NO_VALUE);

                // flash version
                type = 4;
                if (canbusIf.GetVersion(name, ref version, type))
                    list.Add(version);
                else
                    list.Add(VERSION.NO_VALUE);

                // bootloader crc
                IsApplication = true;
                if (canbusIf.GetFlashCRC(name, ref version, IsApplication))
                    list.Add(version);
                else
                    list.Add(VERSION.NO_VALUE);

            }
            else
            {
                // If the application status check fails, all six slots get NO_VALUE, so every
                // entry keeps the same length and layout.
                list.Add(VERSION.NO_VALUE);
                list.Add(VERSION.NO_VALUE);
                list.Add(VERSION.NO_VALUE);
                list.Add(VERSION.NO_VALUE);
                list.Add(VERSION.NO_VALUE);
                list.Add(VERSION.NO_VALUE);
            }


            boardStatusList.Add(name, list);
        }
        #endregion Private Methods        

    }
}
