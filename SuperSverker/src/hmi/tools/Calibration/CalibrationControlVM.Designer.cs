using System;
using System.Drawing;
using System.Windows.Forms;

namespace SuperSverker.hmi.tools.Calibration {
  partial class CalibrationControlVM {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    private void InitializeComponent() {
      this.panel1 = new System.Windows.Forms.Panel();
      this.panelAfter_1 = new System.Windows.Forms.Panel();
      this.panelAfterCal = new System.Windows.Forms.Panel();
      this.labelSet1VPosCal = new System.Windows.Forms.Label();
      this.labelMeas1VPosCal = new System.Windows.Forms.Label();
      this.labelErr1VPosCal = new System.Windows.Forms.Label();
      this.labelSet1VNegCal = new System.Windows.Forms.Label();
      this.labelMeas1VNegCal = new System.Windows.Forms.Label();
      this.labelErr1VNegCal = new System.Windows.Forms.Label();
      this.labelSet10VPosCal = new System.Windows.Forms.Label();
      this.labelMeas10VPosCal = new System.Windows.Forms.Label();
      this.labelErr10VPosCal = new System.Windows.Forms.Label();
      this.labelSet10VNegCal = new System.Windows.Forms.Label();
      this.labelMeas10VNegCal = new System.Windows.Forms.Label();
      this.labelErr10VNegCal = new System.Windows.Forms.Label();
      this.labelSet100VPosCal = new System.Windows.Forms.Label();
      this.labelMeas100VPosCal = new System.Windows.Forms.Label();
      this.labelErr100VPosCal = new System.Windows.Forms.Label();
      this.labelSet100VNegCal = new System.Windows.Forms.Label();
      this.labelMeas100VNegCal = new System.Windows.Forms.Label();
      this.labelErr100VNegCal = new System.Windows.Forms.Label();
      this.labelSet900VPosCal = new System.Windows.Forms.Label();
      this.labelMeas900VPosCal = new System.Windows.Forms.Label();
      this.labelErr900VPosCal = new System.Windows.Forms.Label();
      this.labelSet900VNegCal = new System.Windows.Forms.Label();
      this.labelMeas900VNegCal = new System.Windows.Forms.Label();
      this.labelErr900VNegCal = new System.Windows.Forms.Label();
      this.labelErrNegAft = new System.Windows.Forms.Label();
      this.labelMeasureNegAft = new System.Windows.Forms.Label();
      this.labelSetNegAft = new System.Windows.Forms.Label();
      this.labelErrPosAft = new System.Windows.Forms.Label();
      this.labelMeasurePosAft = new System.Windows.Forms.Label();
      this.labelSetPosAft = new System.Windows.Forms.Label();
      this.labelAfterCal = new System.Windows.Forms.Label();
      this.labelVMAft = new System.Windows.Forms.Label();
      this.labelRange900VAft = new System.Windows.Forms.Label();
      this.labelRange100VAft = new System.Windows.Forms.Label();
      this.labelRange10VAft = new System.Windows.Forms.Label();
      this.labelRange1VAft = new System.Windows.Forms.Label();
      this.panelManually = new System.Windows.Forms.Panel();
      this.buttonNext1 = new System.Windows.Forms.Button();
      this.textBoxManualValue = new System.Windows.Forms.TextBox();
      this.labelManually = new System.Windows.Forms.Label();
      this.panelBeforeCal_1 = new System.Windows.Forms.Panel();
      this.panelBeforeCal = new System.Windows.Forms.Panel();
      this.labelErr900VNegBef = new System.Windows.Forms.Label();
      this.labelMeas900VNegBef = new System.Windows.Forms.Label();
      this.labelSet900VNegBef = new System.Windows.Forms.Label();
      this.labelErr900VPosBef = new System.Windows.Forms.Label();
      this.labelMeas900VPosBef = new System.Windows.Forms.Label();
      this.labelSet900VPosBef = new System.Windows.Forms.Label();
      this.labelErr100VNegBef = new System.Windows.Forms.Label();
      this.labelMeas100VNegBef = new System.Windows.Forms.Label();
      this.labelSet100VNegBef = new System.Windows.Forms.Label();
      this.labelErr100VPosBef = new System.Windows.Forms.Label();
      this.labelMeas100VPosBef = new System.Windows.Forms.Label();
      this.labelSet100VPosBef = new System.Windows.Forms.Label();
      this.labelErr10VNegBef = new System.Windows.Forms.Label();
      this.labelMeas10VNegBef = new System.Windows.Forms.Label();
      this.labelSet10VNegBef = new System.Windows.Forms.Label();
      this.labelErr10VPosBef = new System.Windows.Forms.Label();
      this.labelMeas10VPosBef = new System.Windows.Forms.Label();
      this.labelSet10VPosBef = new System.Windows.Forms.Label();
      this.labelErr1VNegBef = new System.Windows.Forms.Label();
      this.labelMeas1VNegBef = new System.Windows.Forms.Label();
      this.labelSet1VNegBef = new System.Windows.Forms.Label();
      this.labelErr1VPosBef = new System.Windows.Forms.Label();
      this.labelMeas1VPosBef = new System.Windows.Forms.Label();
      this.labelSet1VPosBef = new System.Windows.Forms.Label();
      this.labelErrNegBef = new System.Windows.Forms.Label();
      this.labelMeasureNegBef = new System.Windows.Forms.Label();
      this.labelSetNegBef = new System.Windows.Forms.Label();
      this.labelErrPosBef = new System.Windows.Forms.Label();
      this.labelMeasurePosBef = new System.Windows.Forms.Label();
      this.labelSetPosBef = new System.Windows.Forms.Label();
      this.labelBeforeCal = new System.Windows.Forms.Label();
      this.labelVMBef = new System.Windows.Forms.Label();
      this.labelRange900VBef = new System.Windows.Forms.Label();
      this.labelRange100VBef = new System.Windows.Forms.Label();
      this.labelRange10VBef = new System.Windows.Forms.Label();
      this.labelRange1VBef = new System.Windows.Forms.Label();
      this.labelAllowedError = new System.Windows.Forms.Label();
      this.labelBoardName = new System.Windows.Forms.Label();
      this.labelSerialNumber = new System.Windows.Forms.Label();
      this.labelSerialNumHeader = new System.Windows.Forms.Label();
      this.labelSverker = new System.Windows.Forms.Label();
      this.labelLastCalibDateHeader = new System.Windows.Forms.Label();
      this.labelLastCalibDate = new System.Windows.Forms.Label();
      this.panel1.SuspendLayout();
      this.panelAfter_1.SuspendLayout();
      this.panelAfterCal.SuspendLayout();
      this.panelManually.SuspendLayout();
      this.panelBeforeCal_1.SuspendLayout();
      this.panelBeforeCal.SuspendLayout();
      this.SuspendLayout();

