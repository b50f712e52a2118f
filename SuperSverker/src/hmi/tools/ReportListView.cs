/*
 * Lists album headers from AlbumMgr and, depending on the Mode passed to the constructor, lets the
 * user delete, edit, export to USB, import from USB, or pick one album as storage or reference.
 * The constructor lays out the buttons for the mode, fills the list through LoadList and
 * subscribes to USBWatcher, whose handlers Dispose in the designer part removes again. Row i of
 * the list always stands for index i of the collection it was loaded from, and every action hands
 * that row index to AlbumMgr, so LoadList is rerun after each change to the collection. Closing
 * works by closing the parent Form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SuperSverker.hmi;
using SuperSverker.logic.Report;

namespace SuperSverker.hmi.tools
{
    public partial class ReportListView : UserControl
    {
        public enum Mode { MANAGEMENT, IMPORT, STORAGE, REFERENCE };

        private const int DOUBLE_CLICK_ms = 300;

        private Mode dlgMode;
        /// <summary>
        /// Running count of checked rows, kept by listView_ItemCheck, which uses it to enable or
        /// disable deleteButton.
        /// </summary>
        private int _checkedItems = 0;
        private int _lastKnobClick = 0;

        /// <summary>
        /// Defaults to MANAGEMENT mode with a translated title.
        /// </summary>
        public ReportListView()
            : this(Mode.MANAGEMENT, Languages.Translate.T("TEST FILE MANAGEMENT"))
        { }

        public ReportListView(Mode m, string title)
            : base()
        {
            InitializeComponent();

            id1FilterLabel.Text = SuperSverker.REPORT_SETUP.field1;
            id2FilterLabel.Text = SuperSverker.REPORT_SETUP.field2;

            // Column 0 holds the check boxes and column 7 stays hidden at width 0; columns 1 to 6
            // get headers in the same order as the strings LoadList puts into each row.
            listView.Columns[1].Text = Languages.Translate.T("Date");
            listView.Columns[2].Text = SuperSverker.REPORT_SETUP.field1;
            listView.Columns[3].Text = SuperSverker.REPORT_SETUP.field2;
            listView.Columns[4].Text = SuperSverker.REPORT_SETUP.field3;
            listView.Columns[5].Text = SuperSverker.REPORT_SETUP.field4;
            listView.Columns[6].Text = "#";

            deleteButton.ImageName = "Delete_110x50.bmp";
            editButton.ImageName = "Edit_110x50.bmp";
            exportToUsbButton.ImageName = "Save-to-USB_110x50.bmp";
            importFromUsbButton.ImageName = "Open-USB_110x50.bmp";

            ReportListLabel.Text = title;
            dlgMode = m;

            // Buttons share spots: closeWoSelect and deleteButton both sit at the left,
            // confirmButton and closeButton at the right, and createNew and exportToUsbButton in
            // the middle, so each mode shows only one button per spot. Here column 0 gets width 0
            // because only the selected row matters in these modes.
            if (m == Mode.STORAGE || m == Mode.REFERENCE)
            {
                closeWoSelect.Visible = true;
                confirmButton.Visible = true;
                listView.Columns[0].Width = 0; // hide check boxes in this mode
                deleteButton.Visible = false;
                editButton.Visible = false;
            }
            else if (m == Mode.MANAGEMENT)
            {
                confirmButton.Visible = true;
                editButton.Visible = true;
                deleteButton.Visible = true;
                exportToUsbButton.Visible = importFromUsbButton.Visible = true;

                // Sets the USB buttons for the state at opening, since the watcher events only
                // report later changes.
                UsbConnectionUpdated();
            }

            // createNew takes the middle spot in STORAGE, where exportToUsbButton stays hidden.
            if (m == Mode.STORAGE)
            {
                createNew.Visible = true;
            }

            if (m == Mode.IMPORT)
            {
                closeWoSelect.Visible = true;
                confirmButton.Visible = true;
                deleteButton.Visible = false;
                editButton.Visible = false;
            }
            LoadList();

            // The designer's Dispose removes these handlers; without that the USBWatcher instance
            // would keep calling into a disposed control.
            USBWatcher.Instance.UsbConnectedEvent += new EventHandler<UsbNotification>(USBWatcher_UsbConnectedEvent);
            USBWatcher.Instance.UsbDisconnectedEvent += new EventHandler<UsbNotification>(USBWatcher_UsbDisconnectedEvent);
            deleteButton.Invalidate();
        }

        /// <summary>
        /// Both USB events lead to the same update through InvokeIfRequired; the update reads
        /// IsUsbConnected rather than the notification, so connect and disconnect need the same
        /// body.
        /// </summary>
        private void USBWatcher_UsbConnectedEvent(object sender, UsbNotification e)
        {
            this.InvokeIfRequired(x => {
                UsbConnectionUpdated();
            });
        }

        private void USBWatcher_UsbDisconnectedEvent(object sender, UsbNotification e)
        {
            this.InvokeIfRequired(x => {
                UsbConnectionUpdated();
            });
        }

        private void UsbConnectionUpdated()
        {
            // In modes other than MANAGEMENT these buttons stay hidden, so this only changes what
            // a later Visible would show.
            exportToUsbButton.Enabled = importFromUsbButton.Enabled = USBWatcher.Instance.IsUsbConnected;
        }

        /// <summary>
        /// Rebuilds every row from scratch. In IMPORT mode recs starts at 0, so a failing LoadUSB
        /// alerts the user and leaves the list empty instead of showing local albums.
        /// </summary>
        private void LoadList()
        {
            listView.Items.Clear();

            int recs = AlbumMgr.Collection.Count;
            if (dlgMode == Mode.IMPORT)
            {
                recs = 0;
                try
                {
                    AlbumMgr.LoadUSB();
                    recs = AlbumMgr.USBCollection.Count;
                }
                catch (Exception)
                {
                    alertUserAboutUsbProblem(Languages.Translate.T("Failed to read USB memory!"));
                }
            }

            for (int i = 0; i < recs; i++)
            {
                AlbumHead album;

                if (dlgMode == Mode.IMPORT)
                {
                    album = AlbumMgr.USBCollection[i];
                }
                else
                {
                    album = AlbumMgr.Collection[i];
                }

                // A null StoredRecordings shows as "0"; a value of 5 shows as "5".
                string nr = "0";
                if (album.StoredRecordings.HasValue)
                {
                    nr = album.StoredRecordings.ToString();
                }

                // Cells follow the header order: an empty check box cell, the first ten characters
                // of Created, the four id texts and the count. Substring(0,10) needs Created to be
                // at least ten characters long.
                ListViewItem item = new ListViewItem( new string[] 
                {
                    "",
                    album.Created.Substring(0,10),
                    album.IdText1,
                    album.IdText2,
                    album.IdText3,
                    album.IdText4,
                    nr});
                listView.Items.Add(item);
            }
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            CloseDlg();
        }

        private void editButton_Click(object sender, EventArgs e)
        {
            Edit();
        }

        /// <summary>
        /// Only the first selected row is edited, always taken from AlbumMgr.Collection. After the
        /// dialog the list is reloaded and the row at the same index is selected again so the user
        /// stays on it.
        /// </summary>
        private void Edit()
        {
            ListView.SelectedIndexCollection c = listView.SelectedIndices;
            if (c.Count > 0)
            {
                int curr_idx = c[0];
                using (GenericToolsForm<AlbumHeadEditor> tf = new GenericToolsForm<AlbumHeadEditor>(new AlbumHeadEditor(AlbumMgr.Collection[curr_idx]), ScreenPositions.CenterOfScreen))
                {
                    tf.ShowDialog();
                }
                LoadList();
                listView.Items[curr_idx].Selected = true;
            }
        }

        /// <summary>
        /// Returns the indices of checked rows in ascending order; the callers walk it from the
        /// end.
        /// </summary>
        private List<int> CheckedAlbums()
        {
            List<int> chkdLst = new List<int>();

            for (int i = 0; i < listView.Items.Count; i++)
            {
                if (listView.Items[i].Checked)
                    chkdLst.Add(i);
            }

            return chkdLst;
        }

        /// <summary>
        /// Index of the first selected row, or null when nothing is selected.
        /// </summary>
        private int? SelectedAlbum
        {
            get
            {
                for (int i = 0; i < listView.Items.Count; i++)
                {
                    if (listView.Items[i].Selected)
                        return i;
                }
                return null;
            }
        }

        /// <summary>
        /// One or several checked albums OR selected album (if no records are checked)
        /// is deleted
        /// </summary>
        private void deleteButton_Click(object sender, EventArgs e)
        {
            if (listView.Items.Count < 1) // No recordings to delete
                return;

            var chkdLst = CheckedAlbums();

            // Checked rows take precedence; the selected row is deleted only when nothing is
            // checked.
            if (chkdLst.Count > 0) // something is checked
            {
                if (!ConfirmationMessageBox.ConfirmAction(Languages.Translate.T("Are you sure you want to delete the checked test files?")))
                    return;

                // Deletes from the highest index down so earlier deletions do not shift rows still
                // to be deleted. With rows 1 and 3 checked, 3 goes first, then 1; deleting 1 first
                // would move the old row 3 to index 2.
                for (int i = chkdLst.Count - 1; i > -1; i--)
                {
                    AlbumMgr.DeleteAlbum(chkdLst[i]);
                }
            }
            else
            {
                if (SelectedAlbum != null)
                {
                    if (!ConfirmationMessageBox.ConfirmAction(Languages.Translate.T("Are you sure you want to delete the selected test file?")))
                        return;

                    AlbumMgr.DeleteAlbum((int)SelectedAlbum);
                }
                else
                    return;
            }

            LoadList();

            // With no rows left the button is disabled, because there is nothing more to delete.
            if (listView.Items.Count < 1)
                deleteButton.Enabled = false;
            
        }
       
        private void confirmButton_Click(object sender, EventArgs e)
        {
            // The same button picks an album in STORAGE and REFERENCE, imports in IMPORT and just
            // closes in MANAGEMENT.
            if (dlgMode == Mode.STORAGE || dlgMode == Mode.REFERENCE)
            {
                PickSelected();
                return;
            }

            if (dlgMode == Mode.IMPORT)
            {
                ImportChecked();
                return;
            }

            if (dlgMode == Mode.MANAGEMENT)
                CloseDlg();
        }

        private void PickSelected()
        {
            ListView.SelectedIndexCollection c = listView.SelectedIndices;
            // With nothing selected the dialog stays open, so the user must pick a row before it
            // can close this way.
            if (c.Count > 0)
            {
                if (dlgMode == Mode.STORAGE)
                    AlbumMgr.SetStorage(c[0]);
                else if (dlgMode == Mode.REFERENCE)
                    AlbumMgr.SetReference(c[0]);

                CloseDlg();
            }
        }

        /// <summary>
        /// Row indices here point into AlbumMgr.USBCollection, because LoadList filled the list
        /// from it in IMPORT mode.
        /// </summary>
        private void ImportChecked()
        {
            if (listView.Items.Count < 1) // No recordings to import
                return;

            var chkdLst = CheckedAlbums();

            // The lambda calls CloseBlocker after the try, so the blocker is closed whether or not
            // an import threw; the dialog then closes and importButton_Click reloads the local
            // list.
            GuiBlocker.ShowBlocker(() =>
            {
                try
                {
                    if (chkdLst.Count > 0)
                    {
                        // Same high-to-low order as in deleteButton_Click.
                        for (int i = chkdLst.Count - 1; i > -1; i--)
                        {
                            AlbumMgr.ImportAlbum(chkdLst[i]);
                        }
                    }
                    else
                    {
                        if (SelectedAlbum != null)
                        {
                            AlbumMgr.ImportAlbum((int)SelectedAlbum);
                        }
                    }
                }
                catch (Exception)
                {
                    alertUserAboutUsbProblem();
                }
                GuiBlocker.CloseBlocker();
            });

            CloseDlg();
        }

        private void closeWoSelect_Click(object sender, EventArgs e)
        {
            CloseDlg();
        }

        private void CloseDlg()
        {
            // If the control is not hosted directly in a Form, nothing happens.
            if (Parent is Form)
                (Parent as Form).Close();
        }

        private void listView_KeyDown(object sender, KeyEventArgs e)
        {
            if (listView.SelectedIndices.Count == 0) // nothing selected
                return;

            int curr_idx = -1;
            int sel_idx = listView.SelectedIndices[0];
            // Left and Right move the selection one row and mark the key handled; at the first or
            // last row the selection stays put and curr_idx stays -1, so no scrolling follows.
            if (e.KeyValue == (int)Keys.Left)
            {
                if (sel_idx > 0)
                {
                    listView.Items[sel_idx - 1].Selected = true;
                    curr_idx = sel_idx - 1;
                }

                e.Handled = true;
            }
            else if (e.KeyValue == (int)Keys.Right)
            {
                if (sel_idx < listView.Items.Count - 1)
                {
                    listView.Items[sel_idx + 1].Selected = true;
                    listView.Items[sel_idx].Selected = false;
                    curr_idx = sel_idx + 1;
                }

                e.Handled = true;
            }
            else if (e.KeyValue == (int)Keys.Enter)
            {
                if (dlgMode == Mode.STORAGE || dlgMode == Mode.REFERENCE)
                {
                    PickSelected();
                }
                else
                {
                    // Toggling Checked raises ItemCheck, which keeps _checkedItems and
                    // deleteButton in step.
                    listView.Items[sel_idx].Checked = !listView.Items[sel_idx].Checked;
                    e.Handled = true;
                }
            }

            // Brings the rows on both sides into view before the current one, so the neighbours
            // show as well. Moving to row 4 of 10 ensures rows 5, 3 and then 4.
            if (curr_idx > -1)
            {
                if (curr_idx < listView.Items.Count - 1)
                    listView.EnsureVisible(curr_idx + 1);

                if (curr_idx > 0)
                    listView.EnsureVisible(curr_idx - 1);

                listView.EnsureVisible(curr_idx);
            }
        }

        private void listView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (e.Column == 0) // "Check all"
            {
                // all_checked ends true only if every row is checked, since the loop stops at the
                // first unchecked row. Rows checked, unchecked, checked stop at the second with
                // false, so all become checked; if all were checked, all become unchecked. An
                // empty list changes nothing.
                bool all_checked = false;
                foreach (ListViewItem item in listView.Items)
                {
                    if (!(all_checked = item.Checked))
                        break;
                }

                foreach (ListViewItem item in listView.Items)
                {
                    item.Checked = !all_checked;
                }
            }
        }

        private void createNew_Click(object sender, EventArgs e)
        {
            using (GenericToolsForm<AlbumHeadEditor> tf = new GenericToolsForm<AlbumHeadEditor>(new AlbumHeadEditor(), ScreenPositions.CenterOfScreen))
            {
                tf.ShowDialog();
                // The list closes only when the new album editor returns OK; a cancelled editor
                // leaves it open.
                if (tf.DialogResult == DialogResult.OK)
                    CloseDlg();
            }
        }

        private void importButton_Click(object sender, EventArgs e)
        {
            // Opens a second instance of this control in IMPORT mode; LoadList afterwards shows
            // any albums it imported.
            using (GenericToolsForm<ReportListView> tf = new GenericToolsForm<ReportListView>( 
                        new ReportListView(Mode.IMPORT, Languages.Translate.T("SELECT TEST FILES TO IMPORT")), 
                        ScreenPositions.CenterOfScreen))
            {
                tf.ShowDialog();
                LoadList();
            }
        }

        private void exportButton_Click(object sender, EventArgs e)
        {
            if (listView.Items.Count < 1) // No recordings to export
                return;

            var chkLst = CheckedAlbums();

            // Works like ImportChecked, with checked rows first and the selected row as fallback,
            // but writes to the path from GetUsbReportPath, reads that path for each album and
            // leaves the dialog open.
            GuiBlocker.ShowBlocker(() =>
            {
                try
                {
                    if (chkLst.Count > 0)
                    {
                        for (int i = chkLst.Count - 1; i > -1; i--)
                        {
                            AlbumMgr.ExportAlbum(chkLst[i], USBWatcher.Instance.GetUsbReportPath);
                        }
                    }
                    else
                    {
                        if (SelectedAlbum != null)
                        {
                            AlbumMgr.ExportAlbum((int)SelectedAlbum, USBWatcher.Instance.GetUsbReportPath);
                        }
                    }
                }
                catch (Exception)
                {
                    alertUserAboutUsbProblem();
                }
                GuiBlocker.CloseBlocker();
            });
        }

        /// <summary>
        /// A null msg selects the general copy failure text; LoadList passes its own read failure
        /// text instead.
        /// </summary>
        private void alertUserAboutUsbProblem(string msg = null)
        {
            if (msg == null)
                msg = Languages.Translate.T("Failed to copy test files. Please check USB connection.");

            using (GenericToolsForm<InformationMessageBox> tf = new GenericToolsForm<InformationMessageBox>(
                        new InformationMessageBox(msg)))
            {
                tf.ShowDialog();
            }
        }

        private void listView_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // NewValue is the state the row is about to take, so the count is already correct when
            // the button state is set below.
            if (e.NewValue == CheckState.Checked)
                _checkedItems++;
            else
                _checkedItems--;

            if (_checkedItems < 1)
                deleteButton.Enabled = false;
            else
                deleteButton.Enabled = true;
        }
    }
}
