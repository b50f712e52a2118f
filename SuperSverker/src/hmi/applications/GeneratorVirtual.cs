/*
 * Display-only voltage row whose values come from other generators instead of user edits. The
 * constructor fixes it as AC and "other", then GenerateTheGraphics creates DC voltage, RMS
 * voltage, phase and frequency properties, all inactive, hides the DC and frequency cells, and
 * disables the selector button. updateValues fills PropertyStringList from a residual-voltage
 * calculation: for RAMP on worksheet 3 it uses SverkerDLL.ResidualVoltage with the worksheet and
 * database, and otherwise GeneratorsResidualVoltage over the table's current generator list.
 * ReGenerateTheGraphics does nothing, so the layout stays as built.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SverkerDLL;
using System.Linq;

namespace SuperSverker.hmi.applications {
    public class GeneratorVirtual : Generator {

        #region Constructors

        public GeneratorVirtual(GeneratorTable owner, string nameid, string displayName, Size panel_size, string applicationName, GeneratorBase generator)
            : base(owner, nameid, displayName,  panel_size, applicationName, generator) {
                
            m_type = "Voltage";

            int panelWidth = panel_size.Width;
            int panelHeight = panel_size.Height;
            // Fixed as AC, so the layout loop skips the DC cell and shows RMS, with phase enabled.
            m_isAC = true;
            m_isOther = true; ;
            // The frequency cell always gets setMinLowToMinLimit = true, whatever the application.
            GenerateTheGraphics(panelWidth, panelHeight, true);
        }
        #endregion
        #region Protected Methods

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            selector_button.Focus();
        }

        /// <summary>
        /// Needs owner to be a GeneratorTable, because the worksheet, database and generator list
        /// all come from it.
        /// </summary>
        public override void updateValues(bool getRampProperties)
        {//update the virutal generator from the real ones
            GeneratorTable GenTable = null;
            try{
                if(owner is GeneratorTable){
                    GenTable = (GeneratorTable) owner;
                }
            }
            catch{
                throw new Exception("Error: Typcast failed: ");
            }

            // RAMP on worksheet 3 takes values from the database worksheet; every other case
            // derives them from the generators currently in the table.
            if ((applicationName == "RAMP") && (GenTable.worksheet == 3))
            {
                SverkerDLL.ResidualVoltage newResidualVoltage = new SverkerDLL.ResidualVoltage(GenTable.worksheet, GenTable.GetDatabase(), applicationName);
                PropertyStringList = newResidualVoltage.PropertyList;
              
            }
            else
            {
                hmi.tools.GeneratorsResidualVoltage newResidualVoltage = new hmi.tools.GeneratorsResidualVoltage(GenTable.GetCurrentGeneratorList());
                PropertyStringList = newResidualVoltage.PropertyList;
            }
        }

        #endregion

        #region Public Methods

        public override void ReGenerateTheGraphics(bool IsAc) {
              
        }



        #endregion
        #region Private Methods
        private void GenerateTheGraphics(int width, int height,Boolean setMinLowToMinLimit) {
            int sbloc = 63;

            BaseProperty btmp = new PropertyVoltageDC(this,PROP_WIDTH);
            btmp.Active = false;
            // Hidden, and also skipped by the layout loop because m_isAC is true.
            btmp.Hide(); //Hide in graphics
            propertylist.Add(btmp);//The order is important!

            btmp =  new PropertyVoltageRms(this,PROP_WIDTH);
            btmp.Active = false;// this is the initial generator type 
            propertylist.Add(btmp);//The order is important!

            btmp = new PropertyPhase(this,PROP_WIDTH);
            btmp.Active = false;
            propertylist.Add(btmp);//The order is important!

            btmp = new PropertyFrequency(this,PROP_WIDTH,setMinLowToMinLimit);
            btmp.Active = false;
            // Hidden, but still placed and counted in the layout; it is the last cell, so no other
            // cell moves.
            btmp.Hide(); //Hide in graphics
            propertylist.Add(btmp);//The order is important!

            selector_button = CreateGeneratorButton();
            // Disabled and given no button_event handler, so this row cannot be selected from its
            // button.
            selector_button.Enabled = false;
            selector_button.Size = new Size(60, btmp.Height);
            selector_button.Font = HMISettings.font_text_label;
            selector_button.Location = new System.Drawing.Point(3, 3);
            selector_button.TabIndex = 1;
            this.Controls.Add(this.selector_button);
            sbloc = 63;
            location_offset = sbloc;
            int tab_index = selector_button.TabIndex + 1;
            foreach (BaseProperty bp in propertylist){
                // With m_isAC true, cells go RMS at 63, then phase, then the hidden frequency
                // cell.
                if (bp is PropertyVoltageDC && m_isAC) continue;
                if (bp is PropertyVoltageRms && !m_isAC) continue;
                bp.Location = new System.Drawing.Point(sbloc, selector_button.Location.Y);
                bp.TabIndex = tab_index++;
                this.Controls.Add(bp);
                sbloc += bp.PropertyWidth;
                // Never true here, since m_isAC is set before this call, so every placed cell is
                // enabled even though all are inactive.
                if ((bp is PropertyPhase) && (!m_isAC)){
                    bp.Enabled = false;
                }else{
                    bp.Enabled = true;
                }
            }
            // Height is the first property's PropertyHeight plus 6, for 3-pixel margins above and
            // below.
            this.Size = new Size(width, propertylist.ElementAt<BaseProperty>(0).PropertyHeight + 6);
        }

        #endregion
    }
}
