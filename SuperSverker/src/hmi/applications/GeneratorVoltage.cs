/*
 * GeneratorVoltage is the voltage form of Generator. It creates four properties in a fixed order
 * (DC, RMS, phase, frequency) and shows three of them, either DC or RMS, depending on whether the
 * current worksheet's frequency is zero. The constructor picks the AC/DC state, builds the
 * properties and button once, and then reapplies the active state set by the base constructor.
 * ReGenerateTheGraphics rebuilds the controls from the existing properties after an AC/DC switch.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace SuperSverker.hmi.applications
{
    #region class GeneratorVoltage
    public class GeneratorVoltage : Generator
    {
        public GeneratorVoltage(GeneratorTable owner, string nameid, string displayName, Size panel_size, string applicationName, SverkerDLL.GeneratorBase generator)
            : base(owner, nameid, displayName, panel_size, applicationName, generator)
        {
            m_type = "Voltage";

            int panelWidth = panel_size.Width;
            int panelHeight = panel_size.Height;



            SverkerDLL.GeneratorBase p = generator;
            // A frequency of zero means the row starts in DC mode.
            if (p.currentWS.WsData.frequency == 0)
            {
                m_isAC = false;
            }
            else
            {
                m_isAC = true;
            }

            // Only RAMP worksheet 3 passes true, which the frequency property receives as
            // setMinLowToMinLimit.
            if (applicationName.Equals("RAMP") && worksheetNo == 3)
            {
                GenerateTheGraphics(panelWidth, panelHeight, true);
            }
            else
            {
                GenerateTheGraphics(panelWidth, panelHeight, false);
            }
            if (!Convert.ToBoolean(this.generatorSetup.isEnabled))
            {
                this.selector_button.Enabled = false;
            }
            // The base constructor set m_active while no properties existed; this pushes it into
            // the new properties and forces mode Off if the generator is inactive.
            this.ACTIVE = m_active;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            this.selector_button.Focus();
        }

        /// <summary>
        /// Makes a new selector button with its own handler, then clears every control and lays out
        /// again from the existing properties. Because it reads PropertyList[0].Height,
        /// GenerateTheGraphics must have run first. The hidden DC or RMS field is skipped and keeps
        /// its previous Active state.
        /// </summary>
        public override void ReGenerateTheGraphics(bool IsAc)
        {
            this.selector_button = this.CreateGeneratorButton();
            this.selector_button.Size = new System.Drawing.Size(BUTTON_WIDTH, this.PropertyList.ElementAt(0).Height);
            this.selector_button.Font = hmi.HMISettings.font_text_label;
            selector_button.button_event += new hmi.controls.buttons.DisableConfirmationButton.ConfirmationActionEventHandler(selector_button_button_event);
            selector_button.Location = new Point(LEFT_LOCATION_OFFSET, UPPER_LOCATION_OFFSET);
            selector_button.TabIndex = 1;
            if (this.Controls.Count > 0)
            {
                this.Controls.Clear();
            }
            this.Controls.Add(selector_button);
            int pos = LEFT_LOCATION_OFFSET + BUTTON_WIDTH;
            this.location_offset = pos;
            // Tab order runs from the button (1) through the shown fields: 2, 3, 4.
            int nextTabIndex = selector_button.TabIndex + 1;
            foreach (BaseProperty p in this.propertylist)
            {
                if ((m_isAC && p is PropertyVoltageDC) || (!m_isAC && p is PropertyVoltageRms))
                {
                    continue;
                }
                else
                {
                    p.Location = new Point(pos, selector_button.Location.Y);
                    p.TabIndex = nextTabIndex++;
                    Controls.Add(p);
                    pos += p.PropertyWidth;
                    // In DC mode phase is made inactive, so the PropertyStringList setter sends
                    // its value to LastValue.
                    if (p is PropertyPhase && !m_isAC)
                    {
                        p.Active = false;
                    }
                    else
                    {
                        p.Active = m_active;
                    }
                }
            }  
        }

        #region GenerateTheGraphics
        /// <summary>
        /// propertylist order (DC, RMS, phase, frequency) fixes the indexes that
        /// PropertyStringList, SwitchAcDcProperty and SwitchAcDcAllWS rely on. Example: fields
        /// start at x = 3 + 60 = 63, and each one advances pos by its width.
        /// </summary>
        private void GenerateTheGraphics(int width, int height, bool setMinLowToMinLimit)
        {
            BaseProperty p = new PropertyVoltageDC(this, PROP_WIDTH);
            p.OnFocusListener += new FocusChangeHandler(EventHandler_PropertyInFocus);
            p.Active = true;
            this.propertylist.Add(p);

            p = new PropertyVoltageRms(this, PROP_WIDTH);
            p.OnFocusListener += new FocusChangeHandler(EventHandler_PropertyInFocus);
            p.Active = true;
            this.propertylist.Add(p);

            p = new PropertyPhase(this, PROP_WIDTH);
            p.OnFocusListener += new FocusChangeHandler(EventHandler_PropertyInFocus);
            p.Active = true;
            this.propertylist.Add(p);

            p = new PropertyFrequency(this, PROP_WIDTH, setMinLowToMinLimit);
            p.OnFocusListener += new FocusChangeHandler(EventHandler_PropertyInFocus);
            p.Active = true;
            this.propertylist.Add(p);

            selector_button = CreateGeneratorButton();
            selector_button.Size = new System.Drawing.Size(BUTTON_WIDTH, p.Height);
            selector_button.Font = hmi.HMISettings.font_text_label;
            selector_button.button_event += new hmi.controls.buttons.DisableConfirmationButton.ConfirmationActionEventHandler(selector_button_button_event);
            selector_button.Location = new Point(LEFT_LOCATION_OFFSET, UPPER_LOCATION_OFFSET);
            selector_button.TabIndex = 1;
            this.Controls.Add(selector_button);
            int pos = LEFT_LOCATION_OFFSET + BUTTON_WIDTH;
            this.location_offset = pos;
            int nextTabIndex = selector_button.TabIndex + 1;
            foreach (BaseProperty p2 in this.propertylist)
            {
                if ((m_isAC && p2 is PropertyVoltageDC) || (!m_isAC && p2 is PropertyVoltageRms))
                {
                    continue;
                }
                else
                {
                    p2.Location = new Point(pos, selector_button.Location.Y);
                    p2.TabIndex = nextTabIndex++;
                    Controls.Add(p2);
                    pos += p2.PropertyWidth;
                    // Here the DC-mode phase field is disabled rather than made inactive; its
                    // Active flag is set later by the constructor's ACTIVE assignment.
                    if (p2 is PropertyPhase && !m_isAC)
                    {
                        p2.Enabled = false;
                    }
                    else
                    {
                        p2.Enabled = true;
                    }
                }
            }    

            // Panel height is one property height plus the upper margin above and below.
            this.Size = new Size(width, this.PropertyList.ElementAt(0).PropertyHeight + (UPPER_LOCATION_OFFSET * 2));
        }
        #endregion
    }
    #endregion
}
