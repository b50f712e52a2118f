/*
 * Builds a borderless, top-most dialog for editing impedance test settings: the test method and
 * its fault quantity, fault timing, ground compensation and transformer ratios. The three
 * constructors chain in order: the parameterless one creates the controls, stacks alternative
 * controls at shared positions and ties visibility to the less/more buttons; the style constructor
 * hides timing rows; the settings constructor wraps the settings in a view model and binds every
 * box to it. Combo boxes are updated by handlers stored in the Pusher under view model property
 * names. OK and Cancel set DialogResult and close.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Languages;
using SuperSverker.hmi.controls;
using SuperSverker.logic.Sessions;

namespace SuperSverker.hmi.applications
{
	public class Form_Expert2 : Form
	{
		private Pusher p = new Pusher();
		/// <summary>
		/// Assigned only by the settings constructor, so it is null when either of the other
		/// constructors is used.
		/// </summary>
		public readonly ImpedanceSettings Settings;
		/// <summary>
		/// Stays null when no settings, or null settings, are passed, and then no control is bound
		/// to a view model.
		/// </summary>
		private ImpedanceViewModel vm;

		private IContainer components;
		private Panel topPanel;
		private Panel middlePanel;
		private Panel bottomPanel;
		private ImageButton okButton;
		private ImageButton cancelButton;
		private ImageButton lessButton;
		private ImageButton moreButton;
		private NumericBox ifBox;
		private Label label2;
		private Label label1;
		private Panel testMethodPanel;
		private NumericBox zsBox;
		private NumericBox ufBox;
		private Label label3;
		private Panel timerPanel;
		private Label zeroVoltageLabel;
		private Label label5;
		private NumericBox postFaultBox;
		private NumericBox offDelayBox;
		private Label label6;
		private NumericBox maxFaultBox;
		private NumericBox prefaultBox;
		private Label postFaultLabel;
		private Label offDelayLabel;
		private Panel morePanel;
		private Label label9;
		private Label label10;
		private NumericBox kAngleBox;
		private NumericBox kMagnitudeBox;
		private NumericBox ctSecondaryBox;
		private NumericBox ctPrimaryBox;
		private NumericBox vtSecondaryBox;
		private NumericBox vtPrimaryBox;
		private Label label13;
		private Label label12;
		private Label label14;
		private Label label11;
		private Label label15;
		private ImageButton primaryRadioButton;
		private ImageButton secondaryRadioButton;
		private Panel primaryPanel;
		private NumericBox kxBox;
		private NumericBox krBox;
		private ImageComboBox testMethodComboBox;
		private ImageComboBox gcComboBox;
		private Label testMethodLabel;
		private GroupBox groupBox1;
		private Panel panel1;
		private NumericBox zeroVoltageBox;

		public Form_Expert2()
		{
			this.InitializeComponent();
			// The If, Uf and Zs boxes share one spot; their Visible bindings to
			// TestMethodIsIf/IsUf/IsZs in the settings constructor pick which one appears.
			this.zsBox.Location = this.ufBox.Location = this.ifBox.Location;
			// Both panels fill the middle panel, so only one may show at a time; lessButton shows
			// the timers and moreButton shows the extra settings.
			this.timerPanel.Dock = this.morePanel.Dock = DockStyle.Fill;
			// Kr/Kx sit on top of the magnitude/angle pair; the GCModeIsSiemens and
			// GCModeIsClassic bindings choose which pair shows.
			this.krBox.Location = this.kMagnitudeBox.Location;
			this.kxBox.Location = this.kAngleBox.Location;
			// In less mode the label shows the combo's selected text in the combo's place, so the
			// method is shown but cannot be chosen; in more mode the combo itself shows.
			this.testMethodLabel.Location = this.testMethodComboBox.Location;
			// Each label spans 110 pixels behind one of the two top buttons and is visible only
			// while that button is checked.
			this.label1.BackColor = (this.label2.BackColor = this.middlePanel.BackColor);
			this.label1.DataBindings.Add("Visible", this.lessButton, "Checked");
			this.label2.DataBindings.Add("Visible", this.moreButton, "Checked");
			this.testMethodComboBox.DataBindings.Add("Visible", this.moreButton, "Checked");
			this.morePanel.DataBindings.Add("Visible", this.moreButton, "Checked");
			this.primaryPanel.DataBindings.Add("Visible", this.primaryRadioButton, "Checked");
			this.testMethodLabel.DataBindings.Add("Text", this.testMethodComboBox, "SelectedString");
			this.testMethodLabel.DataBindings.Add("Visible", this.lessButton, "Checked");
			Localize();
		}

		private void Localize()
		{
			this.postFaultLabel.Text = Translate.T("pOST fAULT");
			this.offDelayLabel.Text = Translate.T("oFF dELAY");
			this.postFaultBox.Legend = Translate.T("pOST fAULT") + " (s)";
			this.offDelayBox.Legend = Translate.T("oFF dELAY") + " (ms)";
			this.label6.Text = Translate.T("mAXIMUM fAULT");
			this.maxFaultBox.Legend = Translate.T("mAXIMUM fAULT") + " (s)";
			this.prefaultBox.Legend = Translate.T("pREFAULT") + " (ms)";
			this.label5.Text = Translate.T("pREFAULT");
			this.zeroVoltageLabel.Text = Translate.T("pOST fAULT (u=0, i=0)");
			this.label12.Text = Translate.T("vt rATIO");
			this.label13.Text = Translate.T("ct rATIO");
			this.vtPrimaryBox.Legend = Translate.T("vt") + "' (kV)";
			this.ctPrimaryBox.Legend = Translate.T("ct") + "' (A)";
			this.ctSecondaryBox.Legend = Translate.T("ct") + "'' (A)";
			this.vtSecondaryBox.Legend = Translate.T("vt") + "'' (V)";
			this.kxBox.Legend = Translate.T("kX");
			this.krBox.Legend = Translate.T("kR");
			this.secondaryRadioButton.Text = Translate.T("sECONDARY");
			this.primaryRadioButton.Text = Translate.T("pRIMARY");
			this.label10.Text = Translate.T("sETTINGS iN") + ":";
			this.kAngleBox.Legend = Translate.T("knaNG") + " (°)";
			this.kMagnitudeBox.Legend = Translate.T("");
			this.label9.Text = Translate.T("gROUND cOMPENSATION");
			this.zsBox.Legend = Translate.T("zS") + " (Ω)";
			this.ufBox.Legend = Translate.T("uF") + " (V)";
			this.ifBox.Legend = Translate.T("iF") + " (A)";
			this.label3.Text = Translate.T("tEST mETHOD");
			this.zeroVoltageBox.Legend = Translate.T("zERO vOLTAGE") + " (s)";
			this.postFaultLabel.Text = Translate.T("pOST fAULT (u=uN i=0)");
		}

		/// <summary>
		/// Distance style hides the timer panel without binding it, so it stays hidden in both
		/// modes; the other styles show it in less mode only.
		/// </summary>
		public Form_Expert2(Form_ExpertStyle2 style)
            : this()
		{
			if (style == Form_ExpertStyle2.Distance)
			{
				this.timerPanel.Visible = false;
			}
			else
			{
				this.timerPanel.DataBindings.Add("Visible", this.lessButton, "Checked");
			}
			if (style == Form_ExpertStyle2.Pulse)
			{
				// Pulse style keeps only the maximum fault row visible.
				this.label5.Visible = (this.prefaultBox.Visible = (this.offDelayLabel.Visible = (this.offDelayBox.Visible = (this.postFaultLabel.Visible = (this.postFaultBox.Visible = (this.zeroVoltageLabel.Visible = this.zeroVoltageBox.Visible = false))))));
			}
		}

		/// <summary>
		/// Write-only; it disables the three editing panels, while the less/more buttons and
		/// OK/Cancel stay usable.
		/// </summary>
		public bool ReadOnly
		{
			set
			{
				this.timerPanel.Enabled = (this.morePanel.Enabled = (this.testMethodPanel.Enabled = !value));
			}
		}

		/// <summary>
		/// Null settings return early, so the boxes keep their designer values and nothing is
		/// bound.
		/// </summary>
		public Form_Expert2(Form_ExpertStyle2 style, ImpedanceSettings settings)
            : this(style)
		{
			this.Settings = settings;
			if (this.Settings == null)
			{
				return;
			}
			this.vm = new ImpedanceViewModel(settings);
			// Handlers are added under property names, so the combo data source and index can be
			// set when those names are pushed.
			this.p["TestMethodNames"] = (PropertyChangedEventHandler)Delegate.Combine(this.p["TestMethodNames"], new PropertyChangedEventHandler(delegate(object sender, PropertyChangedEventArgs e)
			{
				this.testMethodComboBox.DataSource = this.vm.TestMethodNames;
			}));
			this.p["TestMethodIndex"] = (PropertyChangedEventHandler)Delegate.Combine(this.p["TestMethodIndex"], new PropertyChangedEventHandler(delegate(object sender, PropertyChangedEventArgs e)
			{
				this.testMethodComboBox.SelectedIndex = this.vm.TestMethodIndex;
			}));
			// Writes user choices back to the view model, giving the combo a two-way link by hand.
			this.testMethodComboBox.SelectedIndexChanged += delegate(object sender, EventArgs e)
			{
				this.vm.TestMethodIndex = this.testMethodComboBox.SelectedIndex;
			};
			// OnPropertyChanged writes each edit to the view model at once, not when the box loses
			// focus or validates.
			this.ifBox.DataBindings.Add("Value", this.vm, "If", false, DataSourceUpdateMode.OnPropertyChanged);
			this.ifBox.DataBindings.Add("Visible", this.vm, "TestMethodIsIf");
			this.ufBox.DataBindings.Add("Value", this.vm, "Uf", false, DataSourceUpdateMode.OnPropertyChanged);
			this.ufBox.DataBindings.Add("Visible", this.vm, "TestMethodIsUf");
			this.zsBox.DataBindings.Add("Value", this.vm, "Zs", false, DataSourceUpdateMode.OnPropertyChanged);
			this.zsBox.DataBindings.Add("Visible", this.vm, "TestMethodIsZs");
			this.prefaultBox.DataBindings.Add("Value", this.vm, "PrefaultTime", false, DataSourceUpdateMode.OnPropertyChanged);
			this.maxFaultBox.DataBindings.Add("Value", this.vm, "MaxTime", false, DataSourceUpdateMode.OnPropertyChanged);
			this.offDelayBox.DataBindings.Add("Value", this.vm, "OffDelay", false, DataSourceUpdateMode.OnPropertyChanged);
			this.zeroVoltageBox.DataBindings.Add("Value", this.vm, "ZeroVoltage", false, DataSourceUpdateMode.OnPropertyChanged);
			this.postFaultBox.DataBindings.Add("Value", this.vm, "PostFault", false, DataSourceUpdateMode.OnPropertyChanged);
			this.p["GCModes"] = (PropertyChangedEventHandler)Delegate.Combine(this.p["GCModes"], new PropertyChangedEventHandler(delegate(object sender, PropertyChangedEventArgs e)
			{
				this.gcComboBox.DataSource = this.vm.GCModeNames;
			}));
			this.p["GCModeIndex"] = (PropertyChangedEventHandler)Delegate.Combine(this.p["GCModeIndex"], new PropertyChangedEventHandler(delegate(object sender, PropertyChangedEventArgs e)
			{
				this.gcComboBox.SelectedIndex = this.vm.GCModeIndex;
			}));
			this.gcComboBox.SelectedIndexChanged += delegate(object sender, EventArgs e)
			{
				this.vm.GCModeIndex = this.gcComboBox.SelectedIndex;
			};
			this.kMagnitudeBox.DataBindings.Add("Value", this.vm, "KMagnitude", false, DataSourceUpdateMode.OnPropertyChanged);
			this.kMagnitudeBox.DataBindings.Add("Visible", this.vm, "GCModeIsClassic");
			this.kAngleBox.DataBindings.Add("Value", this.vm, "KAngle", false, DataSourceUpdateMode.OnPropertyChanged);
			this.kAngleBox.DataBindings.Add("Visible", this.vm, "GCModeIsClassic");
			this.krBox.DataBindings.Add("Value", this.vm, "Kr", false, DataSourceUpdateMode.OnPropertyChanged);
			this.krBox.DataBindings.Add("Visible", this.vm, "GCModeIsSiemens");
			this.kxBox.DataBindings.Add("Value", this.vm, "Kx", false, DataSourceUpdateMode.OnPropertyChanged);
			this.kxBox.DataBindings.Add("Visible", this.vm, "GCModeIsSiemens");
			this.vtPrimaryBox.DataBindings.Add("Value", this.vm, "VTPrimary", false, DataSourceUpdateMode.OnPropertyChanged);
			this.vtSecondaryBox.DataBindings.Add("Value", this.vm, "VTSecondary", false, DataSourceUpdateMode.OnPropertyChanged);
			this.ctPrimaryBox.DataBindings.Add("Value", this.vm, "CTPrimary", false, DataSourceUpdateMode.OnPropertyChanged);
			this.ctSecondaryBox.DataBindings.Add("Value", this.vm, "CTSecondary", false, DataSourceUpdateMode.OnPropertyChanged);
			// Checked maps to Ratios; primaryPanel's visibility is bound to this button, so the
			// ratio boxes show only while Ratios is true.
			this.primaryRadioButton.DataBindings.Add("Checked", this.vm, "Ratios", false, DataSourceUpdateMode.OnPropertyChanged);
			// Subscribed only after every handler is registered.
			this.vm.PropertyChanged += new PropertyChangedEventHandler(this.p.Push);
			// A null property name is the usual PropertyChanged sign that all properties changed;
			// raising it once here lets the combo boxes get their lists and indices without
			// waiting for a view model change.
			this.p.Push(this.vm, new PropertyChangedEventArgs(null));
		}

		/// <summary>
		/// Fixes position and size before base.OnLoad, so Load handlers already see the final
		/// bounds.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.Bounds = new Rectangle(100, 30, 440, 420);
			base.OnLoad(e);
		}

		/// <summary>
		/// DialogResult is set before Close, so the caller of ShowDialog receives OK; edits are
		/// already in the view model because the bindings write on every change.
		/// </summary>
		private void okButton_Click(object sender, EventArgs e)
		{
			base.DialogResult = DialogResult.OK;
			base.Close();
		}

		/// <summary>
		/// Sets Cancel for the caller; this method does not roll back values that the bindings have
		/// already written.
		/// </summary>
		private void cancelButton_Click(object sender, EventArgs e)
		{
			base.DialogResult = DialogResult.Cancel;
			base.Close();
		}

		/// <summary>
		/// Releases designer components only when disposing explicitly, then defers to the base
		/// form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates and places every control with layout suspended, then resumes without forcing a
		/// layout pass. Minimum, Maximum and Resolution set each box's allowed range and step, for
		/// example offDelayBox 0 to 10000 ms in steps of 1. Initial Values such as ifBox 1 A are
		/// only defaults, which the settings constructor's bindings replace with view model values.
		/// Several controls share locations here or are moved in the constructor, so this layout
		/// alone does not show what is visible.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBox1 = new GroupBox();
			this.panel1 = new Panel();
			this.topPanel = new Panel();
			this.moreButton = new ImageButton();
			this.lessButton = new ImageButton();
			this.label1 = new Label();
			this.label2 = new Label();
			this.middlePanel = new Panel();
			this.timerPanel = new Panel();
			this.zeroVoltageBox = new NumericBox();
			this.postFaultLabel = new Label();
			this.offDelayLabel = new Label();
			this.postFaultBox = new NumericBox();
			this.offDelayBox = new NumericBox();
			this.label6 = new Label();
			this.maxFaultBox = new NumericBox();
			this.prefaultBox = new NumericBox();
			this.label5 = new Label();
			this.zeroVoltageLabel = new Label();
			this.morePanel = new Panel();
			this.gcComboBox = new ImageComboBox();
			this.primaryPanel = new Panel();
			this.label12 = new Label();
			this.label13 = new Label();
			this.vtPrimaryBox = new NumericBox();
			this.ctPrimaryBox = new NumericBox();
			this.ctSecondaryBox = new NumericBox();
			this.label15 = new Label();
			this.vtSecondaryBox = new NumericBox();
			this.label14 = new Label();
			this.kxBox = new NumericBox();
			this.krBox = new NumericBox();
			this.secondaryRadioButton = new ImageButton();
			this.primaryRadioButton = new ImageButton();
			this.label10 = new Label();
			this.kAngleBox = new NumericBox();
			this.kMagnitudeBox = new NumericBox();
			this.label9 = new Label();
			this.label11 = new Label();
			this.bottomPanel = new Panel();
			this.cancelButton = new ImageButton();
			this.okButton = new ImageButton();
			this.testMethodPanel = new Panel();
			this.testMethodLabel = new Label();
			this.testMethodComboBox = new ImageComboBox();
			this.zsBox = new NumericBox();
			this.ufBox = new NumericBox();
			this.ifBox = new NumericBox();
			this.label3 = new Label();
			this.groupBox1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.topPanel.SuspendLayout();
			this.middlePanel.SuspendLayout();
			this.timerPanel.SuspendLayout();
			this.morePanel.SuspendLayout();
			this.primaryPanel.SuspendLayout();
			this.bottomPanel.SuspendLayout();
			this.testMethodPanel.SuspendLayout();
			base.SuspendLayout();
			// groupBox1
			this.groupBox1.Controls.Add(this.panel1);
			this.groupBox1.Dock = DockStyle.Fill;
			this.groupBox1.Location = new Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new Size(442, 422);
			this.groupBox1.TabIndex = 0;
			// panel1
			this.panel1.Controls.Add(this.topPanel);
			this.panel1.Controls.Add(this.middlePanel);
			this.panel1.Location = new Point(1, 1);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(438, 418);
			// topPanel
			this.topPanel.BackColor = SystemColors.ControlDark;
			this.topPanel.Controls.Add(this.moreButton);
			this.topPanel.Controls.Add(this.lessButton);
			this.topPanel.Controls.Add(this.label1);
			this.topPanel.Controls.Add(this.label2);
			this.topPanel.Location = new Point(0, 0);
			this.topPanel.Name = "topPanel";
			this.topPanel.Size = new Size(440, 110);
			// moreButton
			this.moreButton.Checked = false;
			this.moreButton.CheckState = CheckState.Unchecked;
			this.moreButton.ForeColor = Color.White;
			this.moreButton.ImageName = "System_Config_84x86";
			this.moreButton.Location = new Point(233, 12);
			this.moreButton.Name = "moreButton";
			this.moreButton.Size = new Size(84, 86);
			this.moreButton.Style = ImageButtonStyle.RadioButton;
			this.moreButton.TabIndex = 1;
			// lessButton
			this.lessButton.Checked = true;
			this.lessButton.CheckState = CheckState.Checked;
			this.lessButton.ForeColor = Color.White;
			this.lessButton.ImageName = "Config_84x86";
			this.lessButton.Location = new Point(123, 12);
			this.lessButton.Name = "lessButton";
			this.lessButton.Size = new Size(84, 86);
			this.lessButton.Style = ImageButtonStyle.RadioButton;
			this.lessButton.TabIndex = 0;
			// label1
			this.label1.Location = new Point(110, 0);
			this.label1.Name = "label1";
			this.label1.Size = new Size(110, 110);
			// label2
			this.label2.Location = new Point(220, 0);
			this.label2.Name = "label2";
			this.label2.Size = new Size(110, 110);
			// middlePanel
			this.middlePanel.Controls.Add(this.timerPanel);
			this.middlePanel.Controls.Add(this.morePanel);
			this.middlePanel.Controls.Add(this.bottomPanel);
			this.middlePanel.Controls.Add(this.testMethodPanel);
			this.middlePanel.Location = new Point(0, 110);
			this.middlePanel.Name = "middlePanel";
			this.middlePanel.Size = new Size(440, 310);
			// timerPanel
			this.timerPanel.Controls.Add(this.zeroVoltageBox);
			this.timerPanel.Controls.Add(this.postFaultLabel);
			this.timerPanel.Controls.Add(this.offDelayLabel);
			this.timerPanel.Controls.Add(this.postFaultBox);
			this.timerPanel.Controls.Add(this.offDelayBox);
			this.timerPanel.Controls.Add(this.label6);
			this.timerPanel.Controls.Add(this.maxFaultBox);
			this.timerPanel.Controls.Add(this.prefaultBox);
			this.timerPanel.Controls.Add(this.label5);
			this.timerPanel.Controls.Add(this.zeroVoltageLabel);
			this.timerPanel.Location = new Point(17, 88);
			this.timerPanel.Name = "timerPanel";
			this.timerPanel.Size = new Size(400, 205);
			// zeroVoltageBox
			this.zeroVoltageBox.Active = false;
			this.zeroVoltageBox.Angular = false;
			this.zeroVoltageBox.BackColor = Color.White;
			this.zeroVoltageBox.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.zeroVoltageBox.Format = "{0} s";
			this.zeroVoltageBox.Legend = "pOST fAULT (S)";
			this.zeroVoltageBox.Location = new Point(273, 111);
			this.zeroVoltageBox.Maximum = 2100d;
			this.zeroVoltageBox.Minimum = 0d;
			this.zeroVoltageBox.Name = "zeroVoltageBox";
			this.zeroVoltageBox.Precision = 4;
			this.zeroVoltageBox.Resolution = 0.001;
			this.zeroVoltageBox.Size = new Size(100, 32);
			this.zeroVoltageBox.TabIndex = 12;
			this.zeroVoltageBox.Text = "2.000 s";
			this.zeroVoltageBox.Value = 2d;
			// postFaultLabel
			this.postFaultLabel.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.postFaultLabel.Location = new Point(3, 146);
			this.postFaultLabel.Name = "postFaultLabel";
			this.postFaultLabel.Size = new Size(264, 32);
			this.postFaultLabel.Text = "pOST fAULT (u=uN i=0)";
			// offDelayLabel
			this.offDelayLabel.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.offDelayLabel.Location = new Point(3, 76);
			this.offDelayLabel.Name = "offDelayLabel";
			this.offDelayLabel.Size = new Size(264, 32);
			this.offDelayLabel.Text = "oFF dELAY";
			// postFaultBox
			this.postFaultBox.Active = false;
			this.postFaultBox.Angular = false;
			this.postFaultBox.BackColor = Color.White;
			this.postFaultBox.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.postFaultBox.Format = "{0} s";
			this.postFaultBox.Legend = "pOST fAULT (S)";
			this.postFaultBox.Location = new Point(273, 146);
			this.postFaultBox.Maximum = 2100d;
			this.postFaultBox.Minimum = 0d;
			this.postFaultBox.Name = "postFaultBox";
			this.postFaultBox.Precision = 4;
			this.postFaultBox.Resolution = 0.001;
			this.postFaultBox.Size = new Size(100, 32);
			this.postFaultBox.TabIndex = 8;
			this.postFaultBox.Text = "2.000 s";
			this.postFaultBox.Value = 2d;
			// offDelayBox
			this.offDelayBox.Active = false;
			this.offDelayBox.Angular = false;
			this.offDelayBox.BackColor = Color.White;
			this.offDelayBox.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.offDelayBox.Format = "{0} ms";
			this.offDelayBox.Legend = "oFF dELAY (MS)";
			this.offDelayBox.Location = new Point(273, 76);
			this.offDelayBox.Maximum = 10000d;
			this.offDelayBox.Minimum = 0d;
			this.offDelayBox.Name = "offDelayBox";
			this.offDelayBox.Precision = 4;
			this.offDelayBox.Resolution = 1d;
			this.offDelayBox.Size = new Size(100, 32);
			this.offDelayBox.TabIndex = 7;
			this.offDelayBox.Text = "200 ms";
			this.offDelayBox.Value = 200d;
			// label6
			this.label6.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.label6.Location = new Point(3, 41);
			this.label6.Name = "label6";
			this.label6.Size = new Size(264, 32);
			this.label6.Text = "mAXIMUM fAULT";
			// maxFaultBox
			this.maxFaultBox.Active = false;
			this.maxFaultBox.Angular = false;
			this.maxFaultBox.BackColor = Color.White;
			this.maxFaultBox.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.maxFaultBox.Format = "{0} s";
			this.maxFaultBox.Legend = "mAXIMUM fAULT (S)";
			this.maxFaultBox.Location = new Point(273, 41);
			this.maxFaultBox.Maximum = 2100d;
			this.maxFaultBox.Minimum = 0d;
			this.maxFaultBox.Name = "maxFaultBox";
			this.maxFaultBox.Precision = 4;
			this.maxFaultBox.Resolution = 0.001;
			this.maxFaultBox.Size = new Size(100, 32);
			this.maxFaultBox.TabIndex = 4;
			this.maxFaultBox.Text = "2.000 s";
			this.maxFaultBox.Value = 2d;
			// prefaultBox
			this.prefaultBox.Active = false;
			this.prefaultBox.Angular = false;
			this.prefaultBox.BackColor = Color.White;
			this.prefaultBox.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.prefaultBox.Format = "{0} ms";
			this.prefaultBox.Legend = "pREFAULT (MS)";
			this.prefaultBox.Location = new Point(273, 6);
			this.prefaultBox.Maximum = 10000d;
			this.prefaultBox.Minimum = 0d;
			this.prefaultBox.Name = "prefaultBox";
			this.prefaultBox.Precision = 4;
			this.prefaultBox.Resolution = 1d;
			this.prefaultBox.Size = new Size(100, 32);
			this.prefaultBox.TabIndex = 3;
			this.prefaultBox.Text = "200 ms";
			this.prefaultBox.Value = 200d;
			// label5
			this.label5.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.label5.Location = new Point(3, 6);
			this.label5.Name = "label5";
			this.label5.Size = new Size(264, 32);
			this.label5.Text = "pREFAULT";
			// zeroVoltageLabel
			this.zeroVoltageLabel.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.zeroVoltageLabel.Location = new Point(3, 111);
			this.zeroVoltageLabel.Name = "zeroVoltageLabel";
			this.zeroVoltageLabel.Size = new Size(264, 32);
			this.zeroVoltageLabel.Text = "pOST fAULT (u=0, i=0)";
			// morePanel
			this.morePanel.Controls.Add(this.gcComboBox);
			this.morePanel.Controls.Add(this.primaryPanel);
			this.morePanel.Controls.Add(this.kxBox);
			this.morePanel.Controls.Add(this.krBox);
			this.morePanel.Controls.Add(this.secondaryRadioButton);
			this.morePanel.Controls.Add(this.primaryRadioButton);
			this.morePanel.Controls.Add(this.label10);
			this.morePanel.Controls.Add(this.kAngleBox);
			this.morePanel.Controls.Add(this.kMagnitudeBox);
			this.morePanel.Controls.Add(this.label9);
			this.morePanel.Controls.Add(this.label11);
			this.morePanel.Dock = DockStyle.Fill;
			this.morePanel.Location = new Point(0, 67);
			this.morePanel.Name = "morePanel";
			this.morePanel.Size = new Size(440, 187);
			// gcComboBox
			this.gcComboBox.DataSource = null;
			this.gcComboBox.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.gcComboBox.ForeColor = Color.White;
			this.gcComboBox.ImageName = "Blank_214x32";
			this.gcComboBox.Location = new Point(3, 35);
			this.gcComboBox.Name = "gcComboBox";
			this.gcComboBox.SelectedIndex = -1;
			this.gcComboBox.Size = new Size(214, 32);
			this.gcComboBox.TabIndex = 7;
			this.gcComboBox.Text = "imageComboBox2";
			// primaryPanel
			this.primaryPanel.Controls.Add(this.label12);
			this.primaryPanel.Controls.Add(this.label13);
			this.primaryPanel.Controls.Add(this.vtPrimaryBox);
			this.primaryPanel.Controls.Add(this.ctPrimaryBox);
			this.primaryPanel.Controls.Add(this.ctSecondaryBox);
			this.primaryPanel.Controls.Add(this.label15);
			this.primaryPanel.Controls.Add(this.vtSecondaryBox);
			this.primaryPanel.Controls.Add(this.label14);
			this.primaryPanel.Location = new Point(0, 116);
			this.primaryPanel.Name = "primaryPanel";
			this.primaryPanel.Size = new Size(440, 70);
			// label12
			this.label12.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.label12.Location = new Point(0, 0);
			this.label12.Name = "label12";
			this.label12.Size = new Size(217, 32);
			this.label12.Text = "vt rATIO";
			this.label12.TextAlign = ContentAlignment.TopRight;
			// label13
			this.label13.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.label13.Location = new Point(0, 38);
			this.label13.Name = "label13";
			this.label13.Size = new Size(217, 32);
			this.label13.Text = "ct rATIO";
			this.label13.TextAlign = ContentAlignment.TopRight;
			// vtPrimaryBox
			this.vtPrimaryBox.Active = false;
			this.vtPrimaryBox.Angular = false;
			this.vtPrimaryBox.BackColor = Color.White;
			this.vtPrimaryBox.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.vtPrimaryBox.Format = "{0} kV";
			this.vtPrimaryBox.Legend = "vt' (Kv)";
			this.vtPrimaryBox.Location = new Point(223, 0);
			this.vtPrimaryBox.Maximum = 800d;
			this.vtPrimaryBox.Minimum = 0.001;
			this.vtPrimaryBox.Name = "vtPrimaryBox";
			this.vtPrimaryBox.Precision = 4;
			this.vtPrimaryBox.Resolution = 0.001;
			this.vtPrimaryBox.Size = new Size(100, 32);
			this.vtPrimaryBox.TabIndex = 23;
			this.vtPrimaryBox.Text = "300.0 kV";
			this.vtPrimaryBox.Value = 300d;
			// ctPrimaryBox
			this.ctPrimaryBox.Active = false;
			this.ctPrimaryBox.Angular = false;
			this.ctPrimaryBox.BackColor = Color.White;
			this.ctPrimaryBox.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.ctPrimaryBox.Format = "{0} A";
			this.ctPrimaryBox.Legend = "ct' (a)";
			this.ctPrimaryBox.Location = new Point(223, 38);
			this.ctPrimaryBox.Maximum = 100000d;
			this.ctPrimaryBox.Minimum = 1d;
			this.ctPrimaryBox.Name = "ctPrimaryBox";
			this.ctPrimaryBox.Precision = 4;
			this.ctPrimaryBox.Resolution = 1d;
			this.ctPrimaryBox.Size = new Size(100, 32);
			this.ctPrimaryBox.TabIndex = 25;
			this.ctPrimaryBox.Text = "4000 A";
			this.ctPrimaryBox.Value = 4000d;
			// ctSecondaryBox
			this.ctSecondaryBox.Active = false;
			this.ctSecondaryBox.Angular = false;
			this.ctSecondaryBox.BackColor = Color.White;
			this.ctSecondaryBox.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.ctSecondaryBox.Format = "{0} A";
			this.ctSecondaryBox.Legend = "ct'' (a)";
			this.ctSecondaryBox.Location = new Point(336, 38);
			this.ctSecondaryBox.Maximum = 10000d;
			this.ctSecondaryBox.Minimum = 1d;
			this.ctSecondaryBox.Name = "ctSecondaryBox";
			this.ctSecondaryBox.Precision = 4;
			this.ctSecondaryBox.Resolution = 1d;
			this.ctSecondaryBox.Size = new Size(100, 32);
			this.ctSecondaryBox.TabIndex = 26;
			this.ctSecondaryBox.Text = "7 A";
			this.ctSecondaryBox.Value = 7d;
			// label15
			this.label15.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.label15.Location = new Point(323, 38);
			this.label15.Name = "label15";
			this.label15.Size = new Size(14, 32);
			this.label15.Text = "/";
			// vtSecondaryBox
			this.vtSecondaryBox.Active = false;
			this.vtSecondaryBox.Angular = false;
			this.vtSecondaryBox.BackColor = Color.White;
			this.vtSecondaryBox.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.vtSecondaryBox.Format = "{0} V";
			this.vtSecondaryBox.Legend = "vt'' (v)";
			this.vtSecondaryBox.Location = new Point(336, 0);
			this.vtSecondaryBox.Maximum = 1000d;
			this.vtSecondaryBox.Minimum = 1d;
			this.vtSecondaryBox.Name = "vtSecondaryBox";
			this.vtSecondaryBox.Precision = 4;
			this.vtSecondaryBox.Resolution = 1d;
			this.vtSecondaryBox.Size = new Size(100, 32);
			this.vtSecondaryBox.TabIndex = 24;
			this.vtSecondaryBox.Text = "3 V";
			this.vtSecondaryBox.Value = 3d;
			// label14
			this.label14.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.label14.Location = new Point(323, 0);
			this.label14.Name = "label14";
			this.label14.Size = new Size(14, 32);
			this.label14.Text = "/";
			// kxBox
			this.kxBox.Active = false;
			this.kxBox.Angular = false;
			this.kxBox.BackColor = Color.White;
			this.kxBox.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.kxBox.Format = "{0}";
			this.kxBox.Legend = "kX";
			this.kxBox.Location = new Point(340, 19);
			this.kxBox.Maximum = 10d;
			this.kxBox.Minimum = -10d;
			this.kxBox.Name = "kxBox";
			this.kxBox.Precision = 4;
			this.kxBox.Resolution = 0.001;
			this.kxBox.Size = new Size(100, 32);
			this.kxBox.TabIndex = 41;
			this.kxBox.Text = "3.142";
			this.kxBox.Value = 3.142;
			// krBox
			this.krBox.Active = false;
			this.krBox.Angular = false;
			this.krBox.BackColor = Color.White;
			this.krBox.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.krBox.Format = "{0}";
			this.krBox.Legend = "kR";
			this.krBox.Location = new Point(233, 19);
			this.krBox.Maximum = 10d;
			this.krBox.Minimum = -10d;
			this.krBox.Name = "krBox";
			this.krBox.Precision = 4;
			this.krBox.Resolution = 0.001;
			this.krBox.Size = new Size(100, 32);
			this.krBox.TabIndex = 40;
			this.krBox.Text = "1.230";
			this.krBox.Value = 1.23;
			// secondaryRadioButton
			this.secondaryRadioButton.Checked = true;
			this.secondaryRadioButton.CheckState = CheckState.Checked;
			this.secondaryRadioButton.Font = new Font("Tahoma", 12f, FontStyle.Bold);
			this.secondaryRadioButton.ImageName = "Primary_Secondary_Text_button_94x38";
			this.secondaryRadioButton.Location = new Point(336, 73);
			this.secondaryRadioButton.Name = "secondaryRadioButton";
			this.secondaryRadioButton.Size = new Size(94, 38);
			this.secondaryRadioButton.Style = ImageButtonStyle.RadioButton;
			this.secondaryRadioButton.TabIndex = 32;
			this.secondaryRadioButton.Text = "sECONDARY";
			// primaryRadioButton
			this.primaryRadioButton.Checked = false;
			this.primaryRadioButton.CheckState = CheckState.Unchecked;
			this.primaryRadioButton.Font = new Font("Tahoma", 12f, FontStyle.Bold);
			this.primaryRadioButton.ImageName = "Primary_Secondary_Text_button_94x38";
			this.primaryRadioButton.Location = new Point(223, 73);
			this.primaryRadioButton.Name = "primaryRadioButton";
			this.primaryRadioButton.Size = new Size(94, 38);
			this.primaryRadioButton.Style = ImageButtonStyle.RadioButton;
			this.primaryRadioButton.TabIndex = 31;
			this.primaryRadioButton.Text = "pRIMARY";
			// label10
			this.label10.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.label10.Location = new Point(3, 73);
			this.label10.Name = "label10";
			this.label10.Size = new Size(214, 32);
			this.label10.Text = "sETTINGS iN:";
			// kAngleBox
			this.kAngleBox.Active = false;
			this.kAngleBox.Angular = true;
			this.kAngleBox.BackColor = Color.White;
			this.kAngleBox.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.kAngleBox.Format = "{0} °";
			this.kAngleBox.Legend = "knaNG (°)";
			this.kAngleBox.Location = new Point(337, 35);
			this.kAngleBox.Maximum = 1e+06;
			this.kAngleBox.Minimum = -1e+06;
			this.kAngleBox.Name = "kAngleBox";
			this.kAngleBox.Precision = 4;
			this.kAngleBox.Resolution = 0.1;
			this.kAngleBox.Size = new Size(100, 32);
			this.kAngleBox.TabIndex = 14;
			this.kAngleBox.Text = "17.0 °";
			this.kAngleBox.Value = 17d;
			// kMagnitudeBox
			this.kMagnitudeBox.Active = false;
			this.kMagnitudeBox.Angular = false;
			this.kMagnitudeBox.BackColor = Color.White;
			this.kMagnitudeBox.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.kMagnitudeBox.Format = "{0}";
			this.kMagnitudeBox.Legend = "knmAG";
			this.kMagnitudeBox.Location = new Point(223, 35);
			this.kMagnitudeBox.Maximum = 10d;
			this.kMagnitudeBox.Minimum = 0d;
			this.kMagnitudeBox.Name = "kMagnitudeBox";
			this.kMagnitudeBox.Precision = 4;
			this.kMagnitudeBox.Resolution = 0.001;
			this.kMagnitudeBox.Size = new Size(100, 32);
			this.kMagnitudeBox.TabIndex = 5;
			this.kMagnitudeBox.Text = "2.000";
			this.kMagnitudeBox.Value = 2d;
			// label9
			this.label9.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.label9.Location = new Point(3, 0);
			this.label9.Name = "label9";
			this.label9.Size = new Size(350, 32);
			this.label9.Text = "gROUND cOMPENSATION";
			// label11
			this.label11.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.label11.Location = new Point(323, 35);
			this.label11.Name = "label11";
			this.label11.Size = new Size(14, 32);
			this.label11.Text = ",";
			// bottomPanel
			this.bottomPanel.Controls.Add(this.cancelButton);
			this.bottomPanel.Controls.Add(this.okButton);
			this.bottomPanel.Dock = DockStyle.Bottom;
			this.bottomPanel.Location = new Point(0, 254);
			this.bottomPanel.Name = "bottomPanel";
			this.bottomPanel.Size = new Size(440, 56);
			// cancelButton
			this.cancelButton.Checked = false;
			this.cancelButton.CheckState = CheckState.Unchecked;
			this.cancelButton.ForeColor = Color.White;
			this.cancelButton.ImageName = "Close_110x50";
			this.cancelButton.Location = new Point(3, 3);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new Size(110, 50);
			this.cancelButton.Style = ImageButtonStyle.PushButton;
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
			// okButton
			this.okButton.Checked = false;
			this.okButton.CheckState = CheckState.Unchecked;
			this.okButton.ForeColor = Color.White;
			this.okButton.ImageName = "Confirm_110x50";
			this.okButton.Location = new Point(327, 3);
			this.okButton.Name = "okButton";
			this.okButton.Size = new Size(110, 50);
			this.okButton.Style = ImageButtonStyle.PushButton;
			this.okButton.TabIndex = 0;
			this.okButton.Click += new EventHandler(this.okButton_Click);
			// testMethodPanel
			this.testMethodPanel.Controls.Add(this.testMethodLabel);
			this.testMethodPanel.Controls.Add(this.testMethodComboBox);
			this.testMethodPanel.Controls.Add(this.zsBox);
			this.testMethodPanel.Controls.Add(this.ufBox);
			this.testMethodPanel.Controls.Add(this.ifBox);
			this.testMethodPanel.Controls.Add(this.label3);
			this.testMethodPanel.Dock = DockStyle.Top;
			this.testMethodPanel.Location = new Point(0, 0);
			this.testMethodPanel.Name = "testMethodPanel";
			this.testMethodPanel.Size = new Size(440, 67);
			// testMethodLabel
			this.testMethodLabel.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.testMethodLabel.Location = new Point(17, 21);
			this.testMethodLabel.Name = "testMethodLabel";
			this.testMethodLabel.Size = new Size(214, 32);
			this.testMethodLabel.Text = "tEST mETHOD";
			// testMethodComboBox
			this.testMethodComboBox.DataSource = null;
			this.testMethodComboBox.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.testMethodComboBox.ForeColor = Color.White;
			this.testMethodComboBox.ImageName = "Blank_214x32";
			this.testMethodComboBox.Location = new Point(3, 35);
			this.testMethodComboBox.Name = "testMethodComboBox";
			this.testMethodComboBox.SelectedIndex = -1;
			this.testMethodComboBox.Size = new Size(214, 32);
			this.testMethodComboBox.TabIndex = 4;
			this.testMethodComboBox.Text = "imageComboBox1";
			// zsBox
			this.zsBox.Active = false;
			this.zsBox.Angular = false;
			this.zsBox.BackColor = Color.White;
			this.zsBox.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.zsBox.Format = "{0} Ω";
			this.zsBox.Legend = "zS (Ω)";
			this.zsBox.Location = new Point(305, 6);
			this.zsBox.Maximum = 100000d;
			this.zsBox.Minimum = -100000d;
			this.zsBox.Name = "zsBox";
			this.zsBox.Precision = 4;
			this.zsBox.Resolution = 0.01;
			this.zsBox.Size = new Size(100, 32);
			this.zsBox.TabIndex = 3;
			this.zsBox.Text = "2.00 Ω";
			this.zsBox.Value = 2d;
			// ufBox
			this.ufBox.Active = false;
			this.ufBox.Angular = false;
			this.ufBox.BackColor = Color.White;
			this.ufBox.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.ufBox.Format = "{0} V";
			this.ufBox.Legend = "uF (v)";
			this.ufBox.Location = new Point(253, 21);
			this.ufBox.Maximum = 300d;
			this.ufBox.Minimum = 0.01;
			this.ufBox.Name = "ufBox";
			this.ufBox.Precision = 4;
			this.ufBox.Resolution = 0.01;
			this.ufBox.Size = new Size(100, 32);
			this.ufBox.TabIndex = 2;
			this.ufBox.Text = "10.00 V";
			this.ufBox.Value = 10d;
			// ifBox
			this.ifBox.Active = false;
			this.ifBox.Angular = false;
			this.ifBox.BackColor = Color.White;
			this.ifBox.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.ifBox.Format = "{0} A";
			this.ifBox.Legend = "iF (a)";
			this.ifBox.Location = new Point(273, 35);
			this.ifBox.Maximum = 35d;
			this.ifBox.Minimum = 0.01;
			this.ifBox.Name = "ifBox";
			this.ifBox.Precision = 4;
			this.ifBox.Resolution = 0.01;
			this.ifBox.Size = new Size(100, 32);
			this.ifBox.TabIndex = 0;
			this.ifBox.Text = "1.00 A";
			this.ifBox.Value = 1d;
			// label3
			this.label3.Font = new Font("Tahoma", 16f, FontStyle.Regular);
			this.label3.Location = new Point(3, 0);
			this.label3.Name = "label3";
			this.label3.Size = new Size(214, 32);
			this.label3.Text = "tEST mETHOD";
			// Form_Expert2
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			this.AutoScroll = true;
			base.ClientSize = new Size(442, 422);
			base.ControlBox = false;
			base.Controls.Add(this.groupBox1);
			base.FormBorderStyle = FormBorderStyle.None;
			base.Name = "Form_Expert2";
			this.Text = "Form_Expert2";
			base.TopMost = true;
			this.groupBox1.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.topPanel.ResumeLayout(false);
			this.middlePanel.ResumeLayout(false);
			this.timerPanel.ResumeLayout(false);
			this.morePanel.ResumeLayout(false);
			this.primaryPanel.ResumeLayout(false);
			this.bottomPanel.ResumeLayout(false);
			this.testMethodPanel.ResumeLayout(false);
			base.ResumeLayout(false);
		}
	}
}
