/*
 * Defines a selection image button that passes the bitmap file name "IEEE_110x50.bmp" to the
 * SelectionImageButton constructor.
 */
using System.Windows.Forms;

namespace SuperSverker.hmi.controls.buttons.Selection
{
    /// <summary>
    /// IEEE selection button object
    /// </summary>
    public class IEEEButton : SelectionImageButton
    {
        #region Constructors

        public IEEEButton() : base("IEEE_110x50.bmp")
        {
            
        }

        #endregion
    }
}
