/*
 * Shows and edits five harmonic setup values for one generator, looked up by name in the device
 * database. The constructor flattens the caller's harmonicsSetup dictionary into
 * savedHarmonicsSetup, empties that dictionary and fills the five text boxes from positions 0 to
 * 4. Tapping a box opens a modal keypad, and a confirmed value is written into that box through
 * activeInput. Save parses the boxes back into savedHarmonicsSetup and puts them under nameId in
 * the same dictionary object the caller passed in. Editing is possible only while the generator is
 * active, in a mode other than INVERTER_DC or GTO, and marked AC in isACListGenerators.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using ImageContainer;
using SverkerDLL;
using SverkerDLL.Database;
using SverkerDLL.CANOpen;
using Languages;
using SuperSverker.hmi.tools.Keypad;
using SuperSverker.hmi.controls.buttons;
using SuperSverker.hmi.controls.buttons.DisableConfirmation;
using SuperSverker.hmi.tools.Keypad.Type;
using SuperSverker.hmi.tools.Keypad.Enumerations;

namespace SuperSverker.hmi.tools
{
    /// <summary>
    /// This class is to setup the harmonics of a generator. The values can only be edited for an active AC generator.
    /// </summary>
    public class GeneratorSetupHarmonics : SuperSverker.hmi.controls.tab.TabViewUserControl
    {
        public const string CONFIG_TEXT = "BOARD: ";
        public const string GeneratorActive = "ACTIVE";
        public const string GeneratorInActive = "NOT ACTIVE";
        public const string GeneratorEqual = "EQUAL";
        /// <summary>
        /// The text box currently being edited through the keypad; it is set just before the dialog
        /// opens and reset to null after it closes, so the confirm handler has no target outside a
        /// dialog.
        /// </summary>
        private TextBox activeInput;
        #region Fields
        protected string nameId;
        int deviceType;
        bool isAC;
        GeneratorModeEnum mode;
        bool isActive;
        bool canBeSlave;
        bool isSupply;
        /// <summary>
        /// Held by reference, so the caller sees every change: it is emptied in the constructor and
        /// refilled by Save with this generator's entry plus any harmonicsEqualList entries.
        /// </summary>
        Dictionary<string, List<string>> harmonicsSetup;
        /// <summary>
        /// Flat list in the order base, third, fifth, n2, n3. The constructor and
        /// SetHarmonicsTextBox read indexes 0 to 4, so when not empty it must hold at least five
        /// items, or ElementAt throws ArgumentOutOfRangeException.
        /// </summary>
        List<string> savedHarmonicsSetup;
        protected Dictionary<string, List<string>> harmonicsEqualList; //variabel för memorera ändringarna för equal knapp.
        /// <summary>
        /// Per-generator AC flags keyed by name; only this generator's entry is read, into isAC,
        /// and a missing name counts as not AC.
        /// </summary>
        public Dictionary<string, bool> isACListGenerators;

        CanOpenManager canopen;
        public GeneratorBase generatorSetupBase;
        DeviceDatabase db;

        private IContainer components;
        private Panel panel2;
        private TextBox textBox_fifth;
        private TextBox textBox_third;
        private TextBox textBox_Base;
        private Button stealFocusButton;
        private PictureBox pictureBoxTopHarmonic1;
        private PictureBox pictureBoxTopHarmonic5;
        private PictureBox pictureBoxTopHarmonic3;
        private GeneratorEqualButton equalButton;
        private TextBox textBox_n2;
        private TextBox textBox_n3;
        private Label labelComponent1;
        private Label LabelFirstComponent;
        private Label labelComponent3;
        private Label labelComponent2;
        #endregion

        #region Construct/Destruct
        /// <summary>
        /// GeneratorSetupHarmonics constructor.
        /// </summary>
        /// <param name="nameId">The generator name.</param>
        public GeneratorSetupHarmonics(string nameId, Dictionary<string, List<string>> harmonicsSetup, bool deviceIsInRunningState, Dictionary<string, bool> isAcListGenerators)
        {
            savedHarmonicsSetup = new List<string>();
            db = DeviceDatabase.Instance;
            isACListGenerators = isAcListGenerators;
            canopen = CanOpenManager.Instance;
            this.harmonicsSetup = harmonicsSetup;
            this.nameId = nameId;
            // A name the database does not know yields null, which stops construction with an
            // exception before any control is built.
            generatorSetupBase = db.GetGenerator(this.nameId);

            if (generatorSetupBase == null)
            {
                throw new Exception("Error: Illegal generator object");
            }

            // Snapshot of the generator state tested by readHarmonicsValues, SetButtonsState and
            // Save; SetHarmonicsTextBox later refreshes isActive and mode but never isAC.
            mode = generatorSetupBase.MODE;
            isActive = generatorSetupBase.ACTIVE;
            canBeSlave = generatorSetupBase.CAN_BE_SLAVE;
            isSupply = generatorSetupBase.IS_SUPPLY;
            deviceType = generatorSetupBase.DEVICE_TYPE;
            bool success = false;
            try
            {
                // TryGetValue leaves isAC false for a missing name, and the catch also ends with
                // false if the lookup throws, for example on a null dictionary or a null name.
                success = isAcListGenerators.TryGetValue(this.nameId, out this.isAC);
            }
            catch { this.isAC = false; }
            if (!success)
            {
                this.isAC = false;
            }
            generatorSetupBase.ACTIVE = isActive;
            generatorSetupBase.MODE = mode;
            harmonicsEqualList = new Dictionary<string, List<string>>();

            InitializeComponent();

            SetTranslations();

            // Only a dictionary with no keys is rejected; keys whose lists are all empty pass and
            // lead to the blank, disabled boxes below.
            if (this.harmonicsSetup.Count() == 0)
            {
                throw new Exception("Error: harmonics list not correct");
            }

            // Values are appended in dictionary enumeration order. For {"G1":
            // ["100","0","0","7","11"]} the list becomes 100, 0, 0, 7, 11; values from a second
            // entry would land after index 4, where nothing reads them.
            foreach (var item in this.harmonicsSetup)
            {
                foreach (var item2 in item.Value)
                {
                    savedHarmonicsSetup.Add(item2);
                }
            }
            // From here until Save runs, the caller's dictionary holds no entries.
            this.harmonicsSetup.Clear();
            if (savedHarmonicsSetup.Count() > 0)
            {
                this.textBox_Base.Text = savedHarmonicsSetup.ElementAt(0);
                this.textBox_third.Text = savedHarmonicsSetup.ElementAt(1);
                this.textBox_fifth.Text = savedHarmonicsSetup.ElementAt(2);
                this.textBox_n2.Text = savedHarmonicsSetup.ElementAt(3);
                this.textBox_n3.Text = savedHarmonicsSetup.ElementAt(4);
            }
            else
            {
                this.textBox_Base.Text = "";
                this.textBox_Base.Enabled = false;
                this.textBox_third.Text = "";
                this.textBox_third.Enabled = false;
                this.textBox_fifth.Text = "";
                this.textBox_fifth.Enabled = false;
                this.textBox_n2.Text = "";
                this.textBox_n2.Enabled = false;
                this.textBox_n3.Text = "";
                this.textBox_n3.Enabled = false;
            }

            // SetHarmonicsTextBox runs last and sets the Enabled state of the boxes and the equal
            // button again, so its result is what the user sees.
            SetButtonsState();
            SetHarmonicsTextBox();

            // Only Visible is set here; later calls to SetButtonsState or SetHarmonicsTextBox
            // change Enabled but never show the button again.
            if (this.generatorSetupBase.MODE != GeneratorModeEnum.AC_SIMULATION)
            {
                this.equalButton.Enabled = false;
                this.equalButton.Visible = false;
            }

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        /// <summary>
        /// LabelFirstComponent keeps its fixed designer text "1"; only the three word labels are
        /// translated.
        /// </summary>
        private void SetTranslations()
        {
            labelComponent1.Text = Translate.T("Component");
            labelComponent2.Text = Translate.T("Component");
            labelComponent3.Text = Translate.T("Component");
        }
        /// <summary>
        /// Delegates to the virtual setHarmonicsEqual, which does nothing in this class.
        /// </summary>
        private void equalButton_button_event(DisableConfirmationButton sender)
        {
            setHarmonicsEqual();
        }

        #region Methods
        protected List<string> readHarmonicsValues()
        {
            double value = 0;
            List<string> harmonicsList = new List<string>();

            if (this.isActive && (this.mode != GeneratorModeEnum.INVERTER_DC && this.mode != GeneratorModeEnum.GTO))
            {
                // Clearing first leaves only this generator's entry, so Dictionary.Add below
                // cannot meet a duplicate nameId key.
                if (this.harmonicsSetup.Count() > 0)
                {
                    this.harmonicsSetup.Clear();
                }

                if (this.textBox_Base.Text != "")
                {
                    value = Convert.ToDouble(this.textBox_Base.Text);
                }
                harmonicsList.Add(Convert.ToString(value));

                double value_t = 0;
                if (this.textBox_third.Text != "")
                {
                    value_t = Convert.ToDouble(this.textBox_third.Text);
                }
                harmonicsList.Add(Convert.ToString(value_t));

                double value_f = 0;
                if (this.textBox_fifth.Text != "")
                {
                    value_f = Convert.ToDouble(this.textBox_fifth.Text);
                }
                harmonicsList.Add(Convert.ToString(value_f));

                double value_n2 = 0;
                if (this.textBox_n2.Text != "")
                {
                    value_n2 = Convert.ToDouble(this.textBox_n2.Text);
                }
                harmonicsList.Add(Convert.ToString(value_n2));

                double value_n3 = 0;
                if (this.textBox_n3.Text != "")
                {
                    value_n3 = Convert.ToDouble(this.textBox_n3.Text);
                }
                harmonicsList.Add(Convert.ToString(value_n3));
                // The saved list is replaced with the parsed values, so a later
                // SetHarmonicsTextBox shows the normalised text rather than what was typed.
                if (this.savedHarmonicsSetup.Count() > 0)
                {
                    this.savedHarmonicsSetup.Clear();
                }
                foreach (var item in harmonicsList)
                {
                    this.savedHarmonicsSetup.Add(item);
                }
                harmonicsSetup.Add(nameId, harmonicsList);
            }
            return harmonicsList;
        }

        /// <summary>
        /// Hook for the equal button; harmonicsEqualList, which Save merges into harmonicsSetup, is
        /// never filled in this class.
        /// </summary>
        protected virtual void setHarmonicsEqual()
        {
            
        }

        /// <summary>
        /// Rereads ACTIVE and MODE from the generator, then picks one of three looks. In the
        /// editable state with isAC true, the boxes and the equal button are enabled and white.
        /// When active but not AC, they are disabled and grey. When inactive or in INVERTER_DC or
        /// GTO mode, the saved values are still shown, but disabled and grey. An empty saved list
        /// always gives blank, grey, disabled boxes.
        /// </summary>
        public void SetHarmonicsTextBox()
        {
            isActive = this.generatorSetupBase.ACTIVE;
            mode = this.generatorSetupBase.MODE;

            generatorSetupBase.ACTIVE = isActive;
            generatorSetupBase.MODE = mode;

            if (this.isActive && (this.mode != GeneratorModeEnum.INVERTER_DC && this.mode != GeneratorModeEnum.GTO))
            {
                bool buttonState = true;
                Color bgColor = HMISettings.TRAFFIC_WHITE;
                if (!isAC)
                {
                    buttonState = false;
                    bgColor = HMISettings.WINDOW_GREY;
                }

                this.equalButton.Enabled = buttonState;

                // This relies on the same five-item rule for savedHarmonicsSetup as the
                // constructor.
                if (this.savedHarmonicsSetup.Count > 0)
                {
                    this.textBox_Base.Text = savedHarmonicsSetup.ElementAt(0);
                    this.textBox_Base.BackColor = bgColor;
                    this.textBox_Base.Enabled = buttonState;
                    this.textBox_third.Text = savedHarmonicsSetup.ElementAt(1);
                    this.textBox_third.BackColor = bgColor;
                    this.textBox_third.Enabled = buttonState;
                    this.textBox_fifth.Text = savedHarmonicsSetup.ElementAt(2);
                    this.textBox_fifth.BackColor = bgColor;
                    this.textBox_fifth.Enabled = buttonState;
                    this.textBox_n2.Text = savedHarmonicsSetup.ElementAt(3);
                    this.textBox_n2.BackColor = bgColor;
                    this.textBox_n2.Enabled = buttonState;
                    this.textBox_n3.Text = savedHarmonicsSetup.ElementAt(4);
                    this.textBox_n3.BackColor = bgColor;
                    this.textBox_n3.Enabled = buttonState;
                }
                else
                {
                    this.textBox_Base.Text = "";
                    this.textBox_Base.BackColor = HMISettings.WINDOW_GREY;
                    this.textBox_Base.Enabled = false;
                    this.textBox_third.Text = "";
                    this.textBox_third.BackColor = HMISettings.WINDOW_GREY;
                    this.textBox_third.Enabled = false;
                    this.textBox_fifth.Text = "";
                    this.textBox_fifth.BackColor = HMISettings.WINDOW_GREY;
                    this.textBox_fifth.Enabled = false;
                    this.textBox_n2.Text = "";
                    this.textBox_n2.BackColor = HMISettings.WINDOW_GREY;
                    this.textBox_n2.Enabled = false;
                    this.textBox_n3.Text = "";
                    this.textBox_n3.BackColor = HMISettings.WINDOW_GREY;
                    this.textBox_n3.Enabled = false;
                }

            }
            else
            {
                this.equalButton.Enabled = false;
                // Values stay visible here so the user can read them; Save clears harmonicsSetup
                // in this state instead of storing them.
                if (this.savedHarmonicsSetup.Count > 0)
                {
                    this.textBox_Base.Text = savedHarmonicsSetup.ElementAt(0);
                    this.textBox_Base.BackColor = HMISettings.WINDOW_GREY;
                    this.textBox_Base.Enabled = false;
                    this.textBox_third.Text = savedHarmonicsSetup.ElementAt(1);
                    this.textBox_third.BackColor = HMISettings.WINDOW_GREY;
                    this.textBox_third.Enabled = false;
                    this.textBox_fifth.Text = savedHarmonicsSetup.ElementAt(2);
                    this.textBox_fifth.BackColor = HMISettings.WINDOW_GREY;
                    this.textBox_fifth.Enabled = false;
                    this.textBox_n2.Text = savedHarmonicsSetup.ElementAt(3);
                    this.textBox_n2.BackColor = HMISettings.WINDOW_GREY;
                    this.textBox_n2.Enabled = false;
                    this.textBox_n3.Text = savedHarmonicsSetup.ElementAt(4);
                    this.textBox_n3.BackColor = HMISettings.WINDOW_GREY;
                    this.textBox_n3.Enabled = false;
                }
                else
                {
                    this.textBox_Base.Text = "";
                    this.textBox_Base.BackColor = HMISettings.WINDOW_GREY;
                    this.textBox_Base.Enabled = false;
                    this.textBox_third.Text = "";
                    this.textBox_third.BackColor = HMISettings.WINDOW_GREY;
                    this.textBox_third.Enabled = false;
                    this.textBox_fifth.Text = "";
                    this.textBox_fifth.BackColor = HMISettings.WINDOW_GREY;
                    this.textBox_fifth.Enabled = false;
                    this.textBox_n2.Text = "";
                    this.textBox_n2.BackColor = HMISettings.WINDOW_GREY;
                    this.textBox_n2.Enabled = false;
                    this.textBox_n3.Text = "";
                    this.textBox_n3.BackColor = HMISettings.WINDOW_GREY;
                    this.textBox_n3.Enabled = false;
                }
            }
        }

        /// <summary>
        /// This method can disable the boxes but never enables them; enabling is left to
        /// SetHarmonicsTextBox. It tests the cached isActive and mode, which at that point come
        /// from the constructor or from the previous SetHarmonicsTextBox call.
        /// </summary>
        public void SetButtonsState()
        {
            if (!this.isAC)
            {
                this.textBox_Base.Enabled = false;
                this.textBox_fifth.Enabled = false;
                this.textBox_n2.Enabled = false;
                this.textBox_n3.Enabled = false;
                this.textBox_third.Enabled = false;
            }
            if (this.mode == GeneratorModeEnum.AC_SIMULATION && this.isActive && this.isAC)
            {
                this.equalButton.Enabled = true;
            }
            else
            {
                this.equalButton.Enabled = false;
            }
        }

        #endregion

        #region Eventhandling

        /// <summary>
        /// Moving focus to the hidden stealFocusButton first means the text box no longer holds
        /// focus, so the next tap on it raises GotFocus and opens the keypad again.
        /// </summary>
        private void textBox_fifth_GotFocus(object sender, EventArgs e)
        {
            stealFocusButton.Focus();
            ShowNumericalKeypadView(textBox_fifth);
        }


        private void textBox_third_GotFocus(object sender, EventArgs e)
        {
            stealFocusButton.Focus();
            ShowNumericalKeypadView(textBox_third);
        }

        /// <summary>
        /// Shows a keypad.
        /// </summary>
        /// <param name="textBox">TextBox.</param>
        private void ShowNumericalKeypadView(TextBox textBox)
        {
            // The null check keeps activeInput from being set to null before the dialog, which
            // would make the BackColor lines throw.
            if (textBox != null)
            {
                using (
                    GenericToolsForm<KeypadUi> f =
                        new GenericToolsForm<KeypadUi>(
                            new KeypadUi(
                                Translate.T("Percentage"),
                                new PercentageType(
                                    100d,
                                    100d,
                                    0d,
                                    0d),
                                textBox.Text)))
                {
                    // activeInput must be set before ShowDialog, because the confirm handler
                    // writes into it while the modal dialog is open.
                    activeInput = textBox;
                    activeInput.BackColor = HMISettings.TRAFFIC_YELLOW;
                    // The handler is attached to a new keypad form each time, and the using block
                    // disposes that form after the dialog closes.
                    f.Child.KeypadConfirmHandler += keypad_KeypadConfirmHandler;
                    f.ShowDialog();
                    // The box is reset to plain white afterwards, not to the colour
                    // SetHarmonicsTextBox chose, until the next Update repaints it.
                    activeInput.BackColor = Color.White;
                    activeInput = null;
                }
            }
        }

        private void textBox_Base_GotFocus(object sender, EventArgs e)
        {
            stealFocusButton.Focus();
            ShowNumericalKeypadView(textBox_Base);
        }


        private void textBox_n2_GotFocus(object sender, EventArgs e)
        {
            stealFocusButton.Focus();
            ShowNumericalKeypadView_n(textBox_n2);
        }

        private void textBox_n3_GotFocus(object sender, EventArgs e)
        {
            stealFocusButton.Focus();
            ShowNumericalKeypadView_n(textBox_n3);
        }

        private void ShowNumericalKeypadView_n(TextBox textBox)
        {
            // Same flow as ShowNumericalKeypadView, but with the harmonics keypad type and a check
            // after the dialog that n2 and n3 differ.
            if (textBox != null)
            {
                using (
                    GenericToolsForm<KeypadUi> f =
                        new GenericToolsForm<KeypadUi>(
                            new KeypadUi(
                                Translate.T("Harmonics"),
                                new HarmonicsType(
                                    10d,
                                    10d,
                                    2d,
                                    2d),
                                textBox.Text)))
                {
                    // The old text is kept so the edit can be undone if it makes n2 and n3 equal.
                    string previousText = textBox.Text;
                    activeInput = textBox;
                    activeInput.BackColor = HMISettings.TRAFFIC_YELLOW;
                    f.Child.KeypadConfirmHandler += keypad_KeypadConfirmHandler;
                    f.ShowDialog();

                    // For example, with n2 at "7" and n3 at "5", entering 7 into n3 restores "5".
                    // If the boxes already held equal values and the user cancelled, the restore
                    // changes nothing.
                    if (this.textBox_n3.Text == this.textBox_n2.Text)
                    {
                        textBox.Text = previousText;
                    }

                    activeInput.BackColor = Color.White;
                    activeInput = null;
                }
            }
        }
        #endregion


        /// <summary>
        /// The keypad string is stored unparsed; parsing into numbers happens only in
        /// readHarmonicsValues. A cancelled keypad leaves the text unchanged.
        /// </summary>
        private void keypad_KeypadConfirmHandler(object sender, NumericalKeypadEventArgs args)
        {
            if (args.Function != FunctionEnum.Cancel &&
                activeInput != null)
            {
                activeInput.Text = args.KeypadValue;
            }
        }


        #region Overrides

        public override void Save()
        {
            // This checks isActive and mode but not isAC, so a generator that is active but not AC
            // still stores the values shown in its disabled boxes.
            if (this.isActive && (this.mode != GeneratorModeEnum.INVERTER_DC && this.mode != GeneratorModeEnum.GTO))
            {
                this.readHarmonicsValues();

                // Dictionary.Add throws on a repeated key, so harmonicsEqualList keys must differ
                // from nameId, which readHarmonicsValues has just added.
                if (this.harmonicsEqualList.Count() > 0)
                {
                    foreach (var item in harmonicsEqualList)
                    {
                        harmonicsSetup.Add(item.Key, item.Value);
                    }
                }
            }
            else
            {
                // In the non-editable state, the caller gets an empty dictionary rather than the
                // old values.
                harmonicsSetup.Clear();
            }
        }

        /// <summary>
        /// SetButtonsState runs with the previously cached mode and state; SetHarmonicsTextBox then
        /// refreshes them and sets the final Enabled states.
        /// </summary>
        public override void Update()
        {
            SetButtonsState();
            SetHarmonicsTextBox();
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// The default box texts set here are always replaced in the constructor, either with the
        /// saved values or with empty strings. textBox_Base is ReadOnly, which blocks typing, but
        /// the keypad handler still sets its Text directly.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(GeneratorSetupHarmonics));
            this.panel2 = new Panel();
            this.labelComponent3 = new Label();
            this.labelComponent2 = new Label();
            this.labelComponent1 = new Label();
            this.LabelFirstComponent = new Label();
            this.textBox_n3 = new TextBox();
            this.textBox_n2 = new TextBox();
            this.equalButton = new GeneratorEqualButton();
            this.pictureBoxTopHarmonic5 = new PictureBox();
            this.pictureBoxTopHarmonic3 = new PictureBox();
            this.pictureBoxTopHarmonic1 = new PictureBox();
            this.stealFocusButton = new Button();
            this.textBox_fifth = new TextBox();
            this.textBox_third = new TextBox();
            this.textBox_Base = new TextBox();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.BackColor = Color.FromArgb(197, 211, 215);
            this.panel2.Controls.Add(this.labelComponent3);
            this.panel2.Controls.Add(this.labelComponent2);
            this.panel2.Controls.Add(this.labelComponent1);
            this.panel2.Controls.Add(this.LabelFirstComponent);
            this.panel2.Controls.Add(this.textBox_n3);
            this.panel2.Controls.Add(this.textBox_n2);
            this.panel2.Controls.Add(this.equalButton);
            this.panel2.Controls.Add(this.pictureBoxTopHarmonic5);
            this.panel2.Controls.Add(this.pictureBoxTopHarmonic3);
            this.panel2.Controls.Add(this.pictureBoxTopHarmonic1);
            this.panel2.Controls.Add(this.stealFocusButton);
            this.panel2.Controls.Add(this.textBox_fifth);
            this.panel2.Controls.Add(this.textBox_third);
            this.panel2.Controls.Add(this.textBox_Base);
            this.panel2.Location = new Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(420, 238);
            // 
            // labelComponent3
            // 
            this.labelComponent3.Font = new Font("Tahoma", 18F, FontStyle.Regular);
            this.labelComponent3.Location = new Point(46, 117);
            this.labelComponent3.Name = "labelComponent3";
            this.labelComponent3.Size = new Size(145, 35);
            this.labelComponent3.Text = "Component";
            // 
            // labelComponent2
            // 
            this.labelComponent2.Font = new Font("Tahoma", 18F, FontStyle.Regular);
            this.labelComponent2.Location = new Point(46, 65);
            this.labelComponent2.Name = "labelComponent2";
            this.labelComponent2.Size = new Size(145, 35);
            this.labelComponent2.Text = "Component";
            // 
            // labelComponent1
            // 
            this.labelComponent1.Font = new Font("Tahoma", 18F, FontStyle.Regular);
            this.labelComponent1.Location = new Point(46, 17);
            this.labelComponent1.Name = "labelComponent1";
            this.labelComponent1.Size = new Size(145, 35);
            this.labelComponent1.Text = "Component";
            // 
            // LabelFirstComponent
            // 
            this.LabelFirstComponent.Font = new Font("Tahoma", 18F, FontStyle.Regular);
            this.LabelFirstComponent.Location = new Point(9, 17);
            this.LabelFirstComponent.Name = "LabelFirstComponent";
            this.LabelFirstComponent.Size = new Size(32, 32);
            this.LabelFirstComponent.Text = "1";
            // 
            // textBox_n3
            // 
            this.textBox_n3.BackColor = Color.FromArgb(255, 255, 255);
            this.textBox_n3.Font = new Font("Tahoma", 18F, FontStyle.Regular);
            this.textBox_n3.Location = new Point(7, 117);
            this.textBox_n3.MaxLength = 3;
            this.textBox_n3.Name = "textBox_n3";
            this.textBox_n3.Size = new Size(33, 35);
            this.textBox_n3.TabIndex = 28;
            this.textBox_n3.Text = "10";
            this.textBox_n3.GotFocus += new EventHandler(this.textBox_n3_GotFocus);
            // 
            // textBox_n2
            // 
            this.textBox_n2.BackColor = Color.FromArgb(255, 255, 255);
            this.textBox_n2.Font = new Font("Tahoma", 18F, FontStyle.Regular);
            this.textBox_n2.Location = new Point(7, 65);
            this.textBox_n2.MaxLength = 3;
            this.textBox_n2.Name = "textBox_n2";
            this.textBox_n2.Size = new Size(33, 35);
            this.textBox_n2.TabIndex = 27;
            this.textBox_n2.Text = "10";
            this.textBox_n2.GotFocus += new EventHandler(this.textBox_n2_GotFocus);
            // 
            // equalButton
            // 
            this.equalButton.Location = new Point(128, 169);
            this.equalButton.Name = "equalButton";
            this.equalButton.Size = new Size(120, 55);
            this.equalButton.TabIndex = 20;
            this.equalButton.button_event += new DisableConfirmationButton.ConfirmationActionEventHandler(this.equalButton_button_event);
            // 
            // pictureBoxTopHarmonic5
            // 
            this.pictureBoxTopHarmonic5.Image = ((Image)(resources.GetObject("pictureBoxTopHarmonic5.Image")));
            this.pictureBoxTopHarmonic5.Location = new Point(277, 107);
            this.pictureBoxTopHarmonic5.Name = "pictureBoxTopHarmonic5";
            this.pictureBoxTopHarmonic5.Size = new Size(120, 55);
            // 
            // pictureBoxTopHarmonic3
            // 
            this.pictureBoxTopHarmonic3.Image = ((Image)(resources.GetObject("pictureBoxTopHarmonic3.Image")));
            this.pictureBoxTopHarmonic3.Location = new Point(277, 55);
            this.pictureBoxTopHarmonic3.Name = "pictureBoxTopHarmonic3";
            this.pictureBoxTopHarmonic3.Size = new Size(120, 55);
            // 
            // pictureBoxTopHarmonic1
            // 
            this.pictureBoxTopHarmonic1.Image = ((Image)(resources.GetObject("pictureBoxTopHarmonic1.Image")));
            this.pictureBoxTopHarmonic1.Location = new Point(277, 3);
            this.pictureBoxTopHarmonic1.Name = "pictureBoxTopHarmonic1";
            this.pictureBoxTopHarmonic1.Size = new Size(120, 55);
            // 
            // stealFocusButton
            // 
            this.stealFocusButton.Location = new Point(50, 187);
            this.stealFocusButton.Name = "stealFocusButton";
            this.stealFocusButton.Size = new Size(72, 20);
            this.stealFocusButton.TabIndex = 19;
            this.stealFocusButton.Text = "stealFocus";
            this.stealFocusButton.Visible = false;
            // 
            // textBox_fifth
            // 
            this.textBox_fifth.BackColor = Color.FromArgb(255, 255, 255);
            this.textBox_fifth.Font = new Font("Tahoma", 18F, FontStyle.Regular);
            this.textBox_fifth.Location = new Point(227, 116);
            this.textBox_fifth.MaxLength = 3;
            this.textBox_fifth.Name = "textBox_fifth";
            this.textBox_fifth.Size = new Size(48, 35);
            this.textBox_fifth.TabIndex = 4;
            this.textBox_fifth.Text = "0";
            this.textBox_fifth.GotFocus += new EventHandler(this.textBox_fifth_GotFocus);
            // 
            // textBox_third
            // 
            this.textBox_third.BackColor = Color.FromArgb(255, 255, 255);
            this.textBox_third.Font = new Font("Tahoma", 18F, FontStyle.Regular);
            this.textBox_third.Location = new Point(227, 66);
            this.textBox_third.MaxLength = 3;
            this.textBox_third.Name = "textBox_third";
            this.textBox_third.Size = new Size(48, 35);
            this.textBox_third.TabIndex = 3;
            this.textBox_third.Text = "0";
            this.textBox_third.GotFocus += new EventHandler(this.textBox_third_GotFocus);
            // 
            // textBox_Base
            // 
            this.textBox_Base.BackColor = Color.FromArgb(255, 255, 255);
            this.textBox_Base.Font = new Font("Tahoma", 18F, FontStyle.Regular);
            this.textBox_Base.Location = new Point(227, 14);
            this.textBox_Base.MaxLength = 3;
            this.textBox_Base.Name = "textBox_Base";
            this.textBox_Base.ReadOnly = true;
            this.textBox_Base.Size = new Size(48, 35);
            this.textBox_Base.TabIndex = 2;
            this.textBox_Base.Text = "100";
            this.textBox_Base.GotFocus += new EventHandler(this.textBox_Base_GotFocus);
            // 
            // GeneratorSetupHarmonics
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.FromArgb(197, 211, 215);
            this.Controls.Add(this.panel2);
            this.Name = "GeneratorSetupHarmonics";
            this.Size = new Size(420, 238);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
