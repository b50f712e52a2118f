/*
 * Image-backed button control that acts as a push button, radio button or check box depending on
 * Style, drawing frames from a sprite image with centered text on top. Mouse and Space handling
 * follow one pattern: a press sets Sunken to preview the result, the release updates the state
 * through Checked, Click is raised through base.OnClick, and Sunken is set back to Checked.
 * Setting CheckState raises CheckedChanged and CheckStateChanged depending on Style, and a newly
 * checked button unchecks radio-style siblings in the same parent. The Bind methods attach
 * WinForms data bindings to Visible, Enabled, Text and Checked.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace GardeRix.hmi
{
    /// <summary>
    /// Summary description for ImageButtonBase.
    /// </summary>
    public class ImageButtonBase : System.Windows.Forms.Control
    {
        /// <summary>
        /// CheckBox style shows the check state as its enum number, so 0, 1 or 2 for Unchecked,
        /// Checked or Indeterminate.
        /// </summary>
        public override string ToString()
        {
            if (this.Style == ImageButtonStyle.RadioButton)
                return string.Format("{0}, Checked: {1}", this.GetType(), Checked);
            else if (this.Style == ImageButtonStyle.CheckBox)
                return string.Format("{0}, CheckState: {1}", this.GetType(), Convert.ToInt32(CheckState));
            else return string.Format("{0}, Text: {1}", this.GetType(), this.Text);
        }

        /// <summary>
        /// True between a mouse press on this control and its release; OnMouseMove and OnMouseUp
        /// only act on the press while it is set.
        /// </summary>
        private bool mouseDown;
        private bool sunken;
        private ImageButtonStyle style;
        private CheckState checkState;

        protected System.Drawing.Image Image;

        /// <summary>
        /// Selects the pressed frame and the 2 px text shift in OnPaint; the setter repaints only
        /// when the value actually changes.
        /// </summary>
        protected bool Sunken
        {
            get { return sunken; }

            set
            {
                if (value == sunken)
                    return;

                sunken = value;
                Invalidate();
            }
        }

        public ImageButtonStyle Style
        {
            get { return style; }
            set { style = value; }
        }

        /// <summary>
        /// Indeterminate counts as checked, so it is drawn sunken too. PushButton style raises no
        /// events here, RadioButton style raises only CheckedChanged, and CheckBox style raises
        /// both.
        /// </summary>
        public CheckState CheckState
        {
            get { return checkState; }
            set
            {
                if (value == checkState)
                    return;
                checkState = value;
                Sunken = Checked;

                if (Style != ImageButtonStyle.PushButton)
                    OnCheckedChanged(EventArgs.Empty);

                if (Style == ImageButtonStyle.CheckBox)
                    OnCheckStateChanged(EventArgs.Empty);
            }
        }

        public bool Checked
        {
            get { return checkState != System.Windows.Forms.CheckState.Unchecked; }
            set { CheckState = value ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked; }
        } 
        
        public event EventHandler CheckStateChanged;
        protected virtual void OnCheckStateChanged(EventArgs e)
        {
            if (CheckStateChanged != null)
                CheckStateChanged(this, e);
        }
        
        public event EventHandler CheckedChanged;
        /// <summary>
        /// When this button becomes checked, every other ImageButtonBase in the same parent with
        /// RadioButton style is unchecked, whatever this button's own style, which makes each
        /// container one radio group. Unchecking a sibling runs its CheckState setter, so that
        /// sibling raises its own CheckedChanged.
        /// </summary>
        protected virtual void OnCheckedChanged(EventArgs e)
        {
            if (Checked)
                foreach (Control c in Parent.Controls)
                    if (c != this && c is ImageButtonBase)
                    {
                        var button = c as ImageButtonBase;
                        if (button.Style == ImageButtonStyle.RadioButton)
                            button.Checked = false;
                    }
            
            if (CheckedChanged != null)
                CheckedChanged(this, e);
        }

        /// <summary>
        /// Image is a sprite sheet cut into frames of the control's size. If it is taller than the
        /// control, the columns are normal and sunken and the second row is disabled; otherwise one
        /// row holds normal, sunken and disabled. Example: an 89 x 55 button with a 267 px wide
        /// strip takes its disabled frame from x = 178.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            if (Image != null && Image.Height > Height)
            {
                pe.Graphics.DrawImage(Image, 
                    0, 0, new Rectangle(Sunken ? Width : 0, Enabled ? 0 : Height, Width, Height), GraphicsUnit.Pixel);
            }
            else if (Image != null)
                pe.Graphics.DrawImage(Image,
                    0, 0, new Rectangle(Enabled ? Sunken ? Width : 0 : 2 * Width, 0, Width, Height), GraphicsUnit.Pixel);

            //Draw button text
            using (Pen p = new Pen(ForeColor))
            {
                using (Brush textBrush = new SolidBrush(ForeColor))
                {
                    var stringFormat = new StringFormat();
                    stringFormat.Alignment = stringFormat.LineAlignment = StringAlignment.Center;
                    // Text moves 2 px right and down while sunken, in step with the pressed frame.
                    var ofs = Sunken ? 2 : 0;

                    pe.Graphics.DrawString(Text, Font, textBrush, new RectangleF(ofs, ofs, Width, Height), stringFormat);

                    // The focus rectangle is inset 4 px from each edge.
                    if (Focused)
                        pe.Graphics.DrawRectangle(p, 4, 4, Width - 9, Height - 9);
                }
            }

            base.OnPaint(pe);
        }

        /// <summary>
        /// Repaints so the disabled or enabled frame is picked up.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            Invalidate();
            base.OnEnabledChanged(e);
        }

        /// <summary>
        /// Enter and Play act at once on key down; Space only shows the pressed look here and acts
        /// on key up. Left and Right move focus backwards or forwards through the tab-stop controls
        /// of the top-level form, wrapping at the ends.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch(e.KeyCode)
            {
                case Keys.Enter:
                case Keys.Play:
                PerformKeyClick();
                break;

                case Keys.Space:
                    if (Style == ImageButtonStyle.CheckBox)
                        Sunken = !Checked;
                    else Sunken = true;
                    break;

                case Keys.Left:
                    TopLevelControl.SelectNextControl(this, false, true, true, true);
                    break;
                case Keys.Right:
                    TopLevelControl.SelectNextControl(this, true, true, true, true);
                    break;
            }
            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space)
                PerformKeyClick();

            base.OnKeyUp(e);
        }

        /// <summary>
        /// Keyboard counterpart of a mouse release inside the control: RadioButton checks, CheckBox
        /// toggles, PushButton stays unchecked, then Click is raised and the pressed look is
        /// cleared unless the button is checked.
        /// </summary>
        private void PerformKeyClick()
        {
            switch (Style)
            {
                case ImageButtonStyle.RadioButton:
                    Checked = true;
                    break;

                case ImageButtonStyle.CheckBox:
                    Checked = !Checked;
                    break;

                default:
                    Checked = false;
                    break;
            }

            base.OnClick(EventArgs.Empty);
            Sunken = Checked;
        }

        /// <summary>
        /// CheckBox style previews the state a click would produce, so a checked box pops up while
        /// held; the other styles just press in.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (Style == ImageButtonStyle.CheckBox)
                Sunken = !Checked;
            else Sunken = true;

            mouseDown = true;

            base.OnMouseDown(e);
        }

        /// <summary>
        /// While the button is held, Sunken follows whether the pointer is inside the bounds; the
        /// strict comparisons treat column and row 0 as outside. A checked radio button stays
        /// sunken even when dragged out.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (mouseDown)
                switch (Style)
                {
                    case ImageButtonStyle.RadioButton:
                        Sunken = Checked || 0 < e.X && e.X < Width && 0 < e.Y && e.Y < Height;
                        break;

                    case ImageButtonStyle.CheckBox:
                        Sunken = 0 < e.X && e.X < Width && 0 < e.Y && e.Y < Height ? !Checked : Checked;
                        break;

                    default:
                        Sunken = 0 < e.X && e.X < Width && 0 < e.Y && e.Y < Height;
                        break;
                }

            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // A press only takes effect if released inside the control; releasing outside cancels
            // it.
            if (mouseDown && 0 < e.X && e.X < Width && 0 < e.Y && e.Y < Height)
            {
                switch (Style)
                {
                    case ImageButtonStyle.RadioButton:
                        Sunken = Checked = true;
                        break;

                    case ImageButtonStyle.CheckBox:
                        Sunken = Checked = !Checked;
                        break;

                    default:
                        Sunken = Checked = false;
                        break;
                }

                // Click is raised here for the mouse and in PerformKeyClick for the keyboard.
                base.OnClick(EventArgs.Empty);
            }

            // Runs after every release, so a push button pops back up and a checked button stays
            // pressed.
            Sunken = Checked;
            mouseDown = false;

            base.OnMouseUp(e);
        }

        /// <summary>
        /// Left empty so that Click is raised only by the explicit base.OnClick calls in OnMouseUp
        /// and PerformKeyClick and not a second time through this method.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
        }

        /// <summary>
        /// Repaints to draw the focus rectangle; OnLostFocus repaints to erase it.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            Invalidate();
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            Invalidate();
            base.OnLostFocus(e);
        }

        private string imageName = string.Empty;

        /// <summary>
        /// Setting the name loads the matching image at once; a name with no Image resource leaves
        /// Image null, and OnPaint then draws only the text.
        /// </summary>
        public string ImageName
        {
            get { return imageName; }
            set { Image = GetImage(imageName = value); }
        }

        /// <summary>
        /// Virtual so a subclass can load images from another source.
        /// </summary>
        protected virtual Image GetImage(string name)
        {
            return Images.ResourceManager.GetObject(name) as Image;
        }

        public void BindVisible(object dataSource, string dataMember)
        {
            DataBindings.Add("Visible", dataSource, dataMember);
        }

        public void BindEnabled(object dataSource, string dataMember)
        {
            DataBindings.Add("Enabled", dataSource, dataMember);
        }
        public void BindText(object dataSource, string dataMember)
        {
            DataBindings.Add("Text", dataSource, dataMember);
        }
        /// <summary>
        /// Checked is written back to the source on every change rather than on validation, with
        /// formatting off.
        /// </summary>
        public void BindChecked(object dataSource, string dataMember)
        {
            DataBindings.Add("Checked", dataSource, dataMember, false, DataSourceUpdateMode.OnPropertyChanged);
        }
    }
}
