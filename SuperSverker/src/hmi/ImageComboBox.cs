/*
 * A control that acts as a drop-down list drawn as an image button. Clicking the button opens a
 * borderless, topmost form placed over the button, holding a list box. Picking an item hides that
 * form, re-enables the control, writes the item into the button caption (or "?" when nothing is
 * selected) and raises SelectedIndexChanged and SelectedStringChanged. The hide flag decides
 * whether a selection change closes the popup: opening sets it, and a key press or the first
 * change clears it. The control stays disabled while the popup is shown, and every path that hides
 * the popup enables it again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace SuperSverker.hmi
{
    /// <summary>
    /// Combo box component with an image button
    /// </summary>
    public class ImageComboBox : Control
    {
        #region Privates
        /// <summary>
        /// Button
        /// </summary>
        private ImageButton imageButton = new ImageButton();

        /// <summary>
        /// Listbox
        /// </summary>
        private ListBox listBox = new ListBox();

        /// <summary>
        /// Actual form instance
        /// </summary>
        private Form form = new Form();

        /// <summary>
        /// indicates if list should be hidden
        /// </summary>
        private bool hide = true;
        #endregion

        #region Lifetime
        /// <summary>
        /// Basic construction
        /// </summary>
        public ImageComboBox()
            : base()
        {
            // Each child fills its parent, so the form size chosen in button_Click is also the
            // list's size.
            this.imageButton.Dock = this.listBox.Dock = DockStyle.Fill;
            this.imageButton.Click += new EventHandler(this.button_Click);
            this.listBox.LostFocus += new EventHandler(this.listBox1_LostFocus);
            this.listBox.SelectedIndexChanged += new EventHandler(this.listBox_SelectedIndexChanged);
            this.listBox.KeyDown += new KeyEventHandler(this.listBox_KeyDown);
            this.Controls.Add(this.imageButton);
            // The list is placed on a separate top-level form, not inside this control, so it can
            // extend beyond the control's bounds.
            this.form.Controls.Add(this.listBox);
        }

        /// <summary>
        /// hides form if necessary and closes the list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Clearing the flag before the list handles the key means arrow-key selection changes
            // leave the popup open; only Enter closes it here.
            this.hide = false;

            if (e.KeyData == Keys.Enter)
            {
                this.form.Hide();
                this.Enabled = true;
            }
        }
        #endregion

        #region Public Members
        /// <summary>
        /// Selected String
        /// </summary>
        public string SelectedString
        {
            get
            {
                // Returns empty when nothing is selected or when the selected item is not a
                // string, for example when the data source holds other objects.
                if (this.listBox.SelectedItem is string)
                    return this.listBox.SelectedItem as string;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// selected string changed event
        /// </summary>
        public event EventHandler SelectedStringChanged;

        /// <summary>
        /// Button's image name and text
        /// </summary>
        public string ImageName
        {
            get
            {
                return this.imageButton.ImageName;
            }
            set
            {
                // The value becomes both the image name and the caption; the next selection change
                // replaces the caption.
                this.imageButton.Text = this.imageButton.ImageName = value;
            }
        }

        /// <summary>
        /// Background's color
        /// </summary>
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                this.imageButton.BackColor = base.BackColor = value;
            }
        }

        /// <summary>
        /// Font
        /// </summary>
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                // The font is passed to the button and the list so the popup text matches the
                // control.
                this.imageButton.Font = this.listBox.Font = base.Font = value;
            }
        }

        /// <summary>
        /// Foreground
        /// </summary>
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                this.imageButton.ForeColor = base.ForeColor = value;
            }
        }

        /// <summary>
        /// List Data Source
        /// </summary>
        public object DataSource
        {
            get
            {
                return this.listBox.DataSource;
            }
            set
            {
                // A DBNull value is ignored, and the current source stays bound.
                if (Convert.IsDBNull(value)) return;

                // The handler is detached while the source is swapped and the selection cleared,
                // so binding raises no events and does not touch the popup; afterwards no item is
                // selected.
                this.listBox.SelectedIndexChanged -= new EventHandler(this.listBox_SelectedIndexChanged);
                this.listBox.DataSource = value;
                this.listBox.SelectedIndex = -1;
                this.listBox.SelectedIndexChanged += new EventHandler(this.listBox_SelectedIndexChanged);
            }
        }

        /// <summary>
        /// Selected index
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return this.listBox.SelectedIndex;
            }
            set
            {
                // Without a data source the value is ignored.
                if (this.DataSource == null) return;

                // This fires listBox_SelectedIndexChanged, which updates the caption and raises
                // both events.
                this.listBox.SelectedIndex = value;
            }
        }

        /// <summary>
        /// Gets fired on SelectedIndexChanged
        /// </summary>
        public event EventHandler SelectedIndexChanged;
        #endregion

        #region Eventhandlers
        /// <summary>
        /// Updates the button text and fires SelectedIndexChanged and SelectedStringChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index -1 shows "?"; otherwise the item's ToString is shown, e.g. index 2 shows the
            // third item.
            this.imageButton.Text = this.listBox.SelectedIndex < 0 ? "?" : this.listBox.Items[this.listBox.SelectedIndex].ToString();
            // The flag is true only for the first change after the popup opens (or before any
            // change), so one mouse pick selects and closes.
            if (this.hide)
            {
                this.form.Hide();
                this.Enabled = true;
            }
            this.hide = false;
            if (this.SelectedIndexChanged != null)
                this.SelectedIndexChanged(this, e);
            if (this.SelectedStringChanged != null)
                this.SelectedStringChanged(this, e);
        }

        /// <summary>
        /// Button click eventhandler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_Click(object sender, EventArgs e)
        {
            // Height grows with the item count: 5 items in a 20 px high control give a 100 px
            // popup.
            this.form.Size = new Size(this.Width, this.listBox.Items.Count * this.Height);
            this.form.FormBorderStyle = FormBorderStyle.None;
            this.form.TopMost = true;
            // Screen position of the button's top-left corner, so the popup opens over the button.
            this.form.Location = this.imageButton.PointToScreen(Point.Empty);
            this.form.Show();
            this.Enabled = false;
            // Arms the flag so that the next selection change closes the popup.
            this.hide = true;
        }

        /// <summary>
        /// Hides ListBox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listBox1_LostFocus(object sender, EventArgs e)
        {
            // Clicking elsewhere closes the popup and leaves the selection unchanged.
            this.form.Hide();
            this.Enabled = true;
        }

        /// <summary>
        /// Disposal
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The popup form is not in this control's Controls collection, so it is disposed
                // here explicitly.
                this.form.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

    }
}
