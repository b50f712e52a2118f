/*
 * Modal digit-entry keypad for an EditableInt32. It opens showing the current value, which the
 * first digit press replaces, while Delete trims it in place. Digit buttons append their own Text
 * up to MaxDigits, Delete and Clear shorten the text and switch OK off once it is empty, and OK
 * parses the display into the shared EditableInt32 before closing with DialogResult.OK. The
 * decimal and plus/minus buttons are hidden and have no click handlers.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


namespace GardeRix.hmi
{
    class NumericalKeypadForm : Form
    {
        /// <summary>
        /// True while the display still holds the value passed in, so the next digit starts a fresh
        /// number instead of being appended to it.
        /// </summary>
        bool			srcValueDisplayed;
        int				MaxDigits;
        /// <summary>
        /// Held as object and tested by type in ButtonOk_Click, so only an EditableInt32 receives
        /// the result.
        /// </summary>
        object			EditableObject;


        #region Controls
        private System.ComponentModel.IContainer components;

        private MainMenu mainMenu1;

        public Label DisplayLabel;

        private ImageButtonBase ButtonOk;
        private ImageButtonBase ButtonCancel;
        private ImageButtonBase ButtonClear;
        private ImageButtonBase ButtonDelete;
        private ImageButtonBase ButtonDecimal;
        private ImageButtonBase ButtonPlusMinus;
        private ImageButtonBase Button0;
        private ImageButtonBase Button7;
        private ImageButtonBase Button8;
        private ImageButtonBase Button5;
        private ImageButtonBase Button4;
        private ImageButtonBase Button1;
        private ImageButtonBase Button2;
        private ImageButtonBase Button3;
        private ImageButtonBase Button6;
        private ImageButtonBase Button9;
        #endregion



		public NumericalKeypadForm()
		{
			InitializeComponent();
		}



		public NumericalKeypadForm(string name) : this()
		{
			Text = name;
		}



        public NumericalKeypadForm(string name, EditableInt32 ival) : this(name)
		{
			DisplayLabel.Text= ival.Value.ToString();
			srcValueDisplayed = true;
            MaxDigits         = ival.MaxDigits;
            EditableObject	= ival;
		}

      

        #region EventHandlers
        /// <summary>
        /// Shared by all ten digit buttons, and the digit comes from the pressed button's Text.
        /// With MaxDigits 3 and source 42, pressing 7, 8, 9, 1 shows 7, 78, 789, and the 1 is
        /// dropped.
        /// </summary>
        private void NumericButton_Click(object sender, EventArgs e)
		{
            // Clear DisplayLabel if displaying display pre-numerical value
            if (srcValueDisplayed)
            {
                srcValueDisplayed = false;
                DisplayLabel.Text = "";
            }

            // Add character to DisplayLabel;
            if (DisplayLabel.Text.Length < MaxDigits)
            {
                DisplayLabel.Text += (sender as ImageButtonBase).Text;
            }

            // Any digit press leaves text in the display, so OK is offered again after Clear or
            // Delete emptied it.
            ButtonOk.Enabled	= true;
        }



		private void ButtonDelete_Click(object sender, EventArgs e)
		{
            // Delete also works on the source value: 125 becomes 12, and because the flag is now
            // false the next digit is appended to it.
            srcValueDisplayed = false;

			if (DisplayLabel.Text.Length > 0)
			{
				DisplayLabel.Text = DisplayLabel.Text.Substring(0, DisplayLabel.Text.Length-1);
			}
			CheckLength();
		}



        private void ButtonClear_Click(object sender, EventArgs e)
        {
            srcValueDisplayed = false;
            DisplayLabel.Text = "";
            CheckLength();
        }



		/// <summary>
		/// Only disables OK, and enabling it again is left to NumericButton_Click.
		/// </summary>
		private void CheckLength()
		{
            #region Initialization
			if (DisplayLabel.Text.Length == 0)
			{
				ButtonOk.Enabled = false;
			}
			#endregion
		}



		private void ButtonOk_Click(object sender, EventArgs e)
		{
            if (EditableObject is EditableInt32)
            {
                (EditableObject as EditableInt32).Value = Convert.ToInt32(DisplayLabel.Text);
            }

            // ShowDialog returns this value, which NumericalKeypad.Edit compares with OK.
            DialogResult = DialogResult.OK;
			Close();
		}



		private void ButtonCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}
        #endregion


        #region Methods
        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion


        #region Windows Forms Designer generated code
        /// <summary>
        /// This function initializes all components on the screen.
        /// </summary>
        private void InitializeComponent()
		{
            this.mainMenu1 = new MainMenu();
            this.DisplayLabel = new Label();

            this.ButtonDelete = new ImageButtonBase();
            this.ButtonClear = new ImageButtonBase();
            this.ButtonCancel = new ImageButtonBase();
            this.ButtonOk = new ImageButtonBase();
            this.ButtonDecimal = new ImageButtonBase();
            this.ButtonPlusMinus = new ImageButtonBase();

            this.Button0 = new ImageButtonBase();
            this.Button7 = new ImageButtonBase();
            this.Button8 = new ImageButtonBase();
            this.Button5 = new ImageButtonBase();
            this.Button4 = new ImageButtonBase();
            this.Button1 = new ImageButtonBase();
            this.Button2 = new ImageButtonBase();
            this.Button3 = new ImageButtonBase();
            this.Button6 = new ImageButtonBase();
            this.Button9 = new ImageButtonBase();
            this.SuspendLayout();
            // 
            // DisplayLabel
            // 
            this.DisplayLabel.BackColor = Color.Orange;
            this.DisplayLabel.Font = new Font("Tahoma", 30F, FontStyle.Regular);
            this.DisplayLabel.ForeColor = Color.Black;
            this.DisplayLabel.Location = new Point(4, 4);
            this.DisplayLabel.Name = "DisplayLabel";
            this.DisplayLabel.Size = new Size(207, 55);
            this.DisplayLabel.Text = "0";
            this.DisplayLabel.TextAlign = ContentAlignment.MiddleRight;
            // 
            // ButtonDelete
            // 
            this.ButtonDelete.Checked = false;
            this.ButtonDelete.CheckState = CheckState.Unchecked;
            this.ButtonDelete.ImageName = "Buttons_Keypad_Delete";
            this.ButtonDelete.Location = new Point(217, 4);
            this.ButtonDelete.Name = "ButtonDelete";
            this.ButtonDelete.Size = new Size(89, 55);
            this.ButtonDelete.Style = ImageButtonStyle.PushButton;
            this.ButtonDelete.TabIndex = 18;
            this.ButtonDelete.Click += new EventHandler(this.ButtonDelete_Click);
            // 
            // ButtonClear
            // 
            this.ButtonClear.Checked = false;
            this.ButtonClear.CheckState = CheckState.Unchecked;
            this.ButtonClear.ImageName = "Buttons_Keypad_Clear";
            this.ButtonClear.Location = new Point(217, 64);
            this.ButtonClear.Name = "ButtonClear";
            this.ButtonClear.Size = new Size(89, 55);
            this.ButtonClear.Style = ImageButtonStyle.PushButton;
            this.ButtonClear.TabIndex = 16;
            this.ButtonClear.Click += new EventHandler(this.ButtonClear_Click);
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.Checked = false;
            this.ButtonCancel.CheckState = CheckState.Unchecked;
            this.ButtonCancel.ImageName = "Buttons_Keypad_Cancel";
            this.ButtonCancel.Location = new Point(217, 247);
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.Size = new Size(89, 55);
            this.ButtonCancel.Style = ImageButtonStyle.PushButton;
            this.ButtonCancel.TabIndex = 15;
            this.ButtonCancel.Click += new EventHandler(this.ButtonCancel_Click);
            // 
            // ButtonOk
            // 
            this.ButtonOk.Checked = false;
            this.ButtonOk.CheckState = CheckState.Unchecked;
            this.ButtonOk.ImageName = "Buttons_Keypad_OK";
            this.ButtonOk.Location = new Point(217, 186);
            this.ButtonOk.Name = "ButtonOk";
            this.ButtonOk.Size = new Size(89, 55);
            this.ButtonOk.Style = ImageButtonStyle.PushButton;
            this.ButtonOk.TabIndex = 2;
            this.ButtonOk.Click += new EventHandler(this.ButtonOk_Click);
            // 
            // ButtonDecimal
            // 
            this.ButtonDecimal.Checked = false;
            this.ButtonDecimal.CheckState = CheckState.Unchecked;
            this.ButtonDecimal.Font = new Font("Tahoma", 18F, FontStyle.Regular);
            this.ButtonDecimal.ForeColor = Color.White;
            this.ButtonDecimal.ImageName = "Buttons_Keypad";
            this.ButtonDecimal.Location = new Point(146, 247);
            this.ButtonDecimal.Name = "ButtonDecimal";
            this.ButtonDecimal.Size = new Size(65, 55);
            this.ButtonDecimal.Style = ImageButtonStyle.PushButton;
            this.ButtonDecimal.TabIndex = 19;
            this.ButtonDecimal.Text = ".";
            this.ButtonDecimal.Visible = false;
            // 
            // ButtonPlusMinus
            // 
            this.ButtonPlusMinus.Checked = false;
            this.ButtonPlusMinus.CheckState = CheckState.Unchecked;
            this.ButtonPlusMinus.Font = new Font("Tahoma", 18F, FontStyle.Regular);
            this.ButtonPlusMinus.ForeColor = Color.White;
            this.ButtonPlusMinus.ImageName = "Buttons_Keypad";
            this.ButtonPlusMinus.Location = new Point(4, 247);
            this.ButtonPlusMinus.Name = "ButtonPlusMinus";
            this.ButtonPlusMinus.Size = new Size(65, 55);
            this.ButtonPlusMinus.Style = ImageButtonStyle.PushButton;
            this.ButtonPlusMinus.TabIndex = 20;
            this.ButtonPlusMinus.Text = "±";
            this.ButtonPlusMinus.Visible = false;
            // 
            // Button0
            // 
            this.Button0.Checked = false;
            this.Button0.CheckState = CheckState.Unchecked;
            this.Button0.Font = new Font("Tahoma", 18F, FontStyle.Regular);
            this.Button0.ForeColor = Color.White;
            this.Button0.ImageName = "Buttons_Keypad";
            this.Button0.Location = new Point(75, 247);
            this.Button0.Name = "Button0";
            this.Button0.Size = new Size(65, 55);
            this.Button0.Style = ImageButtonStyle.PushButton;
            this.Button0.TabIndex = 21;
            this.Button0.Text = "0";
            this.Button0.Click += new EventHandler(this.NumericButton_Click);
            // 
            // Button7
            // 
            this.Button7.Checked = false;
            this.Button7.CheckState = CheckState.Unchecked;
            this.Button7.Font = new Font("Tahoma", 18F, FontStyle.Regular);
            this.Button7.ForeColor = Color.White;
            this.Button7.ImageName = "Buttons_Keypad";
            this.Button7.Location = new Point(4, 186);
            this.Button7.Name = "Button7";
            this.Button7.Size = new Size(65, 55);
            this.Button7.Style = ImageButtonStyle.PushButton;
            this.Button7.TabIndex = 22;
            this.Button7.Text = "7";
            this.Button7.Click += new EventHandler(this.NumericButton_Click);
            // 
            // Button8
            // 
            this.Button8.Checked = false;
            this.Button8.CheckState = CheckState.Unchecked;
            this.Button8.Font = new Font("Tahoma", 18F, FontStyle.Regular);
            this.Button8.ForeColor = Color.White;
            this.Button8.ImageName = "Buttons_Keypad";
            this.Button8.Location = new Point(75, 186);
            this.Button8.Name = "Button8";
            this.Button8.Size = new Size(65, 55);
            this.Button8.Style = ImageButtonStyle.PushButton;
            this.Button8.TabIndex = 23;
            this.Button8.Text = "8";
            this.Button8.Click += new EventHandler(this.NumericButton_Click);
            // 
            // Button5
            // 
            this.Button5.Checked = false;
            this.Button5.CheckState = CheckState.Unchecked;
            this.Button5.Font = new Font("Tahoma", 18F, FontStyle.Regular);
            this.Button5.ForeColor = Color.White;
            this.Button5.ImageName = "Buttons_Keypad";
            this.Button5.Location = new Point(75, 125);
            this.Button5.Name = "Button5";
            this.Button5.Size = new Size(65, 55);
            this.Button5.Style = ImageButtonStyle.PushButton;
            this.Button5.TabIndex = 24;
            this.Button5.Text = "5";
            this.Button5.Click += new EventHandler(this.NumericButton_Click);
            // 
            // Button4
            // 
            this.Button4.Checked = false;
            this.Button4.CheckState = CheckState.Unchecked;
            this.Button4.Font = new Font("Tahoma", 18F, FontStyle.Regular);
            this.Button4.ForeColor = Color.White;
            this.Button4.ImageName = "Buttons_Keypad";
            this.Button4.Location = new Point(4, 125);
            this.Button4.Name = "Button4";
            this.Button4.Size = new Size(65, 55);
            this.Button4.Style = ImageButtonStyle.PushButton;
            this.Button4.TabIndex = 25;
            this.Button4.Text = "4";
            this.Button4.Click += new EventHandler(this.NumericButton_Click);
            // 
            // Button1
            // 
            this.Button1.Checked = false;
            this.Button1.CheckState = CheckState.Unchecked;
            this.Button1.Font = new Font("Tahoma", 18F, FontStyle.Regular);
            this.Button1.ForeColor = Color.White;
            this.Button1.ImageName = "Buttons_Keypad";
            this.Button1.Location = new Point(4, 64);
            this.Button1.Name = "Button1";
            this.Button1.Size = new Size(65, 55);
            this.Button1.Style = ImageButtonStyle.PushButton;
            this.Button1.TabIndex = 26;
            this.Button1.Text = "1";
            this.Button1.Click += new EventHandler(this.NumericButton_Click);
            // 
            // Button2
            // 
            this.Button2.Checked = false;
            this.Button2.CheckState = CheckState.Unchecked;
            this.Button2.Font = new Font("Tahoma", 18F, FontStyle.Regular);
            this.Button2.ForeColor = Color.White;
            this.Button2.ImageName = "Buttons_Keypad";
            this.Button2.Location = new Point(75, 64);
            this.Button2.Name = "Button2";
            this.Button2.Size = new Size(65, 55);
            this.Button2.Style = ImageButtonStyle.PushButton;
            this.Button2.TabIndex = 27;
            this.Button2.Text = "2";
            this.Button2.Click += new EventHandler(this.NumericButton_Click);
            // 
            // Button3
            // 
            this.Button3.Checked = false;
            this.Button3.CheckState = CheckState.Unchecked;
            this.Button3.Font = new Font("Tahoma", 18F, FontStyle.Regular);
            this.Button3.ForeColor = Color.White;
            this.Button3.ImageName = "Buttons_Keypad";
            this.Button3.Location = new Point(146, 64);
            this.Button3.Name = "Button3";
            this.Button3.Size = new Size(65, 55);
            this.Button3.Style = ImageButtonStyle.PushButton;
            this.Button3.TabIndex = 28;
            this.Button3.Text = "3";
            this.Button3.Click += new EventHandler(this.NumericButton_Click);
            // 
            // Button6
            // 
            this.Button6.Checked = false;
            this.Button6.CheckState = CheckState.Unchecked;
            this.Button6.Font = new Font("Tahoma", 18F, FontStyle.Regular);
            this.Button6.ForeColor = Color.White;
            this.Button6.ImageName = "Buttons_Keypad";
            this.Button6.Location = new Point(146, 125);
            this.Button6.Name = "Button6";
            this.Button6.Size = new Size(65, 55);
            this.Button6.Style = ImageButtonStyle.PushButton;
            this.Button6.TabIndex = 29;
            this.Button6.Text = "6";
            this.Button6.Click += new EventHandler(this.NumericButton_Click);
            // 
            // Button9
            // 
            this.Button9.Checked = false;
            this.Button9.CheckState = CheckState.Unchecked;
            this.Button9.Font = new Font("Tahoma", 18F, FontStyle.Regular);
            this.Button9.ForeColor = Color.White;
            this.Button9.ImageName = "Buttons_Keypad";
            this.Button9.Location = new Point(146, 186);
            this.Button9.Name = "Button9";
            this.Button9.Size = new Size(65, 55);
            this.Button9.Style = ImageButtonStyle.PushButton;
            this.Button9.TabIndex = 30;
            this.Button9.Text = "9";
            this.Button9.Click += new EventHandler(this.NumericButton_Click);
            // 
            // NumericalKeypad
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new Size(312, 311);
            this.ControlBox = false;
            this.Controls.Add(this.Button9);
            this.Controls.Add(this.Button6);
            this.Controls.Add(this.Button3);
            this.Controls.Add(this.Button2);
            this.Controls.Add(this.Button1);
            this.Controls.Add(this.Button4);
            this.Controls.Add(this.Button5);
            this.Controls.Add(this.Button8);
            this.Controls.Add(this.Button7);
            this.Controls.Add(this.Button0);
            this.Controls.Add(this.ButtonPlusMinus);
            this.Controls.Add(this.ButtonDecimal);
            this.Controls.Add(this.ButtonDelete);
            this.Controls.Add(this.ButtonClear);
            this.Controls.Add(this.ButtonCancel);
            this.Controls.Add(this.ButtonOk);
            this.Controls.Add(this.DisplayLabel);
            this.Name = "NumericalKeypad";
            this.ResumeLayout(false);
        }
		#endregion
    }
}
