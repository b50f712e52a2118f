/*
 * Carries the 32-bit SDO abort code a node returned. Message maps a few codes to text and shows
 * any other as eight hex digits with a trailing h, so 0x12345678 gives 12345678h.
 */
using System;

namespace LowLevel
{
    public class CANopenException : Exception
    {
        /// <summary>
        /// Assembled by CANopen from reply bytes 4 to 7, lowest byte first.
        /// </summary>
        public readonly int AbortCode;

        public CANopenException(int abortCode)
        {
            this.AbortCode = abortCode;
        }

        public override string Message
        {
            get
            {
                switch (this.AbortCode)
                {
                    case 0x05040000: return "SDO protocol timed out.";
                    case 0x05040003: return "Invalid sequence number (block mode only).";
                    case 0x06010002: return "Attempt to write a read only object.";
                    case 0x06020000: return "Object does not exist in the object dictionary.";
                    case 0x06090011: return "Sub-index does not exist.";
                    case 0x060a0023: return "Resource not available: SDO connection.";
                    case 0x08000000: return "General error.";
                    default: return string.Format("{0:X8}h", AbortCode);
                }
            }
        }
    }
}
