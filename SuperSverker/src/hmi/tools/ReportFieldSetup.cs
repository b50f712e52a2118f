/*
 * Edits the four report labels held in SuperSverker.REPORT_SETUP. The constructor builds the
 * controls, translates the captions and then loads the stored values. Confirm writes the trimmed
 * text back, while Close discards edits; both close the parent, which must be a Form or the cast
 * throws.
 */
using System;
using System.Windows.Forms;
using SuperSverker.hmi.controls.buttons.Confirmation;

namespace SuperSverker.hmi.tools
{
	public partial class ReportFieldSetup : UserControl
	{
		public ReportFieldSetup()
		{
			InitializeComponent();
			SetTranslations();
			textField1.Text = SuperSverker.REPORT_SETUP.field1;
			textField2.Text = SuperSverker.REPORT_SETUP.field2;
			textField3.Text = SuperSverker.REPORT_SETUP.field3;
			textField4.Text = SuperSverker.REPORT_SETUP.field4;
		}

		private void SetTranslations()
		{
			labelHeader.Text = Languages.Translate.T("Test File Labels");
			labelField1.Text = Languages.Translate.T("Field 1");
			labelField2.Text = Languages.Translate.T("Field 2");
			labelField3.Text = Languages.Translate.T("Field 3");
			labelField4.Text = Languages.Translate.T("Field 4");
		}

		private void confirm_110x501_Click(object sender, EventArgs e)
		{
			// Surrounding whitespace is removed before saving, so a field of only spaces is stored
			// as empty.
			SuperSverker.REPORT_SETUP.field1 = textField1.Text.Trim();
			SuperSverker.REPORT_SETUP.field2 = textField2.Text.Trim();
			SuperSverker.REPORT_SETUP.field3 = textField3.Text.Trim();
			SuperSverker.REPORT_SETUP.field4 = textField4.Text.Trim();
			((Form)this.Parent).Close();
		}

		private void close_110x501_Click(object sender, EventArgs e)
		{
			((Form)this.Parent).Close();
		}
	}
}
