/*
 * Builds, places and refreshes the row of buttons that configure one binary input (the `Type`
 * given at construction) on a `BiConfigNew` form. Every button handler first writes its change
 * into the shared setup held by `m_BiConfigLogic.BiSetupWrapper` through `BiSetupHelper`, then
 * redraws through `SetCurrentStateToControls`. That redraw picks one of three layouts from the
 * wrapper's `WorkingMode`: the table layout, a global sequencer layout, or a per-state sequencer
 * layout. The constructor creates the controls and syncs them to the setup, but they only appear
 * on the form once `ShowControls` is called. The public AND/timing methods are entry points for
 * buttons owned elsewhere, and `Dispose` detaches the handlers this class attached.
 */
using Languages;
using SuperSverker.hmi.controls.buttons;
using SuperSverker.hmi.tools.Keypad;
using SuperSverker.hmi.tools.Keypad.Type;
using SuperSverker.logic;
using System;
using System.Drawing;
using System.Windows.Forms;
using SuperSverker.hmi.tools.Keypad.Enumerations;
using SverkerDLL;
using ButtonState = SuperSverker.hmi.controls.buttons.ButtonState;

namespace SuperSverker.hmi.tools
{
    /// <summary>
    /// Class handling Binary inputs
    /// </summary>
    public class BiConfigLogicInputSpecific : IDisposable
    {
        #region Variables
        /// <summary>
        /// Source and sink of all configuration state; every handler reads and writes
        /// `BiSetupWrapper` through this reference and calls `Update` on it after on/off or
        /// AND/trip changes.
        /// </summary>
        private IBiConfigLogic m_BiConfigLogic;
        /// <summary>
        /// Form whose numbered panels receive the controls in `ShowControls`.
        /// </summary>
        private BiConfigNew m_BiForm;

        private UppDownDisableImageButton m_Voltage;
        /// <summary>
        /// Only created when `Type` is `BinaryInput1`, so it stays null for the other inputs; every
        /// use outside `Dispose` is guarded by the same `Type` check.
        /// </summary>
        private Button m_VoltageLevel;
        private UppDownDisableImageButton m_Contact;

        private UppDownDisableImageButton m_NormallyOpen;
        private UppDownDisableImageButton m_NormallyClosed;
        private UppDownDisableImageButton m_Changing;
        private SelectionImageButton m_BiOnOff;
        private Button m_FilterTime;
        /// <summary>
        /// Scratch value shared by `OpenFilterTimerSetForm` and `EventListener_KeypadConfirm`:
        /// seeded with the current filter time before the keypad opens, overwritten only on OK,
        /// then copied back.
        /// </summary>
        private int m_FilterTimeValue;

        /// <summary>
        /// Guards `Dispose(bool)` so a second call does nothing.
        /// </summary>
        private bool m_IsDisposed = false;
        
        // 0 = Binary Input 
        // 1 = Binary Input with Timing
        // 2 = Sequencer 
        private int TimingMode_BI;

        private bool ExpertMode;
        #endregion

        #region Properties
        /// <summary>
        /// Set once in the constructor; selects which of the four inputs' fields and flags every
        /// helper call and switch in this class addresses.
        /// </summary>
        public BinaryInputType Type
        {
            get; private set;
        }
        #endregion

        #region Constructor
        /// <summary>
        /// `timingMode_BI` follows the 0/1/2 meaning noted on the field and is compared against
        /// those values in the refresh and AND/timing methods.
        /// </summary>
        public BiConfigLogicInputSpecific(BiConfigNew biForm, IBiConfigLogic biConfigLogic, BinaryInputType type, bool expertMode, int timingMode_BI)
        {
            m_BiForm = biForm;
            m_BiConfigLogic = biConfigLogic;
            Type = type;

            TimingMode_BI = timingMode_BI;
            ExpertMode = expertMode;
 
            // Must run before the state sync, because the refresh methods dereference every button
            // field.
            CreateControls();
            SetCurrentStateToControls();
            // Notifies the logic once the controls reflect the current setup.
            m_BiConfigLogic.Update();
        }
        #endregion

