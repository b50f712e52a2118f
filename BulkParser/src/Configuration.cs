namespace BulkParser
{
	/// <summary>
	/// BulkParser only checks for Append. Every other value behaves as reading.
	/// </summary>
	public enum AccessMode
	{
		Read				= 0,
		Append				= 1,
		Update				= 2,
		UpdateAndAppend		= 3
	}
	public interface Configuration
	{
		AccessMode ExDirection {get;set;}
		bool ExceptionOnConversionError {get;set;}
	}
}
