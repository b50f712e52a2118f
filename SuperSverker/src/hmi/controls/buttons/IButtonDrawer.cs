/*
 * Defines how buttons are painted. An IButtonDrawer draws the button image and then its
 * IButtonContent for a given width, height and ButtonState, and reports how many states it
 * supports. The content sizes itself against the drawer and draws from a source region into a
 * destination rectangle.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SuperSverker.hmi.controls.buttons
{
    public interface IButtonDrawer
    {
        int GetNumberOfStates { get; }
        void DrawButton(int width, int height, Image buttonImage, ButtonState state, Graphics g);
        void DrawContent(int width, int height, IButtonContent content, ButtonState state, Graphics g);
    }

    /// <summary>
    /// Values run from 0 to 4, so a state can serve as an int index.
    /// </summary>
    public enum ButtonState : int
    {
        Up = 0,
        Down = 1,
        Disabled = 2,
        OffPlusTime = 3,
        DownDisabled = 4
    }

    public interface IButtonContent
    {
        Size Size(int width, int height, IButtonDrawer drawer);
        Point Location { get; }
        void DrawContent(Graphics g, Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight,
            GraphicsUnit srcUnit, System.Drawing.Imaging.ImageAttributes imageAttr);
    }
}