        #region private methods
        /// <summary>
        /// Each image button is wired to a handler that edits the setup and redraws; the two plain
        /// buttons open dialogs instead.
        /// </summary>
        private void CreateControls()
        {
            m_Voltage = new UppDownDisableImageButton("Voltage_120x55.bmp");
            m_Voltage.button_event += m_Voltage_button_event;

            // The voltage-level button exists only for input 1, matching the
            // `HT_Voltage`/`LT_Voltage` fields edited by its dialog.
            if (Type == BinaryInputType.BinaryInput1)
            {
                m_VoltageLevel = new Button();
                m_VoltageLevel.BackColor = Color.FromArgb(255, 200, 46);
                m_VoltageLevel.Font = new Font("Tahoma", (float)18, System.Drawing.FontStyle.Bold);
                m_VoltageLevel.Click += (m_VoltageLevel_Click);
                // Without registry access the level cannot be edited, so the button is shown but
                // disabled from the start.
                if (!m_BiConfigLogic.WorkWithRegistry)
                {
                    m_VoltageLevel.Enabled = false;
                }
            }

            m_Contact = new UppDownDisableImageButton("Contact_120x55.bmp");
            m_Contact.button_event += m_Contact_button_event;

            m_NormallyOpen = new UppDownDisableImageButton("NO_120x55.bmp");
            m_NormallyOpen.button_event += m_NormallyOpen_button_event;

            m_NormallyClosed = new UppDownDisableImageButton("NC_120x55.bmp");
            m_NormallyClosed.button_event += m_NormallyClosed_button_event;

            m_Changing = new UppDownDisableImageButton("Change_120x55.bmp");
            m_Changing.button_event += m_Changing_button_event;

            m_BiOnOff = new SelectionImageButton("BI-ON-OFF_120x55.bmp");
            m_BiOnOff.button_event += m_BiOnOff_button_event;

            // Same yellow style as the voltage-level button; its text is filled in by the refresh
            // methods as a whole number followed by " ms".
            m_FilterTime = new Button();
            m_FilterTime.BackColor = Color.FromArgb(255, 200, 46);
            m_FilterTime.Font = new Font("Tahoma", (float)18, System.Drawing.FontStyle.Bold);
            m_FilterTime.Click += m_FilterTime_Click;
            if (!m_BiConfigLogic.WorkWithRegistry)
            {
                m_FilterTime.Enabled = false;
            }
        }

        /// <summary>
        /// Places the controls into panels 1 to 8 by fixed position; panel 2 is left untouched for
        /// inputs other than input 1, since no level button exists for them.
        /// </summary>
        public void ShowControls()
        {
            m_BiForm.AddPanel1Control(m_Voltage);

            if (Type == BinaryInputType.BinaryInput1)
            {
                m_BiForm.AddPanel2Control(m_VoltageLevel);
            }

            m_BiForm.AddPanel3Control(m_Contact);
            m_BiForm.AddPanel4Control(m_NormallyOpen);
            m_BiForm.AddPanel5Control(m_NormallyClosed);
            m_BiForm.AddPanel6Control(m_Changing);
            m_BiForm.AddPanel7Control(m_BiOnOff);
            m_BiForm.AddPanel8Control(m_FilterTime);

        }

        /// <summary>
        /// Refreshes only the on/off button and the NO/NC/change buttons, reading state for this
        /// instance's `Type` property. When the input is in trip mode, or switched off, the three
        /// contact-mode buttons are shown disabled rather than hidden.
        /// </summary>
        public void UpdateControls(BinaryInputType type)
        {
            if (!BiSetupHelper.IsTripp(m_BiConfigLogic.BiSetupWrapper, Type))
            {
                m_BiOnOff.Visible = true;

                // The assignment both stores the on/off state into the selection button and
                // decides the branch, so the button's selection always matches the setup after
                // this line.
                if (m_BiOnOff.Selected = BiSetupHelper.IsOn(m_BiConfigLogic.BiSetupWrapper, Type))
                {
                    m_NormallyClosed.ButtonState = BiSetupHelper.IsNcActive(m_BiConfigLogic.BiSetupWrapper, Type) ? ButtonState.Down : ButtonState.Up;
                    m_NormallyOpen.ButtonState = BiSetupHelper.IsNoActive(m_BiConfigLogic.BiSetupWrapper, Type) ? ButtonState.Down : ButtonState.Up;
                    m_Changing.ButtonState = BiSetupHelper.IsChgActive(m_BiConfigLogic.BiSetupWrapper, Type) ? ButtonState.Down : ButtonState.Up;
                }
                else
                {
                    m_NormallyClosed.ButtonState = ButtonState.Disabled;
                    m_NormallyOpen.ButtonState = ButtonState.Disabled;
                    m_Changing.ButtonState = ButtonState.Disabled;
                }
            }
            else
            {
                // In trip mode the on/off button is hidden entirely, so the input cannot be
                // switched off from here.
                m_NormallyClosed.ButtonState = ButtonState.Disabled;
                m_NormallyOpen.ButtonState = ButtonState.Disabled;
                m_Changing.ButtonState = ButtonState.Disabled;

                m_BiOnOff.Visible = false;
            }
        }

