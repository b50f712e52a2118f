/*
 * When the static Aware flag is true at handle creation, the control replaces its native window
 * procedure through SetWindowLong so that mouse-wheel messages reach WndProc first. Each whole
 * wheel notch forward becomes a Left key press and each notch back becomes a Right key press, both
 * sent through OnKeyDown, where subclasses such as SpinControl handle them. Every message, wheel
 * or not, is then passed on to the saved previous procedure. When the handle is destroyed, that
 * saved procedure is put back.
 */
using System;
using System.Runtime.InteropServices;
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

		// System constants
		private const int GWL_WNDPROC = -4;
		private const uint WM_LBUTTONUP = 0x0202;
		private const uint WM_MOUSEWHEEL = 0x020A;
		private const uint WM_MBUTTONDOWN = 0x0207;
		private const short WHEEL_DELTA = 120;

		// System Methods
		[DllImport("User32.dll")]
		private static extern IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong);
		[DllImport("User32.dll")]
		private static extern int CallWindowProc(IntPtr lpPrevWndFunc, IntPtr hWnd, uint Msg, uint wParam, int lParam);
		private IntPtr lpPrevWndFunc = IntPtr.Zero;
		private delegate int WindowProc(IntPtr hWnd, uint Msg, uint wParam, int lParam);
		/// <summary>
		/// Holds the delegate whose function pointer Windows calls; without this reference the
		/// garbage collector could reclaim it while the native window still uses the pointer.
		/// </summary>
		private WindowProc newWndFunc;

		/// <summary>
		/// Enables translation of mouse wheel movement into key presses.
		/// </summary>
		public static bool Aware = false;

		protected virtual int WndProc(IntPtr hWnd, uint uMsg, uint wParam, int lParam)
		{
            switch (uMsg)
			{
				case WM_MOUSEWHEEL:
                    // The high word of wParam is read as signed and divided by 120, so a forward
                    // notch gives 1 and a backward one gives -1. Example: a high word of 0xFF88 is
                    // -120, which gives -1 and sends Right; a partial turn of 60 gives 0 and sends
                    // nothing.
                    int delta = GET_WHEEL_DELTA_WPARAM(wParam) / WHEEL_DELTA;
					if (delta > 0)
					{
                        OnKeyDown(new KeyEventArgs(Keys.Left));
					}
					if (delta < 0)
					{
                        OnKeyDown(new KeyEventArgs(Keys.Right));
					}
					break;
			}
			// Forwarding always happens, so the wheel key translation is added on top of normal
			// message handling.
			return CallWindowProc(lpPrevWndFunc, hWnd, uMsg, wParam, lParam);
		}

		/// <summary>
		/// Overridden Hanlde Creator
		/// </summary>
		/// <param name="e"></param>
		protected override void OnHandleCreated(EventArgs e)
		{
			// Aware is read only here, so changing it later has no effect on a window that already
			// exists.
			if(Aware)
			{
				lpPrevWndFunc = SetWindowLong(
					Handle, 
					GWL_WNDPROC, 
					Marshal.GetFunctionPointerForDelegate(newWndFunc = new WindowProc(WndProc)));
			}
			base.OnHandleCreated(e);
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			// The procedure is restored only if this instance subclassed the window; otherwise the
			// pointer is still zero.
			if(lpPrevWndFunc != IntPtr.Zero)
			{
				SetWindowLong(Handle, GWL_WNDPROC, lpPrevWndFunc);
			}
			base.OnHandleDestroyed(e);
		}
		private static ushort HIWORD(uint dwValue)
		{
			return ((ushort)(dwValue >> 16));
		}
        /// <summary>
        /// Casting the unsigned high word to short turns values of 0x8000 and above into negative
        /// deltas.
        /// </summary>
        private static short GET_WHEEL_DELTA_WPARAM(uint wParam)
        {
            return (short)HIWORD(wParam);
        }

	}
}
