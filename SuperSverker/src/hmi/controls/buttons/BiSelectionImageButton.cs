using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Languages;
using ImageContainer;

#if CF_170
using SuperSverker.Compact_Framework;
#endif


namespace SuperSverker.hmi.controls.buttons
{
    /// <summary>
    /// This is a button which behaves similarly to a radio button group. 
    /// When a button is selected the other will be de-selected. 
    /// The button will also draw different images depending on if it is selected or not
    /// </summary>
    public class BiSelectionImageButton : BaseImageButton
    {
        private bool isLinked; // indicate that BI is linked to other BI with AND
        private bool isActive; // indicate that BI is active
        private bool isTripp; // indicate that BI is linked to other BI with OR

        private bool show_active_state;

        private int TimingMode_BI;
        private bool ExpertModeEnabled;

        public bool IsLinked
        {            
            set
            {
                isLinked = value;
                UpdateContent();
            }
            get
            {
                return isLinked;
            }
        }

        public bool IsTripp
        {
            set
            {
                isTripp = value;
                UpdateContent();
            }
            get
            {
                return isTripp;
            }
        }

        public bool IsActive
        {
            set
            {
                isActive = value;
                UpdateContent();
            }
            get
            {
                return isActive;
            }
        }

        private void UpdateContent()
        {
            if (TimingMode_BI == 0 && !show_active_state)
            {   // Normal Mode
                Refresh();
                return;
            }

            if (TimingMode_BI == 0 && ExpertModeEnabled)
            { // ExpertMode
                if (!isActive)
                {   // Not active => no logical
                    Contents.Remove("BI_OR");
                    Contents.Remove("BI_AND");
                }
                else if (isLinked)
                { // is linked with AND
                    Contents.Remove("BI_OR");
                    if (show_active_state && !Contents.ContainsKey("BI_AND"))
                    {
                        Contents.Add("BI_AND", new ImageContent("BI-&.bmp", new Point(70, 70)));
                    }
                }
                else
                { // linked with OR
                    Contents.Remove("BI_AND");
                    if (show_active_state && !Contents.ContainsKey("BI_OR"))
                    {
                        Contents.Add("BI_OR", new ImageContent("BI-or.bmp", new Point(70, 70)));
                    }
                }
            }
            else if (TimingMode_BI != 0)
            { // Not NormalMode

                if (!isActive)
                {   // Not active => no logical
                    Contents.Remove("BI_OR");
                    Contents.Remove("BI_AND");                    
                    Contents.Remove("BI_TIME");
                }
                else
                {
                    if (!Contents.ContainsKey("BI_TIME"))
                    {
                        Contents.Add("BI_TIME", new ImageContent("BI_Event_20x40.bmp", new Point(73, 20)));
                    }

                    if (isLinked)
                    { // is linked with AND
                        Contents.Remove("BI_OR");
                        if (show_active_state && !Contents.ContainsKey("BI_AND"))
                        {
                            Contents.Add("BI_AND", new ImageContent("BI-&.bmp", new Point(70, 70)));
                        }
                    }
                    else if (isTripp)
                    { // linked with OR
                        Contents.Remove("BI_AND");
                        if (show_active_state && !Contents.ContainsKey("BI_OR"))
                        {
                            Contents.Add("BI_OR", new ImageContent("BI-or.bmp", new Point(70, 70)));
                        }
                    }
                    else
                    {
                        Contents.Remove("BI_OR");
                        Contents.Remove("BI_AND");
                    }
                } 
            }

            if (TimingMode_BI == 2)
            { //EventTimingTripp

                if (isActive)
                {   // Inactive drives
                    Contents.Remove("BI_OFF");

                    if (!Contents.ContainsKey("BI_ON"))
                    {
                        Contents.Add("BI_ON", new ImageContent("BI-on.bmp", new Point(20, 70)));
                    }
                }
                else
                {   // Active drives
                    Contents.Remove("BI_ON");
                    if (!Contents.ContainsKey("BI_OFF"))
                    {
                        Contents.Add("BI_OFF", new ImageContent("BI-off.bmp", new Point(20, 70)));
                    }
                }
            }
            else
            {

                if (isActive)
                {   // Active 
                    Contents.Remove("BI_OFF");

                    if (!Contents.ContainsKey("BI_ON"))
                    {
                        Contents.Add("BI_ON", new ImageContent("BI-on.bmp", new Point(20, 70)));
                    }
                }
                else
                {   // Not active
                    Contents.Remove("BI_ON");
                    if (!Contents.ContainsKey("BI_OFF"))
                    {
                        Contents.Add("BI_OFF", new ImageContent("BI-off.bmp", new Point(20, 70)));
                    }
                }
            }

            Refresh();
        }

        public BinaryInputType Type
        { get; private set; }

        /// <summary>
        /// Callback for button selection 
        /// </summary>
        /// <param name="sender"></param>
        public delegate void BiSelectionActionEventHandler(BiSelectionImageButton sender, BinaryInputType type);
        public event BiSelectionActionEventHandler button_event;

        public Action<BiSelectionImageButton> and_action;

        public static ButtonInformation DefaultButtonInformation()
        {
            ButtonInformation bi = new ButtonInformation();
            bi.StartState = ButtonState.Up;
            bi.StateText = new Dictionary<ButtonState, string> { { ButtonState.Up, "Inactive" }, { ButtonState.Down, "Active" } };
            bi.Drawer = ButtonInformation.UppDown;

            return bi;
        }

        public bool Selected
        {
            get
            {
                return (State == ButtonState.Down);
            }
            set
            {
                State = value ? ButtonState.Down : ButtonState.Up;
            }
        }

        public BiSelectionImageButton(BinaryInputType type, string imageName, bool show_active_state, int timingMode_BI, bool expertModeEnabled)
        {
            this.ExpertModeEnabled = expertModeEnabled;
            this.TimingMode_BI = timingMode_BI;
            this.show_active_state = show_active_state;
            Initialize(DefaultButtonInformation(), imageName);
            this.Type = type;


            UpdateContent();
        }

        /// <summary>
        /// Invoked when the user selects this button.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (button_event != null)
            {
                if (Selected && and_action != null)
                {
                    and_action(this);
                }
                // notify class holding buttons to change
                button_event(this, Type);
            }
        }
    }
}
