namespace BulkParser
{
	/// <summary>
	/// The shown code only ever assigns Integer if a caller passes it to SetValue.
	/// </summary>
	public enum elementType
	{
		QuotedString	= 0,
		UnQuotedString	= 1,
		Integer			= 2

	}
}
