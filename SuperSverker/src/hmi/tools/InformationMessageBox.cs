/*
 * User control showing the given text; its OK button calls DialogResultSet on the parent with
 * DialogResult.OK.
 */
using System.Windows.Forms;

namespace SuperSverker.hmi.tools
{
    public partial class InformationMessageBox : UserControl
    {
        public InformationMessageBox(string message)
        {
            InitializeComponent();
            labelInformation.Text = message;
        }

        private void button1_Click(object sender, System.EventArgs e)
        {
            this.Parent.DialogResultSet(DialogResult.OK);
        }
    }
}
