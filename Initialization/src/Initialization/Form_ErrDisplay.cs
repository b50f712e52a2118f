/*
 * Shows a list of error strings in a dialog, one per line, and sizes the dialog to the text. The
 * public constructor measures the joined text with a Graphics from the form and clamps the label
 * height so the red-bordered panel is at most 420 pixels tall. It then places the OK button under
 * the label and centres the panel horizontally and around y = 210. Pressing OK sets
 * DialogResult.OK and closes the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Initialization
{
    public partial class Form_ErrDisplay : Form
    {
        private int win_width;
        private int win_base_height;
        private Graphics G;

        public int[] PtypeNr2GenNr = new int[] { 0, 1, 2, 3, 1, 2, 3, 4, -1, 1, -1, -1, -1, -1, -1, -1 };
        private int m_Distance = 10;
        private int m_Border = 3;

        private Form_ErrDisplay()
        {
            InitializeComponent();
        }

        public Form_ErrDisplay(List<string> ErrorList)
        {
            InitializeComponent();
            SetTranslations();

            G = this.CreateGraphics();
            win_width = m_TextDisplay.Size.Width;
            // This is the panel height minus the label height. With the designer values it is 64 +
            // 20 + 55 + 6 = 145, so it equals panelBackground.Height once the label height is
            // added.
            win_base_height = m_TextDisplay.Top + 2 * m_Distance + buttonOK.Size.Height + 2 * m_Border;

            // one error per line
            string errorText = "\n";
            int lineCount = 0;
            // For {"A","B"} this builds "\nA\nB": a leading blank line, and no newline after the
            // last item.
            foreach (string errorLine in ErrorList)
            {
                errorText += errorLine;
                lineCount++;
                if (lineCount < ErrorList.Count)
                    errorText += "\n";
            }

            // fit the text box to the text, but keep the dialog within the screen
            SizeF textSize = G.MeasureString(errorText, m_TextDisplay.Font, win_width);
            int textHeight = (int)Math.Ceiling(textSize.Height);
            // With a base of 145, the label is capped at 275 pixels, so the panel stays within 420
            // pixels and its top stays at or below 0 when centred on 210.
            if (win_base_height + textHeight > 420)
                textHeight = 420 - win_base_height;

            m_TextDisplay.ClientSize = new Size(win_width, textHeight);
            m_TextDisplay.Text = errorText;

            buttonOK.Location = new Point(m_TextDisplay.Right - buttonOK.Width,
                                          m_TextDisplay.Top + m_TextDisplay.Size.Height + m_Distance);
            panelContent.Height = buttonOK.Bottom + m_Distance;
            panelBackground.Height = panelContent.Height + 2 * m_Border;
            panelBackground.Location = new Point(this.Width / 2 - panelBackground.Width / 2,
                                                 210 - panelBackground.Height / 2);
        }

        private void SetTranslations()
        {
            m_caption.Text = "Error message";
        }

        // background is not painted
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
