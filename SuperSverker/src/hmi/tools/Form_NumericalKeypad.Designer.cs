namespace SuperSverker.hmi.tools
{
    partial class Form_NumericalKeypad
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.onCheckBox = new ImageButton();
            this.button15 = new ImageButton();
            this.button12 = new ImageButton();
            this.button14 = new ImageButton();
            this.button13 = new ImageButton();
            this.button11 = new ImageButton();
            this.button10 = new ImageButton();
            this.button0 = new ImageButton();
            this.button9 = new ImageButton();
            this.button8 = new ImageButton();
            this.button7 = new ImageButton();
            this.button6 = new ImageButton();
            this.button5 = new ImageButton();
            this.button4 = new ImageButton();
            this.button3 = new ImageButton();
            this.button2 = new ImageButton();
            this.button1 = new ImageButton();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Orange;
            this.label1.Font = new System.Drawing.Font("Tahoma", 30F, System.Drawing.FontStyle.Regular);
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(3, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(207, 55);
            this.label1.Text = "0";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // onCheckBox
            // 
            this.onCheckBox.BackColor = System.Drawing.Color.Green;
            this.onCheckBox.Checked = false;
            this.onCheckBox.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.onCheckBox.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.onCheckBox.ForeColor = System.Drawing.Color.White;
            this.onCheckBox.ImageName = "Buttons_Keypad_ON_OFF";
            this.onCheckBox.Location = new System.Drawing.Point(216, 125);
            this.onCheckBox.Name = "onCheckBox";
            this.onCheckBox.Size = new System.Drawing.Size(89, 55);
            this.onCheckBox.Style = ImageButtonStyle.CheckBox;
            this.onCheckBox.TabIndex = 18;
            this.onCheckBox.Visible = false;
            this.onCheckBox.CheckedChanged += new System.EventHandler(this.onCheckBox_CheckedChanged);
            // 
            // button15
            // 
            this.button15.BackColor = System.Drawing.Color.Blue;
            this.button15.Checked = false;
            this.button15.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.button15.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.button15.ForeColor = System.Drawing.Color.White;
            this.button15.ImageName = "Buttons_Keypad";
            this.button15.Location = new System.Drawing.Point(3, 247);
            this.button15.Name = "button15";
            this.button15.Size = new System.Drawing.Size(65, 55);
            this.button15.Style = ImageButtonStyle.PushButton;
            this.button15.TabIndex = 17;
            this.button15.Text = "±";
            this.button15.Click += new System.EventHandler(this.chsButtonClick);
            // 
            // button12
            // 
            this.button12.BackColor = System.Drawing.Color.Blue;
            this.button12.Checked = false;
            this.button12.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.button12.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.button12.ForeColor = System.Drawing.Color.White;
            this.button12.ImageName = "Buttons_Keypad";
            this.button12.Location = new System.Drawing.Point(145, 247);
            this.button12.Name = "button12";
            this.button12.Size = new System.Drawing.Size(65, 55);
            this.button12.Style = ImageButtonStyle.PushButton;
            this.button12.TabIndex = 16;
            this.button12.Text = ".";
            this.button12.Click += new System.EventHandler(this.decimalButton_Click);
            // 
            // button14
            // 
            this.button14.BackColor = System.Drawing.Color.Red;
            this.button14.Checked = false;
            this.button14.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.button14.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
            this.button14.ForeColor = System.Drawing.Color.White;
            this.button14.ImageName = "Buttons_Keypad_Cancel";
            this.button14.Location = new System.Drawing.Point(216, 247);
            this.button14.Name = "button14";
            this.button14.Size = new System.Drawing.Size(89, 55);
            this.button14.Style = ImageButtonStyle.PushButton;
            this.button14.TabIndex = 15;
            this.button14.Click += new System.EventHandler(this.button14_Click);
            // 
            // button13
            // 
            this.button13.BackColor = System.Drawing.Color.Green;
            this.button13.Checked = false;
            this.button13.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.button13.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.button13.ForeColor = System.Drawing.Color.White;
            this.button13.ImageName = "Buttons_Keypad_OK";
            this.button13.Location = new System.Drawing.Point(216, 186);
            this.button13.Name = "button13";
            this.button13.Size = new System.Drawing.Size(89, 55);
            this.button13.Style = ImageButtonStyle.PushButton;
            this.button13.TabIndex = 14;
            this.button13.Click += new System.EventHandler(this.button13_Click);
            // 
            // button11
            // 
            this.button11.BackColor = System.Drawing.Color.Blue;
            this.button11.Checked = false;
            this.button11.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.button11.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.button11.ForeColor = System.Drawing.Color.White;
            this.button11.ImageName = "Buttons_Keypad_Clear";
            this.button11.Location = new System.Drawing.Point(216, 64);
            this.button11.Name = "button11";
            this.button11.Size = new System.Drawing.Size(89, 55);
            this.button11.Style = ImageButtonStyle.PushButton;
            this.button11.TabIndex = 12;
            this.button11.Click += new System.EventHandler(this.button11_Click);
            // 
            // button10
            // 
            this.button10.BackColor = System.Drawing.Color.Blue;
            this.button10.Checked = false;
            this.button10.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.button10.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.button10.ForeColor = System.Drawing.Color.White;
            this.button10.ImageName = "Buttons_Keypad_Delete";
            this.button10.Location = new System.Drawing.Point(216, 3);
            this.button10.Name = "button10";
            this.button10.Size = new System.Drawing.Size(89, 55);
            this.button10.Style = ImageButtonStyle.PushButton;
            this.button10.TabIndex = 11;
            this.button10.Click += new System.EventHandler(this.button10_Click);
            // 
            // button0
            // 
            this.button0.BackColor = System.Drawing.Color.Blue;
            this.button0.Checked = false;
            this.button0.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.button0.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.button0.ForeColor = System.Drawing.Color.White;
            this.button0.ImageName = "Buttons_Keypad";
            this.button0.Location = new System.Drawing.Point(74, 247);
            this.button0.Name = "button0";
            this.button0.Size = new System.Drawing.Size(65, 55);
            this.button0.Style = ImageButtonStyle.PushButton;
            this.button0.TabIndex = 10;
            this.button0.Text = "0";
            this.button0.Click += new System.EventHandler(this.button_Click);
            // 
            // button9
            // 
            this.button9.BackColor = System.Drawing.Color.Blue;
            this.button9.Checked = false;
            this.button9.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.button9.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.button9.ForeColor = System.Drawing.Color.White;
            this.button9.ImageName = "Buttons_Keypad";
            this.button9.Location = new System.Drawing.Point(145, 186);
            this.button9.Name = "button9";
            this.button9.Size = new System.Drawing.Size(65, 55);
            this.button9.Style = ImageButtonStyle.PushButton;
            this.button9.TabIndex = 9;
            this.button9.Text = "9";
            this.button9.Click += new System.EventHandler(this.button_Click);
            // 
            // button8
            // 
            this.button8.BackColor = System.Drawing.Color.Blue;
            this.button8.Checked = false;
            this.button8.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.button8.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.button8.ForeColor = System.Drawing.Color.White;
            this.button8.ImageName = "Buttons_Keypad";
            this.button8.Location = new System.Drawing.Point(74, 186);
            this.button8.Name = "button8";
            this.button8.Size = new System.Drawing.Size(65, 55);
            this.button8.Style = ImageButtonStyle.PushButton;
            this.button8.TabIndex = 8;
            this.button8.Text = "8";
            this.button8.Click += new System.EventHandler(this.button_Click);
            // 
            // button7
            // 
            this.button7.BackColor = System.Drawing.Color.Blue;
            this.button7.Checked = false;
            this.button7.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.button7.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.button7.ForeColor = System.Drawing.Color.White;
            this.button7.ImageName = "Buttons_Keypad";
            this.button7.Location = new System.Drawing.Point(3, 186);
            this.button7.Name = "button7";
            this.button7.Size = new System.Drawing.Size(65, 55);
            this.button7.Style = ImageButtonStyle.PushButton;
            this.button7.TabIndex = 7;
            this.button7.Text = "7";
            this.button7.Click += new System.EventHandler(this.button_Click);
            // 
            // button6
            // 
            this.button6.BackColor = System.Drawing.Color.Blue;
            this.button6.Checked = false;
            this.button6.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.button6.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.button6.ForeColor = System.Drawing.Color.White;
            this.button6.ImageName = "Buttons_Keypad";
            this.button6.Location = new System.Drawing.Point(145, 125);
            this.button6.Name = "button6";
            this.button6.Size = new System.Drawing.Size(65, 55);
            this.button6.Style = ImageButtonStyle.PushButton;
            this.button6.TabIndex = 6;
            this.button6.Text = "6";
            this.button6.Click += new System.EventHandler(this.button_Click);
            // 
            // button5
            // 
            this.button5.BackColor = System.Drawing.Color.Blue;
            this.button5.Checked = false;
            this.button5.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.button5.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.button5.ForeColor = System.Drawing.Color.White;
            this.button5.ImageName = "Buttons_Keypad";
            this.button5.Location = new System.Drawing.Point(74, 125);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(65, 55);
            this.button5.Style = ImageButtonStyle.PushButton;
            this.button5.TabIndex = 5;
            this.button5.Text = "5";
            this.button5.Click += new System.EventHandler(this.button_Click);
            // 
            // button4
            // 
            this.button4.BackColor = System.Drawing.Color.Blue;
            this.button4.Checked = false;
            this.button4.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.button4.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.button4.ForeColor = System.Drawing.Color.White;
            this.button4.ImageName = "Buttons_Keypad";
            this.button4.Location = new System.Drawing.Point(3, 125);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(65, 55);
            this.button4.Style = ImageButtonStyle.PushButton;
            this.button4.TabIndex = 4;
            this.button4.Text = "4";
            this.button4.Click += new System.EventHandler(this.button_Click);
            // 
            // button3
            // 
            this.button3.BackColor = System.Drawing.Color.Blue;
            this.button3.Checked = false;
            this.button3.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.button3.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.button3.ForeColor = System.Drawing.Color.White;
            this.button3.ImageName = "Buttons_Keypad";
            this.button3.Location = new System.Drawing.Point(145, 64);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(65, 55);
            this.button3.Style = ImageButtonStyle.PushButton;
            this.button3.TabIndex = 3;
            this.button3.Text = "3";
            this.button3.Click += new System.EventHandler(this.button_Click);
            // 
            // button2
            // 
            this.button2.BackColor = System.Drawing.Color.Blue;
            this.button2.Checked = false;
            this.button2.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.button2.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.button2.ForeColor = System.Drawing.Color.White;
            this.button2.ImageName = "Buttons_Keypad";
            this.button2.Location = new System.Drawing.Point(74, 64);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(65, 55);
            this.button2.Style = ImageButtonStyle.PushButton;
            this.button2.TabIndex = 2;
            this.button2.Text = "2";
            this.button2.Click += new System.EventHandler(this.button_Click);
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.Color.Blue;
            this.button1.Checked = false;
            this.button1.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.button1.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular);
            this.button1.ForeColor = System.Drawing.Color.White;
            this.button1.ImageName = "Buttons_Keypad";
            this.button1.Location = new System.Drawing.Point(3, 64);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(65, 55);
            this.button1.Style = ImageButtonStyle.PushButton;
            this.button1.TabIndex = 1;
            this.button1.Text = "1";
            this.button1.Click += new System.EventHandler(this.button_Click);
            // 
            // Form_NumericalKeypad
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.ClientSize = new System.Drawing.Size(312, 308);
            this.ControlBox = false;
            this.Controls.Add(this.onCheckBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button15);
            this.Controls.Add(this.button12);
            this.Controls.Add(this.button14);
            this.Controls.Add(this.button13);
            this.Controls.Add(this.button11);
            this.Controls.Add(this.button10);
            this.Controls.Add(this.button0);
            this.Controls.Add(this.button9);
            this.Controls.Add(this.button8);
            this.Controls.Add(this.button7);
            this.Controls.Add(this.button6);
            this.Controls.Add(this.button5);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.KeyPreview = true;
            this.Name = "Form_NumericalKeypad";
            this.Text = " ";
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        private ImageButton button1;
        private ImageButton button2;
        private ImageButton button3;
        private ImageButton button4;
        private ImageButton button5;
        private ImageButton button6;
        private ImageButton button7;
        private ImageButton button8;
        private ImageButton button9;
        private ImageButton button0;
        private ImageButton button10;
        private ImageButton button11;
        private ImageButton button13;
        private ImageButton button14;
        private ImageButton button12;
        private ImageButton button15;
        public System.Windows.Forms.Label label1;
        public ImageButton onCheckBox;
    }
}