        /// <summary>
        /// Central redraw called after every edit. `BI_SETUP_TABLE` uses the plain layout and
        /// `BI_SETUP_SEQ_GLOBAL` the global sequencer layout; any other mode, including
        /// `BI_SETUP_SEQ_LOCAL`, falls through to the per-state layout.
        /// </summary>
        private void SetCurrentStateToControls()
        {
            if (m_BiConfigLogic.BiSetupWrapper.WorkingMode == BI_SETUP_MODE.BI_SETUP_TABLE)
            {
                SetCurrentStateToControls_Default();
            }
            else if (m_BiConfigLogic.BiSetupWrapper.WorkingMode == BI_SETUP_MODE.BI_SETUP_SEQ_GLOBAL)
            {
                SetCurrentStateToControls_Sequencer_Global();
            }
            else
            {
                SetCurrentStateToControls_Sequencer_State();
            }
        }

        /// <summary>
        /// Table layout: when the input is on, voltage/contact, filter time and, depending on
        /// timing mode, NO/NC/change are shown with the stored states. When it is off, every
        /// control except the on/off button is hidden.
        /// </summary>
        private void SetCurrentStateToControls_Default()
        {
            if (BiSetupHelper.IsOn(m_BiConfigLogic.BiSetupWrapper, Type))
            {
                BiSetupWrapper biSetup = m_BiConfigLogic.BiSetupWrapper;

                m_Voltage.Visible = true;
                m_Contact.Visible = true;
                m_FilterTime.Visible = true;
                if (Type == BinaryInputType.BinaryInput1)
                {
                    m_VoltageLevel.Visible = true;
                }

                m_Voltage.ButtonState = BiSetupHelper.IsVoltageActive(biSetup, Type) ? ButtonState.Down : ButtonState.Up;


                // Level visibility is set again here so it follows the voltage flag, overriding
                // the unconditional `true` above; in contact mode the level button disappears.
                if (Type == BinaryInputType.BinaryInput1)
                {
                    m_VoltageLevel.Visible = BiSetupHelper.IsVoltageActive(biSetup, Type);
                    // The stored value is divided as floats and formatted with one decimal and
                    // culture separators, so `HT_Voltage` 24000 gives "24.0 V" and 1500 gives "1.5
                    // V".
                    double level = (float) biSetup.BiSetup.HT_Voltage / (float) 1000;
                    m_VoltageLevel.Text = level.ToString("N1") + " V";
                }

                // Voltage and contact share one flag with opposite meaning, so exactly one of the
                // two buttons shows as Down.
                m_Contact.ButtonState = BiSetupHelper.IsVoltageActive(biSetup, Type) ? ButtonState.Up : ButtonState.Down;

                // In timing mode 1, the contact-mode choice is hidden unless the input is set to
                // trip.
                if (TimingMode_BI == 1 && !BiSetupHelper.IsTripp(m_BiConfigLogic.BiSetupWrapper, Type))
                {
                    m_NormallyOpen.Visible = false;
                    m_NormallyClosed.Visible = false;
                    m_Changing.Visible = false;
                }
                else
                {
                    m_NormallyOpen.Visible = true;
                    m_NormallyClosed.Visible = true;
                    m_Changing.Visible = true;

                    m_NormallyOpen.ButtonState = (BiSetupHelper.IsNoActive(m_BiConfigLogic.BiSetupWrapper, Type) ? ButtonState.Down : ButtonState.Up);
                    m_NormallyClosed.ButtonState = (BiSetupHelper.IsNcActive(m_BiConfigLogic.BiSetupWrapper, Type) ? ButtonState.Down : ButtonState.Up);
                    m_Changing.ButtonState = (BiSetupHelper.IsChgActive(m_BiConfigLogic.BiSetupWrapper, Type) ? ButtonState.Down : ButtonState.Up);
                }

                // Re-enabled on each refresh, but only when working with the registry.
                m_FilterTime.Enabled = m_BiConfigLogic.WorkWithRegistry;

                m_BiOnOff.Selected = true;
                switch (Type)
                {
                    case BinaryInputType.BinaryInput1:
                        // Integer division truncates: an `F_Time_BI1` of 2500 displays as "2", and
                        // any value below 1000 displays as "0".
                        m_FilterTime.Text = (m_BiConfigLogic.BiSetupWrapper.BiSetup.F_Time_BI1 / 1000).ToString();
                        break;
                    case BinaryInputType.BinaryInput2:
                        m_FilterTime.Text = (m_BiConfigLogic.BiSetupWrapper.BiSetup.F_Time_BI2 / 1000).ToString();
                        break;
                    case BinaryInputType.BinaryInput3:
                        m_FilterTime.Text = (m_BiConfigLogic.BiSetupWrapper.BiSetup.F_Time_BI3 / 1000).ToString();
                        break;
                    case BinaryInputType.BinaryInput4:
                        m_FilterTime.Text = (m_BiConfigLogic.BiSetupWrapper.BiSetup.F_Time_BI4 / 1000).ToString();
                        break;
                }

                m_FilterTime.Text += " ms";
            }
            else
            {
                // Off: the controls are hidden but keep their last states, which are rewritten the
                // next time the input is switched on.
                m_NormallyOpen.Visible = false;
                m_NormallyClosed.Visible = false;
                m_Changing.Visible = false;

                m_Voltage.Visible = false;
                if (Type == BinaryInputType.BinaryInput1)
                {
                    m_VoltageLevel.Visible = false;
                }

                m_Contact.Visible = false;
                m_FilterTime.Visible = false;

                m_BiOnOff.Selected = false;
            }
        }


