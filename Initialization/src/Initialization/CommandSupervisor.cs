namespace Initialization
{
	/// <summary>
	/// Results of the CAN enumeration that Session compares with DeviceEnumerator.CANSTATUS: NULL
	/// is no error, the others are the CANStatus bits they name.
	/// </summary>
	public class CommandSupervisor
	{
		public enum CommandError : uint
		{
			NULL = CANStatus.OK,
			NO_APP_DEVICE = CANStatus.NO_APPLICATION,
			MANY_APP_DEVICES = CANStatus.NO_APPLICATION_IO,
			NO_BOARD_DEVICE = CANStatus.BOARD_UNAVAILABLE,
			MANY_BOARD_DEVICES = CANStatus.NO_GEN_BOARD_AVAILABLE,
			ADDRESSING_CONFLICT = CANStatus.ADDRESS_ERROR,
			INVALID_ADDRESS = CANStatus.ADDRESS_ERROR,
			EMPTY_ENUMERATION = CANStatus.NO_BOARD_AVAILABLE,
		}
	}
}
