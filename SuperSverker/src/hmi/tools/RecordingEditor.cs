/*
 * Panel for naming and commenting a test recording in one of three modes: storing a new one into
 * the current storage album, editing an existing one's name and comment, or viewing them
 * read-only. The four-argument constructor sets the mode and resolves the album, asking the
 * operator if none is set for storage. It then fills the ID labels and test number through
 * UpdateAlbumInfo and prefills the text boxes. Confirming writes the text to the recording, saves
 * the album head when editing, sets the dialog result and closes the hosting Form.
 */
using System;
using System.Windows.Forms;
using SuperSverker.hmi.applications;
using Languages;
using SuperSverker;
using SuperSverker.logic.Report;
namespace SuperSverker.hmi.tools
{
    public class RecordingEditor : System.Windows.Forms.UserControl
    {
        public enum Mode
        {
            SaveNewRecording,
            EditExistingRecordingHeader,
            ViewRecording
        };
        /// <summary>
        /// The constructor sets this before UpdateAlbumInfo, which reads it to choose which test
        /// number to show.
        /// </summary>
        Mode mode = RecordingEditor.Mode.SaveNewRecording;

        Album album = null;
        Recording recording = null;

        /// <summary>
        /// Static, so shared by every editor: set when a new recording is confirmed and used to
        /// prefill the next new-recording dialog; null until then.
        /// </summary>
        static String lastUsedName = null;
        static String lastComments = null;

        private System.ComponentModel.IContainer components = null;
        private SuperSverker.hmi.controls.buttons.Confirmation.Close_110x50 closeButton;
        private System.Windows.Forms.Label headerLabel;
        private SuperSverker.hmi.controls.buttons.Confirmation.Confirm_110x50 confirm_110x501;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label idlabel1;
        private System.Windows.Forms.Label idlabel4;
        private System.Windows.Forms.Label idlabel3;
        private System.Windows.Forms.Label idlabel2;
        private System.Windows.Forms.Label testNrLabel;
        private System.Windows.Forms.Label testNameLabel;
        private SuperSverker.hmi.controls.BigKeyboardTextBox testNameTextBox;
        private SuperSverker.hmi.controls.BigKeyboardTextBox textBoxComments;
        private System.Windows.Forms.Label commentLabel;
        private System.Windows.Forms.TextBox previewTextBox;
        private SuperSverker.hmi.controls.buttons.DisableConfirmationButton changeButton;

        /// <summary>
        /// Builds the controls only; no album or recording is set.
        /// </summary>
        public RecordingEditor()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Opens an existing recording from album a; enableEditing chooses edit or view-only mode.
        /// </summary>
        public RecordingEditor(Recording _recording, bool enableEditing, Album a)
            : this(_recording, enableEditing, a, false)
        {
        }

        /// <summary>
        /// Stores a new recording; the album argument goes unused in that mode because the album
        /// comes from AlbumMgr.Storage.
        /// </summary>
        public RecordingEditor(Recording _recording, Album a)
            : this(_recording, true, a, true)
        {
        }

