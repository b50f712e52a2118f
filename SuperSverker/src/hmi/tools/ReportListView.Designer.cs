using System.Windows.Forms;

namespace SuperSverker.hmi.tools
{
    partial class ReportListView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }

            USBWatcher.Instance.UsbConnectedEvent -= new System.EventHandler<UsbNotification>(USBWatcher_UsbConnectedEvent);
            USBWatcher.Instance.UsbDisconnectedEvent -= new System.EventHandler<UsbNotification>(USBWatcher_UsbDisconnectedEvent);
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ReportListLabel = new System.Windows.Forms.Label();
            this.listView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader8HiddenID = new System.Windows.Forms.ColumnHeader();
            this.panel1 = new System.Windows.Forms.Panel();
            this.filter2comboBox = new System.Windows.Forms.ComboBox();
            this.id2FilterLabel = new System.Windows.Forms.Label();
            this.filter1comboBox = new System.Windows.Forms.ComboBox();
            this.id1FilterLabel = new System.Windows.Forms.Label();
            this.deleteButton = new SuperSverker.hmi.controls.buttons.DisableConfirmationButton();
            this.editButton = new SuperSverker.hmi.controls.buttons.DisableConfirmationButton();
            this.exportToUsbButton = new SuperSverker.hmi.controls.buttons.DisableConfirmationButton();
            this.importFromUsbButton = new SuperSverker.hmi.controls.buttons.DisableConfirmationButton();
            this.createNew = new SuperSverker.hmi.controls.buttons.Confirmation.Create_new_110x50();
            this.confirmButton = new SuperSverker.hmi.controls.buttons.Confirmation.Confirm_110x50();
            this.closeWoSelect = new SuperSverker.hmi.controls.buttons.Confirmation.Close_110x50();
            this.closeButton = new SuperSverker.hmi.controls.buttons.Confirmation.Close_110x50();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ReportListLabel
            // 
            this.ReportListLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.ReportListLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.ReportListLabel.ForeColor = System.Drawing.Color.White;
            this.ReportListLabel.Location = new System.Drawing.Point(0, 0);
            this.ReportListLabel.Name = "ReportListLabel";
            this.ReportListLabel.Size = new System.Drawing.Size(640, 27);
            this.ReportListLabel.Text = "Reports";
            // 
            // listView
            // 
            this.listView.CheckBoxes = true;
            this.listView.Columns.Add(this.columnHeader1);
            this.listView.Columns.Add(this.columnHeader2);
            this.listView.Columns.Add(this.columnHeader3);
            this.listView.Columns.Add(this.columnHeader4);
            this.listView.Columns.Add(this.columnHeader5);
            this.listView.Columns.Add(this.columnHeader6);
            this.listView.Columns.Add(this.columnHeader7);
            this.listView.Columns.Add(this.columnHeader8HiddenID);
            this.listView.Font = new System.Drawing.Font("Courier New", 12F, System.Drawing.FontStyle.Bold);
            this.listView.FullRowSelect = true;
            this.listView.Location = new System.Drawing.Point(0, 48);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(640, 340);
            this.listView.TabIndex = 43;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listView_ItemCheck);
            this.listView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView_ColumnClick);
            this.listView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView_KeyDown);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "";
            this.columnHeader1.Width = 40;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Date";
            this.columnHeader2.Width = 140;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Id1";
            this.columnHeader3.Width = 120;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Id2";
            this.columnHeader4.Width = 90;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Id3";
            this.columnHeader5.Width = 90;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "Id4";
            this.columnHeader6.Width = 90;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "#";
            this.columnHeader7.Width = 40;
            // 
            // columnHeader8HiddenID
            // 
            this.columnHeader8HiddenID.Text = "";
            this.columnHeader8HiddenID.Width = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.filter2comboBox);
            this.panel1.Controls.Add(this.id2FilterLabel);
            this.panel1.Controls.Add(this.filter1comboBox);
            this.panel1.Controls.Add(this.id1FilterLabel);
            this.panel1.Location = new System.Drawing.Point(13, 324);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(605, 44);
            this.panel1.Visible = false;
            // 
            // filter2comboBox
            // 
            this.filter2comboBox.Location = new System.Drawing.Point(355, 9);
            this.filter2comboBox.Name = "filter2comboBox";
            this.filter2comboBox.Size = new System.Drawing.Size(152, 23);
            this.filter2comboBox.TabIndex = 73;
            // 
            // id2FilterLabel
            // 
            this.id2FilterLabel.Location = new System.Drawing.Point(286, 9);
            this.id2FilterLabel.Name = "id2FilterLabel";
            this.id2FilterLabel.Size = new System.Drawing.Size(66, 20);
            this.id2FilterLabel.Text = "Id2";
            this.id2FilterLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // filter1comboBox
            // 
            this.filter1comboBox.Location = new System.Drawing.Point(72, 9);
            this.filter1comboBox.Name = "filter1comboBox";
            this.filter1comboBox.Size = new System.Drawing.Size(152, 23);
            this.filter1comboBox.TabIndex = 71;
            // 
            // id1FilterLabel
            // 
            this.id1FilterLabel.Location = new System.Drawing.Point(3, 9);
            this.id1FilterLabel.Name = "id1FilterLabel";
            this.id1FilterLabel.Size = new System.Drawing.Size(66, 20);
            this.id1FilterLabel.Text = "Id1";
            this.id1FilterLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // deleteButton
            // 
            this.deleteButton.Enabled = false;
            this.deleteButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.deleteButton.Location = new System.Drawing.Point(13, 419);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new System.Drawing.Size(110, 50);
            this.deleteButton.TabIndex = 66;
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // editButton
            // 
            this.editButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.editButton.Location = new System.Drawing.Point(129, 419);
            this.editButton.Name = "editButton";
            this.editButton.Size = new System.Drawing.Size(110, 50);
            this.editButton.TabIndex = 65;
            this.editButton.Click += new System.EventHandler(this.editButton_Click);
            // 
            // exportToUsbButton
            // 
            this.exportToUsbButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.exportToUsbButton.Location = new System.Drawing.Point(262, 419);
            this.exportToUsbButton.Name = "exportToUsbButton";
            this.exportToUsbButton.Size = new System.Drawing.Size(110, 50);
            this.exportToUsbButton.TabIndex = 64;
            this.exportToUsbButton.Visible = false;
            this.exportToUsbButton.Click += new System.EventHandler(this.exportButton_Click);
            // 
            // importFromUsbButton
            // 
            this.importFromUsbButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.importFromUsbButton.Location = new System.Drawing.Point(392, 419);
            this.importFromUsbButton.Name = "importFromUsbButton";
            this.importFromUsbButton.Size = new System.Drawing.Size(110, 50);
            this.importFromUsbButton.TabIndex = 63;
            this.importFromUsbButton.Visible = false;
            this.importFromUsbButton.Click += new System.EventHandler(this.importButton_Click);
            // 
            // createNew
            // 
            this.createNew.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.createNew.Location = new System.Drawing.Point(262, 419);
            this.createNew.Name = "createNew";
            this.createNew.Size = new System.Drawing.Size(110, 50);
            this.createNew.TabIndex = 56;
            this.createNew.Visible = false;
            this.createNew.Click += new System.EventHandler(this.createNew_Click);
            // 
            // confirmButton
            // 
            this.confirmButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.confirmButton.Location = new System.Drawing.Point(508, 419);
            this.confirmButton.Name = "confirmButton";
            this.confirmButton.Size = new System.Drawing.Size(110, 50);
            this.confirmButton.TabIndex = 52;
            this.confirmButton.Visible = false;
            this.confirmButton.Click += new System.EventHandler(this.confirmButton_Click);
            // 
            // closeWoSelect
            // 
            this.closeWoSelect.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.closeWoSelect.Location = new System.Drawing.Point(13, 419);
            this.closeWoSelect.Name = "closeWoSelect";
            this.closeWoSelect.Size = new System.Drawing.Size(110, 50);
            this.closeWoSelect.TabIndex = 51;
            this.closeWoSelect.Visible = false;
            this.closeWoSelect.Click += new System.EventHandler(this.closeWoSelect_Click);
            // 
            // closeButton
            // 
            this.closeButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.closeButton.Location = new System.Drawing.Point(508, 419);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(110, 50);
            this.closeButton.TabIndex = 41;
            this.closeButton.Visible = false;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // ReportListView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.deleteButton);
            this.Controls.Add(this.editButton);
            this.Controls.Add(this.exportToUsbButton);
            this.Controls.Add(this.importFromUsbButton);
            this.Controls.Add(this.createNew);
            this.Controls.Add(this.confirmButton);
            this.Controls.Add(this.closeWoSelect);
            this.Controls.Add(this.listView);
            this.Controls.Add(this.ReportListLabel);
            this.Controls.Add(this.closeButton);
            this.Name = "ReportListView";
            this.Size = new System.Drawing.Size(640, 480);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private SuperSverker.hmi.controls.buttons.Confirmation.Close_110x50 closeButton;
        private System.Windows.Forms.Label ReportListLabel;
        private System.Windows.Forms.ListView listView;
        private SuperSverker.hmi.controls.buttons.Confirmation.Close_110x50 closeWoSelect;
        private SuperSverker.hmi.controls.buttons.Confirmation.Confirm_110x50 confirmButton;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ColumnHeader columnHeader7;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private SuperSverker.hmi.controls.buttons.Confirmation.Create_new_110x50 createNew;
        private SuperSverker.hmi.controls.buttons.DisableConfirmationButton importFromUsbButton;
        private SuperSverker.hmi.controls.buttons.DisableConfirmationButton exportToUsbButton;
        private SuperSverker.hmi.controls.buttons.DisableConfirmationButton editButton;
        private SuperSverker.hmi.controls.buttons.DisableConfirmationButton deleteButton;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label id1FilterLabel;
        private System.Windows.Forms.ComboBox filter2comboBox;
        private System.Windows.Forms.Label id2FilterLabel;
        private System.Windows.Forms.ComboBox filter1comboBox;
        private System.Windows.Forms.ColumnHeader columnHeader8HiddenID;
    }
}
