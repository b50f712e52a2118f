/*
 * Builds the on-screen row for a current-mode generator: a selector button followed by property
 * cells laid out from left to right. The constructor decides AC or DC from the current worksheet's
 * frequency, then GenerateTheGraphics creates DC current, RMS current, phase and frequency
 * properties in that order and places only the cells that fit the mode. ReGenerateTheGraphics
 * later clears the controls, builds a new button and places the same property objects again. Cells
 * start at x = 63, each shifted by the previous cell's width, and their tab order follows
 * placement.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SverkerDLL;
using System.Linq;
using SuperSverker.hmi.controls.buttons;
using System.Drawing.Imaging;
using SuperSverker.hmi.tools.Keypad;
using SuperSverker.hmi.tools;

namespace SuperSverker.hmi.applications {
   public class GeneratorCurrent : Generator {

        #region Constructors
       public GeneratorCurrent(GeneratorTable owner, string nameid, string displayName, Size panel_size, string applicationName, GeneratorBase generator)
            : base(owner, nameid, displayName,  panel_size, applicationName, generator){
            m_type = "Current";

              panelWidth =panel_size.Width;
            panelHeight = panel_size.Height;
            // A frequency of exactly 0 means DC and any other value means AC; m_isAC then decides
            // whether the DC or the RMS cell is shown and whether phase is usable.
            if (generator.currentWS.WsData.frequency == 0)
            {
                m_isAC = false;
            }
            else
            {
                m_isAC = true;
            }
            // Only the RAMP application on worksheet 3 passes true, which is forwarded to the
            // PropertyFrequency constructor as setMinLowToMinLimit; every other case passes false.
            if ((applicationName.Equals("RAMP")) && (this.worksheetNo == 3))
            {
                
                GenerateTheGraphics(panelWidth, panelHeight,true);
            }
            else
            {
                GenerateTheGraphics(panelWidth, panelHeight,false);
            }
            //use the selected property around setter
            ACTIVE = m_active;
          
            

        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Focus goes back to the selector button after every repaint.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            selector_button.Focus();
        }


        #endregion



        #region Public Methods







        /// <summary>
        /// Layout follows the m_isAC field and reuses the property objects already in propertylist,
        /// so GenerateTheGraphics must have filled that list first or ElementAt(0) throws.
        /// </summary>
        public override void ReGenerateTheGraphics(bool IsAc) {

            selector_button = CreateGeneratorButton();
            this.selector_button.Size = new Size(60, propertylist.ElementAt<BaseProperty>(0).Height);
            this.selector_button.Font = HMISettings.font_text_label;
            this.selector_button.button_event += new SuperSverker.hmi.controls.buttons.DisableConfirmationButton.ConfirmationActionEventHandler(this.selector_button_button_event);
            this.selector_button.Location = new System.Drawing.Point(3, 3);
            this.selector_button.TabIndex = 1;
            // Removing the old button and cells before adding the new button keeps the new button
            // first in the control order with tab index 1.
            if (Controls.Count > 0)
            {
                this.Controls.Clear();
            }
            this.Controls.Add(this.selector_button);

            // 63 is the button's x of 3 plus its width of 60; in DC mode the DC cell sits at 63
            // and phase at 63 plus the DC cell's width.
            int sbloc = 63;
            location_offset = sbloc;
            int tab_index = selector_button.TabIndex + 1;
            foreach (BaseProperty bp in propertylist){
                // Exactly one of the DC and RMS cells is placed: RMS for AC, DC for DC.
                if (bp is PropertyCurrentDC && m_isAC) continue;
                if (bp is PropertyCurrentRms && !m_isAC) continue;
                bp.Location = new System.Drawing.Point(sbloc, selector_button.Location.Y);
                bp.TabIndex = tab_index++;
                this.Controls.Add(bp);
                sbloc += bp.PropertyWidth;
                // In DC mode phase is made inactive whatever m_active holds; every other placed
                // cell takes m_active.
                if ((bp is PropertyPhase) && (!m_isAC))
                {
                    bp.Active = false;
                }
                else
                {
                    bp.Active = m_active;
                }
            }
        }

        #endregion


        #region Private Methods
        /// <summary>
        /// Every property subscribes to EventHandler_PropertyInFocus and starts Active; the button
        /// height comes from the last one created, the frequency cell.
        /// </summary>
        private void GenerateTheGraphics(int width, int height,Boolean setMinLowToMinLimit) {
            BaseProperty btmp = new PropertyCurrentDC(this,PROP_WIDTH);
            btmp.OnFocusListener += new SuperSverker.hmi.FocusChangeHandler(this.EventHandler_PropertyInFocus);

            btmp.Active = true;
            propertylist.Add(btmp);


            btmp = new PropertyCurrentRms(this,PROP_WIDTH);
            btmp.OnFocusListener += new SuperSverker.hmi.FocusChangeHandler(this.EventHandler_PropertyInFocus);

            btmp.Active = true;
            propertylist.Add(btmp);

            btmp = new PropertyPhase(this, PROP_WIDTH);
            btmp.OnFocusListener += new SuperSverker.hmi.FocusChangeHandler(this.EventHandler_PropertyInFocus);

            btmp.Active = true;
            propertylist.Add(btmp);

            btmp = new PropertyFrequency(this,PROP_WIDTH, setMinLowToMinLimit);
            btmp.OnFocusListener += new SuperSverker.hmi.FocusChangeHandler(this.EventHandler_PropertyInFocus);

            btmp.Active = true;
            propertylist.Add(btmp);

            selector_button = CreateGeneratorButton();
            this.selector_button.Size = new Size(60, btmp.Height);
            this.selector_button.Font = HMISettings.font_text_label;
            this.selector_button.button_event += new SuperSverker.hmi.controls.buttons.DisableConfirmationButton.ConfirmationActionEventHandler(this.selector_button_button_event);
            this.selector_button.TabIndex = 1;
            this.selector_button.Location = new System.Drawing.Point(3, 3);
            this.Controls.Add(this.selector_button);

            int sbloc = 63;
            location_offset = sbloc;
            int tab_index = selector_button.TabIndex + 1;

            // Control height is the first property's PropertyHeight plus 6, leaving 3 pixels above
            // (button at y = 3) and 3 below; width comes from the caller.
            this.Size = new Size(width, propertylist.ElementAt<BaseProperty>(0).PropertyHeight + 6);


            foreach (BaseProperty bp in propertylist) {
                if (bp is PropertyCurrentDC && m_isAC) continue;
                if (bp is PropertyCurrentRms && !m_isAC) continue;
                bp.Location = new System.Drawing.Point(sbloc, selector_button.Location.Y);
                bp.TabIndex = tab_index++;
                this.Controls.Add(bp);
                sbloc += bp.PropertyWidth;
                // Phase is disabled for DC output and enabled in all other cases.
                if ((bp is PropertyPhase) && (!m_isAC) ) {
                    bp.Enabled = false;
                }
                else {
                    bp.Enabled = true;
                }
            }

        }
        #endregion
    }
}