        public RecordingEditor(Recording _recording, bool enableEditing, Album a, bool newRecording)
        {
            this.InitializeComponent();

            testNameLabel.Text = Translate.T("Name");
            commentLabel.Text = Translate.T("Comments");
            testNrLabel.Text = Translate.T("Test no") + ": ";

            this.recording = _recording;

            if ( newRecording ) 
            {
                mode = Mode.SaveNewRecording;
                this.headerLabel.Text = Translate.T("STORE TEST");
                previewTextBox.Text = Conv.RecordingToPreview(_recording);
                changeButton.Visible = true;                

                // The target is whatever album AlbumMgr.Storage holds now, not the passed album.
                album = AlbumMgr.Storage;                
                if (album == null)
                {
                    // Lets the operator choose a storage file; SelectReport re-reads
                    // AlbumMgr.Storage afterwards.
                    SelectReport();

                    // If the operator still picks none, the dialog cancels and closes as soon as it is shown.
                    // Returning here matters because UpdateAlbumInfo below reads album.Head.
                    if (album == null)
                    {
                        this.DialogResultSet(DialogResult.Cancel);
                        CloseDlg();
                        // During construction Parent is not yet a Form, so CloseDlg above closes
                        // nothing; repeating the cancel on Load closes the dialog once it is
                        // hosted.
                        this.Load += delegate { this.DialogResultSet(DialogResult.Cancel); CloseDlg(); };
                        return;
                    }
                }

            }
            else
            {
                this.album = a;
                     
                if (enableEditing)
                {
                    this.mode = Mode.EditExistingRecordingHeader;
                    this.headerLabel.Text = Translate.T("TEST NAME");
                }
                else
                {
                    this.mode = Mode.ViewRecording;
                    this.headerLabel.Text = Translate.T("TEST NAME");
                    // View mode leaves only confirm, which in this mode sets OK and closes without
                    // writing anything.
                    this.closeButton.Visible = false;
                }
           
                previewTextBox.Text = Conv.RecordingToPreview(_recording);
            }

            // Reads album.Head, so album must be non-null by now.
            UpdateAlbumInfo();

            switch (this.mode)
            {
                case Mode.SaveNewRecording:
                
                    this.changeButton.ImageName = "Folder_94x38.bmp";
                    this.changeButton.Visible = true;

                    // Prefill from the last confirmed new recording, if there was one.
                    if (lastUsedName != null)
                    {
                        testNameTextBox.Text = lastUsedName;
                    }

                    if (lastComments != null)
                    {
                        textBoxComments.Text = lastComments;
                    }
                    

                break;
                case Mode.EditExistingRecordingHeader:

                    testNameTextBox.Text = recording.Name;                    
                    textBoxComments.Text = recording.Comment;
                    previewTextBox.Text = previewTextBox.Text ?? "";
                break;


                case Mode.ViewRecording:
                    
                    testNameTextBox.Text = recording.Name;
                    textBoxComments.Text = recording.Comment;
                    previewTextBox.Text = previewTextBox.Text ?? "";
                    
                    // Both fields are disabled, so the operator cannot change the shown name or
                    // comment.
                    testNameTextBox.Enabled = false;
                    textBoxComments.Enabled = false;

                break;
            }

        }

        /// <summary>
        /// Shows the report list modally in storage mode; the using block disposes the form
        /// afterwards. album is then re-read from AlbumMgr.Storage to pick up any choice made
        /// there, and may still be null.
        /// </summary>
        private void SelectReport()
        {            
            using (GenericToolsForm<ReportListView> f = new GenericToolsForm<ReportListView>(new ReportListView(ReportListView.Mode.STORAGE, Translate.T("SELECT TEST FILE FOR STORAGE")), ScreenPositions.CenterOfScreen))
            {
                f.ShowDialog();
                album = AlbumMgr.Storage;
            }
        }

        /// <summary>
        /// Each ID label reads "label: text" from the album head. For a new recording the number
        /// shown is the next one, e.g. RecordingCounter.Value 7 gives "Test no: 8"; otherwise the
        /// recording's own Nr is shown.
        /// </summary>
        private void UpdateAlbumInfo()
        {
            AlbumHead h = album.Head;

            idlabel1.Text = h.IdLabel1 + ": " + h.IdText1;
            idlabel2.Text = h.IdLabel2 + ": " + h.IdText2;
            idlabel3.Text = h.IdLabel3 + ": " + h.IdText3;
            idlabel4.Text = h.IdLabel4 + ": " + h.IdText4;

            testNrLabel.Text = Translate.T("Test no") + ": ";
            
            if (this.mode == Mode.SaveNewRecording)
                testNrLabel.Text += (album.Head.RecordingCounter.Value + 1).ToString();
            else
                testNrLabel.Text += recording.Nr.ToString();

        }

        /// <summary>
        /// Cancels without touching the recording or the album.
        /// </summary>
        private void closeButton_Click(object sender, EventArgs e)
        {
            this.DialogResultSet(DialogResult.Cancel);

            if (this.Parent is Form)
            {
                ((this.Parent as Form)).Close();
            }

        }

