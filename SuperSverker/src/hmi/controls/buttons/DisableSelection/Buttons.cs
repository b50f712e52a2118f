/*
 * Image buttons that differ only in the bitmap file name they pass to their base constructor. Five
 * of them derive from DisableSelectionImageButton, and one in a second namespace derives from
 * ConfirmationImageButton.
 */
namespace SuperSverker.hmi.controls.buttons.DisableSelection
{
	public class U_normal_120x55 : DisableSelectionImageButton
	{
		#region Constructors

		public U_normal_120x55()
			: base("U-normal_120x55.bmp") { }

		#endregion
	}

	public class U_parallel_120x55 : DisableSelectionImageButton
	{
		#region Constructors

		public U_parallel_120x55()
			: base("U-parallel_120x55.bmp") { }

		#endregion
	}

	public class U_series_120x55 : DisableSelectionImageButton
	{
		#region Constructors

		public U_series_120x55()
			: base("U-series_120x55.bmp") { }

		#endregion
	}

	public class U4_DC_120x55 : DisableSelectionImageButton
	{
		#region Constructors

		/// <summary>
		/// Passes the U4-AUX bitmap name rather than a name matching the class.
		/// </summary>
		public U4_DC_120x55()
			: base("U4-AUX_120x55.bmp") { }

		#endregion
	}

	public class AC_DC_60x55 : DisableSelectionImageButton
	{
		#region Constructors

		public AC_DC_60x55()
			: base("AC-DC_60x55.bmp") { }

		#endregion
	}
}

namespace SuperSverker.hmi.controls.buttons.Confirmation
{
	public class Create_new_110x50 : ConfirmationImageButton
	{
		#region Constructors

		public Create_new_110x50()
			: base("Create-new_110x50.bmp") { }

		#endregion
	}
}