        /// <summary>
        /// Global sequencer layout: ignores the on/off flag, hides the on/off button, forces the
        /// selection to true and shows voltage/contact and filter time from the wrapper's own
        /// setup. NO/NC/change are hidden in every case.
        /// </summary>
        private void SetCurrentStateToControls_Sequencer_Global()
        {
            m_BiOnOff.Visible = false;

            m_Voltage.Visible = true;
            m_Contact.Visible = true;
            m_FilterTime.Visible = true;
            m_BiOnOff.Selected = true;
            if (Type == BinaryInputType.BinaryInput1)
            {
                m_VoltageLevel.Visible = true;
            }

            BiSetupWrapper biSetup = m_BiConfigLogic.BiSetupWrapper;

            m_Voltage.ButtonState = BiSetupHelper.IsVoltageActive(biSetup, Type) ? ButtonState.Down : ButtonState.Up;


            if (Type == BinaryInputType.BinaryInput1)
            {
                m_VoltageLevel.Visible = BiSetupHelper.IsVoltageActive(biSetup, Type);
                double level = (float) biSetup.BiSetup.HT_Voltage / (float)1000;
                m_VoltageLevel.Text = level.ToString("N1") + " V";
            }

            m_Contact.ButtonState = BiSetupHelper.IsVoltageActive(biSetup, Type) ? ButtonState.Up : ButtonState.Down;

            // Contact-mode buttons are never offered in the global sequencer layout.
            m_NormallyOpen.Visible = false;
            m_NormallyClosed.Visible = false;
            m_Changing.Visible = false;

            switch (Type)
            {
                case BinaryInputType.BinaryInput1:
                    m_FilterTime.Text = (m_BiConfigLogic.BiSetupWrapper.BiSetup.F_Time_BI1 / 1000).ToString();
                    break;
                case BinaryInputType.BinaryInput2:
                    m_FilterTime.Text = (m_BiConfigLogic.BiSetupWrapper.BiSetup.F_Time_BI2 / 1000).ToString();
                    break;
                case BinaryInputType.BinaryInput3:
                    m_FilterTime.Text = (m_BiConfigLogic.BiSetupWrapper.BiSetup.F_Time_BI3 / 1000).ToString();
                    break;
                case BinaryInputType.BinaryInput4:
                    m_FilterTime.Text = (m_BiConfigLogic.BiSetupWrapper.BiSetup.F_Time_BI4 / 1000).ToString();
                    break;
            }

            m_FilterTime.Text += " ms";
        
        }


