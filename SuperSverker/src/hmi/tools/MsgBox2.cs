/*
 * Shows a modal, always-on-top message dialog with an OK button and, optionally, a Cancel button.
 * Each constructor builds the designer layout, then sets title, message and button placement, and
 * positions the form centred in a 640 by 480 area. The static Show overloads use the private
 * two-argument constructor, so they offer OK only, and they dispose the form when it closes.
 * Callers who need Cancel use the public constructor, call ShowDialog themselves and read the
 * DialogResult set by the button handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SuperSverker.hmi.tools
{
    public partial class MsgBox2 : Form
    {
        /// <summary>
        /// When OK_CANCEL is true, Cancel sits at the left and OK at the right; when it is false,
        /// Cancel is hidden and disabled and OK moves to X 135.
        /// </summary>
        public MsgBox2(string msg, string Header, bool OK_CANCEL)
        {
            if (OK_CANCEL)
            {
                InitializeComponent();
                buttonOK.Location = new Point(267, 118);
                buttonCancel.Visible = true;
                buttonCancel.Enabled = true;
                buttonCancel.Location = new Point(9, 118);
                this.Text            = Header;
                this.labelInformation.Text = msg;
                Point LocationForm  = this.Location;
                Size  sizeForm      = this.Size;
                // Centring uses the outer Size, so a form 385 wide lands at X = (640 - 385) / 2 =
                // 127.
                LocationForm.Y      = (480 - sizeForm.Height) / 2; ;         // From Top
                LocationForm.X      = (640 - sizeForm.Width) / 2;
                this.Location       = new Point(LocationForm.X, LocationForm.Y);

            }
            else
            {
                InitializeComponent();
                // A 110-wide button at X 135 sits near the middle of the 385-wide client area.
                buttonOK.Location = new Point(135, 118);
                buttonCancel.Visible = false;
                buttonCancel.Enabled = false;
                this.Text = Header;
                this.labelInformation.Text = msg;
                Point LocationForm = this.Location;
                Size sizeForm = this.Size;
                LocationForm.Y = (480 - sizeForm.Height) / 2; ;         // From Top
                LocationForm.X = (640 - sizeForm.Width) / 2;
                this.Location = new Point(LocationForm.X, LocationForm.Y);
            }
 
        }


        /// <summary>
        /// Reached only through the Show overloads below, which always give a dialog with OK only.
        /// </summary>
        MsgBox2(string message, string Header)
        {
            InitializeComponent();
            buttonOK.Location = new Point(135, 118);
            buttonCancel.Visible = false;
            buttonCancel.Enabled = false;
            this.Text = Header;
            this.labelInformation.Text = message;
            Point LocationForm = this.Location;
            Size sizeForm = this.Size;
            LocationForm.Y = (480 - sizeForm.Height) / 2; ;         // From Top
            LocationForm.X = (640 - sizeForm.Width) / 2;
            this.Location = new Point(LocationForm.X, LocationForm.Y);
        }

        static public void Show(string msg)
        {
            // An empty header leaves the title bar blank.
            using (MsgBox2 f = new MsgBox2(msg, ""))
            {
                f.ShowDialog();
            }
        }
        static public void Show(string msg, string Header)
        {
            using (MsgBox2 f = new MsgBox2(msg, Header))
            {
                f.ShowDialog();
            }
        }
        private void button1_Click(object sender, EventArgs e)
        {
            // This value is what ShowDialog returns to the caller; Cancel sets Cancel the same
            // way.
            DialogResult = DialogResult.OK;
            this.Close();
        }
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void OK(object sender, EventArgs e)
        {
            
        }
    }
}
