/*
 * A numeric field that takes signed step counts from SpinControl in OnSpun. It steps the value
 * through the shared FormatProvider, wraps it to a 0–360 range when Angular is set, and assigns it
 * to Value. The Value setter clamps to Minimum and Maximum, rewrites Text through the provider and
 * the Format pattern, and raises the static StaticValueChange for all instances, then the instance
 * ValueChanged. A mouse press raises the static FirstClick outside spin mode and SecondClick
 * inside it. Painting reflects focus, Active and Enabled state.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using SuperSverker.logic;

namespace SuperSverker.hmi
{
    /// <summary>
    /// Summary description for NumericBox.
    /// </summary>
    public class NumericBox : SpinControl
    {
        #region Constructors
        public NumericBox()
        {
        }
        #endregion

        #region NumericBox specific features

        public static event System.EventHandler FirstClick;
        public static event System.EventHandler SecondClick;
        public static event System.EventHandler StaticValueChange;
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            if (!Spin)
            {
                if (FirstClick != null)
                {
                    FirstClick(this, e);
                }
            }
            // This check is separate from the one above, so if a FirstClick handler turns spin
            // mode on, SecondClick is also raised for the same press.
            if (Spin)
            {
                if (SecondClick != null)
                {
                    SecondClick(this, e);
                }
            }
        }

        bool active = false;
        public bool Active
        {
            get
            {
                return active;
            }
            set
            {
                // Returning early on an equal value avoids a needless repaint.
                if (value == active)
                {
                    return;
                }
                active = value;
                Invalidate();
            }
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            using (Pen pen = new Pen(ForeColor))
            using (Brush brush = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText))
            {
                // Background priority: focused gives yellow, then Active gives light green, then
                // enabled uses BackColor, and disabled gives light gray.
                if (Focused)
                {
                    e.Graphics.Clear(Color.Yellow);
                }
                else
                {
                    if (Active)
                    {
                        e.Graphics.Clear(Color.LightGreen);
                    }
                    else
                    {
                        if (Enabled)
                        {
                            e.Graphics.Clear(BackColor);
                        }
                        else
                        {
                            e.Graphics.Clear(Color.LightGray);
                        }
                    }
                }
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);

                StringFormat format = new StringFormat();
                format.Alignment = StringAlignment.Far;

                // The text is right-aligned and ends 4 pixels inside the border, which is drawn at
                // Width - 1.
                e.Graphics.DrawString(Text,
                    Font, brush,
                    new RectangleF(0, 0,
                    Width - 5,
                    Height - 1), format);
            }
            base.OnPaint(e);
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            Invalidate();
            base.OnTextChanged(e);
        }

        string format = "{0}";
        double maximum = 1000;
        /// <summary>
        /// This start value lies below the default Minimum of 0, and it stays unclamped until Value
        /// is assigned a different number.
        /// </summary>
        double value = -99;
        /// <summary>
        /// One provider instance is shared by stepping, Text formatting, ValueAsText, Resolution
        /// and Precision.
        /// </summary>
        FormatProvider provider = new FormatProvider(0.01, 4);

        protected override void OnSpun(SpinEventArgs e)
        {
            double value = Value;
            // The delta is applied one unit at a time. Example: a delta of 3 calls Increment three
            // times, and -2 calls Decrement twice.
            for (int delta = e.Delta; delta > 0; delta--)
            {
                value = this.provider.Increment(value);
            }
            for (int delta = e.Delta; delta < 0; delta++)
            {
                value = this.provider.Decrement(value);
            }
            // Wrapping happens before assignment, so clamping in the Value setter acts on the
            // wrapped angle.
            if (Angular)
            {
                value = NormalizeAngle(value);
            }
            Value = value;
        }

        /// <summary>
        /// Results lie in the range 0 to 360 inclusive. Example: -30 becomes 330, 725 becomes 365
        /// and then 5, and 360 stays 360.
        /// </summary>
        public static double NormalizeAngle(double angle)
        {
            while (angle < 0)
            {
                angle += 360;
            }
            while (angle > 360)
            {
                angle -= 360;
            }
            return angle;
        }

        bool angular = false;
        public bool Angular
        {
            get
            {
                return this.angular;
            }
            set
            {
                this.angular = value;
            }
        }

        protected virtual void OnValueChanged(System.EventArgs e)
        {
            if (StaticValueChange != null)
            {
                StaticValueChange(this, e);
            }
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }

        string legend = "";
        public string Legend
        {
            get
            {
                return this.legend;
            }
            set
            {
                this.legend = value;
            }
        }

        public string Format
        {
            get
            {
                return this.format;
            }
            set
            {
                this.format = value;
                // The Text is reformatted at once from the current Value, so a new pattern shows
                // without waiting for a value change.
                this.Text = string.Format(provider, Format, Value);
            }
        }

        double minimum;
        public double Minimum
        {
            get
            {
                return this.minimum;
            }
            set
            {
                // Unlike Maximum, setting Minimum leaves the current Value as it is until the next
                // assignment.
                this.minimum = value;
            }
        }

        public double Maximum
        {
            get
            {
                return this.maximum;
            }
            set
            {
                this.maximum = value;
                // This goes through the Value setter, so lowering Maximum below the current value
                // clamps it, updates Text and raises the change events.
                this.Value = System.Math.Min(this.Value, this.maximum);
            }
        }

        public virtual double Value
        {
            get
            {
                return this.value;
            }
            set
            {
                // The comparison uses the unclamped input. An out-of-range input that clamps back
                // to the stored value therefore still rewrites Text and raises the change events.
                if (value == this.value)
                {
                    return;
                }
                // Max is applied before Min, so if Minimum exceeds Maximum the result is Maximum.
                // Example: with a minimum of 5 and a maximum of 3, any input gives 3.
                this.value = System.Math.Min(System.Math.Max(value, Minimum), Maximum);
                this.Text = string.Format(provider, Format, Value);
                OnValueChanged(System.EventArgs.Empty);
            }
        }

        public string ValueAsText
        {
            get
            {
                // The Format pattern is not applied here, unlike in Text.
                return provider.Format(null, Value, provider);
            }
        }

        public event System.EventHandler ValueChanged;

        public double Resolution
        {
            get
            {
                return provider.Resolution;
            }
            set
            {
                provider.Resolution = value;
            }
        }

        public int Precision
        {
            get
            {
                return provider.Precision;
            }
            set
            {
                provider.Precision = value;
            }
        }

        protected override void OnGotFocus(System.EventArgs e)
        {
            // Gaining focus by any route enters spin mode, so keys step the value rather than
            // moving focus.
            Spin = true;
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(System.EventArgs e)
        {
            // The base handler clears spin mode and repaints.
            base.OnLostFocus(e);
        }
        #endregion
    }
}
