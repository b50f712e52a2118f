/*
 * Measurement ranges for the voltmeter.
*/
namespace SverkerDLL
{
	/// <summary>
	/// The values are explicit and LowLow is 4 though it is the lowest range, so the numbers do not
	/// follow range size.
	/// </summary>
	public enum VamRange
	{
		/// <summary>
		/// Auto is 0, so a default VamRange selects automatic ranging.
		/// </summary>
		Auto = 0,		// the command DA activates (flag = 1) if overflow or resets (flag = 0) if underflow
		Low = 1,		// low range: 0.5V < V < 1.0V
		Middle = 2,		// middle range: 1.0V < V < 6.4V
		High = 3,		// high range: 6.4V < V < 64V
		/// <summary>
		/// LowLow was added after High, so comparing ranges by their number gives the wrong order.
		/// </summary>
		LowLow = 4, 		// low range: 0V << V << 0.5V
		// The same values under the names the meter screens use (R1 to R4 are 1-9V, 9-90V,
		// 90-900V and 0-1V).
		AUTO = Auto, VaRangeAutomatic = Auto, LOW = Low, MIDDLE = Middle, HIGH = High,
		LOW_LOW = LowLow, R1 = Low, R2 = Middle, R3 = High, R4 = LowLow
	};
}
