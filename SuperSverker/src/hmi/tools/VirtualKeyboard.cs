/*
 * A touch-screen keyboard control that turns taps into events for a hosting widget. Letter and
 * symbol buttons go through key_Click, which raises PrintableKeyPressed with the first character
 * of the button label. Buttons and picture boxes whose Tag holds a Keys value raise
 * ControlKeyPressed instead. symMode and capsMode choose which KeyMaps list setKeys writes onto
 * charButtons, and the mode toggles then send a '\0' printable event. Picture-box keys share
 * pbBtnBGColor: MouseDown saves the colour and highlights the key, and MouseUp restores it before
 * acting.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using System.Runtime.CompilerServices;
using Languages;

namespace SuperSverker.hmi.tools
{
	public partial class VirtualKeyboard : UserControl
	{
		#region Delegates
		/// <summary>
		/// A ch of '\0' carries no character; handlers here send it only to make listeners notice a
		/// mode change.
		/// </summary>
		public class PrintableKeyEventArgs : EventArgs
		{
			public char ch
			{
				get;
				private set;
			}

			public PrintableKeyEventArgs(char c)
			{
				ch = c;
			}
		}

		public class ControlKeyEventArgs : EventArgs
		{
			public Keys key
			{
				get;
				private set;
			}

			public ControlKeyEventArgs(Keys k)
			{
				key = k;
			}
		}

		/// <summary>
		/// Both events are plain EventHandler, so subscribers must cast the EventArgs to
		/// PrintableKeyEventArgs or ControlKeyEventArgs.
		/// </summary>
		public event EventHandler PrintableKeyPressed;
		public event EventHandler ControlKeyPressed;
		#endregion

		#region Private Members
		private bool symMode;
		private bool _shiftLockMode;
		private bool _capsMode;
		/// <summary>
		/// Order matters: setKeys gives button i the character at index i of the chosen map, so
		/// this list must stay aligned with the KeyMaps lists.
		/// </summary>
		private List<Button> charButtons;
		/// <summary>
		/// A single field for all picture-box keys, set on MouseDown and read back on MouseUp.
		/// </summary>
		private Color pbBtnBGColor;
		#endregion

		public VirtualKeyboard()
		{
			InitializeComponent();

			// The designer leaves the arrow Tags as empty strings, which would fail the (Keys)
			// cast in key_Click, so they are overwritten here.
			MoveLeftButton.Tag = Keys.Left;
			MoveRightButton.Tag = Keys.Right;
			CarrigeReturn.Tag = Keys.Enter;
			BackSpace.Tag = Keys.Back;

			charButtons = new List<Button>
			{
				k100,
				k101,
				k102,
				k103,
				k104,
				k105,
				k106,
				k107,
				k108,
				k109,
				k110,
				k201,
				k202,
				k203,
				k204,
				k205,
				k206,
				k207,
				k208,
				k209,
				k210,
				k211,
				k301,
				k302,
				k303,
				k304,
				k305,
				k306,
				k307,
				k308,
				k309,
				k310,
				k311,
				k401,
				k402,
				k403,
				k404,
				k405,
				k406,
				k407,
				k408,
				k409,
				k410,
				k501,
				k502,
				k503
			};
			// Setting through the properties rather than the fields also shows the two "off"
			// images.
			shiftLockMode = false;
			capsMode = false;
		}

		/// <summary>
		/// The constructor does not call setKeys, so labels stay as designed until Init runs.
		/// </summary>
		public void Init()
		{
			setKeys();
		}

		#region Properties
		private bool shiftLockMode
		{
			get { return _shiftLockMode; }
			set
			{
				// Exactly one of the two shift-lock images is visible, and it mirrors the stored
				// flag.
				_shiftLockMode = ShiftLockOn.Visible = value;
				ShiftLockOff.Visible = ! ShiftLockOn.Visible;
			}
		}

		private bool capsMode
		{
			get { return _capsMode; }
			set
			{
				_capsMode = value;
				Caps.Visible = _capsMode;
				CapsOff.Visible = ! _capsMode;
			}
		}

		/// <summary>
		/// A deadline in Environment.TickCount milliseconds, set to press time plus 800 by each
		/// picture-box MouseDown.
		/// </summary>
		public int BackSpace_MouseDownTime { get; private set; }
		#endregion

		#region Private Member Functions
		void HandlePrintableKeyPressed (char key)
		{
			OnPrintableKeyPressed (new PrintableKeyEventArgs (key));
		}

		private void HandleControlKeyPressed (Keys key)
		{
			OnControlKeyPressed (new ControlKeyEventArgs (key));
		}

		/// <summary>
		/// Caps picks the upper-case list in both sets; for example, symMode true with capsMode
		/// false gives lcSymbols. Each map needs at least as many entries as charButtons (46), or
		/// indexing throws. A zero entry yields an empty label, and '&amp;' is doubled because a
		/// single one is shown as a mnemonic prefix.
		/// </summary>
		void setKeys()
		{
			List<char> map;
			if (symMode)
			{
				if (capsMode)        map = KeyMaps.ucSymbols;
				else                map = KeyMaps.lcSymbols;
			}
			else if (capsMode)        map = KeyMaps.ucLetters;
			else                       map = KeyMaps.lcLetters;

			for (int i=0; i<charButtons.Count; i++)
			{
				charButtons[i].Text = map[i] != 0 ? map[i].ToString() : ""; // ToString avoids character null;

				if (charButtons[i].Text.Equals("&"))
					charButtons[i].Text = "&&";
			}
		}

		#endregion

		#region Event Handlers
		/// <summary>
		/// An empty label sends '\0'. A doubled "&amp;&amp;" label still sends '&amp;', since only
		/// txt[0] is used. Caps without shift lock is one-shot: it is cleared after one character,
		/// before that character is sent.
		/// </summary>
		void key_Click(object sender, EventArgs e)
		{
			Button ctrlKey = (Button) sender;

			if (ctrlKey.Tag != null)
			{
				HandleControlKeyPressed ((Keys) ctrlKey.Tag);
				return;
			}

			string txt = (sender as Button).Text;
			char ch = '\0';
			if (txt.Length > 0 && txt[0] != '\0')
			{
				if (! shiftLockMode && capsMode)
				{
					capsMode = false;
					setKeys();
				}

				ch = txt[0];
			}
			HandlePrintableKeyPressed (ch);
		}

		/// <summary>
		/// The label names the set the next tap returns to, passed through Translate.T.
		/// </summary>
		void KeySelectionButton_Click(object sender, EventArgs e)
		{
			symMode = !symMode;
			if (symMode) KeySelectionButton.Text = Translate.T("ABC");
			else		 KeySelectionButton.Text = Translate.T("ÄßÇ");

			setKeys();

			// Make sure that text box widgets read these changes.  (A null character sent
			// is intentionally not appended to the text box's text.)

			HandlePrintableKeyPressed ('\0');
		}

		/// <summary>
		/// MouseUp still fires after the pointer leaves the key, so the bounds check cancels the
		/// press while the colour is still restored.
		/// </summary>
		void BackSpace_MouseUp(object sender, MouseEventArgs e)
		{
			var control = sender as Control;
			var bxPicture = (PictureBox) sender;
			bxPicture.BackColor = this.pbBtnBGColor;

			// Discard anything not within the picturebox.
			if (! control.ClientRectangle.Contains (e.X, e.Y))
				return;

			if (bxPicture.Tag != null)
				HandleControlKeyPressed ((Keys) bxPicture.Tag);
		}

		void BackSpace_ClearAllInput (Int32 time_ms)
		{
			this.BackSpace_MouseDownTime = Environment.TickCount + time_ms;
		}

		void ShiftLockOn_MouseUp(object sender, MouseEventArgs e)
		{
			var control = sender as Control;
			var bxPicture = (PictureBox) sender;
			bxPicture.BackColor = this.pbBtnBGColor;

			// Discard anything not within the picturebox.
			if (! control.ClientRectangle.Contains (e.X, e.Y))
				return;

			// Turning shift lock off also clears caps.
			capsMode = shiftLockMode = false;
			setKeys();
			HandlePrintableKeyPressed ('\0');
		}

		void ShiftLockOff_MouseUp(object sender, MouseEventArgs e)
		{
			var control = sender as Control;
			var bxPicture = (PictureBox) sender;
			bxPicture.BackColor = this.pbBtnBGColor;

			// Discard anything not within the picturebox.
			if (! control.ClientRectangle.Contains (e.X, e.Y))
				return;

			// Both flags on, so key_Click keeps caps after each character.
			capsMode = shiftLockMode = true;
			setKeys();
			HandlePrintableKeyPressed ('\0');
		}

		void CapsOff_MouseUp(object sender, MouseEventArgs e)
		{
			var control = sender as Control;
			var bxPicture = (PictureBox) sender;
			bxPicture.BackColor = this.pbBtnBGColor;

			// Discard anything not within the picturebox.
			if (! control.ClientRectangle.Contains (e.X, e.Y))
				return;

			// Caps alone is cleared again by the next character typed.
			capsMode = true;
			setKeys();
			HandlePrintableKeyPressed ('\0');
		}

		void Caps_MouseUp(object sender, MouseEventArgs e)
		{
			var control = sender as Control;
			var bxPicture = (PictureBox) sender;
			bxPicture.BackColor = this.pbBtnBGColor;

			// Discard anything not within the picturebox.
			if (! control.ClientRectangle.Contains (e.X, e.Y))
				return;

			shiftLockMode = capsMode = false;
			setKeys();
			HandlePrintableKeyPressed ('\0');
		}

		void CarrigeReturn_MouseUp(object sender, MouseEventArgs e)
		{
			var control = sender as Control;
			var bxPicture = (PictureBox) sender;
			bxPicture.BackColor = this.pbBtnBGColor;

			// Discard anything not within the picturebox.
			if (! control.ClientRectangle.Contains (e.X, e.Y))
				return;

			if (bxPicture.Tag != null)
				HandleControlKeyPressed ((Keys) bxPicture.Tag);
		}

		/// <summary>
		/// Runs for every picture-box key, not only BackSpace, so any press resets the 800 ms
		/// deadline.
		/// </summary>
		void pictureBox_MouseDown(object sender, MouseEventArgs e)
		{
			var bxPicture = (PictureBox) sender;
			this.pbBtnBGColor = bxPicture.BackColor;
			bxPicture.BackColor = SystemColors.InactiveCaption;
			this.BackSpace_ClearAllInput (800);
		}
		#endregion

		#region Protected Functions
		/// <summary>
		/// Does nothing when there are no subscribers.
		/// </summary>
		protected virtual void OnPrintableKeyPressed(EventArgs e)
		{
			if (PrintableKeyPressed != null)
				PrintableKeyPressed (this, e);
		}

		protected virtual void OnControlKeyPressed (EventArgs e)
		{
			if (ControlKeyPressed != null)
				ControlKeyPressed (this, e);
		}
		#endregion
	}
}
