using System.Windows.Forms;

namespace SuperSverker.hmi.tools
{
    /// <summary>
    /// Binary input configuration screen. The logic fills it: the input buttons go into the top
    /// row, and each input's settings into panels 1 to 8, with the confirm button in panel 9.
    /// </summary>
    public partial class BiConfigNew : UserControl
    {
        private IBiConfigLogic m_Logic;

        public BiConfigNew(IBiConfigLogic biConfigLogic)
        {
            InitializeComponent();

            m_Logic = biConfigLogic;
            m_Logic.Initialize(this);
        }

        public void AddBi1Control(Control control) { AddControl(panelBi1, control); }
        public void AddBi2Control(Control control) { AddControl(panelBi2, control); }
        public void AddBi3Control(Control control) { AddControl(panelBi3, control); }
        public void AddBi4Control(Control control) { AddControl(panelBi4, control); }

        public void AddPanel1Control(Control control) { AddControl(panel1, control); }
        public void AddPanel2Control(Control control) { AddControl(panel2, control); }
        public void AddPanel3Control(Control control) { AddControl(panel3, control); }
        public void AddPanel4Control(Control control) { AddControl(panel4, control); }
        public void AddPanel5Control(Control control) { AddControl(panel5, control); }
        public void AddPanel6Control(Control control) { AddControl(panel6, control); }
        public void AddPanel7Control(Control control) { AddControl(panel7, control); }
        public void AddPanel8Control(Control control) { AddControl(panel8, control); }
        public void AddPanel9Control(Control control) { AddControl(panel9, control); }

        /// <summary>
        /// Empties the settings panels 1 to 8 before another input's settings are shown; the
        /// confirm button in panel 9 stays.
        /// </summary>
        public void ClearPanelControls()
        {
            foreach (Panel panel in new Panel[] { panel1, panel2, panel3, panel4, panel5, panel6, panel7, panel8 })
            {
                panel.Controls.Clear();
            }
        }

        public void DialogResultSet(DialogResult result)
        {
            Form form = this.FindForm();
            if (form != null)
            {
                form.DialogResult = result;
            }
        }

        public void Close()
        {
            CommonExtensionMethods.Close(this);
        }

        private static void AddControl(Panel panel, Control control)
        {
            control.Dock = DockStyle.Fill;
            panel.Controls.Add(control);
        }
    }
}
