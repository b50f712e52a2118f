/*
 * A popup form for entering text on a touch screen, where an on-screen VirtualKeyboard edits a
 * private text box. When the input is accepted, the text is copied back to the ClickableTextBox
 * given to Init. Init must run before keys arrive: it places the form bottom-centre on the
 * effective screen, copies the source's text and MaxLength, puts the caret at the end and
 * initialises the keyboard. Printable keys insert at the caret or replace the selection. Control
 * keys move the caret, delete backward or accept, and Up and Down do nothing. Both the keyboard's
 * Enter and a typed return set DialogResult to OK and close the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SuperSverker.hmi;
using SuperSverker.hmi.controls;

namespace SuperSverker.hmi.tools
{
    /// <summary>
    /// Summary description for TouchTextInput.
    /// </summary>
    public class TouchTextInput : System.Windows.Forms.Form
    {
        #region Members
        /// <summary>
        /// Set by Init and written only when the input is accepted, so it must be assigned before
        /// Enter or return is pressed.
        /// </summary>
        private SuperSverker.hmi.controls.ClickableTextBox SourceTextBox;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu1;
        private VirtualKeyboard virtualKeyboard;
        private System.Windows.Forms.TextBox textBox1;
        #endregion

        #region Constructor Destructor dispose
        public TouchTextInput()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }
        #endregion Constructor Destructor dispose

        #region Public Methods

        public void Init(SuperSverker.hmi.controls.ClickableTextBox vktb, string caption)
        {
            //Common position on all popup forms
            int x = 0;
            int y = 0;
            // Centred across the screen and flush with its bottom. For example, an effective width
            // of 800 and a form Width of 640 give x = 80.
            x = (HMISettings.effective_screenwidth - this.Width) / 2;
            y = (HMISettings.effective_screenheight - this.Height);
            this.Location = new Point(x, y);

            this.Text = caption != null ? caption : "";

            SourceTextBox = vktb;
            // The copy gets the source's length limit, which the insert code checks before it
            // accepts a character.
            textBox1.MaxLength = SourceTextBox.MaxLength;
            textBox1.Text = SourceTextBox.Text;
            // Caret at the end of the copied text with nothing selected.
            textBox1.SelectionStart = SourceTextBox.Text.Length;
            textBox1.SelectionLength = 0;
            virtualKeyboard.Init();

            textBox1.Focus();
        }
        /// <summary>
        /// Inserts one character with the same rules as the keyboard handler below.
        /// </summary>
        public void KeyPressed(char kb)
        {
            int pos = textBox1.SelectionStart;
            string ch = kb.ToString();
            // A char always gives a one-character string, so this only filters out the NUL
            // character.
            if (ch.Length > 0 && ch[0] != 0)
            {
                if (pos == textBox1.Text.Length)
                {
                    // When appending, a full box takes nothing: with MaxLength 10 and 10
                    // characters present, the key is ignored.
                    if (pos < textBox1.MaxLength)
                    {
                        textBox1.Text += ch;
                        textBox1.SelectionStart = pos + 1;
                    }
                }
                else
                {
                    // Rebuilds the text as the part before the caret, the new character and the
                    // part after any selection, so a selection is replaced. For example, "abcd"
                    // with the caret at 1 and 2 selected gives "axd" with the caret at 2.
                    string textAfter = "";
                    if (pos > 0)
                    {
                        textAfter = textBox1.Text.Substring(0, pos);
                    }
                    textAfter += ch;
                    textAfter += textBox1.Text.Substring(pos + textBox1.SelectionLength);
                    // If the result would be longer than MaxLength, the whole edit is dropped
                    // instead of cut short.
                    if (textAfter.Length <= textBox1.MaxLength)
                    {
                        textBox1.Text = textAfter;
                        textBox1.SelectionStart = pos + 1;
                        textBox1.SelectionLength = 0;
                    }
                }//eif
            }//eif
            textBox1.Focus();
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Moves the caret one place left, stopping at 0, and clears any selection.
        /// </summary>
        private void MoveLeftButton_Click()
        {
            if (textBox1.SelectionStart > 0)
            {
                textBox1.SelectionStart = textBox1.SelectionStart - 1;
            }//eif
            textBox1.SelectionLength = 0;
        }

        /// <summary>
        /// Moves the caret one place right, stopping at the text length, and clears any selection.
        /// </summary>
        private void MoveRightButton_Click()
        {
            if (textBox1.SelectionStart < textBox1.Text.Length)
            {
                textBox1.SelectionStart = textBox1.SelectionStart + 1;
            }//eif
            textBox1.SelectionLength = 0;
        }

        /// <summary>
        /// Removes the character before the caret together with any selection after it. For
        /// example, "abcd" with the caret at 2 becomes "acd" with the caret at 1.
        /// </summary>
        private void BackSpaceButton_Click()
        {
            int pos = textBox1.SelectionStart;
            if (pos > 0)
            {
                string textAfter = "";
                if (pos > 1)
                    textAfter = textBox1.Text.Substring(0, pos - 1);
                textAfter += textBox1.Text.Substring(pos+textBox1.SelectionLength);
                textBox1.Text = textAfter;
                textBox1.SelectionStart = pos - 1;
                textBox1.SelectionLength = 0;
                // Once the tick count is past the keyboard's BackSpace_MouseDownTime, the method
                // calls itself. The tick count does not go back during these calls, so each call
                // removes one more character until the caret reaches 0.
                if (Environment.TickCount > virtualKeyboard.BackSpace_MouseDownTime)
                {
                    BackSpaceButton_Click();
                }

            }//eif
        }

        #endregion Private Methods

        #region Events
        /// <summary>
        /// The event args are cast to PrintableKeyEventArgs, and the character comes from their ch
        /// field.
        /// </summary>
        private void virtualKeyboard_PrintableKeyPressed(object sender, System.EventArgs e)
        {
            char key = (e as VirtualKeyboard.PrintableKeyEventArgs).ch;

            int pos = textBox1.SelectionStart;
            string ch = key.ToString();
            if (ch.Length > 0 && ch[0] != 0)
            {
                if (pos == textBox1.Text.Length)
                {
                    if (pos < textBox1.MaxLength)
                    {
                        textBox1.Text += ch;
                        textBox1.SelectionStart = pos + 1;
                    }
                }
                else
                {
                    string textAfter = "";
                    if (pos > 0)
                    {
                        textAfter = textBox1.Text.Substring(0, pos);
                    }
                    textAfter += ch;
                    textAfter += textBox1.Text.Substring(pos+textBox1.SelectionLength);
                    if (textAfter.Length <= textBox1.MaxLength)
                    {
                        textBox1.Text = textAfter;
                        textBox1.SelectionStart = pos + 1;
                        textBox1.SelectionLength = 0;
                    }
                }//eif
            }//eif
            textBox1.Focus();
        }

        private void virtualKeyboard_ControlKeyPressed(object sender, System.EventArgs e)
        {
            switch ((int)(e as VirtualKeyboard.ControlKeyEventArgs).key)
            {
                case (int)Keys.Left:
                    MoveLeftButton_Click();
                    break;
                case (int)Keys.Right:
                    MoveRightButton_Click();
                    break;
                case (int)Keys.Back:
                    BackSpaceButton_Click();
                    break;
                case (int)Keys.Enter:
                    // DialogResult is set and the text copied back before Close, so the caller
                    // sees OK with the source already updated.
                    this.DialogResult = DialogResult.OK;
                    SourceTextBox.Text = textBox1.Text;

                    this.Close();
                    break;
                case (int)Keys.Up:
                case (int)Keys.Down:
                    break;
                default:
                    break;
            }
            textBox1.Focus(); 
        }

        private void textBox1_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // A return typed into the text box accepts the input just like the keyboard's Enter.
            // Other characters get normal text-box handling.
            if (e.KeyChar == '\r')
            {
                this.DialogResult = DialogResult.OK;
                SourceTextBox.Text = textBox1.Text;

                this.Close();
            }
        }

        #endregion


        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
		
        #region Windows Form Designer generated code
        /// <summary>
        /// Puts the text box above the keyboard and wires its three handlers. The Manual start
        /// position lets the Location set in Init take effect.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.virtualKeyboard = new SuperSverker.hmi.tools.VirtualKeyboard();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.textBox1.Location = new System.Drawing.Point(25, 3);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(568, 26);
            this.textBox1.TabIndex = 1;
            this.textBox1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox1_KeyPress);
            // 
            // virtualKeyboard
            // 
            this.virtualKeyboard.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.virtualKeyboard.Location = new System.Drawing.Point(0, 35);
            this.virtualKeyboard.Name = "virtualKeyboard";
            this.virtualKeyboard.Size = new System.Drawing.Size(636, 254);
            this.virtualKeyboard.TabIndex = 0;
            this.virtualKeyboard.PrintableKeyPressed += new EventHandler(virtualKeyboard_PrintableKeyPressed);
            this.virtualKeyboard.ControlKeyPressed += new EventHandler(virtualKeyboard_ControlKeyPressed);
            // 
            // TouchTextInput
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(638, 297);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.virtualKeyboard);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TouchTextInput";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "TouchTextInput";
            this.ResumeLayout(false);
        }
        #endregion
        #endregion
    }//eoc
}//eon
