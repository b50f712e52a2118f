/*
 * Shows a trip log as rows in a details list view inside a fixed dialog. ConnectDataSource stores
 * the log and fills the list. Each change of either checkbox refills it, first writing the
 * checkbox states into the log's display flags and then reading labels and rows. ratioMode, fixed
 * at construction, decides whether the second checkbox drives ratio rows or diff rows. Rows are
 * coloured by their position within those groups or by the log's highlight flags.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using ImageContainer;



namespace SuperSverker.hmi.tools
{
    public class Form_TripLog : Form
    {
        private int dataRows;
        /// <summary>
        /// When true, diffCheckBox drives tl.IncludeRatio; when false, it drives tl.IncludeDiff.
        /// </summary>
        private bool ratioMode;  //To give correct ratio view
        private bool ResetVisibleAtExite; //Specify if the filter should lappind at exit
        /// <summary>
        /// Null until ConnectDataSource runs; populateData returns early while null, but the close
        /// handlers use it directly when ResetVisibleAtExite is set.
        /// </summary>
        private SuperSverker.logic.TripLog tl; //Connected datasource

        private IContainer components;
        private BindingSource displayResultsBindingSource;
        private ListView listView1;
        private ColumnHeader columnHeader1;
        private CheckBox condensedCheckBox;
        private CheckBox diffCheckBox;
        private PictureBox pictureBox1;

        /// <summary>
        /// Constructor where the ratioview is mostly shown, translate right labels accordingly 
        /// </summary>
        /// <param name="ratioPair"></param>
        public Form_TripLog(bool ratioPair)
        {
            // Must run first, because the lines below set text and check state on controls it
            // creates.
            InitializeComponent();
            ratioMode = ratioPair;
            if (ratioPair)
            {
                diffCheckBox.Text = Languages.Translate.T("Show ratio");
                // This fires CheckStateChanged and so populateData, which does nothing until a log
                // is connected.
                diffCheckBox.Checked = true;
            }
            else
            {
                diffCheckBox.Text = Languages.Translate.T("Show diff");
            }
            condensedCheckBox.Text = Languages.Translate.T("Condensed");
        }

        /// <summary>
        /// Can also hide the diff/ratio checkbox, and sets whether closing makes every log column
        /// visible again.
        /// </summary>
        public Form_TripLog(bool ratioPair, bool diffBoxVisible, bool resetVisibleAtExit)
        {
            InitializeComponent();
            ResetVisibleAtExite = resetVisibleAtExit;

            // With the box hidden, ratio mode is forced off, so populateData copies the hidden,
            // unchecked box into IncludeDiff.
            if (!diffBoxVisible)
                ratioPair = false;

            ratioMode = ratioPair;
            diffCheckBox.Visible = diffBoxVisible;
            if (ratioPair)
            {
                diffCheckBox.Text = Languages.Translate.T("Show ratio");
                diffCheckBox.Checked = true;
            }
            else
            {
                diffCheckBox.Text = Languages.Translate.T("Show diff");
            }
            condensedCheckBox.Text = Languages.Translate.T("Condensed");
        }



        /// <summary>
        /// Changes only visibility; ratioMode and the check state stay as they are.
        /// </summary>
        public bool DiffAvailable
        {
            get
            {
                return diffCheckBox.Visible;
            }
            set
            {
                diffCheckBox.Visible = value;
            }
        }

        /// <summary>
        /// The argument is not used; the call is the plain modal ShowDialog.
        /// </summary>
        public DialogResult ShowDialog(bool space_for_vscrollbar)
        {
            return this.ShowDialog();
        }

        public void ConnectDataSource(SuperSverker.logic.TripLog triplog)
        {
            this.tl = triplog;
            // Fills the list immediately; later refills come from the checkbox events.
            populateData();
        }

        private void populateData()
        {
            if (tl == null)
                return;

            // Clear drops columns as well as items, so columns are rebuilt each time and the
            // first-column test below sees zero again.
            listView1.Clear();
            // Only one of the two flags is written; the other keeps whatever value the log already
            // holds.
            if (ratioMode)
                tl.IncludeRatio = diffCheckBox.Checked;
            else
                tl.IncludeDiff = diffCheckBox.Checked;

            // Reads labels with the second argument false and turns on Show3Uo if any contains the
            // residual voltage display name; this method never turns it off.
            for (int k = 0; k < tl.DisplayedColumns; k++)
            {
                string columnLabel = tl.Label(k, false);
                if (columnLabel != null && columnLabel.Contains(SverkerDLL.SystemSettings.RESIDUALVOLTAGE_DISPLAY_NAME))
                    tl.Show3Uo = true;
            }

            // All display flags are set before FirstRow and GetRow read the rows.
            tl.CondensedView = condensedCheckBox.Checked;

            if (tl.FirstRow())
            {
                int i = 0;
				// The first added column is 70 wide; later ones are 110 when there are fewer than
				// six columns, so four columns give 70, 110, 110, 110.
				int columnWidth = 70;
                for (int j = 0; j < tl.DisplayedColumns; j++)
                {
                    HorizontalAlignment align = HorizontalAlignment.Right;
                    // The first column shown is left-aligned, as Windows lays out a list view's first column.
                    if (listView1.Columns.Count == 0)
                        align = HorizontalAlignment.Left;

                    string label = tl.Label(j);

                    // Null labels add no column, so the list can have fewer columns than
                    // DisplayedColumns.
                    if (label != null)
					{
						listView1.Columns.Add(tl.Label(j), columnWidth, align);

						if (tl.DisplayedColumns < 6)
                            columnWidth = 110;
                    }
                }

                string[] rowData;

                // GetRow returns null after the last row, which ends the loop.
                while ((rowData = tl.GetRow()) != null)
                {
                    listView1.Items.Add(new ListViewItem(rowData));

                    // i counts rows from 0, and rows 0 and 1 never get this band. In diff mode
                    // rows 2, 4, 6 get it; in ratio mode rows 2, 5, 8 get it.
                    if (i > 1 && ((tl.IncludeDiff && i % 2 == 0) || (tl.IncludeRatio && (i + 1) % 3 == 0)))
                    {
                        listView1.Items[listView1.Items.Count - 1].BackColor = Color.FromArgb(0x3A, 0x75, 0xC4);
                        listView1.Items[listView1.Items.Count - 1].ForeColor = Color.White;
                    }
                    else if (tl.HighligtRow(listView1.Items.Count - 1, true))
                    {
                        listView1.Items[listView1.Items.Count - 1].BackColor = Color.FromArgb(0x00, 0x40, 0x80);
                        listView1.Items[listView1.Items.Count - 1].ForeColor = Color.White;
                    }
                    else if (tl.HighligtRow(listView1.Items.Count - 1, false))
                    {
                        listView1.Items[listView1.Items.Count - 1].BackColor = Color.FromArgb(0x3A, 0x75, 0xC4);
                        listView1.Items[listView1.Items.Count - 1].ForeColor = Color.White;
                    }

                    i++;
                }
            }

            // Applied after every fill; it overrides the 634 width set in InitializeComponent.
            this.listView1.Width = 620;
        }

        //Filter a string array (used for displaying data in the listview) so we only displays the wanted collumes
        private string[] filtStringArr(string[] orgStrArr, bool[] filter)
        {
            // retArr holds one slot per true flag across the whole filter. The filter must be at
            // least as long as orgStrArr, and extra true flags leave null slots. Example:
            // {"a","b","c"} with {true,false,true} gives {"a","c"}.
            int filtLenght = 0;
            foreach (bool b in filter)
                if (b)
                    filtLenght++;

            string[] retArr = new string[filtLenght];
            int k = 0;
            for (int i = 0; i < orgStrArr.Length; i++)
            {
                if (filter[i])
                    retArr[k++] = orgStrArr[i];
            }
            return retArr;
        }

        #region My Events
        private void OnClick_Ok_bt(object sender, System.EventArgs e)
        {
            //Reset filters
            if (ResetVisibleAtExite)
            {
                tl.SetAllVisible();
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        #endregion

        private void displayResultsBindingSource_CurrentChanged(object sender, EventArgs e)
        {
        }

        private void OnGotFocus(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handler for condensedCheckBox, wired in InitializeComponent.
        /// </summary>
        private void checkBox1_CheckStateChanged(object sender, EventArgs e)
        {
            populateData();
        }

        private void diffCheckBox2_CheckStateChanged(object sender, EventArgs e)
        {
            populateData();
        }

		private void pictureBox1_Click(object sender, EventArgs e)
		{
			// The image button is the dialog's close control; it restores all columns if asked to,
			// then closes with OK.
			if (ResetVisibleAtExite)
			{
				tl.SetAllVisible();
			}
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

        /// <summary>
        /// components holds the binding source created in InitializeComponent.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The texts set here are replaced by the constructors' translated ones. The handlers
        /// attached here are why setting Checked in a constructor already triggers populateData.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form_TripLog));
            this.listView1 = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.condensedCheckBox = new CheckBox();
            this.diffCheckBox = new CheckBox();
            this.pictureBox1 = new PictureBox();
            this.displayResultsBindingSource = new BindingSource(this.components);
            ((ISupportInitialize)(this.displayResultsBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.BackColor = Color.FromArgb(223, 223, 223);
            this.listView1.Columns.Add(this.columnHeader1);
            this.listView1.Font = new Font("Arial", 14F, FontStyle.Regular);
            this.listView1.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.listView1.Location = new Point(3, 3);
            this.listView1.Name = "listView1";
            this.listView1.Size = new Size(634, 324);
            this.listView1.TabIndex = 3;
            this.listView1.View = View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "State";
            this.columnHeader1.Width = 60;
            // 
            // condensedCheckBox
            // 
            this.condensedCheckBox.Checked = true;
            this.condensedCheckBox.CheckState = CheckState.Checked;
            this.condensedCheckBox.Font = new Font("Tahoma", 14F, FontStyle.Regular);
            this.condensedCheckBox.Location = new Point(23, 349);
            this.condensedCheckBox.Name = "condensedCheckBox";
            this.condensedCheckBox.Size = new Size(189, 20);
            this.condensedCheckBox.TabIndex = 4;
            this.condensedCheckBox.Text = "Kondens";
            this.condensedCheckBox.CheckStateChanged += new EventHandler(this.checkBox1_CheckStateChanged);
            // 
            // diffCheckBox
            // 
            this.diffCheckBox.Font = new Font("Tahoma", 14F, FontStyle.Regular);
            this.diffCheckBox.Location = new Point(287, 349);
            this.diffCheckBox.Name = "diffCheckBox";
            this.diffCheckBox.Size = new Size(185, 20);
            this.diffCheckBox.TabIndex = 5;
            this.diffCheckBox.Text = "Visa diff";
            this.diffCheckBox.CheckStateChanged += new EventHandler(this.diffCheckBox2_CheckStateChanged);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new Point(528, 349);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(89, 44);
            this.pictureBox1.Click += new EventHandler(this.pictureBox1_Click);
            // 
            // displayResultsBindingSource
            // 
            this.displayResultsBindingSource.DataSource = typeof(SuperSverker.logic.DisplayResults);
            // 
            // Form_TripLog
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ControlBox = false;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.diffCheckBox);
            this.Controls.Add(this.condensedCheckBox);
            this.Controls.Add(this.listView1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "Form_TripLog";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "Form_SeqTripResults";
            // Set after Text, which brings a caption: the client keeps this size.
            this.ClientSize = new Size(640, 396);
            this.TopMost = true;
            ((ISupportInitialize)(this.displayResultsBindingSource)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
