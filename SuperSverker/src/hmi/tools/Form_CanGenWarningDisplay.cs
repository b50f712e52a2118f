/*
 * Modal warning window that lists active CAN generator warnings as "name: cause" lines.
 * SetCanGenWarning stores a warning word for one generator and fills the text. ShowDlg then starts
 * a one-second timer and shows the dialog only if there is text. Each tick drains the P2P queue:
 * command 0 clears every slot, and any other message stores that generator's state bit. The tick
 * then redraws, or closes the window once no bits remain. The window handle, the screen position
 * and the translation counter are static, so all instances share them.
 */
using System;
using System.ComponentModel;//Required by Visual Dec for property window
using System.Drawing;
using System.Windows.Forms;

using Languages;
using P2pQueue;

namespace SuperSverker.hmi.tools
{
    /// <summary>
    /// Summary description for Form_CanGenWarningDisplay.
    /// </summary>
    public class Form_CanGenWarningDisplay : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        protected Label m_Text;
        protected Label m_caption;
        private Panel panelBackground;
        private Panel panelContent;
        private PictureBox pictureBox1;
        #region Fields

        /// <summary>
        /// Counts timer ticks so the texts are re-translated on every 11th tick.
        /// </summary>
        static int translateCounter = 0;
        /// <summary>
        /// Last window position, shared by all instances; (0,0) means "centre on the next layout".
        /// </summary>
        static Point location = new Point(0, 0);

        public System.Windows.Forms.Timer DisplayTimer;
        private uint h_q;
        /// <summary>
        /// Handle of the main form, looked up once and kept for every later instance and key
        /// forward.
        /// </summary>
        static uint h_wnd = 0;
        private Graphics G;
        private CanErrorStrings CanErrStr;
        /// <summary>
        /// Storage for the 10 CAN nodes warnings
        /// </summary>
        public uint[] GenWarnings = new uint[10];

        private int m_Distance = 10;
        private int m_Border = 15;
        #endregion Fields


        public Form_CanGenWarningDisplay()
        {
            // Looks the handle up only on the first construction; if the main form cannot be
            // found, an exception is thrown.
            if (h_wnd == 0)
            {
                h_wnd = P2PQ.FindWinHandler("MainForm_ApplicationFacade");
            }
            if (h_wnd == 0)
            {
                throw new Exception("Can't find window named: \"MainForm_ApplicationFacade\"");
            }
            CanErrStr = new CanErrorStrings();

            InitializeComponent();
            SetTranslations();

            // Kept for MeasureString in FormatOutput, so the text can be measured before the form
            // is shown.
            G = CreateGraphics();

            DisplayTimer = new System.Windows.Forms.Timer();
            DisplayTimer.Tick += new EventHandler(DisplayTimerEvent);
            DisplayTimer.Interval = 1000;//1000 ms = 1 sekund
        }


        private void SetTranslations()
        {
            Text = "Warning".T();
            m_caption.Text = "Warning".T();
        }

        public DialogResult ShowDlg(uint h_q)
        {
            // Text exists only after SetCanGenWarning has run; without it the dialog is not shown
            // and None is returned.
            if (m_Text.Text.Length > 0)
            {
                this.h_q = h_q;

                DisplayTimer.Enabled = true;

                return ShowDialog();
            }
            else
            {
                return DialogResult.None;
            }
        }
        /// <summary>
        /// Handle new information that a generator as warning or state
        /// </summary>
        /// <param name="CanEmcyPdo"></param>
        public void SetCanGenWarning(PdoQmsg CanEmcyPdo)
        {
            // Generator number is the low four bits of the CAN id; values 10 to 15 fall into slot
            // 8, which has 10 entries.
            int gen_nr = (CanEmcyPdo.GetCanId() & 0xF);
            if (gen_nr > 9)
            { //Only 10 generators are supported so far
                gen_nr = 8;   // Miscellaneous
            }
            // Stores the full MDH word here, while timer updates keep only bit 0x2000.
            GenWarnings[gen_nr] = CanEmcyPdo.MDH;
            FormatOutput(Warnings2String());
        }

        private void ClearAllWarnings()
        {
            for (int i = 0; i < 10; i++)
            {
                GenWarnings[i] = 0;
            }
        }

        private string Warnings2String()
        {
            string string_out = "";

            for (int i = 0; i < 10; i++)
            {
                if (GenWarnings[i] != 0)
                {
                    // Each set bit j adds one line with cause text j; bits with no cause text show
                    // "UnKnown!".
                    for (int j = 0; j < 32; j++)
                    {
                        if ((int)(GenWarnings[i] & (1 << j)) != 0)
                        {
                            string_out += CanErrStr.GetGenName(i) + ": " + CanErrStr.GetError(j) + "\n";
                        }
                    }
                }
            }
            return string_out;
        }

        private void FormatOutput(string Wstr)
        {
            SizeF mstr;
            int mlines;
            int total_height;
            mstr = G.MeasureString(Wstr, m_Text.Font);
            // mlines holds the measured text height in pixels, rounded up, not a line count.
            mlines = (int)Math.Ceiling(mstr.Height);

            // With the designer values the caption ends at 52, so the fixed part is 52+20+30=102,
            // and the text is capped at 318 px, which keeps the window at 420 px or less.
            total_height = m_caption.Bottom + m_Distance * 2 + m_Border * 2;
            if ((total_height + mlines) > 420)
            {
                mlines = (420 - total_height);//Reduce if to high
            }
            m_Text.Top = m_caption.Bottom + m_Distance;
            m_Text.Height = mlines;
            panelContent.Height = m_Text.Bottom + m_Distance;
            panelBackground.Height = panelContent.Height + (m_Border * 2);
            Height = panelBackground.Height;
            if ((location.X == 0) && (location.Y == 0))
            {
                // Centres on a 640x420 area; a 348 px wide, 200 px high form lands at (146, 110).
                location = new Point((640 - Width) / 2, (420 - Height) / 2);
            }
            Location = location;
            m_Text.Text = Wstr;
        }

