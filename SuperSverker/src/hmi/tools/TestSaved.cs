/*
 * A small panel that confirms a save by showing the test number and name and the report it went
 * into. One constructor builds translated texts from a Recording and the album head in
 * AlbumMgr.Storage; the other takes ready-made texts and closes its hosting form after two
 * seconds.
 */
namespace SuperSverker.hmi.tools
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class TestSaved : UserControl
    {
        private Panel panelReport;
        private Label labelReportName;
        private Panel panelTest;
        private Label labelTestName;
        private Label labelTest;
        private Label labelReport;
        private Label label1;
        private IContainer components = null;

        private Timer displayTimer = new Timer();

        public TestSaved(SuperSverker.logic.Report.Recording rec)
        {
            this.InitializeComponent();

            SuperSverker.logic.Report.AlbumHead head = SuperSverker.logic.Report.AlbumMgr.Storage.Head;
            int nr = 1;

            // A null counter leaves the number at 1.
            if(head.RecordingCounter != null)
                nr = head.RecordingCounter.Value;

            this.labelTest.Text = Languages.Translate.T("TEST");
            this.labelTestName.Text = " #:" + nr.ToString() + " " + Languages.Translate.T("Name") + ": " +  rec.Name; 

            this.labelReport.Text = Languages.Translate.T("REPORT");
            // Joins the four trimmed IdText fields of the album head with single spaces.
            this.labelReportName.Text = head.IdText1.Trim() + " " + head.IdText2.Trim() + " " + head.IdText3.Trim() + " " + head.IdText4.Trim();
        }

        public TestSaved(string reportName, string testName)
        {
            this.InitializeComponent();

            this.labelReportName.Text = reportName;
            this.labelTestName.Text = testName;

            // Only this constructor starts the timer, so a panel built from a Recording never
            // closes itself.
            this.displayTimer.Interval = 2000;
            this.displayTimer.Tick += new EventHandler(this.displayTimer_Tick);
            this.displayTimer.Enabled = true;
        }

        private void displayTimer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped and unhooked before closing so it cannot tick again. Parent
            // must be a Form, since the cast result is used directly.
            this.displayTimer.Enabled = false;
            this.displayTimer.Tick -= new EventHandler(this.displayTimer_Tick);
            (this.Parent as Form).Close();
        }

        private void InitializeComponent()
        {
            this.panelReport = new System.Windows.Forms.Panel();
            this.labelReportName = new System.Windows.Forms.Label();
            this.panelTest = new System.Windows.Forms.Panel();
            this.labelTestName = new System.Windows.Forms.Label();
            this.labelTest = new System.Windows.Forms.Label();
            this.labelReport = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.panelReport.SuspendLayout();
            this.panelTest.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelReport
            // 
            this.panelReport.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(114)))), ((int)(((byte)(207)))));
            this.panelReport.Controls.Add(this.labelReportName);
            this.panelReport.Location = new System.Drawing.Point(132, 99);
            this.panelReport.Name = "panelReport";
            this.panelReport.Size = new System.Drawing.Size(290, 40);
            // 
            // labelReportName
            // 
            this.labelReportName.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.labelReportName.ForeColor = System.Drawing.Color.White;
            this.labelReportName.Location = new System.Drawing.Point(3, 7);
            this.labelReportName.Name = "labelReportName";
            this.labelReportName.Size = new System.Drawing.Size(275, 25);
            this.labelReportName.Text = "Report name";
            this.labelReportName.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // panelTest
            // 
            this.panelTest.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(114)))), ((int)(((byte)(207)))));
            this.panelTest.Controls.Add(this.labelTestName);
            this.panelTest.Location = new System.Drawing.Point(132, 53);
            this.panelTest.Name = "panelTest";
            this.panelTest.Size = new System.Drawing.Size(290, 40);
            // 
            // labelTestName
            // 
            this.labelTestName.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.labelTestName.ForeColor = System.Drawing.Color.White;
            this.labelTestName.Location = new System.Drawing.Point(3, 7);
            this.labelTestName.Name = "labelTestName";
            this.labelTestName.Size = new System.Drawing.Size(275, 25);
            this.labelTestName.Text = "Test name";
            this.labelTestName.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // labelTest
            // 
            this.labelTest.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.labelTest.Location = new System.Drawing.Point(16, 60);
            this.labelTest.Name = "labelTest";
            this.labelTest.Size = new System.Drawing.Size(110, 20);
            this.labelTest.Text = "Test";
            // 
            // labelReport
            // 
            this.labelReport.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.labelReport.Location = new System.Drawing.Point(16, 106);
            this.labelReport.Name = "labelReport";
            this.labelReport.Size = new System.Drawing.Size(110, 20);
            this.labelReport.Text = "To report";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(16, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(406, 20);
            this.label1.Text = "SAVING";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // TestSaved
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(211)))), ((int)(((byte)(215)))));
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labelReport);
            this.Controls.Add(this.labelTest);
            this.Controls.Add(this.panelTest);
            this.Controls.Add(this.panelReport);
            this.Name = "TestSaved";
            this.Size = new System.Drawing.Size(452, 166);
            this.panelReport.ResumeLayout(false);
            this.panelTest.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
                this.components.Dispose();

            base.Dispose(disposing);
        }
    }
}