        /// <summary>
        /// Per-state sequencer layout. Voltage/contact and the level are taken from the global
        /// setup, while NO/NC/change and filter time come from the state's own setup. Only the
        /// active one of voltage/contact is shown, and it is disabled.
        /// </summary>
        private void SetCurrentStateToControls_Sequencer_State()
        {
            if (BiSetupHelper.IsOn(m_BiConfigLogic.BiSetupWrapper, Type))
            {
                m_Voltage.Visible = true;
                m_Contact.Visible = true;
                m_FilterTime.Visible = true;
                if (Type == BinaryInputType.BinaryInput1)
                {
                    m_VoltageLevel.Visible = true;
                }

                // A temporary wrapper over `GlobalBiSetup` with the current `WorkingMode` copied
                // in, so the voltage helpers answer for the global setup rather than the per-state
                // one.
                BiSetupWrapper biSetup = new BiSetupWrapper(ref m_BiConfigLogic.BiSetupWrapper.GlobalBiSetup);
                biSetup.WorkingMode = m_BiConfigLogic.BiSetupWrapper.WorkingMode;

                m_Voltage.ButtonState = BiSetupHelper.IsVoltageActive(biSetup, Type) ? ButtonState.Down : ButtonState.Up;


                // In `BI_SETUP_SEQ_LOCAL` the level can only be viewed: it is greyed and disabled,
                // and nothing in this method turns it back on.
                if (Type == BinaryInputType.BinaryInput1)
                {
                    m_VoltageLevel.Visible = BiSetupHelper.IsVoltageActive(biSetup, Type);
                    double level = (float) biSetup.BiSetup.HT_Voltage / (float) 1000;
                    m_VoltageLevel.Text = level.ToString("N1") + " V";

                    if (m_BiConfigLogic.BiSetupWrapper.WorkingMode == BI_SETUP_MODE.BI_SETUP_SEQ_LOCAL)
                    {
                        m_VoltageLevel.BackColor = Color.DarkGray;
                        m_VoltageLevel.ForeColor = Color.White;
                        m_VoltageLevel.Enabled = false;
                    }
                }

                m_Contact.ButtonState = BiSetupHelper.IsVoltageActive(biSetup, Type) ? ButtonState.Up : ButtonState.Down;

                // Tests the state just assigned from the global voltage flag. With voltage active,
                // the voltage button stays visible but disabled and contact is hidden; otherwise
                // the reverse, so the type is display-only here.
                if (m_Voltage.ButtonState == ButtonState.Down)
                {
                    m_Voltage.ButtonState = ButtonState.Disabled;
                    m_Contact.Visible = false;
                }
                else
                {
                    m_Contact.ButtonState = ButtonState.Disabled;
                    m_Voltage.Visible = false;
                }

                // Same hiding rule as the table layout, but keyed to timing mode 2 (sequencer).
                // The selection is only set to true on the branch that shows NO/NC/change.
                if (TimingMode_BI == 2 && !BiSetupHelper.IsTripp(m_BiConfigLogic.BiSetupWrapper, Type))
                {
                    m_NormallyOpen.Visible = false;
                    m_NormallyClosed.Visible = false;
                    m_Changing.Visible = false;
                }
                else
                {
                    m_NormallyOpen.Visible = true;
                    m_NormallyClosed.Visible = true;
                    m_Changing.Visible = true;

                    m_NormallyOpen.ButtonState = (BiSetupHelper.IsNoActive(m_BiConfigLogic.BiSetupWrapper, Type) ? ButtonState.Down : ButtonState.Up);
                    m_NormallyClosed.ButtonState = (BiSetupHelper.IsNcActive(m_BiConfigLogic.BiSetupWrapper, Type) ? ButtonState.Down : ButtonState.Up);
                    m_Changing.ButtonState = (BiSetupHelper.IsChgActive(m_BiConfigLogic.BiSetupWrapper, Type) ? ButtonState.Down : ButtonState.Up);

                    m_BiOnOff.Selected = true;
                }

                // Filter time is read from the state's own setup, not from the global wrapper used
                // above, with the same truncating division by 1000.
                switch (Type)
                {
                    case BinaryInputType.BinaryInput1:
                        m_FilterTime.Text = (m_BiConfigLogic.BiSetupWrapper.BiSetup.F_Time_BI1 / 1000).ToString();
                        break;
                    case BinaryInputType.BinaryInput2:
                        m_FilterTime.Text = (m_BiConfigLogic.BiSetupWrapper.BiSetup.F_Time_BI2 / 1000).ToString();
                        break;
                    case BinaryInputType.BinaryInput3:
                        m_FilterTime.Text = (m_BiConfigLogic.BiSetupWrapper.BiSetup.F_Time_BI3 / 1000).ToString();
                        break;
                    case BinaryInputType.BinaryInput4:
                        m_FilterTime.Text = (m_BiConfigLogic.BiSetupWrapper.BiSetup.F_Time_BI4 / 1000).ToString();
                        break;
                }

                m_FilterTime.Text += " ms";

                // In local sequencer mode voltage, contact and filter time are locked as well,
                // with the filter button greyed like the level button.
                if (m_BiConfigLogic.BiSetupWrapper.WorkingMode == BI_SETUP_MODE.BI_SETUP_SEQ_LOCAL)
                {
                    m_Voltage.Enabled = false;
                    m_Contact.Enabled = false;
                    m_FilterTime.BackColor = Color.DarkGray;
                    m_FilterTime.ForeColor = Color.White;
                    m_FilterTime.Enabled = false;
                }
            }
            else
            {
                m_NormallyOpen.Visible = false;
                m_NormallyClosed.Visible = false;
                m_Changing.Visible = false;

                m_Voltage.Visible = false;
                if (Type == BinaryInputType.BinaryInput1)
                {
                    m_VoltageLevel.Visible = false;
                }

                m_Contact.Visible = false;
                m_FilterTime.Visible = false;

                m_BiOnOff.Selected = false;
            }
        }