        private void DisplayTimerEvent(Object myObject, EventArgs myEventArgs)
        {
            // The counter reaches 11 on the 11th tick, re-translates, and starts again from 0.
            if (++translateCounter > 10)
            {
                SetTranslations();
                translateCounter = 0;
            }

            String Wstr = "";
            PdoQmsg PdoMsg = new PdoQmsg();

            // Reads messages until ReadPdoQ returns false, passing 10 as its last argument, so
            // each tick empties the queue.
            while (P2PQ.ReadPdoQ(h_q, PdoMsg, 10) == true)
            {
                if (PdoMsg.cmd == 0)
                {
                    ClearAllWarnings();
                }
                else
                {
                    // Only the 0x2000 bit (bit 13) of MDH is kept, so each stored word here is
                    // either 0 or that single bit.
                    uint MDH = (PdoMsg.MDH & 0x2000); //State bit
                    int gen_nr = (PdoMsg.GetCanId() & 0xF);
                    if (gen_nr > 9)
                    {
                        gen_nr = 8;   // Miscellaneous
                    }
                    GenWarnings[gen_nr] = MDH;
                }
            }
            Wstr = Warnings2String();
            if (Wstr.IsNullOrEmpty() == false)
            {
                FormatOutput(Wstr);
                Show();
            }
            else
            {
                // Stops the timer before closing, and resets the shared position so the next
                // warning opens centred again.
                DisplayTimer.Enabled = false;
                DialogResult = DialogResult.OK;
                Close();
                //Reset dispay position to middle after warnings is removed.
                location.Y = 0;
                location.X = 0;
            }
        }

        /// <summary>
        /// Every keypress is sent to the main form ApplicationFacade.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Forwards every key to the main form's handle with fixed message and parameter
            // values.
            P2PQ.SendWinMsg(h_wnd, 0x0100, (uint)e.KeyValue, 0x40000000); //WM_KEYDOWN
        }

        private void Form_CanGenWarningDisplay_MouseUp(object sender, MouseEventArgs e)
        {
        }


        private void Form_CanGenWarningDisplay_Paint(object sender, PaintEventArgs e)
        {
            // Copies the current position into the shared field, so a moved dialog reopens at the
            // same place.
            location = Location;
        }

        private void Form_CanGenWarningDisplay_Click(object sender, EventArgs e)
        {
            // Stores the current position in the shared field in the same way as the Paint
            // handler.
            location = Location;
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer container only on explicit disposal; the base call runs in
            // both cases.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// This method is required for Windows Forms designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form_CanGenWarningDisplay));
            this.m_Text = new System.Windows.Forms.Label();
            this.m_caption = new System.Windows.Forms.Label();
            this.panelBackground = new System.Windows.Forms.Panel();
            this.panelContent = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panelBackground.SuspendLayout();
            this.panelContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_Text
            // 
            this.m_Text.BackColor = System.Drawing.Color.White;
            this.m_Text.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.m_Text.Location = new System.Drawing.Point(10, 65);
            this.m_Text.Name = "m_Text";
            this.m_Text.Size = new System.Drawing.Size(320, 19);
            // 
            // m_caption
            // 
            this.m_caption.BackColor = System.Drawing.Color.White;
            this.m_caption.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold);
            this.m_caption.ForeColor = System.Drawing.Color.Black;
            this.m_caption.Location = new System.Drawing.Point(77, 15);
            this.m_caption.Name = "m_caption";
            this.m_caption.Size = new System.Drawing.Size(238, 37);
            this.m_caption.Text = "Warning";
            // 
            // panelBackground
            // 
            this.panelBackground.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(114)))), ((int)(((byte)(207)))));
            this.panelBackground.Controls.Add(this.panelContent);
            this.panelBackground.Location = new System.Drawing.Point(0, 0);
            this.panelBackground.Name = "panelBackground";
            this.panelBackground.Size = new System.Drawing.Size(350, 100);
            // 
            // panelContent
            // 
            this.panelContent.BackColor = System.Drawing.Color.White;
            this.panelContent.Controls.Add(this.pictureBox1);
            this.panelContent.Controls.Add(this.m_caption);
            this.panelContent.Controls.Add(this.m_Text);
            this.panelContent.Location = new System.Drawing.Point(3, 3);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new System.Drawing.Size(344, 94);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(10, 10);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(46, 42);
            // 
            // Form_CanGenWarningDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(348, 100);
            this.ControlBox = false;
            this.Controls.Add(this.panelBackground);
            this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular);
            this.Location = new System.Drawing.Point(165, 150);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_CanGenWarningDisplay";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Warning";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Form_CanGenWarningDisplay_Paint);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.panelBackground.ResumeLayout(false);
            this.panelContent.ResumeLayout(false);
            this.ResumeLayout(false);
        } //function InitializeComponent

        #endregion Windows Form Designer generated code
        #endregion Windows Form Designer generated code
    } //Form_CanGenWarningDisplay
} //namespace
