/*
 * Image button with two states, used as a tab. It starts up (inactive), and Selected maps true to
 * down (active). Clicks raise button_event only while the button is enabled.
 */
using System;
using System.Collections.Generic;

namespace SuperSverker.hmi.controls.buttons
{
    public class TabImageButton : BaseImageButton
    {
        /// <summary>
        /// Default button information for a tab button
        /// </summary>
        public static ButtonInformation DefaultButtonInformation()
        {
            ButtonInformation info = new ButtonInformation();
            info.StartState = ButtonState.Up; // Start in inactive state
            info.StateText = new Dictionary<ButtonState, string>();
            info.StateText.Add(ButtonState.Up, "Inactive");
            info.StateText.Add(ButtonState.Down, "Active");
            info.Drawer = ButtonInformation.UppDown; // Use "UpDown" animator
            return info;
        }

        public bool Selected
        {
            get{return State == ButtonState.Down;}
            set{State = value?ButtonState.Down:ButtonState.Up;}
        }

        public TabImageButton(string imageName) : this(imageName, true) { }
        public TabImageButton(string imageName, bool enabled)
        {
            Initialize(DefaultButtonInformation(), imageName);
            this.Enabled = enabled;
            Width = ButtonImage.Width / 2; // Image is segmented
            Height = ButtonImage.Height;
        }

        /// <summary>
        /// The empty delegate keeps the event non-null, so raising it needs no null check.
        /// </summary>
        public event Action<TabImageButton> button_event = delegate { };
        protected override void OnClick(EventArgs e)
        {
            // The base click handling runs first. Subscribers hear of the click only while the
            // button is enabled.
            base.OnClick(e);
            if (Enabled)
            {
                button_event(this);
            }
        }
    }
}
