/*
 * Button drawers that cut one frame out of an image laid out as three equal frames side by side,
 * choosing the frame from the button state. UppDownDisabledDrawer uses frame 0 for Up, 1 for Down
 * and 2 for Disabled. UppDownOffTimeDrawer uses frame 2 for OffPlusTime and draws nothing when
 * Disabled. DrawContent slices the button content in the same way, using the frame size that the
 * content reports. ButtonInformation holds shared drawer instances together with a button's start
 * state, its text for each state and its drawer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace SuperSverker.hmi.controls.buttons
{
    public class UppDownDisabledDrawer : IButtonDrawer
    {
        #region IButtonDrawer Members

        public int GetNumberOfStates
        {
            get { return 3; }
        }

        /// <summary>
        /// The frame is centred: for a 222 by 54 image in a 100 by 60 button, the frame is 74 wide
        /// and is drawn at (13, 3); Down reads from source x 74 and Disabled from 148.
        /// </summary>
        public void DrawButton(int width, int height, Image buttonImage, ButtonState state, Graphics g)
        {
            // Centre image
            int x = (width - buttonImage.Width / 3) / 2;
            int y = (height - buttonImage.Height) / 2;

            ImageAttributes attr = new ImageAttributes();
            Rectangle dest;

            // Any state other than these three draws nothing.
            switch (state)
            {
                case ButtonState.Up:
                    dest = new Rectangle(x, y, buttonImage.Width / 3, buttonImage.Height);
                    g.DrawImage(buttonImage, dest,
                        0, // Start x
                        0, // Start y
                        buttonImage.Width / 3, // Width
                        buttonImage.Height, // height
                        GraphicsUnit.Pixel, attr);
                    break;
                case ButtonState.Down:
                    dest = new Rectangle(x, y, buttonImage.Width / 3, buttonImage.Height);
                    g.DrawImage(buttonImage, dest,
                        buttonImage.Width / 3, // Start x
                        0, // Start y
                        buttonImage.Width / 3, // Width
                        buttonImage.Height, // height
                        GraphicsUnit.Pixel, attr);
                    break;
                case ButtonState.Disabled:
                    dest = new Rectangle(x, y, buttonImage.Width / 3, buttonImage.Height);
                    // The start is 2 * W / 3 with the multiply done first, so for a width of 224
                    // it is 149, while each frame is 74 wide.
                    g.DrawImage(buttonImage, dest,
                        2 * buttonImage.Width / 3, // Start x
                        0, // Start y
                        buttonImage.Width / 3, // Width
                        buttonImage.Height, // height
                        GraphicsUnit.Pixel, attr);
                    break;
            }
        }

        /// <summary>
        /// Content is drawn at its own Location at the size from content.Size, not centred; the
        /// source x is the frame index times s.Width.
        /// </summary>
        public void DrawContent(int width, int height, IButtonContent content, ButtonState state, Graphics g)
        {
            ImageAttributes attr = new ImageAttributes();
            Size s = content.Size(width, height, this);
            Rectangle dest = new Rectangle(content.Location.X, content.Location.Y, s.Width, s.Height);

            switch (state)
            {
                case ButtonState.Up:
                    content.DrawContent(g, dest,
                        0, // Start x
                        0, // Start y
                        s.Width, // Width
                        s.Height, // height
                        GraphicsUnit.Pixel, attr);
                    break;
                case ButtonState.Down:
                    content.DrawContent(g, dest,
                        s.Width, // Start x
                        0, // Start y
                        s.Width, // Width
                        s.Height, // height
                        GraphicsUnit.Pixel, attr);
                    break;
                case ButtonState.Disabled:
                    content.DrawContent(g, dest,
                        2 * s.Width, // Start x
                        0, // Start y
                        s.Width, // Width
                        s.Height, // height
                        GraphicsUnit.Pixel, attr);
                    break;
            }
        }

        #endregion
    }
    
    // Helper class to define additional button information
    public class ButtonInformation
    {
        // Used to store button drawer for the various types of buttons
        public static IButtonDrawer UppDown = new UppDownDrawer();
        /// <summary>
        /// The drawers shown here have no fields, so one static instance of each can serve every
        /// button.
        /// </summary>
        public static IButtonDrawer UppDownDisabled = new UppDownDisabledDrawer();
        public static IButtonDrawer UppDownDisabledActivated = new UppDownDisabledActivatedDrawer();
        public static IButtonDrawer UppDownOffTime = new UppDownOffTimeDrawer();

        /// <summary>
        /// The state the button is drawn in at first.
        /// </summary>
        public ButtonState StartState { get; set; }
        /// <summary>
        /// Text for each state; a state missing from the dictionary has no entry to look up.
        /// </summary>
        public Dictionary<ButtonState, String> StateText { get; set; }
        public IButtonDrawer Drawer{ get; set; }
    }

    /// <summary>
    /// Same three-frame layout as UppDownDisabledDrawer, but the third frame belongs to OffPlusTime
    /// instead of Disabled.
    /// </summary>
    public class UppDownOffTimeDrawer : IButtonDrawer
    {
        #region IButtonDrawer Members

        public int GetNumberOfStates
        {
            get { return 3; }
        }

        public void DrawButton(int width, int height, Image buttonImage, ButtonState state, Graphics g)
        {
            // Centre image
            int x = (width - buttonImage.Width / GetNumberOfStates) / 2;
            int y = (height - buttonImage.Height) / 2;

            ImageAttributes attr = new ImageAttributes();
            // The target rectangle is the same for every state, so it is computed once before the
            // switch.
            Rectangle dest = new Rectangle(x, y, buttonImage.Width / GetNumberOfStates, buttonImage.Height);

            switch (state)
            {
                case ButtonState.Up:
                    g.DrawImage(buttonImage, dest,
                        0, // Start x
                        0, // Start y
                        buttonImage.Width / GetNumberOfStates, // Width
                        buttonImage.Height, // height
                        GraphicsUnit.Pixel, attr);
                    break;
                case ButtonState.Down:
                    g.DrawImage(buttonImage, dest,
                        buttonImage.Width / GetNumberOfStates, // Start x
                        0, // Start y
                        buttonImage.Width / GetNumberOfStates, // Width
                        buttonImage.Height, // height
                        GraphicsUnit.Pixel, attr);
                    break;
                case ButtonState.OffPlusTime:
                    g.DrawImage(buttonImage, dest,
                        2*buttonImage.Width / GetNumberOfStates, // Start x
                        0, // Start y
                        buttonImage.Width / GetNumberOfStates, // Width
                        buttonImage.Height, // height
                        GraphicsUnit.Pixel, attr);
                    break;
                // Disabled draws no image at all, so in that state the button shows no image from
                // this drawer.
                case ButtonState.Disabled:
                    break;
            }
        }

        public void DrawContent(int width, int height, IButtonContent content, ButtonState state, Graphics g)
        {
            ImageAttributes attr = new ImageAttributes();
            Size s = content.Size(width, height, this);
            Rectangle dest = new Rectangle(content.Location.X, content.Location.Y, s.Width, s.Height);

            switch (state)
            {
                case ButtonState.Up:
                    content.DrawContent(g, dest,
                        0, // Start x
                        0, // Start y
                        s.Width, // Width
                        s.Height, // height
                        GraphicsUnit.Pixel, attr);
                    break;
                case ButtonState.Down:
                    content.DrawContent(g, dest,
                        s.Width, // Start x
                        0, // Start y
                        s.Width, // Width
                        s.Height, // height
                        GraphicsUnit.Pixel, attr);
                    break;
                case ButtonState.OffPlusTime:
                    content.DrawContent(g, dest,
                        2 * s.Width, // Start x
                        0, // Start y
                        s.Width, // Width
                        s.Height, // height
                        GraphicsUnit.Pixel, attr);
                    break;
                // Content is also left undrawn when Disabled, which matches DrawButton.
                case ButtonState.Disabled:
                    break;
            }
        }

        #endregion
    }

}
