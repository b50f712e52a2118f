/*
 * Timer settings panel with two fields, a maximum time and an off delay, each preceded by a label.
 * InitializePanel builds both with a rough fixed layout and adds them to propertylist in that
 * order. OnPaint relies on that order: it measures each label's translated text and places label,
 * field, label, field from left to right.
 */
using System.Windows.Forms;
using System.Drawing;
using SuperSverker.hmi;
using System.Linq;

namespace SuperSverker.hmi.applications
{
	public class TimerSettings_Fault : TimerSettings
	{
		/// <summary>
		/// Translated once when the panel is constructed; the same text is used as the field's
		/// PropertyText and as the label text.
		/// </summary>
		private string TIME = Languages.Translate.T("Max:");
        private string DELAY = Languages.Translate.T("Off Delay:");

		Label timedel;

		public TimerSettings_Fault(System.Drawing.Size size) : base(size)
		{

	
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);

			BaseProperty p = propertylist.ElementAt(0);

			SizeF s = e.Graphics.MeasureString(TIME, timeLabel.Font);
			timeLabel.Size = new Size((int)s.Width+5, (int)s.Height+5);
			timeLabel.Refresh();

			// The field sits 5 px right of its label, and the second label 10 px after that field.
			// For example, a label at X 0 with width 40 puts the field at 45, and a field width of
			// 100 puts the second label at 155.
			int x = timeLabel.Location.X + timeLabel.Width + 5;
			p.Location = new Point(x, p.Location.Y);

			x += p.Width + 10;
			timedel.Location = new Point(x, timedel.Location.Y);

			p = propertylist.ElementAt(1);

			s = e.Graphics.MeasureString(DELAY, timedel.Font);
			timedel.Size = new Size((int)s.Width+5, (int)s.Height+5);
			timedel.Refresh();


			x += timedel.Width +5;
			p.Location = new Point(x, p.Location.Y);
		}

		protected override void InitializePanel()
		{
			base.InitializePanel();
			BaseProperty p = new PropertyMaxTime(null, property_width, 0);
			p.PropertyText = TIME;
			p.OnFocusListener += new FocusChangeHandler(EventListener_PropertyInFocus);
			p.Active = true;

			this.timeLabel = new System.Windows.Forms.Label();
			this.timeLabel.Font = HMISettings.font_text_label;
			this.timeLabel.Text = p.PropertyText;
			this.timeLabel.Size = new System.Drawing.Size(
					75, this.timeLabel.Height);
			this.Controls.Add(this.timeLabel);

			this.Controls.Add((System.Windows.Forms.Control)p);
			p.Location = new Point(timeLabel.Width, 0);
			propertylist.Add(p);

           

            int x = timeLabel.Width + p.Width + 10;

            // The off-delay field is 40 px narrower than the standard property width.
            p = new PropertyOffDelay(null, property_width-40, 0);
            p.PropertyText = DELAY;
            p.OnFocusListener += new FocusChangeHandler(EventListener_PropertyInFocus);
            p.Active = true;

            this.timedel = new System.Windows.Forms.Label();
            this.timedel.Font = HMISettings.font_text_label;
            this.timedel.Text = p.PropertyText;
            this.timedel.Size = new System.Drawing.Size(75, this.timedel.Height);
            this.timedel.Location = new Point(x, 0);
            this.Controls.Add(this.timedel);


			this.Controls.Add((System.Windows.Forms.Control)p);
			p.Location = new Point(x + timedel.Width, 0);
			propertylist.Add(p);

			foreach (BaseProperty property in propertylist)
			{
				property.Font = HMISettings.font_text_field;
			}
		}

		public override void SetPanelActive(bool active)
		{
			base.SetPanelActive (active);
		}
	}
}