        /// <summary>
        /// Voltage and contact both write the one voltage flag, `true` here and `false` in the
        /// contact handler, so pressing either one switches the pair.
        /// </summary>
        private void m_Voltage_button_event(UppDownDisableImageButton sender)
        {
            BiSetupHelper.SetVoltage(m_BiConfigLogic.BiSetupWrapper, Type, true);
            SetCurrentStateToControls();
        }

        /// <summary>
        /// Opens a modal editor over the current setup. `HT_Voltage` and `LT_Voltage` are copied
        /// back only when the editor's `updated` flag is set. The display is redrawn either way.
        /// </summary>
        private void m_VoltageLevel_Click(object sender, EventArgs e)
        {
                using (GenericToolsForm<Bi1VoltageSet> biVoltageSetForm = new GenericToolsForm<Bi1VoltageSet>(new Bi1VoltageSet(m_BiConfigLogic.BiSetupWrapper.BiSetup)))
                {
                    biVoltageSetForm.ShowDialog();

                    if (biVoltageSetForm.Child.updated)
                    {
                        m_BiConfigLogic.BiSetupWrapper.BiSetup.HT_Voltage = biVoltageSetForm.Child.BI_Setup.HT_Voltage;
                        m_BiConfigLogic.BiSetupWrapper.BiSetup.LT_Voltage = biVoltageSetForm.Child.BI_Setup.LT_Voltage;
                    }

                    SetCurrentStateToControls();
            }
        }

        /// <summary>
        /// Passes the filter-time field of the selected input by reference, so the dialog writes
        /// straight into that field of the shared setup.
        /// </summary>
        private void m_FilterTime_Click(object sender, EventArgs e)
        {
            switch (Type)
            {
                case BinaryInputType.BinaryInput1:
                    OpenFilterTimerSetForm(ref m_BiConfigLogic.BiSetupWrapper.BiSetup.F_Time_BI1);
                    break;
                case BinaryInputType.BinaryInput2:
                    OpenFilterTimerSetForm(ref m_BiConfigLogic.BiSetupWrapper.BiSetup.F_Time_BI2);
                    break;
                case BinaryInputType.BinaryInput3:
                    OpenFilterTimerSetForm(ref m_BiConfigLogic.BiSetupWrapper.BiSetup.F_Time_BI3);
                    break;
                case BinaryInputType.BinaryInput4:
                    OpenFilterTimerSetForm(ref m_BiConfigLogic.BiSetupWrapper.BiSetup.F_Time_BI4);
                    break;
            }
        }

        /// <summary>
        /// Shows a keypad with `timeMax` 999 and `timeMin` 0 and the current value in display
        /// units, for example 5000 shown as "5". The confirmed value is written back through
        /// `filterTime` after the dialog closes.
        /// </summary>
        private void OpenFilterTimerSetForm(ref int filterTime)
        {
            const int timeMax = 999;
            const int timeMin = 0;

            // Seeding with the current value means Cancel, or closing without OK, writes back the
            // unchanged time.
            m_FilterTimeValue = filterTime;

            using (var keyPadForm = new GenericToolsForm<KeypadUi>(new KeypadUi(Translate.T("Debounce filter"), new GenericTimeType(timeMax, timeMax, timeMin, timeMin), (filterTime / 1000).ToString("F0")))) 
            {
                // The handler is attached only while the modal dialog runs and detached
                // afterwards, so later keypad events cannot touch `m_FilterTimeValue`.
                keyPadForm.Child.KeypadConfirmHandler += EventListener_KeypadConfirm;
                keyPadForm.ShowDialog();
                keyPadForm.Child.KeypadConfirmHandler -= EventListener_KeypadConfirm;
                filterTime = m_FilterTimeValue;
            }

            // Redraws so the button shows the new value, e.g. an entry of "12" stored as 12000
            // displays as "12 ms".
            SetCurrentStateToControls();
        }
        /// <summary>
        /// Cancel returns without change, and any function other than OK is ignored. On OK the
        /// entry is scaled by 1000 and rounded to an int by `Convert.ToInt32`, so "12" becomes
        /// 12000.
        /// </summary>
        private void EventListener_KeypadConfirm(object sender, NumericalKeypadEventArgs args)
        {
            if (args.Function == FunctionEnum.Cancel)
            {
                return;
            }

            if (args.Function == FunctionEnum.Ok)
            {
                m_FilterTimeValue = Convert.ToInt32(Convert.ToDouble(args.KeypadValue) * 1000);
            }
        }