        /// <summary>
        /// Edit mode saves the album head after setting name and comment, so the change is
        /// persisted. Save mode only sets them on the recording and remembers them for the next
        /// dialog; it saves nothing itself.
        /// </summary>
        private void confirm_110x501_Click(object sender, EventArgs e)
        {
            if (this.mode == Mode.EditExistingRecordingHeader)
            {
                recording.Name = testNameTextBox.Text;
                recording.Comment = textBoxComments.Text;
                AlbumMgr.SaveAlbumHead(album);
            }
            else if (this.mode == Mode.SaveNewRecording)
            {                
                recording.Name = testNameTextBox.Text;
                recording.Comment = textBoxComments.Text;
                lastUsedName = testNameTextBox.Text;
                lastComments = textBoxComments.Text;
            }


            this.DialogResultSet(DialogResult.OK);
            CloseDlg();
        }

        /// <summary>
        /// Closes only when the parent is a Form; otherwise nothing happens.
        /// </summary>
        private void CloseDlg()
        {
            if (this.Parent is Form)
            {
                ((this.Parent as Form)).Close();
            }
        }

        /// <summary>
        /// Lets the operator switch the target album; the labels and next test number are refreshed
        /// from the newly chosen album.
        /// </summary>
        private void changeButton_Click(object sender, EventArgs e)
        {
            SelectReport();
            UpdateAlbumInfo();
        }