      this.panel1.BackColor = System.Drawing.Color.FromArgb(197, 211, 215);
      this.panel1.Controls.Add(this.panelAfter_1);
      this.panel1.Controls.Add(this.panelManually);
      this.panel1.Controls.Add(this.panelBeforeCal_1);
      this.panel1.Controls.Add(this.labelAllowedError);
      this.panel1.Location = new System.Drawing.Point(0, 64);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(640, 285);

      this.panelAfter_1.BackColor = System.Drawing.Color.FromArgb(197, 211, 215);
      this.panelAfter_1.Controls.Add(this.panelAfterCal);
      this.panelAfter_1.Controls.Add(this.labelAfterCal);
      this.panelAfter_1.Controls.Add(this.labelVMAft);
      this.panelAfter_1.Controls.Add(this.labelRange900VAft);
      this.panelAfter_1.Controls.Add(this.labelRange100VAft);
      this.panelAfter_1.Controls.Add(this.labelRange10VAft);
      this.panelAfter_1.Controls.Add(this.labelRange1VAft);
      this.panelAfter_1.Location = new System.Drawing.Point(0, 160);
      this.panelAfter_1.Name = "panelAfter_1";
      this.panelAfter_1.Size = new System.Drawing.Size(637, 125);

      this.panelAfterCal.BackColor = System.Drawing.SystemColors.ControlDark;
      this.panelAfterCal.Controls.Add(this.labelSet1VPosCal);
      this.panelAfterCal.Controls.Add(this.labelMeas1VPosCal);
      this.panelAfterCal.Controls.Add(this.labelErr1VPosCal);
      this.panelAfterCal.Controls.Add(this.labelSet1VNegCal);
      this.panelAfterCal.Controls.Add(this.labelMeas1VNegCal);
      this.panelAfterCal.Controls.Add(this.labelErr1VNegCal);
      this.panelAfterCal.Controls.Add(this.labelSet10VPosCal);
      this.panelAfterCal.Controls.Add(this.labelMeas10VPosCal);
      this.panelAfterCal.Controls.Add(this.labelErr10VPosCal);
      this.panelAfterCal.Controls.Add(this.labelSet10VNegCal);
      this.panelAfterCal.Controls.Add(this.labelMeas10VNegCal);
      this.panelAfterCal.Controls.Add(this.labelErr10VNegCal);
      this.panelAfterCal.Controls.Add(this.labelSet100VPosCal);
      this.panelAfterCal.Controls.Add(this.labelMeas100VPosCal);
      this.panelAfterCal.Controls.Add(this.labelErr100VPosCal);
      this.panelAfterCal.Controls.Add(this.labelSet100VNegCal);
      this.panelAfterCal.Controls.Add(this.labelMeas100VNegCal);
      this.panelAfterCal.Controls.Add(this.labelErr100VNegCal);
      this.panelAfterCal.Controls.Add(this.labelSet900VPosCal);
      this.panelAfterCal.Controls.Add(this.labelMeas900VPosCal);
      this.panelAfterCal.Controls.Add(this.labelErr900VPosCal);
      this.panelAfterCal.Controls.Add(this.labelSet900VNegCal);
      this.panelAfterCal.Controls.Add(this.labelMeas900VNegCal);
      this.panelAfterCal.Controls.Add(this.labelErr900VNegCal);
      this.panelAfterCal.Controls.Add(this.labelErrNegAft);
      this.panelAfterCal.Controls.Add(this.labelMeasureNegAft);
      this.panelAfterCal.Controls.Add(this.labelSetNegAft);
      this.panelAfterCal.Controls.Add(this.labelErrPosAft);
      this.panelAfterCal.Controls.Add(this.labelMeasurePosAft);
      this.panelAfterCal.Controls.Add(this.labelSetPosAft);
      this.panelAfterCal.Location = new System.Drawing.Point(133, 24);
      this.panelAfterCal.Name = "panelAfterCal";
      this.panelAfterCal.Size = new System.Drawing.Size(489, 99);

      this.labelSet1VPosCal.BackColor = System.Drawing.Color.White;
      this.labelSet1VPosCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelSet1VPosCal.Location = new System.Drawing.Point(1, 19);
      this.labelSet1VPosCal.Name = "labelSet1VPosCal";
      this.labelSet1VPosCal.Size = new System.Drawing.Size(80, 19);
      this.labelSet1VPosCal.Tag = "24";

      this.labelMeas1VPosCal.BackColor = System.Drawing.Color.White;
      this.labelMeas1VPosCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelMeas1VPosCal.Location = new System.Drawing.Point(82, 19);
      this.labelMeas1VPosCal.Name = "labelMeas1VPosCal";
      this.labelMeas1VPosCal.Size = new System.Drawing.Size(80, 19);
      this.labelMeas1VPosCal.Tag = "25";

      this.labelErr1VPosCal.BackColor = System.Drawing.Color.White;
      this.labelErr1VPosCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelErr1VPosCal.Location = new System.Drawing.Point(163, 19);
      this.labelErr1VPosCal.Name = "labelErr1VPosCal";
      this.labelErr1VPosCal.Size = new System.Drawing.Size(80, 19);
      this.labelErr1VPosCal.Tag = "26";

      this.labelSet1VNegCal.BackColor = System.Drawing.Color.White;
      this.labelSet1VNegCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelSet1VNegCal.Location = new System.Drawing.Point(246, 19);
      this.labelSet1VNegCal.Name = "labelSet1VNegCal";
      this.labelSet1VNegCal.Size = new System.Drawing.Size(80, 19);
      this.labelSet1VNegCal.Tag = "27";

      this.labelMeas1VNegCal.BackColor = System.Drawing.Color.White;
      this.labelMeas1VNegCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelMeas1VNegCal.Location = new System.Drawing.Point(327, 19);
      this.labelMeas1VNegCal.Name = "labelMeas1VNegCal";
      this.labelMeas1VNegCal.Size = new System.Drawing.Size(80, 19);
      this.labelMeas1VNegCal.Tag = "28";

      this.labelErr1VNegCal.BackColor = System.Drawing.Color.White;
      this.labelErr1VNegCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelErr1VNegCal.Location = new System.Drawing.Point(408, 19);
      this.labelErr1VNegCal.Name = "labelErr1VNegCal";
      this.labelErr1VNegCal.Size = new System.Drawing.Size(80, 19);
      this.labelErr1VNegCal.Tag = "29";

