/*
 * Edits one state of the sequencer held in Application_Sequencer: copy, paste by insert or
 * replace, delete, or rename. The control has two modes, switched by editStateName. Browse mode
 * shows the action buttons. Rename mode, entered through buttonEditState_Click, shrinks the
 * control and its parent and shows the name text box. Each closing action sets dialog_result
 * before calling Close: Cancel from Close in browse mode, No after a copy or delete, and OK from
 * the OK button. AppSqr.StateCopied is shared with the sequencer, and any non-zero value is
 * treated as a pending copied state.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using SuperSverker.hmi.applications;
using SuperSverker.hmi.controls;
using SuperSverker.hmi.controls.buttons;
using SuperSverker.hmi.controls.buttons.Confirmation;
using SuperSverker.hmi.controls.buttons.DisableConfirmation;
using Languages;


namespace SuperSverker.hmi.tools
{
    public class StateEditControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Shared sequencer; its StateCopied and current state drive which buttons are enabled and
        /// what the labels say.
        /// </summary>
        Application_Sequencer AppSqr;
        /// <summary>
        /// Cancel on plain close, No when the state list changed (copy or delete), OK from the OK
        /// button.
        /// </summary>
        public DialogResult dialog_result;
        public bool editStateName;
        public string stateName;
        /// <summary>
        /// Snapshots taken by buttonEditState_Click so buttonClose_button_event can undo the
        /// 100-pixel shrink when leaving rename mode.
        /// </summary>
        public Size ControlSize;
        public Size ParentSize;
        public System.Drawing.Point buttonCloseLocation;
        public System.Drawing.Point buttonOKLocation;
        
        private System.ComponentModel.IContainer components;
        private Label labelHeader;
        private Close_110x50 buttonClose;
        private Delete_110x50 buttonDelete;
        private BigKeyboardTextBox StateName_tb;
        private Confirm_110x50 OK_bt;
        private Label labelStateCopied;
        private ImageContainer.ImageButton buttonPasteInsert;
        private ImageContainer.ImageButton buttonPasteDelete;
        private ImageContainer.ImageButton buttonCopy;
        private Label labelStateNo;
        private Label labelStateName;
        private ImageContainer.ImageButton buttonEditState;

        
        public StateEditControl(Application_Sequencer _AppSqr, string state_name)
        {
            AppSqr = _AppSqr;
            InitializeComponent();
            // A non-zero StateCopied means a state is waiting to be pasted, so both paste buttons
            // depend on it.
            buttonPasteInsert.Enabled = (AppSqr.StateCopied != 0);
            buttonPasteDelete.Enabled = (AppSqr.StateCopied != 0);
            stateName = state_name;
            labelStateNo.Text = Translate.T("Edit state") + ": " + AppSqr.GetCurrentState();
            labelStateName.Text = Translate.T("Name") + ": " + stateName;
            labelHeader.Text = Translate.T("Edit state ") + AppSqr.GetCurrentState().ToString();
            StateName_tb.Text = stateName;
            StateName_tb.SetCaption(Translate.T("Set name of state ") + AppSqr.GetCurrentState().ToString());
            bool foundOne = (_AppSqr.StateCopied != 0);
            if (foundOne)
            {
                labelStateCopied.Text = Translate.T("State") + " #" + _AppSqr.StateCopied + " " + Translate.T("copied");
            }
            // OK starts visible only when a copy is pending; rename mode shows it regardless.
            OK_bt.Visible = foundOne;
            labelStateCopied.Enabled = foundOne;
            labelStateCopied.Visible = foundOne;
            this.editStateName = false;
        }

        public string GetText()
        {
            return (StateName_tb.Text);
        }
        
        /// <summary>
        /// In browse mode this discards any pending copy and closes with Cancel. In rename mode it
        /// only restores the saved layout and the old name without closing, so it relies on
        /// buttonEditState_Click having filled the size and location fields first.
        /// </summary>
        void buttonClose_button_event(ConfirmationImageButton sender)
        {
            if (!editStateName)
            {
                AppSqr.StateCopied = 0;
                this.dialog_result = DialogResult.Cancel;
                this.Close();
            }
            else
            {
                this.Parent.Size = new Size(ParentSize.Width, ParentSize.Height);
                this.Size = new Size(ControlSize.Width, ControlSize.Height);
                buttonClose.Location = new System.Drawing.Point(buttonCloseLocation.X, 
                                                                buttonCloseLocation.Y);
                OK_bt.Location = new System.Drawing.Point(buttonOKLocation.X, buttonOKLocation.Y);
                // Uses > 0 here, while the constructor tests != 0.
                OK_bt.Visible = (AppSqr.StateCopied > 0);
                StateName_tb.Text = this.stateName;
                this.editStateName = false;
                setButtonStates(editStateName);
                labelStateName.Text = Translate.T("Name") + ": " + stateName;
            }
        }

        void buttonDelete_Click(object sender, System.EventArgs e)
        {
            // DeleteState is called only after the user confirms.
            if ( ConfirmationMessageBox.ConfirmAction( Translate.T("Remove state ") + " " + AppSqr.GetCurrentState() + "?" ) )
            {
                AppSqr.DeleteState();
                // Closes with No, which is also used after a copy.
                this.dialog_result = DialogResult.No;
                this.Close(); // statelist has changed
            }
        }
		void ClickOn_OK_bt(ConfirmationImageButton sender)
		{ 
            this.dialog_result = DialogResult.OK;
            this.Close();
        }

        void buttonCopy_Click(object sender, System.EventArgs e)
        {
            // No confirmation is asked, because copying does not alter any existing state.
            AppSqr.CopyState();
            this.dialog_result = DialogResult.No;
            this.Close(); // statelist has changed
        }

        /// <summary>
        /// Inserts the copied state at the current position. A null name from PasteState leaves
        /// everything unchanged. On success StateCopied is reset to 0 and the paste controls are
        /// disabled or hidden, so the same copy cannot be pasted twice from this dialog.
        /// </summary>
        void buttonPasteInsert_Click(object sender, System.EventArgs e)
        {
            if ( ConfirmationMessageBox.ConfirmAction( Translate.T("Paste state") + " " + 
                                                       AppSqr.StateCopied + 
                                                       " " + Translate.T("to state") +
                                                       " " + AppSqr.GetCurrentState() + "?" ) )
           {
                string stateName = AppSqr.PasteState(true);
                if (stateName != null)
                {
                    this.stateName = stateName;
                    buttonPasteDelete.Enabled = false;
                    buttonPasteDelete.Enabled = false;
                    buttonPasteInsert.Enabled = false;
                    labelStateCopied.Visible = false;
                    AppSqr.StateCopied = 0;
                    OK_bt.Visible = false;
                    this.labelStateName.Text = Translate.T("Name") + ": " + this.stateName;
                }
            }
        }

        void checkBoxAddRemove_CheckStateChanged(object sender, System.EventArgs e)
        {
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Same as the insert handler, but PasteState(false) replaces the current state rather than
        /// inserting beside it.
        /// </summary>
        void buttonPasteDelete_Click(object sender, System.EventArgs e)
        {
            if ( ConfirmationMessageBox.ConfirmAction( Translate.T("Paste state") + " " + 
                                                       AppSqr.StateCopied + 
                                                       " " + Translate.T("to state") +
                                                       " " + AppSqr.GetCurrentState() + 
                                                       " " + Translate.T("and remove current state") +
                                                       " " + AppSqr.GetCurrentState() + "?" ) )
            {
                string stateName = AppSqr.PasteState(false);
                if (stateName != null)
                {
                    this.stateName = stateName;
                    buttonPasteDelete.Enabled = false;
                    buttonPasteDelete.Enabled = false;
                    buttonPasteInsert.Enabled = false;
                    labelStateCopied.Visible = false;
                    AppSqr.StateCopied = 0;
                    OK_bt.Visible = false;
                    this.labelStateName.Text = Translate.T("Name") + ": " + this.stateName;
                }
            }
        }

        /// <summary>
        /// Moves to rename mode by saving the current layout, then shrinking the parent and the
        /// control by 100 pixels and raising Close and OK by the same amount. With the designer
        /// size of 525x283, the control becomes 525x183 and Close moves from (16,226) to (16,126).
        /// </summary>
        private void buttonEditState_Click(object sender, EventArgs e)
        {
            this.ControlSize = this.Size;
            this.ParentSize = this.Parent.Size;
            this.buttonCloseLocation = buttonClose.Location;
            this.buttonOKLocation = OK_bt.Location;
            this.Parent.Size = new Size(ParentSize.Width, ParentSize.Height - 100);
            this.Size = new Size(ControlSize.Width, ControlSize.Height - 100);
            buttonClose.Location = new System.Drawing.Point(buttonCloseLocation.X,
                                                            buttonCloseLocation.Y - 100);
            OK_bt.Location = new System.Drawing.Point(buttonOKLocation.X, buttonOKLocation.Y - 100);
            StateName_tb.Text = this.stateName;
            this.editStateName = true;
            OK_bt.Visible = true;
            setButtonStates(editStateName);
            Invalidate();
        }

        /// <summary>
        /// Browse-only and rename-only controls get opposite visibility. labelStateCopied instead
        /// follows buttonPasteInsert.Enabled, so it stays hidden after a paste has cleared the
        /// copy.
        /// </summary>
        private void setButtonStates(bool editStateName)
        {
            buttonEditState.Visible = !editStateName;
            buttonCopy.Visible = !editStateName;
            buttonPasteInsert.Visible = !editStateName;
            buttonPasteDelete.Visible = !editStateName;
            buttonDelete.Visible = !editStateName;
            labelStateName.Visible = !editStateName;
            labelStateNo.Visible = !editStateName;
            labelStateCopied.Visible = buttonPasteInsert.Enabled;
            labelHeader.Visible = editStateName;
            StateName_tb.Visible = editStateName;
        }

		#region Windows Form Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes the component container only on an explicit dispose, not from a finalizer.
			if( disposing )
			{
				if( components != null ) 
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Builds the browse-mode layout. labelHeader and StateName_tb start hidden, and the text
		/// box is limited to 8 characters.
		/// </summary>
		private void InitializeComponent()
		{
            this.labelHeader = new System.Windows.Forms.Label();
            this.labelStateCopied = new System.Windows.Forms.Label();
            this.labelStateNo = new System.Windows.Forms.Label();
            this.labelStateName = new System.Windows.Forms.Label();
            this.buttonEditState = new ImageContainer.ImageButton();
            this.buttonCopy = new ImageContainer.ImageButton();
            this.buttonPasteDelete = new ImageContainer.ImageButton();
            this.buttonPasteInsert = new ImageContainer.ImageButton();
            this.OK_bt = new SuperSverker.hmi.controls.buttons.Confirmation.Confirm_110x50();
            this.StateName_tb = new BigKeyboardTextBox();
            this.buttonDelete = new Delete_110x50();
            this.buttonClose = new Close_110x50();
            ((System.ComponentModel.ISupportInitialize)(this.buttonEditState)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonCopy)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonPasteDelete)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonPasteInsert)).BeginInit();
            this.SuspendLayout();
            // 
            // labelHeader
            // 
            this.labelHeader.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.labelHeader.ForeColor = System.Drawing.Color.Black;
            this.labelHeader.Location = new System.Drawing.Point(132, 21);
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.Size = new System.Drawing.Size(261, 32);
            this.labelHeader.Text = "Edit State";
            this.labelHeader.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labelHeader.Visible = false;
            // 
            // labelStateCopied
            // 
            this.labelStateCopied.Enabled = false;
            this.labelStateCopied.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.labelStateCopied.Location = new System.Drawing.Point(16, 184);
            this.labelStateCopied.Name = "labelStateCopied";
            this.labelStateCopied.Size = new System.Drawing.Size(226, 25);
            this.labelStateCopied.Text = "state";
            this.labelStateCopied.Visible = false;
            // 
            // labelStateNo
            // 
            this.labelStateNo.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.labelStateNo.Location = new System.Drawing.Point(141, 21);
            this.labelStateNo.Name = "labelStateNo";
            this.labelStateNo.Size = new System.Drawing.Size(326, 31);
            this.labelStateNo.Text = "State:";
            // 
            // labelStateName
            // 
            this.labelStateName.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.labelStateName.Location = new System.Drawing.Point(141, 53);
            this.labelStateName.Name = "labelStateName";
            this.labelStateName.Size = new System.Drawing.Size(326, 31);
            this.labelStateName.Text = "Name:";
            // 
            // buttonEditState
            // 
            this.buttonEditState.ImageFile = "Edit_110x50.bmp";
            this.buttonEditState.Location = new System.Drawing.Point(16, 27);
            this.buttonEditState.Name = "buttonEditState";
            this.buttonEditState.Size = new System.Drawing.Size(110, 50);
            this.buttonEditState.Click += new System.EventHandler(this.buttonEditState_Click);
            // 
            // buttonCopy
            // 
            this.buttonCopy.ImageFile = "Copy_110x50.bmp";
            this.buttonCopy.Location = new System.Drawing.Point(16, 133);
            this.buttonCopy.Name = "buttonCopy";
            this.buttonCopy.Size = new System.Drawing.Size(110, 50);
            this.buttonCopy.Click += new System.EventHandler(this.buttonCopy_Click);
            // 
            // buttonPasteDelete
            // 
            this.buttonPasteDelete.ImageFile = "Replace_110x50.bmp";
            this.buttonPasteDelete.Location = new System.Drawing.Point(257, 133);
            this.buttonPasteDelete.Name = "buttonPasteDelete";
            this.buttonPasteDelete.Size = new System.Drawing.Size(110, 50);
            this.buttonPasteDelete.Click += new System.EventHandler(this.buttonPasteDelete_Click);
            // 
            // buttonPasteInsert
            // 
            this.buttonPasteInsert.ImageFile = "Insert_110x50.bmp";
            this.buttonPasteInsert.Location = new System.Drawing.Point(141, 133);
            this.buttonPasteInsert.Name = "buttonPasteInsert";
            this.buttonPasteInsert.Size = new System.Drawing.Size(110, 50);
            this.buttonPasteInsert.Click += new System.EventHandler(this.buttonPasteInsert_Click);
            // 
            // OK_bt
            // 
            this.OK_bt.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.OK_bt.Location = new System.Drawing.Point(400, 226);
            this.OK_bt.Name = "OK_bt";
            this.OK_bt.Size = new System.Drawing.Size(110, 50);
            this.OK_bt.TabIndex = 12;
            this.OK_bt.button_event += new SuperSverker.hmi.controls.buttons.ConfirmationImageButton.ConfirmationActionEventHandler(this.ClickOn_OK_bt);
            // 
            // StateName_tb
            // 
            this.StateName_tb.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.StateName_tb.Location = new System.Drawing.Point(172, 56);
            this.StateName_tb.MaxLength = 8;
            this.StateName_tb.Name = "StateName_tb";
            this.StateName_tb.Size = new System.Drawing.Size(181, 29);
            this.StateName_tb.TabIndex = 10;
            this.StateName_tb.Text = "State name";
            this.StateName_tb.Visible = false;
            // 
            // buttonDelete
            // 
            this.buttonDelete.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.buttonDelete.ForeColor = System.Drawing.Color.White;
            this.buttonDelete.Location = new System.Drawing.Point(400, 128);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(110, 55);
            this.buttonDelete.TabIndex = 8;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
            this.buttonClose.Location = new System.Drawing.Point(16, 226);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(110, 50);
            this.buttonClose.TabIndex = 4;
            this.buttonClose.button_event += new SuperSverker.hmi.controls.buttons.ConfirmationImageButton.ConfirmationActionEventHandler(this.buttonClose_button_event);
            // 
            // StateEditControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.Controls.Add(this.buttonEditState);
            this.Controls.Add(this.labelStateName);
            this.Controls.Add(this.labelStateNo);
            this.Controls.Add(this.buttonCopy);
            this.Controls.Add(this.buttonPasteDelete);
            this.Controls.Add(this.buttonPasteInsert);
            this.Controls.Add(this.labelStateCopied);
            this.Controls.Add(this.OK_bt);
            this.Controls.Add(this.StateName_tb);
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.labelHeader);
            this.Name = "StateEditControl";
            this.Size = new System.Drawing.Size(525, 283);
            ((System.ComponentModel.ISupportInitialize)(this.buttonEditState)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonCopy)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonPasteDelete)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonPasteInsert)).EndInit();
            this.ResumeLayout(false);
        }
		#endregion
	}
}
