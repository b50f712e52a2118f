/*
 * Shows the settings panel for one binary input channel and keeps it in step with a
 * BiChanelConfigViewmodel. Init places the control and calls Bind2. Bind2 copies sense and
 * direction into the radio buttons once, then binds the enabled, visible and text properties so
 * later view model changes show up. Clicks flow back the other way: each handler writes Sense,
 * Direction or Filter to the stored view model, so Bind2 must run before any click.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GardeRix.hmi;
using SverkerDLL;

namespace SverkerUtils.hmi
{
    public partial class BiChannelConfig : UserControl
    {
        double threshold = 10;
        public double Hysteresis = 5;
        double time = 10;
        public BiChannelConfig()
        {
            InitializeComponent();
            // Two pairs of buttons share one spot. InternalButton moves onto ThresholdButton at
            // (157, 8), and OnOffButton moves onto SaveHoldButton at (13, 170). The visibility
            // bindings in Bind2 decide which button of each pair shows.
            this.InternalButton.Location = this.ThresholdButton.Location;
            this.OnOffButton.Location = this.SaveHoldButton.Location;
        }

        public void Init(Point location, Size size, bool visible, BiChanelConfigViewmodel vm)
        {
            this.Location = location;
            this.Size = size;
            this.Visible = visible;
            Bind2(vm);

        }
        BiChanelConfigViewmodel VM;
        public void Bind2(BiChanelConfigViewmodel vm)
        {
            this.VM = vm;
            // These checked states are copied once, not bound. Direction Off checks InternalButton
            // and ChangeButton and clears both sense buttons. For example, Voltage with Off leaves
            // VoltageButton unchecked, while Contact with Close checks ContactButton and
            // CloseButton.
            VoltageButton.Checked = (vm.Sense == Sense.Voltage && vm.Direction != Change.Off);
            ContactButton.Checked = (vm.Sense == Sense.Contact && vm.Direction != Change.Off);
            InternalButton.Checked = (vm.Direction == Change.Off);
            CloseButton.Checked = (vm.Direction == Change.Close);
            OpenButton.Checked = (vm.Direction == Change.Open);
            ChangeButton.Checked = (vm.Direction == Change.Toggle || vm.Direction == Change.Off);
            OnOffButton.BindChecked(vm, "BiOnOff");
            // Bindings are matched to view model properties by name. Running Bind2 twice on one
            // control would add a second binding for the same property, which DataBindings
            // rejects.
            CloseButton.DataBindings.Add("Enabled", vm, "DirEnabled", false, DataSourceUpdateMode.OnPropertyChanged);
            OpenButton.DataBindings.Add("Enabled", vm, "DirEnabled", false, DataSourceUpdateMode.OnPropertyChanged);
            ChangeButton.DataBindings.Add("Enabled", vm, "DirEnabled", false, DataSourceUpdateMode.OnPropertyChanged);
            FilterButton.DataBindings.Add("Visible", vm, "FilterVisible", false, DataSourceUpdateMode.OnPropertyChanged);
            OnOffButton.DataBindings.Add("Visible", vm, "BiOnOffVisible", false, DataSourceUpdateMode.OnPropertyChanged);
            ThresholdButton.DataBindings.Add("Visible", vm, "ThresholdVisible", false, DataSourceUpdateMode.OnPropertyChanged);
            InternalButton.DataBindings.Add("Visible", vm, "InternalVisible", false, DataSourceUpdateMode.OnPropertyChanged);
            SaveHoldButton.BindVisible(vm, "SaveVisible");

            ThresholdButton.DataBindings.Add("Text", vm, "ThresholdText", false, DataSourceUpdateMode.OnPropertyChanged);
            FilterButton.DataBindings.Add("Text", vm, "FilterText", false, DataSourceUpdateMode.OnPropertyChanged);
        }

        public double Threshold
        {
            get { return threshold; }
            set
            {
                // Equal values return early, so the text is rewritten only on change. F0 rounds to
                // a whole number, so 12.6 shows as "13 V".
                if (value == threshold) return;
                threshold = value;
                ThresholdButton.Text = string.Format("{0:F0} V", threshold);
            }
        }

        public double Time
        {
            get { return time; }
            set
            {
                if (value == time) return;
                time = value;
                FilterButton.Text = string.Format("{0:F0} ms", time);
            }
        }

        public bool SaveVisible
        {
            get { return SaveHoldButton.Visible; }
            set { SaveHoldButton.Visible = value; }
        }

        public bool InternalVisible
        {
            get { return InternalButton.Visible; }
            set { InternalButton.Visible = value; }
        }

        public bool BiOnOffButtonVisible
        {
            get { return OnOffButton.Visible; }
            set { OnOffButton.Visible = value; }
        }



        private void OkButton_Click(object sender, EventArgs e)
        {
            // Climbs the parent chain to the nearest Form and closes it. If no ancestor is a Form,
            // the click does nothing.
            for (Control c = Parent; c != null; c = c.Parent)
                if (c is Form) { (c as Form).Close(); break; }
        }

        private void VoltageButton_Click(object sender, EventArgs e)
        {
            VM.Sense = Sense.Voltage;
        }

        private void InternalButton_Click(object sender, EventArgs e)
        {
            VM.Direction = Change.Off;
        }

        private void ContactButton_Click(object sender, EventArgs e)
        {
            VM.Sense = Sense.Contact;
        }

        private void FilterButton_Click(object sender, EventArgs e)
        {
            // The keypad's result replaces VM.Filter. The button text then follows through the
            // FilterText binding, not through the Time property.
            VM.Filter = NumericalKeypad.Edit(Languages.Translate.T("Debounce filter"), VM.Filter, 3);
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            VM.Direction = Change.Close;
        }

        private void OpenButton_Click(object sender, EventArgs e)
        {
            VM.Direction = Change.Open;
        }

        private void ChangeButton_Click(object sender, EventArgs e)
        {
            VM.Direction = Change.Toggle;
        }
    }
}
