/*
 * Turns on multi-line text for a WinForms Button. It reads the button's window style with
 * GetWindowLong from coredll and writes it back with the BS_MULTILINE bit added.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace SuperSverker.hmi.tools
{
    //normally comctl32.dll is used - not work in CE, use coredll
    public class MultiLineButton
    {
        private const int BS_MULTILINE = 0x2000;
        private const int GWL_STYLE = -16;
        [DllImport("coredll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        [DllImport("coredll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);


        public static void MakeButtonMultiline(System.Windows.Forms.Button b)
        {
            // Reading Handle creates the native window if it does not exist yet, so the style
            // change applies to a real window.
            IntPtr iptr = b.Handle;
            
            int st=GetWindowLong(iptr,GWL_STYLE);
            SetWindowLong(iptr, GWL_STYLE, st | (BS_MULTILINE));
        }
    }
}
