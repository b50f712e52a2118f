/*
 * A text box that handles left-button down and up messages itself, capturing the mouse on press
 * and raising Clicked on release, so the text box's usual handling of those clicks never runs.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using SverkerDLL;
using SuperSverker.hmi.tools;

namespace SuperSverker.hmi.controls
{
    public class ClickableTextBox : TextBox
    {
        public delegate void onClick(object sender, EventArgs e);
        /// <summary>
        /// Raised with null event arguments on each left-button release, and null until a handler
        /// subscribes.
        /// </summary>
        public event onClick Clicked = null;

        public ClickableTextBox() : base()
        {
        }

        /// <summary>
        /// Hands WM_LBUTTONDOWN and WM_LBUTTONUP to their handlers; a handled message skips the
        /// text box's own processing.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            bool handled = false;
            if (m.Msg == 0x0201)//WM_LBUTTONDOWN
                WM_LButtonDown_Handler(m.HWnd, (uint)m.Msg, 0, 0, ref handled);
            else if (m.Msg == 0x0202)//WM_LBUTTONUP
                WM_LButtonUp_Handler(m.HWnd, (uint)m.Msg, 0, 0, ref handled);
            if (!handled)
                base.WndProc(ref m);
        }

        public void OnMouseClick(MouseEventArgs e)
        {
            base.OnClick((EventArgs)e);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
        }

        /// <summary>
        /// Builds a single-click MouseEventArgs at the given coordinates and passes it to
        /// OnMouseClick, which raises the base Click event; Clicked is not raised on this path.
        /// </summary>
        public void RaiseMouseClickEvent(MouseButtons button, Point coords)
        {
            MouseEventArgs args = new MouseEventArgs(button, 1, coords.X, coords.Y, 0);
            this.OnMouseClick(args);
        }

        private int WM_LButtonDown_Handler(IntPtr hwnd, uint msg, uint wParam, int lParam, ref bool handled)
        {
            // Capture keeps the release message coming to this box even if the pointer leaves it
            // before release.
            this.Capture = true;
            this.Focus();
            handled = true;
            return 0;
        }

        private int WM_LButtonUp_Handler(IntPtr hwnd, uint msg, uint wParam, int lParam, ref bool handled)
        {
            this.Capture = false;
            if (Clicked != null)
                Clicked(this, null);
            handled = true;
            return 0;
        }
    }
}
