namespace SverkerDLL
{
	/// <summary>
	/// HAL interface for tolken exchange at system settings level.
	/// </summary>
	public interface ISystemSettings
	{
		// request warning message boxes configuration
		// 0 = show all message boxes
		// 1 = hide localhost warning message box
		// 2 = hide remote warning message box
		// 3 = hide both localhost and remote warning message boxes
		uint HideWarningMsgBoxes { get; }
	}
}
