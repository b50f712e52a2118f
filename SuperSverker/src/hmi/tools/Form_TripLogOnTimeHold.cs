/*
 * Lists the rows of a TripLog and, when the log holds suitable value, time and BI columns, builds
 * IDMT measurements for a diagram of time against value. ConnectDataSource stores the log and
 * calls populateData. populateData rebuilds the columns and rows and calls GetDigramValues, whose
 * result decides whether the graph button shows. It can also load saved reference curves and
 * append a reference-time cell to each row. The graph button opens either a Form_IDMTDiagram
 * dialog, in reference mode, or an embedded diagram panel over the list. The knob handle taken at
 * init is handed back on the picture-box and CloseLog close paths.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Translator = Languages.Translate;
using SuperSverker.logic;

using Halloween;
using SuperSverker.hmi.controls;
using SuperSverker.hmi.tools.Diagram;
using SuperSverker.logic.Sessions;
using SverkerDLL;
using License = SverkerDLL.License;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;

namespace SuperSverker.hmi.tools {
	public class Form_TripLogOnTimeHold: Form {

        #region variables

		private System.ComponentModel.IContainer components;
        private BindingSource displayResultsBindingSource;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.CheckBox condensedCheckBox;
        private System.Windows.Forms.PictureBox pictureBox1;
        private SuperSverker.hmi.controls.buttons.DisableConfirmationButton buttonGraph_new;
        public System.Windows.Forms.Panel panelLogDiagram;
        private int dataRows;
        private bool ResetVisibleAtExit;
        /// <summary>
        /// Created in populateData when saved data is loaded, otherwise on the first graph click;
        /// the row loop reads its reference curves.
        /// </summary>
        private Form_IDMTDiagram logDiagramForm;
        /// <summary>
        /// One object shared with whichever diagram is shown, so refilling it in GetDigramValues
        /// reaches that diagram.
        /// </summary>
        private IDMTMeasurements IDMT_Measurements;
        /// <summary>
        /// Chooses the dialog diagram with reference curves (true) or the embedded panel diagram
        /// (false).
        /// </summary>
        private bool ReferenceGraph;
        private IDMTDiagram logDiagram;
        private IntPtr old_knob_hwnd;
        /// <summary>
        /// Set by ConnectDataSource; populateData does nothing while it is null.
        /// </summary>
        private TripLog tl;

        #endregion

        #region constructor

        /// <summary>
        /// ReferenceGraph must be set before TripLogInit, which reads it to decide whether to build
        /// the embedded diagram. The visibility set on the next lines lasts only until populateData
        /// sets it from GetDigramValues.
        /// </summary>
        public Form_TripLogOnTimeHold(bool resetVisibleAtExit, bool referenceGraph)
        {
            ReferenceGraph = referenceGraph;
            TripLogInit(resetVisibleAtExit);
            buttonGraph_new.Visible = referenceGraph;
        }

        #endregion

        #region dispose
       protected override void Dispose( bool disposing ) {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
		    base.Dispose( disposing );  
		}
        #endregion

        #region initialiseComponents
		/// <summary>
		/// panelLogDiagram is added to Controls first, so it sits in front of the list and the
		/// buttons and covers the whole client area when it is made visible.
		/// </summary>
		private void InitializeComponent() 
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_TripLogOnTimeHold));
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.condensedCheckBox = new System.Windows.Forms.CheckBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panelLogDiagram = new System.Windows.Forms.Panel();
            this.buttonGraph_new = new SuperSverker.hmi.controls.buttons.DisableConfirmationButton();
            this.displayResultsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.displayResultsBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(223)))), ((int)(((byte)(223)))));
            this.listView1.Columns.Add(this.columnHeader1);
            this.listView1.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular);
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(634, 324);
            this.listView1.TabIndex = 3;
            this.listView1.View = System.Windows.Forms.View.List;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "State";
            this.columnHeader1.Width = 60;
            // 
            // condensedCheckBox
            // 
            this.condensedCheckBox.Checked = true;
            this.condensedCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.condensedCheckBox.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.condensedCheckBox.Location = new System.Drawing.Point(23, 349);
            this.condensedCheckBox.Name = "condensedCheckBox";
            this.condensedCheckBox.Size = new System.Drawing.Size(189, 20);
            this.condensedCheckBox.TabIndex = 4;
            this.condensedCheckBox.Text = "Kondens";
            this.condensedCheckBox.CheckStateChanged += new System.EventHandler(this.checkBox1_CheckStateChanged);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(528, 349);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(89, 44);
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // panelLogDiagram
            // 
            this.panelLogDiagram.Location = new System.Drawing.Point(1, 1);
            this.panelLogDiagram.Name = "panelLogDiagram";
            this.panelLogDiagram.Size = new System.Drawing.Size(637, 392);
            this.panelLogDiagram.Visible = false;
            // 
            // buttonGraph_new
            // 
            this.buttonGraph_new.Location = new System.Drawing.Point(283, 339);
            this.buttonGraph_new.Name = "buttonGraph_new";
            this.buttonGraph_new.Size = new System.Drawing.Size(74, 54);
            this.buttonGraph_new.TabIndex = 11;
            this.buttonGraph_new.Visible = false;
            this.buttonGraph_new.Click += new System.EventHandler(this.buttonGraph_Click);
            // 
            // displayResultsBindingSource
            // 
            this.displayResultsBindingSource.DataSource = typeof(SuperSverker.logic.DisplayResults);
            // 
            // Form_TripLogOnTimeHold
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ControlBox = false;
            this.Controls.Add(this.panelLogDiagram);
            this.Controls.Add(this.buttonGraph_new);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.condensedCheckBox);
            this.Controls.Add(this.listView1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "Form_TripLogOnTimeHold";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Form_SeqTripResults";
            // Set after Text, which brings a caption: the client keeps this size.
            this.ClientSize = new System.Drawing.Size(640, 396);
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.displayResultsBindingSource)).EndInit();
            this.ResumeLayout(false);
		}

        private void TripLogInit(bool resetVisibleAtExit)
        {
            InitializeComponent();
            buttonGraph_new.ImageName = "Multi-ON+TIME_74x54.bmp";
            IDMT_Measurements = new IDMTMeasurements();
            IDMT_Measurements.Clear();
            // Only the non-reference mode embeds a diagram, and it shares IDMT_Measurements with
            // this form.
            if (!ReferenceGraph)
            {
                logDiagram = new IDMTDiagram(panelLogDiagram.Size, IDMT_Measurements, new ReferenceGraphData());
                logDiagram.Dock = DockStyle.Fill;
                logDiagram.Click += new EventHandler(logDiagram_Click);
                if (panelLogDiagram.Controls.Count > 0)
                    panelLogDiagram.Controls.Clear();
                panelLogDiagram.Controls.Add(logDiagram);
            }

            // The knob handle returned here is stored so the close paths can hand control back to
            // it.
            old_knob_hwnd = SShw.CaptureKnob(this.Handle);

            ResetVisibleAtExit = resetVisibleAtExit;
            buttonGraph_new.Enabled = true;
            buttonGraph_new.Visible = false;
            condensedCheckBox.Text = Translator.T("Condensed");
        }

		#endregion

		
        public void ConnectDataSource(TripLog triplog)
        {
            this.tl = triplog;
            populateData();
        }

        /// <summary>
        /// Scans the displayed columns from index 1 on. It collects up to four current, voltage or
        /// frequency columns with the same type and unit, one time column and one BI column, and
        /// each must hold more than one value. It returns false on a fifth value column, a type or
        /// unit mismatch, a time or BI column that is too short, or when no value, time or BI
        /// column remains. On success it refills IDMT_Measurements.
        /// </summary>
        private bool GetDigramValues()
        {
            List<int> X_list = new List<int>();
            List<int> I1_list = new List<int>();
            List<int> I2_list = new List<int>();
            List<int> I3_list = new List<int>();
            List<int> Time_list = new List<int>();
            List<int> BI_List = new List<int>();

            String X_Value_Header1 = null;
            String X_Value_Header2 = null;
            String X_Value_Header3 = null;
            String X_Value_Header4 = null;

            TRIP_LOG_FIELD_TYPE X_Value_Type = TRIP_LOG_FIELD_TYPE.State;
            String XValueUnit = "";
            String XValueName = "";

            int X_Value_1_Index = -1;
            int X_Value_2_Index = -1;
            int X_Value_3_Index = -1;
            int X_Value_4_Index = -1;
            int TIME_Index = -1;
            int BI_Index = -1;

            if (tl.FirstRow())
            {
                for (int i = 1; i < tl.DisplayedColumns; i++)
                {
                    String label = tl.Label(i);

                    if (label == null) continue;

                    TRIP_LOG_FIELD_TYPE type = tl.Type(i);
                    String headText = tl.Label(i);

                    if (type == TRIP_LOG_FIELD_TYPE.Current | type == TRIP_LOG_FIELD_TYPE.CurrentDC | type == TRIP_LOG_FIELD_TYPE.Voltage | type == TRIP_LOG_FIELD_TYPE.VoltageDC | type == TRIP_LOG_FIELD_TYPE.Frequency)
                    {
                        // With four value columns already taken, any further value-type column
                        // makes the whole result false.
                        if (X_Value_1_Index != -1 & X_Value_2_Index != -1 & X_Value_3_Index != -1 & X_Value_4_Index != -1) return false;

                        String unit = tl.Unit(i);

                        // The first value column with more than one value fixes the type, unit and
                        // axis letter that later columns must match; a shorter column leaves the
                        // slot free for the next column.
                        if (X_Value_1_Index == -1)
                        {
                            tl.getValues(i, ref I1_list, ref headText);

                            if (I1_list != null && I1_list.Count() > 1)
                            {
                                X_Value_1_Index = i;
                                X_Value_Header1 = headText;
                                X_Value_Type = type;
                                XValueUnit = unit;

                                if (X_Value_Type == TRIP_LOG_FIELD_TYPE.Current || X_Value_Type == TRIP_LOG_FIELD_TYPE.CurrentDC)
                                    XValueName = "I";
                                else if (X_Value_Type == TRIP_LOG_FIELD_TYPE.Voltage || X_Value_Type == TRIP_LOG_FIELD_TYPE.VoltageDC)
                                    XValueName = "U";
                                else if (X_Value_Type == TRIP_LOG_FIELD_TYPE.Frequency)
                                    XValueName = "f";
                            }
                        }
                        else if (X_Value_2_Index == -1)
                        {
                            tl.getValues(i, ref I2_list, ref headText);

                            if (I2_list != null && I2_list.Count() > 1)
                            {
                                // Example: a current column in A as the first, followed by a
                                // voltage column in V, rejects the whole log.
                                if (X_Value_Type != type || XValueUnit != unit)
                                    return false;
                                
                                X_Value_2_Index = i;
                                X_Value_Header2 = headText;
                            }
                        }
                        else if (X_Value_3_Index == -1)
                        {
                            tl.getValues(i, ref I3_list, ref headText);

                            if (I3_list != null && I3_list.Count() > 1)
                            {
                                if (X_Value_Type != type || XValueUnit != unit)
                                    return false;
                                
                                X_Value_3_Index = i;
                                X_Value_Header3 = headText;
                            }
                        }
                        else
                        {
                            tl.getValues(i, ref X_list, ref headText);

                            if (X_list != null && X_list.Count() > 1)
                            {
                                if (X_Value_Type != type || XValueUnit != unit)
                                    return false;
                                
                                X_Value_4_Index = i;
                                X_Value_Header4 = headText;
                            }
                        }
                    }
                    else if (type == TRIP_LOG_FIELD_TYPE.Time)
                    {
                        tl.getValues(i, ref Time_list, ref headText);

                        if (Time_list != null && Time_list.Count() > 1)
                        {
                            TIME_Index = i;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (type == TRIP_LOG_FIELD_TYPE.BI)
                    {
                        tl.getValues(i, ref BI_List, ref headText);

                        if (BI_List != null && BI_List.Count() > 1)
                        {
                            BI_Index = i;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }

            if (BI_Index == -1)
            {
                // When the scan met no BI column, this overload looks one up by type and fills
                // both BI_Index and BI_List.
                tl.getValues(TRIP_LOG_FIELD_TYPE.BI, ref BI_Index, ref BI_List);
            }
            
            if (X_Value_1_Index == -1 & X_Value_2_Index == -1 & X_Value_3_Index == -1 & X_Value_4_Index == -1)
                return false;

            if (TIME_Index == -1 || BI_Index == -1)
                return false;


            // Slots that were never found pass an empty list and -1: the loop does not run, the
            // count stays 0 and -1 comes back.
            X_Value_1_Index = CheckListForTimeout(ref I1_list, X_Value_1_Index, BI_List);
            X_Value_2_Index = CheckListForTimeout(ref I2_list, X_Value_2_Index, BI_List);
            X_Value_3_Index = CheckListForTimeout(ref I3_list, X_Value_3_Index, BI_List);
            X_Value_4_Index = CheckListForTimeout(ref X_list, X_Value_4_Index, BI_List);

            if (X_Value_1_Index == -1 & X_Value_2_Index == -1 & X_Value_3_Index == -1 & X_Value_4_Index == -1)
                return false;

            if (TIME_Index == -1 || BI_Index == -1)
                return false;

            // Dropped columns lose their lists, so only masked, kept columns reach the
            // measurements.
            if (X_Value_1_Index == -1)
                I1_list = null;
            if (X_Value_2_Index == -1)
                I2_list = null;
            if (X_Value_3_Index == -1)
                I3_list = null;
            if (X_Value_4_Index == -1)
                X_list = null;

            // Clearing first keeps repeated calls, from populateData and from the graph button,
            // from piling up values.
            IDMT_Measurements.Clear();

            if (X_Value_1_Index != -1) IDMT_Measurements.AddX_Values(I1_list, X_Value_Header1, XValueUnit, XValueName);
            if (X_Value_2_Index != -1) IDMT_Measurements.AddX_Values(I2_list, X_Value_Header2, XValueUnit, XValueName);
            if (X_Value_3_Index != -1) IDMT_Measurements.AddX_Values(I3_list, X_Value_Header3, XValueUnit, XValueName);
            if (X_Value_4_Index != -1) IDMT_Measurements.AddX_Values(X_list, X_Value_Header4, XValueUnit, XValueName);

            // Make it invisible if timeout and X_Value are not the right type
            if ((!X_Value_Header1.StartsWith("U") && XValueUnit == "Hz"))
            {
                // Frequency values are accepted only when the first header starts with "U".
                return false;
            }
            // The time column supplies the Y values for every X series added above.
            IDMT_Measurements.AddY_Values(Time_list);
            IDMT_Measurements.PrepareData();

            return true;
        }

        /// <summary>
        /// Masks X by the BI column and keeps it only when at least two kept values are positive.
        /// Rows where BI is 0 become -1. Example: X=[10,20,30] with BI=[0,1,1] gives [-1,20,30]
        /// with count 2, so X is replaced and index is returned. With BI=[0,0,1] the count is 1, so
        /// -1 is returned and X is left unchanged.
        /// </summary>
        private int CheckListForTimeout(ref List<int> X, int index, List<int> BI_List)
        {
            List<int> temp = new List<int>();
            int count = 0;
            for (int i = 0; i < X.Count(); i++)
            {
                if (BI_List[i] != 0)
                {
                    temp.Add(X[i]);
                    if (X[i] > 0)
                        count++;
                }
                else
                {
                    temp.Add(-1);
                }
            }

            if (count < 2)
            {
                return -1;
            }

            X.Clear();

            foreach (int val in temp)
            {
                X.Add(val);
            }

            return index;
        }

	    private void populateData() 
        {
            // The settings are read for EXPERT_MODE_ON_OFF, which changes how reference times are
            // picked below.
            SYSTEM_SETTINGS SsSettings = new SYSTEM_SETTINGS();
            SsSettings.Reg2val("SOFTWARE\\Sverker900");
            if (tl == null) return;

			listView1.Clear();

			// A residual-voltage column anywhere in the log switches the log into Show3Uo and
			// multiple-timing mode before any rows are read.
			for (int j = 0; j < tl.DisplayedColumns; j++) 
            {
				string name = tl.Label(j, false);
                if(name != null)
                    if (name.Contains(SverkerDLL.SystemSettings.RESIDUALVOLTAGE_DISPLAY_NAME))
                    {
                        tl.Show3Uo = true;
                        tl.MultipleTimingTest = true;
                    }
			}

            
			// Set before FirstRow, so the rows read below follow the checkbox.
			tl.CondensedView = condensedCheckBox.Checked;
			//Populera lista med värden m.h.a. ListViewItem


			int rowCounter = 0;

			if (tl.FirstRow()) 
            {
				// Skapa header
				int width1 = 70;
				for (int j = 0; j < tl.DisplayedColumns; j++) 
                {
					System.Windows.Forms.HorizontalAlignment alignment = HorizontalAlignment.Right;

					if (j == 0) alignment = HorizontalAlignment.Left;
					string s = tl.Label(j);
					if (s != null) 
                    {
						listView1.Columns.Add(tl.Label(j), width1, alignment);

                        if (tl.DisplayedColumns < 6)
                            width1 = 110;
					}
				}

                // Runs after the header is built; besides setting the button's visibility, it
                // fills the measurements that the reference lookup uses.
                this.buttonGraph_new.Visible = GetDigramValues();

				if (this.IDMT_Measurements.X_UNIT != null) 
                {
					//Load saved ref curves and parameters
                    if (SessionPrefaultFault.LoadSavedData)
                    {
                        logDiagramForm = new Form_IDMTDiagram(this.IDMT_Measurements, new ReferenceGraphData());
                        // Saved curves are looked up by the measurements' unit.
                        logDiagramForm.FormRefGraph = new SuperSverker.hmi.tools.Diagram.Form_RefGraph(IDMT_Measurements, SessionPrefaultFault.CURVES_SETTINGS.Reg2val(this.IDMT_Measurements.X_UNIT), true);
                        // When any curves were loaded, both objects are flagged, and the diagram
                        // takes the loaded data so the row loop reads those curves.
                        if (logDiagramForm.FormRefGraph.referenceGraphData.Curves.Count > 0)
                        {
                            logDiagramForm.FormRefGraph.referenceGraphData.referenceData = true;
                            logDiagramForm.diagram.referenceGraphData.referenceData = true;
                            logDiagramForm.diagram.referenceGraphData = logDiagramForm.FormRefGraph.referenceGraphData;
                        }
                    }

                    if (ReferenceGraph && logDiagramForm != null && logDiagramForm.FormRefGraph != null && logDiagramForm.FormRefGraph.referenceGraphData.referenceData)
                    {
                        // The extra header pairs with the ref_time cell that each row gains below.
                        listView1.Columns.Add(Translator.T("Reference") + ": ms", width1 + 20, HorizontalAlignment.Right);
                        logDiagramForm.FormRefGraph.referenceGraphData.GetFinalCurve(this.IDMT_Measurements, false);
                    }
                }
			

                string[] ProtectionUnits;
                List<string> ListForCheckingReferenceGraph = new List<string>();
                // The lookup reads only the columns whose header text exactly matches one of these
                // names, such as "I1: A", chosen by the unit the curves measure.
                if (logDiagramForm != null && logDiagramForm.diagram != null && logDiagramForm.diagram.referenceGraphData.measured == "V")
                {
                    ListForCheckingReferenceGraph.Add("U1: V");
                    ListForCheckingReferenceGraph.Add("U2: V");
                    ListForCheckingReferenceGraph.Add("U3: V");
                    ListForCheckingReferenceGraph.Add("U: V");
                }
                else if (logDiagramForm != null && logDiagramForm.diagram != null && logDiagramForm.diagram.referenceGraphData.measured == "A")
                {
                    ListForCheckingReferenceGraph.Add("I1: A");
                    ListForCheckingReferenceGraph.Add("I2: A");
                    ListForCheckingReferenceGraph.Add("I3: A");
                    ListForCheckingReferenceGraph.Add("I: A");
                }
                else if (logDiagramForm != null && logDiagramForm.diagram != null && logDiagramForm.diagram.referenceGraphData.measured == "Hz")
                {
                    ListForCheckingReferenceGraph.Add("U1: Hz");
                    ListForCheckingReferenceGraph.Add("U2: Hz");
                    ListForCheckingReferenceGraph.Add("U3: Hz");
                    ListForCheckingReferenceGraph.Add("U: Hz");
                }
				while ((ProtectionUnits=tl.GetRow()) != null) 
                {
					//Check if there is a reference graph, the measurements time is inserted.
					if (logDiagramForm != null && logDiagramForm.diagram != null && logDiagramForm.diagram.referenceGraphData.referenceData)
					{
                        List<string> temp = new List<string>();
                        temp = ProtectionUnits.ToList();
						if (ReferenceGraph)
						{
							string ref_time="----";
                            double? minimum_time;
                            minimum_time = null;

							// Each curve picks its own x_value from the row and may yield a time.
							for(int p=0; p<logDiagramForm.diagram.referenceGraphData.Curves.Count; p++)
							{
								try
								{
									double x_value=0.0;
									// The first and last cells are skipped. For most curves
									// x_value ends as the largest matching cell. For
									// Definite_Time_Under it ends as the smallest: cells 50, 48,
									// 52 give 48 for an under curve and 52 for the others.
									for(int k=1; k<ProtectionUnits.Count()-1;k++)
									{
                                        if (ListForCheckingReferenceGraph.Contains(listView1.Columns[k].Text))
                                        {
                                            if (x_value < double.Parse(ProtectionUnits[k]))
                                            {
                                                if (logDiagramForm.diagram.referenceGraphData.Curves[p].type != ReferenceCurveType.Definite_Time_Under || (logDiagramForm.diagram.referenceGraphData.Curves[p].type == ReferenceCurveType.Definite_Time_Under && x_value == 0.0))
                                                    x_value = double.Parse(ProtectionUnits[k]);

                                            }
                                            else if ((x_value > double.Parse(ProtectionUnits[k]) || x_value == 0.0) && logDiagramForm.diagram.referenceGraphData.Curves[p].type == ReferenceCurveType.Definite_Time_Under)
                                            {
                                                x_value = double.Parse(ProtectionUnits[k]);
                                            }
                                        }
									}
									
									// The curve's time at that value, used only if the curve
									// qualifies below.
									double temp_time = logDiagramForm.diagram.referenceGraphData.Curves[p].GetPoint(x_value).Time;

                                    // A curve qualifies when the value reaches i_set, or, for an
                                    // under curve, stays at or below it. In expert mode the
                                    // smallest qualifying time is kept, inUse is not checked, and
                                    // continue skips the plain-mode branch.
                                    if (logDiagramForm.diagram.referenceGraphData.Curves[p].i_set <= x_value || (logDiagramForm.diagram.referenceGraphData.Curves[p].type == ReferenceCurveType.Definite_Time_Under && logDiagramForm.diagram.referenceGraphData.Curves[p].i_set >= x_value))
                                    {
                                        if (SsSettings.EXPERT_MODE_ON_OFF == 1)
                                        {
                                            minimum_time = (minimum_time == null || temp_time < minimum_time) ? temp_time : minimum_time;
                                            continue;
                                        }
                                    }

                                    // Outside expert mode, the last qualifying curve overwrites
                                    // the time instead of keeping the minimum. Only curves in use
                                    // qualify.
                                    if (logDiagramForm.diagram.referenceGraphData.Curves[p].inUse && ((logDiagramForm.diagram.referenceGraphData.Curves[p].i_set <= x_value && logDiagramForm.diagram.referenceGraphData.Curves[p].type != ReferenceCurveType.Definite_Time_Under) || (logDiagramForm.diagram.referenceGraphData.Curves[p].type == ReferenceCurveType.Definite_Time_Under && logDiagramForm.diagram.referenceGraphData.Curves[p].i_set >= x_value)))
									{
										minimum_time = temp_time;
									}
								}
								catch(Exception ex)
								{
								}
							}

                            // With no qualifying curve the cell stays "----"; otherwise the time
                            // is rounded to whole ms, so 123.6 becomes "124".
                            if (minimum_time != null)
                                ref_time = ((double)minimum_time).ToString("F0");

							temp.Add(ref_time);
						}
                        // Rows change only while reference data exists; outside ReferenceGraph
                        // mode they are copied unchanged.
                        ProtectionUnits = temp.ToArray();
					}//End if reference graph

					listView1.Items.Add(new ListViewItem(ProtectionUnits));
					

    				// rowCounter counts the rows added. From the third row on, IncludeDiff colours
    				// rows 2, 4, 6 and IncludeRatio colours rows 2, 5, 8. Otherwise the log's
    				// HighligtRow decides, trying the dark shade first and then the lighter one.
    				if(rowCounter>1 &&((tl.IncludeDiff && rowCounter % 2  == 0) || (tl.IncludeRatio && (rowCounter+1)%3 == 0)))
                    {
                        listView1.Items[listView1.Items.Count - 1].BackColor = Color.FromArgb(58, 117, 196);
                        listView1.Items[listView1.Items.Count - 1].ForeColor = Color.White;
                    }
                    else if (tl.HighligtRow(listView1.Items.Count - 1, true))
                    {
                        listView1.Items[listView1.Items.Count - 1].BackColor = Color.FromArgb(0, 64, 128);
                        listView1.Items[listView1.Items.Count - 1].ForeColor = Color.White;
                    }
                    else if (tl.HighligtRow(listView1.Items.Count - 1, false))
                    {
                        listView1.Items[listView1.Items.Count - 1].BackColor = Color.FromArgb(58, 117, 196);
                        listView1.Items[listView1.Items.Count - 1].ForeColor = Color.White;
                    }
    
                rowCounter++;
			}//End While tl.Getrow



			}//End if first Row
			listView1.Width = 620;
		}

		/// <summary>
		/// Keeps the elements whose flag is true, so ["a","b","c"] with [true,false,true] gives
		/// ["a","c"]. The result has one slot for each true flag in the whole filter.
		/// </summary>
		private string[] filtStringArr(string[] orgStrArr, bool[] filter) 
        {
			int posCount=0;
			foreach (bool b in filter) 
            {
				if (b) posCount++ ;
			}

			string[] newArr = new string[posCount];

			int j=0;
			for (int i=0; i<orgStrArr.Length; i++) 
            {
				if (filter[i]) 
					newArr[j++] = orgStrArr[i];
			}
			return newArr;
		}

		/// <summary>
		/// Unlike the picture-box and CloseLog paths, this close path does not call CaptureKnob.
		/// </summary>
		private void OnClick_Ok_bt(object sender, EventArgs e) 
        {
			if (ResetVisibleAtExit) tl.SetAllVisible();
			DialogResult = DialogResult.OK;
			Close();
		}

        private void displayResultsBindingSource_CurrentChanged(object sender, EventArgs e)
        {

        }

        private void OnGotFocus(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The whole list is rebuilt because CondensedView is read only in populateData.
        /// </summary>
        private void checkBox1_CheckStateChanged(object sender, EventArgs e)
        {
            populateData();
        }

        private void diffCheckBox2_CheckStateChanged(object sender, EventArgs e)
        {
            populateData();
        }

		public System.Windows.Forms.DialogResult ShowDialog( bool space_for_vscrollbar )
		{			
			return base.ShowDialog();
		}
		
		private void pictureBox1_Click(object sender, EventArgs e)
		{
			if (ResetVisibleAtExit) tl.SetAllVisible();
			DialogResult = DialogResult.OK;
            // This close path hands the knob back.
            SShw.CaptureKnob(old_knob_hwnd);
			Close();
		}

        /// <summary>
        /// Closes the form the same way as the picture box, for callers outside the form.
        /// </summary>
        public void CloseLog()
        {
            if (ResetVisibleAtExit) tl.SetAllVisible();
            DialogResult = DialogResult.OK;
            SShw.CaptureKnob(old_knob_hwnd);
            Close();
        }

        private void buttonGraph_Click(object sender, EventArgs e)
        {
            if (ReferenceGraph)
            {
                // Refreshes the measurements before the dialog shows them.
                GetDigramValues();
                if (logDiagramForm == null)
                {
                    logDiagramForm = new Form_IDMTDiagram(IDMT_Measurements, new ReferenceGraphData());
                }
                if (SessionPrefaultFault.LoadSavedData)
                {
                    //Load Reference curves from Registry
                    if (logDiagramForm.FormRefGraph == null)
                    {
                        logDiagramForm.FormRefGraph = new Form_RefGraph(IDMT_Measurements, SessionPrefaultFault.CURVES_SETTINGS.Reg2val(IDMT_Measurements.X_UNIT), true);
                    }
                    if (logDiagramForm.FormRefGraph.referenceGraphData.Curves.Count > 0)
                    {
                        logDiagramForm.FormRefGraph.referenceGraphData.referenceData = true;
                    }

                    // Without the reference license option the curves stay loaded, but they are
                    // not flagged as reference data.
                    if (!License.CheckOption("PR_F_MTT_REFERENCE"))
                    {
                        logDiagramForm.FormRefGraph.referenceGraphData.referenceData = false;
                    }

                    logDiagramForm.RefreshDiagram();
                }

                // When the dialog exits, populateData runs, so the reference column follows any
                // curve changes.
                logDiagramForm.ExitForm += new EventHandler(LogDiagramFormExit);
                logDiagramForm.ShowDialog();
            }
            else
            {
                // The embedded diagram covers the list until a click on it runs logDiagram_Click,
                // which hides it again.
                panelLogDiagram.Enabled = true;
                logDiagram.Clear();
                logDiagram.Init();
                panelLogDiagram.Visible = true;
                panelLogDiagram.Refresh();
            }
        }

        void LogDiagramFormExit(object sender, EventArgs e)
        {
            populateData();
        }

        private void logDiagram_Click(object sender, EventArgs e)
        {
            panelLogDiagram.Enabled = false;
            logDiagram.Exit();
            panelLogDiagram.Visible = false;
        }

        private void buttonGraph_new_Click(object sender, EventArgs e)
        {
            panelLogDiagram.Enabled = true;
            logDiagram.Clear();
            logDiagram.Init();
            panelLogDiagram.Visible = true;
            panelLogDiagram.Refresh();
        }  
	}
}
