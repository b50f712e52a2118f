/*
 * Holds the numeric result codes shared by the downloader, grouped by range (0x1000s parser,
 * 0x2000s CAN, 0x3000s board status), with board-response bit masks and the version threshold for
 * the faster download format.
 */
namespace AutoExec.Logic
{
  public class DownloaderResponse
  {
    // Success
    public const uint OK=0x00000000;
    public const uint CANCEL_ACTION_USER=0x0000A000;

    //Info
    public const uint DOWNLOAD_START=0x00000898;
    public const uint DOWNLOAD_OK=0x00000899;

    // Downloader errors
    public const uint DOWNLOAD_ERROR=0x00000900;

    // Parser  errors
    public const uint PARSER_OK=0x00000000;
    /// <summary>
    /// Message key for a successful parse; PARSER_OK shares the value 0 with OK, and neither has an
    /// entry in AppDownload's message table.
    /// </summary>
    public const uint PARSER_OK_KEY_VALUE=0x00000999;
    public const uint PARSER_ERROR=0x00001000;
    public const uint PARSER_ILLEGAL_START_VALUE=0x00001001;
    public const uint PARSER_ILLEGAL_RECORD_TYPE=0x00001002;
    public const uint PARSER_ILLEGAL_STATE=0x00001003;
    public const uint PARSER_ILLEGAL_CRC=0x00001004;
    public const uint PARSER_ILLEGAL_ADDR_FIELD_EXT_ADDR_REC=0x00001005;
    public const uint PARSER_ILLEGAL_REC_LENGTH_EXT_ADDR_REC=0x00001006;
    public const uint PARSER_ILLEGAL_REC_ADDRESS=0x00001007;
    public const uint PARSER_EMPTY_LIST=0x00001008;

    // CANopen errors
    public const uint CANBUS_ERROR=0x00002000;
    public const uint CAN_UNKNOWN_NODE_ID=0x00002001;
    public const uint CAN_SDO_CREATION_FAILED=0x00002002;
    public const uint CAN_SDO_RESPONSE_ILLEGAL_SERVICE_CODE=0x00002003;
    /// <summary>
    /// With the new download format this is the expected result of a mid-block poll in
    /// TransferBlocks, not a failure.
    /// </summary>
    public const uint CAN_SDO_RESPONSE_NO_RESPONSE=0x00002004;
    public const uint CAN_SDO_RESPONSE_INCORRECT_SEQUENCE_NO=0x00002005;
    public const uint CAN_SDO_ABORT=0x00002006;
    public const uint CAN_SDO_ILLEGAL_SEQUENCE_NUMBER=0x00002007;
    public const uint CAN_ADDRESS_ERROR=0x00002008;
    public const uint CAN_SDO_RESET = 0x00002009;

    // Board status
    public const uint BOARD_STATUS            = 0x3000;
    public const uint BOARD_STATUS_ERROR      = 0x3001;
    public const uint BOARD_STATUS_OK_SHOW    = 0x3002;
    public const uint BOARD_STATUS_APP_NOT_OK = 0x3003;
    public const uint BOARD_STATUS_BL_NOT_OK  = 0x3004;
    public const uint BOARD_STATUS_BL_APP_NOT_OK = 0x3005;

  }

  /// <summary>
  /// Masks for a 32-bit response: the high 16 bits hold an identity, and the low 16 bits hold a
  /// status in which bit 0 relates to the application and bit 1 to the boot loader.
  /// </summary>
  public class BOARD_RESPONSE_MASK
  {
    public const uint STATUS_MASK_APP=0x0001;
    public const uint STATUS_MASK_BL=0x0002;
    public const uint STATUS_FIELD=0xFFFF;
    public const uint IDENTITY_FIELD=0xffff0000;
  }
  public class BORDVERSION
  {
    // put all versions here
    public const uint  NEW_DOWNLOADER=104; // minimum spc version that uses the new downloader (fast del 1)
  }
}
