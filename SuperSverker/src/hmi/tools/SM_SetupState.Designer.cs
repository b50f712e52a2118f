namespace SuperSverker.hmi.tools
{
	partial class SM_SetupState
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
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.labelTime = new System.Windows.Forms.Label();
            this.m_dummy_bt = new System.Windows.Forms.Button();
            this.panelState = new System.Windows.Forms.Panel();
            this.m_end_Timeout = new SuperSverker.hmi.controls.buttons.DisableSelection.End_Timeout_94x38();
            this.m_BiConfigButton = new SuperSverker.hmi.controls.buttons.DisableConfirmation.BiConfigButton();
            this.m_EnTrip_cb = new SuperSverker.hmi.controls.buttons.DisableSelection.State_right_110x38();
            this.m_BoOn_cb = new SuperSverker.hmi.controls.buttons.DisableSelection.BO_94x38();
            this.m_EndState_cb = new SuperSverker.hmi.controls.buttons.DisableSelection.End_Seq_110x38();
            this.m_StopOnTrip_cb = new SuperSverker.hmi.controls.buttons.DisableSelection.Stop_On_Trip_110x38();
            this.panelStateBackground = new System.Windows.Forms.Panel();
            this.panelStateName = new System.Windows.Forms.Panel();
            this.buttonState = new System.Windows.Forms.Button();
            this.panelStateNameBackground = new System.Windows.Forms.Panel();
            this.state_left_last_50x501 = new SuperSverker.hmi.controls.buttons.DisableConfirmation.State_left_last_50x50();
            this.state_right_last_50x501 = new SuperSverker.hmi.controls.buttons.DisableConfirmation.State_right_last_50x50();
            this.state_left_50x50 = new SuperSverker.hmi.controls.buttons.DisableConfirmation.State_left_50x50();
            this.state_right_50x50 = new SuperSverker.hmi.controls.buttons.DisableConfirmation.State_right_50x50();
            this.panelState.SuspendLayout();
            this.panelStateBackground.SuspendLayout();
            this.panelStateName.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelTime
            // 
            this.labelTime.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.labelTime.ForeColor = System.Drawing.Color.White;
            this.labelTime.Location = new System.Drawing.Point(267, 15);
            this.labelTime.Name = "labelTime";
            this.labelTime.Size = new System.Drawing.Size(57, 20);
            this.labelTime.Text = "Time";
            this.labelTime.Visible = false;
            // 
            // m_dummy_bt
            // 
            this.m_dummy_bt.Location = new System.Drawing.Point(233, 49);
            this.m_dummy_bt.Name = "m_dummy_bt";
            this.m_dummy_bt.Size = new System.Drawing.Size(72, 20);
            this.m_dummy_bt.TabIndex = 4;
            this.m_dummy_bt.Text = "focus_dummy";
            this.m_dummy_bt.Visible = false;
            // 
            // panelState
            // 
            this.panelState.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(165)))), ((int)(((byte)(172)))), ((int)(((byte)(176)))));
            this.panelState.Controls.Add(this.m_end_Timeout);
            this.panelState.Controls.Add(this.m_BiConfigButton);
            this.panelState.Controls.Add(this.m_EnTrip_cb);
            this.panelState.Controls.Add(this.m_BoOn_cb);
            this.panelState.Controls.Add(this.labelTime);
            this.panelState.Controls.Add(this.m_EndState_cb);
            this.panelState.Controls.Add(this.m_dummy_bt);
            this.panelState.Controls.Add(this.m_StopOnTrip_cb);
            this.panelState.Location = new System.Drawing.Point(1, 1);
            this.panelState.Name = "panelState";
            this.panelState.Size = new System.Drawing.Size(438, 96);
            // 
            // m_end_Timeout
            // 
            this.m_end_Timeout.Location = new System.Drawing.Point(228, 6);
            this.m_end_Timeout.Name = "m_end_Timeout";
            this.m_end_Timeout.Size = new System.Drawing.Size(94, 38);
            this.m_end_Timeout.TabIndex = 7;
            this.m_end_Timeout.button_event += new SuperSverker.hmi.controls.buttons.DisableSelectionImageButton.DisableSelectionActionEventHandler(this.m_end_Timeout_button_event);
            // 
            // m_BiConfigButton
            // 
            this.m_BiConfigButton.Location = new System.Drawing.Point(121, 6);
            this.m_BiConfigButton.Name = "m_BiConfigButton";
            this.m_BiConfigButton.Size = new System.Drawing.Size(94, 38);
            this.m_BiConfigButton.TabIndex = 5;
            // 
            // m_EnTrip_cb
            // 
            this.m_EnTrip_cb.BackColor = System.Drawing.Color.DodgerBlue;
            this.m_EnTrip_cb.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.m_EnTrip_cb.Location = new System.Drawing.Point(5, 6);
            this.m_EnTrip_cb.Name = "m_EnTrip_cb";
            this.m_EnTrip_cb.Size = new System.Drawing.Size(110, 38);
            this.m_EnTrip_cb.TabIndex = 0;
            this.m_EnTrip_cb.button_event += new SuperSverker.hmi.controls.buttons.DisableSelectionImageButton.DisableSelectionActionEventHandler(this.m_EnTrip_cb_button_event);
            // 
            // m_BoOn_cb
            // 
            this.m_BoOn_cb.BackColor = System.Drawing.Color.GreenYellow;
            this.m_BoOn_cb.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.m_BoOn_cb.Location = new System.Drawing.Point(122, 49);
            this.m_BoOn_cb.Name = "m_BoOn_cb";
            this.m_BoOn_cb.Selected = true;
            this.m_BoOn_cb.Size = new System.Drawing.Size(94, 38);
            this.m_BoOn_cb.TabIndex = 2;
            this.m_BoOn_cb.button_event += new SuperSverker.hmi.controls.buttons.DisableSelectionImageButton.DisableSelectionActionEventHandler(this.m_BoOn_cb_button_event);
            // 
            // m_EndState_cb
            // 
            this.m_EndState_cb.BackColor = System.Drawing.Color.Red;
            this.m_EndState_cb.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.m_EndState_cb.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.m_EndState_cb.Location = new System.Drawing.Point(324, 49);
            this.m_EndState_cb.Name = "m_EndState_cb";
            this.m_EndState_cb.Size = new System.Drawing.Size(110, 38);
            this.m_EndState_cb.TabIndex = 3;
            this.m_EndState_cb.button_event += new SuperSverker.hmi.controls.buttons.DisableSelectionImageButton.DisableSelectionActionEventHandler(this.m_EndState_cb_button_event);
            // 
            // m_StopOnTrip_cb
            // 
            this.m_StopOnTrip_cb.BackColor = System.Drawing.Color.Red;
            this.m_StopOnTrip_cb.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.m_StopOnTrip_cb.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.m_StopOnTrip_cb.Location = new System.Drawing.Point(5, 49);
            this.m_StopOnTrip_cb.Name = "m_StopOnTrip_cb";
            this.m_StopOnTrip_cb.Size = new System.Drawing.Size(110, 38);
            this.m_StopOnTrip_cb.TabIndex = 1;
            this.m_StopOnTrip_cb.button_event += new SuperSverker.hmi.controls.buttons.DisableSelectionImageButton.DisableSelectionActionEventHandler(this.m_StopOnTrip_cb_button_event);
            // 
            // panelStateBackground
            // 
            this.panelStateBackground.BackColor = System.Drawing.Color.Black;
            this.panelStateBackground.Controls.Add(this.panelState);
            this.panelStateBackground.Location = new System.Drawing.Point(1, 51);
            this.panelStateBackground.Name = "panelStateBackground";
            this.panelStateBackground.Size = new System.Drawing.Size(440, 98);
            // 
            // panelStateName
            // 
            this.panelStateName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(165)))), ((int)(((byte)(172)))), ((int)(((byte)(176)))));
            this.panelStateName.Controls.Add(this.buttonState);
            this.panelStateName.Location = new System.Drawing.Point(103, 0);
            this.panelStateName.Name = "panelStateName";
            this.panelStateName.Size = new System.Drawing.Size(236, 50);
            // 
            // buttonState
            // 
            this.buttonState.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonState.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            this.buttonState.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.buttonState.ForeColor = System.Drawing.Color.White;
            this.buttonState.Location = new System.Drawing.Point(0, 0);
            this.buttonState.Name = "buttonState";
            this.buttonState.Size = new System.Drawing.Size(234, 50);
            this.buttonState.TabIndex = 11;
            this.buttonState.Text = "State 1";
            this.buttonState.Click += new System.EventHandler(this.buttonState_Click);
            // 
            // panelStateNameBackground
            // 
            this.panelStateNameBackground.Location = new System.Drawing.Point(0, 0);
            this.panelStateNameBackground.Name = "panelStateNameBackground";
            this.panelStateNameBackground.Size = new System.Drawing.Size(100, 100);
            // 
            // state_left_last_50x501
            // 
            this.state_left_last_50x501.Location = new System.Drawing.Point(1, 0);
            this.state_left_last_50x501.Name = "state_left_last_50x501";
            this.state_left_last_50x501.Size = new System.Drawing.Size(50, 50);
            this.state_left_last_50x501.TabIndex = 11;
            // 
            // state_right_last_50x501
            // 
            this.state_right_last_50x501.Location = new System.Drawing.Point(391, 0);
            this.state_right_last_50x501.Name = "state_right_last_50x501";
            this.state_right_last_50x501.Size = new System.Drawing.Size(50, 50);
            this.state_right_last_50x501.TabIndex = 10;
            // 
            // state_left_50x50
            // 
            this.state_left_50x50.Location = new System.Drawing.Point(52, 0);
            this.state_left_50x50.Name = "state_left_50x50";
            this.state_left_50x50.Size = new System.Drawing.Size(50, 50);
            this.state_left_50x50.TabIndex = 6;
            // 
            // state_right_50x50
            // 
            this.state_right_50x50.Location = new System.Drawing.Point(340, 0);
            this.state_right_50x50.Name = "state_right_50x50";
            this.state_right_50x50.Size = new System.Drawing.Size(50, 50);
            this.state_right_50x50.TabIndex = 7;
            // 
            // SM_SetupState
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.Controls.Add(this.state_left_last_50x501);
            this.Controls.Add(this.state_right_last_50x501);
            this.Controls.Add(this.panelStateName);
            this.Controls.Add(this.state_left_50x50);
            this.Controls.Add(this.state_right_50x50);
            this.Controls.Add(this.panelStateBackground);
            this.Controls.Add(this.panelStateNameBackground);
            this.Name = "SM_SetupState";
            this.Size = new System.Drawing.Size(444, 147);
            this.panelState.ResumeLayout(false);
            this.panelStateBackground.ResumeLayout(false);
            this.panelStateName.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Label labelTime;
		public SuperSverker.hmi.controls.buttons.DisableSelection.State_right_110x38 m_EnTrip_cb;
		public SuperSverker.hmi.controls.buttons.DisableSelection.BO_94x38 m_BoOn_cb;
		public SuperSverker.hmi.controls.buttons.DisableSelection.End_Seq_110x38 m_EndState_cb;
		private System.Windows.Forms.Button m_dummy_bt;
		public SuperSverker.hmi.controls.buttons.DisableSelection.Stop_On_Trip_110x38 m_StopOnTrip_cb;
		private SuperSverker.hmi.controls.buttons.DisableConfirmation.State_left_50x50 state_left_50x50;
		private SuperSverker.hmi.controls.buttons.DisableConfirmation.State_right_50x50 state_right_50x50;
		private System.Windows.Forms.Panel panelState;
		private System.Windows.Forms.Panel panelStateBackground;
		private System.Windows.Forms.Panel panelStateName;
		private System.Windows.Forms.Panel panelStateNameBackground;
		public SuperSverker.hmi.controls.buttons.DisableConfirmation.BiConfigButton m_BiConfigButton;
		private SuperSverker.hmi.controls.buttons.DisableConfirmation.State_right_last_50x50 state_right_last_50x501;
		private SuperSverker.hmi.controls.buttons.DisableConfirmation.State_left_last_50x50 state_left_last_50x501;
		public System.Windows.Forms.Button buttonState;
		private SuperSverker.hmi.controls.buttons.DisableSelection.End_Timeout_94x38 m_end_Timeout;
	}
}
