/*
 * An abstract base that turns key presses, including the wheel presses made by MouseWheelControl,
 * into signed spin steps. Clicking enters spin mode and losing focus leaves it. In spin mode, the
 * arrow, numpad, tab and two device keys raise OnSpun with a delta that grows when the same
 * direction repeats quickly. Outside spin mode, the same keys move focus forward or back. Spun
 * subscribers receive the SpinEventArgs through the private update delegate.
 */
using System.Windows.Forms;

namespace SuperSverker.hmi
{
	/// <summary>
	/// Summary description for SpinControl.
	/// </summary>
	public abstract class SpinControl : MouseWheelControl
	{
		private System.EventHandler<SpinEventArgs> update;

		public event System.EventHandler<SpinEventArgs> Spun
		{
			add
			{
				update += value;
			}
			remove
			{
				update -= value;
			}
		}

		protected override void OnClick(System.EventArgs e)
		{
			Focus();
            // Focus comes first, so the OnGotFocus handlers run before spin mode is set here.
            Spin = true;
			base.OnClick (e);
		}

		protected override void OnGotFocus(System.EventArgs e)
		{
			Invalidate();
			base.OnGotFocus (e);
		}

		protected override void OnLostFocus(System.EventArgs e)
		{
			Spin = false;
			Invalidate();
			base.OnLostFocus (e);
		}

		bool spin = false;
        protected bool Spin
        {
            get
            {
                return spin;
            }
            set
            {
                if (value == spin)
                {
                    return;
                }
                spin = value;
                // Entering spin mode also takes focus, so later key presses reach this control.
                if (spin)
                {
                    Focus();
                }
          	    Invalidate ();
            }
		}

		protected virtual void OnSpun(SpinEventArgs e)
		{
            if (update != null)
            {
                update(this, e);
            }
		}

		int timeUp;
		int timeDown;

		// Device keys for fast stepping up and down
		private const Keys FastUpKey = (Keys)0x92;
		private const Keys FastDownKey = (Keys)0x93;

		/// <summary>
		/// Ticks are the milliseconds since the last press in the same direction; a negative value
		/// gives 1. Otherwise the result is 500 divided by the ticks, with at least 1 step.
		/// Examples: 100 ms gives 5, 250 ms gives 2, and 600 ms gives 1.
		/// </summary>
		private static int Turns(int ticks)
		{
			return ticks < 0 ? 1 : System.Math.Max(500 / System.Math.Max(ticks,1), 1);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			int tickCount = System.Environment.TickCount;
			// The switch uses KeyData, so modifiers count: plain Tab steps up and Shift+Tab steps
			// down.
			switch (e.KeyData) 
			{
                case Keys.Tab:
                case Keys.Right:
                case Keys.NumPad6:
                    // Upward keys multiply Turns by 1 for Right, Tab and NumPad6, by 2 for Down,
                    // and by 5 for FastUpKey. The downward cases mirror this with negative deltas.
                    if (Spin)
                    {
                        OnSpun(new SpinEventArgs(Turns(tickCount - timeUp)));
                    }
                    else
                    {
                        TopLevelControl.SelectNextControl(this, true, true, true, true);
                    }
					timeUp = tickCount;
					// Clearing the opposite timestamp makes a direction change measure from 0. The
					// elapsed time is then the whole tick count, which usually yields a single
					// step.
					timeDown = 0;
					break;

				case Keys.Down:
					if (Spin)
					{
						OnSpun(new SpinEventArgs(2*Turns(tickCount - timeUp)));
					}
					else
					{
						TopLevelControl.SelectNextControl(this, true, true, true, true);
					}
					timeUp = tickCount;
					timeDown = 0;
					break;

				case FastUpKey:
					if (Spin)
					{
						OnSpun(new SpinEventArgs(5*Turns(tickCount - timeUp)));
					}
					else
					{
						TopLevelControl.SelectNextControl(this, true, true, true, true);
					}
					timeUp = tickCount;
					timeDown = 0;
					break;

				case Keys.Left:
				case Keys.NumPad4:
                case Keys.Shift | Keys.Tab:
					if (Spin)
					{
						OnSpun(new SpinEventArgs(-Turns(tickCount - timeDown)));
					}
					else
					{
						TopLevelControl.SelectNextControl(this, false, true, true, true);
					}
					timeDown = tickCount;
					timeUp = 0;
					break;

				case Keys.Up:
					if (Spin)
					{
						OnSpun(new SpinEventArgs(-2*Turns(tickCount - timeDown)));
					}
					else
					{
						TopLevelControl.SelectNextControl(this, false, true, true, true);
					}
					timeDown = tickCount;
					timeUp = 0;
					break;

				case FastDownKey:
					if (Spin)
					{
						OnSpun(new SpinEventArgs(-5*Turns(tickCount - timeDown)));
					}
					else
					{
						TopLevelControl.SelectNextControl(this, false, true, true, true);
					}
					timeDown = tickCount;
					timeUp = 0;
					break;
			}
			// The base handler still runs, so KeyDown subscribers see every key, stepped or not.
			base.OnKeyDown (e);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// Only the carriage-return character is marked handled; every other character passes
			// on unhandled.
			e.Handled = e.KeyChar == System.Convert.ToChar(Keys.Enter);
			base.OnKeyPress (e);
		}
	}

    public class SpinEventArgs : System.EventArgs
	{
		/// <summary>
		/// The signed number of steps: positive moves up and negative moves down.
		/// </summary>
		public readonly int Delta;
		public SpinEventArgs(int delta)
		{
			Delta = delta;
		}
	}
}
