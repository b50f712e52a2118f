using System;
using System.Windows.Forms;
using SuperSverker.hmi.controls;
using ImageContainer;

#if CF_170
using SuperSverker.Compact_Framework;
#endif

namespace SuperSverker.hmi.controls
{
    public class AutoSelectTextBox:BigKeyboardTextBox
    {
        protected override void OnGotFocus(System.EventArgs e)
        {
            base.OnGotFocus(e);
            this.SelectAll();
        }
    }
}
