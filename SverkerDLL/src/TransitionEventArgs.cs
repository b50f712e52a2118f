using System;

namespace SverkerDLL
{
	/// <summary>
	/// Details of WS transition occurring on generators.
	/// </summary>
	public class TransitionEventArgs: EventArgs
	{
		/// <summary>
		/// Both fields are public and writable, so any subscriber can change the values later
		/// handlers see.
		/// </summary>
		public double Time;		// expressed relatively to the start of the test
		public int State;		// destination state of the transition

		/// <summary>
		/// TransitionEventArgs constructor.
		/// </summary>
		/// <param name="time">transition time</param>
		/// <param name="state">destination state of the transition</param>
		public TransitionEventArgs( double time, int state )
		{
			// The constructor stores the values unchecked; a negative time or an unknown state
			// number passes through.
			this.Time = time;
			this.State = state;
		}
	}
}
