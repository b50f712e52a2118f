/*
 * Shows four binary inputs side by side, each as a 110x110 confirmation button above two 120x55
 * panels: the upper one for voltage or contact, the lower one for NO, NC or change. Every paint
 * empties and refills those panels, and updates the overlay images on each button, from the setup
 * wrapper passed to the constructor. When that wrapper carries a global registry key, a second
 * wrapper built from its global setup decides the working mode and the voltage or contact button.
 * Clicking an input button hands the local wrapper, the input, the expert flag and the timing mode
 * to the caller's callback. The two bottom buttons set the parent form's DialogResult and close
 * it.
 */
using ImageContainer;
using SuperSverker.hmi.controls.buttons;
using SuperSverker.hmi.controls.buttons.Confirmation;
using SuperSverker.logic;
using SverkerDLL;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ButtonState = SuperSverker.hmi.controls.buttons.ButtonState;

namespace SuperSverker.hmi.tools.Bi
{
    public class BiOverviewUi : UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Each input button sits at the top of its column; the matching Mode and Type panels are
        /// emptied and refilled in UpdateInputStatus on every paint.
        /// </summary>
        private Overview_BI_1_110x110 Bi1;
        private Panel panelBi1;
        private Panel panelBi1Bg;
        private Panel panelBi1Mode;
        private Panel panelBi1Type;
        private Panel panelBi2Bg;
        private Panel panelBi2;
        private Overview_BI_2_110x110 Bi2;
        private Panel panelBi2Mode;
        private Panel panelBi2Type;
        private Panel panelBi3Bg;
        private Panel panelBi3;
        private Overview_BI_3_110x110 Bi3;
        private Panel panelBi3Mode;
        private Panel panelBi3Type;
        private Panel panelBi4Bg;
        private Panel panelBi4;
        private Overview_BI_4_110x110 Bi4;
        private Panel panelBi4Mode;
        private Panel panelBi4Type;
        private ImageContainer.ImageButton buttonCancel;
        private ImageContainer.ImageButton buttonSaveAndExit;
        /// <summary>
        /// Local setup passed to the constructor; every per-input query (IsOn, IsTripp, IsNoActive
        /// and the others) reads this wrapper, and the click handlers pass it on.
        /// </summary>
        private BiSetupWrapper m_BiSetupWrapper;
        /// <summary>
        /// Non-null only when the local wrapper's global_reg_key is not empty; when set, it takes
        /// over the working mode and the voltage or contact choice, and the mode button is shown
        /// disabled.
        /// </summary>
        private BiSetupWrapper m_GlobalBiSetupWrapper;
        private bool ExpertModeEnabled;
        /// <summary>
        /// Only the values 0 and 2 are tested: 0 removes the BI_TIME overlay in expert mode and,
        /// outside the two named modes, lets type buttons show for non-trip inputs; 2 disables the
        /// timed-mode type button for non-trip inputs.
        /// </summary>
        private int TimingMode_BI;
        /// <summary>
        /// Receives the wrapper, input, expert flag and timing mode when an input button is
        /// clicked.
        /// </summary>
        private Action<BiSetupWrapper, BinaryInputType, bool, int> m_OpenBi;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Child controls, including buttons added to the mode and type panels at paint time,
            // are disposed through the control tree by the base class.
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelBi1 = new System.Windows.Forms.Panel();
            this.Bi1 = new SuperSverker.hmi.controls.buttons.Confirmation.Overview_BI_1_110x110();
            this.panelBi1Mode = new System.Windows.Forms.Panel();
            this.panelBi1Type = new System.Windows.Forms.Panel();
            this.panelBi1Bg = new System.Windows.Forms.Panel();
            this.panelBi2Bg = new System.Windows.Forms.Panel();
            this.panelBi2 = new System.Windows.Forms.Panel();
            this.Bi2 = new SuperSverker.hmi.controls.buttons.Confirmation.Overview_BI_2_110x110();
            this.panelBi2Mode = new System.Windows.Forms.Panel();
            this.panelBi2Type = new System.Windows.Forms.Panel();
            this.panelBi3Bg = new System.Windows.Forms.Panel();
            this.panelBi3 = new System.Windows.Forms.Panel();
            this.Bi3 = new SuperSverker.hmi.controls.buttons.Confirmation.Overview_BI_3_110x110();
            this.panelBi3Mode = new System.Windows.Forms.Panel();
            this.panelBi3Type = new System.Windows.Forms.Panel();
            this.panelBi4Bg = new System.Windows.Forms.Panel();
            this.panelBi4 = new System.Windows.Forms.Panel();
            this.Bi4 = new SuperSverker.hmi.controls.buttons.Confirmation.Overview_BI_4_110x110();
            this.panelBi4Mode = new System.Windows.Forms.Panel();
            this.panelBi4Type = new System.Windows.Forms.Panel();
            this.buttonSaveAndExit = new ImageContainer.ImageButton();
            this.buttonCancel = new ImageContainer.ImageButton();
            this.panelBi1.SuspendLayout();
            this.panelBi1Bg.SuspendLayout();
            this.panelBi2Bg.SuspendLayout();
            this.panelBi2.SuspendLayout();
            this.panelBi3Bg.SuspendLayout();
            this.panelBi3.SuspendLayout();
            this.panelBi4Bg.SuspendLayout();
            this.panelBi4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.buttonSaveAndExit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonCancel)).BeginInit();
            this.SuspendLayout();
            // 
            // panelBi1
            // 
            this.panelBi1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.panelBi1.Controls.Add(this.Bi1);
            this.panelBi1.Controls.Add(this.panelBi1Mode);
            this.panelBi1.Controls.Add(this.panelBi1Type);
            this.panelBi1.Location = new System.Drawing.Point(1, 1);
            this.panelBi1.Name = "panelBi1";
            this.panelBi1.Size = new System.Drawing.Size(140, 242);
            // 
            // Bi1
            // 
            this.Bi1.IsContentStateDependent = false;
            this.Bi1.Location = new System.Drawing.Point(15, 0);
            this.Bi1.Name = "Bi1";
            this.Bi1.Size = new System.Drawing.Size(110, 110);
            this.Bi1.TabIndex = 0;
            this.Bi1.button_event += new SuperSverker.hmi.controls.buttons.ConfirmationImageButton.ConfirmationActionEventHandler(this.Bi1_button_event);
            // 
            // panelBi1Mode
            // 
            this.panelBi1Mode.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.panelBi1Mode.Location = new System.Drawing.Point(10, 110);
            this.panelBi1Mode.Name = "panelBi1Mode";
            this.panelBi1Mode.Size = new System.Drawing.Size(120, 55);
            // 
            // panelBi1Type
            // 
            this.panelBi1Type.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.panelBi1Type.Location = new System.Drawing.Point(10, 177);
            this.panelBi1Type.Name = "panelBi1Type";
            this.panelBi1Type.Size = new System.Drawing.Size(120, 55);
            // 
            // panelBi1Bg
            // 
            this.panelBi1Bg.BackColor = System.Drawing.Color.Black;
            this.panelBi1Bg.Controls.Add(this.panelBi1);
            this.panelBi1Bg.Location = new System.Drawing.Point(4, 9);
            this.panelBi1Bg.Name = "panelBi1Bg";
            this.panelBi1Bg.Size = new System.Drawing.Size(142, 244);
            // 
            // panelBi2Bg
            // 
            this.panelBi2Bg.BackColor = System.Drawing.Color.Black;
            this.panelBi2Bg.Controls.Add(this.panelBi2);
            this.panelBi2Bg.Location = new System.Drawing.Point(159, 9);
            this.panelBi2Bg.Name = "panelBi2Bg";
            this.panelBi2Bg.Size = new System.Drawing.Size(142, 244);
            // 
            // panelBi2
            // 
            this.panelBi2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.panelBi2.Controls.Add(this.Bi2);
            this.panelBi2.Controls.Add(this.panelBi2Mode);
            this.panelBi2.Controls.Add(this.panelBi2Type);
            this.panelBi2.Location = new System.Drawing.Point(1, 1);
            this.panelBi2.Name = "panelBi2";
            this.panelBi2.Size = new System.Drawing.Size(140, 242);
            // 
            // Bi2
            // 
            this.Bi2.IsContentStateDependent = false;
            this.Bi2.Location = new System.Drawing.Point(15, 0);
            this.Bi2.Name = "Bi2";
            this.Bi2.Size = new System.Drawing.Size(110, 110);
            this.Bi2.TabIndex = 0;
            this.Bi2.button_event += new SuperSverker.hmi.controls.buttons.ConfirmationImageButton.ConfirmationActionEventHandler(this.Bi2_button_event);
            // 
            // panelBi2Mode
            // 
            this.panelBi2Mode.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.panelBi2Mode.Location = new System.Drawing.Point(10, 110);
            this.panelBi2Mode.Name = "panelBi2Mode";
            this.panelBi2Mode.Size = new System.Drawing.Size(120, 55);
            // 
            // panelBi2Type
            // 
            this.panelBi2Type.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.panelBi2Type.Location = new System.Drawing.Point(10, 177);
            this.panelBi2Type.Name = "panelBi2Type";
            this.panelBi2Type.Size = new System.Drawing.Size(120, 55);
            // 
            // panelBi3Bg
            // 
            this.panelBi3Bg.BackColor = System.Drawing.Color.Black;
            this.panelBi3Bg.Controls.Add(this.panelBi3);
            this.panelBi3Bg.Location = new System.Drawing.Point(314, 9);
            this.panelBi3Bg.Name = "panelBi3Bg";
            this.panelBi3Bg.Size = new System.Drawing.Size(142, 244);
            // 
            // panelBi3
            // 
            this.panelBi3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.panelBi3.Controls.Add(this.Bi3);
            this.panelBi3.Controls.Add(this.panelBi3Mode);
            this.panelBi3.Controls.Add(this.panelBi3Type);
            this.panelBi3.Location = new System.Drawing.Point(1, 1);
            this.panelBi3.Name = "panelBi3";
            this.panelBi3.Size = new System.Drawing.Size(140, 242);
            // 
            // Bi3
            // 
            this.Bi3.IsContentStateDependent = false;
            this.Bi3.Location = new System.Drawing.Point(15, 0);
            this.Bi3.Name = "Bi3";
            this.Bi3.Size = new System.Drawing.Size(110, 110);
            this.Bi3.TabIndex = 0;
            this.Bi3.button_event += new SuperSverker.hmi.controls.buttons.ConfirmationImageButton.ConfirmationActionEventHandler(this.Bi3_button_event);
            // 
            // panelBi3Mode
            // 
            this.panelBi3Mode.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.panelBi3Mode.Location = new System.Drawing.Point(10, 110);
            this.panelBi3Mode.Name = "panelBi3Mode";
            this.panelBi3Mode.Size = new System.Drawing.Size(120, 55);
            // 
            // panelBi3Type
            // 
            this.panelBi3Type.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.panelBi3Type.Location = new System.Drawing.Point(10, 177);
            this.panelBi3Type.Name = "panelBi3Type";
            this.panelBi3Type.Size = new System.Drawing.Size(120, 55);
            // 
            // panelBi4Bg
            // 
            this.panelBi4Bg.BackColor = System.Drawing.Color.Black;
            this.panelBi4Bg.Controls.Add(this.panelBi4);
            this.panelBi4Bg.Location = new System.Drawing.Point(469, 9);
            this.panelBi4Bg.Name = "panelBi4Bg";
            this.panelBi4Bg.Size = new System.Drawing.Size(142, 244);
            // 
            // panelBi4
            // 
            this.panelBi4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.panelBi4.Controls.Add(this.Bi4);
            this.panelBi4.Controls.Add(this.panelBi4Mode);
            this.panelBi4.Controls.Add(this.panelBi4Type);
            this.panelBi4.Location = new System.Drawing.Point(1, 1);
            this.panelBi4.Name = "panelBi4";
            this.panelBi4.Size = new System.Drawing.Size(140, 242);
            // 
            // Bi4
            // 
            this.Bi4.IsContentStateDependent = false;
            this.Bi4.Location = new System.Drawing.Point(15, 0);
            this.Bi4.Name = "Bi4";
            this.Bi4.Size = new System.Drawing.Size(110, 110);
            this.Bi4.TabIndex = 0;
            this.Bi4.button_event += new SuperSverker.hmi.controls.buttons.ConfirmationImageButton.ConfirmationActionEventHandler(this.Bi4_button_event);
            // 
            // panelBi4Mode
            // 
            this.panelBi4Mode.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.panelBi4Mode.Location = new System.Drawing.Point(10, 110);
            this.panelBi4Mode.Name = "panelBi4Mode";
            this.panelBi4Mode.Size = new System.Drawing.Size(120, 55);
            // 
            // panelBi4Type
            // 
            this.panelBi4Type.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.panelBi4Type.Location = new System.Drawing.Point(10, 177);
            this.panelBi4Type.Name = "panelBi4Type";
            this.panelBi4Type.Size = new System.Drawing.Size(120, 55);
            // 
            // buttonSaveAndExit
            // 
            this.buttonSaveAndExit.ImageFile = "Confirm_110x50.bmp";
            this.buttonSaveAndExit.Location = new System.Drawing.Point(485, 268);
            this.buttonSaveAndExit.Name = "buttonSaveAndExit";
            this.buttonSaveAndExit.Size = new System.Drawing.Size(110, 50);
            this.buttonSaveAndExit.Click += new System.EventHandler(this.buttonSaveAndExit_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.ImageFile = "Close_110x50.bmp";
            this.buttonCancel.Location = new System.Drawing.Point(20, 268);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(110, 50);
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // BiOverviewUi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.Controls.Add(this.buttonSaveAndExit);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.panelBi1Bg);
            this.Controls.Add(this.panelBi2Bg);
            this.Controls.Add(this.panelBi3Bg);
            this.Controls.Add(this.panelBi4Bg);
            this.Name = "BiOverviewUi";
            this.Size = new System.Drawing.Size(615, 328);
            this.panelBi1.ResumeLayout(false);
            this.panelBi1Bg.ResumeLayout(false);
            this.panelBi2Bg.ResumeLayout(false);
            this.panelBi2.ResumeLayout(false);
            this.panelBi3Bg.ResumeLayout(false);
            this.panelBi3.ResumeLayout(false);
            this.panelBi4Bg.ResumeLayout(false);
            this.panelBi4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.buttonSaveAndExit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonCancel)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        public BiOverviewUi(BiSetupWrapper biSetupWrapper, bool expertModeEnabled, int timingMode_BI, Action<BiSetupWrapper, BinaryInputType, bool, int> openBi)
        {
            this.ExpertModeEnabled = expertModeEnabled;
            this.TimingMode_BI = timingMode_BI;
            this.m_BiSetupWrapper = biSetupWrapper;

            // An empty or missing global key keeps m_GlobalBiSetupWrapper null, so
            // UpdateInputStatus uses the local wrapper for everything.
            if (!biSetupWrapper.global_reg_key.IsNullOrEmpty()) //BI mode Global
            {
                m_GlobalBiSetupWrapper = new BiSetupWrapper(ref biSetupWrapper.GlobalBiSetup);
                // The global wrapper takes its WorkingMode from the local one, so the mode tests
                // below follow the local working mode even in global mode.
                m_GlobalBiSetupWrapper.WorkingMode = biSetupWrapper.WorkingMode;
            }

            this.m_OpenBi = openBi;
            // Fields are assigned before the controls are built, so they are ready before any
            // paint calls UpdateInputStatus.
            InitializeComponent();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Each paint rebuilds all four columns; suspending layout batches the buttons added to
            // the panels into one layout pass.
            SuspendLayout();
 
            UpdateInputStatus(BinaryInputType.BinaryInput1, panelBi1Mode, panelBi1Type, Bi1);
            UpdateInputStatus(BinaryInputType.BinaryInput2, panelBi2Mode, panelBi2Type, Bi2);
            UpdateInputStatus(BinaryInputType.BinaryInput3, panelBi3Mode, panelBi3Type, Bi3);
            UpdateInputStatus(BinaryInputType.BinaryInput4, panelBi4Mode, panelBi4Type, Bi4);
            ResumeLayout();
        }

        /// <summary>
        /// Each of these factories returns a new 120x55 button that fills a mode or type panel; the
        /// panel owns it until the next rebuild disposes it.
        /// </summary>
        private UppDownDisableImageButton VoltageButton(ButtonState buttonState)
        {
            return new UppDownDisableImageButton("Voltage_120x55.bmp")
            {
                ButtonState = buttonState,
                Size = new Size(120, 55),
            };
        }

        private UppDownDisableImageButton ContactButton(ButtonState buttonState)
        {
            return new UppDownDisableImageButton("Contact_120x55.bmp")
            {
                ButtonState = buttonState,
                Size = new Size(120, 55),
            };
        }

        private UppDownDisableImageButton NOButton(ButtonState buttonState)
        {
            return new UppDownDisableImageButton("NO_120x55.bmp")
            {
                ButtonState = buttonState,
                Size = new Size(120, 55),
            };
        }

        private UppDownDisableImageButton NCButton(ButtonState buttonState)
        {
            return new UppDownDisableImageButton("NC_120x55.bmp")
            {
                ButtonState = buttonState,
                Size = new Size(120, 55),
            };
        }

        private UppDownDisableImageButton ChangeButton(ButtonState buttonState)
        {
            return new UppDownDisableImageButton("Change_120x55.bmp")
            {
                ButtonState = buttonState,
                Size = new Size(120, 55),
            };
        }

        private void UpdateInputStatus(BinaryInputType inputType, Panel mode, Panel type, ConfirmationImageButton button)
        {
            // Whether the input is on comes from the local setup, even when a global setup exists.
            bool l_IsActive = BiSetupHelper.IsOn(m_BiSetupWrapper, inputType);
            BiSetupWrapper l_BiSetupWrapper = (m_GlobalBiSetupWrapper != null) ? m_GlobalBiSetupWrapper : m_BiSetupWrapper;

            // In BINARY_INPUT_INV_OR_TIMED every input counts as active, whatever IsOn returned.
            if (l_BiSetupWrapper.WorkingMode == BI_SETUP_MODE.BINARY_INPUT_INV_OR_TIMED)
            {
                l_IsActive = true;
            }

            // The type buttons use Down or Up from activity; the mode button uses the same state
            // locally but is always Disabled under a global setup.
            ButtonState l_ButtonState = (l_IsActive) ? ButtonState.Down : ButtonState.Up;
            ButtonState l_ButtonState1;
            BiSetupWrapper l_CurrentBiSetup;
            if (m_GlobalBiSetupWrapper != null)
            {
                l_CurrentBiSetup = m_GlobalBiSetupWrapper;
                l_ButtonState1 = ButtonState.Disabled;
            }
            else
            {
                l_CurrentBiSetup = this.m_BiSetupWrapper;
                l_ButtonState1 = l_ButtonState;
            }

            // Disposing removes a control from its parent's collection, so the loop counts down to
            // keep the remaining indices valid; Clear then empties whatever is left.
            for (int i = mode.Controls.Count - 1; i >= 0; i--) mode.Controls[i].Dispose();
            for (int i = type.Controls.Count - 1; i >= 0; i--) type.Controls[i].Dispose();
            mode.Controls.Clear();
            type.Controls.Clear();
            // An inactive input leaves the mode panel empty.
            if (l_IsActive)
            {
                mode.Controls.Add((BiSetupHelper.IsVoltageActive(l_CurrentBiSetup, inputType) ? this.VoltageButton(l_ButtonState1) : this.ContactButton(l_ButtonState1)));
            }

            // Timed mode: a type button appears only for an active input, and not for a non-trip
            // input in expert mode. For example, with expert on and the input not trip,
            // l_EventTypeActive is true and the type panel stays empty.
            if (l_CurrentBiSetup.WorkingMode == BI_SETUP_MODE.TIMED) // 2 Timed
            {
                bool l_EventTypeActive = ((ExpertModeEnabled) & !BiSetupHelper.IsTripp(m_BiSetupWrapper, inputType));
                if ((l_IsActive) && (!l_EventTypeActive))
                {
                    UpdateInputStatus_WorkingMode_2(inputType, mode, type, button, l_CurrentBiSetup);
                }
            }
            else if (l_CurrentBiSetup.WorkingMode == BI_SETUP_MODE.BINARY_INPUT_INV_OR_TIMED) // BI mode
            {
                UpdateInputStatus_WorkingMode_1(l_IsActive, inputType, mode, type, button, l_CurrentBiSetup);
                // l_CurrentBiSetup and l_BiSetupWrapper are the same object, so in this branch
                // l_IsActive was forced true above and only the expert flag decides: off removes
                // the time and on/off overlays, on adds BI_TIME at (73,20).
                if ((!ExpertModeEnabled) || ((ExpertModeEnabled) && (!l_IsActive)))
                {
                    //hide
                    button.Contents.Remove("BI_TIME");
                    button.Contents.Remove("BI_OFF");
                    button.Contents.Remove("BI_ON");
                }
                else if (!button.Contents.ContainsKey("BI_TIME"))
                {
                    button.Contents.Add("BI_TIME", new ImageContent("BI_Event_20x40.bmp", new Point(73, 20)));
                }

                if (ExpertModeEnabled)
                {
                    SetButtonOnOff(l_IsActive, button);
                }

                button.Refresh();

                // Returning here skips the AND/OR overlay handling and the final SetButtonOnOff
                // below, so in this mode the on/off overlay is only set when expert mode is on.
                return;
            }
            else
            {
                // Other modes: a type button is shown when the input is active and either
                // TimingMode_BI is 0 or the input is trip. For example, TimingMode_BI 1 with a
                // non-trip input shows no type button.
                bool l_EventTypeActive = true;
                if ((!l_IsActive) ||
                    ((this.TimingMode_BI != 0) && (!BiSetupHelper.IsTripp(this.m_BiSetupWrapper, inputType))))
                {
                    l_EventTypeActive = false;
                }

                if (l_EventTypeActive)
                {
                    // NO is checked before NC and change, so the first match wins; if none
                    // matches, the type panel stays empty.
                    if (BiSetupHelper.IsNoActive(m_BiSetupWrapper, inputType))
                    {
                        type.Controls.Add(this.NOButton(l_ButtonState));
                    }
                    else if (BiSetupHelper.IsNcActive(m_BiSetupWrapper, inputType))
                    {
                        type.Controls.Add(this.NCButton(l_ButtonState));
                    }
                    else if (BiSetupHelper.IsChgActive(m_BiSetupWrapper, inputType))
                    {
                        type.Controls.Add(this.ChangeButton(l_ButtonState));
                    }
                }
            }

            // An inactive input loses the time and logic overlays.
            if (!l_IsActive)
            {
                button.Contents.Remove("BI_TIME");
                button.Contents.Remove("BI_AND");
                button.Contents.Remove("BI_OR");
            }

            if (ExpertModeEnabled)
            {
                if (l_IsActive)
                {
                    // In expert mode, timing mode 0 removes the event-time overlay; any other
                    // value adds it if it is not already there.
                    if (this.TimingMode_BI == 0)
                    {
                        button.Contents.Remove("BI_TIME");
                    }
                    else if (!button.Contents.ContainsKey("BI_TIME"))
                    {
                        button.Contents.Add("BI_TIME", new ImageContent("BI_Event_20x40.bmp", new Point(73, 20)));
                    }

                    // AND is checked before trip, so an input that is both gets the "&" overlay;
                    // the AND and OR overlays share position (70,70), and each branch removes the
                    // other first.
                    if (BiSetupHelper.IsAndActive(m_BiSetupWrapper, inputType))
                    {
                        button.Contents.Remove("BI_OR");
                        if (!button.Contents.ContainsKey("BI_AND"))
                        {
                            button.Contents.Add("BI_AND", new ImageContent("BI-&.bmp", new Point(70, 70)));
                        }
                    }
                    else if (BiSetupHelper.IsTripp(m_BiSetupWrapper, inputType))
                    {
                        button.Contents.Remove("BI_AND");
                        if (!button.Contents.ContainsKey("BI_OR"))
                        {
                            button.Contents.Add("BI_OR", new ImageContent("BI-or.bmp", new Point(70, 70)));
                        }
                    }
                    else
                    {
                        //hide
                        button.Contents.Remove("BI_AND");
                        button.Contents.Remove("BI_OR");
                    }

                }
            }

            // BI_ON or BI_OFF always follows l_IsActive here, and Refresh repaints the button with
            // its updated contents.
            SetButtonOnOff(l_IsActive, button);
            button.Refresh();

        }

        /// <summary>
        /// BI mode
        /// </summary>
        /// <param name="isActive"></param>
        /// <param name="inputType"></param>
        /// <param name="mode"></param>
        /// <param name="type"></param>
        /// <param name="button"></param>
        private void UpdateInputStatus_WorkingMode_1(bool isActive, BinaryInputType inputType, Panel mode, Panel type, ConfirmationImageButton button, BiSetupWrapper l_BiSetupWrapper)
        {

        }

        /// <summary>
        /// Timed
        /// </summary>
        /// <param name="inputType"></param>
        /// <param name="mode"></param>
        /// <param name="type"></param>
        /// <param name="button"></param>
        private void UpdateInputStatus_WorkingMode_2(BinaryInputType inputType, Panel mode, Panel type, ConfirmationImageButton button, BiSetupWrapper l_BiSetupWrapper)
        {
            // Only reached for an active input in timed mode. The type button is Down, or Disabled
            // when the input is not trip and TimingMode_BI is 2; NO, NC and change are checked in
            // that order.
            ButtonState l_ButtonState = ButtonState.Down;
            ButtonState l_ButtonStateDisabled = ButtonState.Disabled;
            if (BiSetupHelper.IsNoActive(m_BiSetupWrapper, inputType))
            {
                if ((!BiSetupHelper.IsTripp(m_BiSetupWrapper, inputType)) && (TimingMode_BI == 2))
                {
                    type.Controls.Add(this.NOButton(l_ButtonStateDisabled));
                }
                else
                {
                    type.Controls.Add(this.NOButton(l_ButtonState));
                }
            }
            else if (BiSetupHelper.IsNcActive(m_BiSetupWrapper, inputType))
            {
                if ((!BiSetupHelper.IsTripp(m_BiSetupWrapper, inputType)) && (TimingMode_BI == 2))
                {
                    type.Controls.Add(this.NCButton(l_ButtonStateDisabled));
                }
                else
                {
                    type.Controls.Add(this.NCButton(l_ButtonState));
                }
            }
            else if (BiSetupHelper.IsChgActive(m_BiSetupWrapper, inputType))
            {
                if ((!BiSetupHelper.IsTripp(m_BiSetupWrapper, inputType)) && (TimingMode_BI == 2))
                {
                    type.Controls.Add(this.ChangeButton(l_ButtonStateDisabled));
                }
                else
                {
                    type.Controls.Add(this.ChangeButton(l_ButtonState));
                }
            }

        }

        /// <summary>
        /// Keeps one of BI_ON or BI_OFF at (20,70): the opposite entry is removed first, and the
        /// key is checked so an existing entry is kept rather than added again.
        /// </summary>
        private void SetButtonOnOff(bool isActive, ConfirmationImageButton button)
        {
            if (isActive)
            {
                button.Contents.Remove("BI_OFF");
                if (!button.Contents.ContainsKey("BI_ON"))
                {
                    button.Contents.Add("BI_ON", new ImageContent("BI-on.bmp", new Point(20, 70)));
                }
            }
            else
            {
                button.Contents.Remove("BI_ON");
                if (!button.Contents.ContainsKey("BI_OFF"))
                {
                    button.Contents.Add("BI_OFF", new ImageContent("BI-off.bmp", new Point(20, 70)));
                }
            }
        }

        private void UpdateInputButtonStatus(BinaryInputType inputType, ConfirmationImageButton button)
        {
        }

        /// <summary>
        /// Click event
        /// </summary>
        /// <param name="sender"></param>
        private void Bi1_button_event(ConfirmationImageButton sender)
        {
            // The local wrapper is passed even when a global setup is in use.
            this.m_OpenBi(m_BiSetupWrapper, BinaryInputType.BinaryInput1, ExpertModeEnabled, TimingMode_BI);
        }

        private void Bi2_button_event(ConfirmationImageButton sender)
        {
            this.m_OpenBi(m_BiSetupWrapper, BinaryInputType.BinaryInput2, ExpertModeEnabled, TimingMode_BI);
        }

        private void Bi3_button_event(ConfirmationImageButton sender)
        {
            this.m_OpenBi(m_BiSetupWrapper, BinaryInputType.BinaryInput3, ExpertModeEnabled, TimingMode_BI);
        }

        private void Bi4_button_event(ConfirmationImageButton sender)
        {
            this.m_OpenBi(m_BiSetupWrapper, BinaryInputType.BinaryInput4, ExpertModeEnabled, TimingMode_BI);
        }

        private void buttonSaveAndExit_Click(object sender, System.EventArgs e)
        {
            // Closing works only when this control sits directly on a form; under any other parent
            // the click does nothing.
            System.Windows.Forms.Form l_CurrentForm = this.Parent as System.Windows.Forms.Form;
            if (l_CurrentForm != null)
            {
                l_CurrentForm.DialogResult = DialogResult.OK;
                l_CurrentForm.Close();
            }
        }

        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.Form l_CurrentForm = this.Parent as System.Windows.Forms.Form;
            if (l_CurrentForm != null)
            {
                // Cancel follows the same steps as save, but reports DialogResult.Cancel to
                // whoever showed the form.
                l_CurrentForm.DialogResult = DialogResult.Cancel;
                l_CurrentForm.Close();
            }
        }
    }
}
