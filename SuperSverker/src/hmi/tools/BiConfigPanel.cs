/*
 * Holds a user control with three rows of image buttons: a voltage/contact mode choice, a row of
 * three mutually styled radio buttons, and an on/off check beside a debounce time button.
 * Threshold and time live in private fields and are mirrored as text on their push buttons.
 * Clicking either button opens a modal dialog seeded with the current values, and the results are
 * written back through the property setters so the button text follows. The threshold button is
 * shown only while voltage mode is checked and Adjustable is true.
 */
using System;
using System.Windows.Forms;
using Languages;

namespace SuperSverker.hmi.tools
{
    public partial class BiConfigPanel : UserControl
    {
        public BiConfigPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to false, so the threshold button stays hidden until a caller turns this on.
        /// </summary>
        bool adjustable = false;
        public bool Adjustable
        {
            get
            {
                return adjustable;
            }
            set
            {
                adjustable = value;
                // Visibility is recomputed here and in voltageRadioButton_CheckedChanged because
                // either input can change it; with voltage checked, setting false hides the button
                // at once.
                thresholdButton.Visible = voltageRadioButton.Checked && Adjustable;
            }
        }

        double threshold = 10;
        public double Threshold
        {
            get
            {
                return threshold;
            }
            set
            {
                // Exact double comparison; an equal value skips rewriting the button text.
                if (value == threshold) return;
                threshold = value;
                // F0 rounds the display to whole volts, so 12.6 shows "13 V" while the field keeps
                // 12.6.
                thresholdButton.Text = String.Format("{0:F0} V", threshold);
            }
        }

        /// <summary>
        /// Has no button text of its own; it only travels into and out of the voltage dialog.
        /// </summary>
        public double Hysteresis = 5;

        double time = 10;
        public double Time
        {
            get
            {
                return time;
            }
            set
            {
                if (value == time) return;
                time = value;
                timeButton.Text = String.Format("{0:F0} ms", time);
            }
        }

        private void onCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking disables the time button and both upper rows, but okButton in the third
            // row stays enabled.
            timeButton.Enabled = panel1.Enabled = panel2.Enabled = onCheckBox.Checked;
        }

        private void voltageRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            thresholdButton.Visible = voltageRadioButton.Checked && Adjustable;
        }

        private void thresholdButton_Click(object sender, EventArgs e)
        {
            using (var f = new Form_BiVoltage())
            {
                f.thresholdBox.Value = Threshold;
                f.hysteresisBox.Value = Hysteresis;
                // The dialog result is not checked, so the box values are copied back however the
                // dialog was closed.
                f.ShowDialog();
                Threshold = f.thresholdBox.Value;
                Hysteresis = f.hysteresisBox.Value;
            }
        }

        private void timeButton_Click(object sender, EventArgs e)
        {
            using (var f = new Form_NumericalKeypad())
            {
                f.Text = Translate.T("Debounce filter");
                f.Resolution = 1;
                f.Precision = 1;
                f.Value = Time;
                f.ShowDialog();
                Time = f.Value;
            }
        }
    }
}
