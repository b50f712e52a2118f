using System;

namespace SverkerDLL
{

	/// <summary>
	/// ESVERKER is tripping something.
	/// </summary>
	public class TripEventArgs: EventArgs
	{

		// trip source: temporal reference
		public double Time;			// expressed in  seconds since start of test

		// trip source: origin 
		public int Source;			// source of the trip: relay number, GRM number, etc.

		/// <summary>
		/// Class constructor.
		/// </summary>
		/// <param name='time'>time of trip</param>
		/// <param name='source'>source of trip</param>
		public TripEventArgs(double time, int source)
		{
			// Time and Source are stored as given; Source is a bare int whose meaning depends on
			// the sender.
			this.Time = time;
			// Source is also public and writable after the event has been raised.
			this.Source = source;
		}
	}
}