      this.labelSet10VPosCal.BackColor = System.Drawing.Color.White;
      this.labelSet10VPosCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelSet10VPosCal.Location = new System.Drawing.Point(1, 39);
      this.labelSet10VPosCal.Name = "labelSet10VPosCal";
      this.labelSet10VPosCal.Size = new System.Drawing.Size(80, 19);
      this.labelSet10VPosCal.Tag = "30";

      this.labelMeas10VPosCal.BackColor = System.Drawing.Color.White;
      this.labelMeas10VPosCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelMeas10VPosCal.Location = new System.Drawing.Point(82, 39);
      this.labelMeas10VPosCal.Name = "labelMeas10VPosCal";
      this.labelMeas10VPosCal.Size = new System.Drawing.Size(80, 19);
      this.labelMeas10VPosCal.Tag = "31";

      this.labelErr10VPosCal.BackColor = System.Drawing.Color.White;
      this.labelErr10VPosCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelErr10VPosCal.Location = new System.Drawing.Point(163, 39);
      this.labelErr10VPosCal.Name = "labelErr10VPosCal";
      this.labelErr10VPosCal.Size = new System.Drawing.Size(80, 19);
      this.labelErr10VPosCal.Tag = "32";

      this.labelSet10VNegCal.BackColor = System.Drawing.Color.White;
      this.labelSet10VNegCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelSet10VNegCal.Location = new System.Drawing.Point(246, 39);
      this.labelSet10VNegCal.Name = "labelSet10VNegCal";
      this.labelSet10VNegCal.Size = new System.Drawing.Size(80, 19);
      this.labelSet10VNegCal.Tag = "33";

      this.labelMeas10VNegCal.BackColor = System.Drawing.Color.White;
      this.labelMeas10VNegCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelMeas10VNegCal.Location = new System.Drawing.Point(327, 39);
      this.labelMeas10VNegCal.Name = "labelMeas10VNegCal";
      this.labelMeas10VNegCal.Size = new System.Drawing.Size(80, 19);
      this.labelMeas10VNegCal.Tag = "34";

      this.labelErr10VNegCal.BackColor = System.Drawing.Color.White;
      this.labelErr10VNegCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelErr10VNegCal.Location = new System.Drawing.Point(408, 39);
      this.labelErr10VNegCal.Name = "labelErr10VNegCal";
      this.labelErr10VNegCal.Size = new System.Drawing.Size(80, 19);
      this.labelErr10VNegCal.Tag = "35";

      this.labelSet100VPosCal.BackColor = System.Drawing.Color.White;
      this.labelSet100VPosCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelSet100VPosCal.Location = new System.Drawing.Point(1, 59);
      this.labelSet100VPosCal.Name = "labelSet100VPosCal";
      this.labelSet100VPosCal.Size = new System.Drawing.Size(80, 19);
      this.labelSet100VPosCal.Tag = "36";

      this.labelMeas100VPosCal.BackColor = System.Drawing.Color.White;
      this.labelMeas100VPosCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelMeas100VPosCal.Location = new System.Drawing.Point(82, 59);
      this.labelMeas100VPosCal.Name = "labelMeas100VPosCal";
      this.labelMeas100VPosCal.Size = new System.Drawing.Size(80, 19);
      this.labelMeas100VPosCal.Tag = "37";

      this.labelErr100VPosCal.BackColor = System.Drawing.Color.White;
      this.labelErr100VPosCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelErr100VPosCal.Location = new System.Drawing.Point(163, 59);
      this.labelErr100VPosCal.Name = "labelErr100VPosCal";
      this.labelErr100VPosCal.Size = new System.Drawing.Size(80, 19);
      this.labelErr100VPosCal.Tag = "38";

      this.labelSet100VNegCal.BackColor = System.Drawing.Color.White;
      this.labelSet100VNegCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelSet100VNegCal.Location = new System.Drawing.Point(246, 59);
      this.labelSet100VNegCal.Name = "labelSet100VNegCal";
      this.labelSet100VNegCal.Size = new System.Drawing.Size(80, 19);
      this.labelSet100VNegCal.Tag = "39";

      this.labelMeas100VNegCal.BackColor = System.Drawing.Color.White;
      this.labelMeas100VNegCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelMeas100VNegCal.Location = new System.Drawing.Point(327, 59);
      this.labelMeas100VNegCal.Name = "labelMeas100VNegCal";
      this.labelMeas100VNegCal.Size = new System.Drawing.Size(80, 19);
      this.labelMeas100VNegCal.Tag = "40";

      this.labelErr100VNegCal.BackColor = System.Drawing.Color.White;
      this.labelErr100VNegCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelErr100VNegCal.Location = new System.Drawing.Point(408, 59);
      this.labelErr100VNegCal.Name = "labelErr100VNegCal";
      this.labelErr100VNegCal.Size = new System.Drawing.Size(80, 19);
      this.labelErr100VNegCal.Tag = "41";

      this.labelSet900VPosCal.BackColor = System.Drawing.Color.White;
      this.labelSet900VPosCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelSet900VPosCal.Location = new System.Drawing.Point(1, 79);
      this.labelSet900VPosCal.Name = "labelSet900VPosCal";
      this.labelSet900VPosCal.Size = new System.Drawing.Size(80, 19);
      this.labelSet900VPosCal.Tag = "42";

      this.labelMeas900VPosCal.BackColor = System.Drawing.Color.White;
      this.labelMeas900VPosCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelMeas900VPosCal.Location = new System.Drawing.Point(82, 79);
      this.labelMeas900VPosCal.Name = "labelMeas900VPosCal";
      this.labelMeas900VPosCal.Size = new System.Drawing.Size(80, 19);
      this.labelMeas900VPosCal.Tag = "43";

      this.labelErr900VPosCal.BackColor = System.Drawing.Color.White;
      this.labelErr900VPosCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelErr900VPosCal.Location = new System.Drawing.Point(163, 79);
      this.labelErr900VPosCal.Name = "labelErr900VPosCal";
      this.labelErr900VPosCal.Size = new System.Drawing.Size(80, 19);
      this.labelErr900VPosCal.Tag = "44";

      this.labelSet900VNegCal.BackColor = System.Drawing.Color.White;
      this.labelSet900VNegCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelSet900VNegCal.Location = new System.Drawing.Point(246, 79);
      this.labelSet900VNegCal.Name = "labelSet900VNegCal";
      this.labelSet900VNegCal.Size = new System.Drawing.Size(80, 19);
      this.labelSet900VNegCal.Tag = "45";

