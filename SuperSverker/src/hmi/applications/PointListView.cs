/*
 * Shows the impedance points of one fault type as a checkable list and keeps it in step with a
 * bound BindingList. Every list change, and every change of Points or FaultType, rebuilds all
 * columns and rows in list order and resets the checked-row count. List events pass through an
 * EventInvoker, so changes raised on another thread are queued onto the control's thread. The
 * per-row flags from CheckBoxStatusForRowsInListView line up with the points of that fault type in
 * list order, which is how ImpedanceResults.DeleteSequence and DeletePulse map them back to list
 * indices.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using SuperSverker.logic.Sessions;
using System.ComponentModel;
using System.Globalization;
using System.Collections.Generic;

namespace SuperSverker.hmi.applications
{
	public class PointListView : UserControl
	{
		private BindingList<ImpedancePoint> points;
		private ListChangedEventHandler pointsChangedHandler;
		private ImpedanceFaultType faultType = ImpedanceFaultType.L1E;
		private IContainer components;
		private ListView listView1;
		/// <summary>
		/// Count of checked rows, kept by ItemCheck and reset to zero on every rebuild.
		/// </summary>
		private int _checkedItems = 0;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
				// Detaches from the list so later list changes no longer reach this disposed
				// control.
				if (this.points != null)
					this.points.ListChanged -= this.pointsChangedHandler;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The headers and sample row set here last only until the first rebuild, which clears and
		/// re-adds both columns and items.
		/// </summary>
		private void InitializeComponent()
		{
			this.listView1 = new System.Windows.Forms.ListView();
			System.Windows.Forms.ColumnHeader columnHeader1;
			System.Windows.Forms.ColumnHeader columnHeader2;
			System.Windows.Forms.ColumnHeader columnHeader3;
			System.Windows.Forms.ColumnHeader columnHeader4;
			System.Windows.Forms.ColumnHeader columnHeader5;
			System.Windows.Forms.ColumnHeader columnHeader6;
			System.Windows.Forms.ColumnHeader columnHeader7;
			System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(new string[] {
            "",
            "9.999",
            "9.999",
            "9.999",
            "999.9",
            "9.999",
            "9"}, -1);
			columnHeader1 = new System.Windows.Forms.ColumnHeader();
			columnHeader2 = new System.Windows.Forms.ColumnHeader();
			columnHeader3 = new System.Windows.Forms.ColumnHeader();
			columnHeader4 = new System.Windows.Forms.ColumnHeader();
			columnHeader5 = new System.Windows.Forms.ColumnHeader();
			columnHeader6 = new System.Windows.Forms.ColumnHeader();
			columnHeader7 = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// listView1
			// 
			this.listView1.Activation = System.Windows.Forms.ItemActivation.OneClick;
			this.listView1.CheckBoxes = true;
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            columnHeader1,
            columnHeader2,
            columnHeader3,
            columnHeader4,
            columnHeader5,
            columnHeader6,
            columnHeader7});
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.Font = new System.Drawing.Font("Tahoma", 12F);
            this.listView1.FullRowSelect = true;
            this.listView1.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1});
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(440, 250);
            this.listView1.TabIndex = 24;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView1_KeyDown);
            this.listView1.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listView1_ItemCheck);
            this.listView1.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView1_ColumnClick);
            // 
            // columnHeader1
            // 
            columnHeader1.Text = "";
            columnHeader1.Width = 27;
            // 
            // columnHeader2
            // 
            columnHeader2.Text = "Rl (Ω)";
            columnHeader2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            columnHeader2.Width = 72;
            // 
            // columnHeader3
            // 
            columnHeader3.Text = "Xl (Ω)";
            columnHeader3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            columnHeader3.Width = 72;
            // 
            // columnHeader4
            // 
            columnHeader4.Text = "|Zl| (Ω)";
            columnHeader4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            columnHeader4.Width = 72;
            // 
            // columnHeader5
            // 
            columnHeader5.Text = "Φl (°)";
            columnHeader5.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            columnHeader5.Width = 72;
            // 
            // columnHeader6
            // 
            columnHeader6.Text = "t (s)";
            columnHeader6.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            columnHeader6.Width = 72;
            // 
            // columnHeader7
            // 
            columnHeader7.Text = "BI #";
            columnHeader7.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            columnHeader7.Width = 45;
			// 
			// PointListView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.listView1);
			this.Name = "PointListView";
			this.Size = new System.Drawing.Size(440, 250);
			this.ResumeLayout(false);
		}

		public int CheckedItems
		{
			get { return _checkedItems; }
			set { _checkedItems = value; }
		}

		/// <summary>
		/// Raised after each rebuild and each check change, so listeners can reread CheckedItems.
		/// </summary>
		public event EventHandler ListChanged;
		protected void OnListChanged(EventArgs e)
		{
			if (ListChanged != null) ListChanged(this, e);
		}
		
		public PointListView()
		{
			_checkedItems = 0;
			InitializeComponent();
		}

		public BindingList<ImpedancePoint> Points
		{
			get { return this.points; }
			set
			{
				if (value == this.points) return;

				// The wrapper delegate is created once and reused, so the same instance can be
				// removed from the old list.
				if (this.pointsChangedHandler == null) this.pointsChangedHandler = new EventInvoker(new ListChangedEventHandler(points_ListChanged), this).InvokeEvent;

				if (this.points != null) this.points.ListChanged -= this.pointsChangedHandler;
				this.points = value;
				if (this.points != null) this.points.ListChanged += this.pointsChangedHandler;

				// Forces a full rebuild, also when the new list is null, which leaves the view
				// empty.
				this.points_ListChanged(this.points, new ListChangedEventArgs(ListChangedType.Reset, -1));
			}
		}

		private void points_ListChanged(object sender, ListChangedEventArgs e)
		{
			listView1.Columns.Clear();
			listView1.Columns.Add("", 25, HorizontalAlignment.Center);
			listView1.Columns.Add("R (Ω)", 72, HorizontalAlignment.Right);
			listView1.Columns.Add("X (Ω)", 72, HorizontalAlignment.Right);
			listView1.Columns.Add("Z (Ω)", 72, HorizontalAlignment.Right);
			listView1.Columns.Add("Φ (°)", 72, HorizontalAlignment.Right);
			listView1.Columns.Add("t (s)", 72, HorizontalAlignment.Right);
			listView1.Columns.Add("BI #", 45, HorizontalAlignment.Right);

			IFormatProvider provider = CultureInfo.InvariantCulture;

			listView1.Items.Clear();
			if (this.Points != null)
			{
				foreach (ImpedancePoint p in this.Points)
				{
					// Only points of the current fault type get a row, whose empty first cell
					// carries the check box; values use the invariant culture, so 1.5 shows as
					// 1.500 in any locale, and trip time and source stay blank when a point has no
					// trip.
					if (p.FaultType == FaultType)
					{
						listView1.Items.Add(new ListViewItem(new string[] {string.Empty, p.Zl.Real.ToString("F3", provider), p.Zl.Imaginary.ToString("F3", provider),
						p.Zl.Magnitude.ToString("F3", provider), ComplexElement.ToAngle(p.Zl.Phase).ToString("F1", provider),
						p.Trip==null?string.Empty:p.Trip.Time.ToString("F3", provider), p.Trip==null?string.Empty:p.Trip.Source.ToString()}));
					}
				}
			}
			// Scrolls so the last row is visible.
			if (listView1.Items.Count > 0) listView1.EnsureVisible(listView1.Items.Count - 1);
			this._checkedItems = 0;
			OnListChanged(EventArgs.Empty);
		}
		
		protected override void OnGotFocus( EventArgs e )
		{
			System.Diagnostics.Trace.WriteLine(string.Format("{0}.OnGotFocus()", this) );
			base.OnGotFocus(e);
		}

		public ImpedanceFaultType FaultType
		{
			get { return this.faultType; }
			set
			{
				if (value == this.faultType) return;
				this.faultType = value;
				// Refilters the same list for the new fault type.
				points_ListChanged(this.Points, new ListChangedEventArgs(ListChangedType.Reset, -1));
			}
		}

		public List<int> CheckBoxStatusForRowsInListView()
		{
			List<int> chkBLst = new List<int>();

			// One entry per row in display order, 1 for checked and 0 for unchecked; rows checked,
			// unchecked, checked give [1, 0, 1].
			for (int i = 0; i < listView1.Items.Count; i++)
			{
				if (listView1.Items[i].Checked == true)
				{
					chkBLst.Add(1);
				}
				else
				{
					chkBLst.Add(0);
				}
			}

			return chkBLst;
		}

		private void listView1_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// ItemCheck arrives before the row's Checked changes; any new value other than Checked
			// counts as one fewer.
			if (e.NewValue == CheckState.Checked)
				_checkedItems++;
			else
				_checkedItems--;
			OnListChanged(EventArgs.Empty);
		}

		private void listView1_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// Clicking the check-box column unchecks every row if all are checked and otherwise
			// checks all; each change fires ItemCheck, so the count follows.
			if (e.Column == 0)
			{
				// Ends true only when no row is unchecked, since the loop stops at the first
				// unchecked row.
				bool start = false;
				foreach (ListViewItem lvi in listView1.Items)
				{
					start = lvi.Checked;
					if (!start) break;
				}
				foreach (ListViewItem lvi in listView1.Items)
				{
					lvi.Checked = !start;
				}
			}
		}

		private void listView1_KeyDown(object sender, KeyEventArgs e)
		{
			if (listView1.SelectedIndices.Count == 0) return;

			// Key value 37 selects the row above, 39 the row below, and 13 toggles the selected
			// row's check box; each of these is marked handled.
			int newItem = -1;
			int selItem = listView1.SelectedIndices[0];

			if (e.KeyValue == 37)
			{
				if (selItem > 0)
				{
					listView1.Items[selItem-1].Selected = true;
					newItem = selItem-1;
				}
				e.Handled = true;
			}
			else if (e.KeyValue == 39)
			{
				if (selItem < listView1.Items.Count-1)
				{
					listView1.Items[selItem+1].Selected = true;
					listView1.Items[selItem].Selected = false;
					newItem = selItem+1;
				}
				e.Handled = true;
			}
			else if (e.KeyValue == 13)
			{
				listView1.Items[selItem].Checked = !listView1.Items[selItem].Checked;
				e.Handled = true;
			}

			// Scrolls the neighbours into view first and the new row last, so the moved-to row
			// keeps one row on each side in view where one exists.
			if (newItem > -1)
			{
				if (newItem < listView1.Items.Count-1) listView1.EnsureVisible(newItem+1);
				if (newItem > 0) listView1.EnsureVisible(newItem-1);
				listView1.EnsureVisible(newItem);
			}
		}
	}

	/// <summary>
	/// Calls a delegate on the thread that owns the control: from another thread it posts the call
	/// with BeginInvoke and returns at once, otherwise it runs the call directly.
	/// </summary>
	public class EventInvoker
	{
		private Delegate target;
		private Control context;

		public EventInvoker(Delegate target, Control context)
		{
			this.target = target;
			this.context = context;
		}

		public void InvokeEvent(object sender, EventArgs e)
		{
			object[] args = new object[] { sender, e };

			if (this.context.InvokeRequired)
			{
				this.context.BeginInvoke(this.target, args);
			}
			else
			{
				// Invoking through reflection wraps exceptions from the target in a
				// TargetInvocationException.
				this.target.Method.Invoke(this.target.Target, args);
			}
		}
	}
}