        private void m_Contact_button_event(UppDownDisableImageButton sender)
        {
            BiSetupHelper.SetVoltage(m_BiConfigLogic.BiSetupWrapper, Type, false);
            SetCurrentStateToControls();
        }

        /// <summary>
        /// NO, NC and change are mutually exclusive: each of the three handlers sets its own flag
        /// and clears the other two before redrawing.
        /// </summary>
        private void m_NormallyOpen_button_event(UppDownDisableImageButton sender)
        {
            BiSetupHelper.SetNo(m_BiConfigLogic.BiSetupWrapper, Type, true);
            BiSetupHelper.SetNc(m_BiConfigLogic.BiSetupWrapper, Type, false);
            BiSetupHelper.SetChg(m_BiConfigLogic.BiSetupWrapper, Type, false);
            SetCurrentStateToControls();
        }

        private void m_NormallyClosed_button_event(UppDownDisableImageButton sender)
        {
            BiSetupHelper.SetNo(m_BiConfigLogic.BiSetupWrapper, Type, false);
            BiSetupHelper.SetNc(m_BiConfigLogic.BiSetupWrapper, Type, true);
            BiSetupHelper.SetChg(m_BiConfigLogic.BiSetupWrapper, Type, false);
            SetCurrentStateToControls();
        }

        private void m_Changing_button_event(UppDownDisableImageButton sender)
        {
            BiSetupHelper.SetNo(m_BiConfigLogic.BiSetupWrapper, Type, false);
            BiSetupHelper.SetNc(m_BiConfigLogic.BiSetupWrapper, Type, false);
            BiSetupHelper.SetChg(m_BiConfigLogic.BiSetupWrapper, Type, true);
            SetCurrentStateToControls();
        }


