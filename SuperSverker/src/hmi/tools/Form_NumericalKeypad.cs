/*
 * A numeric keypad dialog that edits the number shown in label1 as text: digit, decimal point,
 * sign, delete and clear buttons change that text, and OK parses it into Value and closes with
 * DialogResult.OK. Key presses step the shown number up or down through the format provider, with
 * larger steps when keys repeat quickly. Value clamps to Minimum and Maximum, rewrites label1
 * through the provider and raises ValueChanged. The all flag is shared by every handler: while
 * true, the next digit replaces the display instead of appending to it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

namespace SuperSverker.hmi.tools
{
    public partial class Form_NumericalKeypad : Form
    {
        private int timeUp;
        private int timeDown;
        /// <summary>
        /// Starts true so the first digit replaces the designer's initial "0"; clear and each spin
        /// set it back to true.
        /// </summary>
        private bool all = true;
        public bool Angular;

        SuperSverker.logic.FormatProvider provider =new SuperSverker.logic.FormatProvider(0.01, 4);
        public Form_NumericalKeypad()
        {
            InitializeComponent();
        }

        private void button_Click(object sender, EventArgs e)
        {
            Control btn = sender as Control;
            // A lone "0" is dropped so no leading zero is kept: pressing 7 on "0" gives "7", not
            // "07".
            if (label1.Text == "0")
            {
                label1.Text = "";
            }
            if (all)
            {
                label1.Text = ""; // Om en siffra visas så blir resulatet blank efter knapptryckning.

            }
            all = false;
            label1.Text = label1.Text + btn.Text; // Skriv ut vald siffra
        }

        private void onCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Goes through Value, so the typed number is clamped and the display is reformatted.
            Value = Double.Parse(label1.Text, provider);
        }

        private void button11_Click(object sender, EventArgs e)
        {
            label1.Text = "0"; // Clearknapp
            all = true;
        }

        private void button10_Click(object sender, EventArgs e)
        {
            if (label1.Text.Length > 0)
            {
                label1.Text = label1.Text.Remove(label1.Text.Length - 1, 1); //Raderingsknapp ta bort sista bokstaven
            }
            // Deleting the last character never leaves an empty display, for example "5" becomes
            // "0".
            if (label1.Text.Length == 0)
            {
                label1.Text = "0";
            }
            all = false;
        }

        private void button13_Click(object sender, EventArgs e)
        {
            double parsed;
            // If the text cannot be parsed (such as a bare "-"), Value keeps its previous number
            // and the dialog still closes with OK.
            if (Double.TryParse(label1.Text, NumberStyles.Float | NumberStyles.AllowThousands, provider, out parsed))
            {
                Value = parsed;
            }
            DialogResult = DialogResult.OK;
            this.Close(); // Okknapp.
        }

        private void decimalButton_Click(object sender, EventArgs e)
        {
            if (all)
            {
                // While all is set, "." starts a new entry, so the display becomes "0.".
                label1.Text = "0"; //Om man bara trycker decimalknapp så blir talet 0. 
            }
            if (!label1.Text.Contains("."))
            {
                label1.Text = label1.Text + "."; //Om decimaltecknet inte finns så läggs den till.
            }
            all = false;
        }

        private void chsButtonClick(object sender, EventArgs e)
        {
            if (label1.Text.StartsWith("-"))
            {
                label1.Text = label1.Text.Substring(1, label1.Text.Length - 1); // Om Talet innehåller (-) raderas den.
            }
            else
            {
                // Toggles only a leading minus, so "0" becomes "-0" and pressing again restores
                // "0".
                label1.Text = "-" + label1.Text;  // if its changed add a dash to the number
            }
            all = false;
        }

        private void button14_Click(object sender, EventArgs e)
        {
            // Cancel closes without storing the typed value.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void OnLoad(EventArgs e)
        {
            System.Drawing.Rectangle r = Bounds;
            // Places the form's centre at the point (320, 240) before the base load runs.
            Location = new System.Drawing.Point(320 - r.Width / 2, 240 - r.Height / 2);
            base.OnLoad(e);
        }

        private static int Turns(int ticks)
        {
            // Fewer milliseconds since the previous press in the same direction give more steps:
            // 100 ms gives 5, 0 ms gives 500, 600 ms or more gives 1; a negative difference, as
            // when the tick counter wraps, also gives 1.
            return ticks < 0 ? 1 : Math.Max(500 / Math.Max(ticks, 1), 1);
        }

        public double Resolution
        {
            get { return provider.Resolution; }
            set { provider.Resolution = value; }
        }

        public int Precision
        {
            get { return provider.Precision; }
            set { provider.Precision = value; }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            int stamp = Environment.TickCount;
            // Forward keys measure from timeUp and reverse keys from timeDown; each case clears
            // the other direction's stamp, so changing direction restarts at one step.
            switch (e.KeyData)
            {
                case Keys.Tab:
                case Keys.Right:
                case Keys.NumPad6:
                    OnSpun(new SpinEventArgs(Turns(stamp - timeUp)));
                    timeUp = stamp;
                    timeDown = 0;
                    break;

                case (Keys)146:
                    OnSpun(new SpinEventArgs(5 * Turns(stamp - timeUp)));
                    timeUp = stamp;
                    timeDown = 0;
                    break;

                case Keys.Down:
                    OnSpun(new SpinEventArgs(2 * Turns(stamp - timeUp)));
                    timeUp = stamp;
                    timeDown = 0;
                    break;

                case Keys.Left:
                case Keys.NumPad4:
                case Keys.Shift | Keys.Tab:
                    OnSpun(new SpinEventArgs(-Turns(stamp - timeDown)));
                    timeDown = stamp;
                    timeUp = 0;
                    break;

                case Keys.Up:
                    OnSpun(new SpinEventArgs(-2 * Turns(stamp - timeDown)));
                    timeDown = stamp;
                    timeUp = 0;
                    break;

                case (Keys)147:
                    OnSpun(new SpinEventArgs(-5 * Turns(stamp - timeDown)));
                    timeDown = stamp;
                    timeUp = 0;
                    break;
            }
            // Marked handled for every key, including ones the switch does not match.
            e.Handled = true;
            base.OnKeyDown(e);
        }

        void OnSpun(SpinEventArgs e)
        {

            // Steps start from the displayed text, not from Value, so typed but unconfirmed digits
            // are used.
            Double curr = Double.Parse(label1.Text, provider);



            // A positive Delta applies Increment that many times and a negative one applies
            // Decrement; only one of the two loops runs.
            for (int i = e.Delta; i > 0; i--)
            {
                curr = provider.Increment(curr);
            }

            for (int i = e.Delta; i < 0; i++)
            {
                curr = provider.Decrement(curr);
            }

            if (Angular)
            {
                curr = NumericBox.NormalizeAngle(curr);
            }
            Value = curr;

            // After a spin, the next digit starts a new entry instead of appending to the
            // formatted result.
            all = true;
        }

        private double value;
        public double Value
        {
            get { return value; }
            set
            {
                // The equality check uses the unclamped input, and an equal value neither
                // reformats label1 nor raises the event.
                if (value == this.value)
                {
                    return;
                }
                // With the defaults, Minimum 0 and Maximum 1000, setting 1500 stores 1000 and -3
                // stores 0.
                this.value = Math.Min(Math.Max(value, Minimum), Maximum);
                OnValueChanged(EventArgs.Empty);
            }
        }
        protected void OnValueChanged(EventArgs e)
        {
            label1.Text = provider.Format(null, Value, provider);
            if (valueChangedEvent != null)
                valueChangedEvent(this, e);
        }

        private EventHandler valueChangedEvent;
        public event EventHandler ValueChanged
        {
            // Synchronized accessors lock on the form instance while handlers are added or
            // removed.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                valueChangedEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                valueChangedEvent -= value;
            }
        }

        private double minimum;
        public double Minimum
        {
            get { return minimum; }
            set { minimum = value; }
        }

        private double maximum = 1000;
        public double Maximum
        {
            get { return maximum; }
            set { maximum = value; }
        }
    }
}
