/*
 * Shows generator error or warning lines, plus an optional comma-separated list of error codes, in
 * a modal dialog. The constructor stacks one label per line below the caption. It then shrinks the
 * panels and centres the frame when the text fits, or hooks the rotation-knob keys to scroll the
 * text panel when it does not. Severity 4 keeps the red error view; any other value switches to
 * the blue warning view. The close button removes the key handler and closes with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;

namespace SuperSverker.hmi.tools
{
    public partial class GeneratorErrorWarningDisplay : Form
    {
        /// <summary>
        /// Extra key codes handled by the knob listener, each scrolling the text by 100 pixels.
        /// </summary>
        private const Keys PowerOnFwdKey = (Keys)146;
        private const Keys PowerOffFwdKey = (Keys)147;

        Graphics G;
        private KeyEventHandler keyDownEvent;

        public GeneratorErrorWarningDisplay(int Severity, List<string> paramList, List<string> errorCodeList)
        {
            InitializeComponent();
            SetTranslations();

            // Stacking starts 20 pixels below the caption: with the designer layout that is 10 +
            // 42 + 20 = 72.
            int y_pos = m_caption.Location.Y + m_caption.Height + 20;

            try
            {
                foreach (string s in paramList)
                {
                    y_pos = Error_Warning_TextAdd(s, y_pos);
                }

                if (errorCodeList != null && errorCodeList.Count > 0)
                {
                    y_pos += 50;
                    y_pos = Error_Code_Add(errorCodeList, y_pos);
                }
                y_pos += 10; //Add space between last text and panel's bottom border

                // Example: two lines and no codes give 72 + 2 × 25 + 10 = 132, so pixelAdjust is
                // 320 - 132 = 188; the content panel becomes 199 high, the frame 207, the close
                // button moves up to y 142 and the frame is centred at (400 - 207) / 2 = 96.
                if (y_pos <= panelText.Height)
                {
                    //Adjust form to smaller size
                    int pixelAdjust = panelText.Height - y_pos;
                    panelText.Height = y_pos;
                    panelContent.Height = panelContent.Height - pixelAdjust;
                    panelBackground.Height = panelBackground.Height - pixelAdjust;
                    close_110x50.Location = new Point(close_110x50.Location.X, close_110x50.Location.Y - pixelAdjust);
                    panelBackground.Location = new Point(panelBackground.Location.X, ((480-80) - panelBackground.Height) / 2);
                }
                else
                {
                    // The form previews keys, so the knob keys are taken from the form's KeyDown
                    // whichever control holds focus.
                    base.Focus();
                    panelText.Focus();
                    // The handler is attached only on this branch, which is why the close handler
                    // checks for null before removing it.
                    keyDownEvent = new KeyEventHandler(RotationKnobEventListener);
                    KeyDown += keyDownEvent;
                }
            }
            catch
            {
                // Any failure while building the labels, such as a null paramList, surfaces as
                // this generic exception, and the original exception is not kept.
                throw new Exception("Illegal parameter list!");
            }

            pictureBox1.Visible = false;
            pictureBoxError.Visible = true;

            if (Severity != 4)
            {
                ChangeToWarningView();
            }
            
            G = CreateGraphics(); 
        }

        private Label createLabel(Size size, Font font, string txt)
        {
            return new Label()
            {
                BackColor = System.Drawing.Color.White,
                Size = size,
                Font = font,
                Text = txt
            };
        }

        private int Error_Code_Add(List<string> codeList, int y_pos)
        {
            Label lab;
            string codes = "";
            // Rows are rounded up: 9 codes give 9 / 7 = 1 plus 1 for the remainder, so the label
            // is 2 × 20 = 40 pixels high.
            int errorCount = codeList.Count / 7; //Number of rows for 7 errors/row
            if (codeList.Count % 7 > 0)
            {
                errorCount++;
            }
            lab = createLabel(new Size(370, errorCount * 20), new Font("Tahoma", 11, FontStyle.Regular), "");
           
            for (int i = 0; i < codeList.Count; i++)
            {
                codes += codeList.ElementAt(i);
                if (i + 1 < codeList.Count)
                {
                    codes += ", ";
                }   
            }

            lab.Text = codes; //Add error codes in string.
            panelText.Controls.Add(lab);
            lab.Location = new Point(3, y_pos);
            // Returns the next free y position, which the constructor uses to size the panel.
            y_pos += lab.Height;
            return y_pos;
        }

        private int Error_Warning_TextAdd(string str, int y_pos)
        {
            Label lab = createLabel(new Size(370, 25), new Font("Tahoma", 16, FontStyle.Regular), str);
            panelText.Controls.Add(lab);
            lab.Location = new Point(3, y_pos);
            y_pos += lab.Height;
            return y_pos;
        }

        private void ChangeToWarningView()
        {
            //Change bordercolors and caption
            this.pictureBox1.Visible = true;
            this.pictureBoxError.Visible = false;
            this.panelBackground.BackColor = Color.FromArgb(0, 114, 207);
            this.m_caption.Text = Languages.Translate.T("WARNING");
        }

        private void SetTranslations()
        {
            m_caption.Text = Languages.Translate.T("ERROR");
        }

        /// <summary>
        /// Left empty, so the form never paints its own background and only the child controls
        /// draw.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }

        void close_110x50_Click(object sender, EventArgs e)
        {
            if (keyDownEvent != null)
            {
                KeyDown -= keyDownEvent;
            }
            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void RotationKnobEventListener(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Left:
                    Decrease(5);
                    break;

                case Keys.Right:
                    Increase(5);
                    break;

                case Keys.Up:
                    Decrease(20);
                    break;

                case Keys.Down:
                    Increase(20);
                    break;

                case PowerOnFwdKey:
                    Increase(100);
                    break;
                case PowerOffFwdKey:
                    Decrease(100);
                    break;
            }

            // Every key is marked handled, including ones not listed above.
            e.Handled = true;
        }

        public void Increase(int speed)
        {
            int x = panelText.AutoScrollPosition.X;
            // AutoScrollPosition reads back negative offsets but is set with positive ones, so Y
            // is negated first; scrolled 40 pixels down it reads -40, and Increase(20) sets 60.
            Point newPos = new Point(x, -panelText.AutoScrollPosition.Y);
            newPos.Y += speed;
            panelText.AutoScrollPosition = newPos;
        }

        public void Decrease(int speed)
        {
            int x = panelText.AutoScrollPosition.X;
            // Same negation as Increase, but subtracting, so Left, Up and the power-off key scroll
            // toward the top.
            Point newPos = new Point(x, -panelText.AutoScrollPosition.Y);
            newPos.Y -= speed;
            panelText.AutoScrollPosition = newPos;
        }
    }
}
