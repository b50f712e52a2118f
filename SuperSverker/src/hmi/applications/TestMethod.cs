namespace SuperSverker.hmi.applications
{
	/// <summary>
	/// Positions of the test methods in ImpedanceViewModel.TestMethodIndex, in the order of
	/// testMethodNames (If, Uf, Zs).
	/// </summary>
	public enum TestMethod { CONST_CURRENT, CONST_VOLTAGE, CONST_SOURCE_Z }
}
