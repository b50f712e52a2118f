namespace SuperSverker.hmi.applications
{
	/// <summary>
	/// Instance numbers of the generators in their error reports, as ErrorWarningStrings names
	/// them.
	/// </summary>
	public static class NodeSelection
	{
		public enum Inst { I1 = 1, I2 = 2, I3 = 3, U1 = 4, U2 = 5, U3 = 6, U4 = 7, IO = 9 }
	}
}
