/*
 * Edits the four identification texts of an album head, either for an album that already exists or
 * for a new storage album. The constructor fills the id labels, keyboard captions and text boxes
 * from the given head. For a new album it uses the REPORT_SETUP field names and the texts of the
 * current Storage or Reference head. Confirming writes the box texts back into the held head and
 * hands it to AlbumMgr, either creating a new storage album or saving the existing head. Both
 * buttons set a dialog result and close the parent Form when there is one.
 */
using System;
using System.Windows.Forms;
using SuperSverker;
using SverkerDLL;
using SuperSverker.logic.Report;
using SuperSverker.hmi.controls;
using ImageContainer;

using Languages;

namespace SuperSverker.hmi.tools
{
    public class AlbumHeadEditor : UserControl
    {
        private System.ComponentModel.IContainer components;
        private SuperSverker.hmi.controls.buttons.Confirmation.Close_110x50 closeButton;
        private System.Windows.Forms.Label headerLabel;
        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.Label idLabel1;
        private System.Windows.Forms.Label idLabel2;
        private System.Windows.Forms.Label idLabel3;
        private System.Windows.Forms.Label idLabel4;
        private SuperSverker.hmi.controls.buttons.Confirmation.Confirm_110x50 confirm_110x501;
        private BigKeyboardTextBox idTextBox1;
        private BigKeyboardTextBox idTextBox2;
        private BigKeyboardTextBox idTextBox3;
        private BigKeyboardTextBox idTextBox4;
        private BigKeyboardTextBox nameTextBox;
        private Label dateTimeLabel;
        private TextBox dateTimeTextBox;

        /// <summary>
        /// The head being edited. In ExistingAlbum mode this is the caller's object, so confirming
        /// changes it in place before it is saved.
        /// </summary>
        private AlbumHead albumHead;
        public enum Mode
        {
            ExistingAlbum,
            NewAlbum
        }
        /// <summary>
        /// Set once in the constructor. It decides where the initial texts come from and whether
        /// confirming creates a new storage album or saves an existing head.
        /// </summary>
        private Mode mode;