      this.labelMeas900VNegCal.BackColor = System.Drawing.Color.White;
      this.labelMeas900VNegCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelMeas900VNegCal.Location = new System.Drawing.Point(327, 79);
      this.labelMeas900VNegCal.Name = "labelMeas900VNegCal";
      this.labelMeas900VNegCal.Size = new System.Drawing.Size(80, 19);
      this.labelMeas900VNegCal.Tag = "46";

      this.labelErr900VNegCal.BackColor = System.Drawing.Color.White;
      this.labelErr900VNegCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelErr900VNegCal.Location = new System.Drawing.Point(408, 79);
      this.labelErr900VNegCal.Name = "labelErr900VNegCal";
      this.labelErr900VNegCal.Size = new System.Drawing.Size(80, 19);
      this.labelErr900VNegCal.Tag = "47";

      this.labelErrNegAft.BackColor = System.Drawing.Color.White;
      this.labelErrNegAft.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelErrNegAft.Location = new System.Drawing.Point(408, 1);
      this.labelErrNegAft.Name = "labelErrNegAft";
      this.labelErrNegAft.Size = new System.Drawing.Size(80, 17);
      this.labelErrNegAft.Text = "Err %";

      this.labelMeasureNegAft.BackColor = System.Drawing.Color.White;
      this.labelMeasureNegAft.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelMeasureNegAft.Location = new System.Drawing.Point(327, 1);
      this.labelMeasureNegAft.Name = "labelMeasureNegAft";
      this.labelMeasureNegAft.Size = new System.Drawing.Size(80, 17);
      this.labelMeasureNegAft.Text = "Meas -";

      this.labelSetNegAft.BackColor = System.Drawing.Color.White;
      this.labelSetNegAft.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelSetNegAft.Location = new System.Drawing.Point(246, 1);
      this.labelSetNegAft.Name = "labelSetNegAft";
      this.labelSetNegAft.Size = new System.Drawing.Size(80, 17);
      this.labelSetNegAft.Text = "Set -";

      this.labelErrPosAft.BackColor = System.Drawing.Color.White;
      this.labelErrPosAft.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelErrPosAft.Location = new System.Drawing.Point(163, 1);
      this.labelErrPosAft.Name = "labelErrPosAft";
      this.labelErrPosAft.Size = new System.Drawing.Size(80, 17);
      this.labelErrPosAft.Text = "Err %";

      this.labelMeasurePosAft.BackColor = System.Drawing.Color.White;
      this.labelMeasurePosAft.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelMeasurePosAft.Location = new System.Drawing.Point(82, 1);
      this.labelMeasurePosAft.Name = "labelMeasurePosAft";
      this.labelMeasurePosAft.Size = new System.Drawing.Size(80, 17);
      this.labelMeasurePosAft.Text = "Meas +";

      this.labelSetPosAft.BackColor = System.Drawing.Color.White;
      this.labelSetPosAft.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelSetPosAft.Location = new System.Drawing.Point(1, 1);
      this.labelSetPosAft.Name = "labelSetPosAft";
      this.labelSetPosAft.Size = new System.Drawing.Size(80, 17);
      this.labelSetPosAft.Text = "Set +";

      this.labelAfterCal.BackColor = System.Drawing.Color.FromArgb(197, 211, 215);
      this.labelAfterCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelAfterCal.Location = new System.Drawing.Point(133, 2);
      this.labelAfterCal.Name = "labelAfterCal";
      this.labelAfterCal.Size = new System.Drawing.Size(118, 17);
      this.labelAfterCal.Text = "After:";

      this.labelVMAft.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelVMAft.Location = new System.Drawing.Point(4, 24);
      this.labelVMAft.Name = "labelVMAft";
      this.labelVMAft.Size = new System.Drawing.Size(112, 17);
      this.labelVMAft.Text = "Voltmeter";

      this.labelRange900VAft.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelRange900VAft.Location = new System.Drawing.Point(4, 102);
      this.labelRange900VAft.Name = "labelRange900VAft";
      this.labelRange900VAft.Size = new System.Drawing.Size(112, 19);
      this.labelRange900VAft.Text = "Range 900V";

      this.labelRange100VAft.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelRange100VAft.Location = new System.Drawing.Point(4, 82);
      this.labelRange100VAft.Name = "labelRange100VAft";
      this.labelRange100VAft.Size = new System.Drawing.Size(112, 19);
      this.labelRange100VAft.Text = "Range 100V";

      this.labelRange10VAft.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelRange10VAft.Location = new System.Drawing.Point(4, 62);
      this.labelRange10VAft.Name = "labelRange10VAft";
      this.labelRange10VAft.Size = new System.Drawing.Size(112, 19);
      this.labelRange10VAft.Text = "Range 10V";

      this.labelRange1VAft.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelRange1VAft.Location = new System.Drawing.Point(4, 42);
      this.labelRange1VAft.Name = "labelRange1VAft";
      this.labelRange1VAft.Size = new System.Drawing.Size(112, 19);
      this.labelRange1VAft.Text = "Range 1V";

      this.panelManually.BackColor = System.Drawing.Color.FromArgb(197, 211, 215);
      this.panelManually.Controls.Add(this.buttonNext1);
      this.panelManually.Controls.Add(this.textBoxManualValue);
      this.panelManually.Controls.Add(this.labelManually);
      this.panelManually.Location = new System.Drawing.Point(8, 164);
      this.panelManually.Name = "panelManually";
      this.panelManually.Size = new System.Drawing.Size(572, 94);

      this.buttonNext1.BackColor = System.Drawing.Color.DodgerBlue;
      this.buttonNext1.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
      this.buttonNext1.ForeColor = System.Drawing.Color.White;
      this.buttonNext1.Location = new System.Drawing.Point(367, 30);
      this.buttonNext1.Name = "buttonNext1";
      this.buttonNext1.Size = new System.Drawing.Size(110, 50);
      this.buttonNext1.TabIndex = 35;
      this.buttonNext1.Text = ">>";
      this.buttonNext1.Click += new System.EventHandler(this.buttonNext1_Click);

      this.textBoxManualValue.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
      this.textBoxManualValue.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
      this.textBoxManualValue.Location = new System.Drawing.Point(15, 51);
      this.textBoxManualValue.Name = "textBoxManualValue";
      this.textBoxManualValue.Size = new System.Drawing.Size(187, 29);
      this.textBoxManualValue.TabIndex = 32;

