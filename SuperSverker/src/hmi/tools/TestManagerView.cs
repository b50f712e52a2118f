/*
 * A screen that puts the storage and reference report panels side by side, each initialised with
 * the other panel and its own preview box, and mirrors REPORT_SETUP.quickSave in a check box.
 */
using SuperSverker;
using SuperSverker.hmi.controls;
using System;
using System.Windows.Forms;

namespace SuperSverker.hmi.tools
{
    public partial class TestManagerView : UserControl
    {
        string InstrumentInUse;

        public TestManagerView(string instrument)
        {
            // Must run first, as it creates the panels and check box used below.
            InitializeComponent();

            InstrumentInUse = instrument;

            this.quickSaveCheckBox.Text = Languages.Translate.T("Quick save mode");
            
            this.storageReportControl.Init(ReportPanelControl.Mode.Storage, InstrumentInUse, referenceReportControl, StoragePreviewBox);
            this.referenceReportControl.Init(ReportPanelControl.Mode.Reference, InstrumentInUse, storageReportControl, ReferencePreviewBox);
            quickSaveCheckBox.Checked = REPORT_SETUP.quickSave;
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            // The check box state is written to REPORT_SETUP here; the parent is closed only when
            // it is a Form.
            REPORT_SETUP.quickSave = quickSaveCheckBox.Checked;
            if (this.Parent is Form)
            {
                (this.Parent as Form).Close();
            }
        }

    }
}
