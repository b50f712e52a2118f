/*
 * A WinForms button that uppercases its caption and takes its colors and font from HMISettings. On
 * every click it raises a custom event whose arguments carry the button itself and its current
 * text. SetFocus swaps between a focus color pair and an idle color pair and records the state
 * that IsFocus reports. The event is backed by a delegate field that is combined and removed by
 * hand.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace SuperSverker.hmi.applications
{
    public class ActionButton : System.Windows.Forms.Button
    {
        /// <summary>
        /// Multicast delegate behind button_event; it is null when no handler is attached, which
        /// OnClick checks before invoking.
        /// </summary>
        private UserActionEventHandler lf;

        public event UserActionEventHandler button_event
        {
            add { lf = (UserActionEventHandler)System.Delegate.Combine(lf, value); }
            remove { lf = (UserActionEventHandler)System.Delegate.Remove(lf, value); }
        }

        /// <summary>
        /// Changing FocusColor or IdleColor affects only the next SetFocus call, because the
        /// setters do not touch BackColor.
        /// </summary>
        private Color focusColor = HMISettings.TRAFFIC_YELLOW;
        private Color idleColor = HMISettings.TRAFFIC_BLUE;
        private Color focusTextColor = HMISettings.TRAFFIC_BLACK;
        private Color idleTextColor = HMISettings.TRAFFIC_WHITE;

        private bool isFocus;

        public ActionButton(string text)
        {
            this.Text = text.ToUpper();

            this.ForeColor = idleTextColor;
            this.BackColor = idleColor;
            this.isFocus = false;

            this.Font = HMISettings.font_text_label;
            // Width is font size times character count. For example, font size 10 and a
            // 6-character caption give 60 pixels.
            this.Width = (int)(this.Font.Size * text.Length);

            this.Width = (int)(this.Font.Size * text.Length);        
        }

        /// <summary>
        /// to trigger when a button is clicked
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            // when a button is clicked the click method must be triggered
            base.OnClick(e);

            // Built after base.OnClick, so ordinary Click handlers run before button_event
            // handlers. The text passed is the uppercased caption, or whatever ButtonText set
            // later.
            UserActionEventArgs newArg = new UserActionEventArgs(this, this.Text);

            if (lf != null)
            {
                lf(this, newArg);
            }
        }

        /// <summary>
        /// Setting this skips the uppercasing done in the constructor and does not recompute Width.
        /// </summary>
        public virtual string ButtonText
        {
            get
            {
                return Text;
            }
            set
            {
                Text = value;
            }
        }

        /// <summary>
        /// To set and remove focus
        /// </summary>
        public virtual void SetFocus(bool focus)
        {
            isFocus = focus;
            if (focus)
            {
                this.ForeColor = focusTextColor;
                this.BackColor = focusColor;
            }
            else
            {
                this.ForeColor = idleTextColor;
                this.BackColor = idleColor;
            }
        }

        /// <summary>
        /// To check weather the button is in focus or not
        /// </summary>
        public virtual bool IsFocus
        {
            get
            {
                return isFocus;
            }
        }

        public virtual Color FocusColor
        {
            get
            {
                return this.focusColor;
            }
            set
            {
                this.focusColor = value;
            }
        }

        public virtual Color IdleColor
        {
            get
            {
                return this.idleColor;
            }
            set
            {
                this.idleColor = value;
            }
        }
    }
}
