/*
 * Shows one album from AlbumMgr, either the storage album or the reference album, with its header
 * labels and a list of its recordings. Init(Mode, ...) shows the buttons for the chosen mode and
 * then loads the data; later dialogs (select album, edit header, edit or view recording) each end
 * by reloading from AlbumMgr. Selecting a row shows its preview and enables loading only for
 * recordings made with the current instrument and covered by a license. Loading stores the
 * recording in AlbumMgr.LoadedRecording and closes the enclosing form. A sibling panel is
 * refreshed after a new album is chosen.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using SverkerDLL;

using SuperSverker.hmi;
using SuperSverker.hmi.tools;
using SuperSverker.logic.Report;
using SuperSverker.hmi.controls.buttons;
using SuperSverker.hmi.controls.buttons.DisableConfirmation;

namespace SuperSverker.hmi.controls
{
    public class ReportPanelControl : UserControl
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label panelLabel;
        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.Label id1Label;
        private System.Windows.Forms.Label id2Label;
        private System.Windows.Forms.Label id3Label;
        private System.Windows.Forms.Label id4Label;
        private System.Windows.Forms.ListView testListView;
        private OpenTestButton loadTestButton;
        private DisableConfirmationButton selectReport;
        private DisableConfirmationButton editImageButton;
        private DisableConfirmationButton editTestButton;
        private DisableConfirmationButton viewTestButton;
        private DisableConfirmationButton deleteTestButton;

        /// <summary>
        /// Storage mode shows the edit header, edit test and delete buttons, while Reference mode
        /// shows the view button instead.
        /// </summary>
        public enum Mode {Storage, Reference};

        #region Data fields

        Mode mode;

        Album album;
        string instrumentInUse;
        /// <summary>
        /// This sibling panel is the other panel, refreshed after this one picks an album; it may
        /// be null.
        /// </summary>
        ReportPanelControl sib;
        /// <summary>
        /// This preview box is shared with the owner and must be set through Init(Mode, ...) before
        /// any row is selected.
        /// </summary>
        PreviewBox pbox;
        #endregion
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// editTestButton and viewTestButton occupy the same spot at (105, 376); Init(Mode, ...)
        /// makes only one of them visible.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelLabel = new System.Windows.Forms.Label();
            this.nameLabel = new System.Windows.Forms.Label();
            this.id1Label = new System.Windows.Forms.Label();
            this.id2Label = new System.Windows.Forms.Label();
            this.id3Label = new System.Windows.Forms.Label();
            this.id4Label = new System.Windows.Forms.Label();
            this.testListView = new System.Windows.Forms.ListView();
            this.deleteTestButton = new SuperSverker.hmi.controls.buttons.DisableConfirmationButton();
            this.viewTestButton = new SuperSverker.hmi.controls.buttons.DisableConfirmationButton();
            this.editTestButton = new SuperSverker.hmi.controls.buttons.DisableConfirmationButton();
            this.editImageButton = new SuperSverker.hmi.controls.buttons.DisableConfirmationButton();
            this.selectReport = new SuperSverker.hmi.controls.buttons.DisableConfirmationButton();
            this.loadTestButton = new SuperSverker.hmi.controls.buttons.DisableConfirmation.OpenTestButton();
            this.SuspendLayout();
            //
            // panelLabel
            //
            this.panelLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.panelLabel.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.panelLabel.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.panelLabel.Location = new System.Drawing.Point(0, 0);
            this.panelLabel.Name = "panelLabel";
            this.panelLabel.Size = new System.Drawing.Size(310, 20);
            this.panelLabel.Text = "REPORT LABEL";
            this.panelLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            //
            // nameLabel
            //
            this.nameLabel.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.nameLabel.Location = new System.Drawing.Point(5, 20);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(302, 20);
            this.nameLabel.Text = "Yearly Inspection";
            //
            // id1Label
            //
            this.id1Label.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.id1Label.Location = new System.Drawing.Point(5, 43);
            this.id1Label.Name = "id1Label";
            this.id1Label.Size = new System.Drawing.Size(302, 20);
            this.id1Label.Text = "Id1: ";
            //
            // id2Label
            //
            this.id2Label.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.id2Label.Location = new System.Drawing.Point(5, 66);
            this.id2Label.Name = "id2Label";
            this.id2Label.Size = new System.Drawing.Size(302, 20);
            this.id2Label.Text = "Id2: ";
            //
            // id3Label
            //
            this.id3Label.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.id3Label.Location = new System.Drawing.Point(5, 89);
            this.id3Label.Name = "id3Label";
            this.id3Label.Size = new System.Drawing.Size(302, 20);
            this.id3Label.Text = "Id3: ";
            //
            // id4Label
            //
            this.id4Label.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.id4Label.Location = new System.Drawing.Point(5, 112);
            this.id4Label.Name = "id4Label";
            this.id4Label.Size = new System.Drawing.Size(302, 20);
            this.id4Label.Text = "Id4: ";
            //
            // testListView
            //
            this.testListView.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.testListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.testListView.Location = new System.Drawing.Point(5, 203);
            this.testListView.Name = "testListView";
            this.testListView.Size = new System.Drawing.Size(302, 167);
            this.testListView.TabIndex = 58;
            this.testListView.View = System.Windows.Forms.View.Details;
            this.testListView.SelectedIndexChanged += new System.EventHandler(this.testListView_SelectedIndexChanged);
            this.testListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.testListView_KeyDown);
            //
            // deleteTestButton
            //
            this.deleteTestButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.deleteTestButton.Location = new System.Drawing.Point(5, 376);
            this.deleteTestButton.Name = "deleteTestButton";
            this.deleteTestButton.Size = new System.Drawing.Size(94, 38);
            this.deleteTestButton.TabIndex = 88;
            this.deleteTestButton.Visible = false;
            this.deleteTestButton.Click += new System.EventHandler(this.deleteTestButton_Click);
            //
            // viewTestButton
            //
            this.viewTestButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.viewTestButton.Location = new System.Drawing.Point(105, 376);
            this.viewTestButton.Name = "viewTestButton";
            this.viewTestButton.Size = new System.Drawing.Size(94, 38);
            this.viewTestButton.TabIndex = 87;
            this.viewTestButton.Visible = false;
            this.viewTestButton.Click += new System.EventHandler(this.viewTestButton_Click);
            //
            // editTestButton
            //
            this.editTestButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.editTestButton.Location = new System.Drawing.Point(105, 376);
            this.editTestButton.Name = "editTestButton";
            this.editTestButton.Size = new System.Drawing.Size(94, 38);
            this.editTestButton.TabIndex = 86;
            this.editTestButton.Visible = false;
            this.editTestButton.Click += new System.EventHandler(this.editTestButton_Click);
            //
            // editImageButton
            //
            this.editImageButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.editImageButton.Location = new System.Drawing.Point(5, 148);
            this.editImageButton.Name = "editImageButton";
            this.editImageButton.Size = new System.Drawing.Size(94, 38);
            this.editImageButton.TabIndex = 85;
            this.editImageButton.Visible = false;
            this.editImageButton.Click += new System.EventHandler(this.editImageButton_Click);
            //
            // selectReport
            //
            this.selectReport.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.selectReport.Location = new System.Drawing.Point(213, 148);
            this.selectReport.Name = "selectReport";
            this.selectReport.Size = new System.Drawing.Size(94, 38);
            this.selectReport.TabIndex = 84;
            this.selectReport.Click += new System.EventHandler(this.selectReport_Click);
            //
            // loadTestButton
            //
            this.loadTestButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.loadTestButton.Location = new System.Drawing.Point(213, 376);
            this.loadTestButton.Name = "loadTestButton";
            this.loadTestButton.Size = new System.Drawing.Size(94, 38);
            this.loadTestButton.TabIndex = 66;
            this.loadTestButton.Click += new System.EventHandler(this.loadTestButton_Click);
            //
            // ReportPanelControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.deleteTestButton);
            this.Controls.Add(this.viewTestButton);
            this.Controls.Add(this.editTestButton);
            this.Controls.Add(this.editImageButton);
            this.Controls.Add(this.selectReport);
            this.Controls.Add(this.loadTestButton);
            this.Controls.Add(this.testListView);
            this.Controls.Add(this.id4Label);
            this.Controls.Add(this.id3Label);
            this.Controls.Add(this.id2Label);
            this.Controls.Add(this.id1Label);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.panelLabel);
            this.Name = "ReportPanelControl";
            this.Size = new System.Drawing.Size(310, 418);
            this.ResumeLayout(false);

        }

        public ReportPanelControl()
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();
            // The images are assigned after InitializeComponent because the buttons do not exist
            // before that call.
            selectReport.ImageName = "Folder_94x38.bmp";
            editImageButton.ImageName = "Edit_94x38.bmp";
            editTestButton.ImageName = "Edit_94x38.bmp";
            viewTestButton.ImageName = "View_94x38.bmp";
            deleteTestButton.ImageName = "Delete_94x38.bmp";
        }

  #region Dedicated

        /// <summary>
        /// This overload must be called before use, since the private Init and the selection
        /// handler dereference pbox and mode.
        /// </summary>
        public void Init (Mode m, string instrument, ReportPanelControl sibling, PreviewBox preview)
        {
            mode = m;
            sib = sibling;
            pbox = preview;
            instrumentInUse = instrument;
            if (mode == Mode.Storage) {
                editImageButton.Visible = editTestButton.Visible = deleteTestButton.Visible = true;
                panelLabel.Text = Languages.Translate.T("STORAGE FILE");
            }
            else {
                panelLabel.Text = Languages.Translate.T("REFERENCE FILE");
                viewTestButton.Visible = true;
            }
            Init();
        }
        /// <summary>
        /// The album is read from AlbumMgr again on every call, so this method also serves as the
        /// refresh after each dialog.
        /// </summary>
        private void Init ()
        {
            pbox.Visible = false;
            if (mode == Mode.Storage)
                album = AlbumMgr.Storage;
            else
                album = AlbumMgr.Reference;

            if (album != null) {
                AlbumHead head = album.Head;
                nameLabel.Text = head.Name;
                id1Label.Text = head.IdLabel1 + ": " + head.IdText1;
                id2Label.Text = head.IdLabel2 + ": " + head.IdText2;
                id3Label.Text = head.IdLabel3 + ": " + head.IdText3;
                id4Label.Text = head.IdLabel4 + ": " + head.IdText4;
                LoadList();
            }
            else {
                // With no album selected, the header labels are blanked and the list is emptied.
                nameLabel.Text = Languages.Translate.T("Not selected!");
                id1Label.Text = "";
                id2Label.Text = "";
                id3Label.Text = "";
                id4Label.Text = "";
                testListView.Clear();
            }
        }
        private void LoadList()
        {
            // ListView.Clear removes the columns as well as the items, so the three headers are
            // rebuilt on every reload.
            testListView.Clear();
            HorizontalAlignment left = HorizontalAlignment.Left;
            ColumnHeader colH = new ColumnHeader();
            colH.Text = "#";
            colH.TextAlign = left;
            colH.Width = 30;
            testListView.Columns.Add(colH);
            colH = new ColumnHeader();
            colH.Text = "";
            colH.TextAlign = left;
            colH.Width = 75;
            testListView.Columns.Add(colH);
            colH = new ColumnHeader();
            colH.Text = Languages.Translate.T("Name");
            colH.TextAlign = left;
            colH.Width = 150;
            testListView.Columns.Add(colH);
            testListView.FullRowSelect = true;
            // Row i holds album[i], and the edit, view, load, delete and selection handlers rely
            // on that equal index.
            for (int i = 0; i < album.StoredRecordings; i++) {
                testListView.Items.Add(LVIfromRec(album[i]));
            }
        }
        private System.Windows.Forms.ListViewItem LVIfromRec(Recording r)
        {
            // The columns are number, instrument and name; the instrument column has an empty
            // header.
            return new ListViewItem(new string[] { r.Nr.ToString(), r.Instrument, r.Name });
        }
  #endregion

  #region EasyUse

        /// <summary>
        /// This overload only sets the label texts and leaves the mode, album and preview
        /// untouched.
        /// </summary>
        public void Init (string title, string id1, string id2, string id3, string id4, bool enableEdit)
        {
            panelLabel.Text = title;
            id1Label.Text = id1;
            id2Label.Text = id2;
            id3Label.Text = id3;
            id4Label.Text = id4;
        }

        private void selectReport_Click(object sender, EventArgs e)
        {
            // The dialog mode and title default to storage and switch to reference for a Reference
            // panel.
            ReportListView.Mode dlg = ReportListView.Mode.STORAGE;
            string title = Languages.Translate.T("SELECT TEST FILE FOR STORAGE");
            if (mode == Mode.Reference) {
                dlg = ReportListView.Mode.REFERENCE;
                title = Languages.Translate.T("SELECT REFERENCE TEST FILE");
            }
            ReportListView db = new ReportListView(dlg, title);
            using (GenericToolsForm<ReportListView> dbForm = new GenericToolsForm<ReportListView>(db, ScreenPositions.CenterOfScreen)) {
                dbForm.ShowDialog();
            }
            // Both this panel and the sibling are refreshed, because the dialog may have changed
            // either album in AlbumMgr.
            Init();
            if (sib != null) sib.InitIfNeeded();
        }
        /// <summary>
        /// The panel reloads only if it already shows an album and AlbumMgr now holds a different
        /// one or none; a panel that showed nothing stays as it is.
        /// </summary>
        private void InitIfNeeded()
        {
            if (album != null) {
                if (mode == Mode.Storage && (AlbumMgr.Storage == null || ! AlbumMgr.Storage.Equals(album))) Init();
                if (mode == Mode.Reference && (AlbumMgr.Reference == null || ! AlbumMgr.Reference.Equals(album))) Init();
            }
        }

        private void editImageButton_Click(object sender, EventArgs e)
        {
            // After the header editor closes, Init reloads the header labels and the list.
            if (album != null) {
                AlbumHeadEditor headEditor = new AlbumHeadEditor(album.Head);
                using (GenericToolsForm<AlbumHeadEditor> editForm = new GenericToolsForm<AlbumHeadEditor>(headEditor, ScreenPositions.CenterOfScreen)) {
                    editForm.ShowDialog();
                }
                Init();
            }
        }

        private void testListView_KeyDown(object sender, KeyEventArgs e)
        {
            if (testListView.SelectedIndices.Count == 0) return;
            int ix = testListView.SelectedIndices[0];
            // Key values 37, 39 and 13 are Left, Right and Enter; at the first or last row the
            // selection does not move, but the key is still marked handled.
            if (e.KeyValue == 37) {
                if (ix > 0) {
                    testListView.Items[ix - 1].Selected = true;
                    testListView.EnsureVisible(ix - 1);
                }
                e.Handled = true;
            }
            else if (e.KeyValue == 39) {
                if (ix < testListView.Items.Count - 1) {
                    testListView.Items[ix + 1].Selected = true;
                    testListView.Items[ix].Selected = false;
                    testListView.EnsureVisible(ix + 1);
                }
                e.Handled = true;
            }
            else if (e.KeyValue == 13) {
                // Enter goes through loadSelectedTest, so it is subject to the same enable check
                // as the load button.
                loadSelectedTest();
            }
        }

        private void editTestButton_Click(object sender, EventArgs e)
        {
            editViewTest(true);
        }
        private void viewTestButton_Click(object sender, EventArgs e)
        {
            editViewTest(false);
        }
        /// <summary>
        /// The selected row index is also used as the album index; after an edit the row is rebuilt
        /// from the recording and selected again, while viewing leaves the list untouched.
        /// </summary>
        private void editViewTest (bool edit)
        {
            if (testListView.SelectedIndices.Count > 0) {
                int ix = testListView.SelectedIndices[0];
                Recording rec = album[ix];
                RecordingEditor rp = new RecordingEditor(rec, edit, album);
                using (GenericToolsForm<RecordingEditor> recForm = new GenericToolsForm<RecordingEditor>(rp, ScreenPositions.CenterOfScreen)) {
                    recForm.ShowDialog();
                }
                if (edit) {
                    testListView.Items[ix] = LVIfromRec(rec);
                    testListView.Items[ix].Selected = true;
                }
            }
        }

        private void testListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (testListView.SelectedIndices.Count == 0) return;
            int ix = testListView.SelectedIndices[0];
            Recording rec = album[ix];
            // Loading is enabled only when the recording's instrument equals instrumentInUse and
            // any required license option is present.
            loadTestButton.Enabled  = RecordingDoneWithCurrentInstrument (rec) && RecordingLicenseAvailable (rec);
            pbox.LoadPreview(Conv.RecordingToPreview(rec));
            pbox.Visible = true;
        }
        private bool RecordingLicenseAvailable (Recording rec)
        {
            bool res = true;
            // Only PR_F recordings in prefault MTT mode need the PR_F_MTT license option; every
            // other recording passes.
            if (rec.Instrument.Equals("PR_F") && rec.Settings.Mode.Equals(HMISettings.MODE_PREFAULT_MTT))
                res = SverkerDLL.License.CheckOption("PR_F_MTT");
            return res;
        }
        private bool RecordingDoneWithCurrentInstrument (Recording rec)
        {
            return rec.Instrument.Equals(instrumentInUse);
        }


        private void loadTestButton_Click(object sender, EventArgs e)
        {
            loadSelectedTest();
        }
        private void loadSelectedTest ()
        {
            // The Enabled check keeps Enter from loading a recording that the instrument or
            // license rule rejected.
            if (!loadTestButton.Enabled || testListView.SelectedIndices.Count == 0) return;
            int ix = testListView.SelectedIndices[0];
            AlbumMgr.LoadedRecording = album[ix];
            // The form is looked up two levels up the parent chain, and if that parent is not a
            // Form, nothing closes.
            Form frm = Parent.Parent as Form;
            if (frm != null) frm.Close();
        }

        private void deleteTestButton_Click(object sender, EventArgs e)
        {
            if (testListView.SelectedIndices.Count == 0) return;
            int ix = testListView.SelectedIndices[0];
            // After the deletion the preview is hidden and the list is rebuilt, so row indexes
            // match the album again.
            album.Delete(ix);
            pbox.Visible = false;
            LoadList();
        }
  #endregion
    }
}
