/*
 * Lets the user build a list of reference curves for the unit in measurements.X_UNIT: up to three,
 * or four in expert mode. Each curve is edited through a type combo box and boxes for start value,
 * time multiplier, definite time and minimum time, with a live preview drawn by IDMTDiagram. The
 * constructor loads stored curves from CURVES_SETTINGS, and OK writes referenceGraphData back with
 * Save2Reg. Tapping a text box opens a modal keypad; txt_TextChanged then rebuilds the selected
 * curve with NewCurve, and FillLbxCurves recalculates, redraws the preview and refills the list.
 * Selecting a row runs the reverse path, copying that curve into the controls. The changing flag,
 * shared by these handlers, keeps selections made in code from starting another rebuild.
 */
using System;
using System.Drawing;
using System.Linq;

using System.Windows.Forms;
using SuperSverker.hmi.controls.buttons.Confirmation;
using SuperSverker.hmi.tools.Keypad;


namespace SuperSverker.hmi.tools.Diagram
{
    public partial class Form_RefGraph : Form
    {
        // window events
        public EventHandler ExitForm;

        // input controls
        private TextBox txt_I_set;
        /// <summary>
        /// These input controls are created in code rather than in InitializeComponent, so they
        /// only exist once the constructor has run.
        /// </summary>
        private TextBox txt_TM;
        private TextBox txt_defTime;
        private TextBox txt_minTime;
        private Label lbl_minTime;
        private Label lbl_I_set;
        private Label lbl_TM;
        private Label lbl_defTime;

        // private variables
        private IDMTDiagram preview;
        /// <summary>
        /// Set while the list box or combo box is being changed from code.
        /// lbx_Curves_SelectedIndexChanged then skips reloading the controls, and
        /// graphType_SelectedIndexChanged skips applying the text boxes to the selected curve.
        /// </summary>
        private bool changing;
        /// <summary>
        /// The same object is handed to the preview, and Update_Preview assigns it again. Curve
        /// edits therefore show in the preview and are what OK saves.
        /// </summary>
        public ReferenceGraphData referenceGraphData;
        public IDMTMeasurements _measurements;

        /// <summary>
        /// True only during the constructor's first FillLbxCurves. Selecting the first row then
        /// still copies its values into the text boxes, even though changing is set.
        /// </summary>
        private bool initial;

        /// <summary>
        /// EXPERT_MODE_ON_OFF == 1 lifts several limits below: one more curve is allowed, the
        /// minimum time box is shown, and ValidateValues and NewCurve stop forcing values.
        /// </summary>
        SverkerDLL.SYSTEM_SETTINGS sysSetup = new SverkerDLL.SYSTEM_SETTINGS();


        /// <summary>
        /// The text box whose value the keypad is editing. It is non-null only while the keypad
        /// dialog is open, which is also what stops txt_GotFocus from opening a second keypad.
        /// </summary>
        private TextBox activeControl;
        private GenericToolsForm<KeypadUi> keypad;

        /// <summary>
        /// The row to reselect after FillLbxCurves has cleared and refilled the list. If it is past
        /// the end, the last row is selected instead.
        /// </summary>
        private int lbxCurvesIndex;

