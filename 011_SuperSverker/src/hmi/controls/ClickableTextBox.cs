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
        public event onClick Clicked = null;

        public ClickableTextBox() : base()
        {
            WndProcHooker.HookWndProc(this, new WndProcHooker.WndProcCallback(WM_LButtonDown_Handler), 0x0201);//WM_LBUTTONDOWN
            WndProcHooker.HookWndProc(this, new WndProcHooker.WndProcCallback(WM_LButtonUp_Handler), 0x0202);//WM_LBUTTONUP
        }

        private int WM_Notify_Handler(IntPtr hwnd, uint msg, uint wParam, int lParam, ref bool handled)
        {
            Win32.NMHDR hdr = new Win32.NMHDR();
            Marshal.PtrToStructure(new IntPtr(lParam), hdr);

            switch (hdr.code)
            {
                case 0x201://WM_Mouse buttondown
                case 0x202://WM_Mouse buttonup
                    //Get the mouse pos
                    Point pt = Win32.LParamToPoint((int)Win32.GetMessagePos());
                    pt = PointToClient(pt);
                    RaiseMouseClickEvent(MouseButtons.Left, pt);
                    break;
                default:
                    break;
            }

            return 0;
        }

        public void OnMouseClick(MouseEventArgs e)
        {
            base.OnClick((EventArgs)e);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
        }

        public void RaiseMouseClickEvent(MouseButtons button, Point coords)
        {
            MouseEventArgs args = new MouseEventArgs(button, 1, coords.X, coords.Y, 0);
            this.OnMouseClick(args);
        }

        private int WM_LButtonDown_Handler(IntPtr hwnd, uint msg, uint wParam, int lParam, ref bool handled)
        {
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
