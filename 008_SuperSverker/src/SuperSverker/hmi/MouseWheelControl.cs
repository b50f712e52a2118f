using System.Windows.Forms;

namespace SuperSverker.hmi
{
	/// <summary>
	/// Summary description for MouseWheelControl.
	/// </summary>
	public class MouseWheelControl : Control
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public MouseWheelControl()
		{
		}

		/// <summary>
		/// Enables translation of mouse wheel movement into key presses.
		/// </summary>
		public static bool Aware = false;

		/// <summary>
		/// A wheel turn away from the user is a Left key, towards the user a Right key.
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			if (Aware)
			{
				if (e.Delta > 0)
				{
					OnKeyDown(new KeyEventArgs(Keys.Left));
				}
				if (e.Delta < 0)
				{
					OnKeyDown(new KeyEventArgs(Keys.Right));
				}
			}
			base.OnMouseWheel(e);
		}
	}
}
