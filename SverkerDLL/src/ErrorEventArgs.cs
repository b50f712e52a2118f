using System;
namespace SverkerDLL
{
	/// <summary>
	/// Details of HAL error event.
	/// </summary>
	public class ErrorEventArgs: EventArgs
	{

		/// <summary>
		/// All five fields are plain ints with no enum behind them, so their meaning is set by the
		/// back-end that raises Error.
		/// </summary>
		public int Type;
		public int Instance;
		public int Cause;
		public int Severity;
		public int ErrorCode;

		/// <summary>
		/// Initializes a new instance of the ErrorEventArgs class.
		/// </summary>
		/// <param name='type'>Error type</param>
		/// <param name='instance'>Error instance</param>
		/// <param name='cause'>Error cause</param>
		/// <param name='severity'>Severity</param>
		/// <param name='errorCode'>Numeric error code</param>
		public ErrorEventArgs(int type, int instance, int cause, int severity, int errorCode)
		{
			// Values are copied unchecked; range checks on severity or code fall to the
			// subscriber.
			Type = type;
			Instance = instance;
			Cause = cause;
			Severity = severity;
			ErrorCode = errorCode;
		}
	}
}
