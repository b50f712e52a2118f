namespace SuperSverker.hmi.controls.buttons.DisableSelection
{
	/// <summary>
	/// The option buttons of a sequencer state; each only supplies its bitmap file name.
	/// </summary>
	public class BO_94x38 : DisableSelectionImageButton
	{
		public BO_94x38() : base("BO_94x38.bmp") { }
	}

	public class End_Seq_110x38 : DisableSelectionImageButton
	{
		public End_Seq_110x38() : base("End-Seq_110x38.bmp") { }
	}

	public class End_Timeout_94x38 : DisableSelectionImageButton
	{
		public End_Timeout_94x38() : base("End-Timeout_94x38.bmp") { }
	}

	public class State_right_110x38 : DisableSelectionImageButton
	{
		public State_right_110x38() : base("State-right_110x38.bmp") { }
	}

	public class Stop_On_Trip_110x38 : DisableSelectionImageButton
	{
		public Stop_On_Trip_110x38() : base("Stop-On-Trip_110x38.bmp") { }
	}
}