      this.labelManually.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
      this.labelManually.Location = new System.Drawing.Point(15, 14);
      this.labelManually.Name = "labelManually";
      this.labelManually.Size = new System.Drawing.Size(346, 25);
      this.labelManually.Text = "Enter measured value (V):";

      this.panelBeforeCal_1.BackColor = System.Drawing.Color.FromArgb(197, 211, 215);
      this.panelBeforeCal_1.Controls.Add(this.panelBeforeCal);
      this.panelBeforeCal_1.Controls.Add(this.labelBeforeCal);
      this.panelBeforeCal_1.Controls.Add(this.labelVMBef);
      this.panelBeforeCal_1.Controls.Add(this.labelRange900VBef);
      this.panelBeforeCal_1.Controls.Add(this.labelRange100VBef);
      this.panelBeforeCal_1.Controls.Add(this.labelRange10VBef);
      this.panelBeforeCal_1.Controls.Add(this.labelRange1VBef);
      this.panelBeforeCal_1.Location = new System.Drawing.Point(0, 30);
      this.panelBeforeCal_1.Name = "panelBeforeCal_1";
      this.panelBeforeCal_1.Size = new System.Drawing.Size(637, 125);

      this.panelBeforeCal.BackColor = System.Drawing.SystemColors.ControlDark;
      this.panelBeforeCal.Controls.Add(this.labelErr900VNegBef);
      this.panelBeforeCal.Controls.Add(this.labelMeas900VNegBef);
      this.panelBeforeCal.Controls.Add(this.labelSet900VNegBef);
      this.panelBeforeCal.Controls.Add(this.labelErr900VPosBef);
      this.panelBeforeCal.Controls.Add(this.labelMeas900VPosBef);
      this.panelBeforeCal.Controls.Add(this.labelSet900VPosBef);
      this.panelBeforeCal.Controls.Add(this.labelErr100VNegBef);
      this.panelBeforeCal.Controls.Add(this.labelMeas100VNegBef);
      this.panelBeforeCal.Controls.Add(this.labelSet100VNegBef);
      this.panelBeforeCal.Controls.Add(this.labelErr100VPosBef);
      this.panelBeforeCal.Controls.Add(this.labelMeas100VPosBef);
      this.panelBeforeCal.Controls.Add(this.labelSet100VPosBef);
      this.panelBeforeCal.Controls.Add(this.labelErr10VNegBef);
      this.panelBeforeCal.Controls.Add(this.labelMeas10VNegBef);
      this.panelBeforeCal.Controls.Add(this.labelSet10VNegBef);
      this.panelBeforeCal.Controls.Add(this.labelErr10VPosBef);
      this.panelBeforeCal.Controls.Add(this.labelMeas10VPosBef);
      this.panelBeforeCal.Controls.Add(this.labelSet10VPosBef);
      this.panelBeforeCal.Controls.Add(this.labelErr1VNegBef);
      this.panelBeforeCal.Controls.Add(this.labelMeas1VNegBef);
      this.panelBeforeCal.Controls.Add(this.labelSet1VNegBef);
      this.panelBeforeCal.Controls.Add(this.labelErr1VPosBef);
      this.panelBeforeCal.Controls.Add(this.labelMeas1VPosBef);
      this.panelBeforeCal.Controls.Add(this.labelSet1VPosBef);
      this.panelBeforeCal.Controls.Add(this.labelErrNegBef);
      this.panelBeforeCal.Controls.Add(this.labelMeasureNegBef);
      this.panelBeforeCal.Controls.Add(this.labelSetNegBef);
      this.panelBeforeCal.Controls.Add(this.labelErrPosBef);
      this.panelBeforeCal.Controls.Add(this.labelMeasurePosBef);
      this.panelBeforeCal.Controls.Add(this.labelSetPosBef);
      this.panelBeforeCal.Location = new System.Drawing.Point(133, 24);
      this.panelBeforeCal.Name = "panelBeforeCal";
      this.panelBeforeCal.Size = new System.Drawing.Size(489, 99);

      this.labelErr900VNegBef.BackColor = System.Drawing.Color.White;
      this.labelErr900VNegBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelErr900VNegBef.Location = new System.Drawing.Point(408, 79);
      this.labelErr900VNegBef.Name = "labelErr900VNegBef";
      this.labelErr900VNegBef.Size = new System.Drawing.Size(80, 19);
      this.labelErr900VNegBef.Tag = "23";

      this.labelMeas900VNegBef.BackColor = System.Drawing.Color.White;
      this.labelMeas900VNegBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelMeas900VNegBef.Location = new System.Drawing.Point(327, 79);
      this.labelMeas900VNegBef.Name = "labelMeas900VNegBef";
      this.labelMeas900VNegBef.Size = new System.Drawing.Size(80, 19);
      this.labelMeas900VNegBef.Tag = "22";

      this.labelSet900VNegBef.BackColor = System.Drawing.Color.White;
      this.labelSet900VNegBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelSet900VNegBef.Location = new System.Drawing.Point(246, 79);
      this.labelSet900VNegBef.Name = "labelSet900VNegBef";
      this.labelSet900VNegBef.Size = new System.Drawing.Size(80, 19);
      this.labelSet900VNegBef.Tag = "21";

      this.labelErr900VPosBef.BackColor = System.Drawing.Color.White;
      this.labelErr900VPosBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelErr900VPosBef.Location = new System.Drawing.Point(163, 79);
      this.labelErr900VPosBef.Name = "labelErr900VPosBef";
      this.labelErr900VPosBef.Size = new System.Drawing.Size(80, 19);
      this.labelErr900VPosBef.Tag = "20";

      this.labelMeas900VPosBef.BackColor = System.Drawing.Color.White;
      this.labelMeas900VPosBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelMeas900VPosBef.Location = new System.Drawing.Point(82, 79);
      this.labelMeas900VPosBef.Name = "labelMeas900VPosBef";
      this.labelMeas900VPosBef.Size = new System.Drawing.Size(80, 19);
      this.labelMeas900VPosBef.Tag = "19";

      this.labelSet900VPosBef.BackColor = System.Drawing.Color.White;
      this.labelSet900VPosBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelSet900VPosBef.Location = new System.Drawing.Point(1, 79);
      this.labelSet900VPosBef.Name = "labelSet900VPosBef";
      this.labelSet900VPosBef.Size = new System.Drawing.Size(80, 19);
      this.labelSet900VPosBef.Tag = "18";

      this.labelErr100VNegBef.BackColor = System.Drawing.Color.White;
      this.labelErr100VNegBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelErr100VNegBef.Location = new System.Drawing.Point(408, 59);
      this.labelErr100VNegBef.Name = "labelErr100VNegBef";
      this.labelErr100VNegBef.Size = new System.Drawing.Size(80, 19);
      this.labelErr100VNegBef.Tag = "17";