        /// <summary>
        /// The new state is derived from the setup rather than from the button's own selection, so
        /// the toggle follows the stored flag.
        /// </summary>
        private void m_BiOnOff_button_event(SelectionImageButton sender)
        {
            // Toggle reg on/off
            bool selected = BiSetupHelper.IsOn(m_BiConfigLogic.BiSetupWrapper, Type);
            BiSetupHelper.SetSelected(m_BiConfigLogic.BiSetupWrapper, Type, !selected);
            SetCurrentStateToControls();
            // Runs after the redraw, so the logic is notified once the controls already show the
            // new on/off state.
            m_BiConfigLogic.Update();
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Handler for an external AND button: flips this input's AND flag only while the input is
        /// on. `Update` is called even when the input is off and nothing changed.
        /// </summary>
        public void AND_inputs(BiSelectionImageButton sender)
        {
            if (BiSetupHelper.IsOn(m_BiConfigLogic.BiSetupWrapper, Type))
            {
                bool selected = BiSetupHelper.IsAndActive(m_BiConfigLogic.BiSetupWrapper, Type);
                BiSetupHelper.SetAnd(m_BiConfigLogic.BiSetupWrapper, Type, !selected);


            }
            m_BiConfigLogic.Update();
        }

        /// <summary>
        /// Cycles an input that is on through three settings, written as (AND, trip): timing (0,0)
        /// goes to trip (0,1), then to trip with AND (1,1), then back to (0,0). An AND flag without
        /// trip, (1,0), also resets to (0,0). Off inputs are left untouched and nothing is updated.
        /// </summary>
        public void AND_Timing_inputs(BiSelectionImageButton sender)
        {

            if (BiSetupHelper.IsOn(m_BiConfigLogic.BiSetupWrapper, Type))
            {
                bool selectedAnd = BiSetupHelper.IsAndActive(m_BiConfigLogic.BiSetupWrapper, Type);
                // `timing` is true when the input is not in trip mode.
                bool timing = !BiSetupHelper.IsTripp(m_BiConfigLogic.BiSetupWrapper, Type);

                if (!selectedAnd && !timing)
                {
                    BiSetupHelper.SetAnd(m_BiConfigLogic.BiSetupWrapper, Type, true);
                }
                else if (selectedAnd && !timing)
                {
                    BiSetupHelper.SetAnd(m_BiConfigLogic.BiSetupWrapper, Type, false);
                    BiSetupHelper.SetTrip(m_BiConfigLogic.BiSetupWrapper, Type, false);
                }
                else if (selectedAnd)
                {
                    BiSetupHelper.SetAnd(m_BiConfigLogic.BiSetupWrapper, Type, false);
                    BiSetupHelper.SetTrip(m_BiConfigLogic.BiSetupWrapper, Type, false);
                }
                else
                {
                    BiSetupHelper.SetTrip(m_BiConfigLogic.BiSetupWrapper, Type, true);
                }

                m_BiConfigLogic.Update();
                SetCurrentStateToControls();
            }
        }

        /// <summary>
        /// Sequencer variant of the cycle, with transitions that depend on `TimingMode_BI`. Unlike
        /// `AND_Timing_inputs`, it calls only `Update` and does not redraw the controls here.
        /// </summary>
        public void AND_Timing_inputs_Seq(BiSelectionImageButton sender)
        {
            if (BiSetupHelper.IsOn(m_BiConfigLogic.BiSetupWrapper, Type))
            {
                bool selectedAnd = BiSetupHelper.IsAndActive(m_BiConfigLogic.BiSetupWrapper, Type);
                bool timing = !BiSetupHelper.IsTripp(m_BiConfigLogic.BiSetupWrapper, Type);

                if (!selectedAnd && !timing) 
                {
                    // From trip without AND (0,1): mode 2 returns to timing (0,0), while modes 0
                    // and 1 add AND, giving (1,1).
                    if (TimingMode_BI == 2)
                    {
                        BiSetupHelper.SetTrip(m_BiConfigLogic.BiSetupWrapper, Type, false);
                    }
                    else
                    {
                        BiSetupHelper.SetAnd(m_BiConfigLogic.BiSetupWrapper, Type, true);
                    }
                }
                else if (selectedAnd && !timing && TimingMode_BI == 1)
                {
                    BiSetupHelper.SetAnd(m_BiConfigLogic.BiSetupWrapper, Type, false);
                    BiSetupHelper.SetTrip(m_BiConfigLogic.BiSetupWrapper, Type, false);
                }
                else if (selectedAnd && TimingMode_BI == 0)
                {
                    BiSetupHelper.SetAnd(m_BiConfigLogic.BiSetupWrapper, Type, false);
                }
                else if (selectedAnd && TimingMode_BI == 1)
                {
                    BiSetupHelper.SetAnd(m_BiConfigLogic.BiSetupWrapper, Type, false);
                    BiSetupHelper.SetTrip(m_BiConfigLogic.BiSetupWrapper, Type, false);
                }
                else if (selectedAnd && TimingMode_BI == 2)
                {
                    BiSetupHelper.SetAnd(m_BiConfigLogic.BiSetupWrapper, Type, false);
                    BiSetupHelper.SetTrip(m_BiConfigLogic.BiSetupWrapper, Type, true);
                }
                else
                {
                    BiSetupHelper.SetTrip(m_BiConfigLogic.BiSetupWrapper, Type, true);
                }

                m_BiConfigLogic.Update();
            }
        }
#endregion

        #region IDispose

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Standard dispose pattern. Managed controls are released only when `disposing` is true,
        /// while the references are cleared in both cases, and the flag makes repeated calls
        /// no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!m_IsDisposed)
            {
                if (disposing)
                {
                    // Dispose managed ressources
                    if (m_Voltage != null)
                    {
                        // Each handler is detached before its control is disposed, so the control
                        // no longer holds a reference to this instance.
                        m_Voltage.button_event -= m_Voltage_button_event;
                        m_Voltage.Dispose();
                    }

                    if (m_VoltageLevel != null)
                    {
                        m_VoltageLevel.Click -= m_VoltageLevel_Click;
                        m_VoltageLevel.Dispose();
                    }

                    if (m_Contact != null)
                    {
                        m_Contact.button_event -= m_Contact_button_event;
                        m_Contact.Dispose();
                    }

                    if (m_NormallyOpen != null)
                    {
                        m_NormallyOpen.button_event -= m_NormallyOpen_button_event;
                        m_NormallyOpen.Dispose();
                    }

                    if (m_NormallyClosed != null)
                    {
                        m_NormallyClosed.button_event -= m_NormallyClosed_button_event;
                        m_NormallyClosed.Dispose();
                    }

                    if (m_Changing != null)
                    {
                        m_Changing.button_event -= m_Changing_button_event;
                        m_Changing.Dispose();
                    }

                    if (m_BiOnOff != null)
                    {
                        m_BiOnOff.button_event -= m_BiOnOff_button_event;
                        m_BiOnOff.Dispose();
                    }
                }

                // Clearing the references makes any later handler or refresh call on this instance
                // fail on null instead of acting on disposed controls.
                m_BiConfigLogic = null;
                m_Voltage = null;
                m_VoltageLevel = null;
                m_Contact = null;
                m_NormallyOpen = null;
                m_NormallyClosed = null;
                m_Changing = null;
                m_BiOnOff = null;
                m_IsDisposed = true;
            }
        }
        #endregion
    }
}
