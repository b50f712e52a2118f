namespace BulkParser
{
	/// <summary>
	/// BulkParser itself never assigns Integer; only a caller passing it to SetValue does.
	/// </summary>
	public enum elementType
	{
		QuotedString	= 0,
		UnQuotedString	= 1,
		Integer			= 2

	}
}
