/*
 * Hosts the impedance test screen: a fixed 640x480 borderless form with four test modes (prefault,
 * fault, sequence, pulse) chosen by radio buttons, whose diagrams are placed on the same spot so
 * only one shows at a time. The full constructor creates a SessionImpedance and an
 * ImpedanceViewModel over it, then Bind2 registers handlers keyed by view-model property names
 * that update controls, and attaches control events that write edits back into the view model.
 * Start, stop, save, open, delete and settings buttons act on Session and its current
 * ImpedanceTest. Error and warning reports from hal are gathered into per-instance maps that
 * colour generator rows and the impedance boxes and can open modal dialogs. The paint handlers
 * draw phasors, the set impedance and measured points from Session.Test on every repaint.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Numerics;
using System.Windows.Forms;
using SuperSverker.logic;
using SuperSverker.logic.Sessions;
using SuperSverker.hmi.tools;
using SverkerDLL;
using Languages;
using SverkerUtils.hmi;
using SuperLanledex.hmi.tools;

namespace SuperSverker.hmi.applications
{
	/// <summary>
	/// Two constructors: the parameterless one only builds and arranges controls, while the
	/// five-argument one chains to it and then sets machineConfig, sysSettings, Session and vm,
	/// which most handlers and every paint handler read.
	/// </summary>
	public class Application_Impedance : Form
	{
		private const int X = 320;

		private System.ComponentModel.IContainer components;
		private ImageButton startButton;
		private ImageButton stopButton;
		private ImageButton menuButton;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Panel zlPanel;
		private System.Windows.Forms.Label zlAngleLabel;
		private System.Windows.Forms.Label zlMagnitudeLabel;
		private System.Windows.Forms.Label xlLabel;
		private System.Windows.Forms.Label rlLabel;
		private System.Windows.Forms.Panel statePanel;
		private System.Windows.Forms.Panel panel1;
		/// <summary>
		/// Public; starts as "-----" and is later overwritten either by the view model's Status
		/// text through Bind2 or by a TRIP[...] string in hal_Tripped.
		/// </summary>
		public System.Windows.Forms.Label tripLabel;
		public ImageButton saveButton;
		public ImageButton openButton;
		/// <summary>
		/// This, the next two and pulseDiagram are all moved to the prefault diagram's location in
		/// the constructor, so stateRadioButton_CheckedChanged decides which one is seen.
		/// </summary>
		private Diagram sequenceDiagram;
		private Diagram prefaultDiagram;
		private Diagram faultDiagram;
		public ImageButton supplyButton;
		public ImageButton biButton;
		private System.Windows.Forms.Panel buttonPanel;
		private ImageButton faultRadioButton;
		private ImageButton sequenceRadioButton;
		private ImageButton prefaultRadioButton;
		private ImageButton button2;
		private ImageButton button1;
		public ImageButton quickSaveButton;
		public ImageButton deleteButton;
		private ImageButton pulseRadioButton;
		public ImageButton faultSettingsButton;
		public ImageButton newButton;
		/// <summary>
		/// Lists sequence results; its checked rows feed CheckBoxStatusForRowsInListView for
		/// deletion and its ListChanged event enables or disables deleteSequencesButton.
		/// </summary>
		private PointListView sequencePointListView;
		private System.Windows.Forms.Panel debugPanel;
		/// <summary>
		/// The three debug boxes sit in debugPanel, which starts hidden; focusing one of them in
		/// Bind2 changes the view model's test method.
		/// </summary>
		private NumericBox debugZsBox;
		private NumericBox debugUfBox;
		private NumericBox debugIfBox;
		private System.Windows.Forms.Panel faultPanel;
		private PointListView pulsePointListView;
		private Diagram pulseDiagram;
		/// <summary>
		/// The prefault panel's I1, U1 and U4 boxes write back to the view model, while
		/// faultGeneratorPanel is created disabled and only mirrors fault values pushed from the
		/// view model.
		/// </summary>
		private SuperSverker.hmi.tools.GeneratorPanel prefaultGeneratorPanel;
		private SuperSverker.hmi.tools.GeneratorPanel faultGeneratorPanel;
		private System.Windows.Forms.Panel prefaultPanel;
		private NumericBox imaxBox;
		private System.Windows.Forms.Label umaxLabel;
		private NumericBox umaxBox;
		private System.Windows.Forms.Label imaxLabel;
		/// <summary>
		/// Current-direction pair, bound both ways to vm.Goofy and vm.Regular; regular starts
		/// checked.
		/// </summary>
		private ImageButton goofyRadioButton;
		private ImageButton regularRadioButton;
		private System.Windows.Forms.Panel panel2;
		/// <summary>
		/// Both combo boxes get their items and index from the view model's name lists in Bind2 and
		/// write the chosen index back.
		/// </summary>
		private ImageComboBox faultTypeComboBox;
		private ImageComboBox phasesComboBox;
		public ImageButton deletePulsesButton;
		public ImageButton deleteSequencesButton;
		private System.Windows.Forms.Label primaryLabel;
		private System.Windows.Forms.Label secondaryLabel;
		private SverkerUtils.hmi.ExtMeters ExtMeters;
		public ImageButton factoryButton;
		private System.Windows.Forms.Panel backPanel1;
		/// <summary>
		/// The four line-impedance boxes: R and |Z| sit inside backPanel1, X and Φ inside
		/// backPanel2, each inset by 3 pixels, so recolouring the back panels in
		/// indicateErrorRoundEditBoxes shows a coloured border around them.
		/// </summary>
		private NumericBox zlMagnitudeBox;
		private NumericBox rlBox;
		private System.Windows.Forms.Panel backPanel2;
		private NumericBox zlAngleBox;
		private NumericBox xlBox;

		/// <summary>
		/// Last impedance box that took focus (via zBox_GotFocus), zlMagnitudeBox at start; focus
		/// is sent back to it on every State change and every radio-button switch, so the Return
		/// key handled in zBox_KeyDown lands on an impedance box.
		/// </summary>
		private Control focused;
		/// <summary>
		/// Holds the delegate added to the static NumericBox.SecondClick so the very same instance
		/// can be removed when the form closes; a static event keeps a reference to its handler's
		/// target.
		/// </summary>
		private EventHandler numericBoxHandler;
		/// <summary>
		/// Maps a generator instance number to the warning causes currently active for it;
		/// AddWarningToList keeps keys in ascending order, a PASS report removes a cause, and an
		/// instance whose list empties is dropped.
		/// </summary>
		private Dictionary<int, List<int>> ActiveWarningList;
		/// <summary>
		/// Same shape as ActiveWarningList, but PASS reports never remove anything, so it only
		/// grows until ClearWarnings; its content is what the warning summary dialog shows.
		/// </summary>
		private Dictionary<int, List<int>> HistoricalWarningList;
		/// <summary>
		/// Distinct error codes as uppercase hexadecimal strings, handed to every error or warning
		/// dialog and emptied after a warning summary is handled.
		/// </summary>
		private List<string> HistoricalErrorCodeList;
		/// <summary>
		/// Chooses the saveButton image in setQuickSave.
		/// </summary>
		public bool quickSave;
		/// <summary>
		/// Set only in the full constructor; it stays null after the parameterless one, which
		/// OnLoad allows for.
		/// </summary>
		public readonly SessionImpedance Session;
		private readonly ImpedanceViewModel vm;
		private readonly IMachineConfig machineConfig;
		private readonly ISystemSettings sysSettings;

		/// <summary>
		/// These three are static and so shared by every instance; the full constructor overwrites
		/// them from machineConfig, and ACFrequency is 0 whenever the supply is DC.
		/// </summary>
		public static bool SupplyDCVoltage = true;
		public static string SupplyText = "VDC";
		public static double ACFrequency = 0;
		/// <summary>
		/// Replaced by its translation in Localize and used as the question for both table-delete
		/// buttons.
		/// </summary>
		private static string deleteText = "aRE YOU SURE YOU WANT TO DELETE RESULTS IN THIS TABLE?";

		/// <summary>
		/// Gate for dialogs: hal_Error sets it false once it has error text to show, and only a
		/// warning-cause command in hal_Warning sets it true again; while false, further errors and
		/// the historical warning summary are skipped.
		/// </summary>
		bool DisplayErrorWarningMsgs = true;
		/// <summary>
		/// Black marks a generator whose only active cause is waveform distortion; red marks any
		/// other non-empty cause list.
		/// </summary>
		Color WARNING_DISTORTION_COLOR = Color.Black;
		Color WARNING_ERROR_COLOR = Color.Red;
		private static int n = 0;

		/// <summary>
		/// Releases components only on an explicit dispose, not during finalization, then lets Form
		/// dispose its child controls.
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
		/// Creates every control with fixed pixel positions for a 640x480 screen and wires the
		/// click, focus, list and radio-button events. Several controls get slightly offset places
		/// here and are moved onto one another by the constructor. Layout is suspended for each
		/// panel and the form while the tree is built and resumed without an immediate layout pass.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.ColumnHeader rlColumnHeader;
			System.Windows.Forms.ColumnHeader xlColumnHeader;
			System.Windows.Forms.ColumnHeader zlColumnHeader;
			System.Windows.Forms.ColumnHeader angleColumnHeader;
			System.Windows.Forms.ColumnHeader timeColumnHeader;
			System.Windows.Forms.ColumnHeader biColumnHeader;
			System.Windows.Forms.ColumnHeader checkColumnHeader;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Application_Impedance));
			Axis prefaultUAxis = new Axis();
			Axis prefaultIAxis = new Axis();
			Axis faultUAxis = new Axis();
			Axis faultIAxis = new Axis();
			Axis faultZAxis = new Axis();
			Axis faultZ2Axis = new Axis();
			Axis sequenceZAxis = new Axis();
			Axis pulseZAxis = new Axis();
			this.zlPanel = new System.Windows.Forms.Panel();
			this.backPanel1 = new System.Windows.Forms.Panel();
			this.backPanel2 = new System.Windows.Forms.Panel();
			this.zlAngleLabel = new System.Windows.Forms.Label();
			this.zlMagnitudeLabel = new System.Windows.Forms.Label();
			this.xlLabel = new System.Windows.Forms.Label();
			this.rlLabel = new System.Windows.Forms.Label();
			this.statePanel = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.debugPanel = new System.Windows.Forms.Panel();
			this.prefaultPanel = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.imaxLabel = new System.Windows.Forms.Label();
			this.umaxLabel = new System.Windows.Forms.Label();
			this.faultPanel = new System.Windows.Forms.Panel();
			this.secondaryLabel = new System.Windows.Forms.Label();
			this.primaryLabel = new System.Windows.Forms.Label();
			this.tripLabel = new System.Windows.Forms.Label();
			this.buttonPanel = new System.Windows.Forms.Panel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.ExtMeters = new SverkerUtils.hmi.ExtMeters();
			this.factoryButton = new ImageButton();
			this.newButton = new ImageButton();
			this.quickSaveButton = new ImageButton();
			this.deleteButton = new ImageButton();
			this.biButton = new ImageButton();
			this.openButton = new ImageButton();
			this.supplyButton = new ImageButton();
			this.saveButton = new ImageButton();
			this.button2 = new ImageButton();
			this.button1 = new ImageButton();
			this.debugZsBox = new NumericBox();
			this.debugUfBox = new NumericBox();
			this.debugIfBox = new NumericBox();
			this.phasesComboBox = new ImageComboBox();
			this.goofyRadioButton = new ImageButton();
			this.regularRadioButton = new ImageButton();
			this.imaxBox = new NumericBox();
			this.umaxBox = new NumericBox();
			this.faultGeneratorPanel = new SuperSverker.hmi.tools.GeneratorPanel();
			this.prefaultGeneratorPanel = new SuperSverker.hmi.tools.GeneratorPanel();
			this.pulsePointListView = new PointListView();
			this.sequencePointListView = new PointListView();
			this.deletePulsesButton = new ImageButton();
			this.deleteSequencesButton = new ImageButton();
			this.faultTypeComboBox = new ImageComboBox();
			this.zlMagnitudeBox = new NumericBox();
			this.rlBox = new NumericBox();
			this.zlAngleBox = new NumericBox();
			this.xlBox = new NumericBox();
			this.faultSettingsButton = new ImageButton();
			this.pulseRadioButton = new ImageButton();
			this.prefaultRadioButton = new ImageButton();
			this.sequenceRadioButton = new ImageButton();
			this.faultRadioButton = new ImageButton();
			this.menuButton = new ImageButton();
			this.prefaultDiagram = new Diagram();
			this.faultDiagram = new Diagram();
			this.sequenceDiagram = new Diagram();
			this.startButton = new ImageButton();
			this.stopButton = new ImageButton();
			this.pulseDiagram = new Diagram();
			rlColumnHeader = new System.Windows.Forms.ColumnHeader();
			xlColumnHeader = new System.Windows.Forms.ColumnHeader();
			zlColumnHeader = new System.Windows.Forms.ColumnHeader();
			angleColumnHeader = new System.Windows.Forms.ColumnHeader();
			timeColumnHeader = new System.Windows.Forms.ColumnHeader();
			biColumnHeader = new System.Windows.Forms.ColumnHeader();
			checkColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.zlPanel.SuspendLayout();
			this.backPanel1.SuspendLayout();
			this.backPanel2.SuspendLayout();
			this.statePanel.SuspendLayout();
			this.panel1.SuspendLayout();
			this.debugPanel.SuspendLayout();
			this.prefaultPanel.SuspendLayout();
			this.panel2.SuspendLayout();
			this.faultPanel.SuspendLayout();
			this.buttonPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// rlColumnHeader
			// 
			rlColumnHeader.Text = "Rl (Ω)";
			rlColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			rlColumnHeader.Width = 72;
			// 
			// xlColumnHeader
			// 
			xlColumnHeader.Text = "Xl (Ω)";
			xlColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			xlColumnHeader.Width = 72;
			// 
			// zlColumnHeader
			// 
			zlColumnHeader.Text = "|Zl| (Ω)";
			zlColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			zlColumnHeader.Width = 72;
			// 
			// angleColumnHeader
			// 
			angleColumnHeader.Text = "Φl (°)";
			angleColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			angleColumnHeader.Width = 72;
			// 
			// timeColumnHeader
			// 
			timeColumnHeader.Text = "t (s)";
			timeColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			timeColumnHeader.Width = 72;
			// 
			// biColumnHeader
			// 
			biColumnHeader.Text = "BI #";
			biColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			biColumnHeader.Width = 45;
			// 
			// checkColumnHeader
			// 
			checkColumnHeader.Text = "";
			checkColumnHeader.Width = 27;
			// 
			// zlPanel
			// 
			this.zlPanel.Controls.Add(this.backPanel1);
			this.zlPanel.Controls.Add(this.backPanel2);
			this.zlPanel.Controls.Add(this.zlAngleLabel);
			this.zlPanel.Controls.Add(this.zlMagnitudeLabel);
			this.zlPanel.Controls.Add(this.xlLabel);
			this.zlPanel.Controls.Add(this.rlLabel);
			this.zlPanel.Location = new System.Drawing.Point(0, 0);
			this.zlPanel.Name = "zlPanel";
			this.zlPanel.Size = new System.Drawing.Size(330, 64);
			// 
			// backPanel1
			// 
			this.backPanel1.Controls.Add(this.zlMagnitudeBox);
			this.backPanel1.Controls.Add(this.rlBox);
			this.backPanel1.Location = new System.Drawing.Point(56, 0);
			this.backPanel1.Name = "backPanel1";
			this.backPanel1.Size = new System.Drawing.Size(106, 64);
			// 
			// backPanel2
			// 
			this.backPanel2.Controls.Add(this.zlAngleBox);
			this.backPanel2.Controls.Add(this.xlBox);
			this.backPanel2.Location = new System.Drawing.Point(218, 0);
			this.backPanel2.Name = "backPanel2";
			this.backPanel2.Size = new System.Drawing.Size(106, 64);
			// 
			// zlAngleLabel
			// 
			this.zlAngleLabel.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.zlAngleLabel.Location = new System.Drawing.Point(162, 32);
			this.zlAngleLabel.Name = "zlAngleLabel";
			this.zlAngleLabel.Size = new System.Drawing.Size(50, 32);
			this.zlAngleLabel.Text = "Φ";
			this.zlAngleLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// zlMagnitudeLabel
			// 
			this.zlMagnitudeLabel.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.zlMagnitudeLabel.Location = new System.Drawing.Point(0, 32);
			this.zlMagnitudeLabel.Name = "zlMagnitudeLabel";
			this.zlMagnitudeLabel.Size = new System.Drawing.Size(50, 32);
			this.zlMagnitudeLabel.Text = "Z";
			this.zlMagnitudeLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// xlLabel
			// 
			this.xlLabel.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.xlLabel.Location = new System.Drawing.Point(162, 0);
			this.xlLabel.Name = "xlLabel";
			this.xlLabel.Size = new System.Drawing.Size(50, 32);
			this.xlLabel.Text = "X";
			this.xlLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// rlLabel
			// 
			this.rlLabel.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.rlLabel.Location = new System.Drawing.Point(0, 0);
			this.rlLabel.Name = "rlLabel";
			this.rlLabel.Size = new System.Drawing.Size(50, 32);
			this.rlLabel.Text = "R";
			this.rlLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// statePanel
			// 
			this.statePanel.Controls.Add(this.pulseRadioButton);
			this.statePanel.Controls.Add(this.prefaultRadioButton);
			this.statePanel.Controls.Add(this.sequenceRadioButton);
			this.statePanel.Controls.Add(this.faultRadioButton);
			this.statePanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.statePanel.Location = new System.Drawing.Point(0, 370);
			this.statePanel.Name = "statePanel";
			this.statePanel.Size = new System.Drawing.Size(440, 50);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.debugPanel);
			this.panel1.Controls.Add(this.prefaultPanel);
			this.panel1.Controls.Add(this.faultGeneratorPanel);
			this.panel1.Controls.Add(this.prefaultGeneratorPanel);
			this.panel1.Controls.Add(this.pulsePointListView);
			this.panel1.Controls.Add(this.sequencePointListView);
			this.panel1.Controls.Add(this.faultPanel);
			this.panel1.Controls.Add(this.statePanel);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(440, 420);
			// 
			// debugPanel
			// 
			this.debugPanel.BackColor = System.Drawing.Color.Magenta;
			this.debugPanel.Controls.Add(this.debugZsBox);
			this.debugPanel.Controls.Add(this.debugUfBox);
			this.debugPanel.Controls.Add(this.debugIfBox);
			this.debugPanel.Location = new System.Drawing.Point(315, 83);
			this.debugPanel.Name = "debugPanel";
			this.debugPanel.Size = new System.Drawing.Size(116, 116);
			this.debugPanel.Visible = false;
			// 
			// prefaultPanel
			// 
			this.prefaultPanel.Controls.Add(this.phasesComboBox);
			this.prefaultPanel.Controls.Add(this.panel2);
			this.prefaultPanel.Controls.Add(this.imaxLabel);
			this.prefaultPanel.Controls.Add(this.imaxBox);
			this.prefaultPanel.Controls.Add(this.umaxLabel);
			this.prefaultPanel.Controls.Add(this.umaxBox);
			this.prefaultPanel.Location = new System.Drawing.Point(0, 149);
			this.prefaultPanel.Name = "prefaultPanel";
			this.prefaultPanel.Size = new System.Drawing.Size(434, 105);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.goofyRadioButton);
			this.panel2.Controls.Add(this.regularRadioButton);
			this.panel2.Location = new System.Drawing.Point(3, 55);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(106, 50);
			// 
			// imaxLabel
			// 
			this.imaxLabel.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.imaxLabel.Location = new System.Drawing.Point(212, 38);
			this.imaxLabel.Name = "imaxLabel";
			this.imaxLabel.Size = new System.Drawing.Size(100, 32);
			this.imaxLabel.Text = "iMAX";
			this.imaxLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// umaxLabel
			// 
			this.umaxLabel.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.umaxLabel.Location = new System.Drawing.Point(212, 0);
			this.umaxLabel.Name = "umaxLabel";
			this.umaxLabel.Size = new System.Drawing.Size(100, 32);
			this.umaxLabel.Text = "uMAX";
			this.umaxLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// faultPanel
			// 
			this.faultPanel.Controls.Add(this.secondaryLabel);
			this.faultPanel.Controls.Add(this.primaryLabel);
			this.faultPanel.Controls.Add(this.deletePulsesButton);
			this.faultPanel.Controls.Add(this.deleteSequencesButton);
			this.faultPanel.Controls.Add(this.faultTypeComboBox);
			this.faultPanel.Controls.Add(this.zlPanel);
			this.faultPanel.Controls.Add(this.faultSettingsButton);
			this.faultPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.faultPanel.Location = new System.Drawing.Point(0, 265);
			this.faultPanel.Name = "faultPanel";
			this.faultPanel.Size = new System.Drawing.Size(440, 105);
			// 
			// secondaryLabel
			// 
			this.secondaryLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.secondaryLabel.Location = new System.Drawing.Point(226, 79);
			this.secondaryLabel.Name = "secondaryLabel";
			this.secondaryLabel.Size = new System.Drawing.Size(242, 38);
			this.secondaryLabel.Text = "Einstellungen in: Sekundär";
			this.secondaryLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// primaryLabel
			// 
			this.primaryLabel.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
			this.primaryLabel.Location = new System.Drawing.Point(197, 67);
			this.primaryLabel.Name = "primaryLabel";
			this.primaryLabel.Size = new System.Drawing.Size(242, 38);
			this.primaryLabel.Text = "pRIMARY";
			this.primaryLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// tripLabel
			// 
			this.tripLabel.BackColor = System.Drawing.Color.Yellow;
			this.tripLabel.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.tripLabel.ForeColor = System.Drawing.Color.Red;
			this.tripLabel.Location = new System.Drawing.Point(447, 319);
			this.tripLabel.Name = "tripLabel";
			this.tripLabel.Size = new System.Drawing.Size(190, 37);
			this.tripLabel.Text = "-----";
			this.tripLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// buttonPanel
			// 
			this.buttonPanel.Controls.Add(this.factoryButton);
			this.buttonPanel.Controls.Add(this.newButton);
			this.buttonPanel.Controls.Add(this.quickSaveButton);
			this.buttonPanel.Controls.Add(this.deleteButton);
			this.buttonPanel.Controls.Add(this.biButton);
			this.buttonPanel.Controls.Add(this.openButton);
			this.buttonPanel.Controls.Add(this.supplyButton);
			this.buttonPanel.Controls.Add(this.saveButton);
			this.buttonPanel.Location = new System.Drawing.Point(447, 234);
			this.buttonPanel.Name = "buttonPanel";
			this.buttonPanel.Size = new System.Drawing.Size(193, 82);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(0, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(640, 480);
			this.pictureBox1.Visible = false;
			// 
			// ExtMeters
			// 
			this.ExtMeters.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ExtMeters.ConfigEnabled = true;
			this.ExtMeters.HAL = null;
			this.ExtMeters.Location = new System.Drawing.Point(81, 423);
			this.ExtMeters.MeterBackground = System.Drawing.Color.White;
			this.ExtMeters.MeterForeColor = System.Drawing.SystemColors.ControlText;
			this.ExtMeters.Name = "ExtMeters";
			this.ExtMeters.Size = new System.Drawing.Size(556, 54);
			this.ExtMeters.TabIndex = 43;
			// 
			// factoryButton
			// 
			this.factoryButton.BackColor = System.Drawing.Color.FromArgb(26, 117, 207);
			this.factoryButton.Checked = false;
			this.factoryButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.factoryButton.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.factoryButton.ForeColor = System.Drawing.Color.White;
			this.factoryButton.ImageName = "Reset_94x38";
			this.factoryButton.Location = new System.Drawing.Point(65, 31);
			this.factoryButton.Name = "factoryButton";
			this.factoryButton.Size = new System.Drawing.Size(94, 38);
			this.factoryButton.Style = ImageButtonStyle.PushButton;
			this.factoryButton.TabIndex = 45;
			// 
			// newButton
			// 
			this.newButton.BackColor = System.Drawing.Color.FromArgb(26, 117, 207);
			this.newButton.Checked = false;
			this.newButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.newButton.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.newButton.ForeColor = System.Drawing.Color.White;
			this.newButton.ImageName = "Create_new_94x38";
			this.newButton.Location = new System.Drawing.Point(132, 22);
			this.newButton.Name = "newButton";
			this.newButton.Size = new System.Drawing.Size(94, 38);
			this.newButton.Style = ImageButtonStyle.PushButton;
			this.newButton.TabIndex = 44;
			// 
			// quickSaveButton
			// 
			this.quickSaveButton.BackColor = System.Drawing.Color.FromArgb(26, 117, 207);
			this.quickSaveButton.Checked = false;
			this.quickSaveButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.quickSaveButton.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.quickSaveButton.ForeColor = System.Drawing.Color.White;
			this.quickSaveButton.ImageName = "Quick_save_94x38";
			this.quickSaveButton.Location = new System.Drawing.Point(116, 11);
			this.quickSaveButton.Name = "quickSaveButton";
			this.quickSaveButton.Size = new System.Drawing.Size(94, 38);
			this.quickSaveButton.Style = ImageButtonStyle.PushButton;
			this.quickSaveButton.TabIndex = 41;
			// 
			// deleteButton
			// 
			this.deleteButton.BackColor = System.Drawing.Color.FromArgb(26, 117, 207);
			this.deleteButton.Checked = false;
			this.deleteButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.deleteButton.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.deleteButton.ForeColor = System.Drawing.Color.White;
			this.deleteButton.ImageName = "Create_new_94x38";
			this.deleteButton.Location = new System.Drawing.Point(16, 11);
			this.deleteButton.Name = "deleteButton";
			this.deleteButton.Size = new System.Drawing.Size(94, 38);
			this.deleteButton.Style = ImageButtonStyle.PushButton;
			this.deleteButton.TabIndex = 43;
			// 
			// biButton
			// 
			this.biButton.BackColor = System.Drawing.Color.FromArgb(26, 117, 207);
			this.biButton.Checked = false;
			this.biButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.biButton.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.biButton.ForeColor = System.Drawing.Color.White;
			this.biButton.ImageName = "BI_CONFIG_94x38";
			this.biButton.Location = new System.Drawing.Point(99, 44);
			this.biButton.Name = "biButton";
			this.biButton.Size = new System.Drawing.Size(94, 38);
			this.biButton.Style = ImageButtonStyle.PushButton;
			this.biButton.TabIndex = 42;
			this.biButton.Click += new System.EventHandler(this.biButton_Click);
			// 
			// openButton
			// 
			this.openButton.BackColor = System.Drawing.Color.FromArgb(26, 117, 207);
			this.openButton.Checked = false;
			this.openButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.openButton.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.openButton.ForeColor = System.Drawing.Color.White;
			this.openButton.ImageName = "OPEN_TEST_94x38";
			this.openButton.Location = new System.Drawing.Point(0, 0);
			this.openButton.Name = "openButton";
			this.openButton.Size = new System.Drawing.Size(94, 38);
			this.openButton.Style = ImageButtonStyle.PushButton;
			this.openButton.TabIndex = 21;
			// 
			// supplyButton
			// 
			this.supplyButton.BackColor = System.Drawing.Color.FromArgb(26, 117, 207);
			this.supplyButton.Checked = false;
			this.supplyButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.supplyButton.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
			this.supplyButton.ForeColor = System.Drawing.Color.White;
			this.supplyButton.ImageName = "Blank_94x38";
			this.supplyButton.Location = new System.Drawing.Point(0, 44);
			this.supplyButton.Name = "supplyButton";
			this.supplyButton.Size = new System.Drawing.Size(94, 38);
			this.supplyButton.Style = ImageButtonStyle.PushButton;
			this.supplyButton.TabIndex = 41;
			this.supplyButton.Text = "DC";
			this.supplyButton.Click += new System.EventHandler(this.supplyButton_Click);
			// 
			// saveButton
			// 
			this.saveButton.BackColor = System.Drawing.Color.FromArgb(26, 117, 207);
			this.saveButton.Checked = false;
			this.saveButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.saveButton.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.saveButton.ForeColor = System.Drawing.Color.White;
			this.saveButton.ImageName = "SAVE_TEST_94x38";
			this.saveButton.Location = new System.Drawing.Point(99, 0);
			this.saveButton.Name = "saveButton";
			this.saveButton.Size = new System.Drawing.Size(94, 38);
			this.saveButton.Style = ImageButtonStyle.PushButton;
			this.saveButton.TabIndex = 16;
			// 
			// button2
			// 
			this.button2.Checked = false;
			this.button2.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.button2.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.button2.ImageName = "Browse_right_50x50";
			this.button2.Location = new System.Drawing.Point(588, 424);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(49, 53);
			this.button2.Style = ImageButtonStyle.PushButton;
			this.button2.TabIndex = 26;
			this.button2.Visible = false;
			// 
			// button1
			// 
			this.button1.Checked = false;
			this.button1.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.button1.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.button1.ImageName = "Browse_left_50x50";
			this.button1.Location = new System.Drawing.Point(532, 424);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(49, 53);
			this.button1.Style = ImageButtonStyle.PushButton;
			this.button1.TabIndex = 25;
			this.button1.Visible = false;
			// 
			// debugZsBox
			// 
			this.debugZsBox.Active = false;
			this.debugZsBox.Angular = false;
			this.debugZsBox.BackColor = System.Drawing.Color.White;
			this.debugZsBox.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.debugZsBox.ForeColor = System.Drawing.Color.Black;
			this.debugZsBox.Format = "{0} Ω";
			this.debugZsBox.Legend = "";
			this.debugZsBox.Location = new System.Drawing.Point(3, 78);
			this.debugZsBox.Maximum = 100000D;
			this.debugZsBox.Minimum = -100000D;
			this.debugZsBox.Name = "debugZsBox";
			this.debugZsBox.Precision = 4;
			this.debugZsBox.Resolution = 0.01D;
			this.debugZsBox.Size = new System.Drawing.Size(100, 32);
			this.debugZsBox.TabIndex = 20;
			this.debugZsBox.Text = "1.00 Ω";
			this.debugZsBox.Value = 1D;
			// 
			// debugUfBox
			// 
			this.debugUfBox.Active = false;
			this.debugUfBox.Angular = false;
			this.debugUfBox.BackColor = System.Drawing.Color.White;
			this.debugUfBox.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.debugUfBox.ForeColor = System.Drawing.Color.Black;
			this.debugUfBox.Format = "{0} V";
			this.debugUfBox.Legend = "";
			this.debugUfBox.Location = new System.Drawing.Point(3, 41);
			this.debugUfBox.Maximum = 1000D;
			this.debugUfBox.Minimum = 0D;
			this.debugUfBox.Name = "debugUfBox";
			this.debugUfBox.Precision = 4;
			this.debugUfBox.Resolution = 0.01D;
			this.debugUfBox.Size = new System.Drawing.Size(100, 32);
			this.debugUfBox.TabIndex = 19;
			this.debugUfBox.Text = "1.00 V";
			this.debugUfBox.Value = 1D;
			// 
			// debugIfBox
			// 
			this.debugIfBox.Active = false;
			this.debugIfBox.Angular = false;
			this.debugIfBox.BackColor = System.Drawing.Color.White;
			this.debugIfBox.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.debugIfBox.ForeColor = System.Drawing.Color.Black;
			this.debugIfBox.Format = "{0} A";
			this.debugIfBox.Legend = "";
			this.debugIfBox.Location = new System.Drawing.Point(3, 3);
			this.debugIfBox.Maximum = 1000D;
			this.debugIfBox.Minimum = 0D;
			this.debugIfBox.Name = "debugIfBox";
			this.debugIfBox.Precision = 4;
			this.debugIfBox.Resolution = 0.01D;
			this.debugIfBox.Size = new System.Drawing.Size(100, 32);
			this.debugIfBox.TabIndex = 13;
			this.debugIfBox.Text = "1.00 A";
			this.debugIfBox.Value = 1D;
			// 
			// phasesComboBox
			// 
			this.phasesComboBox.DataSource = null;
			this.phasesComboBox.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.phasesComboBox.ForeColor = System.Drawing.Color.White;
			this.phasesComboBox.ImageName = "Blank_94x38";
			this.phasesComboBox.Location = new System.Drawing.Point(0, 0);
			this.phasesComboBox.Name = "phasesComboBox";
			this.phasesComboBox.SelectedIndex = -1;
			this.phasesComboBox.Size = new System.Drawing.Size(94, 38);
			this.phasesComboBox.TabIndex = 10;
			this.phasesComboBox.Text = "imageComboBox2";
			// 
			// goofyRadioButton
			// 
			this.goofyRadioButton.Checked = false;
			this.goofyRadioButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.goofyRadioButton.ImageName = "I_Direction_Left_50x50";
			this.goofyRadioButton.Location = new System.Drawing.Point(56, 0);
			this.goofyRadioButton.Name = "goofyRadioButton";
			this.goofyRadioButton.Size = new System.Drawing.Size(50, 50);
			this.goofyRadioButton.Style = ImageButtonStyle.RadioButton;
			this.goofyRadioButton.TabIndex = 5;
			// 
			// regularRadioButton
			// 
			this.regularRadioButton.Checked = true;
			this.regularRadioButton.CheckState = System.Windows.Forms.CheckState.Checked;
			this.regularRadioButton.ImageName = "I_Direction_Right_50x50";
			this.regularRadioButton.Location = new System.Drawing.Point(0, 0);
			this.regularRadioButton.Name = "regularRadioButton";
			this.regularRadioButton.Size = new System.Drawing.Size(50, 50);
			this.regularRadioButton.Style = ImageButtonStyle.RadioButton;
			this.regularRadioButton.TabIndex = 6;
			// 
			// imaxBox
			// 
			this.imaxBox.Active = false;
			this.imaxBox.Angular = false;
			this.imaxBox.BackColor = System.Drawing.Color.White;
			this.imaxBox.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.imaxBox.Format = "{0} A";
			this.imaxBox.Legend = "Imax (A)";
			this.imaxBox.Location = new System.Drawing.Point(318, 38);
			this.imaxBox.Maximum = 35D;
			this.imaxBox.Minimum = 0D;
			this.imaxBox.Name = "imaxBox";
			this.imaxBox.Precision = 4;
			this.imaxBox.Resolution = 0.01D;
			this.imaxBox.Size = new System.Drawing.Size(100, 32);
			this.imaxBox.TabIndex = 2;
			this.imaxBox.Text = "-99.00 A";
			this.imaxBox.Value = -99D;
			// 
			// umaxBox
			// 
			this.umaxBox.Active = false;
			this.umaxBox.Angular = false;
			this.umaxBox.BackColor = System.Drawing.Color.White;
			this.umaxBox.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.umaxBox.Format = "{0} V";
			this.umaxBox.Legend = "Umax (V)";
			this.umaxBox.Location = new System.Drawing.Point(318, 0);
			this.umaxBox.Maximum = 300D;
			this.umaxBox.Minimum = 0D;
			this.umaxBox.Name = "umaxBox";
			this.umaxBox.Precision = 4;
			this.umaxBox.Resolution = 0.01D;
			this.umaxBox.Size = new System.Drawing.Size(100, 32);
			this.umaxBox.TabIndex = 0;
			this.umaxBox.Text = "-99.00 V";
			this.umaxBox.Value = -99D;
			// 
			// faultGeneratorPanel
			// 
			this.faultGeneratorPanel.Enabled = false;
			this.faultGeneratorPanel.Location = new System.Drawing.Point(249, 87);
			this.faultGeneratorPanel.Name = "faultGeneratorPanel";
			this.faultGeneratorPanel.Size = new System.Drawing.Size(163, 56);
			this.faultGeneratorPanel.TabIndex = 60;
			// 
			// prefaultGeneratorPanel
			// 
			this.prefaultGeneratorPanel.Location = new System.Drawing.Point(246, 12);
			this.prefaultGeneratorPanel.Name = "prefaultGeneratorPanel";
			this.prefaultGeneratorPanel.Size = new System.Drawing.Size(145, 68);
			this.prefaultGeneratorPanel.TabIndex = 56;
			// 
			// pulsePointListView
			// 
			this.pulsePointListView.FaultType = ImpedanceFaultType.L1E;
			this.pulsePointListView.Location = new System.Drawing.Point(3, 73);
			this.pulsePointListView.Name = "pulsePointListView";
			this.pulsePointListView.Points = null;
			this.pulsePointListView.Size = new System.Drawing.Size(211, 61);
			this.pulsePointListView.TabIndex = 52;
			this.pulsePointListView.ListChanged += new System.EventHandler(this.pulsePointListView_ListChanged);
			// 
			// sequencePointListView
			// 
			this.sequencePointListView.FaultType = ImpedanceFaultType.L1E;
			this.sequencePointListView.Location = new System.Drawing.Point(3, 6);
			this.sequencePointListView.Name = "sequencePointListView";
			this.sequencePointListView.Points = null;
			this.sequencePointListView.Size = new System.Drawing.Size(204, 61);
			this.sequencePointListView.TabIndex = 51;
			this.sequencePointListView.ListChanged += new System.EventHandler(this.sequencePointListView_ListChanged);
			// 
			// deletePulsesButton
			// 
			this.deletePulsesButton.BackColor = System.Drawing.Color.FromArgb(26, 117, 207);
			this.deletePulsesButton.Checked = false;
			this.deletePulsesButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.deletePulsesButton.Enabled = false;
			this.deletePulsesButton.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.deletePulsesButton.ForeColor = System.Drawing.Color.White;
			this.deletePulsesButton.ImageName = "Delete_94x38";
			this.deletePulsesButton.Location = new System.Drawing.Point(110, 79);
			this.deletePulsesButton.Name = "deletePulsesButton";
			this.deletePulsesButton.Size = new System.Drawing.Size(94, 38);
			this.deletePulsesButton.Style = ImageButtonStyle.PushButton;
			this.deletePulsesButton.TabIndex = 46;
			// 
			// deleteSequencesButton
			// 
			this.deleteSequencesButton.BackColor = System.Drawing.Color.FromArgb(26, 117, 207);
			this.deleteSequencesButton.Checked = false;
			this.deleteSequencesButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.deleteSequencesButton.Enabled = false;
			this.deleteSequencesButton.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.deleteSequencesButton.ForeColor = System.Drawing.Color.White;
			this.deleteSequencesButton.ImageName = "Delete_94x38";
			this.deleteSequencesButton.Location = new System.Drawing.Point(100, 67);
			this.deleteSequencesButton.Name = "deleteSequencesButton";
			this.deleteSequencesButton.Size = new System.Drawing.Size(94, 38);
			this.deleteSequencesButton.Style = ImageButtonStyle.PushButton;
			this.deleteSequencesButton.TabIndex = 45;
			// 
			// faultTypeComboBox
			// 
			this.faultTypeComboBox.DataSource = null;
			this.faultTypeComboBox.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.faultTypeComboBox.ForeColor = System.Drawing.Color.White;
			this.faultTypeComboBox.ImageName = "Blank_94x38";
			this.faultTypeComboBox.Location = new System.Drawing.Point(0, 67);
			this.faultTypeComboBox.Name = "faultTypeComboBox";
			this.faultTypeComboBox.SelectedIndex = -1;
			this.faultTypeComboBox.Size = new System.Drawing.Size(94, 38);
			this.faultTypeComboBox.TabIndex = 2;
			this.faultTypeComboBox.Text = "imageComboBox1";
			// 
			// zlMagnitudeBox
			// 
			this.zlMagnitudeBox.Active = false;
			this.zlMagnitudeBox.Angular = false;
			this.zlMagnitudeBox.BackColor = System.Drawing.SystemColors.Window;
			this.zlMagnitudeBox.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.zlMagnitudeBox.Format = "{0} Ω";
			this.zlMagnitudeBox.Legend = "Z (Ω)";
			this.zlMagnitudeBox.Location = new System.Drawing.Point(3, 31);
			this.zlMagnitudeBox.Maximum = 100000D;
			this.zlMagnitudeBox.Minimum = -100000D;
			this.zlMagnitudeBox.Name = "zlMagnitudeBox";
			this.zlMagnitudeBox.Precision = 4;
			this.zlMagnitudeBox.Resolution = 0.001D;
			this.zlMagnitudeBox.Size = new System.Drawing.Size(100, 29);
			this.zlMagnitudeBox.TabIndex = 6;
			this.zlMagnitudeBox.Text = "1.000 Ω";
			this.zlMagnitudeBox.Value = 1D;
			this.zlMagnitudeBox.GotFocus += new System.EventHandler(this.zBox_GotFocus);
			// 
			// rlBox
			// 
			this.rlBox.Active = false;
			this.rlBox.Angular = false;
			this.rlBox.BackColor = System.Drawing.SystemColors.Window;
			this.rlBox.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.rlBox.Format = "{0} Ω";
			this.rlBox.Legend = "R (Ω)";
			this.rlBox.Location = new System.Drawing.Point(3, 3);
			this.rlBox.Maximum = 100000D;
			this.rlBox.Minimum = -100000D;
			this.rlBox.Name = "rlBox";
			this.rlBox.Precision = 4;
			this.rlBox.Resolution = 0.001D;
			this.rlBox.Size = new System.Drawing.Size(100, 29);
			this.rlBox.TabIndex = 5;
			this.rlBox.Text = "1.000 Ω";
			this.rlBox.Value = 1D;
			this.rlBox.GotFocus += new System.EventHandler(this.zBox_GotFocus);
			// 
			// zlAngleBox
			// 
			this.zlAngleBox.Active = false;
			this.zlAngleBox.Angular = true;
			this.zlAngleBox.BackColor = System.Drawing.SystemColors.Window;
			this.zlAngleBox.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.zlAngleBox.Format = "{0} °";
			this.zlAngleBox.Legend = "Φ (°)";
			this.zlAngleBox.Location = new System.Drawing.Point(3, 31);
			this.zlAngleBox.Maximum = 1000000D;
			this.zlAngleBox.Minimum = -1000000D;
			this.zlAngleBox.Name = "zlAngleBox";
			this.zlAngleBox.Precision = 4;
			this.zlAngleBox.Resolution = 0.1D;
			this.zlAngleBox.Size = new System.Drawing.Size(100, 29);
			this.zlAngleBox.TabIndex = 7;
			this.zlAngleBox.Text = "1.0 °";
			this.zlAngleBox.Value = 1D;
			this.zlAngleBox.GotFocus += new System.EventHandler(this.zBox_GotFocus);
			// 
			// xlBox
			// 
			this.xlBox.Active = false;
			this.xlBox.Angular = false;
			this.xlBox.BackColor = System.Drawing.SystemColors.Window;
			this.xlBox.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.xlBox.Format = "{0} Ω";
			this.xlBox.Legend = "X (Ω)";
			this.xlBox.Location = new System.Drawing.Point(3, 3);
			this.xlBox.Maximum = 100000D;
			this.xlBox.Minimum = -100000D;
			this.xlBox.Name = "xlBox";
			this.xlBox.Precision = 4;
			this.xlBox.Resolution = 0.001D;
			this.xlBox.Size = new System.Drawing.Size(100, 29);
			this.xlBox.TabIndex = 6;
			this.xlBox.Text = "1.000 Ω";
			this.xlBox.Value = 1D;
			this.xlBox.GotFocus += new System.EventHandler(this.zBox_GotFocus);
			// 
			// faultSettingsButton
			// 
			this.faultSettingsButton.BackColor = System.Drawing.Color.FromArgb(26, 117, 207);
			this.faultSettingsButton.Checked = false;
			this.faultSettingsButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.faultSettingsButton.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.faultSettingsButton.ForeColor = System.Drawing.Color.White;
			this.faultSettingsButton.ImageName = "Config_64x64";
			this.faultSettingsButton.Location = new System.Drawing.Point(349, 0);
			this.faultSettingsButton.Name = "faultSettingsButton";
			this.faultSettingsButton.Size = new System.Drawing.Size(64, 64);
			this.faultSettingsButton.Style = ImageButtonStyle.PushButton;
			this.faultSettingsButton.TabIndex = 43;
			this.faultSettingsButton.Click += new System.EventHandler(this.settingsButton_Click);
			// 
			// pulseRadioButton
			// 
			this.pulseRadioButton.BackColor = System.Drawing.Color.SteelBlue;
			this.pulseRadioButton.Checked = false;
			this.pulseRadioButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.pulseRadioButton.ForeColor = System.Drawing.Color.White;
			this.pulseRadioButton.ImageName = "Imp_2_110x50";
			this.pulseRadioButton.Location = new System.Drawing.Point(330, 0);
			this.pulseRadioButton.Name = "pulseRadioButton";
			this.pulseRadioButton.Size = new System.Drawing.Size(110, 50);
			this.pulseRadioButton.Style = ImageButtonStyle.RadioButton;
			this.pulseRadioButton.TabIndex = 24;
			this.pulseRadioButton.CheckedChanged += new System.EventHandler(this.stateRadioButton_CheckedChanged);
			// 
			// prefaultRadioButton
			// 
			this.prefaultRadioButton.BackColor = System.Drawing.Color.Blue;
			this.prefaultRadioButton.Checked = false;
			this.prefaultRadioButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.prefaultRadioButton.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
			this.prefaultRadioButton.ForeColor = System.Drawing.Color.White;
			this.prefaultRadioButton.ImageName = "Prefault_110x50";
			this.prefaultRadioButton.Location = new System.Drawing.Point(0, 0);
			this.prefaultRadioButton.Name = "prefaultRadioButton";
			this.prefaultRadioButton.Size = new System.Drawing.Size(110, 50);
			this.prefaultRadioButton.Style = ImageButtonStyle.RadioButton;
			this.prefaultRadioButton.TabIndex = 23;
			this.prefaultRadioButton.CheckedChanged += new System.EventHandler(this.stateRadioButton_CheckedChanged);
			// 
			// sequenceRadioButton
			// 
			this.sequenceRadioButton.BackColor = System.Drawing.Color.Blue;
			this.sequenceRadioButton.Checked = false;
			this.sequenceRadioButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.sequenceRadioButton.ForeColor = System.Drawing.Color.White;
			this.sequenceRadioButton.ImageName = "Prefault_Fault_110x50";
			this.sequenceRadioButton.Location = new System.Drawing.Point(220, 0);
			this.sequenceRadioButton.Name = "sequenceRadioButton";
			this.sequenceRadioButton.Size = new System.Drawing.Size(110, 50);
			this.sequenceRadioButton.Style = ImageButtonStyle.RadioButton;
			this.sequenceRadioButton.TabIndex = 22;
			this.sequenceRadioButton.CheckedChanged += new System.EventHandler(this.stateRadioButton_CheckedChanged);
			// 
			// faultRadioButton
			// 
			this.faultRadioButton.BackColor = System.Drawing.Color.Blue;
			this.faultRadioButton.Checked = true;
			this.faultRadioButton.CheckState = System.Windows.Forms.CheckState.Checked;
			this.faultRadioButton.ForeColor = System.Drawing.Color.White;
			this.faultRadioButton.ImageName = "Imp_3_110x50";
			this.faultRadioButton.Location = new System.Drawing.Point(110, 0);
			this.faultRadioButton.Name = "faultRadioButton";
			this.faultRadioButton.Size = new System.Drawing.Size(110, 50);
			this.faultRadioButton.Style = ImageButtonStyle.RadioButton;
			this.faultRadioButton.TabIndex = 21;
			this.faultRadioButton.CheckedChanged += new System.EventHandler(this.stateRadioButton_CheckedChanged);
			// 
			// menuButton
			// 
			this.menuButton.BackColor = System.Drawing.Color.Blue;
			this.menuButton.Checked = false;
			this.menuButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.menuButton.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.menuButton.ForeColor = System.Drawing.Color.White;
			this.menuButton.ImageName = "Menu_74x54";
			this.menuButton.Location = new System.Drawing.Point(3, 423);
			this.menuButton.Name = "menuButton";
			this.menuButton.Size = new System.Drawing.Size(74, 54);
			this.menuButton.Style = ImageButtonStyle.PushButton;
			this.menuButton.TabIndex = 10;
			this.menuButton.Click += new System.EventHandler(this.menuButton_Click);
			// 
			// prefaultDiagram
			// 
			prefaultUAxis.Color = System.Drawing.Color.FromArgb(250, 210, 1);
			prefaultUAxis.Quantity = "U";
			prefaultUAxis.Unit = "V";
			prefaultUAxis.Upd = 1D;
			prefaultIAxis.Color = System.Drawing.Color.FromArgb(6, 57, 113);
			prefaultIAxis.Quantity = "I";
			prefaultIAxis.Unit = "A";
			prefaultIAxis.Upd = 1D;
			this.prefaultDiagram.Axes.Add(prefaultUAxis);
			this.prefaultDiagram.Axes.Add(prefaultIAxis);
			this.prefaultDiagram.BackColor = System.Drawing.Color.White;
			this.prefaultDiagram.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
			this.prefaultDiagram.DataSource = null;
			this.prefaultDiagram.Dpq = 3;
			this.prefaultDiagram.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Regular);
			this.prefaultDiagram.ForeColor = System.Drawing.Color.FromArgb(30, 30, 30);
			this.prefaultDiagram.Invalid = false;
			this.prefaultDiagram.Location = new System.Drawing.Point(440, 0);
			this.prefaultDiagram.Name = "prefaultDiagram";
			this.prefaultDiagram.Ppd = 25;
			this.prefaultDiagram.Size = new System.Drawing.Size(200, 200);
			this.prefaultDiagram.Style = DiagramStyle.Polar;
			this.prefaultDiagram.TabIndex = 38;
			this.prefaultDiagram.Text = "diagram1";
			this.prefaultDiagram.Click += new System.EventHandler(this.diagram_Click);
			// 
			// faultDiagram
			// 
			faultUAxis.Color = System.Drawing.Color.FromArgb(250, 210, 1);
			faultUAxis.Quantity = "U";
			faultUAxis.Unit = "V";
			faultUAxis.Upd = 1D;
			faultIAxis.Color = System.Drawing.Color.FromArgb(6, 57, 113);
			faultIAxis.Quantity = "I";
			faultIAxis.Unit = "A";
			faultIAxis.Upd = 1D;
			faultZAxis.Color = System.Drawing.Color.Cyan;
			faultZAxis.Quantity = "Z";
			faultZAxis.Unit = "Ω";
			faultZAxis.Upd = 1D;
			faultZ2Axis.Color = System.Drawing.Color.Magenta;
			faultZ2Axis.Quantity = "Z2";
			faultZ2Axis.Unit = "Ω";
			faultZ2Axis.Upd = 1D;
			this.faultDiagram.Axes.Add(faultUAxis);
			this.faultDiagram.Axes.Add(faultIAxis);
			this.faultDiagram.Axes.Add(faultZAxis);
			this.faultDiagram.Axes.Add(faultZ2Axis);
			this.faultDiagram.BackColor = System.Drawing.Color.White;
			this.faultDiagram.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
			this.faultDiagram.DataSource = null;
			this.faultDiagram.Dpq = 3;
			this.faultDiagram.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Regular);
			this.faultDiagram.ForeColor = System.Drawing.Color.FromArgb(30, 30, 30);
			this.faultDiagram.Invalid = false;
			this.faultDiagram.Location = new System.Drawing.Point(446, 6);
			this.faultDiagram.Name = "faultDiagram";
			this.faultDiagram.Ppd = 25;
			this.faultDiagram.Size = new System.Drawing.Size(200, 200);
			this.faultDiagram.Style = DiagramStyle.Polar;
			this.faultDiagram.TabIndex = 39;
			this.faultDiagram.Text = "diagram2";
			this.faultDiagram.Click += new System.EventHandler(this.diagram_Click);
			// 
			// sequenceDiagram
			// 
			sequenceZAxis.Color = System.Drawing.Color.Cyan;
			sequenceZAxis.Quantity = "Z";
			sequenceZAxis.Unit = "Ohm";
			sequenceZAxis.Upd = 1D;
			this.sequenceDiagram.Axes.Add(sequenceZAxis);
			this.sequenceDiagram.BackColor = System.Drawing.Color.White;
			this.sequenceDiagram.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
			this.sequenceDiagram.DataSource = null;
			this.sequenceDiagram.Dpq = 3;
			this.sequenceDiagram.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Regular);
			this.sequenceDiagram.ForeColor = System.Drawing.Color.FromArgb(30, 30, 30);
			this.sequenceDiagram.Invalid = false;
			this.sequenceDiagram.Location = new System.Drawing.Point(452, 12);
			this.sequenceDiagram.Name = "sequenceDiagram";
			this.sequenceDiagram.Ppd = 25;
			this.sequenceDiagram.Size = new System.Drawing.Size(200, 200);
			this.sequenceDiagram.Style = DiagramStyle.Cartesian;
			this.sequenceDiagram.TabIndex = 34;
			this.sequenceDiagram.Text = "diagram1";
			this.sequenceDiagram.Click += new System.EventHandler(this.diagram_Click);
			// 
			// startButton
			// 
			this.startButton.BackColor = System.Drawing.Color.FromArgb(0, 157, 75);
			this.startButton.Checked = false;
			this.startButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.startButton.Enabled = false;
			this.startButton.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.startButton.ForeColor = System.Drawing.Color.White;
			this.startButton.ImageName = "Run_190x60";
			this.startButton.Location = new System.Drawing.Point(447, 358);
			this.startButton.Name = "startButton";
			this.startButton.Size = new System.Drawing.Size(190, 60);
			this.startButton.Style = ImageButtonStyle.PushButton;
			this.startButton.TabIndex = 8;
			// 
			// stopButton
			// 
			this.stopButton.BackColor = System.Drawing.Color.FromArgb(212, 46, 18);
			this.stopButton.Checked = false;
			this.stopButton.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.stopButton.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
			this.stopButton.ForeColor = System.Drawing.Color.White;
			this.stopButton.ImageName = "Stop_190x60";
			this.stopButton.Location = new System.Drawing.Point(453, 364);
			this.stopButton.Name = "stopButton";
			this.stopButton.Size = new System.Drawing.Size(190, 60);
			this.stopButton.Style = ImageButtonStyle.PushButton;
			this.stopButton.TabIndex = 9;
			// 
			// pulseDiagram
			// 
			pulseZAxis.Color = System.Drawing.Color.Cyan;
			pulseZAxis.Quantity = "Z";
			pulseZAxis.Unit = "Ohm";
			pulseZAxis.Upd = 1D;
			this.pulseDiagram.Axes.Add(pulseZAxis);
			this.pulseDiagram.BackColor = System.Drawing.Color.White;
			this.pulseDiagram.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
			this.pulseDiagram.DataSource = null;
			this.pulseDiagram.Dpq = 3;
			this.pulseDiagram.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Regular);
			this.pulseDiagram.ForeColor = System.Drawing.Color.FromArgb(30, 30, 30);
			this.pulseDiagram.Invalid = false;
			this.pulseDiagram.Location = new System.Drawing.Point(458, 18);
			this.pulseDiagram.Name = "pulseDiagram";
			this.pulseDiagram.Ppd = 25;
			this.pulseDiagram.Size = new System.Drawing.Size(200, 200);
			this.pulseDiagram.Style = DiagramStyle.Cartesian;
			this.pulseDiagram.TabIndex = 41;
			this.pulseDiagram.Text = "diagram1";
			this.pulseDiagram.Click += new System.EventHandler(this.diagram_Click);
			// 
			// Application_Impedance
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(640, 480);
			this.ControlBox = false;
			this.Controls.Add(this.ExtMeters);
			this.Controls.Add(this.buttonPanel);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.tripLabel);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.menuButton);
			this.Controls.Add(this.prefaultDiagram);
			this.Controls.Add(this.faultDiagram);
			this.Controls.Add(this.sequenceDiagram);
			this.Controls.Add(this.startButton);
			this.Controls.Add(this.stopButton);
			this.Controls.Add(this.pulseDiagram);
			this.Controls.Add(this.pictureBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "Application_Impedance";
			this.zlPanel.ResumeLayout(false);
			this.backPanel1.ResumeLayout(false);
			this.backPanel2.ResumeLayout(false);
			this.statePanel.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.debugPanel.ResumeLayout(false);
			this.prefaultPanel.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.faultPanel.ResumeLayout(false);
			this.buttonPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Attached to all four impedance boxes; it records which one has focus so later focus
		/// restores return to it.
		/// </summary>
		void zBox_GotFocus(object sender, EventArgs e)
		{
			focused = sender as Control;
		}

		public Application_Impedance()//	Mäktigt metod som initialiserar instansfält och lite till
		{
			// The warning collections are created before InitializeComponent so every handler
			// finds them non-null.
			ActiveWarningList = new Dictionary<int, List<int>>();
			HistoricalWarningList = new Dictionary<int, List<int>>();
			HistoricalErrorCodeList = new List<string>();
			InitializeComponent();
			// Default focus target until the user picks another impedance box.
			focused = zlMagnitudeBox;
			// Chained assignment puts all four diagrams at the prefault diagram's place;
			// visibility then selects one.
			pulseDiagram.Location = sequenceDiagram.Location = faultDiagram.Location = prefaultDiagram.Location;
			// Start and stop overlap; Bind2 hides the start button while the session is not
			// stopped, leaving stop visible.
			stopButton.Location = startButton.Location;
			// These four share the save slot and the next line puts deleteButton on the open slot;
			// Bind2 sets their Visible from Clean, Dirty and ReadOnly, and setQuickSave always
			// hides quickSaveButton.
			factoryButton.Location = newButton.Location = quickSaveButton.Location = saveButton.Location;
			deleteButton.Location = openButton.Location;
			// Generator panels and point lists fill panel1 and are told apart only by which one is
			// visible.
			faultGeneratorPanel.Dock = prefaultGeneratorPanel.Dock = sequencePointListView.Dock = pulsePointListView.Dock = DockStyle.Fill;
			prefaultPanel.Dock = DockStyle.Bottom;
			// faultPanel moves to the top edge of panel1 while prefaultPanel stays at the bottom,
			// undoing the bottom docking of faultPanel given in InitializeComponent.
			faultPanel.Dock = DockStyle.Top;
			deletePulsesButton.Location = deleteSequencesButton.Location;
			secondaryLabel.Location = primaryLabel.Location;
			numericBoxHandler = NumericBox_Click;

			// SecondClick is static, so a second click on any NumericBox in the application opens
			// this form's keypad while the form is open; Application_Impedance_Closed detaches it.
			NumericBox.SecondClick += numericBoxHandler;
			// Sequence mode becomes the start mode even though faultRadioButton was checked during
			// InitializeComponent; the change raises CheckedChanged, so
			// stateRadioButton_CheckedChanged sets panel visibility once.
			sequenceRadioButton.Checked = false;
			sequenceRadioButton.Checked = true;

			// The prefault I1 and U1 rows hold the common prefault current and phase voltage, so
			// their legends are renamed.
			prefaultGeneratorPanel.i1.amplitudeBox.Legend = "Ih (A)";
			prefaultGeneratorPanel.u1.amplitudeBox.Legend = "Upe (V)";
		}

		/// <summary>
		/// Chains to the parameterless constructor, then applies configuration and builds the
		/// session. Order matters: Localize fills the view model's static name tables before the
		/// view model exists, and Session must be created before vm and Bind2, whose initial push
		/// reads vm properties. The hal error subscription comes last, once every field it touches
		/// is set.
		/// </summary>
		public Application_Impedance(SverkerDLL.ISverkerHal hal, IMachineConfig machineConfig, SverkerDLL.ISystemSettings systemSettings, uint VAMMicroResolution, bool reportQucikSave)
			: this()
		{
			this.machineConfig = machineConfig;
			this.sysSettings = systemSettings;
			this.quickSave = reportQucikSave;
			// Any value change in any NumericBox sends a heartbeat through hal with fixed
			// arguments.
			NumericBox.StaticValueChange += delegate { hal.SendHeartbeat(1905, 5); };
			// Stores the configuration's DC flag in the static field and picks the matching unit
			// text in one expression.
			SupplyText = (SupplyDCVoltage = machineConfig.SupplyDCVoltage) ? "VDC" : "VAC";
			ACFrequency = SupplyDCVoltage ? 0 : machineConfig.SystemFrequency;
			// Nonzero suppresses the error and warning dialogs; maps, colours and LEDs are still
			// updated.
			HideWarningMsgboxes = sysSettings.HideWarningMsgBoxes;
			// The meter strip receives hal and the configuration so it can show live readings.
			ExtMeters.Activate(hal, machineConfig, VAMMicroResolution);
			Localize();
			// The supply button works only when U4 is configured as a terminal supply; U4 rows in
			// both generator panels appear only when U4 is the prefault reference.
			supplyButton.Enabled = machineConfig.U4Config == U4_USAGE.TERMINAL;
			prefaultGeneratorPanel.u4.Visible = faultGeneratorPanel.u4.Visible = machineConfig.U4Config == U4_USAGE.PREFAULT;
			// Only the prefault panel lets the user switch U4 on or off; the fault panel mirrors
			// the same state.
			prefaultGeneratorPanel.u4.OnOffEnabled = true;
			faultGeneratorPanel.u4.OnOffEnabled = false;
			// The paint handlers read Session.Test and vm, which exist only once this constructor
			// has finished.
			prefaultDiagram.Paint += new System.Windows.Forms.PaintEventHandler(prefaultDiagram_Paint);
			faultDiagram.Paint += new System.Windows.Forms.PaintEventHandler(faultDiagram_Paint);
			sequenceDiagram.Paint += new System.Windows.Forms.PaintEventHandler(sequenceDiagram_Paint);
			pulseDiagram.Paint += new System.Windows.Forms.PaintEventHandler(pulseDiagram_Paint);

			// On close the session is shut down and supply settings are copied back to
			// machineConfig.
			Closed += Application_Impedance_Closed;
			deleteButton.Click += deleteOrNewButton_Click;
			newButton.Click += deleteOrNewButton_Click;
			startButton.Click += startButton_Click;
			stopButton.Click += stopButton_Click;
			// Return in any impedance box fires a single pulse through zBox_KeyDown.
			rlBox.KeyDown += zBox_KeyDown;
			xlBox.KeyDown += zBox_KeyDown;
			zlMagnitudeBox.KeyDown += zBox_KeyDown;
			zlAngleBox.KeyDown += zBox_KeyDown;
			deleteSequencesButton.Click += deleteSequencesButton_Click;
			deletePulsesButton.Click += deletePulsesButton_Click;
			// Replaces the test directly, with no confirmation; Bind2 shows this button only while
			// the test is clean and not read-only.
			factoryButton.Click += factoryButton_Click; // factoryMode
			// Runs before Session exists because it only changes button images.
			setQuickSave(quickSave);
			// Session first, then the view model over it, then bindings, since Bind2's initial
			// push reads both.
			Session = new SessionImpedance(hal, machineConfig);
			vm = new ImpedanceViewModel(Session, this);
			Bind2(vm);

			// Errors from hal reach hal_Error through an EventInvoker built with this form.
			hal.Error += new EventInvoker(new EventHandler<ErrorEventArgs>(hal_Error), this).InvokeEvent;
		}
		/// <summary>
		/// Always hides quickSaveButton; quick-save mode is shown only by swapping saveButton's
		/// image, so both modes use the same button slot.
		/// </summary>
		public void setQuickSave(bool setQuickSave)
		{
			quickSaveButton.Hide();
			if (setQuickSave)
			{
				saveButton.ImageName = "Quick_save_94x38";
			}
			else
			{
				saveButton.ImageName = "SAVE_TEST_94x38";
			}

		}

//factoryMode
		void factoryButton_Click(object sender, EventArgs e)
		{
			// Builds the new ImpedanceTest with false and installs it as the session's test.
			Session.Test = new ImpedanceTest(false);
		}

		/// <summary>
		/// Returns true at the first entry equal to 1; the list holds one flag per row, so an empty
		/// list or all zeros gives false. Example: [0, 0, 1] returns true at index 2.
		/// </summary>
		bool isAnyRowChkd(List<int> chkBLst)
		{
			for (int i = 0; i < chkBLst.Count; i++) if (chkBLst[i] == 1) return true;
			return false;
		}
		/// <summary>
		/// Asks for confirmation and then deletes only if at least one row is checked; the whole
		/// flag list goes to DeletePulse with the current fault type. Afterwards the check count is
		/// reset, the button disabled and the pulse diagram redrawn so removed points disappear.
		/// </summary>
		void deletePulsesButton_Click(object sender, EventArgs e)
		{
			List<int> delIndexes = pulsePointListView.CheckBoxStatusForRowsInListView();
			if (ConfirmDataLoss(Application_Impedance.deleteText) && isAnyRowChkd(delIndexes))
			{
				Session.Test.Results.DeletePulse(Session.Test.Settings.FaultType, delIndexes);
				pulsePointListView.CheckedItems = 0;
				deletePulsesButton.Enabled = false;
				pulseDiagram.Refresh();
			}
		}

		/// <summary>
		/// Same steps as deletePulsesButton_Click, applied to the sequence results, list and
		/// diagram.
		/// </summary>
		void deleteSequencesButton_Click(object sender, EventArgs e)
		{
			List<int> delIndexes = sequencePointListView.CheckBoxStatusForRowsInListView();
			if (ConfirmDataLoss(Application_Impedance.deleteText) && isAnyRowChkd(delIndexes))
			{
				Session.Test.Results.DeleteSequence(Session.Test.Settings.FaultType, delIndexes);
				sequencePointListView.CheckedItems = 0;
				deleteSequencesButton.Enabled = false;
				sequenceDiagram.Refresh();
			}
		}

		void zBox_KeyDown(object sender, KeyEventArgs e)
		{
			// Assignment inside the condition: Handled is set for every key, true only for Return,
			// which then triggers Session.Pulse; all other keys stay unhandled.
			if (e.Handled = (e.KeyCode == Keys.Return)) Session.Pulse();
		}

		/// <summary>
		/// Shuts down the session, copies supply on/off and voltage from the view model into
		/// machineConfig when U4 is a terminal supply, and removes the static SecondClick handler
		/// added in the parameterless constructor.
		/// </summary>
		void Application_Impedance_Closed(object sender, EventArgs e)
		{
			Session.Close();
			if (machineConfig.U4Config == U4_USAGE.TERMINAL)
			{
				machineConfig.SupplyOn = vm.SupplyOn;
				machineConfig.SupplyVoltage = vm.SupplyVoltage;
			}
			NumericBox.SecondClick -= numericBoxHandler;
		}

		
		private Pusher p = new Pusher();

		/// <summary>
		/// Splits by severity: FAIL is handled here as an error, every other severity goes to
		/// hal_Warning along with the report's command type. For a FAIL nothing happens while
		/// DisplayErrorWarningMsgs is false; otherwise the cause goes into a one-entry map keyed by
		/// node name, the hex code is recorded, and if message text results, dialogs are blocked,
		/// warnings cleared and a modal dialog shown unless dialogs are hidden.
		/// </summary>
		private void hal_Error(object sender, ErrorEventArgs e)
		{
			if (e.Severity == (int)VAMdll.VAM_CL_SELF_TEST_STATUS.FAIL) // New implementation of VAM/Concorde errors 
			{    
				if (DisplayErrorWarningMsgs)
				{
					CanGen_Error_Warning_Msg wCtrl = new CanGen_Error_Warning_Msg();
					Dictionary<string, List<int>> errorWarnings = new Dictionary<string, List<int>>();

					ErrorWarningStrings ew_str = new ErrorWarningStrings();
					string Name = ew_str.GetNodeName(e.Instance); 
					errorWarnings.Add(Name, new List<int>() { e.Cause });

					// NONE and IF_ERROR codes and PASS severity are not recorded; any other code
					// is stored once as hex, e.g. 255 is stored as "FF".
					if (e.ErrorCode != (int)VAMdll.VAM_CL_Errors.VAM_CL_ERROR_NONE && e.ErrorCode != (int)VAMdll.VAM_CL_Errors.VAM_IF_ERROR && e.Severity != (int)VAMdll.VAM_CL_SELF_TEST_STATUS.PASS)
					{
						string hexErrCode = e.ErrorCode.ToString("X");
						if (!HistoricalErrorCodeList.Contains(hexErrCode)) HistoricalErrorCodeList.Add(hexErrCode);
					}

					List<string> errorMsg = wCtrl.GetWarningMsg((int)VAMdll.VAM_CL_SELF_TEST_STATUS.FAIL, errorWarnings, true, true);
					// Returning here leaves DisplayErrorWarningMsgs true, so a later error can
					// still produce a dialog.
					if (errorMsg == null || errorMsg.Count == 0) return; // no errors to display

					// Blocks further error dialogs until hal_Warning handles a warning-cause
					// command.
					DisplayErrorWarningMsgs = false;
					// Resets generator-row colours, LEDs and both warning maps before the dialog
					// opens.
					ClearWarnings();

					if (HideWarningMsgboxes == 0)
					{
						using (Form_GeneratorErrorWarningDisplay msgbox = new Form_GeneratorErrorWarningDisplay(e.Severity, errorMsg, HistoricalErrorCodeList))
						{
							msgbox.ShowDialog();
						}
					}
				}
			}
			else if (e.Severity != (int)VAMdll.VAM_CL_SELF_TEST_STATUS.FAIL)
			{
				hal_Warning(e.Type, e.Severity, e.Instance, e.Cause, e.ErrorCode);
			}
		}

		/// <summary>
		/// Handles three kinds of report: a warning-cause command closes the collection and shows a
		/// summary of HistoricalWarningList; a report for instance 1 to 7 updates the maps, colours
		/// and LED; anything else is ignored. Exceptions are caught and written to Trace so they
		/// never reach the caller.
		/// </summary>
		private void hal_Warning(int Cmd, int Severity, int Instance, int Cause, int errorCode)
		{
			try
			{
				if (Cmd == (int)VAMdll.VAM_CL_Cmd.VAM_CL_WARNING_CAUSE)
				{
					// With TestStarted false, later per-instance reports only change the maps when
					// they carry PASS severity, until the next start.
					TestStarted = false;
					List<string> warningMsg = null;
					// The summary text is built only when something was collected and no earlier
					// error has blocked dialogs.
					if (HistoricalWarningList.Count > 0 && DisplayErrorWarningMsgs)
					{
						CanGen_Error_Warning_Msg wCtrl = new CanGen_Error_Warning_Msg();
						warningMsg = wCtrl.GetWarningMsg((int)VAMdll.VAM_CL_SELF_TEST_STATUS.WARNING, HistoricalWarningList, true, true);
					}

					// Clearing comes before the dialog, so colours and LEDs are reset even when
					// the dialog is hidden or there is nothing to show.
					ClearWarnings();

					// display the HistoricalWarningList warnings
					if (warningMsg != null && warningMsg.Count > 0 && HideWarningMsgboxes == 0)
					{                        
						using (Form_GeneratorErrorWarningDisplay msgbox = new Form_GeneratorErrorWarningDisplay((int)VAMdll.VAM_CL_SELF_TEST_STATUS.WARNING, warningMsg, HistoricalErrorCodeList))
						{
							msgbox.ShowDialog();
						}
					}
					// Error codes are forgotten and error dialogs re-enabled once the summary has
					// been handled.
					HistoricalErrorCodeList.Clear();
					DisplayErrorWarningMsgs = true;
				}
				else if (Instance <= 7 && Instance >= 1)
				{
					// U4 reports count only when U4 is the prefault reference; in other U4
					// configurations they are dropped before any code is recorded.
					if (Instance == (int)NodeSelection.Inst.U4 && machineConfig.U4Config != U4_USAGE.PREFAULT)
					{
						return;
					}
					if (errorCode != (int)VAMdll.VAM_CL_Errors.VAM_CL_ERROR_NONE && errorCode != (int)VAMdll.VAM_CL_Errors.VAM_IF_ERROR && Severity != (int)VAMdll.VAM_CL_SELF_TEST_STATUS.PASS)
					{
						string hexErrCode = errorCode.ToString("X");
						if (!HistoricalErrorCodeList.Contains(hexErrCode)) HistoricalErrorCodeList.Add(hexErrCode);
					}
					// Timeout causes are dropped after their error code is recorded but before the
					// maps or colours change.
					if (Cause == (int)VAMdll.VAM_CL_Warning_Cause.VAM_CL_WARNING_EXCEEDED_TIMEOUT) return;

					if (TestStarted || Severity == (int)VAMdll.VAM_CL_SELF_TEST_STATUS.PASS)
					{
						ErrorWarningStrings ew_str = new ErrorWarningStrings();
						// Active map: PASS removes the cause and other severities add it.
						// Historical map: PASS is ignored, so it only gains causes. Both results
						// must be stored because AddWarningToList may return a new dictionary.
						ActiveWarningList = AddWarningToList(ActiveWarningList, Instance, Cause, Severity, true);
						HistoricalWarningList = AddWarningToList(HistoricalWarningList, Instance, Cause, Severity, false);
						List<int> warningList;
						// warningList stays null when the instance has no active causes left, and
						// indicateErrorInGeneratorTable then paints the default colour.
						ActiveWarningList.TryGetValue(Instance, out warningList);
						indicateErrorInGeneratorTable(Instance, warningList);
						indicateErrorRoundEditBoxes();
						bool waveformDistorted = false;
						if (warningList != null && warningList.Count > 0)
						{
							// LedIndication receives true only when waveform distortion is among
							// the instance's active causes.
							waveformDistorted = warningList.Contains((int)VAMdll.VAM_WARNING_CAUSE.VAM_WARNING_WAVEFORM_DISTORTION);
						}
						Session.LedIndication(Instance, waveformDistorted);
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Exception: " + ex.Message);
			}
		}

		/// <summary>
		/// Resets colour and LED for every instance in the historical map, which holds each
		/// instance that got a non-PASS cause since the last clear, and then empties both maps.
		/// With an empty historical map nothing is repainted, but both maps are still emptied.
		/// </summary>
		private void ClearWarnings()
		{
			if (HistoricalWarningList.Count > 0)
			{
				foreach (KeyValuePair<int, List<int>> warnings in HistoricalWarningList)
				{
					indicateErrorInGeneratorTable(warnings.Key, null);
					Session.LedIndication(warnings.Key, false);
				}
				indicateErrorRoundEditBoxes();
			}
			HistoricalWarningList.Clear();
			ActiveWarningList.Clear();
		}

		/// <summary>
		/// Returns the updated map for one report, sometimes as a new dictionary object, so callers
		/// must keep the return value. With clearWarning false, a PASS report changes nothing.
		/// Otherwise the instance's list is taken out; PASS removes the cause, any other severity
		/// adds it once; an instance with no list and a PASS report is ignored. A non-empty list is
		/// reinserted in ascending key order; an emptied list is left out, which drops the
		/// instance.
		/// </summary>
		private Dictionary<int, List<int>> AddWarningToList(Dictionary<int, List<int>> warningList, int Instance, int Cause, int Severity, bool clearWarning)
		{
			// if the severity is 0, 
			// this means that the error has been cleared, 
			// and will be added in the Active- or HistoricalWarningsLists if the flag clearWarning is set
			if (!clearWarning && Severity == (int)VAMdll.VAM_CL_SELF_TEST_STATUS.PASS)
			{
				return warningList;
			}
			Dictionary<int, List<int>> sortedWarningList = new Dictionary<int, List<int>>();

			List<int> list;
			if (warningList.TryGetValue(Instance, out list))
			{ // We found a row in the WarningList with this instance
				// The entry is removed up front and reinserted later, so its place always follows
				// Instance's sort order.
				warningList.Remove(Instance);
				if (list.Contains(Cause))
				{ // In the list we who has the instance above, we found the cause
					if (Severity == (int)VAMdll.VAM_CL_SELF_TEST_STATUS.PASS)
					{  // If our method was called to deliver a cleared row, then remove the cause of error
						list.Remove(Cause);
					}
				}
				else if (Severity != (int)VAMdll.VAM_CL_SELF_TEST_STATUS.PASS)
				{ // If our method was not called to remove warnings, and the actual error cause do not exist,
					// and the severity is not 0, add a cause to the row of this instance
					list.Add(Cause);
				}
			}
			else if (Severity != (int)VAMdll.VAM_CL_SELF_TEST_STATUS.PASS)
			{
				list = new List<int>();
				list.Add(Cause);// No instance was found, our method was not called to remove error, and severity does not equal 0 make up a new row
			}
			// sorting
			if (list == null || list.Count <= 0)
			{
				return warningList;
			}
			// A map left empty needs no ordering, so the list goes straight in and the same object
			// is returned.
			if (warningList.Count == 0)
			{
				warningList.Add(Instance, list);
				return warningList;
			}
			// Builds a new dictionary by copying entries in their current order and inserting
			// Instance before the first larger key, or at the end. Example: {1:[a], 5:[b]} plus
			// instance 3 with cause c gives {1:[a], 3:[c], 5:[b]}.
			bool added = false;
			foreach (KeyValuePair<int, List<int>> warning in warningList)
			{
				if (!added && Instance < warning.Key)
				{
					sortedWarningList.Add(Instance, list);
					added = true;
				}
				sortedWarningList.Add(warning.Key, warning.Value);
			}
			if (!added)
			{
				sortedWarningList.Add(Instance, list);
			}
			return sortedWarningList;
		}

		/// <summary>
		/// Colours the same generator row in both the fault and prefault panels. Null or empty list
		/// gives the default Control colour, a single distortion cause gives black, any other
		/// non-empty list gives red. Instance numbers outside I1 to I3 and U1 to U4 change nothing.
		/// </summary>
		private void indicateErrorInGeneratorTable(int Instance, List<int> errorList)
		{
			Color color = SystemColors.Control;
			if (errorList != null && errorList.Count > 0)
			{
				if (errorList.Count == 1 && errorList.Contains((int)VAMdll.VAM_WARNING_CAUSE.VAM_WARNING_WAVEFORM_DISTORTION))
				{
					color = WARNING_DISTORTION_COLOR;
				}
				else
				{
					color = WARNING_ERROR_COLOR;
				}
			}
			switch (Instance)
			{
				case (int)NodeSelection.Inst.I1:
					faultGeneratorPanel.i1.BackColor = color;
					prefaultGeneratorPanel.i1.BackColor = color;
					break;
				case (int)NodeSelection.Inst.I2:
					faultGeneratorPanel.i2.BackColor = color;
					prefaultGeneratorPanel.i2.BackColor = color;
					break;
				case (int)NodeSelection.Inst.I3:
					faultGeneratorPanel.i3.BackColor = color;
					prefaultGeneratorPanel.i3.BackColor = color;
					break;
				case (int)NodeSelection.Inst.U1:
					faultGeneratorPanel.u1.BackColor = color;
					prefaultGeneratorPanel.u1.BackColor = color;
					break;
				case (int)NodeSelection.Inst.U2:
					faultGeneratorPanel.u2.BackColor = color;
					prefaultGeneratorPanel.u2.BackColor = color;
					break;
				case (int)NodeSelection.Inst.U3:
					faultGeneratorPanel.u3.BackColor = color;
					prefaultGeneratorPanel.u3.BackColor = color;
					break;
				case (int)NodeSelection.Inst.U4:
					faultGeneratorPanel.u4.BackColor = color;
					prefaultGeneratorPanel.u4.BackColor = color;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Colours both impedance back panels with the worst state across all active instances: red
		/// stops the scan at once, black remains if every active instance has only the distortion
		/// cause, Control if the map is empty. Example: {1:[distortion], 4:[distortion, x]} gives
		/// red when instance 4 is reached.
		/// </summary>
		private void indicateErrorRoundEditBoxes()
		{
			Color color = SystemColors.Control;
			// find the error with the highest severity
			foreach (KeyValuePair<int, List<int>> ers in ActiveWarningList)
			{
				if (ers.Value.Count == 1 && ers.Value.Contains((int)VAMdll.VAM_WARNING_CAUSE.VAM_WARNING_WAVEFORM_DISTORTION))
				{
					color = WARNING_DISTORTION_COLOR;
				}
				else
				{
					color = WARNING_ERROR_COLOR;
					break;
				}
			}

			backPanel1.BackColor = color;
			backPanel2.BackColor = color;
		}


		private void hal_Tripped(object sender, TripEventArgs e)
		{
			// Formats the trip source into the label, e.g. a source of 2 shows TRIP[2].
			tripLabel.Text = string.Format("TRIP[{0}]", e.Source);
		}

		private void menuButton_Click(object sender, EventArgs e)
		{
			// Closing raises Closed, which runs Application_Impedance_Closed; Bind2 disables this
			// button unless the session is stopped.
			Close();
		}

		/// <summary>
		/// True from a start that passed CheckCGLimits until a warning-cause command arrives in
		/// hal_Warning; while true every per-instance report updates the maps and colours.
		/// </summary>
		bool TestStarted;
		/// <summary>
		/// Copied from system settings; zero means dialogs are shown.
		/// </summary>
		private uint HideWarningMsgboxes;

		/// <summary>
		/// Starts the mode of the checked state radio button once CheckCGLimits passes, and stops
		/// the session instead when it fails. TestStarted is set before starting so warnings raised
		/// during start-up are collected.
		/// </summary>
		private void startButton_Click(object sender, EventArgs e)
		{
			if (CheckCGLimits())
			{
				TestStarted = true;
				if (prefaultRadioButton.Checked)
				{
					Session.StartPrefault();
				}
				else if (faultRadioButton.Checked)
				{
					Session.StartFault();
				}
				else if (sequenceRadioButton.Checked)
				{
					Session.StartSequence();
				}
				else if (pulseRadioButton.Checked) 
				{
					Session.StartPulsing();
				}
			}
			else
			{
				Session.Stop();
			}
		}

		private void stopButton_Click(object sender, EventArgs e)
		{
			Session.Stop();
		}

		/// <summary>
		/// Applies only when machineConfig.CGImproved is set: above 72 Hz, no fault current and not
		/// the prefault current may exceed 15 A. Example: 80 Hz with I2f at 16 A shows the notice
		/// and returns false; 72 Hz, or 15 A exactly, returns true. Machines without the flag
		/// always pass.
		/// </summary>
		bool CheckCGLimits() 
		{
			if (machineConfig.CGImproved)
			{
				if (vm.Frequency > 72)
				{
					if (vm.I1fMagnitude > 15 || vm.I2fMagnitude > 15 || vm.I3fMagnitude > 15 || vm.IhMagnitude > 15)
					{
						string text = Translate.T("Setting of Current Generators\nfrequency > 72 Hz requires a setting\nof current < 15 A");
						string caption = Translate.T("Information");
						MsgBox2.Show(text, caption);
						return false;
					}
				}
				return true;
			}
			return true;
		}
	
		/// <summary>
		/// Lets the user pick an .xml file and writes Session.Test to it; any exception is shown in
		/// a message box instead of propagating, and a cancelled dialog does nothing.
		/// </summary>
		public void saveButton_Click(object sender, EventArgs e)
		{
			using (SaveFileDialog dlg = new SaveFileDialog() {Filter="XML files (*.xml)|*.xml"})
			{
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					try
					{
						Session.Test.SaveXml(dlg.FileName);
					}
					catch (Exception ex)
					{
						MessageBox.Show(ex.Message);
					}
				}
			}
		}

		/// <summary>
		/// Loads a test from XML and installs it only if Session.IsValid accepts it; otherwise
		/// shows the wiring picture chosen by the test's Uref flag. Load failures appear in a
		/// message box, and the form is refreshed in every case, cancel included.
		/// </summary>
		public void openButton_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dlg = new OpenFileDialog() {Filter="XML files (*.xml)|*.xml"})
			{
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					try
					{
						ImpedanceTest test = ImpedanceTest.LoadXml(dlg.FileName, true);
						if (Session.IsValid(test))
						{
							Session.Test = test;
						}
						else
						{
							ShowGeneratorConfigurationMismatch(test.Settings.Uref);
						}
					}
					catch (Exception ex)
					{
						MessageBox.Show(ex.Message);
					}
				}
			}
			Refresh();
		}

		/// <summary>
		/// Each delete button needs both a stopped, valid, writable test and at least one checked
		/// row; the two ListChanged handlers apply the same rule when checks change.
		/// </summary>
		void updateDeleteButtons(Object sender, PropertyChangedEventArgs e)
		{
			deletePulsesButton.Enabled = vm.StoppedAndValidAndNotReadOnly && pulsePointListView.CheckedItems > 0;
			deleteSequencesButton.Enabled = vm.StoppedAndValidAndNotReadOnly && sequencePointListView.CheckedItems > 0;
		}

		/// <summary>
		/// Registers in p handlers keyed by view-model property name that copy vm values into
		/// controls, and attaches control events that write edits back into vm. One name can feed
		/// many controls, e.g. Frequency sets the frequency box of every generator row in both
		/// panels. Only prefault I1, I2 on/off, U1 magnitude, U4, the combo boxes, direction
		/// buttons and the impedance, debug and limit boxes write back; every other generator box
		/// only displays.
		/// </summary>
		void Bind2(ImpedanceViewModel vm)
		{
			p["SupplyText"] += delegate { supplyButton.Text = vm.SupplyText; };
			p["Ratios"] += delegate { primaryLabel.Visible = vm.Ratios; secondaryLabel.Visible = !vm.Ratios; };
			p["StoppedAndValidAndNotReadOnly"] += updateDeleteButtons;
			p["Started"] += delegate { stopButton.Enabled = vm.Started; };
			p["Stopped"] += delegate { buttonPanel.Enabled = vm.Stopped; };
			p["Stopped"] += delegate { statePanel.Enabled = vm.Stopped; };
			p["Stopped"] += delegate { faultTypeComboBox.Enabled = vm.Stopped; };
			p["Stopped"] += delegate { faultSettingsButton.Enabled = vm.Stopped; };
			p["NotReadOnly"] += delegate { zlPanel.Enabled = vm.NotReadOnly; };
			p["StoppedAndValidAndNotReadOnly"] += delegate { startButton.Enabled = vm.StoppedAndValidAndNotReadOnly; };
			p["Stopped"] += delegate { startButton.Visible = vm.Stopped; };
			p["StoppedAndNotReadOnly"] += delegate { prefaultPanel.Enabled = vm.StoppedAndNotReadOnly; };
			p["NotReadOnly"] += delegate { prefaultGeneratorPanel.Enabled = vm.NotReadOnly; };
			p["StoppedAndNotReadOnly"] += delegate { biButton.Enabled = vm.StoppedAndNotReadOnly; };
			p["Clean"] += delegate { openButton.Visible = vm.Clean; };
			p["Dirty"] += delegate { deleteButton.Visible = vm.Dirty; };
			p["Dirty"] += delegate { saveButton.Visible = vm.Dirty; };
			p["ReadOnly"] += delegate { newButton.Visible = vm.ReadOnly; };

//factoryMode
			p["Clean"] += delegate { factoryButton.Visible = vm.Clean && !vm.ReadOnly; };
			// Registered under both Clean and ReadOnly because the visibility depends on both, so
			// a change to either recomputes it.
			p["ReadOnly"] += delegate { factoryButton.Visible = vm.Clean && !vm.ReadOnly; };

			p["FaultTypeNames"] += delegate { faultTypeComboBox.DataSource = vm.FaultTypeNames; };
			p["FaultTypeIndex"] += delegate { faultTypeComboBox.SelectedIndex = vm.FaultTypeIndex; };
			// Together with the previous line this forms a loop through vm, with both sides
			// carrying the same index.
			faultTypeComboBox.SelectedIndexChanged += delegate { vm.FaultTypeIndex = faultTypeComboBox.SelectedIndex; };

			p["Rl"] += delegate { rlBox.Value = vm.Rl; };
			rlBox.ValueChanged += delegate { vm.Rl = rlBox.Value; };
			p["Xl"] += delegate { xlBox.Value = vm.Xl; };
			xlBox.ValueChanged += delegate { vm.Xl = xlBox.Value; };
			p["ZlMagnitude"] += delegate { zlMagnitudeBox.Value = vm.ZlMagnitude; };
			zlMagnitudeBox.ValueChanged += delegate { vm.ZlMagnitude = zlMagnitudeBox.Value; };
			p["ZlAngle"] += delegate { zlAngleBox.Value = vm.ZlAngle; };
			zlAngleBox.ValueChanged += delegate { vm.ZlAngle = zlAngleBox.Value; };

			p["If"] += delegate { debugIfBox.Value = vm.If; };
			debugIfBox.ValueChanged += delegate { vm.If = debugIfBox.Value; };
			p["Uf"] += delegate { debugUfBox.Value = vm.Uf; };
			debugUfBox.ValueChanged += delegate { vm.Uf = debugUfBox.Value; };
			p["Zs"] += delegate { debugZsBox.Value = vm.Zs; };
			debugZsBox.ValueChanged += delegate { vm.Zs = debugZsBox.Value; };
			p["NotReadOnly"] += delegate { debugPanel.Enabled = vm.NotReadOnly; };

			// Focusing a debug box selects which quantity the test method holds constant: current,
			// voltage or source impedance.
			debugIfBox.GotFocus += delegate { vm.TestMethodIndex = (int)TestMethod.CONST_CURRENT; };
			debugUfBox.GotFocus += delegate { vm.TestMethodIndex = (int)TestMethod.CONST_VOLTAGE; };
			debugZsBox.GotFocus += delegate { vm.TestMethodIndex = (int)TestMethod.CONST_SOURCE_Z; };

			p["Stopped"] += delegate { menuButton.Enabled = vm.Stopped; };

			p["Sequences"] += delegate { sequencePointListView.Points = vm.Sequences; };
			p["FaultType"] += delegate { sequencePointListView.FaultType = vm.FaultType; };
			p["Pulses"] += delegate { pulsePointListView.Points = vm.Pulses; };
			p["FaultType"] += delegate { pulsePointListView.FaultType = vm.FaultType; };

			p["Invalid"] += delegate { prefaultDiagram.Invalid = vm.Invalid; };
			p["Stopped"] += delegate { prefaultDiagram.Enabled = vm.Stopped; };
			p["Invalid"] += delegate { faultDiagram.Invalid = vm.Invalid; };
			p["Stopped"] += delegate { faultDiagram.Enabled = vm.Stopped; };
			p["Invalid"] += delegate { sequenceDiagram.Invalid = vm.Invalid; };
			p["Stopped"] += delegate { sequenceDiagram.Enabled = vm.Stopped; };
			p["Invalid"] += delegate { pulseDiagram.Invalid = vm.Invalid; };
			p["Stopped"] += delegate { pulseDiagram.Enabled = vm.Stopped; };

			p["Status"] += delegate { tripLabel.Text = vm.Status; };
			p["Umax"] += delegate { umaxBox.Value = vm.Umax; };
			umaxBox.ValueChanged += delegate { vm.Umax = umaxBox.Value; };
			p["Imax"] += delegate { imaxBox.Value = vm.Imax; };
			imaxBox.ValueChanged += delegate { vm.Imax = imaxBox.Value; };
			p["NetworkNames"] += delegate { phasesComboBox.DataSource = vm.NetworkNames; };
			p["NetworkIndex"] += delegate { phasesComboBox.SelectedIndex = vm.NetworkIndex; };
			phasesComboBox.SelectedIndexChanged += delegate { vm.NetworkIndex = phasesComboBox.SelectedIndex; };
			p["Goofy"] += delegate { goofyRadioButton.Checked = vm.Goofy; };
			goofyRadioButton.CheckedChanged += delegate { vm.Goofy = goofyRadioButton.Checked; };
			p["Regular"] += delegate { regularRadioButton.Checked = vm.Regular; };
			regularRadioButton.CheckedChanged += delegate { vm.Regular = regularRadioButton.Checked; };

			p["IhMagnitude"] += delegate {prefaultGeneratorPanel.i1.amplitudeBox.Value = vm.IhMagnitude; };
			prefaultGeneratorPanel.i1.amplitudeBox.ValueChanged += delegate { vm.IhMagnitude = prefaultGeneratorPanel.i1.amplitudeBox.Value; };
			p["IhAngle"] += delegate { prefaultGeneratorPanel.i1.angleBox.Value = vm.IhAngle; };
			prefaultGeneratorPanel.i1.angleBox.ValueChanged += delegate { vm.IhAngle = prefaultGeneratorPanel.i1.angleBox.Value; };
			p["Frequency"] += delegate {prefaultGeneratorPanel.i1.frequencyBox.Value = vm.Frequency; };
			prefaultGeneratorPanel.i1.frequencyBox.ValueChanged += delegate { vm.Frequency = prefaultGeneratorPanel.i1.frequencyBox.Value; };
			p["I2"] += delegate { prefaultGeneratorPanel.i2.On = vm.I2; };
			prefaultGeneratorPanel.i2.OnChanged += delegate { vm.I2 = prefaultGeneratorPanel.i2.On; };
			p["PhaseThree"] += delegate { prefaultGeneratorPanel.i2.OnOffEnabled = vm.PhaseThree; };
			p["IhMagnitude"] += delegate {prefaultGeneratorPanel.i2.amplitudeBox.Value = vm.IhMagnitude; };
			p["I2hAngle"] += delegate {prefaultGeneratorPanel.i2.angleBox.Value = vm.I2hAngle; };
			p["Frequency"] += delegate {prefaultGeneratorPanel.i2.frequencyBox.Value = vm.Frequency; };
			p["PhaseThree"] += delegate { prefaultGeneratorPanel.i3.On = vm.PhaseThree; };
			p["IhMagnitude"] += delegate {prefaultGeneratorPanel.i3.amplitudeBox.Value = vm.IhMagnitude; };
			p["I3hAngle"] += delegate {prefaultGeneratorPanel.i3.angleBox.Value = vm.I3hAngle; };
			p["Frequency"] += delegate {prefaultGeneratorPanel.i3.frequencyBox.Value = vm.Frequency; };
			p["Upe"] += delegate {prefaultGeneratorPanel.u1.amplitudeBox.Value = vm.Upe; };
			prefaultGeneratorPanel.u1.amplitudeBox.ValueChanged += delegate { vm.Upe = prefaultGeneratorPanel.u1.amplitudeBox.Value; };
			// Prefault U1 and U3 angles are fixed here at 0 and 120 with no binding;
			// prefaultDiagram_Paint prints the same two constants.
			prefaultGeneratorPanel.u1.angleBox.Value = 0;
			p["Frequency"] += delegate {prefaultGeneratorPanel.u1.frequencyBox.Value = vm.Frequency; };
			p["PhaseTwo"] += delegate {prefaultGeneratorPanel.u2.On = vm.PhaseTwo; };
			p["Upe"] += delegate {prefaultGeneratorPanel.u2.amplitudeBox.Value = vm.Upe; };
			p["U2hAngle"] += delegate {prefaultGeneratorPanel.u2.angleBox.Value = vm.U2hAngle; };
			p["Frequency"] += delegate {prefaultGeneratorPanel.u2.frequencyBox.Value = vm.Frequency; };
			p["PhaseThree"] += delegate {prefaultGeneratorPanel.u3.On = vm.PhaseThree; };
			p["Upe"] += delegate {prefaultGeneratorPanel.u3.amplitudeBox.Value = vm.Upe; };
			prefaultGeneratorPanel.u3.angleBox.Value = 120;
			p["Frequency"] += delegate {prefaultGeneratorPanel.u3.frequencyBox.Value = vm.Frequency; };

			p["I1fMagnitude"] += delegate {faultGeneratorPanel.i1.amplitudeBox.Value = vm.I1fMagnitude; };
			p["I1fAngle"] += delegate {faultGeneratorPanel.i1.angleBox.Value = vm.I1fAngle; };
			p["Frequency"] += delegate {faultGeneratorPanel.i1.frequencyBox.Value = vm.Frequency; };
			p["Stopped"] += delegate { prefaultGeneratorPanel.i2.onCheckBox.Enabled = vm.Stopped; };
			p["I2"] += delegate {faultGeneratorPanel.i2.On = vm.I2; };
			p["I2fMagnitude"] += delegate {faultGeneratorPanel.i2.amplitudeBox.Value = vm.I2fMagnitude; };
			p["I2fAngle"] += delegate {faultGeneratorPanel.i2.angleBox.Value = vm.I2fAngle; };
			p["Frequency"] += delegate {faultGeneratorPanel.i2.frequencyBox.Value = vm.Frequency; };
			p["PhaseThree"] += delegate {faultGeneratorPanel.i3.On = vm.PhaseThree; };
			p["I3fMagnitude"] += delegate {faultGeneratorPanel.i3.amplitudeBox.Value = vm.I3fMagnitude; };
			p["I3fAngle"] += delegate {faultGeneratorPanel.i3.angleBox.Value = vm.I3fAngle; };
			p["Frequency"] += delegate {faultGeneratorPanel.i3.frequencyBox.Value = vm.Frequency; };
			p["U1fMagnitude"] += delegate {faultGeneratorPanel.u1.amplitudeBox.Value = vm.U1fMagnitude; };
			p["U1fAngle"] += delegate {faultGeneratorPanel.u1.angleBox.Value = vm.U1fAngle; };
			p["Frequency"] += delegate {faultGeneratorPanel.u1.frequencyBox.Value = vm.Frequency; };
			p["PhaseThree"] += delegate {faultGeneratorPanel.u2.On = vm.PhaseTwo; };
			p["U2fMagnitude"] += delegate { faultGeneratorPanel.u2.amplitudeBox.Value = vm.U2fMagnitude; };
			p["U2fAngle"] += delegate { faultGeneratorPanel.u2.angleBox.Value = vm.U2fAngle; };
			p["Frequency"] += delegate {faultGeneratorPanel.u2.frequencyBox.Value = vm.Frequency; };
			p["PhaseThree"] += delegate {faultGeneratorPanel.u3.On = vm.PhaseThree; };
			p["U3fMagnitude"] += delegate {faultGeneratorPanel.u3.amplitudeBox.Value = vm.U3fMagnitude; };
			p["U3fAngle"] += delegate {faultGeneratorPanel.u3.angleBox.Value = vm.U3fAngle; };
			p["Frequency"] += delegate {faultGeneratorPanel.u3.frequencyBox.Value = vm.Frequency; };

			// U4 can be switched only while stopped, and its settings are mirrored into the fault
			// panel's U4 row.
			p["Stopped"] += delegate { prefaultGeneratorPanel.u4.onCheckBox.Enabled = vm.Stopped; };
			p["Uref"] += delegate {prefaultGeneratorPanel.u4.onCheckBox.Checked = vm.Uref; };
			prefaultGeneratorPanel.u4.onCheckBox.CheckedChanged += delegate { vm.Uref = prefaultGeneratorPanel.u4.onCheckBox.Checked; };
			p["UrefAngle"] += delegate {prefaultGeneratorPanel.u4.angleBox.Value = vm.UrefAngle; };
			prefaultGeneratorPanel.u4.angleBox.ValueChanged += delegate { vm.UrefAngle = prefaultGeneratorPanel.u4.angleBox.Value; };
			p["UrefFrequency"] += delegate {prefaultGeneratorPanel.u4.frequencyBox.Value = vm.UrefFrequency; };
			prefaultGeneratorPanel.u4.frequencyBox.ValueChanged += delegate { vm.UrefFrequency = prefaultGeneratorPanel.u4.frequencyBox.Value; };
			p["UrefMagnitude"] += delegate {prefaultGeneratorPanel.u4.amplitudeBox.Value = vm.UrefMagnitude; };
			prefaultGeneratorPanel.u4.amplitudeBox.ValueChanged += delegate { vm.UrefMagnitude = prefaultGeneratorPanel.u4.amplitudeBox.Value; };
			p["Uref"] += delegate { faultGeneratorPanel.u4.onCheckBox.Checked = vm.Uref; };
			p["UrefAngle"] += delegate { faultGeneratorPanel.u4.angleBox.Value = vm.UrefAngle; };
			p["UrefFrequency"] += delegate { faultGeneratorPanel.u4.frequencyBox.Value = vm.UrefFrequency; };
			p["UrefMagnitude"] += delegate { faultGeneratorPanel.u4.amplitudeBox.Value = vm.UrefMagnitude; };

			// While running, both generator panels and all four impedance boxes are set Active.
			p["Started"] += delegate { prefaultGeneratorPanel.Active = vm.Started; };
			p["Started"] += delegate { faultGeneratorPanel.Active = vm.Started; };
			p["Started"] += delegate
			{
				zlMagnitudeBox.Active = zlAngleBox.Active = rlBox.Active = xlBox.Active = vm.Started; 
			};

			p["StoppedOrLive"] += delegate { faultPanel.Enabled = vm.StoppedOrLive; };

			// Any State change returns focus to the last impedance box.
			p["State"] += delegate {focused.Focus(); };

			p["Stopped"] += delegate { ExtMeters.VM.ConfigEnable = vm.Stopped; };

			// Every later PropertyChanged from vm goes to p.Push; the closing call passes a null
			// property name, which by the PropertyChangedEventArgs convention stands for all
			// properties.
			vm.PropertyChanged += p.Push;
			p.Push(vm, new PropertyChangedEventArgs(null));
		}

		/// <summary>
		/// Handles the static SecondClick of any NumericBox: it does nothing unless the session is
		/// Stopped, otherwise it opens a keypad preset with the box's limits, resolution,
		/// precision, legend and value. The box is written only on OK; Cancel leaves it unchanged.
		/// </summary>
		void NumericBox_Click(Object sender, EventArgs e)
		{
			if (Session.State != SessionImpedanceState.Stopped) return;

			var target = sender as NumericBox;

			using (Form_NumericalKeypad keypad = new Form_NumericalKeypad())
			{
				keypad.Angular = target.Angular;
				keypad.Minimum = target.Minimum;
				keypad.Maximum = target.Maximum;
				keypad.Text = target.Legend;
				keypad.Resolution = target.Resolution;
				keypad.Precision = target.Precision;
				keypad.Value = target.Value;

				if (keypad.ShowDialog() == DialogResult.OK)
				{
					target.Value = keypad.Value;
				}
			}
		}

		/// <summary>
		/// Shared by the text blocks of all paint handlers; the H specifiers in the format strings
		/// below are handed to this provider.
		/// </summary>
		private static IFormatProvider fp = new FormatProvider(0.001, 4);
		/// <summary>
		/// Arguments are label, magnitude, unit and angle, as in ("I1", vm.IhMagnitude, "A",
		/// vm.IhAngle); widths 2, 6, 1 and 6 keep the columns aligned in the monospace font.
		/// </summary>
		private static string phasorFormat = "{0,2}: {1,6:H4.2} {2,1}     {3,6:H4.1} °";
		private static string impedanceFormat = " Z: {0,6:H4.3} Ω     {1,6:H4.1} °";
		private static string polarFormat = " Z: {0,6:H4.3} Ω  Φ: {1,6:H4.1} °";
		private static string cartesianFormat = " R: {0,6:H4.3} Ω  X: {1,6:H4.3} Ω";

		/// <summary>
		/// Skips zero-magnitude phasors, so a generator set to zero draws neither arrow nor label.
		/// Otherwise draws an arrow from the origin to the phasor's real and imaginary parts on the
		/// given axis and labels its tip; every caller passes "{0}", so only the name is printed
		/// and the magnitude and angle arguments are ignored.
		/// </summary>
		void DrawPhasor(Axis axis, Graphics g, string format, string s, Font font, Brush brush, Pen pen, Complex z)
		{
			if (z.Magnitude == 0) return;
			axis.DrawArrow(g, pen, 0, 0, z.Real, z.Imaginary);
			axis.DrawString(g, string.Format(format, s, z.Magnitude, ComplexElement.ToAngle(z.Phase)), font, brush, z.Real, z.Imaginary);
		}

		/// <summary>
		/// Forces full alpha onto a 24-bit RGB value, e.g. 0x336699 becomes 0xFF336699; unchecked
		/// is needed because 0xff000000 is above int.MaxValue.
		/// </summary>
		Color FromRgb(int rgb)
		{
			return Color.FromArgb(unchecked(((int)0xff000000) | rgb));
		}

		void prefaultDiagram_Paint(object sender, PaintEventArgs e)
		{
			var diagram = sender as Diagram;
			var test = Session.Test;
			var settings = test.Settings;
			if (diagram.Style == DiagramStyle.Cartesian) return;
			diagram["U"].Scale(settings.Upe);
			// Max with 1 keeps the current scale nonzero when Ih is 0.
			diagram["I"].Scale(Math.Max(settings.Ih.Magnitude, 1));
			var format = "{0}";
			var currentFormat = "{0}";
			
			using (Brush brush = new SolidBrush(diagram.ForeColor))
			using (Pen pen = new Pen(diagram["U"].Color, 3))
			{
				DrawPhasor(diagram["U"], e.Graphics, format, "U1", diagram.Font, brush, pen, settings.U1h);
				DrawPhasor(diagram["U"], e.Graphics, format, "U2", diagram.Font, brush, pen, settings.U2h);
				DrawPhasor(diagram["U"], e.Graphics, format, "U3", diagram.Font, brush, pen, settings.U3h);
			}

		
			using (Brush brush = new SolidBrush(diagram.ForeColor))
			using (Pen pen = new Pen(diagram["I"].Color, 3))
			{
				DrawPhasor(diagram["I"], e.Graphics, currentFormat, "I1", diagram.Font, brush, pen, settings.I1h);
				DrawPhasor(diagram["I"], e.Graphics, currentFormat, "I2", diagram.Font, brush, pen, settings.I2h);
				DrawPhasor(diagram["I"], e.Graphics, currentFormat, "I3", diagram.Font, brush, pen, settings.I3h);
			}

			using (Brush brush = new SolidBrush(diagram.ForeColor))
			using (Font font = new Font(FontFamily.GenericMonospace, 12, FontStyle.Bold))
			{
				// y starts at -dy so the first y += dy writes row 0; with Ppd 25 the rows fall at
				// 0, 25, 50 and onward.
				float dy = diagram.Ppd, y = -dy;
				var g = e.Graphics;

				if (diagram.Style == DiagramStyle.Polar)
				{	
					g.DrawString(String.Format(fp, phasorFormat, "I1", vm.IhMagnitude, "A", vm.IhAngle), font, brush, 320, y += dy);
					if (vm.Phases > 1) g.DrawString(String.Format(fp, phasorFormat, "I2", vm.IhMagnitude, "A", vm.I2hAngle), font, brush, 320, y += dy);
					if (vm.Phases > 2) g.DrawString(String.Format(fp, phasorFormat, "I3", vm.IhMagnitude, "A", vm.I3hAngle), font, brush, 320, y += dy);
					g.DrawString(String.Format(fp, phasorFormat, "U1", vm.Upe, "V", 0), font, brush, 320, y += dy);
					if (vm.Phases > 1) g.DrawString(String.Format(fp, phasorFormat, "U2", vm.Upe, "V", vm.U2hAngle), font, brush, 320, y += dy);
					if (vm.Phases > 2) g.DrawString(String.Format(fp, phasorFormat, "U3", vm.Upe, "V", 120), font, brush, 320, y += dy);
				}

			}
		}

		void faultDiagram_Paint(object sender, PaintEventArgs e)
		{
			var test = Session.Test;
			var diagram = sender as Diagram;
			diagram["U"].Scale(Math.Max(test.Settings.U1f.Magnitude, Math.Max(test.Settings.U2f.Magnitude, test.Settings.U3f.Magnitude)));
			diagram["I"].Scale(Math.Max(Math.Max(test.Settings.I1f.Magnitude, Math.Max(test.Settings.I2f.Magnitude, test.Settings.I3f.Magnitude)), 0.01));
			diagram["Z"].Scale(test.Settings.Zl.Magnitude);
			if (diagram.Style == DiagramStyle.Polar)
			{
				using (Brush brush = new SolidBrush(diagram.ForeColor))
				using (Pen pen = new Pen(diagram["U"].Color, 3))
				{
					var format = "{0}";
					DrawPhasor(diagram["U"], e.Graphics, format, "U1", diagram.Font, brush, pen, test.Settings.U1f);
					DrawPhasor(diagram["U"], e.Graphics, format, "U2", diagram.Font, brush, pen, test.Settings.U2f);
					DrawPhasor(diagram["U"], e.Graphics, format, "U3", diagram.Font, brush, pen, test.Settings.U3f);
				}
			}
			if (diagram.Style == DiagramStyle.Polar)
			{
				using (Brush brush = new SolidBrush(diagram.ForeColor))
				using (Pen pen = new Pen(diagram["I"].Color, 3))
				{
					var format = "{0}";
					DrawPhasor(diagram["I"], e.Graphics, format, "I1", diagram.Font, brush, pen, test.Settings.I1f);
					DrawPhasor(diagram["I"], e.Graphics, format, "I2", diagram.Font, brush, pen, test.Settings.I2f);
					DrawPhasor(diagram["I"], e.Graphics, format, "I3", diagram.Font, brush, pen, test.Settings.I3f);
				}
			}
			using (Brush textBrush = new SolidBrush(diagram.ForeColor))
			using (Brush brush = new SolidBrush(diagram["Z"].Color))
			using (Pen pen = new Pen(diagram["Z"].Color, 3))
			{
				var format = "{0}";
				var z = test.Settings.Zl;
				diagram["Z"].FillCircle(e.Graphics, brush, z.Real, z.Imaginary);
				// Only "Z" is printed because the format is "{0}"; string.Format ignores the
				// remaining arguments.
				var s = string.Format(format, "Z", z.Magnitude, ComplexElement.ToAngle(z.Phase), "R", z.Real, "X", z.Imaginary);
				diagram["Z"].DrawString(e.Graphics, s, diagram.Font, textBrush, z.Real, z.Imaginary);
				diagram["Z"].DrawCircle(e.Graphics, pen, test.Settings.ZlLimit);
			}
			using (Brush brush = new SolidBrush(diagram.ForeColor))
			using (Font font = new Font(FontFamily.GenericMonospace, 12, FontStyle.Bold))
			{
				float dy = diagram.Ppd, y = -dy;
				var g = e.Graphics;
				if (diagram.Style == DiagramStyle.Polar)
				{
					g.DrawString(String.Format(fp, phasorFormat, "I1", vm.I1fMagnitude, "A", vm.I1fAngle), font, brush, 320, y += dy);
					if (vm.Phases > 1) g.DrawString(String.Format(fp, phasorFormat, "I2", vm.I2fMagnitude, "A", vm.I2fAngle), font, brush, 320, y += dy);
					if (vm.Phases > 2) g.DrawString(String.Format(fp, phasorFormat, "I3", vm.I3fMagnitude, "A", vm.I3fAngle), font, brush, 320, y += dy);
					g.DrawString(String.Format(fp, phasorFormat, "U1", vm.U1fMagnitude, "V", vm.U1fAngle), font, brush, 320, y += dy);
					if (vm.Phases > 1) g.DrawString(String.Format(fp, phasorFormat, "U2", vm.U2fMagnitude, "V", vm.U2fAngle), font, brush, 320, y += dy);
					if (vm.Phases > 2) g.DrawString(String.Format(fp, phasorFormat, "U3", vm.U3fMagnitude, "V", vm.U3fAngle), font, brush, 320, y += dy);
					g.DrawString(String.Format(fp, impedanceFormat, vm.ZlMagnitude, vm.ZlAngle), font, brush, 320, y += dy);
				}
				else
				{
					g.DrawString(String.Format(fp, cartesianFormat, vm.Rl, vm.Xl), font, brush, 320, y += dy);
					g.DrawString(String.Format(fp, polarFormat, vm.ZlMagnitude, vm.ZlAngle), font, brush, 320, y += dy);
				}	
			}
		}

		/// <summary>
		/// Largest |Zl| among points of the given fault type; 0 when the list is empty or none
		/// match.
		/// </summary>
		static double Max(ImpedanceFaultType faultType, BindingList<ImpedancePoint> points)
		{
			double max = 0;
			foreach (var point in points)
			{
				if (point.FaultType == faultType)
				{
					max = Math.Max(point.Zl.Magnitude, max);
				}
			}
			return max;
		}

		void sequenceDiagram_Paint(object sender, PaintEventArgs e)
		{
			// Sequence and pulse diagrams share resultDiagram_Paint and differ only in the result
			// list they plot.
			resultDiagram_Paint(sender as Diagram, e, Session.Test.Results.Sequences);

		}

		void pulseDiagram_Paint(object sender, PaintEventArgs e)
		{
			resultDiagram_Paint(sender as Diagram, e, Session.Test.Results.Pulses);
		}

		/// <summary>
		/// Scales Z to cover both the set Zl and the largest result, e.g. a set |Zl| of 2 and a
		/// point at 3.5 give a scale of 3.5. Draws the set point, then each result of vm.FaultType
		/// as a circle when Trip is null and as a cross otherwise, and finally two text lines with
		/// the set R/X and |Z|/Φ.
		/// </summary>
		void resultDiagram_Paint(Diagram diagram, PaintEventArgs e, BindingList<ImpedancePoint> points)
		{
			var test = Session.Test;
			var max = Max(test.Settings.FaultType, points);
			diagram["Z"].Scale(Math.Max(max, test.Settings.Zl.Magnitude));
			using (Brush textBrush = new SolidBrush(diagram.ForeColor))
			using (Brush brush = new SolidBrush(diagram["Z"].Color))
			using (Pen pen = new Pen(diagram["Z"].Color, 3))
			{
				var format = "{0}";
				var z = test.Settings.Zl;
				diagram["Z"].FillCircle(e.Graphics, brush, z.Real, z.Imaginary);
				var s = string.Format(format, "Z", z.Magnitude, ComplexElement.ToAngle(z.Phase), "R", z.Real, "X", z.Imaginary);
				diagram["Z"].DrawString(e.Graphics, s, diagram.Font, textBrush, z.Real, z.Imaginary);
				foreach (var point in points)
				{
					if (point.FaultType == vm.FaultType)
					{
						if (point.Trip == null)
						{
							diagram["Z"].DrawCircle(e.Graphics, pen, point.Zl.Real, point.Zl.Imaginary);
						}
						else
						{
							diagram["Z"].DrawCross(e.Graphics, pen, point.Zl.Real, point.Zl.Imaginary);
						}
					}
				}
			}
			using (Brush brush = new SolidBrush(diagram.ForeColor))
			using (Font font = new Font(FontFamily.GenericMonospace, 12, FontStyle.Bold))
			{
				float dy = diagram.Ppd, y = -dy;
				var g = e.Graphics;
				g.DrawString(String.Format(fp, cartesianFormat, vm.Rl, vm.Xl), font, brush, 320, y += dy);
				g.DrawString(String.Format(fp, polarFormat, vm.ZlMagnitude, vm.ZlAngle), font, brush, 320, y += dy);

			}
			
		}

		/// <summary>
		/// Each click toggles the clicked diagram between filling the form and its normal size and
		/// place.
		/// </summary>
		void diagram_Click(object sender, EventArgs e)
		{
			var d = sender as Diagram;
			if (d.Dock == DockStyle.Fill)
			{
				d.Dock = DockStyle.None;
			}
			else
			{
				d.Dock = DockStyle.Fill;
			}
		}

		/// <summary>
		/// Shows the four binary inputs in a modal overview; only on OK is the list from
		/// BinaryInput.NewList filled from the panels and assigned as a whole, so Cancel leaves the
		/// settings untouched.
		/// </summary>
		void biButton_Click(object sender, EventArgs e)
		{
			using (var biOverview = new Form_BiOverview())
			{
				FillOverviewPanel(biOverview.biOverviewPanel1, Session.Test.Settings.BinaryInputs[0]);
				FillOverviewPanel(biOverview.biOverviewPanel2, Session.Test.Settings.BinaryInputs[1]);
				FillOverviewPanel(biOverview.biOverviewPanel3, Session.Test.Settings.BinaryInputs[2]);
				FillOverviewPanel(biOverview.biOverviewPanel4, Session.Test.Settings.BinaryInputs[3]);
				if (biOverview.ShowDialog() == DialogResult.OK)
				{
					var a = BinaryInput.NewList();
					ReadOverviewPanel(a[0], biOverview.biOverviewPanel1);
					ReadOverviewPanel(a[1], biOverview.biOverviewPanel2);
					ReadOverviewPanel(a[2], biOverview.biOverviewPanel3);
					ReadOverviewPanel(a[3], biOverview.biOverviewPanel4);
					Session.Test.Settings.BinaryInputs = a;
				}
			}
		}

		void FillOverviewPanel(BiOverviewPanel overview, BinaryInput bi)
		{
			// Only the radio buttons matching the input's current Sense and Change are made
			// visible, and they are checked. Time is shown multiplied by 1000, so 0.02 appears as
			// 20.
			overview.panel1.Enabled = overview.panel2.Enabled = overview.biButton.On = bi.On;
			overview.voltageRadioButton.Visible = overview.voltageRadioButton.Checked = bi.Sense == Sense.VOLTAGE;
			overview.contactRadioButton.Visible = overview.contactRadioButton.Checked = bi.Sense == Sense.CONTACT;
			overview.anyRadioButton.Visible = overview.anyRadioButton.Checked = bi.Change == Change.ANY;
			overview.closeRadioButton.Visible = overview.closeRadioButton.Checked = bi.Change == Change.CLOSE;
			overview.openRadioButton.Visible = overview.openRadioButton.Checked = bi.Change == Change.OPEN;
			overview.Threshold = bi.Threshold;
			overview.Hysteresis = bi.Hysteresis;
			overview.Time = 1000 * bi.Time;
		}

		void ReadOverviewPanel(BinaryInput bi, BiOverviewPanel overview)
		{
			// Sense falls back to CONTACT and Change to ANY when their radio buttons are
			// unchecked; Time is divided by 1000, the inverse of FillOverviewPanel, so 20 becomes
			// 0.02 again.
			bi.On = overview.biButton.On;
			bi.Sense = overview.voltageRadioButton.Checked ? Sense.VOLTAGE : Sense.CONTACT;
			bi.Change = overview.openRadioButton.Checked ? Change.OPEN : 
						overview.closeRadioButton.Checked ? Change.CLOSE : Change.ANY;
			bi.Threshold = overview.Threshold;
			bi.Hysteresis = overview.Hysteresis;
			bi.Time = overview.Time / 1000;
		}

		/// <summary>
		/// Shared by deleteButton and newButton. A clean test is replaced at once, a dirty one only
		/// after confirmation; the new test gets a clone of the current settings, so only results
		/// are dropped.
		/// </summary>
		void deleteOrNewButton_Click(object sender, EventArgs e)
		{
			if (!Session.Test.Dirty || ConfirmDataLoss(Translate.T("aRE YOU SURE YOU WANT TO DELETE ALL RESULTS IN THIS INSTRUMENT?")))
			{
				Session.Test = new ImpedanceTest(Session.Test.Settings.Clone() as ImpedanceSettings);				
			}
		}

		/// <summary>
		/// No is the default button, so only an explicit Yes returns true.
		/// </summary>
		static bool ConfirmDataLoss(string text)
		{
			var result = Form_Message.Show(text, Translate.T("wARNING"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
																			MessageBoxDefaultButton.Button2);
			return result == DialogResult.Yes;
		}

		/// <summary>
		/// Picks the picture with or without U4 from the Uref flag of the rejected test.
		/// </summary>
		public static void ShowGeneratorConfigurationMismatch(bool uref)
		{
			var image = uref ? Images.Voltage_normal_U4_600x200 : Images.Voltage_normal_600x200;
			Form_Image.Show(Translate.T("sELECTED TEST HAS DIFFERENT CONFIGURATION FOR GENERATORS. pLEASE RECONFIGURE ACCORDING TO PICTURE BEFORE LOADING THIS TEST."), image);
		}

		static void ShowValidGeneratorOptions()
		{
			Form_Image.Show(Translate.T("pLEASE RECONFIGURE GENERATORS AND CONNECTIONS ACCORDING TO FOLLOWING VALID OPTIONS FOR THIS INSTRUMENT"),
				Images.SVERKER_900_Display_01_620x340);
		}

		/// <summary>
		/// Forces full-screen bounds before base.OnLoad; a session reporting not Valid shows the
		/// allowed generator setups and closes the form at once. After the parameterless
		/// constructor alone, Session is null and the check is skipped.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			Bounds = new Rectangle(0, 0, 640, 480);
			base.OnLoad(e);
			if (Session != null && !Session.Valid)
			{
				ShowValidGeneratorOptions();
				Close();
			}
		}

		/// <summary>
		/// Opens expert settings on a clone of the current settings, in the style of the active
		/// mode (pulse, sequence, otherwise fault) and read-only if the test is. On OK with a
		/// writable test, a dirty test needs confirmation; then a new test built from a clone of
		/// the dialog's settings is installed and marked dirty.
		/// </summary>
		void settingsButton_Click(object sender, EventArgs e)
		{
			var style = pulseRadioButton.Checked ? Form_ExpertStyle2.Pulse :
						sequenceRadioButton.Checked ? Form_ExpertStyle2.Sequence : Form_ExpertStyle2.Fault;
			var settings = Session != null ? Session.Test.Settings.Clone() as ImpedanceSettings : null;
			using (var dlg = new Form_Expert2(style, settings))
			{
				dlg.ReadOnly = Session.Test.ReadOnly;
				dlg.ShowDialog();
				if (dlg.DialogResult == DialogResult.OK && Session != null && !Session.Test.ReadOnly)
				{
					if (!Session.Test.Dirty || ConfirmDataLoss(Translate.T("aLL UNSAVED RESULTS WILL BE LOST BEFORE APPLYING NEW SETTINGS. dO YOU WANT TO CONTINUE?")))
					{
						Session.Test = new ImpedanceTest(dlg.Settings.Clone() as ImpedanceSettings);
						Session.Test.Dirty = true;
					}
				}
			}
		}

		/// <summary>
		/// Runs on every radio change and recomputes all visibility from the four Checked states:
		/// faultPanel shows in every mode except prefault, prefault panels and diagram only in
		/// prefault, and each other diagram, list and delete button only in its own mode.
		/// debugPanel is kept above the stacked panels.
		/// </summary>
		void stateRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			faultPanel.Visible = !prefaultRadioButton.Checked;
			prefaultPanel.Visible = prefaultRadioButton.Checked;
			prefaultGeneratorPanel.Visible = prefaultDiagram.Visible = prefaultRadioButton.Checked;
			faultGeneratorPanel.Visible = faultDiagram.Visible = faultRadioButton.Checked;
			debugPanel.BringToFront();
			deleteSequencesButton.Visible = sequencePointListView.Visible = sequenceDiagram.Visible = sequenceRadioButton.Checked;
			deletePulsesButton.Visible = pulsePointListView.Visible = pulseDiagram.Visible = pulseRadioButton.Checked;
			// Returns focus to the last impedance box after switching.
			focused.Focus();
		}

		/// <summary>
		/// Overwrites static name tables of ImpedanceViewModel, shared by every instance, with
		/// translations and sets this form's labels and texts; it runs before the view model is
		/// created.
		/// </summary>
		void Localize()
		{
			ImpedanceViewModel.faultTypeNames1[0] = Translate.T("l1e");
			ImpedanceViewModel.faultTypeNames2[0] = Translate.T("l1e");
			ImpedanceViewModel.faultTypeNames2[1] = Translate.T("l2e");
			ImpedanceViewModel.faultTypeNames2[2] = Translate.T("l1l2");
			ImpedanceViewModel.faultTypeNames3[0] = Translate.T("l1e");
			ImpedanceViewModel.faultTypeNames3[1] = Translate.T("l2e");
			ImpedanceViewModel.faultTypeNames3[2] = Translate.T("l3e");
			ImpedanceViewModel.faultTypeNames3[3] = Translate.T("l1l2");
			ImpedanceViewModel.faultTypeNames3[4] = Translate.T("l2l3");
			ImpedanceViewModel.faultTypeNames3[5] = Translate.T("l3l1");
			ImpedanceViewModel.faultTypeNames3[6] = Translate.T("");
			ImpedanceViewModel.networkNames[0] = Translate.T("1 pHASE");
			ImpedanceViewModel.networkNames[1] = Translate.T("2 pHASE");
			ImpedanceViewModel.networkNames[2] = Translate.T("3 pHASE");
			umaxLabel.Text = Translate.T("uMAX");
			imaxLabel.Text = Translate.T("iMAX");
			ImpedanceViewModel.gcModeNames[0] = Translate.T("knmAG, knaNG");
			ImpedanceViewModel.gcModeNames[1] = Translate.T("");
			primaryLabel.Text = Translate.T("sETTINGS IN pRIMARY");
			secondaryLabel.Text = Translate.T("sETTINGS IN sECONDARY");
			ImpedanceViewModel.testMethodNames[0] = Translate.T("cONST cURRENT");
			ImpedanceViewModel.testMethodNames[1] = Translate.T("cONST vOLTAGE");
			ImpedanceViewModel.testMethodNames[2] = Translate.T("cONST sOURCE z");
			dcOutText = Translate.T("dc OUT") + " (V)";
			acOutText = Translate.T("ac OUT") + " (V)";
			deleteText = Translate.T("aRE YOU SURE YOU WANT TO DELETE RESULTS IN THIS TABLE?");
		}
		/// <summary>
		/// Keypad titles for the supply dialog; Localize replaces both with translated text.
		/// </summary>
		private static string dcOutText = "dc OUT (V)";
		private static string acOutText = "ac OUT (V)";

		/// <summary>
		/// Edits supply voltage (0.1 resolution, up to 300) and on/off in a keypad whose handlers
		/// push each change to vm while the dialog is open. They are attached before the starting
		/// values are set, so loading vm's own values can call back into vm with the same values.
		/// After the dialog closes the value is written again whichever button was pressed.
		/// </summary>
		void supplyButton_Click(object sender, EventArgs e)
		{
			using (Form_NumericalKeypad form = new Form_NumericalKeypad())
			{
				form.onCheckBox.Visible = true;
				form.Resolution = 0.1;
				form.Precision = 3;
				form.Maximum = 300;
				form.Text = Application_Impedance.SupplyDCVoltage ? dcOutText : acOutText;
				form.onCheckBox.CheckedChanged += delegate { vm.SupplyOn = form.onCheckBox.Checked; };
				form.ValueChanged += delegate { vm.SupplyVoltage = form.Value; };
				form.onCheckBox.Checked = vm.SupplyOn;
				form.Value = vm.SupplyVoltage;
				form.ShowDialog();
				vm.SupplyVoltage = form.Value;
				supplyButton.Refresh();
			}
		}

		private void pulsePointListView_ListChanged(object sender, EventArgs e)
		{
			// Same rule as updateDeleteButtons, applied when the pulse list's checks change.
			if (pulsePointListView.CheckedItems > 0 && vm.StoppedAndValidAndNotReadOnly)
				deletePulsesButton.Enabled = true;
			else
				deletePulsesButton.Enabled = false;
		}

		private void sequencePointListView_ListChanged(object sender, EventArgs e)
		{
			// Same rule as updateDeleteButtons, applied when the sequence list's checks change.
			if (sequencePointListView.CheckedItems > 0 && vm.StoppedAndValidAndNotReadOnly)
				deleteSequencesButton.Enabled = true;
			else
				deleteSequencesButton.Enabled = false;
		}
	}
}