        private void importButton_Click(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Marks every key as handled, so keyboard input does not act on the read-only preview.
        /// </summary>
        private void previewTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Frees designer components, if any, before the base control's own disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout of a 640x480 panel: the name is capped at 20 characters and comments at
        /// 256, and the change button starts hidden. The constructor replaces the header, name,
        /// comment and test-number texts set here.
        /// </summary>
        private void InitializeComponent()
        {
            this.headerLabel = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.changeButton = new SuperSverker.hmi.controls.buttons.DisableConfirmationButton();
            this.idlabel4 = new System.Windows.Forms.Label();
            this.idlabel3 = new System.Windows.Forms.Label();
            this.idlabel2 = new System.Windows.Forms.Label();
            this.idlabel1 = new System.Windows.Forms.Label();
            this.testNrLabel = new System.Windows.Forms.Label();
            this.testNameLabel = new System.Windows.Forms.Label();
            this.commentLabel = new System.Windows.Forms.Label();
            this.previewTextBox = new System.Windows.Forms.TextBox();
            this.textBoxComments = new SuperSverker.hmi.controls.BigKeyboardTextBox();
            this.testNameTextBox = new SuperSverker.hmi.controls.BigKeyboardTextBox();
            this.confirm_110x501 = new SuperSverker.hmi.controls.buttons.Confirmation.Confirm_110x50();
            this.closeButton = new SuperSverker.hmi.controls.buttons.Confirmation.Close_110x50();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // headerLabel
            // 
            this.headerLabel.BackColor = System.Drawing.Color.FromArgb(0, 128, 255);
            this.headerLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.headerLabel.ForeColor = System.Drawing.Color.White;
            this.headerLabel.Location = new System.Drawing.Point(0, 0);
            this.headerLabel.Name = "headerLabel";
            this.headerLabel.Size = new System.Drawing.Size(640, 27);
            this.headerLabel.Text = "STORE TEST";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ControlLight;
            this.panel1.Controls.Add(this.changeButton);
            this.panel1.Controls.Add(this.idlabel4);
            this.panel1.Controls.Add(this.idlabel3);
            this.panel1.Controls.Add(this.idlabel2);
            this.panel1.Controls.Add(this.idlabel1);
            this.panel1.Controls.Add(this.testNrLabel);
            this.panel1.Location = new System.Drawing.Point(18, 30);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(604, 140);
            // 
            // changeButton
            // 
            this.changeButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.changeButton.Location = new System.Drawing.Point(463, 12);
            this.changeButton.Name = "changeButton";
            this.changeButton.Size = new System.Drawing.Size(94, 38);
            this.changeButton.TabIndex = 83;
            this.changeButton.Visible = false;
            this.changeButton.Click += new System.EventHandler(this.changeButton_Click);
            // 
            // idlabel4
            // 
            this.idlabel4.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.idlabel4.Location = new System.Drawing.Point(3, 72);
            this.idlabel4.Name = "idlabel4";
            this.idlabel4.Size = new System.Drawing.Size(423, 20);
            this.idlabel4.Text = "ID4:";
            // 
            // idlabel3
            // 
            this.idlabel3.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.idlabel3.Location = new System.Drawing.Point(3, 52);
            this.idlabel3.Name = "idlabel3";
            this.idlabel3.Size = new System.Drawing.Size(423, 20);
            this.idlabel3.Text = "ID3:";
            // 
            // idlabel2
            // 
            this.idlabel2.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.idlabel2.Location = new System.Drawing.Point(3, 32);
            this.idlabel2.Name = "idlabel2";
            this.idlabel2.Size = new System.Drawing.Size(423, 20);
            this.idlabel2.Text = "ID2:";
            // 
            // idlabel1
            // 
            this.idlabel1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.idlabel1.Location = new System.Drawing.Point(3, 12);
            this.idlabel1.Name = "idlabel1";
            this.idlabel1.Size = new System.Drawing.Size(423, 20);
            this.idlabel1.Text = "ID1:";
            // 
            // testNrLabel
            // 
            this.testNrLabel.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.testNrLabel.Location = new System.Drawing.Point(3, 110);
            this.testNrLabel.Name = "testNrLabel";
            this.testNrLabel.Size = new System.Drawing.Size(123, 20);
            this.testNrLabel.Text = "Test no: 1";
            // 
            // testNameLabel
            // 
            this.testNameLabel.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.testNameLabel.Location = new System.Drawing.Point(21, 182);
            this.testNameLabel.Name = "testNameLabel";
            this.testNameLabel.Size = new System.Drawing.Size(123, 20);
            this.testNameLabel.Text = "Namn";
            // 
            // commentLabel
            // 
            this.commentLabel.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.commentLabel.Location = new System.Drawing.Point(21, 208);
            this.commentLabel.Name = "commentLabel";
            this.commentLabel.Size = new System.Drawing.Size(123, 20);
            this.commentLabel.Text = "Kommentarer";
            // 
            // previewTextBox
            // 
            this.previewTextBox.Font = new System.Drawing.Font("Times New Roman", 11F, System.Drawing.FontStyle.Regular);
            this.previewTextBox.Location = new System.Drawing.Point(18, 269);
            this.previewTextBox.Multiline = true;
            this.previewTextBox.Name = "previewTextBox";
            this.previewTextBox.ReadOnly = true;
            this.previewTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.previewTextBox.Size = new System.Drawing.Size(604, 133);
            this.previewTextBox.TabIndex = 77;
            this.previewTextBox.Text = "--";
            this.previewTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.previewTextBox_KeyDown);
            // 
            // textBoxComments
            // 
            this.textBoxComments.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.textBoxComments.Location = new System.Drawing.Point(150, 208);
            this.textBoxComments.MaxLength = 256;
            this.textBoxComments.Name = "textBoxComments";
            this.textBoxComments.Size = new System.Drawing.Size(472, 20);
            this.textBoxComments.TabIndex = 72;
            // 
            // testNameTextBox
            // 
            this.testNameTextBox.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.testNameTextBox.Location = new System.Drawing.Point(150, 182);
            this.testNameTextBox.MaxLength = 20;
            this.testNameTextBox.Name = "testNameTextBox";
            this.testNameTextBox.Size = new System.Drawing.Size(472, 20);
            this.testNameTextBox.TabIndex = 71;
            // 
            // confirm_110x501
            // 
            this.confirm_110x501.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.confirm_110x501.Location = new System.Drawing.Point(512, 410);
            this.confirm_110x501.Name = "confirm_110x501";
            this.confirm_110x501.Size = new System.Drawing.Size(110, 50);
            this.confirm_110x501.TabIndex = 61;
            this.confirm_110x501.Click += new System.EventHandler(this.confirm_110x501_Click);
            // 
            // closeButton
            // 
            this.closeButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.closeButton.Location = new System.Drawing.Point(18, 410);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(110, 50);
            this.closeButton.TabIndex = 41;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // RecordingEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(197, 211, 215);
            this.Controls.Add(this.previewTextBox);
            this.Controls.Add(this.commentLabel);
            this.Controls.Add(this.textBoxComments);
            this.Controls.Add(this.testNameTextBox);
            this.Controls.Add(this.testNameLabel);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.confirm_110x501);
            this.Controls.Add(this.headerLabel);
            this.Controls.Add(this.closeButton);
            this.Name = "RecordingEditor";
            this.Size = new System.Drawing.Size(640, 480);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        
    }

}
