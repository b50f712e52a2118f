/*
 * Collects the numeric result codes shared by the CANopen and status code: 0 for success, 0xA000
 * for a user cancel, the 0x2000 range for bus and SDO errors, and the 0x3000 range for board
 * states.
 */
using System;

namespace AutoExec.Logic {
    public class Response {
        public const UInt32 OK = 0;
        public const UInt32 CANCEL_ACTION_USER = 0xA000;

        /// <summary>
        /// CanOpenManager returns CANBUS_ERROR for any SendSDO status other than 8 or -8.
        /// </summary>
        public const UInt32 CANBUS_ERROR = 0x2000;
        public const UInt32 CAN_UNKNOWN_NODE_ID = 0x2001;
        public const UInt32 CAN_SDO_CREATION_FAILED = 0x2002;
        public const UInt32 CAN_SDO_RESPONSE_ILLEGAL_SERVICE_CODE = 0x2003;
        public const UInt32 CAN_SDO_RESPONSE_NO_RESPONSE = 0x2004;
        public const UInt32 CAN_SDO_RESPONSE_INCORRECT_SEQUENCE_NO = 0x2005;
        public const UInt32 CAN_SDO_ABORT = 0x2006;
        public const UInt32 CAN_SDO_ILLEGAL_SEQUENCE_NUMBER = 0x2007;
        public const UInt32 CAN_ADDRESS_ERROR = 0x2008;

        /// <summary>
        /// SystemStatus stores these values in the int field StatusInfo.boardStatus and compares
        /// them back, so they must stay within int range.
        /// </summary>
        public const UInt32 BOARD_STATUS = 0x3000;
        public const UInt32 BOARD_STATUS_ERROR = 0x3001;
        public const UInt32 BOARD_STATUS_OK_SHOW = 0x3002;
        public const UInt32 BOARD_STATUS_APP_NOT_OK = 0x3003;
        public const UInt32 BOARD_STATUS_BL_NOT_OK = 0x3004;
        public const UInt32 BOARD_STATUS_BL_APP_NOT_OK = 0x3005;
        public const UInt32 BOARD_STATUS_NO_CONNECTION = 0x3006;
        public const UInt32 BOARD_STATUS_APP_RUNNING = 0x3007;
        public const UInt32 BOARD_STATUS_ILLEGAL_ADDRESS = 0x3008;
    }
}
