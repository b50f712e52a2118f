/*
 * A control for setting the device's local clock one field at a time and writing the result back
 * through native calls. The constructor reads the current local time into dateTime. Each +/-
 * button or Left/Right key replaces dateTime through a DateTime Add method, then UpdateFields
 * redraws all five text boxes from it. GotFocus handlers invert the colours of the focused box.
 * Confirm writes dateTime to the system clock and closes a parent Form, while Close only closes
 * it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Languages;

namespace SuperSverker.hmi.tools {
	public class SetDateTime : UserControl {
		/// <summary>
		/// The only value that holds the edited time; the text boxes just show it, and their Text
		/// is never read back, so typed characters do not change what gets written.
		/// </summary>
		private DateTime dateTime;
		/// <summary>
		/// These fields hide the inherited ForeColor and BackColor inside this class. They hold the
		/// year box's designer colours as the normal pair, and swapping them gives the highlight.
		/// </summary>
		private Color ForeColor, BackColor;

		/// <summary>
		/// Indexed with Month - 1, so it must keep exactly twelve entries in calendar order.
		/// Translate.T runs once per instance, when the field is initialised.
		/// </summary>
		string[] Months = {
	                          Translate.T("January"),
	                          Translate.T("February"),
	                          Translate.T("Mars"),
	                          Translate.T("April"),
	                          Translate.T("May"),
	                          Translate.T("June"),
	                          Translate.T("July"),
	                          Translate.T("August"),
	                          Translate.T("September"),
	                          Translate.T("October"),
	                          Translate.T("November"),
	                          Translate.T("December"),
                          };
		TextBox[] inputFields;

		public SetDateTime() {
			InitializeComponent();
			// Must follow InitializeComponent, because the text boxes are created there.
			ForeColor = year_textBox.ForeColor;
			BackColor = year_textBox.BackColor;
			inputFields = new[] {hours_textBox, minutes_textBox, year_textBox, month_textBox, day_textBox};
			time_label.Text = Translate.T("Time");
			date_label.Text = Translate.T("Date");

			Systemtime s = new Systemtime();


			GetLocalTime(ref s);

			// Copies the native struct into a DateTime, keeping milliseconds. WDayOfWeek is
			// ignored because DateTime derives the weekday itself.
			dateTime = new DateTime(s.WYear, s.WMonth, s.WDay, s.WHour, s.WMinute, s.WSecond, s.WMilliseconds);
			UpdateFields();
		}

		private void UpdateFields() {
			// The hour keeps a leading space, e.g. 7 becomes " 07", which matches the designer's "
			// 23" placeholder.
			hours_textBox.Text = string.Format(@" {0:00}", dateTime.Hour);
			minutes_textBox.Text = string.Format(@"{0:00}", dateTime.Minute);
			year_textBox.Text = dateTime.Year.ToString();
			// Shows the translated name instead of a number, e.g. Month 3 reads Months[2].
			month_textBox.Text = Months[dateTime.Month - 1];
			day_textBox.Text = string.Format(@"{0:00}", dateTime.Day);
		}

		private void confirm_110x501_Click(object sender, EventArgs e) {
			// The (ushort) cast of DayOfWeek gives Sunday = 0 through Saturday = 6, the SYSTEMTIME
			// convention.
			Systemtime s = new Systemtime {
				                              WYear = (ushort) dateTime.Year,
				                              WMonth = (ushort) dateTime.Month,
				                              WDayOfWeek = (ushort) dateTime.DayOfWeek,
				                              WDay = (ushort) dateTime.Day,
				                              WHour = (ushort) dateTime.Hour,
				                              WMinute = (ushort) dateTime.Minute,
				                              WSecond = (ushort) dateTime.Second,
				                              WMilliseconds = (ushort) dateTime.Millisecond
			                              };
			// The bool result is not inspected, so the form closes whatever SetLocalTime returns.
			SetLocalTime(ref s);
			// Closing happens only when the direct parent is a Form. In any other container the
			// control stays open.
			Form form = this.Parent as Form;
			if(form != null)
				form.Close();
		}


		private void close_110x501_Click(object sender, EventArgs e) {
			Form form = this.Parent as Form;
			if(form != null)
				form.Close();
		}

		/// <summary>
		/// Left gives -1 and Right gives +1, and both are marked handled. Key code 250 is marked
		/// handled and gives 0. Any other key gives 0, so the caller still runs its Change method,
		/// which leaves dateTime unchanged but rewrites every field.
		/// </summary>
		private int IncDecValue(KeyEventArgs e) {
			if (e.KeyCode == Keys.Left) {
				e.Handled = true;
				return -1;
			}
			if (e.KeyCode == Keys.Right) {
				e.Handled = true;
				return 1;
			}

			if ((int)e.KeyCode == 250)
				e.Handled = true;
			return 0;
		}


		private void monthTextBox_KeyDown(object sender, KeyEventArgs e) {
			ChangeMonths(IncDecValue(e));
		}

		private void ChangeMonths(int val) {
			// AddMonths clamps the day, e.g. 31 January + 1 becomes 28 or 29 February, and the day
			// box updates with it.
			dateTime = dateTime.AddMonths(val);
			UpdateFields();
		}

		private void monthTextBox_GotFocus(object sender, EventArgs e) {
			HighlightSelectedField(month_textBox);
		}

		private void hours_textBox_KeyDown(object sender, KeyEventArgs e) {
			ChangeHours(IncDecValue(e));
		}

		private void ChangeHours(int val) {
			// Hours roll over into the date, e.g. 23:30 + 1 becomes 00:30 on the next day.
			dateTime = dateTime.AddHours(val);
			
			UpdateFields();
		}
		private void minutes_textBox_KeyDown(object sender, KeyEventArgs e) {
			ChangeMinutes(IncDecValue(e));
		}

		private void ChangeMinutes(int val) {
			// Minutes carry into the hour, e.g. 10:59 + 1 becomes 11:00.
			dateTime = dateTime.AddMinutes(val);
			UpdateFields();
		}

		private void year_textBox_KeyDown(object sender, KeyEventArgs e) {
			ChangeYears(IncDecValue(e));
		}

		private void ChangeYears(int val) {
			// AddYears moves 29 February 2024 + 1 to 28 February 2025.
			dateTime = dateTime.AddYears(val);
			UpdateFields();
		}

		private void day_textBox_KeyDown(object sender, KeyEventArgs e) {
			ChangeDay(IncDecValue(e));
		}

		private void ChangeDay(int val) {
			// Days cross month and year ends, e.g. 31 December + 1 becomes 1 January of the next
			// year.
			dateTime = dateTime.AddDays(val);
			UpdateFields();
		}


		/// <summary>
		/// Compares t against each box in inputFields, inverting the colours of the match and
		/// restoring the normal pair on every other box, so only one box stays highlighted.
		/// </summary>
		private void HighlightSelectedField(TextBox t) {
			foreach (TextBox tb in inputFields) {
				if (t.Equals(tb)) {
					tb.ForeColor = BackColor;
					tb.BackColor = ForeColor;
				}
				else {
					tb.ForeColor = ForeColor;
					tb.BackColor = BackColor;
				}
			}
		}

		private void InverseColors(TextBox t) {
			Color tempColor = t.ForeColor;
			t.ForeColor = t.BackColor;
			t.BackColor = tempColor;

		}

		private void hours_textBox_GotFocus(object sender, EventArgs e) {
			HighlightSelectedField(hours_textBox);
		}

		private void minutes_textBox_GotFocus(object sender, EventArgs e) {
			HighlightSelectedField(minutes_textBox);
		}

		private void year_textBox_GotFocus(object sender, EventArgs e) {
			HighlightSelectedField(year_textBox);
		}

		private void day_textBox_GotFocus(object sender, EventArgs e) {
			HighlightSelectedField(day_textBox);
		}

		private void incHourButton_Click(object sender, EventArgs e) {
			// Focusing the box afterwards fires its GotFocus handler, which moves the highlight to
			// the field just changed.
			ChangeHours(1);
			hours_textBox.Focus();

		}

		private void decHourButton_Click(object sender, EventArgs e) {
			ChangeHours(-1);
			hours_textBox.Focus();
		}

		private void incMinutesButton_Click(object sender, EventArgs e) {
			ChangeMinutes(1);
			minutes_textBox.Focus();

		}

		private void decMinutesButton_Click(object sender, EventArgs e) {
			ChangeMinutes(-1);
			minutes_textBox.Focus();

		}

		private void incYearButton_Click(object sender, EventArgs e) {
			ChangeYears(1);
			year_textBox.Focus();

		}

		private void decYearButton_Click(object sender, EventArgs e) {
			ChangeYears(-1);
			year_textBox.Focus();
		}

		private void incMonthButton_Click(object sender, EventArgs e) {
			ChangeMonths(1);
			month_textBox.Focus();

		}

		private void decMonthButton_Click(object sender, EventArgs e) {
			ChangeMonths(-1);
			month_textBox.Focus();

		}

		private void incDayButton_Click(object sender, EventArgs e) {
			ChangeDay(1);
			day_textBox.Focus();

		}

		private void decDayButton_Click(object sender, EventArgs e) {
			ChangeDay(-1);
			day_textBox.Focus();

		}

		#region Code to enable the device to set its own date
		/// <summary>
		/// coredll.dll is the Windows CE system library, so these imports resolve only on that
		/// platform.
		/// </summary>
		[DllImport("coredll.dll")]
		private static extern bool SetLocalTime(ref Systemtime time);
		[DllImport("coredll.dll")]
		private static extern void GetLocalTime(ref Systemtime time);

		/// <summary>
		/// Systemtime Structure 
		/// </summary>
		private struct Systemtime {
			/// <summary>
			/// The eight ushort fields must stay in this order, because the struct is marshalled by
			/// position onto the native SYSTEMTIME layout.
			/// </summary>
			public ushort WYear;
			public ushort WMonth;
			public ushort WDayOfWeek;
			public ushort WDay;
			public ushort WHour;
			public ushort WMinute;
			public ushort WSecond;
			public ushort WMilliseconds;
		}
		#endregion

		/// <summary>
		/// The null check matters because InitializeComponent never assigns components.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.dateTimePickerTime = new System.Windows.Forms.DateTimePicker();
			this.monthCalendar1 = new System.Windows.Forms.MonthCalendar();
			this.panel2 = new System.Windows.Forms.Panel();
			this.decHourButton = new System.Windows.Forms.Button();
			this.incHourButton = new System.Windows.Forms.Button();
			this.incMinutesButton = new System.Windows.Forms.Button();
			this.decMinutesButton = new System.Windows.Forms.Button();
			this.panel3 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.minutes_textBox = new System.Windows.Forms.TextBox();
			this.hours_textBox = new System.Windows.Forms.TextBox();
			this.time_label = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.date_label = new System.Windows.Forms.Label();
			this.decYearButton = new System.Windows.Forms.Button();
			this.incYearButton = new System.Windows.Forms.Button();
			this.decMonthButton = new System.Windows.Forms.Button();
			this.incMonthButton = new System.Windows.Forms.Button();
			this.decDayButton = new System.Windows.Forms.Button();
			this.incDayButton = new System.Windows.Forms.Button();
			this.day_textBox = new System.Windows.Forms.TextBox();
			this.year_textBox = new System.Windows.Forms.TextBox();
			this.month_textBox = new System.Windows.Forms.TextBox();
			this.confirm_110x501 = new SuperSverker.hmi.controls.buttons.Confirmation.Confirm_110x50();
			this.close_110x501 = new SuperSverker.hmi.controls.buttons.Confirmation.Close_110x50();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// dateTimePickerTime
			// 
			this.dateTimePickerTime.CustomFormat = "HH:mm:ss";
			this.dateTimePickerTime.Font = new System.Drawing.Font("Tahoma", 22F, System.Drawing.FontStyle.Regular);
			this.dateTimePickerTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dateTimePickerTime.Location = new System.Drawing.Point(303, 10);
			this.dateTimePickerTime.Name = "dateTimePickerTime";
			this.dateTimePickerTime.ShowUpDown = true;
			this.dateTimePickerTime.Size = new System.Drawing.Size(260, 43);
			this.dateTimePickerTime.TabIndex = 1;
			this.dateTimePickerTime.Visible = false;
			// 
			// monthCalendar1
			// 
			this.monthCalendar1.FirstDayOfWeek = System.Windows.Forms.Day.Monday;
			this.monthCalendar1.Font = new System.Drawing.Font("Tahoma", 22F, System.Drawing.FontStyle.Regular);
			this.monthCalendar1.Location = new System.Drawing.Point(10, 10);
			this.monthCalendar1.MaxSelectionCount = 1;
			this.monthCalendar1.Name = "monthCalendar1";
			this.monthCalendar1.ShowToday = false;
			this.monthCalendar1.ShowTodayCircle = false;
			this.monthCalendar1.Size = new System.Drawing.Size(171, 185);
			this.monthCalendar1.TabIndex = 0;
			this.monthCalendar1.Visible = false;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.decHourButton);
			this.panel2.Controls.Add(this.incHourButton);
			this.panel2.Controls.Add(this.incMinutesButton);
			this.panel2.Controls.Add(this.decMinutesButton);
			this.panel2.Controls.Add(this.panel3);
			this.panel2.Controls.Add(this.time_label);
			this.panel2.Location = new System.Drawing.Point(10, 3);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(583, 174);
			// 
			// decHourButton
			// 
			this.decHourButton.Font = new System.Drawing.Font("Tahoma", 26F, System.Drawing.FontStyle.Regular);
			this.decHourButton.Location = new System.Drawing.Point(153, 112);
			this.decHourButton.Name = "decHourButton";
			this.decHourButton.Size = new System.Drawing.Size(48, 48);
			this.decHourButton.TabIndex = 19;
			this.decHourButton.Text = "-";
			this.decHourButton.Click += new System.EventHandler(this.decHourButton_Click);
			// 
			// incHourButton
			// 
			this.incHourButton.Font = new System.Drawing.Font("Tahoma", 26F, System.Drawing.FontStyle.Regular);
			this.incHourButton.Location = new System.Drawing.Point(153, 13);
			this.incHourButton.Name = "incHourButton";
			this.incHourButton.Size = new System.Drawing.Size(48, 48);
			this.incHourButton.TabIndex = 18;
			this.incHourButton.Text = "+";
			this.incHourButton.Click += new System.EventHandler(this.incHourButton_Click);
			// 
			// incMinutesButton
			// 
			this.incMinutesButton.Font = new System.Drawing.Font("Tahoma", 26F, System.Drawing.FontStyle.Regular);
			this.incMinutesButton.Location = new System.Drawing.Point(232, 13);
			this.incMinutesButton.Name = "incMinutesButton";
			this.incMinutesButton.Size = new System.Drawing.Size(48, 48);
			this.incMinutesButton.TabIndex = 17;
			this.incMinutesButton.Text = "+";
			this.incMinutesButton.Click += new System.EventHandler(this.incMinutesButton_Click);
			// 
			// decMinutesButton
			// 
			this.decMinutesButton.Font = new System.Drawing.Font("Tahoma", 26F, System.Drawing.FontStyle.Regular);
			this.decMinutesButton.Location = new System.Drawing.Point(230, 112);
			this.decMinutesButton.Name = "decMinutesButton";
			this.decMinutesButton.Size = new System.Drawing.Size(48, 48);
			this.decMinutesButton.TabIndex = 16;
			this.decMinutesButton.Text = "-";
			this.decMinutesButton.Click += new System.EventHandler(this.decMinutesButton_Click);
			// 
			// panel3
			// 
			this.panel3.BackColor = System.Drawing.Color.White;
			this.panel3.Controls.Add(this.label1);
			this.panel3.Controls.Add(this.minutes_textBox);
			this.panel3.Controls.Add(this.hours_textBox);
			this.panel3.Location = new System.Drawing.Point(152, 61);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(128, 48);
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.SystemColors.Window;
			this.label1.Font = new System.Drawing.Font("Tahoma", 26F, System.Drawing.FontStyle.Regular);
			this.label1.ForeColor = System.Drawing.Color.Blue;
			this.label1.Location = new System.Drawing.Point(50, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(16, 40);
			this.label1.Text = ":";
			// 
			// minutes_textBox
			// 
			this.minutes_textBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.minutes_textBox.Font = new System.Drawing.Font("Tahoma", 26F, System.Drawing.FontStyle.Regular);
			this.minutes_textBox.ForeColor = System.Drawing.Color.Blue;
			this.minutes_textBox.Location = new System.Drawing.Point(72, 0);
			this.minutes_textBox.Name = "minutes_textBox";
			this.minutes_textBox.Size = new System.Drawing.Size(56, 48);
			this.minutes_textBox.TabIndex = 11;
			this.minutes_textBox.Text = " 59";
			this.minutes_textBox.GotFocus += new System.EventHandler(this.minutes_textBox_GotFocus);
			this.minutes_textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.minutes_textBox_KeyDown);
			// 
			// hours_textBox
			// 
			this.hours_textBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.hours_textBox.Font = new System.Drawing.Font("Tahoma", 26F, System.Drawing.FontStyle.Regular);
			this.hours_textBox.ForeColor = System.Drawing.Color.Blue;
			this.hours_textBox.Location = new System.Drawing.Point(0, 0);
			this.hours_textBox.Name = "hours_textBox";
			this.hours_textBox.Size = new System.Drawing.Size(49, 48);
			this.hours_textBox.TabIndex = 10;
			this.hours_textBox.Text = " 23";
			this.hours_textBox.GotFocus += new System.EventHandler(this.hours_textBox_GotFocus);
			this.hours_textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.hours_textBox_KeyDown);
			// 
			// time_label
			// 
			this.time_label.Font = new System.Drawing.Font("Tahoma", 26F, System.Drawing.FontStyle.Regular);
			this.time_label.Location = new System.Drawing.Point(16, 64);
			this.time_label.Name = "time_label";
			this.time_label.Size = new System.Drawing.Size(131, 44);
			this.time_label.Text = "time";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.date_label);
			this.panel1.Controls.Add(this.decYearButton);
			this.panel1.Controls.Add(this.incYearButton);
			this.panel1.Controls.Add(this.decMonthButton);
			this.panel1.Controls.Add(this.incMonthButton);
			this.panel1.Controls.Add(this.decDayButton);
			this.panel1.Controls.Add(this.incDayButton);
			this.panel1.Controls.Add(this.day_textBox);
			this.panel1.Controls.Add(this.year_textBox);
			this.panel1.Controls.Add(this.month_textBox);
			this.panel1.Location = new System.Drawing.Point(10, 190);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(583, 153);
			// 
			// date_label
			// 
			this.date_label.Font = new System.Drawing.Font("Tahoma", 26F, System.Drawing.FontStyle.Regular);
			this.date_label.Location = new System.Drawing.Point(16, 51);
			this.date_label.Name = "date_label";
			this.date_label.Size = new System.Drawing.Size(131, 44);
			this.date_label.Text = "date";
			// 
			// decYearButton
			// 
			this.decYearButton.Font = new System.Drawing.Font("Tahoma", 26F, System.Drawing.FontStyle.Regular);
			this.decYearButton.Location = new System.Drawing.Point(153, 99);
			this.decYearButton.Name = "decYearButton";
			this.decYearButton.Size = new System.Drawing.Size(96, 48);
			this.decYearButton.TabIndex = 19;
			this.decYearButton.Text = "-";
			this.decYearButton.Click += new System.EventHandler(this.decYearButton_Click);
			// 
			// incYearButton
			// 
			this.incYearButton.Font = new System.Drawing.Font("Tahoma", 26F, System.Drawing.FontStyle.Regular);
			this.incYearButton.Location = new System.Drawing.Point(153, 3);
			this.incYearButton.Name = "incYearButton";
			this.incYearButton.Size = new System.Drawing.Size(96, 48);
			this.incYearButton.TabIndex = 18;
			this.incYearButton.Text = "+";
			this.incYearButton.Click += new System.EventHandler(this.incYearButton_Click);
			// 
			// decMonthButton
			// 
			this.decMonthButton.Font = new System.Drawing.Font("Tahoma", 26F, System.Drawing.FontStyle.Regular);
			this.decMonthButton.Location = new System.Drawing.Point(273, 99);
			this.decMonthButton.Name = "decMonthButton";
			this.decMonthButton.Size = new System.Drawing.Size(179, 48);
			this.decMonthButton.TabIndex = 17;
			this.decMonthButton.Text = "-";
			this.decMonthButton.Click += new System.EventHandler(this.decMonthButton_Click);
			// 
			// incMonthButton
			// 
			this.incMonthButton.Font = new System.Drawing.Font("Tahoma", 26F, System.Drawing.FontStyle.Regular);
			this.incMonthButton.Location = new System.Drawing.Point(273, 3);
			this.incMonthButton.Name = "incMonthButton";
			this.incMonthButton.Size = new System.Drawing.Size(179, 48);
			this.incMonthButton.TabIndex = 16;
			this.incMonthButton.Text = "+";
			this.incMonthButton.Click += new System.EventHandler(this.incMonthButton_Click);
			// 
			// decDayButton
			// 
			this.decDayButton.Font = new System.Drawing.Font("Tahoma", 26F, System.Drawing.FontStyle.Regular);
			this.decDayButton.Location = new System.Drawing.Point(473, 99);
			this.decDayButton.Name = "decDayButton";
			this.decDayButton.Size = new System.Drawing.Size(96, 48);
			this.decDayButton.TabIndex = 15;
			this.decDayButton.Text = "-";
			this.decDayButton.Click += new System.EventHandler(this.decDayButton_Click);
			// 
			// incDayButton
			// 
			this.incDayButton.Font = new System.Drawing.Font("Tahoma", 26F, System.Drawing.FontStyle.Regular);
			this.incDayButton.Location = new System.Drawing.Point(473, 3);
			this.incDayButton.Name = "incDayButton";
			this.incDayButton.Size = new System.Drawing.Size(96, 48);
			this.incDayButton.TabIndex = 14;
			this.incDayButton.Text = "+";
			this.incDayButton.Click += new System.EventHandler(this.incDayButton_Click);
			// 
			// day_textBox
			// 
			this.day_textBox.Font = new System.Drawing.Font("Tahoma", 26F, System.Drawing.FontStyle.Regular);
			this.day_textBox.ForeColor = System.Drawing.Color.Blue;
			this.day_textBox.Location = new System.Drawing.Point(473, 51);
			this.day_textBox.Name = "day_textBox";
			this.day_textBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.day_textBox.Size = new System.Drawing.Size(96, 48);
			this.day_textBox.TabIndex = 12;
			this.day_textBox.Text = "Day";
			this.day_textBox.GotFocus += new System.EventHandler(this.day_textBox_GotFocus);
			this.day_textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.day_textBox_KeyDown);
			// 
			// year_textBox
			// 
			this.year_textBox.Font = new System.Drawing.Font("Tahoma", 26F, System.Drawing.FontStyle.Regular);
			this.year_textBox.ForeColor = System.Drawing.Color.Blue;
			this.year_textBox.Location = new System.Drawing.Point(153, 51);
			this.year_textBox.Name = "year_textBox";
			this.year_textBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.year_textBox.Size = new System.Drawing.Size(96, 48);
			this.year_textBox.TabIndex = 11;
			this.year_textBox.Text = "Year";
			this.year_textBox.GotFocus += new System.EventHandler(this.year_textBox_GotFocus);
			this.year_textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.year_textBox_KeyDown);
			// 
			// month_textBox
			// 
			this.month_textBox.Font = new System.Drawing.Font("Tahoma", 26F, System.Drawing.FontStyle.Regular);
			this.month_textBox.ForeColor = System.Drawing.Color.Blue;
			this.month_textBox.Location = new System.Drawing.Point(273, 51);
			this.month_textBox.Name = "month_textBox";
			this.month_textBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.month_textBox.Size = new System.Drawing.Size(179, 48);
			this.month_textBox.TabIndex = 8;
			this.month_textBox.Text = "Month";
			this.month_textBox.GotFocus += new System.EventHandler(this.monthTextBox_GotFocus);
			this.month_textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.monthTextBox_KeyDown);
			// 
			// confirm_110x501
			// 
			this.confirm_110x501.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
			this.confirm_110x501.Location = new System.Drawing.Point(483, 349);
			this.confirm_110x501.Name = "confirm_110x501";
			this.confirm_110x501.Size = new System.Drawing.Size(110, 50);
			this.confirm_110x501.TabIndex = 5;
			this.confirm_110x501.TabStop = false;
			this.confirm_110x501.Click += new System.EventHandler(this.confirm_110x501_Click);
			// 
			// close_110x501
			// 
			this.close_110x501.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular);
			this.close_110x501.Location = new System.Drawing.Point(10, 349);
			this.close_110x501.Name = "close_110x501";
			this.close_110x501.Size = new System.Drawing.Size(110, 50);
			this.close_110x501.TabIndex = 4;
			this.close_110x501.TabStop = false;
			this.close_110x501.Click += new System.EventHandler(this.close_110x501_Click);
			// 
			// SetDateTime
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.monthCalendar1);
			this.Controls.Add(this.confirm_110x501);
			this.Controls.Add(this.close_110x501);
			this.Controls.Add(this.dateTimePickerTime);
			this.Name = "SetDateTime";
			this.Size = new System.Drawing.Size(596, 402);
			this.panel2.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		/// <summary>
		/// Never assigned here, so it stays null and Dispose skips it.
		/// </summary>
		private IContainer components;
		private DateTimePicker dateTimePickerTime;
		private controls.buttons.Confirmation.Close_110x50 close_110x501;
		private controls.buttons.Confirmation.Confirm_110x50 confirm_110x501;
		private MonthCalendar monthCalendar1;
		private System.Windows.Forms.Panel panel2;
		private Label label1;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.TextBox minutes_textBox;
		private TextBox hours_textBox;
		private System.Windows.Forms.Label time_label;
		private System.Windows.Forms.Panel panel1;
		private TextBox day_textBox;
		private TextBox year_textBox;
		private TextBox month_textBox;
		private Button incDayButton;
		private Button decYearButton;
		private Button incYearButton;
		private Button decMonthButton;
		private Button incMonthButton;
		private Button decDayButton;
		private Button decMinutesButton;
		private Button decHourButton;
		private Button incHourButton;
		private Button incMinutesButton;
		private Label date_label;
	}
}
