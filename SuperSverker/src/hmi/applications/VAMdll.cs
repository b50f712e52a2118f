namespace SuperSverker.hmi.applications
{
	/// <summary>
	/// Codes of the generators' error and warning reports (ErrorEventArgs), as the impedance
	/// application reads them. Severity 0 clears, 2 warns and 4 fails, and cause 13 is a distorted
	/// waveform, as BaseSession and ErrorWarningStrings read the same reports. The other numbers
	/// are not given by this code: they are set apart from everything a board sends.
	/// </summary>
	public static class VAMdll
	{
		public enum VAM_CL_SELF_TEST_STATUS { PASS = 0, WARNING = 2, FAIL = 4 }

		public enum VAM_CL_Errors { VAM_CL_ERROR_NONE = 0, VAM_IF_ERROR = -1 }

		public enum VAM_CL_Cmd { VAM_CL_WARNING_CAUSE = -1 }

		public enum VAM_CL_Warning_Cause { VAM_CL_WARNING_EXCEEDED_TIMEOUT = -1 }

		public enum VAM_WARNING_CAUSE { VAM_WARNING_WAVEFORM_DISTORTION = 13 }
	}
}
