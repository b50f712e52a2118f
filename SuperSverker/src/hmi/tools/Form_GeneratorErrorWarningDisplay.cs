/*
 * Shows a generator error or warning dialog built from a list of message lines and an optional
 * list of error codes, each placed as a label down a scrollable text panel. The constructor adds
 * the labels through helpers that each take the running y offset, advance it by the label height
 * and return it. It then either shrinks the dialog to fit the content or, when the content
 * overflows, attaches a key handler that scrolls the panel. Closing detaches that handler and ends
 * with an OK result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Languages;


namespace SuperSverker.hmi.tools
{
    public class Form_GeneratorErrorWarningDisplay : Form
    {
        /// <summary>
        /// Extra key codes that the knob handler treats as fast scrolling, moving 100 pixels per
        /// press.
        /// </summary>
        private const Keys KEY_FAST_SCROLL_DOWN = (Keys)146;
        private const Keys KEY_FAST_SCROLL_UP = (Keys)147;

        private Graphics G;
        /// <summary>
        /// Set only when the content overflows the text panel, so it stays null for short messages
        /// and the close handler then skips detaching it.
        /// </summary>
        private KeyEventHandler keyDownEvent;

        #region New Private Methods

        /// <summary>
        /// Labels come back white and unplaced; callers add them to the text panel and set their
        /// location at the current offset.
        /// </summary>
        private Label createLabel(Size size, Font font, string txt)
        {
            return new Label()
            {
                BackColor = Color.White,
                Size = size,
                Font = font,
                Text = txt
            };
        }
        private int Error_Code_Add(List<String> codeList, int y_pos)
        {
            Label lbl_MsgStr;

            String codeStr = "";

            // One 20 pixel row per started group of seven codes, e.g. 15 codes give 2 full rows
            // plus a remainder, so 3 rows and a 60 pixel high label.
            int rows = codeList.Count / 7;
            if ((codeList.Count % 7) > 0)
                rows += 1;

            lbl_MsgStr = createLabel(new Size(370, rows * 20),
                                      new Font("Tahoma", 11f, FontStyle.Regular),
                                      "");

            // Codes are joined with a comma and space, with no separator after the last one.
            for (int i = 0; i < codeList.Count; i++)
            {
                codeStr += codeList.ElementAt(i);
                if ((i + 1) < codeList.Count)
                    codeStr += ", ";
            }

            lbl_MsgStr.Text = codeStr;
            panelText.Controls.Add(lbl_MsgStr);
            lbl_MsgStr.Location = new Point(3, y_pos);

            y_pos += lbl_MsgStr.Height;
            return y_pos;
        }
        private int Error_Warning_TextAdd(string str, int y_pos)
        {
            Label lbl_MsgStr;

            // Each message line gets a fixed 25 pixel label, so n lines advance the offset by 25n.
            lbl_MsgStr = createLabel(new Size(370, 25),
                                     new Font("Tahoma", 16f, FontStyle.Regular),
                                     str);
            panelText.Controls.Add(lbl_MsgStr);
            lbl_MsgStr.Location = new Point(3, y_pos);

            y_pos += lbl_MsgStr.Height;
            return y_pos;
        }
        private void ChangeToWarningView()
        {
            pictureBox1.Visible = true;
            pictureBoxError.Visible = false;

            panelBackground.BackColor = Color.FromArgb(0, 114, 207);
            m_caption.Text = Translate.T("WARNING");
        }
        private void SetTranslations()
        {
            m_caption.Text = Translate.T("ERROR");
        }
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // Empty by design to stop default drawing of this control.
        }
        #endregion

        #region ButtonClick & Navigation

        /// <summary>
        /// Detaches the knob handler, if it was attached, before closing so no knob keys reach
        /// this form after it closes.
        /// </summary>
        private void close_110x50_Click(object sender, EventArgs e)
        {
            if (keyDownEvent != null)
                KeyDown -= keyDownEvent;

            // The OK result is what a caller showing this form as a modal dialog receives.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void RotationKnobEventListener(Object sender, KeyEventArgs e)
        {
            // Right and Left scroll by 5 pixels, Down and Up by 20; any other key does nothing but
            // is still marked handled.
            switch (e.KeyCode)
            {
                case Keys.Right:
                    Increase(5);
                    break;
                case Keys.Left:
                    Decrease(5);
                    break;
                case Keys.Down:
                    Increase(20);
                    break;
                case Keys.Up:
                    Decrease(20);
                    break;
                case KEY_FAST_SCROLL_DOWN:
                    Increase(100);
                    break;
                case KEY_FAST_SCROLL_UP:
                    Decrease(100);
                    break;
            }
            e.Handled = true;
        }
        public void Increase(int speed)
        {
            Point p = panelText.AutoScrollPosition;
            // The getter reports the scroll offset as a negative number while the setter takes a
            // positive one, so the sign is flipped first; e.g. a reading of -40 plus 5 sets the
            // position to 45.
            Point newP = new Point(p.X, -panelText.AutoScrollPosition.Y);
            newP.Y += speed;
            panelText.AutoScrollPosition = newP;
        }

        public void Decrease(int speed)
        {
            Point p = panelText.AutoScrollPosition;
            Point newP = new Point(p.X, -panelText.AutoScrollPosition.Y);
            newP.Y -= speed;
            panelText.AutoScrollPosition = newP;
        }
        #endregion

        #region Constructor & Destructor & Windows Form Designer generated code
        public Form_GeneratorErrorWarningDisplay(int Severity, List<string> paramList, List<string> errorCodeList)
        {
            InitializeComponent();
            SetTranslations();

            //Add text/Labels based on parameter list.
            int y_pos = m_caption.Location.Y + m_caption.Height + 20;

            try
            {
                foreach (string txt in paramList)
                {
                    y_pos = Error_Warning_TextAdd(txt, y_pos);
                }

                if (errorCodeList != null && errorCodeList.Count > 0)
                {
                    // A 50 pixel gap separates the code list from the message lines.
                    y_pos = y_pos + 50;
                    y_pos = Error_Code_Add(errorCodeList, y_pos);
                }

                y_pos += 10;

                // With the caption at Y 10 and 42 high, content starts at 72; three message lines
                // and no codes give 72 + 75 + 10 = 157, which fits the 320 pixel panel, so the
                // panels shrink by 163 and the background, now 232 high, is centred at (400 - 232)
                // / 2 = 84.
                if (y_pos <= panelText.Height) //resize and locate based on content
                {
                    int scrollReduction = panelText.Height - y_pos;

                    panelText.Height = y_pos;
                    panelContent.Height = panelContent.Height - scrollReduction;
                    panelBackground.Height = panelBackground.Height - scrollReduction;

                    close_110x50.Location = new Point(close_110x50.Location.X, close_110x50.Location.Y - scrollReduction);
                    panelBackground.Location = new Point(panelBackground.Location.X, (400 - panelBackground.Height) / 2);
                }
                else
                { //let scrolling work
                    // The form previews keys, so the knob keys are taken from the form's KeyDown
                    // whichever control holds focus.
                    Focus();
                    panelText.Focus();
                    keyDownEvent = new KeyEventHandler(RotationKnobEventListener);
                    KeyDown += keyDownEvent;
                }
            }
            catch
            {
                // Any exception while building the labels, such as a null message list in the
                // loop, is rethrown as this one with a fixed message.
                throw new Exception("Illegal parameter list!");
            }

            pictureBox1.Visible = false;
            pictureBoxError.Visible = true;

            // Severity 4 keeps the red background and error picture set up in the designer code;
            // any other value switches to the blue warning look and caption.
            if (Severity != 4) ChangeToWarningView();

            G = CreateGraphics();
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_GeneratorErrorWarningDisplay));
            this.panelBackground = new System.Windows.Forms.Panel();
            this.panelContent = new System.Windows.Forms.Panel();
            this.close_110x50 = new ImageButton();
            this.panelText = new System.Windows.Forms.Panel();
            this.pictureBoxError = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.m_caption = new System.Windows.Forms.Label();
            this.panelBackground.SuspendLayout();
            this.panelContent.SuspendLayout();
            this.panelText.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBackground
            // 
            this.panelBackground.BackColor = System.Drawing.Color.Red;
            this.panelBackground.Controls.Add(this.panelContent);
            this.panelBackground.Location = new System.Drawing.Point(115, 25);
            this.panelBackground.Name = "panelBackground";
            this.panelBackground.Size = new System.Drawing.Size(430, 395);
            // 
            // panelContent
            // 
            this.panelContent.BackColor = System.Drawing.Color.White;
            this.panelContent.Controls.Add(this.close_110x50);
            this.panelContent.Controls.Add(this.panelText);
            this.panelContent.Location = new System.Drawing.Point(4, 4);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new System.Drawing.Size(422, 387);
            // 
            // close_110x50
            // 
            this.close_110x50.BackColor = System.Drawing.Color.Red;
            this.close_110x50.Checked = false;
            this.close_110x50.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.close_110x50.ForeColor = System.Drawing.Color.White;
            this.close_110x50.ImageName = "Close_110x50";
            this.close_110x50.Location = new System.Drawing.Point(306, 330);
            this.close_110x50.Name = "close_110x50";
            this.close_110x50.Size = new System.Drawing.Size(110, 50);
            this.close_110x50.Style = ImageButtonStyle.PushButton;
            this.close_110x50.TabIndex = 8;
            this.close_110x50.Click += new System.EventHandler(this.close_110x50_Click);
            // 
            // panelText
            // 
            this.panelText.AutoScroll = true;
            this.panelText.BackColor = System.Drawing.Color.White;
            this.panelText.Controls.Add(this.pictureBoxError);
            this.panelText.Controls.Add(this.pictureBox1);
            this.panelText.Controls.Add(this.m_caption);
            this.panelText.Location = new System.Drawing.Point(0, 3);
            this.panelText.Name = "panelText";
            this.panelText.Size = new System.Drawing.Size(422, 320);
            // 
            // pictureBoxError
            // 
            this.pictureBoxError.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxError.Image")));
            this.pictureBoxError.Location = new System.Drawing.Point(9, 3);
            this.pictureBoxError.Name = "pictureBoxError";
            this.pictureBoxError.Size = new System.Drawing.Size(52, 52);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(9, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(46, 42);
            // 
            // m_caption
            // 
            this.m_caption.BackColor = System.Drawing.Color.White;
            this.m_caption.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold);
            this.m_caption.ForeColor = System.Drawing.Color.Black;
            this.m_caption.Location = new System.Drawing.Point(67, 10);
            this.m_caption.Name = "m_caption";
            this.m_caption.Size = new System.Drawing.Size(287, 42);
            this.m_caption.Text = "Error message";
            this.m_caption.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // Form_GeneratorErrorWarningDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.ControlBox = false;
            this.Controls.Add(this.panelBackground);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.Name = "Form_GeneratorErrorWarningDisplay";
            this.Text = "Form_CanGenErrDisplay";
            this.TopMost = true;
            this.panelBackground.ResumeLayout(false);
            this.panelContent.ResumeLayout(false);
            this.panelText.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        public System.Windows.Forms.Panel panelText;
        private IContainer components;
        private Panel panelBackground;
        private Panel panelContent;
        private PictureBox pictureBoxError;
        private PictureBox pictureBox1;
        public Label m_caption;
        public ImageButton close_110x50;
    }
}
