/*
 * Draws an owner-painted button that acts as a push button, radio button or check box according to
 * Style, taking its picture from a subclass through GetImage. Mouse and key handlers first set
 * Sunken as a pressed preview, then on release or Space-up commit Checked, and every change of
 * Sunken repaints. The CheckState setter is the only place that stores the state, syncs Sunken and
 * raises CheckedChanged and CheckStateChanged, so Checked and the input handlers all go through
 * it. When a button becomes checked, RadioButton-style siblings in the same parent are unchecked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SuperSverker.hmi
{
	public abstract class ImageButtonBase: Control
	{
		/// <summary>
		/// Set by a mouse press and cleared on release; mouse movement changes Sunken only while it
		/// is set.
		/// </summary>
		private bool mouseDown;
		private bool sunken;

		private ImageButtonStyle style;

		private CheckState checkState;
		private string imageName = string.Empty;

		/// <summary>
		/// Picture set through ImageName; OnPaint draws only the text while it is null.
		/// </summary>
		protected Image Image;

		protected abstract Image GetImage(string name);

		public override string ToString()
		{
			// Formats by style; a check box shows CheckState as its number, so Indeterminate
			// appears as 2.
			if (Style == ImageButtonStyle.RadioButton)
			{
				return string.Format("{0}, Checked: {1}", GetType(), this.Checked);
			}
			else if (Style == ImageButtonStyle.CheckBox)
			{
				return string.Format("{0}, CheckState: {1}", GetType(), Convert.ToInt32(CheckState));
			}
			else
			{
				return string.Format("{0}, Text: {1}", GetType(), Text);
			}
		}

		protected bool Sunken
		{
			get { return this.sunken; }
			set
			{
				if (value == this.sunken) return;

				this.sunken = value;
				this.Invalidate();
			}
		}

		public ImageButtonStyle Style
		{
			get { return this.style; }
			set { this.style = value; }
		}

		public CheckState CheckState
		{
			get { return this.checkState; }
			set
			{
				if (value == this.checkState) return;

				this.checkState = value;
				// Indeterminate counts as checked, so it also draws the button sunken.
				this.Sunken = this.Checked;

				if (Style != ImageButtonStyle.PushButton) OnCheckedChanged(EventArgs.Empty);
				if (Style == ImageButtonStyle.CheckBox) OnCheckStateChanged(EventArgs.Empty);
			}
		}

		public bool Checked
		{
			get { return (this.checkState != CheckState.Unchecked); }
			set { this.CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
		}

		public event EventHandler CheckStateChanged;

		protected virtual void OnCheckStateChanged(EventArgs e)
		{
			if (CheckStateChanged != null) CheckStateChanged(this, e);
		}

		public event EventHandler CheckedChanged;

		protected virtual void OnCheckedChanged(EventArgs e)
		{
			// Needs a Parent whenever a non-push button becomes checked. Any checked button,
			// whatever its own style, clears each RadioButton-style sibling; the sibling's setter
			// then raises its own events, and since that sibling is now unchecked it does not walk
			// the siblings again.
			if (this.Checked)
			{
				foreach (Control control in this.Parent.Controls)
				{
					if (control != this && control is ImageButtonBase)
					{
						ImageButtonBase button = control as ImageButtonBase;

						if (button.Style == ImageButtonStyle.RadioButton) button.Checked = false;
					}
				}
			}

			if (this.CheckedChanged != null) this.CheckedChanged(this, e);
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			// An image taller than the control is a grid: the column picks normal or sunken and
			// the row picks enabled or disabled. Example with a 40x30 control: a sunken, disabled
			// button draws the source area starting at (40,30).
			if (Image != null && Image.Height > this.Height)
			{
				pe.Graphics.DrawImage(Image, 0, 0, new Rectangle(this.Sunken ? this.Width : 0, this.Enabled ? 0 : this.Height, this.Width, this.Height), GraphicsUnit.Pixel);
			}
			else if (Image != null)
			{
				// Otherwise the image holds three frames side by side, normal, sunken and
				// disabled, so a disabled button draws the frame at x = 2 * Width whatever Sunken
				// is.
				pe.Graphics.DrawImage(Image, 0, 0, new Rectangle(this.Enabled ? (this.Sunken ? this.Width : 0) : 2 * this.Width, 0, this.Width, this.Height), GraphicsUnit.Pixel);
			}

			using (Pen pen = new Pen(this.ForeColor))
			{
				using (Brush brush = new SolidBrush(this.ForeColor))
				{
					StringFormat format = new StringFormat();
					format.Alignment = format.LineAlignment = StringAlignment.Center;

					// Text shifts 2 pixels right and down while sunken.
					int sunken = this.Sunken ? 2 : 0;

					pe.Graphics.DrawString(this.Text, this.Font, brush, new RectangleF(sunken, sunken, this.Width, this.Height), format);
				}
			}

			base.OnPaint(pe);
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			this.Invalidate();

			base.OnEnabledChanged(e);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				// Return and Play call OnClick, which this class leaves empty, so no Click event
				// is raised from here unless a subclass overrides it.
				case Keys.Return:
				case Keys.Play:
					OnClick(EventArgs.Empty);
					break;
				// Space only previews the press here and the state change happens in OnKeyUp; a
				// check box previews the opposite of its current state.
				case Keys.Space:
					if (Style == ImageButtonStyle.CheckBox) this.Sunken = !Checked;
					else this.Sunken = true;
					break;
				// Left and Right move focus to the previous or next tab stop in the top-level
				// control, wrapping at the ends.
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
			{
				// Space can only set a radio button, toggles a check box, and leaves a push button
				// unchecked.
				if (Style == ImageButtonStyle.RadioButton) this.Checked = true;
				else if (Style == ImageButtonStyle.CheckBox) this.Checked = !Checked;
				else this.Checked = false;

				this.Sunken = this.Checked;
				OnClick(EventArgs.Empty);
			}

			base.OnKeyUp(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (Style == ImageButtonStyle.CheckBox) this.Sunken = !Checked;
			else this.Sunken = true;

			mouseDown = true;

			base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (mouseDown)
			{
				// Inside the strict bounds 0 < X < Width and 0 < Y < Height the pressed look
				// shows; a checked radio button stays sunken when the pointer leaves, and a check
				// box previews the toggled state only while inside.
				if (Style == ImageButtonStyle.RadioButton) this.Sunken = Checked || (0 < e.X && e.X < this.Width && 0 < e.Y && e.Y < this.Height);
				else if (Style == ImageButtonStyle.CheckBox) this.Sunken = (0 < e.X && e.X < this.Width && 0 < e.Y && e.Y < this.Height) ? !Checked : Checked;
				else this.Sunken = (0 < e.X && e.X < this.Width && 0 < e.Y && e.Y < this.Height);
			}

			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Only a release inside the control commits the state and raises Click through
			// base.OnClick; a release outside just restores the look.
			if (mouseDown && (0 < e.X && e.X < this.Width && 0 < e.Y && e.Y < this.Height))
			{
				if (Style == ImageButtonStyle.RadioButton) this.Sunken = this.Checked = true;
				else if (Style == ImageButtonStyle.CheckBox) this.Sunken = this.Checked = !Checked;
				else this.Sunken = this.Checked = false;

				base.OnClick(EventArgs.Empty);
			}

			// Rebuilds the look from the committed state, undoing any preview left by a release
			// outside.
			this.Sunken = this.Checked;

			this.mouseDown = false;

			base.OnMouseUp(e);
		}

		/// <summary>
		/// Calls that arrive here raise no Click; the mouse-up path raises Click by calling
		/// base.OnClick directly.
		/// </summary>
		protected override void OnClick(EventArgs e)
		{
		}

		protected override void OnGotFocus(EventArgs e)
		{
			this.Invalidate();

			base.OnGotFocus(e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			this.Invalidate();

			base.OnLostFocus(e);
		}

		public string ImageName
		{
			get { return this.imageName; }
			// Stores the name and loads the picture in one step.
			set { this.Image = GetImage(this.imageName = value); }
		}
	}
}