      this.labelMeas100VNegBef.BackColor = System.Drawing.Color.White;
      this.labelMeas100VNegBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelMeas100VNegBef.Location = new System.Drawing.Point(327, 59);
      this.labelMeas100VNegBef.Name = "labelMeas100VNegBef";
      this.labelMeas100VNegBef.Size = new System.Drawing.Size(80, 19);
      this.labelMeas100VNegBef.Tag = "16";

      this.labelSet100VNegBef.BackColor = System.Drawing.Color.White;
      this.labelSet100VNegBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelSet100VNegBef.Location = new System.Drawing.Point(246, 59);
      this.labelSet100VNegBef.Name = "labelSet100VNegBef";
      this.labelSet100VNegBef.Size = new System.Drawing.Size(80, 19);
      this.labelSet100VNegBef.Tag = "15";

      this.labelErr100VPosBef.BackColor = System.Drawing.Color.White;
      this.labelErr100VPosBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelErr100VPosBef.Location = new System.Drawing.Point(163, 59);
      this.labelErr100VPosBef.Name = "labelErr100VPosBef";
      this.labelErr100VPosBef.Size = new System.Drawing.Size(80, 19);
      this.labelErr100VPosBef.Tag = "14";

      this.labelMeas100VPosBef.BackColor = System.Drawing.Color.White;
      this.labelMeas100VPosBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelMeas100VPosBef.Location = new System.Drawing.Point(82, 59);
      this.labelMeas100VPosBef.Name = "labelMeas100VPosBef";
      this.labelMeas100VPosBef.Size = new System.Drawing.Size(80, 19);
      this.labelMeas100VPosBef.Tag = "13";

      this.labelSet100VPosBef.BackColor = System.Drawing.Color.White;
      this.labelSet100VPosBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelSet100VPosBef.Location = new System.Drawing.Point(1, 59);
      this.labelSet100VPosBef.Name = "labelSet100VPosBef";
      this.labelSet100VPosBef.Size = new System.Drawing.Size(80, 19);
      this.labelSet100VPosBef.Tag = "12";

      this.labelErr10VNegBef.BackColor = System.Drawing.Color.White;
      this.labelErr10VNegBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelErr10VNegBef.Location = new System.Drawing.Point(408, 39);
      this.labelErr10VNegBef.Name = "labelErr10VNegBef";
      this.labelErr10VNegBef.Size = new System.Drawing.Size(80, 19);
      this.labelErr10VNegBef.Tag = "11";

      this.labelMeas10VNegBef.BackColor = System.Drawing.Color.White;
      this.labelMeas10VNegBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelMeas10VNegBef.Location = new System.Drawing.Point(327, 39);
      this.labelMeas10VNegBef.Name = "labelMeas10VNegBef";
      this.labelMeas10VNegBef.Size = new System.Drawing.Size(80, 19);
      this.labelMeas10VNegBef.Tag = "10";

      this.labelSet10VNegBef.BackColor = System.Drawing.Color.White;
      this.labelSet10VNegBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelSet10VNegBef.Location = new System.Drawing.Point(246, 39);
      this.labelSet10VNegBef.Name = "labelSet10VNegBef";
      this.labelSet10VNegBef.Size = new System.Drawing.Size(80, 19);
      this.labelSet10VNegBef.Tag = "9";

      this.labelErr10VPosBef.BackColor = System.Drawing.Color.White;
      this.labelErr10VPosBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelErr10VPosBef.Location = new System.Drawing.Point(163, 39);
      this.labelErr10VPosBef.Name = "labelErr10VPosBef";
      this.labelErr10VPosBef.Size = new System.Drawing.Size(80, 19);
      this.labelErr10VPosBef.Tag = "8";

      this.labelMeas10VPosBef.BackColor = System.Drawing.Color.White;
      this.labelMeas10VPosBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelMeas10VPosBef.Location = new System.Drawing.Point(82, 39);
      this.labelMeas10VPosBef.Name = "labelMeas10VPosBef";
      this.labelMeas10VPosBef.Size = new System.Drawing.Size(80, 19);
      this.labelMeas10VPosBef.Tag = "7";

      this.labelSet10VPosBef.BackColor = System.Drawing.Color.White;
      this.labelSet10VPosBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelSet10VPosBef.Location = new System.Drawing.Point(1, 39);
      this.labelSet10VPosBef.Name = "labelSet10VPosBef";
      this.labelSet10VPosBef.Size = new System.Drawing.Size(80, 19);
      this.labelSet10VPosBef.Tag = "6";

      this.labelErr1VNegBef.BackColor = System.Drawing.Color.White;
      this.labelErr1VNegBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelErr1VNegBef.Location = new System.Drawing.Point(408, 19);
      this.labelErr1VNegBef.Name = "labelErr1VNegBef";
      this.labelErr1VNegBef.Size = new System.Drawing.Size(80, 19);
      this.labelErr1VNegBef.Tag = "5";

      this.labelMeas1VNegBef.BackColor = System.Drawing.Color.White;
      this.labelMeas1VNegBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelMeas1VNegBef.Location = new System.Drawing.Point(327, 19);
      this.labelMeas1VNegBef.Name = "labelMeas1VNegBef";
      this.labelMeas1VNegBef.Size = new System.Drawing.Size(80, 19);
      this.labelMeas1VNegBef.Tag = "4";

      this.labelSet1VNegBef.BackColor = System.Drawing.Color.White;
      this.labelSet1VNegBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelSet1VNegBef.Location = new System.Drawing.Point(246, 19);
      this.labelSet1VNegBef.Name = "labelSet1VNegBef";
      this.labelSet1VNegBef.Size = new System.Drawing.Size(80, 19);
      this.labelSet1VNegBef.Tag = "3";

      this.labelErr1VPosBef.BackColor = System.Drawing.Color.White;
      this.labelErr1VPosBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelErr1VPosBef.Location = new System.Drawing.Point(163, 19);
      this.labelErr1VPosBef.Name = "labelErr1VPosBef";
      this.labelErr1VPosBef.Size = new System.Drawing.Size(80, 19);
      this.labelErr1VPosBef.Tag = "2";

      this.labelMeas1VPosBef.BackColor = System.Drawing.Color.White;
      this.labelMeas1VPosBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelMeas1VPosBef.Location = new System.Drawing.Point(82, 19);
      this.labelMeas1VPosBef.Name = "labelMeas1VPosBef";
      this.labelMeas1VPosBef.Size = new System.Drawing.Size(80, 19);
      this.labelMeas1VPosBef.Tag = "1";