        /// <summary>
        /// A parameterless editor always starts a new album, while the one-argument form edits the
        /// given head.
        /// </summary>
        public AlbumHeadEditor() : this(null,Mode.NewAlbum) {}
        public AlbumHeadEditor(AlbumHead a) : this(a,Mode.ExistingAlbum) {}
        public AlbumHeadEditor(AlbumHead a,Mode m)
        {
            InitializeComponent();
            // Set after InitializeComponent, which would otherwise leave the designer's fixed
            // English texts in place.
            this.headerLabel.Text = Translate.T("TEST FILE HEADER");
            this.dateTimeLabel.Text = Translate.T("Date/Time:");

            this.mode = m;
            if (mode == Mode.ExistingAlbum)
            {
                // In ExistingAlbum mode the head must be non-null, because its properties are read
                // here without a check.
                this.albumHead = a;
                this.nameTextBox.Text = a.Name;
                this.idLabel1.Text = a.IdLabel1;
                this.idLabel2.Text = a.IdLabel2;
                this.idLabel3.Text = a.IdLabel3;
                this.idLabel4.Text = a.IdLabel4;
            }
            else
            {
                this.albumHead = new AlbumHead();
                AlbumHead ah = null;
                // A new album copies its ID texts from the Storage album's head, or else from the
                // Reference head. Its labels are the REPORT_SETUP field names it is saved with.
                if (AlbumMgr.Storage != null)
                    ah = AlbumMgr.Storage.Head;
                if (ah == null && AlbumMgr.Reference != null)
                    ah = AlbumMgr.Reference.Head;

                // When neither album has a head, the new head keeps its own default id texts and
                // only the labels are filled.
                if (ah != null)
                {
                    this.idLabel1.Text = REPORT_SETUP.field1;
                    this.idLabel2.Text = REPORT_SETUP.field2;
                    this.idLabel3.Text = REPORT_SETUP.field3;
                    this.idLabel4.Text = REPORT_SETUP.field4;
                    this.albumHead.IdText1 = ah.IdText1;
                    this.albumHead.IdText2 = ah.IdText2;
                    this.albumHead.IdText3 = ah.IdText3;
                    this.albumHead.IdText4 = ah.IdText4;
                }
                else
                {
                    this.idLabel1.Text = "";
                    this.idLabel2.Text = "";
                    this.idLabel3.Text = "";
                    this.idLabel4.Text = "";

                    this.idLabel1.Text = REPORT_SETUP.field1;
                    this.idLabel2.Text = REPORT_SETUP.field2;
                    this.idLabel3.Text = REPORT_SETUP.field3;
                    this.idLabel4.Text = REPORT_SETUP.field4;
                }
            }
            // Runs in both modes, so a new album shows whatever Created value a fresh AlbumHead
            // carries.
            this.dateTimeTextBox.Text = albumHead.Created;
            // Captions are copied from the label texts, so these lines must follow the label
            // assignments above. Each keyboard box then shows the same field name as its label.
            this.idTextBox1.SetCaption(this.idLabel1.Text);
            this.idTextBox2.SetCaption(this.idLabel2.Text);
            this.idTextBox3.SetCaption(this.idLabel3.Text);
            this.idTextBox4.SetCaption(this.idLabel4.Text);
            // For a new album these are the texts copied from the Storage or Reference head, or
            // the new head's own values.
            this.idTextBox1.Text = albumHead.IdText1;
            this.idTextBox2.Text = albumHead.IdText2;
            this.idTextBox3.Text = albumHead.IdText3;
            this.idTextBox4.Text = albumHead.IdText4;
        }
        protected override void Dispose( bool disposing )
        {
            if( components != null) components.Dispose();
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.headerLabel = new System.Windows.Forms.Label();
            this.nameLabel = new System.Windows.Forms.Label();
            this.idLabel1 = new System.Windows.Forms.Label();
            this.idLabel2 = new System.Windows.Forms.Label();
            this.idLabel3 = new System.Windows.Forms.Label();
            this.idLabel4 = new System.Windows.Forms.Label();
            this.dateTimeLabel = new System.Windows.Forms.Label();
            this.dateTimeTextBox = new System.Windows.Forms.TextBox();
            this.nameTextBox = new SuperSverker.hmi.controls.BigKeyboardTextBox();
            this.idTextBox4 = new SuperSverker.hmi.controls.BigKeyboardTextBox();
            this.idTextBox3 = new SuperSverker.hmi.controls.BigKeyboardTextBox();
            this.idTextBox2 = new SuperSverker.hmi.controls.BigKeyboardTextBox();
            this.idTextBox1 = new SuperSverker.hmi.controls.BigKeyboardTextBox();
            this.confirm_110x501 = new SuperSverker.hmi.controls.buttons.Confirmation.Confirm_110x50();
            this.closeButton = new SuperSverker.hmi.controls.buttons.Confirmation.Close_110x50();
            this.SuspendLayout();
            // 
            // headerLabel
            // 
            this.headerLabel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(255)));
            this.headerLabel.Font = new System.Drawing.Font("Courier New", 14F, System.Drawing.FontStyle.Bold);
            this.headerLabel.ForeColor = System.Drawing.Color.White;
            this.headerLabel.Location = new System.Drawing.Point(0, 0);
            this.headerLabel.Name = "headerLabel";
            this.headerLabel.Size = new System.Drawing.Size(640, 27);
            this.headerLabel.Text = "edit report";
            // 
            // nameLabel
            // 
            this.nameLabel.Font = new System.Drawing.Font("Courier New", 14F, System.Drawing.FontStyle.Bold);
            this.nameLabel.Location = new System.Drawing.Point(15, 309);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(197, 20);
            this.nameLabel.Text = "Name";
            this.nameLabel.Visible = false;
            // 
            // idLabel1
            // 
            this.idLabel1.Font = new System.Drawing.Font("Courier New", 14F, System.Drawing.FontStyle.Bold);
            this.idLabel1.Location = new System.Drawing.Point(15, 107);
            this.idLabel1.Name = "idLabel1";
            this.idLabel1.Size = new System.Drawing.Size(197, 20);
            this.idLabel1.Text = "Id1:";
           // 
            // idLabel2
            // 
            this.idLabel2.Font = new System.Drawing.Font("Courier New", 14F, System.Drawing.FontStyle.Bold);
            this.idLabel2.Location = new System.Drawing.Point(15, 156);
            this.idLabel2.Name = "idLabel2";
            this.idLabel2.Size = new System.Drawing.Size(197, 20);
            this.idLabel2.Text = "Id2:";
            // 
            // idLabel3
            // 
            this.idLabel3.Font = new System.Drawing.Font("Courier New", 14F, System.Drawing.FontStyle.Bold);
            this.idLabel3.Location = new System.Drawing.Point(15, 205);
            this.idLabel3.Name = "idLabel3";
            this.idLabel3.Size = new System.Drawing.Size(197, 20);
            this.idLabel3.Text = "Id3:";
            // 
            // idLabel4
            // 
            this.idLabel4.Font = new System.Drawing.Font("Courier New", 14F, System.Drawing.FontStyle.Bold);
            this.idLabel4.Location = new System.Drawing.Point(15, 254);
            this.idLabel4.Name = "idLabel4";
            this.idLabel4.Size = new System.Drawing.Size(197, 20);
            this.idLabel4.Text = "Id4:";
            // 
            // dateTimeLabel
            // 
            this.dateTimeLabel.Font = new System.Drawing.Font("Courier New", 14F, System.Drawing.FontStyle.Bold);
            this.dateTimeLabel.Location = new System.Drawing.Point(15, 60);
            this.dateTimeLabel.Name = "dateTimeLabel";
            this.dateTimeLabel.Size = new System.Drawing.Size(197, 24);
            this.dateTimeLabel.Text = "DateTime";
            // 
            // dateTimeTextBox
            // 
            this.dateTimeTextBox.Font = new System.Drawing.Font("Courier New", 14F, System.Drawing.FontStyle.Bold);
            this.dateTimeTextBox.Location = new System.Drawing.Point(218, 60);
            this.dateTimeTextBox.Name = "dateTimeTextBox";
            this.dateTimeTextBox.ReadOnly = true;
            this.dateTimeTextBox.Size = new System.Drawing.Size(335, 28);
            this.dateTimeTextBox.TabIndex = 87;
            // 
            // nameTextBox
            // 
            this.nameTextBox.Font = new System.Drawing.Font("Courier New", 14F, System.Drawing.FontStyle.Bold);
            this.nameTextBox.Location = new System.Drawing.Point(218, 309);
            this.nameTextBox.MaxLength = 20;
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.Size = new System.Drawing.Size(335, 20);
            this.nameTextBox.TabIndex = 78;
            this.nameTextBox.Visible = false;
            // 
            // idTextBox4
            // 
            this.idTextBox4.Font = new System.Drawing.Font("Courier New", 14F, System.Drawing.FontStyle.Bold);
            this.idTextBox4.Location = new System.Drawing.Point(218, 254);
            this.idTextBox4.MaxLength = 20;
            this.idTextBox4.Name = "idTextBox4";
            this.idTextBox4.Size = new System.Drawing.Size(335, 20);
            this.idTextBox4.TabIndex = 71;
            // 
            // idTextBox3
            // 
            this.idTextBox3.Font = new System.Drawing.Font("Courier New", 14F, System.Drawing.FontStyle.Bold);
            this.idTextBox3.Location = new System.Drawing.Point(218, 205);
            this.idTextBox3.MaxLength = 20;
            this.idTextBox3.Name = "idTextBox3";
            this.idTextBox3.Size = new System.Drawing.Size(335, 20);
            this.idTextBox3.TabIndex = 70;
            // 
            // idTextBox2
            // 
            this.idTextBox2.Font = new System.Drawing.Font("Courier New", 14F, System.Drawing.FontStyle.Bold);
            this.idTextBox2.Location = new System.Drawing.Point(218, 156);
            this.idTextBox2.MaxLength = 20;
            this.idTextBox2.Name = "idTextBox2";
            this.idTextBox2.Size = new System.Drawing.Size(335, 20);
            this.idTextBox2.TabIndex = 69;
            // 
            // idTextBox1
            // 
            this.idTextBox1.Font = new System.Drawing.Font("Courier New", 14F, System.Drawing.FontStyle.Bold);
            this.idTextBox1.Location = new System.Drawing.Point(218, 107);
            this.idTextBox1.MaxLength = 20;
            this.idTextBox1.Name = "idTextBox1";
            this.idTextBox1.Size = new System.Drawing.Size(335, 20);
            this.idTextBox1.TabIndex = 68;
            // 
            // confirm_110x501
            // 
            this.confirm_110x501.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.confirm_110x501.Location = new System.Drawing.Point(443, 410);
            this.confirm_110x501.Name = "confirm_110x501";
            this.confirm_110x501.Size = new System.Drawing.Size(110, 50);
            this.confirm_110x501.TabIndex = 61;
            this.confirm_110x501.Click += new System.EventHandler(this.confirm_110x501_Click);
            // 
            // closeButton
            // 
            this.closeButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.closeButton.Location = new System.Drawing.Point(145, 410);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(110, 50);
            this.closeButton.TabIndex = 41;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // AlbumHeadEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(211)), ((System.Byte)(215)));
            this.Controls.Add(this.dateTimeTextBox);
            this.Controls.Add(this.dateTimeLabel);
            this.Controls.Add(this.nameTextBox);
            this.Controls.Add(this.idTextBox4);
            this.Controls.Add(this.idTextBox3);
            this.Controls.Add(this.idTextBox2);
            this.Controls.Add(this.idTextBox1);
            this.Controls.Add(this.confirm_110x501);
            this.Controls.Add(this.idLabel4);
            this.Controls.Add(this.idLabel3);
            this.Controls.Add(this.idLabel2);
            this.Controls.Add(this.idLabel1);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.headerLabel);
            this.Controls.Add(this.closeButton);
            this.Name = "AlbumHeadEditor";
            this.Size = new System.Drawing.Size(640, 480);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Cancelling leaves the head untouched. The parent is closed only when this control sits
        /// directly on a Form; otherwise only DialogResultSet is called.
        /// </summary>
        private void closeButton_Click(object sender, System.EventArgs e)
        {
            this.DialogResultSet(DialogResult.Cancel);
            if(this.Parent is Form)
                (this.Parent as Form).Close();
        }

        /// <summary>
        /// Every id text is copied back, empty ones included, before the head is passed to
        /// AlbumMgr: a new head goes to NewStorageAlbum and an existing one to SaveAlbumHead.
        /// </summary>
        private void confirm_110x501_Click(object sender, System.EventArgs e)
        {
            albumHead.IdText1 = this.idTextBox1.Text;
            albumHead.IdText2 = this.idTextBox2.Text;
            albumHead.IdText3 = this.idTextBox3.Text;
            albumHead.IdText4 = this.idTextBox4.Text;
            // A new album saves the REPORT_SETUP labels, which were shown on screen.
            if (mode == Mode.NewAlbum)
            {
                albumHead.IdLabel1 = REPORT_SETUP.field1;
                albumHead.IdLabel2 = REPORT_SETUP.field2;
                albumHead.IdLabel3 = REPORT_SETUP.field3;
                albumHead.IdLabel4 = REPORT_SETUP.field4;

                AlbumMgr.NewStorageAlbum(albumHead);
            }
            else
                AlbumMgr.SaveAlbumHead(albumHead);

            // OK is reported only after the AlbumMgr call returns, so an exception there leaves
            // the form open.
            this.DialogResultSet(DialogResult.OK);
            if(this.Parent is Form)
                (this.Parent as Form).Close();
        }
    }
}