        /// <summary>
        /// The background flag only decides whether the type drop-down opens by itself when no
        /// stored curves exist.
        /// </summary>
        public Form_RefGraph(IDMTMeasurements measurements, ReferenceGraphData data, bool background)
        {
            // This value is replaced a few lines below by the curves read from CURVES_SETTINGS for
            // the current unit.
            referenceGraphData = data;
            InitializeComponent();

            initial = true;
            activeControl = null;

             _measurements = measurements;

            // button appearance
            this.btn_add.ImageName = "Plus_50x50.bmp";
            this.btn_ok.ImageName = "Confirm_110x50.bmp";
            this.btn_Delete.ImageName = "Delete_110x50.bmp";
            this.btn_cancel.ImageName = "Close_110x50.bmp";

            // get reference data
            referenceGraphData = logic.Sessions.SessionPrefaultFault.CURVES_SETTINGS.Reg2val(measurements.X_UNIT);
            // A stored set with at least one curve counts as existing reference data.
            // graphType_SelectedIndexChanged then edits the selected curve instead of adding a new
            // one.
            if (referenceGraphData != null && referenceGraphData.Curves.Count > 0)
            {
                referenceGraphData.referenceData = true;
            }
            if (referenceGraphData == null)
            {
                referenceGraphData = new ReferenceGraphData();
            }

            lbxCurvesIndex = 0;

            // Instantiate labels and textboxes
            this.btn_add.Enabled = false;
            // Loads the system settings, including EXPERT_MODE_ON_OFF. This has to happen before
            // FillLbxCurves and ChangeGraphType read the expert flag.
            this.sysSetup.Reg2val("SOFTWARE\\Sverker900");


            // lbl_I_set must exist before SetGraphTypes runs, because SetGraphTypes writes the
            // unit-specific start label into it.
            this.lbl_I_set = new Label();
            this.txt_I_set = new TextBox();
            SetGraphTypes(measurements, true, false);

            // The SelectedIndexChanged handler is not attached until further down. Choosing the
            // first type here therefore neither adds a curve nor changes any input visibility.
            this.graphType.SelectedIndex = 0;

            this.lbl_minTime = new Label();
            this.txt_minTime = new System.Windows.Forms.TextBox();
            this.lbl_TM = new Label();
            this.txt_TM = new TextBox();
            this.txt_defTime = new System.Windows.Forms.TextBox();
            this.lbl_defTime = new Label();

            // Default values for a first curve: start 1, TM 0.05, definite time 100 ms, minimum
            // time 0. A type picked on an empty list turns these into a curve straight away.
            this.txt_I_set.Text = "1";
            this.txt_TM.Text = "0.05";
            this.txt_defTime.Text = "100";
            this.txt_minTime.Text = "0";

            // preview graph
            this.preview = new IDMTDiagram(this.panel_preview.Size, measurements, referenceGraphData); ;
            this.panel_preview.Controls.Add(this.preview);
            this.preview.Dock = DockStyle.Fill;

            //add controls to panel_input
            this.panel_input.Controls.Add(this.txt_minTime);
            // Controls docked Top are stacked in reverse of the order they were added. The start
            // value label therefore ends up at the top, followed by its box, then definite time,
            // TM and minimum time.
            this.panel_input.Controls.Add(this.lbl_minTime);
            this.panel_input.Controls.Add(this.txt_TM);
            this.panel_input.Controls.Add(this.lbl_TM);
            this.panel_input.Controls.Add(this.txt_defTime);
            this.panel_input.Controls.Add(this.lbl_defTime);
            this.panel_input.Controls.Add(this.txt_I_set);
            this.panel_input.Controls.Add(this.lbl_I_set);
            

            // All inputs start hidden. ChangeGraphType or SetInverseCurve later shows the set that
            // fits the chosen curve type.
            this.txt_defTime.Visible = false;
            this.lbl_defTime.Visible = false;
            this.txt_I_set.Visible = false;
            this.lbl_I_set.Visible = false;
            this.txt_TM.Visible = false;
            this.lbl_TM.Visible = false;
            this.txt_minTime.Visible = false;
            this.lbl_minTime.Visible = false;


            // Set all fonts
            Font f = new Font("Tahoma", 14, FontStyle.Regular);

            this.txt_TM.Font = f;
            this.txt_I_set.Font = f;
            this.txt_defTime.Font = f;
            this.txt_minTime.Font = f;

            this.lbl_minTime.Font = f;
            this.lbl_defTime.Font = f;
            this.lbl_I_set.Font = f;
            this.lbl_TM.Font = f;

            // Register events
            this.txt_minTime.GotFocus += new System.EventHandler(txt_GotFocus);
            this.txt_TM.GotFocus += new System.EventHandler(txt_GotFocus);
            this.txt_I_set.GotFocus += new System.EventHandler(txt_GotFocus);
            this.txt_defTime.GotFocus += new System.EventHandler(txt_GotFocus);

            // Attached only after the combo box has been filled and its first item selected, so
            // that setup does not count as a user choice.
            graphType.SelectedIndexChanged += new System.EventHandler(graphType_SelectedIndexChanged);

            this.lbl_defTime.Text = Languages.Translate.T("Def Time (ms)");
            this.lbl_minTime.Text = Languages.Translate.T("Minimum Time (ms)");
            this.lbl_TM.Text = Languages.Translate.T("TM (time multiplier)");

            changing = false;
            // Fills the list without recalculating the stored curves and selects row 0. Because
            // initial is true, selecting that row also copies its values into the text boxes.
            this.FillLbxCurves(false);
            initial = false;
            if (referenceGraphData.referenceData == true)
            {
                // Selects the combo box item matching the selected curve's type. The explicit
                // ChangeGraphType call is needed when that item is already index 0, because then
                // no SelectedIndexChanged fires and the inputs would stay hidden.
                for (int i = 0; i < this.graphType.Items.Count; ++i)
                {
                    if ((ReferenceCurveType)Enum.Parse(typeof(ReferenceCurveType), this.graphType.Items[i].ToString(), true) == referenceGraphData.Curves[lbx_Curves.SelectedIndex].type)
                    {
                        this.graphType.SelectedIndex = i;
                        ChangeGraphType();
                        break;
                    }
                }
            }
            else
            {
                if (!background)
                {
                    // Opens the combo box's drop-down on its own. This only happens when no stored
                    // curves were loaded and the form is not being built in the background, so a
                    // new user lands straight on the curve type list.
                    this.graphType.DroppedDown = true;
                }

            }
            
        }
        /// <summary>
        /// Rebuilds the type list. The first curve (firstIndex) may use any type for the unit.
        /// Later curves keep their direction: an Under curve is offered only Definite_Time_Under,
        /// and other curves get every type except Under. With unit V, a second Over curve gets a
        /// single item, and the list handler then disables the combo box. An unknown unit leaves
        /// the list empty.
        /// </summary>
        private void SetGraphTypes(IDMTMeasurements measurements, bool firstIndex, bool timeUnder)
        {
            // Clearing resets SelectedIndex to -1, which graphType_SelectedIndexChanged ignores.
            this.graphType.Items.Clear();
            if (firstIndex == true)
            {
                if (measurements.X_UNIT == "A")
                {
                    this.graphType.Items.Add(ReferenceCurveType.Definite_Time.ToString());
                    this.graphType.Items.Add(ReferenceCurveType.Definite_Time_Under.ToString());
                    this.graphType.Items.Add(ReferenceCurveType.IEC_A_Inverse.ToString());
                    this.graphType.Items.Add(ReferenceCurveType.IEC_B_Very_Inverse.ToString());
                    this.graphType.Items.Add(ReferenceCurveType.IEC_C_Extremely_Inverse.ToString());
                    this.graphType.Items.Add(ReferenceCurveType.IEC_D_IEEE_Moderately_Inverse.ToString());
                    this.graphType.Items.Add(ReferenceCurveType.IEC_E_IEEE_Very_Inverse.ToString());
                    this.graphType.Items.Add(ReferenceCurveType.IEC_F_IEEE_Extremely_Inverse.ToString());
                    referenceGraphData.measured = "A";
                    this.lbl_I_set.Text = Languages.Translate.T("Start I (A)");

                }
                else if (measurements.X_UNIT == "V")
                {
                    this.graphType.Items.Add(ReferenceCurveType.Definite_Time_Over.ToString());
                    this.graphType.Items.Add(ReferenceCurveType.Definite_Time_Under.ToString());
                    referenceGraphData.measured = "V";
                    this.lbl_I_set.Text = Languages.Translate.T("Start U (V)");

                }
                else if (measurements.X_UNIT == "Hz")
                {
                    this.graphType.Items.Add(ReferenceCurveType.Definite_Time_Over.ToString());
                    this.graphType.Items.Add(ReferenceCurveType.Definite_Time_Under.ToString());
                    referenceGraphData.measured = "Hz";
                    this.lbl_I_set.Text = Languages.Translate.T("Start f (Hz)");

                }
            }
            else
            {
                // This branch sets neither measured nor the start label; both keep their values
                // from the earlier call.
                if (timeUnder == true)
                {
                    this.graphType.Items.Add(ReferenceCurveType.Definite_Time_Under.ToString());
                }
                else if (measurements.X_UNIT == "A")
                {
                    this.graphType.Items.Add(ReferenceCurveType.Definite_Time.ToString());
                    this.graphType.Items.Add(ReferenceCurveType.IEC_A_Inverse.ToString());
                    this.graphType.Items.Add(ReferenceCurveType.IEC_B_Very_Inverse.ToString());
                    this.graphType.Items.Add(ReferenceCurveType.IEC_C_Extremely_Inverse.ToString());
                    this.graphType.Items.Add(ReferenceCurveType.IEC_D_IEEE_Moderately_Inverse.ToString());
                    this.graphType.Items.Add(ReferenceCurveType.IEC_E_IEEE_Very_Inverse.ToString());
                    this.graphType.Items.Add(ReferenceCurveType.IEC_F_IEEE_Extremely_Inverse.ToString());
                    referenceGraphData.measured = "A";
                    this.lbl_I_set.Text = Languages.Translate.T("Start I (A)");

                }
                else if (measurements.X_UNIT == "V")
                {
                    this.graphType.Items.Add(ReferenceCurveType.Definite_Time_Over.ToString());
                    referenceGraphData.measured = "V";
                    this.lbl_I_set.Text = Languages.Translate.T("Start U (V)");

                }
                else if (measurements.X_UNIT == "Hz")
                {
                    this.graphType.Items.Add(ReferenceCurveType.Definite_Time_Over.ToString());
                    referenceGraphData.measured = "Hz";
                    this.lbl_I_set.Text = Languages.Translate.T("Start f (Hz)");

                }
            }
        }
        /// <summary>
        /// Runs when a row is selected. It rebuilds the type list for that row, selects the curve's
        /// type and sets whether the type may be changed. It then loads the curve into the text
        /// boxes. DefTime is stored in seconds and shown in ms, so 0.1 shows as "100". MinTime is
        /// shown as stored.
        /// </summary>
        private void lbx_Curves_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.lbx_Curves.SelectedItem.ToString()) && !changing)
            {
                changing = true;
                lbxCurvesIndex = lbx_Curves.SelectedIndex;
                // The first row gets the full type list. Whether the selected curve is Under
                // decides the reduced list for later rows.
                SetGraphTypes(_measurements, (lbxCurvesIndex == 0), (referenceGraphData.Curves[lbx_Curves.SelectedIndex].type == ReferenceCurveType.Definite_Time_Under));
                for (int i = 0; i < this.graphType.Items.Count; ++i)
                {
                    if ((ReferenceCurveType)Enum.Parse(typeof(ReferenceCurveType), this.graphType.Items[i].ToString(), true) == referenceGraphData.Curves[lbx_Curves.SelectedIndex].type)
                    {
                        // Selecting the item fires graphType_SelectedIndexChanged. Because
                        // changing is true, this only updates which inputs are visible and does
                        // not rewrite the curve.
                        this.graphType.SelectedIndex = i;
                    }
                    // Later rows are locked to their type unless expert mode is on. Even in expert
                    // mode, a later Under row stays locked, and a list with fewer than two types
                    // is always locked.
                    if ((lbx_Curves.SelectedIndex > 0) && (sysSetup.EXPERT_MODE_ON_OFF != 1))
                    {
                        this.graphType.Enabled = false;
                    }
                    else
                    {
                        if (referenceGraphData.Curves[lbx_Curves.SelectedIndex].type == ReferenceCurveType.Definite_Time_Under && lbx_Curves.SelectedIndex > 0)
                        {
                            this.graphType.Enabled = false;
                        }
                        else
                        {
                            this.graphType.Enabled = true;
                        }
                        if (graphType.Items.Count < 2)
                        {
                            this.graphType.Enabled = false;
                        }
                    }
                    
                }

                this.txt_I_set.Text = referenceGraphData.Curves[lbx_Curves.SelectedIndex].i_set.ToString();
                this.txt_TM.Text = referenceGraphData.Curves[lbx_Curves.SelectedIndex].timeMultiplier.ToString();
                this.txt_defTime.Text = (referenceGraphData.Curves[lbx_Curves.SelectedIndex].DefTime * 1000).ToString();
                this.txt_minTime.Text = referenceGraphData.Curves[lbx_Curves.SelectedIndex].MinTime.ToString();
            }
            // During the constructor, changing is already true from FillLbxCurves, so the block
            // above is skipped. These lines load the first row instead.
            if (initial)
            {
                this.txt_I_set.Text = referenceGraphData.Curves[lbx_Curves.SelectedIndex].i_set.ToString();
                this.txt_TM.Text = referenceGraphData.Curves[lbx_Curves.SelectedIndex].timeMultiplier.ToString();
                this.txt_defTime.Text = (referenceGraphData.Curves[lbx_Curves.SelectedIndex].DefTime * 1000).ToString();
                this.txt_minTime.Text = referenceGraphData.Curves[lbx_Curves.SelectedIndex].MinTime.ToString();
            }
            // Cleared whatever its value was on entry. A caller that set changing before changing
            // SelectedIndex finds it false again afterwards.
            changing = false;
           
        }

        /// <summary>
        /// Appends one row per curve and then restores the selection, so callers must clear
        /// lbx_Curves.Items first. With calculate, GetFinalCurve recalculates the curves before the
        /// preview is redrawn. The constructor passes false, and edits and deletes pass true.
        /// </summary>
        private void FillLbxCurves(bool calculate)
        {
            changing = true;
            if (referenceGraphData.Curves.Count > 0)
            {
                referenceGraphData.GetFinalCurve(_measurements, calculate);
                // Runs only when curves exist. After the last curve is deleted, Delete_Click
                // redraws the preview itself.
                this.Update_Preview();
            }
            foreach (ReferenceCurve Curve in referenceGraphData.Curves)
            {
                String measuredValue = "";
                if (referenceGraphData.measured == "A")
                {
                    measuredValue = Languages.Translate.T(" Start I: ");
                }
                else if (referenceGraphData.measured == "V")
                {
                    measuredValue = Languages.Translate.T(" Start U: ");
                }
                else if (referenceGraphData.measured == "Hz")
                {
                    measuredValue = Languages.Translate.T(" Start f: ");
                }
                // Example row: a Definite_Time curve with i_set 2 and DefTime 0.1 in amps reads
                // "Definite_Time Start I: 2 (A) Def Time: 100 (ms)", built from the translated
                // fragments. A curve whose inUse is false gets " (!)" appended. Curves of other
                // types get no row.
                switch (Curve.type)
                {
                    case ReferenceCurveType.IEC_A_Inverse:
                    case ReferenceCurveType.IEC_B_Very_Inverse:
                    case ReferenceCurveType.IEC_C_Extremely_Inverse:
                    case ReferenceCurveType.IEC_D_IEEE_Moderately_Inverse:
                    case ReferenceCurveType.IEC_E_IEEE_Very_Inverse:
                    case ReferenceCurveType.IEC_F_IEEE_Extremely_Inverse:
                        if (Curve.inUse == true)
                        {
                            this.lbx_Curves.Items.Add(Curve.type.ToString() + (measuredValue + Curve.i_set.ToString() + " (" + referenceGraphData.measured + ")") + Languages.Translate.T(" TM: ") + Curve.timeMultiplier.ToString());
                        }
                        else
                        {
                            this.lbx_Curves.Items.Add(Curve.type.ToString() + (measuredValue + Curve.i_set.ToString() + " (" + referenceGraphData.measured + ")") + Languages.Translate.T(" TM: ") + Curve.timeMultiplier.ToString() + " (!)");
                        }
                        break;
                    case ReferenceCurveType.Definite_Time:
                    case ReferenceCurveType.Definite_Time_Under:
                    case ReferenceCurveType.Definite_Time_Over:
                        if (Curve.inUse == true)
                        {
                            this.lbx_Curves.Items.Add(Curve.type.ToString() + (measuredValue + Curve.i_set.ToString() + " (" + referenceGraphData.measured + ")") + Languages.Translate.T(" Def Time: ") + (Curve.DefTime * 1000).ToString() + Languages.Translate.T(" (ms)"));
                        }
                        else
                        {
                            this.lbx_Curves.Items.Add(Curve.type.ToString() + (measuredValue + Curve.i_set.ToString() + " (" + referenceGraphData.measured + ")") + Languages.Translate.T(" Def Time: ") + (Curve.DefTime * 1000).ToString() + Languages.Translate.T(" (ms)") + " (!)");
                        }
                        break;
                    default:

                        break;
                }
            }
            // Restores the remembered row, or the last row when the list is shorter. For example,
            // after deleting from three rows with index 2 remembered, row 1 is selected. Setting
            // SelectedIndex runs the list handler, which sees changing as true.
            if (this.lbx_Curves.Items.Count > 0 && this.lbx_Curves.Items.Count > lbxCurvesIndex)
            {
                this.lbx_Curves.SelectedIndex = lbxCurvesIndex;
            }
            else if (this.lbx_Curves.Items.Count > 0 && this.lbx_Curves.Items.Count <= lbxCurvesIndex)
            {
                this.lbx_Curves.SelectedIndex = this.lbx_Curves.Items.Count - 1;
            }

            // The curve limit is three, or four in expert mode. This check is repeated in
            // ChangeGraphType and btn_add_Click.
            if(referenceGraphData.Curves.Count < 3 || (sysSetup.EXPERT_MODE_ON_OFF == 1 && referenceGraphData.Curves.Count < 4))
            {
                this.btn_add.Enabled = true;
            }
            else
            {
                this.btn_add.Enabled = false;
            }
            changing = false;
        }

        /// <summary>
        /// Opens the keypad for the tapped box and applies the result once the dialog closes.
        /// activeControl guards against a second keypad from focus events fired while the first is
        /// open. It also tells EventListener_KeypadConfirm which box to write to, so it must be set
        /// before the keypad is shown.
        /// </summary>
        void txt_GotFocus(object sender, EventArgs e)
        {
            if (activeControl == null)
            {
                activeControl = (TextBox)sender;
                ShowNumericalKeypadView(sender, ((TextBox)sender).Text);
                // Pushes the possibly changed text into the selected curve and refreshes the list
                // and preview. If there are no curves yet, this does nothing.
                txt_TextChanged();
                activeControl = null;
                // Moves focus off the text box, so tapping the same box again raises GotFocus once
                // more.
                this.lbl_I_set.Focus();
            }
        }

        /// <summary>
        /// Index -1 comes from SetGraphTypes clearing the list. If no reference data exists yet,
        /// picking a type adds a curve at once from the current text boxes. Otherwise, a choice by
        /// the user (changing is false) is applied to the selected curve.
        /// </summary>
        private void graphType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.graphType.SelectedIndex != -1)
            {
                ChangeGraphType();
                if (referenceGraphData.referenceData == false)
                {
                    btn_add_Click(sender, e);
                    txt_TextChanged();
                }
                else if (!changing)
                {
                    txt_TextChanged();
                }
            }
        }

        /// <summary>
        /// Shows the inputs for the selected type. Inverse curves use start value, TM and, in
        /// expert mode only, minimum time. The definite-time types use start value and definite
        /// time.
        /// </summary>
        private void ChangeGraphType()
        {
            // Combo box items are enum names, so the selected text parses back to its
            // ReferenceCurveType, ignoring case.
            ReferenceCurveType type = (ReferenceCurveType)Enum.Parse(typeof(ReferenceCurveType), this.graphType.SelectedItem.ToString(), true);
            switch (type)
            {
                case ReferenceCurveType.IEC_A_Inverse:
                case ReferenceCurveType.IEC_B_Very_Inverse:
                case ReferenceCurveType.IEC_C_Extremely_Inverse:
                case ReferenceCurveType.IEC_D_IEEE_Moderately_Inverse:
                case ReferenceCurveType.IEC_E_IEEE_Very_Inverse:
                case ReferenceCurveType.IEC_F_IEEE_Extremely_Inverse:
                    {
                        SetInverseCurve();
                        break;
                    }
                case ReferenceCurveType.Definite_Time:
                case ReferenceCurveType.Definite_Time_Under:
                case ReferenceCurveType.Definite_Time_Over:
                    {
                        this.txt_defTime.Visible = true;
                        this.lbl_defTime.Visible = true;
                        this.txt_I_set.Visible = true;
                        this.lbl_I_set.Visible = true;
                        this.txt_TM.Visible = false;
                        this.lbl_TM.Visible = false;
                        this.txt_minTime.Visible = false;
                        this.lbl_minTime.Visible = false;
                        this.lbl_I_set.Dock = DockStyle.Top;
                        this.txt_I_set.Dock = DockStyle.Top;
                        this.lbl_defTime.Dock = DockStyle.Top;
                        this.txt_defTime.Dock = DockStyle.Top;
                        break;
                    }
                case ReferenceCurveType.None:
                default:
                    {
                        this.btn_add.Enabled = false;
                        break;
                    }
            }
            // The add button's final state comes from the curve count rule, whatever the switch
            // above set.
            if (referenceGraphData.Curves.Count < 3 || (sysSetup.EXPERT_MODE_ON_OFF == 1 && referenceGraphData.Curves.Count < 4))
            {
                this.btn_add.Enabled = true;
            }
            else
            {
                this.btn_add.Enabled = false;
            }
        }

        /// <summary>
        /// Used for the six inverse types. Outside expert mode, the minimum time box stays hidden
        /// and is forced to "0", so NewCurve always parses a minimum time of 0 there.
        /// </summary>
        private void SetInverseCurve()
        {
            this.btn_add.Enabled = true;
            this.txt_defTime.Visible = false;
            this.lbl_defTime.Visible = false;
            this.txt_I_set.Visible = true;
            this.lbl_I_set.Visible = true;
            this.txt_TM.Visible = true;
            this.lbl_TM.Visible = true;

            if (sysSetup.EXPERT_MODE_ON_OFF == 1)
            {
                this.txt_minTime.Visible = true;
                this.lbl_minTime.Visible = true;
            }
            else
            {
                this.txt_minTime.Text = "0";
            }
            this.lbl_I_set.Dock = DockStyle.Top;
            this.txt_I_set.Dock = DockStyle.Top;
            this.lbl_TM.Dock = DockStyle.Top;
            this.txt_TM.Dock = DockStyle.Top;
            this.lbl_minTime.Dock = DockStyle.Top;
            this.txt_minTime.Dock = DockStyle.Top;
        }

        /// <summary>
        /// Chooses the keypad caption and unit from the box being edited; a sender that matches no
        /// box gets only the unit in parentheses. ShowDialog blocks until the keypad closes, and
        /// the OK value has already been written into activeControl by then. keypad is cleared
        /// afterwards, so it only refers to an open dialog.
        /// </summary>
        private void ShowNumericalKeypadView(object sender, string value_text)
        {
            string label = " (" + _measurements.X_UNIT + ")";
            string unit = _measurements.X_UNIT;
            if (sender == this.txt_I_set)
            {
                label = Languages.Translate.T("Start Value") + " (" + _measurements.X_UNIT + ")";
            }
            else if (sender == this.txt_defTime)
            {
                label = Languages.Translate.T("Time (ms)");
                unit = "ms";
            }
            else if (sender == this.txt_TM)
            {
                label = Languages.Translate.T("Time Mulitplier");
                unit = "TM";
            }
            else if (sender == this.txt_minTime)
            {
                label = Languages.Translate.T("Time (ms)");
                unit = "ms";
            }
            keypad = new GenericToolsForm<KeypadUi>(
                new KeypadUi(
                    label,
                    new SuperSverker.hmi.tools.Keypad.Type.PropertyType(
                        new SuperSverker.hmi.applications.GraphType(sender, value_text, unit)),
                        value_text));
            keypad.TopMost = true;

            keypad.Child.KeypadConfirmHandler += this.EventListener_KeypadConfirm;

            keypad.ShowDialog();
            keypad = null;
        }
        /// <summary>
        /// Only the Ok function copies the value. Any other keypad function leaves the text box as
        /// it was.
        /// </summary>
        private void EventListener_KeypadConfirm(Object sender, NumericalKeypadEventArgs e)
        {
            if (e.Function == SuperSverker.hmi.tools.Keypad.Enumerations.FunctionEnum.Ok)
            {
                this.activeControl.Text = e.KeypadValue;
            }
        }

        /// <summary>
        /// Adds a curve built from the current inputs. NewCurve also appends its list row, so the
        /// new row is last. Selecting it then runs the list handler with changing cleared, which
        /// rebuilds the type list and reloads the text boxes for that row.
        /// </summary>
        private void btn_add_Click(object sender, EventArgs e)
        {
            if (referenceGraphData.Curves.Count < 3 || (sysSetup.EXPERT_MODE_ON_OFF == 1 && referenceGraphData.Curves.Count < 4) )
            {
                changing = true;
                // NewCurve may return null when the text does not parse. In that case nothing
                // is added to Curves.
                ReferenceCurve curve = this.NewCurve(true);
                if (curve != null)
                {
                    referenceGraphData.Curves.Add(curve);
                }
                if (referenceGraphData.Curves.Count < 3 || (sysSetup.EXPERT_MODE_ON_OFF == 1 && referenceGraphData.Curves.Count < 4))
                {
                    this.btn_add.Enabled = true;
                }
                else
                {
                    this.btn_add.Enabled = false;
                }
                changing = false;
                // If NewCurve returned null, no row was added and this reselects the existing last
                // row, or -1 when the list is empty.
                this.lbx_Curves.SelectedIndex = (lbx_Curves.Items.Count - 1);
                lbxCurvesIndex = lbx_Curves.SelectedIndex;
            }
        }
        /// <summary>
        /// Builds a curve from the selected type and the text boxes. It returns null when a needed
        /// box does not parse, when the type has no case, or when anything throws. With newItem
        /// set, it also appends the matching list row.
        /// </summary>
        private ReferenceCurve NewCurve(bool newItem)
        {
            try
            {
                ReferenceCurveType type = (ReferenceCurveType)Enum.Parse(typeof(ReferenceCurveType), this.graphType.SelectedItem.ToString(), true);
                // An Over or Under choice is applied to every existing curve, so all curves in the
                // list keep one direction.
                if (type == ReferenceCurveType.Definite_Time_Over || type == ReferenceCurveType.Definite_Time_Under)
                {
                    foreach (ReferenceCurve rCurve in referenceGraphData.Curves)
                    {
                        rCurve.type = type;
                    }
                }
                else if (sysSetup.EXPERT_MODE_ON_OFF != 1 && referenceGraphData.Curves.Count > 0)
                {
                    // Outside expert mode, only the first curve may be inverse: added or later
                    // curves are forced to Definite_Time. The combo box is reset to the selected
                    // row's type; changing is set by both callers, so this does not rewrite the
                    // curve again.
                    if (newItem == true || this.lbx_Curves.SelectedIndex != 0)
                    {
                        type = ReferenceCurveType.Definite_Time;
                        for (int i = 0; i < this.graphType.Items.Count; ++i)
                        {
                            if ((ReferenceCurveType)Enum.Parse(typeof(ReferenceCurveType), this.graphType.Items[i].ToString(), true) == referenceGraphData.Curves[lbx_Curves.SelectedIndex].type)
                            {
                                this.graphType.SelectedIndex = i;
                                break;
                            }
                        }
                    }
                }
                // Passed to every curve as GraphResolution.
                int res = 1000;
                switch (type)
                {
                    case ReferenceCurveType.IEC_A_Inverse:
                    case ReferenceCurveType.IEC_B_Very_Inverse:
                    case ReferenceCurveType.IEC_C_Extremely_Inverse:
                    case ReferenceCurveType.IEC_D_IEEE_Moderately_Inverse:
                    case ReferenceCurveType.IEC_E_IEEE_Very_Inverse:
                    case ReferenceCurveType.IEC_F_IEEE_Extremely_Inverse:
                        if (TryDouble(this.txt_I_set.Text) && TryDouble(this.txt_TM.Text) && TryDouble(this.txt_minTime.Text))
                        {
                            ReferenceCurve rc = new ReferenceCurve();
                            rc.GraphResolution = res;
                            rc.timeMultiplier = double.Parse(this.txt_TM.Text);
                            rc.i_set = double.Parse(this.txt_I_set.Text);
                            rc.type = type;
                            rc.MinTime = double.Parse(this.txt_minTime.Text);
                            // The curve's upper limit is the largest measured value divided by
                            // 1000, times 1.5. For example, a maxMeasXvalue of 10000 gives 15.
                            // Definite_Time below uses 1.3 instead.
                            rc.I_max = (_measurements.maxMeasXvalue / 1000) * 1.5;
                            referenceGraphData.referenceData = true;
                            if (newItem == true)
                            {
                                // The row text is built from the text box strings and always says
                                // "(A)". FillLbxCurves later rebuilds the row from the stored
                                // values.
                                this.lbx_Curves.Items.Add(type.ToString() + Languages.Translate.T(" Start I: ") + this.txt_I_set.Text + Languages.Translate.T(" (A) TM: ") + this.txt_TM.Text);
                            }
                            return rc;
                        }
                        break;
                    case ReferenceCurveType.Definite_Time:
                        if (TryDouble(this.txt_I_set.Text) && TryDouble(this.txt_defTime.Text))
                        {
                            ReferenceCurve rc = new ReferenceCurve();
                            rc.GraphResolution = res;
                            rc.i_set = double.Parse(this.txt_I_set.Text);
                            rc.I_max = (_measurements.maxMeasXvalue / 1000) * 1.3;
                            // The box holds milliseconds and the curve stores seconds: "100"
                            // becomes 0.1.
                            rc.DefTime = double.Parse(this.txt_defTime.Text) / 1000;
                            rc.type = type;
                            referenceGraphData.referenceData = true;
                            if (newItem == true)
                            {
                                this.lbx_Curves.Items.Add(type.ToString() + Languages.Translate.T(" Start I: ") + this.txt_I_set.Text + Languages.Translate.T(" (A) Def Time: ") + this.txt_defTime.Text + Languages.Translate.T(" (ms)"));
                            }
                            return rc;
                        }
                        break;
                    case ReferenceCurveType.Definite_Time_Under:
                    case ReferenceCurveType.Definite_Time_Over:
                        if (TryDouble(this.txt_I_set.Text) && TryDouble(this.txt_defTime.Text))
                        {
                            ReferenceCurve rc = new ReferenceCurve();
                            rc.GraphResolution = res;
                            rc.i_set = double.Parse(this.txt_I_set.Text);
                            rc.I_max = (_measurements.maxMeasXvalue / 1000) * 1.5;
                            rc.DefTime = double.Parse(this.txt_defTime.Text) / 1000;
                            rc.type = type;
                            referenceGraphData.referenceData = true;
                            if (newItem == true)
                            {
                                // The row is labelled by unit. Any unit other than Hz, A or V gets
                                // no row here, although the curve is still returned.
                                if (_measurements.X_UNIT == "Hz")
                                {
                                    this.lbx_Curves.Items.Add(type.ToString() + Languages.Translate.T(" Start f: ") + this.txt_I_set.Text + Languages.Translate.T(" (Hz) Def Time: ") + this.txt_defTime.Text + Languages.Translate.T(" (ms)"));
                                }
                                else if (_measurements.X_UNIT == "A")
                                {
                                    this.lbx_Curves.Items.Add(type.ToString() + Languages.Translate.T(" Start I: ") + this.txt_I_set.Text + Languages.Translate.T(" (A) Def Time: ") + this.txt_defTime.Text + Languages.Translate.T(" (ms)"));
                                }
                                else if (_measurements.X_UNIT == "V")
                                {
                                    this.lbx_Curves.Items.Add(type.ToString() + Languages.Translate.T(" Start U: ") + this.txt_I_set.Text + Languages.Translate.T(" (V) Def Time: ") + this.txt_defTime.Text + Languages.Translate.T(" (ms)"));
                                }
                                
                            }
                            return rc;
                        }
                        break;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private bool TryDouble(string s)
        {
            try
            {
                Convert.ToDouble(s);
                return true;
            }
            catch (Exception e)
            {
                e.ToString();
                return false;
            }
        }
        /// <summary>
        /// Writes the curve set to CURVES_SETTINGS and sets the session flags so it is included and
        /// reloaded. Subscribers to ExitForm are told before the form closes.
        /// </summary>
        private void btn_ok_Click(object sender, EventArgs e)
        {
            if (referenceGraphData != null)
            {
                logic.Sessions.SessionPrefaultFault.CURVES_SETTINGS.Save2Reg(referenceGraphData);
                logic.Sessions.SessionPrefaultFault.IncludeReferenceSettings = true;
                logic.Sessions.SessionPrefaultFault.LoadSavedData = true;
            }
            this.DialogResult = DialogResult.OK;

            EventHandler handler = this.ExitForm;
            if (handler != null)
            {
                handler(this, e);
            }

            base.Close();

        }

        /// <summary>
        /// Closes without calling Save2Reg. Edits made to the curve objects in memory are not
        /// written back by this path.
        /// </summary>
        private void btn_cancel_click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;

            EventHandler handler = this.ExitForm;
            if (handler != null)
            {
                handler(this, e);
            }

            base.Close();
        }

        /// <summary>
        /// Removes the selected curve and rebuilds the list with recalculation. The remembered row
        /// index is clamped by FillLbxCurves. If the last curve is removed, referenceData becomes
        /// false, so the next type choice adds a new curve at once.
        /// </summary>
        private void Delete_Click(object sender, EventArgs e)
        {
            if (lbx_Curves.SelectedIndex != -1)
            {
                changing = true;
                referenceGraphData.Curves.RemoveAt(lbx_Curves.SelectedIndex);
                // FillLbxCurves only appends, so the old rows must be removed first.
                this.lbx_Curves.Items.Clear();
                changing = false;
                if (referenceGraphData.Curves.Count < 1)
                {
                    referenceGraphData.referenceData = false;
                }
                FillLbxCurves(true);
                if (lbx_Curves.Items.Count < 1)
                {
                    // With no curves left, FillLbxCurves skips the redraw, so the preview is
                    // refreshed here to drop the deleted curve.
                    Update_Preview();
                }
            }
        }

        /// <summary>
        /// Applies the text boxes to the selected curve. ValidateValues may first correct the start
        /// value. The curve is then rebuilt and replaced; if NewCurve returns null the old curve
        /// stays. Finally the list and preview are rebuilt with recalculation.
        /// </summary>
        private void txt_TextChanged()
        {
            if (referenceGraphData.Curves.Count < 1)
            {
                return;
            }
            if (this.lbx_Curves.SelectedIndex != -1)
            {

                changing = true;
                ValidateValues();
                ReferenceCurve curve = this.NewCurve(false);
                if (curve != null)
                {
                    referenceGraphData.Curves[lbx_Curves.SelectedIndex] = curve;
                }
                this.lbx_Curves.Items.Clear();
                changing = false;
                FillLbxCurves(true);
                
            }
        }

        /// <summary>
        /// Outside expert mode, the start values of successive curves must not go backwards. For
        /// non-Under types, each start must be at least the previous curve's; for Under, at most. A
        /// value that breaks this is replaced with the previous start value. For example, with a
        /// previous start of 2 on a Definite_Time curve, typing 1.5 gives "2".
        /// </summary>
        private void ValidateValues()
        {
            if (lbx_Curves.SelectedIndex != -1)
            {
                if (sysSetup.EXPERT_MODE_ON_OFF != 1 && referenceGraphData.Curves.Count > 0)
                {
                    ReferenceCurveType type = (ReferenceCurveType)Enum.Parse(typeof(ReferenceCurveType), this.graphType.SelectedItem.ToString(), true);
                    if (lbx_Curves.SelectedIndex > 0)
                    {
                        if (referenceGraphData.Curves[lbx_Curves.SelectedIndex - 1].i_set <= Double.Parse(this.txt_I_set.Text) && type != ReferenceCurveType.Definite_Time_Under)
                        {
                        }
                        else if (type == ReferenceCurveType.Definite_Time_Under && referenceGraphData.Curves[lbx_Curves.SelectedIndex - 1].i_set >= Double.Parse(this.txt_I_set.Text))
                        {
                        }
                        else
                        {
                            this.txt_I_set.Text = referenceGraphData.Curves[lbx_Curves.SelectedIndex - 1].i_set.ToString();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Points the preview at the current curve set before redrawing, so it draws the latest
        /// data.
        /// </summary>
        private void Update_Preview()
        {
            this.preview.referenceGraphData = referenceGraphData;
            this.preview.Refresh();
        }

    }
}
