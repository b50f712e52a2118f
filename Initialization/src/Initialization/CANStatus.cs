/*
 * Bit flags for the CAN scan result. Each nonzero value is a distinct power of two, so results are
 * ORed together and tested with masks.
 */
namespace Initialization
{
	// --- CLASS CANSTATUS ---

	public class CANStatus 
	{
		public const int OK = 0;
		
		public const int NO_APPLICATION = 1;
			
		public const int BUS_ERROR = 2;

		public const int BOARD_UNAVAILABLE = 4;
		
		public const int IO_BOARD_UNAVAILABLE = 8;
		
		public const int NO_APPLICATION_IO = 16;
		
		public const int NO_BOARD_AVAILABLE = 32;
			
		public const int NO_GEN_BOARD_AVAILABLE = 64;

		public const int ADDRESS_ERROR = 128;		
	}
}