      this.labelSet1VPosBef.BackColor = System.Drawing.Color.White;
      this.labelSet1VPosBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelSet1VPosBef.Location = new System.Drawing.Point(1, 19);
      this.labelSet1VPosBef.Name = "labelSet1VPosBef";
      this.labelSet1VPosBef.Size = new System.Drawing.Size(80, 19);
      this.labelSet1VPosBef.Tag = "0";

      this.labelErrNegBef.BackColor = System.Drawing.Color.White;
      this.labelErrNegBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelErrNegBef.Location = new System.Drawing.Point(408, 1);
      this.labelErrNegBef.Name = "labelErrNegBef";
      this.labelErrNegBef.Size = new System.Drawing.Size(80, 17);
      this.labelErrNegBef.Text = "Err %";

      this.labelMeasureNegBef.BackColor = System.Drawing.Color.White;
      this.labelMeasureNegBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelMeasureNegBef.Location = new System.Drawing.Point(327, 1);
      this.labelMeasureNegBef.Name = "labelMeasureNegBef";
      this.labelMeasureNegBef.Size = new System.Drawing.Size(80, 17);
      this.labelMeasureNegBef.Text = "Meas -";

      this.labelSetNegBef.BackColor = System.Drawing.Color.White;
      this.labelSetNegBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelSetNegBef.Location = new System.Drawing.Point(246, 1);
      this.labelSetNegBef.Name = "labelSetNegBef";
      this.labelSetNegBef.Size = new System.Drawing.Size(80, 17);
      this.labelSetNegBef.Text = "Set -";

      this.labelErrPosBef.BackColor = System.Drawing.Color.White;
      this.labelErrPosBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelErrPosBef.Location = new System.Drawing.Point(163, 1);
      this.labelErrPosBef.Name = "labelErrPosBef";
      this.labelErrPosBef.Size = new System.Drawing.Size(80, 17);
      this.labelErrPosBef.Text = "Err %";

      this.labelMeasurePosBef.BackColor = System.Drawing.Color.White;
      this.labelMeasurePosBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelMeasurePosBef.Location = new System.Drawing.Point(82, 1);
      this.labelMeasurePosBef.Name = "labelMeasurePosBef";
      this.labelMeasurePosBef.Size = new System.Drawing.Size(80, 17);
      this.labelMeasurePosBef.Text = "Meas +";

      this.labelSetPosBef.BackColor = System.Drawing.Color.White;
      this.labelSetPosBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelSetPosBef.Location = new System.Drawing.Point(1, 1);
      this.labelSetPosBef.Name = "labelSetPosBef";
      this.labelSetPosBef.Size = new System.Drawing.Size(80, 17);
      this.labelSetPosBef.Text = "Set +";

      this.labelBeforeCal.BackColor = System.Drawing.Color.FromArgb(197, 211, 215);
      this.labelBeforeCal.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelBeforeCal.Location = new System.Drawing.Point(133, 2);
      this.labelBeforeCal.Name = "labelBeforeCal";
      this.labelBeforeCal.Size = new System.Drawing.Size(75, 17);
      this.labelBeforeCal.Text = "Before:";

      this.labelVMBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelVMBef.Location = new System.Drawing.Point(4, 24);
      this.labelVMBef.Name = "labelVMBef";
      this.labelVMBef.Size = new System.Drawing.Size(112, 17);
      this.labelVMBef.Text = "Voltmeter";

      this.labelRange900VBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelRange900VBef.Location = new System.Drawing.Point(4, 102);
      this.labelRange900VBef.Name = "labelRange900VBef";
      this.labelRange900VBef.Size = new System.Drawing.Size(112, 19);
      this.labelRange900VBef.Text = "Range 900V";

      this.labelRange100VBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelRange100VBef.Location = new System.Drawing.Point(4, 82);
      this.labelRange100VBef.Name = "labelRange100VBef";
      this.labelRange100VBef.Size = new System.Drawing.Size(112, 19);
      this.labelRange100VBef.Text = "Range 100V";

      this.labelRange10VBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelRange10VBef.Location = new System.Drawing.Point(4, 62);
      this.labelRange10VBef.Name = "labelRange10VBef";
      this.labelRange10VBef.Size = new System.Drawing.Size(112, 19);
      this.labelRange10VBef.Text = "Range 10V";

      this.labelRange1VBef.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelRange1VBef.Location = new System.Drawing.Point(4, 42);
      this.labelRange1VBef.Name = "labelRange1VBef";
      this.labelRange1VBef.Size = new System.Drawing.Size(112, 19);
      this.labelRange1VBef.Text = "Range 1V";

      this.labelAllowedError.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.labelAllowedError.Location = new System.Drawing.Point(8, 4);
      this.labelAllowedError.Name = "labelAllowedError";
      this.labelAllowedError.Size = new System.Drawing.Size(588, 20);
      this.labelAllowedError.Text = "Allowed Error";

      this.labelBoardName.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
      this.labelBoardName.Location = new System.Drawing.Point(8, 32);
      this.labelBoardName.Name = "labelBoardName";
      this.labelBoardName.Size = new System.Drawing.Size(148, 20);
      this.labelBoardName.Text = "VM";

      this.labelSerialNumber.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
      this.labelSerialNumber.Location = new System.Drawing.Point(386, 4);
      this.labelSerialNumber.Name = "labelSerialNumber";
      this.labelSerialNumber.Size = new System.Drawing.Size(244, 20);

      this.labelSerialNumHeader.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
      this.labelSerialNumHeader.Location = new System.Drawing.Point(190, 4);
      this.labelSerialNumHeader.Name = "labelSerialNumHeader";
      this.labelSerialNumHeader.Size = new System.Drawing.Size(190, 20);
      this.labelSerialNumHeader.Text = "Serial no:";

      this.labelSverker.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
      this.labelSverker.Location = new System.Drawing.Point(8, 4);
      this.labelSverker.Name = "labelSverker";
      this.labelSverker.Size = new System.Drawing.Size(148, 20);
      this.labelSverker.Text = "SVERKER 900";

      this.labelLastCalibDateHeader.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
      this.labelLastCalibDateHeader.Location = new System.Drawing.Point(190, 32);
      this.labelLastCalibDateHeader.Name = "labelLastCalibDateHeader";
      this.labelLastCalibDateHeader.Size = new System.Drawing.Size(190, 20);
      this.labelLastCalibDateHeader.Text = "Last calibrated:";

