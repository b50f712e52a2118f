/*
 * Three button variants built on ImageButton, each using the frame index as its state.
 * StateImageButton steps to the next frame on each click, wraps to frame 0 past the last, and
 * turns off press and release effects. SelectableAndDisableableImageButton toggles between frames
 * 0 and 1. DisableableStateImageButton advances by clicking only as far as its second-to-last
 * frame. Both of these show frame 0 when enabled and the last frame when disabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ImageContainer
{
    public class StateImageButton : ImageButton, ISupportInitialize
    {
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ((ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // StateImageButton
            // 
            BackColor = SystemColors.Control;
            this.Click += StateImageButton_Click;
            ((ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        public StateImageButton()
        {
            InitializeComponent();
        }

        private int StateCount { get { return ImageCount; } }

        public int CurrentState {
            get { return ButtonImageIx; }
            set {
                // A value at or past the frame count selects frame 0; with no frames the value is
                // ignored.
                ButtonImageIx = value;
            }
        }

        void ISupportInitialize.BeginInit() { }

        void ISupportInitialize.EndInit()
        {
            InitButtonImages();
        }

        private void StateImageButton_Click(object sender, EventArgs e)
        {
            OnMouseClick();
        }

        protected virtual void OnMouseClick()
        {
            // Wraps round through ButtonImageIx: with 3 frames, clicks cycle 0, 1, 2, 0.
            ButtonImageIx += 1;
        }

        /// <summary>
        /// Empty, so pressing and releasing leave the shown frame alone; only clicks and Enabled
        /// changes move it.
        /// </summary>
        protected override void MousePress() {

        }

        protected override void MouseRelease()
        {

        }
    }

    public class SelectableAndDisableableImageButton : StateImageButton, ISupportInitialize
    {
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        private List<SelectableAndDisableableImageButton> _gangedButtons;

        private void InitializeComponent()
        {
            ((ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // SelectableAndDisableableImageButton
            // 
            this.EnabledChanged += DisableableStateImageButton_EnabledChanged;
            ((ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        public SelectableAndDisableableImageButton()
        {
            _gangedButtons = new List<SelectableAndDisableableImageButton>();
            InitializeComponent();
        }

        void ISupportInitialize.BeginInit() { }

        void ISupportInitialize.EndInit()
        {
            InitButtonImages();
        }

        private void StateImageButton_Click(object sender, EventArgs e)
        {
            if (Enabled)
            { }
        }

        /// <summary>
        /// Reached through the Click handler that StateImageButton attaches; this override replaces
        /// stepping with a toggle.
        /// </summary>
        protected override void OnMouseClick()
        {
            ButtonImageIx = ButtonImageIx == 0 ? 1 : 0;
        }

        private void DisableableStateImageButton_EnabledChanged(object sender, EventArgs e)
        {
            // Subscribed after ImageButton's enabled handler, so this choice runs last and stands;
            // with 4 frames a disabled button shows frame 3.
            if (Enabled) ButtonImageIx = 0;
            else ButtonImageIx = ImageCount - 1;
        }
    }


    public class DisableableStateImageButton : StateImageButton, ISupportInitialize
    {
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ((ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // DisableableStateImageButton
            // 
            BackColor = SystemColors.Control;
            this.Click += StateImageButton_Click;
            this.EnabledChanged += DisableableStateImageButton_EnabledChanged;
            ((ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        public DisableableStateImageButton()
        {
            InitializeComponent();
        }

        void ISupportInitialize.BeginInit() { }

        void ISupportInitialize.EndInit()
        {
            InitButtonImages();
        }

        private void StateImageButton_Click(object sender, EventArgs e)
        {
            // Clicks stop at the second-to-last frame, keeping the last one for the disabled look:
            // with 4 frames, clicks go 0, 1, 2 and then stay at 2.
            if (ButtonImageIx < ImageCount - 2)
            {
                if(Enabled) ButtonImageIx += 1;
            }
        }

        /// <summary>
        /// Empty, so the Click handler attached by StateImageButton does nothing here and this
        /// class's own handler does the stepping.
        /// </summary>
        protected override void OnMouseClick()
        {
        }

        private void DisableableStateImageButton_EnabledChanged(object sender, EventArgs e)
        {
            // With no frames ButtonImageIx ignores the value, so an ImageCount - 1 of -1 has no
            // effect.
            if (Enabled) ButtonImageIx = 0;
            else ButtonImageIx = ImageCount - 1;
        }
    }
}
