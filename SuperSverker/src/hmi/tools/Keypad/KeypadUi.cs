/*
 * Builds a numeric keypad control with a header, a read-only value box, a grid of keypad buttons
 * and a column of function buttons, all laid out from the BaseType's layout arrays. Key presses
 * and knob key codes from the parent form go to KeypadLogic, which edits the value. The VdcPower
 * toggle flips the logic's power flag and raises ConfigureDcOutputEvent with the parsed value.
 * Exit unhooks the facade's DC event, syncs the power flag with the supply's OnOff state, restores
 * the knob capture, raises KeypadConfirmHandler, and closes the parent. The control expects a Form
 * as its direct parent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SuperSverker.hmi.controls.buttons;
using SuperSverker.hmi.controls.buttons.Confirmation;
using SuperSverker.hmi.tools.Keypad.Enumerations;
using SuperSverker.hmi.tools.Keypad.Type;

namespace SuperSverker.hmi.tools.Keypad
{
    public class KeypadUi : UserControl, IKeypadUi
    {
        #region Constants

        private const int KeypadHeaderHeight = 30;
        /// <summary>
        /// ButtonKeypadWidth is also used as the row pitch in both button columns: with
        /// ButtonHeight 55, this leaves a 10 px gap between rows.
        /// </summary>
        private const int ButtonKeypadWidth = 65;
        private const int ButtonFunctionWidth = 89;
        private const int ButtonHeight = 55;
        private const int ButtonSpace = 10;

        /// <summary>
        /// KeypadLayout is read at indices row * 3 + column, which run from 0 to 11, matching
        /// KeypadItems. FunctionLayout is read at indices 0 to 4.
        /// </summary>
        public const int FunctionRows = 5;
        private const int KeypadRows = 4;
        private const int KeypadColumns = 3;
        public const int KeypadItems = 12;

        #endregion
        #region Conf

        private const float FontSize = 18;
        private const float ValueFontSize = 30;
        private const float HeaderFontSize = 14;
        private const string FontName = "Tahoma";
        private const FontStyle KeyPadFontStyle = FontStyle.Regular;

        #endregion

        //
        // Globals
        IntPtr old_hwnd = IntPtr.Zero;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // Removes the KeyDown handler that OnParentChanged attached, but only while the parent
            // is still a Form.
            if (disposing)
            if (Parent is Form)
            {
                Parent.KeyDown -= KeypadUi_KeyDown;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The constructor overwrites the positions and sizes set here once the buttons exist.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelKeypad = new System.Windows.Forms.Panel();
            this.panelFunction = new System.Windows.Forms.Panel();
            this.panelMain = new System.Windows.Forms.Panel();
            this.panelHeader = new System.Windows.Forms.Panel();
            this.labelHeader = new System.Windows.Forms.Label();
            this.panelMain.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelKeypad
            // 
            this.panelKeypad.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.panelKeypad.Location = new System.Drawing.Point(3, 86);
            this.panelKeypad.Name = "panelKeypad";
            this.panelKeypad.Size = new System.Drawing.Size(240, 270);
            // 
            // panelFunction
            // 
            this.panelFunction.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.panelFunction.Location = new System.Drawing.Point(249, 22);
            this.panelFunction.Name = "panelFunction";
            this.panelFunction.Size = new System.Drawing.Size(177, 334);
            // 
            // panelMain
            // 
            this.panelMain.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.panelMain.Controls.Add(this.panelKeypad);
            this.panelMain.Controls.Add(this.panelFunction);
            this.panelMain.Location = new System.Drawing.Point(ButtonSpace, 40);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(461, 359);
            // 
            // panelHeader
            // 
            this.panelHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(114)))), ((int)(((byte)(207)))));
            this.panelHeader.Controls.Add(this.labelHeader);
            this.panelHeader.Location = new System.Drawing.Point(13, 5);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(458, 30);
            // 
            // labelHeader
            // 
            this.labelHeader.ForeColor = System.Drawing.Color.White;
            this.labelHeader.Location = new System.Drawing.Point(34, 4);
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.Size = new System.Drawing.Size(296, 20);
            this.labelHeader.Text = "label1";
            // 
            // KeypadUi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.panelHeader);
            this.Controls.Add(this.panelMain);
            this.Name = "KeypadUi";
            this.Size = new System.Drawing.Size(492, 405);
            this.panelMain.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #region Fields
        private IContainer components;
        private Panel panelKeypad;
        private Panel panelFunction;
        private Panel panelMain;
        private Panel panelHeader;
        private Label labelHeader;
        /// <summary>
        /// These are the backing delegates for the two custom events. SetVdcPower invokes ce and
        /// Exit invokes cf.
        /// </summary>
        private UserActionEventHandler ce;
        private NumericalKeypadEventHandler cf;
        private TextBox m_ValueTextBox;
        private SelectionImageButton m_VdcPowerButton;
        /// <summary>
        /// This is built before InitializeComponent because CreateVdcPowerButton reads IsVdcPowerOn
        /// from it.
        /// </summary>
        private readonly KeypadLogic m_Logic;
        private readonly BaseType m_Type;
        private Object AppFacade;

        #endregion

        public event UserActionEventHandler ConfigureDcOutputEvent
        {
            add { ce += value; }
            remove { ce -= value; }
        }

        public event NumericalKeypadEventHandler KeypadConfirmHandler
        {
            add { cf += value; }
            remove { cf -= value; }
        }

        /// <summary>
        /// This is assigned only when FunctionLayout contains VdcPower. Otherwise it stays null.
        /// </summary>
        public Control VDC_Button = null;
        #region Properties

        public string ValueString
        {
            get { return m_ValueTextBox.Text; }
            set { m_ValueTextBox.Text = value; }
        }

        #endregion

        #region Ctor

        /// <summary>
        /// The final geometry is computed here. panelKeypad sits at (0,65) with size 230 x 260, and
        /// panelFunction sits at (230,5) with size 94 x 325. panelMain is 324 x 325 and placed at y
        /// 31, the header is 324 x 30, and the whole control is 324 x 356. The value box occupies
        /// panelMain above y 65.
        /// </summary>
        public KeypadUi(string header, BaseType type, string valueString)
        {
            m_Type = type;
            m_Logic = new KeypadLogic(this, m_Type);

            InitializeComponent();

            CreateKeypadButtons();
            CreateFunctionButtons();
            CreateValueTextBox();
            ValueString = valueString;

            panelKeypad.Location = new System.Drawing.Point(0, ButtonKeypadWidth);
            panelKeypad.Size = new System.Drawing.Size(230, KeypadRows * ButtonKeypadWidth);

            panelFunction.Location = new System.Drawing.Point(panelKeypad.Width, 5);
            panelFunction.Size = new System.Drawing.Size(ButtonFunctionWidth + ButtonSpace / 2, panelKeypad.Height + panelKeypad.Top);

            panelMain.Location = new System.Drawing.Point(0, KeypadHeaderHeight + 1);
            panelMain.Size = new System.Drawing.Size(panelKeypad.Width + panelFunction.Width, panelFunction.Height);

            panelHeader.Location = new Point(0, 0);
            panelHeader.Size = new Size(panelMain.Width, KeypadHeaderHeight);

            labelHeader.Location = new Point(ButtonSpace, 3);
            labelHeader.Size = new Size(panelHeader.Width - 20, KeypadHeaderHeight);
            labelHeader.Font = new Font(FontName, HeaderFontSize, KeyPadFontStyle);
            labelHeader.Text = header;
            this.Size = new System.Drawing.Size(panelMain.Width, panelHeader.Height + panelMain.Height + 1);
        }

        #endregion

        #region EventHandling

        //
        // Binds to the event DCEventHandler that gets triggered when a SUPPLY:ONOFF message is received
        public void SetupDCEventHandler(Object appFacade)
        {
            // The stored facade is what Exit later uses to unsubscribe, so this call is required
            // for the unhook in Exit to take effect.
            this.AppFacade = appFacade;
            SetupEventHandler(this.AppFacade, true);
        }

        //
        // Binds to the event DCEventHandler that gets triggered when a SUPPLY:ONOFF message is received
        private void SetupEventHandler(Object appFacade, bool onOff)
        {
            // A null facade does nothing. Removing a freshly created EventHandler still works
            // because delegate equality compares the target and the method.
            if (appFacade != null)
            {
                if (onOff)
                {
                    ((MainForm_ApplicationFacade)appFacade).DCEventHandler += new EventHandler(DCEventHandler);
                }
                else
                {
                    ((MainForm_ApplicationFacade)appFacade).DCEventHandler -= new EventHandler(DCEventHandler);
                }
            }
        }

        //
        // Called when a supply on/off event is received
        private void DCEventHandler(object sender, EventArgs e)
        {
            // This acts only while the logic says power is on. It clears the flag first, then
            // deselects the power button on the UI thread, because the event may be raised from
            // another thread.
            if (m_Logic.IsVdcPowerOn)
            {
                m_Logic.IsVdcPowerOn = false;
                if (this.InvokeRequired)
                {
                    
                    this.Invoke((MethodInvoker)(() =>
                    {
                        ((SelectionImageButton)VDC_Button).Selected = false;
                    }));
                }
                else
                {
                    ((SelectionImageButton)VDC_Button).Selected = false;
                }
            }
        }

        #endregion

        #region Base overrides

        /// <summary>
        /// KeyPreview makes the form receive key events before its focused child does, so every key
        /// reaches KeypadUi_KeyDown. Knob capture is then moved to this control's handle.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            Form form = Parent as Form;
            if (form == null)
            {
                return;
            }
            form.KeyPreview = true;
            form.KeyDown += KeypadUi_KeyDown;

            old_hwnd = Halloween.SShw.CaptureKnob(this.Handle);
       
        }

        #endregion

        #region EventHandlers

        private void KeypadUi_KeyDown(object sender, KeyEventArgs e)
        {
            // Marking every key handled stops the focused control from also processing it.
            e.Handled = true;
            int num = GardeRix.logic.Knob.Value(e.KeyCode);
            // A nonzero knob value changes the current value. A zero value falls through, and only
            // Enter then exits as Ok without the limit check.
            if(num != 0)
            {
                m_Logic.ChangeCurrentValue(num);
            }
            else if (e.KeyCode == Keys.Enter)
            {
                Exit(FunctionEnum.Ok, false);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Buttons step 75 px across and 65 px down from (5,5). For example, index 5 (row 1, column
        /// 2) lands at (155,70). A None entry leaves a gap but still advances x.
        /// </summary>
        private void CreateKeypadButtons()
        {
            int x = ButtonSpace/2;
            int y = ButtonSpace/2;

            for (int row = 0; row < KeypadRows; row++)
            {
                for (int column = 0; column < KeypadColumns; column++)
                {
                    KeypadEnum keypad = m_Type.KeypadLayout[row * KeypadColumns + column];

                    if (keypad != KeypadEnum.None)
                    {
                        KeypadButton button = CreateKeypadButton(keypad);
                        button.ForeColor = HMISettings.TRAFFIC_WHITE;
                        button.BackColor = HMISettings.TRAFFIC_BLUE;
                        button.Location = new System.Drawing.Point(x, y);
                        panelKeypad.Controls.Add(button);
                    }
                    x += ButtonKeypadWidth + ButtonSpace;
                }
                x = ButtonSpace/2;
                y += ButtonKeypadWidth;
            }
        }

        /// <summary>
        /// Function buttons stack at 65 px steps. A None entry leaves an empty slot.
        /// </summary>
        private void CreateFunctionButtons()
        {
            int top = 0;
            for (int row = 0; row < FunctionRows; row++)
            {
                FunctionEnum function = m_Type.FunctionLayout[row];
                if (function != FunctionEnum.None)
                {
                    Control button;
                    if (function == FunctionEnum.VdcPower)
                    {
                        button = CreateVdcPowerButton();
                        VDC_Button = button;
                    }
                    else
                    {
                        button = CreateFunctionButton(function);
                    }
                    button.Location = new System.Drawing.Point(0, top);
                    panelFunction.Controls.Add(button);
                }
                top += ButtonKeypadWidth;
            }
        }

        /// <summary>
        /// Width is 65 * 3 + 5 * 4 = 215. Because the box is read-only, its text changes only
        /// through ValueString.
        /// </summary>
        private void CreateValueTextBox()
        {
            m_ValueTextBox = new TextBox();
            m_ValueTextBox.Font = new Font(FontName, ValueFontSize, KeyPadFontStyle);
            m_ValueTextBox.ForeColor = HMISettings.TRAFFIC_BLACK;
            m_ValueTextBox.BackColor = HMISettings.TRAFFIC_YELLOW;
            m_ValueTextBox.Width = ButtonKeypadWidth*KeypadColumns + (ButtonSpace/2)*(KeypadColumns + 1);
            m_ValueTextBox.Height = ButtonHeight;
            m_ValueTextBox.Location = new System.Drawing.Point(5,ButtonSpace/2);
            m_ValueTextBox.ReadOnly = true;
            m_ValueTextBox.Enabled = true;
            m_ValueTextBox.Multiline = true;

            panelMain.Controls.Add(m_ValueTextBox);
        }

        private KeypadButton CreateKeypadButton(KeypadEnum keypad)
        {
            KeypadButton button = new KeypadButton();
            button.Font = new Font(FontName, FontSize, KeyPadFontStyle);
            // button_button_event passes this text to HandleKeypadInput, so the text is the input
            // value itself.
            button.Text = GetKeypadString(keypad);
            button.Width = ButtonKeypadWidth;
            button.Height = ButtonHeight;
            button.button_event += button_button_event;
            return button;
        }

        private string GetKeypadString(KeypadEnum keypad)
        {
            switch (keypad)
            {
                case KeypadEnum.Decimal:
                    return ".";
                case KeypadEnum.Negative:
                    return "-";
                default:
                    // Digit keys show the enum's numeric value, so a member with value 7 displays
                    // "7".
                    return ((int) keypad).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        private void button_button_event(ConfirmationImageButton sender)
        {
            string text = sender.Text;
            m_Logic.HandleKeypadInput(text);
        }

        private ConfirmationImageButton CreateFunctionButton(FunctionEnum function)
        {
            string bntImageFile = null;
            switch (function)
            {
                case FunctionEnum.Delete:
                    bntImageFile = "Buttons_Keypad_Delete.bmp";
                    break;
                case FunctionEnum.Clear:
                    bntImageFile = "Buttons_Keypad_Clear.bmp";
                    break;
                case FunctionEnum.Balance:
                    bntImageFile = "Buttons_Keypad_Balance.bmp";
                    break;
                case FunctionEnum.Equals:
                    bntImageFile = "Buttons_Keypad_Equal.bmp";
                    break;
                case FunctionEnum.Ok:
                    bntImageFile = "Buttons_Keypad_OK.bmp";
                    break;
                case FunctionEnum.Cancel:
                    bntImageFile = "Buttons_Keypad_Cancel.bmp";
                    break;
            }

            var button = new ConfirmationImageButton(bntImageFile);
            button.Font = new Font(FontName, FontSize, KeyPadFontStyle);
            // function_button_Click parses this text back into FunctionEnum, so it must remain the
            // enum name.
            button.Text = function.ToString();
            button.Width = ButtonFunctionWidth;
            button.Height = ButtonHeight;
            button.button_event += function_button_Click;
            return button;
        }

        public void Exit(FunctionEnum function, bool absLimitCheck)
        {
            // This unhooks first so that a DC event arriving during shutdown no longer reaches
            // this control.
            SetupEventHandler(this.AppFacade, false);

            //
            // Check whether the supply is still on. If it was turned off meanwhile,
            // sync the power state and notify the app
            SverkerDLL.SUPPLY_SETUP current;
            current = new SverkerDLL.SUPPLY_SETUP();
            current.Reg2val();
            // If the supply reports off while the logic still holds on, the flag is cleared and
            // SetVdcPower reports OFF.
            if (current.OnOff == false)
            {
                if (m_Logic.IsVdcPowerOn)
                {
                    m_Logic.IsVdcPowerOn = false;
                    SetVdcPower();
                }
            }
            // Knob capture returns to the handle saved in OnParentChanged before subscribers are
            // notified.
            Halloween.SShw.CaptureKnob(this.old_hwnd);

            if (this.cf != null)
            {
                this.cf(this, new NumericalKeypadEventArgs(function, ValueString, absLimitCheck));
            }
            ((Form)this.Parent).Close();
        }
        //
        // Notifies the app about the current value and the on/off state of the supply
        public void SetVdcPower()
        {
            double actionValue;
            // Typed text carries a dot; a knob-adjusted value is formatted in the system culture.
            if (!ValueString.IsNullOrEmpty() && (double.TryParse(this.ValueString, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out actionValue) || double.TryParse(this.ValueString, out actionValue)))
            {
                UserActionEventArgs archive = new UserActionEventArgs();
                archive.ApplicationName = "SUPPLY";
                archive.GeneratorViewer = "SUPPLY";
                archive.Type = "SUPPLY";
                archive.ActionState = m_Logic.IsVdcPowerOn == true ? "ON" : "OFF";
                archive.ActionType = "Write";
                archive.ActionValue = actionValue;
                // The power button is synced through DcActionConfirmed only when a subscriber
                // exists. Without one, Selected stays unchanged.
                if (ce != null)
                {
                    ce(this, archive);

                    //
                    // this is a callback
                    this.DcActionConfirmed(true);
                }

            }
        }

        /// <summary>
        /// This re-enters itself on the UI thread. The ObjectDisposedException from Invoke after
        /// disposal is swallowed, and a false confirm changes nothing.
        /// </summary>
        public void DcActionConfirmed(bool confirm)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new Action<bool>(DcActionConfirmed), new object[] { confirm });
                }
                catch (ObjectDisposedException)
                {
                }
            }
            else
            {
                if (m_VdcPowerButton != null)
                {
                    if (confirm)
                    {
                        m_VdcPowerButton.Selected = m_Logic.IsVdcPowerOn;
                    }
                }
            }

        }

        private void function_button_Click(ConfirmationImageButton sender)
        {
            if (sender == null)
            {
                return;
            }
            string text = sender.Text;
            // Parsing is case-insensitive, and it throws if the text is not a FunctionEnum name.
            FunctionEnum function = (FunctionEnum) Enum.Parse(typeof(FunctionEnum), text, true);
            m_Logic.HandleFunctionInput(function);
        }

        private SelectionImageButton CreateVdcPowerButton()
        {
            m_VdcPowerButton = new SelectionImageButton("Buttons_Keypad_ON-OFF.bmp");
            m_VdcPowerButton.button_event += button_vdcPower_button_event;
            // The initial Selected state mirrors the logic's power flag.
            m_VdcPowerButton.Selected = m_Logic.IsVdcPowerOn;

            m_VdcPowerButton.Width = ButtonFunctionWidth;
            m_VdcPowerButton.Height = ButtonHeight;

            return m_VdcPowerButton;
        }

        private void button_vdcPower_button_event(SelectionImageButton sender)
        {
            // Toggles the flag and sets DoResetOnNextKeypadInput on KeypadLogic, then reports the
            // new state through SetVdcPower.
            m_Logic.IsVdcPowerOn = !m_Logic.IsVdcPowerOn;
            m_Logic.DoResetOnNextKeypadInput = true;
            //
            // Communicate changes about Current and onoff with the App
            SetVdcPower();
        }


        #endregion

    }
}
