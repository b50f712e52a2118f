/*
 * Read-only text preview panel. The constructor sets the translated caption and button text,
 * LoadPreview replaces the shown text, and the close button hides the control.
 */
using System;
using System.Windows.Forms;

using Languages;

namespace SuperSverker.hmi.controls
{
    public partial class PreviewBox : UserControl
    {
        public PreviewBox()
        {
            InitializeComponent();
            panelLabel.Text = Translate.T("PREVIEW");
            ClosePreviewButton.Text = Translate.T("CLOSE PREVIEW");
        }

        public void LoadPreview(String preview)
        {
            previewTextBox.Text = preview;
        }


        private void previewTextBox_KeyDown(object sender, KeyEventArgs e)
        {
        }


        private void ClosePreviewButton_Click( object sender, EventArgs e )
        {
            // The button's parent is this control, so the preview hides itself rather than closing
            // a form.
            ClosePreviewButton.Parent.Visible = false;
        }
    }
}
