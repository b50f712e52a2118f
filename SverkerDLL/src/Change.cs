namespace SverkerDLL
{
	/// <summary>
	/// Recognized state change (gives meaning to generic bi value change).
	/// </summary>
	public enum Change {
		/// <summary>
		/// The explicit values make Any equal to Close OR Open as bit flags (1 | 2 = 3), so
		/// renumbering breaks that relation.
		/// </summary>
		None = 0,	// state not changed
		Close = 1,	// open to close
		Open = 2,	// close to open
		Any = 3,	// close or open
		// The same values under the names the screens and sessions use.
		NONE = None, No = None, NOCHANGE = None, Off = None,
		CLOSE = Close, OPEN = Open,
		ANY = Any, BOTH = Any, Both = Any, Toggle = Any, Change = Any
	};
}