      this.labelLastCalibDate.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
      this.labelLastCalibDate.Location = new System.Drawing.Point(386, 32);
      this.labelLastCalibDate.Name = "labelLastCalibDate";
      this.labelLastCalibDate.Size = new System.Drawing.Size(244, 20);

      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.BackColor = System.Drawing.Color.FromArgb(197, 211, 215);
      this.Controls.Add(this.labelLastCalibDate);
      this.Controls.Add(this.labelLastCalibDateHeader);
      this.Controls.Add(this.labelBoardName);
      this.Controls.Add(this.labelSerialNumber);
      this.Controls.Add(this.labelSerialNumHeader);
      this.Controls.Add(this.labelSverker);
      this.Controls.Add(this.panel1);
      this.Name = "CalibrationControlVM";
      this.Size = new System.Drawing.Size(640, 350);
      this.panel1.ResumeLayout(false);
      this.panelAfter_1.ResumeLayout(false);
      this.panelAfterCal.ResumeLayout(false);
      this.panelManually.ResumeLayout(false);
      this.panelBeforeCal_1.ResumeLayout(false);
      this.panelBeforeCal.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion

    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.Label labelBoardName;
    private System.Windows.Forms.Label labelSerialNumber;
    private System.Windows.Forms.Label labelSerialNumHeader;
    private System.Windows.Forms.Label labelSverker;
    private System.Windows.Forms.Label labelAllowedError;
    private System.Windows.Forms.Label labelRange900VBef;
    private System.Windows.Forms.Label labelRange100VBef;
    private System.Windows.Forms.Label labelRange10VBef;
    private System.Windows.Forms.Label labelRange1VBef;
    private System.Windows.Forms.Label labelVMBef;
    private System.Windows.Forms.Label labelBeforeCal;
    private System.Windows.Forms.Label labelLastCalibDateHeader;
    private System.Windows.Forms.Label labelLastCalibDate;
    public System.Windows.Forms.Panel panelBeforeCal_1;
    public System.Windows.Forms.Panel panelManually;
    private System.Windows.Forms.Label labelManually;
    public System.Windows.Forms.Panel panelAfter_1;
    private System.Windows.Forms.Label labelAfterCal;
    private System.Windows.Forms.Label labelVMAft;
    private System.Windows.Forms.Label labelRange900VAft;
    private System.Windows.Forms.Label labelRange100VAft;
    private System.Windows.Forms.Label labelRange10VAft;
    private System.Windows.Forms.Label labelRange1VAft;
    private System.Windows.Forms.Panel panelBeforeCal;
    private System.Windows.Forms.Panel panelAfterCal;
    private System.Windows.Forms.Label labelErr900VNegBef;
    private System.Windows.Forms.Label labelMeas900VNegBef;
    private System.Windows.Forms.Label labelSet900VNegBef;
    private System.Windows.Forms.Label labelErr900VPosBef;
    private System.Windows.Forms.Label labelMeas900VPosBef;
    private System.Windows.Forms.Label labelSet900VPosBef;
    private System.Windows.Forms.Label labelErr100VNegBef;
    private System.Windows.Forms.Label labelMeas100VNegBef;
    private System.Windows.Forms.Label labelSet100VNegBef;
    private System.Windows.Forms.Label labelErr100VPosBef;
    private System.Windows.Forms.Label labelMeas100VPosBef;
    private System.Windows.Forms.Label labelSet100VPosBef;
    private System.Windows.Forms.Label labelErr10VNegBef;
    private System.Windows.Forms.Label labelMeas10VNegBef;
    private System.Windows.Forms.Label labelSet10VNegBef;
    private System.Windows.Forms.Label labelErr10VPosBef;
    private System.Windows.Forms.Label labelMeas10VPosBef;
    private System.Windows.Forms.Label labelSet10VPosBef;
    private System.Windows.Forms.Label labelErr1VNegBef;
    private System.Windows.Forms.Label labelMeas1VNegBef;
    private System.Windows.Forms.Label labelSet1VNegBef;
    private System.Windows.Forms.Label labelErr1VPosBef;
    private System.Windows.Forms.Label labelMeas1VPosBef;
    private System.Windows.Forms.Label labelSet1VPosBef;
    private System.Windows.Forms.Label labelErrNegBef;
    private System.Windows.Forms.Label labelMeasureNegBef;
    private System.Windows.Forms.Label labelSetNegBef;
    private System.Windows.Forms.Label labelErrPosBef;
    private System.Windows.Forms.Label labelMeasurePosBef;
    private System.Windows.Forms.Label labelSetPosBef;
    private System.Windows.Forms.Label labelSet1VPosCal;
    private System.Windows.Forms.Label labelMeas1VPosCal;
    private System.Windows.Forms.Label labelErr1VPosCal;
    private System.Windows.Forms.Label labelSet1VNegCal;
    private System.Windows.Forms.Label labelMeas1VNegCal;
    private System.Windows.Forms.Label labelErr1VNegCal;
    private System.Windows.Forms.Label labelSet10VPosCal;
    private System.Windows.Forms.Label labelMeas10VPosCal;
    private System.Windows.Forms.Label labelErr10VPosCal;
    private System.Windows.Forms.Label labelSet10VNegCal;
    private System.Windows.Forms.Label labelMeas10VNegCal;
    private System.Windows.Forms.Label labelErr10VNegCal;
    private System.Windows.Forms.Label labelSet100VPosCal;
    private System.Windows.Forms.Label labelMeas100VPosCal;
    private System.Windows.Forms.Label labelErr100VPosCal;
    private System.Windows.Forms.Label labelSet100VNegCal;
    private System.Windows.Forms.Label labelMeas100VNegCal;
    private System.Windows.Forms.Label labelErr100VNegCal;
    private System.Windows.Forms.Label labelSet900VPosCal;
    private System.Windows.Forms.Label labelMeas900VPosCal;
    private System.Windows.Forms.Label labelErr900VPosCal;
    private System.Windows.Forms.Label labelSet900VNegCal;
    private System.Windows.Forms.Label labelMeas900VNegCal;
    private System.Windows.Forms.Label labelErr900VNegCal;
    private System.Windows.Forms.Label labelErrNegAft;
    private System.Windows.Forms.Label labelMeasureNegAft;
    private System.Windows.Forms.Label labelSetNegAft;
    private System.Windows.Forms.Label labelErrPosAft;
    private System.Windows.Forms.Label labelMeasurePosAft;
    private System.Windows.Forms.Label labelSetPosAft;
    private System.Windows.Forms.Button buttonNext1;
    public System.Windows.Forms.TextBox textBoxManualValue;
  }
}
