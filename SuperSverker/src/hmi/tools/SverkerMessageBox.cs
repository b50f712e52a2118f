using System.Windows.Forms;
using GardeRix;
using SuperSverker.hmi.controls;
using SuperSverker.hmi.applications;


namespace SuperSverker.hmi.tools
{
    /// <summary>
    /// Displays a message in a modal dialog box.
    /// </summary>
    public class SverkerMessageBox
    {
        public static void Show(string msg)
        {
            // The form is disposed when the dialog closes, so each call builds a new one.
            using (var form = new GenericToolsForm<InformationMessageBox>(new InformationMessageBox(msg)))
            {
                // Blocks until the user closes the box.
                form.ShowDialog();
            }
        }
    }
}
