/*
 * Exception type with no members of its own; CanSdkException derives from it.
 */
using System;

namespace LowLevel
{
	public class CANException : Exception
	{
		public CANException() { }
	}
}
