using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SuperSverker.hmi.controls.buttons
{
    /// <summary>
    /// Placement of the image in the button.
    /// </summary>
    public enum AlignmentMode
    {
        AM_CENTER
    }

    /// <summary>
    /// Selection button with a disabled look. Selected shows the Down frame; while Enabled is
    /// false it shows the Disabled frame, or with four frames the DownDisabled frame when
    /// selected, and the selection is kept. A release raises button_event, and a tap Click, unless
    /// the state is Disabled or DownDisabled; the listeners set Selected.
    /// </summary>
    public class DisableSelectionImageButton : BaseImageButton
    {
        public delegate void DisableSelectionActionEventHandler(DisableSelectionImageButton sender);

        public event DisableSelectionActionEventHandler button_event;

        private bool m_Selected;
        private int m_Frames;

        /// <summary>
        /// Three frames (Up, Down, Disabled) use UppDownDisabled, four frames (Up, Down, Disabled,
        /// DownDisabled) use UppDownDisabledActivated.
        /// </summary>
        public static ButtonInformation DefaultButtonInformation(int frames)
        {
            ButtonInformation info = new ButtonInformation();
            info.StartState = ButtonState.Up;
            info.StateText = new Dictionary<ButtonState, string>();
            info.StateText.Add(ButtonState.Up, "Inactive");
            info.StateText.Add(ButtonState.Down, "Active");
            info.StateText.Add(ButtonState.Disabled, "Disabled");
            info.Drawer = frames == 4 ? ButtonInformation.UppDownDisabledActivated : ButtonInformation.UppDownDisabled;
            return info;
        }

        public DisableSelectionImageButton(string imageName) : this(imageName, 3)
        {
        }

        /// <summary>
        /// The drawers always centre the image, so AM_CENTER gives the same button as (string).
        /// </summary>
        public DisableSelectionImageButton(string imageName, AlignmentMode alignment) : this(imageName)
        {
        }

        public DisableSelectionImageButton(string imageName, int frames)
        {
            m_Frames = frames;
            Initialize(DefaultButtonInformation(frames), imageName);
            Width = ButtonImage.Width / frames;
            Height = ButtonImage.Height;
        }

        public bool Selected
        {
            get { return m_Selected; }
            set
            {
                m_Selected = value;
                UpdateState();
            }
        }

        /// <summary>
        /// A button set Disabled or DownDisabled is also disabled, so it takes no taps until the
        /// code enables it again.
        /// </summary>
        public ButtonState ButtonState
        {
            get { return State; }
            set
            {
                if (value == ButtonState.Disabled || value == ButtonState.DownDisabled)
                    Enabled = false;
                State = value;
            }
        }

        private void UpdateState()
        {
            if (Enabled)
            {
                State = m_Selected ? ButtonState.Down : ButtonState.Up;
            }
            else
            {
                State = (m_Selected && m_Frames == 4) ? ButtonState.DownDisabled : ButtonState.Disabled;
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            UpdateState();
            base.OnEnabledChanged(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (State != ButtonState.Disabled && State != ButtonState.DownDisabled && button_event != null)
            {
                button_event(this);
            }
        }

        protected override void OnClick(EventArgs e)
        {
            if (State != ButtonState.Disabled && State != ButtonState.DownDisabled)
                base.OnClick(e);
        }
    }
}
