/*
 * Defines a selection image button that passes the bitmap file name "IEC_110x50.bmp" to the
 * SelectionImageButton constructor.
 */
using System.Windows.Forms;

namespace SuperSverker.hmi.controls.buttons.Selection
{
    /// <summary>
    /// IEC selection button object
    /// </summary>
    public class IECButton : SelectionImageButton
    {
        #region Constructors

        public IECButton() : base("IEC_110x50.bmp")
        {
            
        }

        #endregion
    }
}
