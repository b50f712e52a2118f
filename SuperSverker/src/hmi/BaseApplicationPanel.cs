/*
 * A WinForms UserControl that builds a fixed 640x420 frame of nested panels and lets derived
 * panels plug their own controls into its slots through protected Add/Remove/GetPanelSize methods.
 * The frame has a generator table, timer and tab area on the left, a diagram and a two-column
 * button grid on the right, and trip-time and action slots at the bottom right. OnPaint re-derives
 * the size and position of the four shared buttons, and of the bottom-right slots, from
 * panel_ctrlButtons on every paint. Controller messages arrive through ProcessMessageToGui, which
 * hands the panel to the message's Accept; the empty virtual GuiMessage overloads are the per-type
 * hooks subclasses override. A registered IViewFacade answers running-state queries and gates knob
 * turns forwarded to fa.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Languages;

using SuperSverker.Messages;
using SuperSverker.Messages.ToGui;

using SuperSverker.hmi.applications;
using SuperSverker.hmi.controls.buttons;
using SuperSverker.hmi.controls.buttons.DisableConfirmation;

namespace SuperSverker.hmi
{
	/// <summary>
	/// Gruppierung der gemeinsam genutzten Controls und "Message-Handler".
	/// </summary>
	public class BaseApplicationPanel : UserControl
	{
		#region Controls
		protected DisableSelectionImageButton currentActionButton;
		protected DisableSelectionImageButton previousButton;
		protected Color buttonFocusColor, buttonIdleColor;

		private System.ComponentModel.IContainer components = null;
		private Panel panel_tright;
		protected Panel panel_ctrlButtons;
		protected BiConfigButton_94_50 button_binary;
		protected OpenTestButton_94_50 button_open;
		protected SaveTestButton_94_50 button_save;
		protected VDCButton button_dcout;
		protected Panel panel_diagram;
		private Panel panel_bottomright;
		private Panel panel_timers;
		private Panel panel_buttontabs;
		private Panel panel_left;
		private Panel panel_tleft;
		private Panel panel_actionbutton;
		protected Panel panel_triptime;
		protected ImageContainer.StateImageButton buttonMeasMode;

		/// <summary>
		/// Shared by SetMeasModeButtonState and buttonMeasMode_Click; true maps to image state 1,
		/// false to state 0.
		/// </summary>
		public bool measModeOn;

		public BaseApplicationPanel()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Button positions and widths set here are overwritten by OnPaint on each paint, so
		/// editing them here has no lasting effect on the four shared buttons.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel_buttontabs = new System.Windows.Forms.Panel();
			this.panel_timers = new System.Windows.Forms.Panel();
			this.panel_bottomright = new System.Windows.Forms.Panel();
			this.panel_triptime = new System.Windows.Forms.Panel();
			this.panel_actionbutton = new System.Windows.Forms.Panel();
			this.panel_left = new System.Windows.Forms.Panel();
			this.panel_tleft = new System.Windows.Forms.Panel();
			this.panel_OnPlusTimeHoldMaxTime = new System.Windows.Forms.Panel();
			this.panel_tright = new System.Windows.Forms.Panel();
			this.panel_diagram = new System.Windows.Forms.Panel();
			this.panel_ctrlButtons = new System.Windows.Forms.Panel();
			this.button_binary = new SuperSverker.hmi.controls.buttons.DisableConfirmation.BiConfigButton_94_50();
			this.buttonMeasMode = new ImageContainer.StateImageButton();
			this.button_dcout = new SuperSverker.hmi.controls.buttons.DisableConfirmation.VDCButton();
			this.button_open = new SuperSverker.hmi.controls.buttons.DisableConfirmation.OpenTestButton_94_50();
			this.button_save = new SuperSverker.hmi.controls.buttons.DisableConfirmation.SaveTestButton_94_50();
			this.panel_bottomright.SuspendLayout();
			this.panel_left.SuspendLayout();
			this.panel_tleft.SuspendLayout();
			this.panel_tright.SuspendLayout();
			this.panel_ctrlButtons.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.buttonMeasMode)).BeginInit();
			this.SuspendLayout();
			// 
			// panel_buttontabs
			// 
			this.panel_buttontabs.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(211)), ((System.Byte)(215)));
			this.panel_buttontabs.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel_buttontabs.Location = new System.Drawing.Point(0, 370);
			this.panel_buttontabs.Name = "panel_buttontabs";
			this.panel_buttontabs.Size = new System.Drawing.Size(444, 50);
			// 
			// panel_timers
			// 
			this.panel_timers.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.panel_timers.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(211)), ((System.Byte)(215)));
			this.panel_timers.Location = new System.Drawing.Point(1, 320);
			this.panel_timers.Name = "panel_timers";
			this.panel_timers.Size = new System.Drawing.Size(443, 50);
			// 
			// panel_bottomright
			// 
			this.panel_bottomright.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(211)), ((System.Byte)(215)));
			this.panel_bottomright.Controls.Add(this.panel_triptime);
			this.panel_bottomright.Controls.Add(this.panel_actionbutton);
			this.panel_bottomright.Location = new System.Drawing.Point(444, 305);
			this.panel_bottomright.Name = "panel_bottomright";
			this.panel_bottomright.Size = new System.Drawing.Size(196, 115);
			// 
			// panel_triptime
			// 
			this.panel_triptime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.panel_triptime.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(211)), ((System.Byte)(215)));
			this.panel_triptime.Location = new System.Drawing.Point(4, 1);
			this.panel_triptime.Name = "panel_triptime";
			this.panel_triptime.Size = new System.Drawing.Size(189, 50);
			// 
			// panel_actionbutton
			// 
			this.panel_actionbutton.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel_actionbutton.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(211)), ((System.Byte)(215)));
			this.panel_actionbutton.Location = new System.Drawing.Point(4, 50);
			this.panel_actionbutton.Name = "panel_actionbutton";
			this.panel_actionbutton.Size = new System.Drawing.Size(189, 65);
			// 
			// panel_left
			// 
			this.panel_left.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(211)), ((System.Byte)(215)));
			this.panel_left.Controls.Add(this.panel_buttontabs);
			this.panel_left.Controls.Add(this.panel_timers);
			this.panel_left.Controls.Add(this.panel_tleft);
			this.panel_left.Location = new System.Drawing.Point(0, 0);
			this.panel_left.Name = "panel_left";
			this.panel_left.Size = new System.Drawing.Size(444, 420);
			// 
			// panel_tleft
			// 
			this.panel_tleft.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(211)), ((System.Byte)(215)));
			this.panel_tleft.Controls.Add(this.panel_OnPlusTimeHoldMaxTime);
			this.panel_tleft.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel_tleft.Location = new System.Drawing.Point(0, 0);
			this.panel_tleft.Name = "panel_tleft";
			this.panel_tleft.Size = new System.Drawing.Size(444, 420);
			// 
			// panel_OnPlusTimeHoldMaxTime
			// 
			this.panel_OnPlusTimeHoldMaxTime.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.panel_OnPlusTimeHoldMaxTime.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(211)), ((System.Byte)(255)));
			this.panel_OnPlusTimeHoldMaxTime.Enabled = false;
			this.panel_OnPlusTimeHoldMaxTime.Location = new System.Drawing.Point(214, 264);
			this.panel_OnPlusTimeHoldMaxTime.Name = "panel_OnPlusTimeHoldMaxTime";
			this.panel_OnPlusTimeHoldMaxTime.Size = new System.Drawing.Size(240, 50);
			this.panel_OnPlusTimeHoldMaxTime.Visible = false;
			// 
			// panel_tright
			// 
			this.panel_tright.Controls.Add(this.panel_diagram);
			this.panel_tright.Controls.Add(this.panel_ctrlButtons);
			this.panel_tright.Location = new System.Drawing.Point(444, 0);
			this.panel_tright.Name = "panel_tright";
			this.panel_tright.Size = new System.Drawing.Size(196, 305);
			// 
			// panel_diagram
			// 
			this.panel_diagram.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(211)), ((System.Byte)(215)));
			this.panel_diagram.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel_diagram.Location = new System.Drawing.Point(0, 0);
			this.panel_diagram.Name = "panel_diagram";
			this.panel_diagram.Size = new System.Drawing.Size(196, 195);
			// 
			// panel_ctrlButtons
			// 
			this.panel_ctrlButtons.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(211)), ((System.Byte)(215)));
			this.panel_ctrlButtons.Controls.Add(this.button_binary);
			this.panel_ctrlButtons.Controls.Add(this.buttonMeasMode);
			this.panel_ctrlButtons.Controls.Add(this.button_dcout);
			this.panel_ctrlButtons.Controls.Add(this.button_open);
			this.panel_ctrlButtons.Controls.Add(this.button_save);
			this.panel_ctrlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel_ctrlButtons.Location = new System.Drawing.Point(0, 195);
			this.panel_ctrlButtons.Name = "panel_ctrlButtons";
			this.panel_ctrlButtons.Size = new System.Drawing.Size(196, 110);
			// 
			// button_binary
			// 
			this.button_binary.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.button_binary.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(114)), ((System.Byte)(207)));
			this.button_binary.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.button_binary.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.button_binary.Location = new System.Drawing.Point(99, 55);
			this.button_binary.Name = "button_binary";
			this.button_binary.Size = new System.Drawing.Size(94, 50);
			this.button_binary.TabIndex = 2;
			// 
			// buttonMeasMode
			// 
			this.buttonMeasMode.CurrentState = 0;
			this.buttonMeasMode.ImageFile = "Measure-Mode_190x50.bmp";
			this.buttonMeasMode.Location = new System.Drawing.Point(4, 3);
			this.buttonMeasMode.Name = "buttonMeasMode";
			this.buttonMeasMode.Size = new System.Drawing.Size(190, 50);
			this.buttonMeasMode.Visible = false;
			this.buttonMeasMode.Click += new System.EventHandler(this.buttonMeasMode_Click);
			// 
			// button_dcout
			// 
			this.button_dcout.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.button_dcout.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(114)), ((System.Byte)(207)));
			this.button_dcout.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.button_dcout.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.button_dcout.Location = new System.Drawing.Point(3, 55);
			this.button_dcout.Name = "button_dcout";
			this.button_dcout.Size = new System.Drawing.Size(94, 50);
			this.button_dcout.TabIndex = 3;
			// 
			// button_open
			// 
			this.button_open.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.button_open.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(114)), ((System.Byte)(207)));
			this.button_open.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.button_open.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.button_open.Location = new System.Drawing.Point(99, 3);
			this.button_open.Name = "button_open";
			this.button_open.Size = new System.Drawing.Size(94, 50);
			this.button_open.TabIndex = 1;
			// 
			// button_save
			// 
			this.button_save.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.button_save.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(114)), ((System.Byte)(207)));
			this.button_save.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.button_save.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.button_save.Location = new System.Drawing.Point(3, 3);
			this.button_save.Name = "button_save";
			this.button_save.Size = new System.Drawing.Size(94, 50);
			this.button_save.TabIndex = 0;
			// 
			// BaseApplicationPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(211)), ((System.Byte)(215)));
			this.Controls.Add(this.panel_tright);
			this.Controls.Add(this.panel_bottomright);
			this.Controls.Add(this.panel_left);
			this.Name = "BaseApplicationPanel";
			this.Size = new System.Drawing.Size(640, 420);
			this.panel_bottomright.ResumeLayout(false);
			this.panel_left.ResumeLayout(false);
			this.panel_tleft.ResumeLayout(false);
			this.panel_tright.ResumeLayout(false);
			this.panel_ctrlButtons.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.buttonMeasMode)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#endregion

		/// <summary>
		/// Example with panel_ctrlButtons at X 0 and width 196: borderX is 196, each button is
		/// (196-8-4)/2 = 92 wide, open and binary sit at X 96, and save and dcout at X 0. An odd
		/// remainder is truncated by the integer division.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
						
			// Einstellung des passenden Wertes, im Gegensatz zum Designer
			Size panelSize = panel_ctrlButtons.Size;
			// Computed from the panel's location in its parent, while the buttons are its
			// children; while the docked panel sits at X 0 this equals the panel width.
			int borderX = panel_ctrlButtons.Location.X + panelSize.Width;
			int rightPadding = 8;
			int betweenButtonPadding = 4;

			// richtiger size, und pos für 2spaltiges panelgestaltung setzen
			button_open.Size = new Size((panelSize.Width - rightPadding - betweenButtonPadding)/2, button_open.Height);
			button_save.Size = new Size((panelSize.Width - rightPadding - betweenButtonPadding)/2, button_save.Height);
			button_binary.Size = new Size((panelSize.Width - rightPadding - betweenButtonPadding)/2, button_binary.Height);
			button_dcout.Size = new Size((panelSize.Width - rightPadding - betweenButtonPadding)/2, button_dcout.Height);
			
			// open button nach rechts
			button_open.Location = new Point(borderX 
				- rightPadding 
				- button_open.Width
				, button_open.Location.Y);
			// save button 
			button_save.Location = new Point(button_open.Location.X 
				- betweenButtonPadding
				- button_save.Width
				, button_open.Location.Y);
			// binary button nach rechts
			button_binary.Location = new Point(borderX 
				- rightPadding 
				- button_binary.Width
				, button_binary.Location.Y);
			// DC button 
			button_dcout.Location = new Point(button_binary.Location.X 
				- betweenButtonPadding
				- button_dcout.Width
				, button_binary.Location.Y);

			//Platzhalter für MeasMode, wenn der genutzt wird. Versetzt save- und open-Buttons nicht mehr
			buttonMeasMode.Location = new Point(button_save.Location.X, button_save.Location.Y);
			
			// Aligns the bottom-right slots with the left button column, so they follow the button
			// grid when its width changes.
			panel_triptime.Location = new Point(button_save.Location.X + 1, panel_triptime.Location.Y);
			panel_actionbutton.Location = new Point(button_save.Location.X, panel_actionbutton.Location.Y);
		}

		/// <summary>
		/// Refresh forces a repaint, which reruns the OnPaint layout.
		/// </summary>
		protected void AdjustPanelDimensions()
		{
			Refresh();
		}

		/// <summary>
		/// Visible and Enabled move together, so a hidden panel also takes no input.
		/// </summary>
		public void SetTimerPanelVisibility(bool visibility)
		{
			panel_timers.Visible = visibility;
			panel_timers.Enabled = visibility;
		}

		public void SetButtonsPanelVisibility(bool visibility)
		{
			panel_buttontabs.Visible = visibility;
			panel_buttontabs.Enabled = visibility;
		}

		protected Size GetPanelSize_GeneratorTable()
		{
			return panel_tleft.Size;
		}

		protected Size GetPanelSize_ButtonTabs()
		{
			return panel_buttontabs.Size;
		}

		protected Size GetPanelSize_Timers()
		{
			return panel_timers.Size;
		}
		
		/// <summary>
		/// Returns the same size as GetPanelSize_Timers.
		/// </summary>
		protected Size GetPanelSize_TimerValues()
		{
			return panel_timers.Size;
		}

		protected Size GetPanelSize_Diagram()
		{
			return panel_diagram.Size;
		}

		protected Size GetPanelSize_TripTime()
		{
			return panel_triptime.Size;
		}

		protected Size GetPanelSize_ActionControl()
		{
			return panel_actionbutton.Size;
		}

		/// <summary>
		/// Only the first child is removed, so the slot holds a single docked control when it is
		/// filled through this method alone.
		/// </summary>
		protected void AddTripTimePanel(Control obj)
		{
			if (panel_triptime.Controls.Count > 0)
				panel_triptime.Controls.RemoveAt(0);

			obj.Dock = DockStyle.Fill;
			panel_triptime.Controls.Add (obj);
		}

		/// <summary>
		/// Nothing is removed first, so repeated calls stack several fill-docked controls in the
		/// tab panel.
		/// </summary>
		protected void AddButtonTabs (Control obj)
		{
			obj.Dock = DockStyle.Fill;
			panel_buttontabs.Controls.Add (obj);
		}
		
		protected void ResizeTimerPanel(int x, int y)
		{
			panel_timers.Size = new Size(x,y);
		}
		
		/// <summary>
		/// Removes every child from the last index down, so earlier indices stay valid while
		/// removing. A null obj just leaves the timer panel empty. The new control is placed at
		/// (4,4) rather than docked.
		/// </summary>
		protected void AddTimersField (Control obj)
		{
			int objIndex = panel_timers.Controls.Count - 1;
			while (objIndex >= 0)
			{
				panel_timers.Controls.RemoveAt(objIndex--);
			}
		
			if (null != obj)
			{
				obj.Location = new Point (4, 4);
				panel_timers.Controls.Add (obj);
			}
		}

		protected void RemoveGeneratorTable (Control obj)
		{
			panel_tleft.Controls.Remove (obj);
		}

		protected void AddGeneratorTable (Control obj)
		{
			panel_tleft.Controls.Add (obj);
		}

		/// <summary>
		/// Shares panel_diagram with AddCTMagnetizationDiagram, so whichever of the two runs last
		/// replaces the other's control.
		/// </summary>
		protected void AddPhasorDiagram(Control obj)
		{
			if (panel_diagram.Controls.Count > 0)
				panel_diagram.Controls.RemoveAt(0);

			obj.Dock = DockStyle.Fill;
			panel_diagram.Controls.Add (obj);
		}

		protected void AddActionControl(Control obj)
		{
			if (panel_actionbutton.Controls.Count > 0)
				panel_actionbutton.Controls.RemoveAt(0);

			obj.Dock = DockStyle.Fill;
			panel_actionbutton.Controls.Add(obj);
		}

		protected void AddCTMagnetizationDiagram (Control obj)
		{
			if (panel_diagram.Controls.Count > 0)
				panel_diagram.Controls.RemoveAt(0);
			obj.Dock = DockStyle.Fill;
			panel_diagram.Controls.Add (obj);
		}

		#region Interfaces
		public bool DCButtonEnabled
		{
			set
			{
				button_dcout.Enabled = value;
			}
			get
			{
				return button_dcout.Enabled;
			}
		}

		#endregion

		#region Private methods
		/// <summary>
		/// onOff sets both the flag and the button image. Showing the mode button hides open and
		/// save, and hiding it shows them again.
		/// </summary>
		protected void SetMeasModeButtonState (bool visible, bool enabled, bool onOff)
		{
			measModeOn = onOff;
			if (measModeOn)
				buttonMeasMode.CurrentState = 1;
			else
				buttonMeasMode.CurrentState = 0;

			buttonMeasMode.Enabled = enabled;
			buttonMeasMode.Visible = visible;
			button_open.Visible = !visible;
			button_save.Visible = !visible;
		}

		protected void SetMeasModeState(bool state)
		{
			buttonMeasMode.Enabled = state;
		}
		protected void SetSharedButtonEditable(bool edit)
		{
			// When CheckSetup_MCB_Mode reports true, the binary button stays disabled whatever
			// edit is. The DC button is not touched here.
			button_binary.Enabled	= Utilities.CheckSetup_MCB_Mode() ? false : edit;	//Bi Button Kind of used to activate Neutral Shift for Ph I Mode
			button_open.Enabled		= edit;
			button_save.Enabled		= edit;

			//	Das Aktivieren des MeasModeButtons hängt evt. vom aktuellen State des DLLumlaufs ab.
			//	Getrennte Handhabe für diesen Button!
		}

		public void SetQuickSaveMode(bool isQuickSave)
		{
			button_save.SetQuickSaveMode(isQuickSave);
		}
		#endregion

		#region BaseController Messages
		public void ProcessMessageToGui (MessageToGui message)
		{
			message.Accept(this);
		}
		#endregion
		/// <summary>
		/// Default no-op handlers; a message type that a subclass does not override is silently
		/// ignored.
		/// </summary>
		public virtual void GuiMessage (ApplicationRecalled message){}
		public virtual void GuiMessage (MeasurementData message){}
		public virtual void GuiMessage (Error message){}
		public virtual void GuiMessage (ClearMeasurementData message){}
		public virtual void GuiMessage (GenTabUpdate message) { }
		public virtual void GuiMessage (ResultSaved message) {} 
		public virtual void GuiMessage (SessionStopped message){}
		public virtual void GuiMessage (CanErrors message) { }
		public virtual void GuiMessage (GenerationEnd message) { }
		public virtual void GuiMessage(SystemStateChange message) { }
		public virtual void GuiMessage (TripPanelUpdate message) { }
		
		/// <summary>
		/// Static, so one queue handle is shared by every panel; 0 means not yet created, and the
		/// first EnableVamHold call creates it.
		/// </summary>
		private static uint h_vam_can_q;
		private static uint winHndl;
		/// <summary>
		/// Loads both meter setups with Reg2val and sets hold on the voltmeter setup before
		/// sending. MDL bit 0 means a voltmeter trip or stop hold is active and bit 1 an ampmeter
		/// one. Example: enabled, with only a voltmeter stop hold active, gives MDL 0x00030001.
		/// When disabled, MDL keeps only the high flags.
		/// </summary>
		public void EnableVamHold (bool enabled)
		{
			if (h_vam_can_q == 0)
				h_vam_can_q = P2pQueue.P2PQ.CreatePdoQ ("VamCanRxQ", 256, false);

			// VoltMeter and Ampmeter get information from set
			SverkerDLL.VOLTMETER_SETUP vs = new SverkerDLL.VOLTMETER_SETUP();
			vs.Reg2val();
			SverkerDLL.AMPMETER_SETUP  cs = new SverkerDLL.AMPMETER_SETUP();
			cs.Reg2val();

			vs.SetHoldEnabled(enabled);
			P2pQueue.PdoQmsg msg;
			msg  = new P2pQueue.PdoQmsg (2u);
			if (enabled)
			{
				msg.MDL = (vs.trip_hold_active || vs.stop_hold_active) ? 1u : 0;
				msg.MDL |= (cs.trip_hold_active || cs.stop_hold_active) ? 2u : 0;
			}
			else
				msg.MDL = 0;

			msg.MDL |= 0x00030000u; // Hold Mode Changed
			msg.MDH = vs.VOLTAGE_Range;
			P2pQueue.P2PQ.WritePdoQAlert (h_vam_can_q, msg, 100);
		}
		/// <summary>
		/// Only flips the flag and the image; virtual so that derived panels can add behavior on a
		/// mode change.
		/// </summary>
		public virtual void buttonMeasMode_Click(object sender, EventArgs e)
		{
			measModeOn = !measModeOn;

			if (measModeOn)
				buttonMeasMode.CurrentState = 1;
			else
				buttonMeasMode.CurrentState = 0;
		}
		#region OnPlusTimeHoldMaxTime
		protected void EnableOnPlusTimeMaxTime (bool enabled)
		{
			panel_OnPlusTimeHoldMaxTime.Enabled = enabled;
			panel_OnPlusTimeHoldMaxTime.Visible = enabled;
		}

		/// <summary>
		/// The button is pinned to (0,0), while the timer field keeps its own location; both are
		/// appended without clearing the panel.
		/// </summary>
		protected void AddOnTimeMaxTimeField(Control timerfield, Control button)
		{
			if(null != button)
			{
				button.Location = new Point(0,0);
				panel_OnPlusTimeHoldMaxTime.Controls.Add(button);
			}
			if(null != timerfield)
			{
				panel_OnPlusTimeHoldMaxTime.Controls.Add(timerfield);
				timerfield.Enabled = true;
				timerfield.Visible = true;
			}
		}
				
		private Panel panel_OnPlusTimeHoldMaxTime;
		
		/// <summary>
		/// Places the panel just right of an off-delay panel of the given width. For example, 200
		/// gives X 202 and width 200. It stays hidden and disabled until
		/// EnableOnPlusTimeMaxTime(true).
		/// </summary>
		protected void CreateOnTimeHoldMaxTime (int offDelayPanel_width)
		{
			// 
			// panel_OnPlusTimeMax_time
			// 			
			this.panel_OnPlusTimeHoldMaxTime.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(211)), ((System.Byte)(215)));
			this.panel_OnPlusTimeHoldMaxTime.Location = new System.Drawing.Point(offDelayPanel_width + 2, 310);
			this.panel_OnPlusTimeHoldMaxTime.Name = "panel_OnPlusTimeMax_time";
			this.panel_OnPlusTimeHoldMaxTime.Size = new System.Drawing.Size(offDelayPanel_width, 50);
			this.panel_OnPlusTimeHoldMaxTime.Enabled = false;
			this.panel_OnPlusTimeHoldMaxTime.Visible = false;	
		}
		#endregion OnPlusTimeHoldMaxTime
		#region MVP
		/// <summary>
		/// Null until RegisterFacadeOwner is called, and IsDeviceInRunningState and
		/// Callback_UserKnobTurned dereference it, so registration must come first.
		/// </summary>
		protected IViewFacade facadeOwner			= null;
		protected IGeneratorTableView fa		= null;	// the generatortable application in current View

		public UserControl MySelf
		{
			get { return this; }
		}
		public void RegisterFacadeOwner (IViewFacade owner)
		{
			facadeOwner = owner;
		}
		public bool IsDeviceInRunningState ()
		{
			return facadeOwner.IsDeviceInRunningState();
		}
		public virtual bool IsDeviceInArmedRunningState ()
		{
			return false;
		}
		/// <summary>
		/// fa must be non-null by the time a knob turn arrives while the device is running;
		/// otherwise the turn is dropped.
		/// </summary>
		public virtual void Callback_UserKnobTurned(int movement)
		{
			if (facadeOwner.IsDeviceInRunningState())
				fa.Callback_UserKnobTurned(movement);
		}
		#endregion
	}
}
