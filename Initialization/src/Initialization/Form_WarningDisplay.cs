namespace Initialization
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// This is the form handling the warning display dialog box when CAN generation mismatch occurs
    /// </summary>
    public partial class Form_WarningDisplay : Form
    {
        #region Private Data

        private int win_width;
        private int win_base_height;
        private Graphics G;

        #endregion
        
        #region Public Data (for PPC generation code)

        /// <summary>
        /// Indexed by values 0 to 15. An entry of -1 means that index has no generation number.
        /// </summary>
        public int[] PtypeNr2GenNr = new int[] { 0, 1, 2, 3, 1, 2, 3, 4, -1, 1, -1, -1, -1, -1, -1, -1 };

        #endregion 

        #region Extra window management vars
        private int m_Distance = 10;
        private int m_Border = 3;

        private Form_WarningDisplay()
        {
            InitializeComponent();
        }


        public Form_WarningDisplay(List<String> ErrorList)
        {
            InitializeComponent();

            SetTranslations();

            // Used only to measure the text height below.
            G = this.CreateGraphics(); // get a graphic context for text width calculation
            
            win_width = m_TextDisplay.Size.Width; // width will remain the same
            // height will adjust
            win_base_height = m_TextDisplay.Top + 2 * m_Distance + buttonOK.Size.Height
                + 2 * m_Border;

            // Separators go only between entries, so there is no trailing newline. An empty list
            // yields just "\n".
            String fill = "\n"; // make the error texts start on a new line within the graphic box
            int entries = 0;
            foreach (String error in ErrorList)
            {
                fill += error;
                entries++;
                if (entries < ErrorList.Count())
                {
                    fill += "\n";
                }
            }


            SizeF size = G.MeasureString(fill, m_TextDisplay.Font, win_width);// how much size does it require

            int win_height = (int)Math.Ceiling(size.Height);  // our new height
            // Caps the total height at 420 px, leaving at most 275 px for text with the sizes
            // above. Longer text is cut off.
            if (win_base_height + win_height > 420)
            {
                win_height = 420 - win_base_height;
            }

            // Set the new height and location of relevant widgets on the form
            m_TextDisplay.ClientSize = new System.Drawing.Size(win_width, win_height);
            m_TextDisplay.Text = fill;

            // place the button below the text
            buttonOK.Location = new Point(m_TextDisplay.Right - buttonOK.Width, m_TextDisplay.Top + m_TextDisplay.Size.Height + m_Distance);

            // content box height
            panelContent.Height = buttonOK.Bottom + m_Distance;

            // background box height
            panelBackground.Height = panelContent.Height + 2 * m_Border;

            // Centred horizontally and around y = 210, which is half the 420 px cap.
            panelBackground.Location = new Point(this.Width / 2 - panelBackground.Width / 2, 210 - panelBackground.Height / 2);
        }

        #endregion

        #region Translations and other file mangement operations

        private void SetTranslations()
        {
                m_caption.Text = "Warning";  
         }
        #endregion
        
        #region Control bar
        /// <summary>
        /// Ends the dialog with OK, the same as the OK button.
        /// </summary>
        private void close_110x501_button_event(EventArgs sender)
        {
            DialogResult = DialogResult.OK;   // exit the dialog box with OK return value
            Close();                          // close dialog box
        }
        #endregion
                
        #region Background painting
         
        /// <summary>
        /// Left empty so the form background is never erased before painting.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // Just overrides the base class event handler (draw backround) 
        }
        #endregion

        #region Event handlers for the buttons (apart from the close button)

        private void buttonOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;     // exit the dialog box with OK return value
            Close();                            // close dialog box
        }
        #endregion
    }
}
