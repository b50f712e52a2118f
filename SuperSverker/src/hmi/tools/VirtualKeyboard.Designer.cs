namespace SuperSverker.hmi.tools
{
	partial class VirtualKeyboard
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VirtualKeyboard));
			this.k201 = new System.Windows.Forms.Button();
			this.k202 = new System.Windows.Forms.Button();
			this.k203 = new System.Windows.Forms.Button();
			this.k204 = new System.Windows.Forms.Button();
			this.k205 = new System.Windows.Forms.Button();
			this.k206 = new System.Windows.Forms.Button();
			this.k207 = new System.Windows.Forms.Button();
			this.k210 = new System.Windows.Forms.Button();
			this.k209 = new System.Windows.Forms.Button();
			this.k208 = new System.Windows.Forms.Button();
			this.k309 = new System.Windows.Forms.Button();
			this.k308 = new System.Windows.Forms.Button();
			this.k307 = new System.Windows.Forms.Button();
			this.k306 = new System.Windows.Forms.Button();
			this.k305 = new System.Windows.Forms.Button();
			this.k304 = new System.Windows.Forms.Button();
			this.k303 = new System.Windows.Forms.Button();
			this.k302 = new System.Windows.Forms.Button();
			this.k301 = new System.Windows.Forms.Button();
			this.k408 = new System.Windows.Forms.Button();
			this.k407 = new System.Windows.Forms.Button();
			this.k406 = new System.Windows.Forms.Button();
			this.k405 = new System.Windows.Forms.Button();
			this.k404 = new System.Windows.Forms.Button();
			this.k403 = new System.Windows.Forms.Button();
			this.k402 = new System.Windows.Forms.Button();
			this.KeySelectionButton = new System.Windows.Forms.Button();
			this.kSpace = new System.Windows.Forms.Button();
			this.k110 = new System.Windows.Forms.Button();
			this.k109 = new System.Windows.Forms.Button();
			this.k108 = new System.Windows.Forms.Button();
			this.k107 = new System.Windows.Forms.Button();
			this.k106 = new System.Windows.Forms.Button();
			this.k105 = new System.Windows.Forms.Button();
			this.k104 = new System.Windows.Forms.Button();
			this.k103 = new System.Windows.Forms.Button();
			this.k102 = new System.Windows.Forms.Button();
			this.k101 = new System.Windows.Forms.Button();
			this.MoveLeftButton = new System.Windows.Forms.Button();
			this.MoveRightButton = new System.Windows.Forms.Button();
			this.Caps = new System.Windows.Forms.PictureBox();
			this.CapsOff = new System.Windows.Forms.PictureBox();
			this.CarrigeReturn = new System.Windows.Forms.PictureBox();
			this.k409 = new System.Windows.Forms.Button();
			this.k410 = new System.Windows.Forms.Button();
			this.BackSpace = new System.Windows.Forms.PictureBox();
			this.k100 = new System.Windows.Forms.Button();
			this.k401 = new System.Windows.Forms.Button();
			this.k501 = new System.Windows.Forms.Button();
			this.k502 = new System.Windows.Forms.Button();
			this.k503 = new System.Windows.Forms.Button();
			this.k211 = new System.Windows.Forms.Button();
			this.k310 = new System.Windows.Forms.Button();
			this.k311 = new System.Windows.Forms.Button();
			this.ShiftLockOff = new System.Windows.Forms.PictureBox();
			this.ShiftLockOn = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// k201
			// 
			this.k201.BackColor = System.Drawing.SystemColors.InfoText;
			this.k201.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k201.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k201.Location = new System.Drawing.Point(52, 54);
			this.k201.Name = "k201";
			this.k201.Size = new System.Drawing.Size(54, 44);
			this.k201.TabIndex = 1;
			this.k201.Text = "Q";
			this.k201.Click += new System.EventHandler(this.key_Click);
			// 
			// k202
			// 
			this.k202.BackColor = System.Drawing.SystemColors.InfoText;
			this.k202.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k202.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k202.Location = new System.Drawing.Point(105, 54);
			this.k202.Name = "k202";
			this.k202.Size = new System.Drawing.Size(54, 44);
			this.k202.TabIndex = 2;
			this.k202.Text = "W";
			this.k202.Click += new System.EventHandler(this.key_Click);
			// 
			// k203
			// 
			this.k203.BackColor = System.Drawing.SystemColors.InfoText;
			this.k203.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k203.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k203.Location = new System.Drawing.Point(158, 54);
			this.k203.Name = "k203";
			this.k203.Size = new System.Drawing.Size(54, 44);
			this.k203.TabIndex = 3;
			this.k203.Text = "E";
			this.k203.Click += new System.EventHandler(this.key_Click);
			// 
			// k204
			// 
			this.k204.BackColor = System.Drawing.SystemColors.InfoText;
			this.k204.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k204.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k204.Location = new System.Drawing.Point(211, 54);
			this.k204.Name = "k204";
			this.k204.Size = new System.Drawing.Size(54, 44);
			this.k204.TabIndex = 4;
			this.k204.Text = "R";
			this.k204.Click += new System.EventHandler(this.key_Click);
			// 
			// k205
			// 
			this.k205.BackColor = System.Drawing.SystemColors.InfoText;
			this.k205.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k205.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k205.Location = new System.Drawing.Point(264, 54);
			this.k205.Name = "k205";
			this.k205.Size = new System.Drawing.Size(54, 44);
			this.k205.TabIndex = 5;
			this.k205.Text = "T";
			this.k205.Click += new System.EventHandler(this.key_Click);
			// 
			// k206
			// 
			this.k206.BackColor = System.Drawing.SystemColors.InfoText;
			this.k206.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k206.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k206.Location = new System.Drawing.Point(317, 54);
			this.k206.Name = "k206";
			this.k206.Size = new System.Drawing.Size(54, 44);
			this.k206.TabIndex = 6;
			this.k206.Text = "Y";
			this.k206.Click += new System.EventHandler(this.key_Click);
			// 
			// k207
			// 
			this.k207.BackColor = System.Drawing.SystemColors.InfoText;
			this.k207.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k207.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k207.Location = new System.Drawing.Point(370, 54);
			this.k207.Name = "k207";
			this.k207.Size = new System.Drawing.Size(54, 44);
			this.k207.TabIndex = 7;
			this.k207.Text = "U";
			this.k207.Click += new System.EventHandler(this.key_Click);
			// 
			// k210
			// 
			this.k210.BackColor = System.Drawing.SystemColors.InfoText;
			this.k210.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k210.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k210.Location = new System.Drawing.Point(529, 54);
			this.k210.Name = "k210";
			this.k210.Size = new System.Drawing.Size(54, 44);
			this.k210.TabIndex = 10;
			this.k210.Text = "P";
			this.k210.Click += new System.EventHandler(this.key_Click);
			// 
			// k209
			// 
			this.k209.BackColor = System.Drawing.SystemColors.InfoText;
			this.k209.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k209.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k209.Location = new System.Drawing.Point(476, 54);
			this.k209.Name = "k209";
			this.k209.Size = new System.Drawing.Size(54, 44);
			this.k209.TabIndex = 9;
			this.k209.Text = "O";
			this.k209.Click += new System.EventHandler(this.key_Click);
			// 
			// k208
			// 
			this.k208.BackColor = System.Drawing.SystemColors.InfoText;
			this.k208.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k208.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k208.Location = new System.Drawing.Point(423, 54);
			this.k208.Name = "k208";
			this.k208.Size = new System.Drawing.Size(54, 44);
			this.k208.TabIndex = 8;
			this.k208.Text = "I";
			this.k208.Click += new System.EventHandler(this.key_Click);
			// 
			// k309
			// 
			this.k309.BackColor = System.Drawing.SystemColors.InfoText;
			this.k309.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k309.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k309.Location = new System.Drawing.Point(476, 107);
			this.k309.Name = "k309";
			this.k309.Size = new System.Drawing.Size(54, 44);
			this.k309.TabIndex = 20;
			this.k309.Text = "L";
			this.k309.Click += new System.EventHandler(this.key_Click);
			// 
			// k308
			// 
			this.k308.BackColor = System.Drawing.SystemColors.InfoText;
			this.k308.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k308.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k308.Location = new System.Drawing.Point(423, 107);
			this.k308.Name = "k308";
			this.k308.Size = new System.Drawing.Size(54, 44);
			this.k308.TabIndex = 19;
			this.k308.Text = "K";
			this.k308.Click += new System.EventHandler(this.key_Click);
			// 
			// k307
			// 
			this.k307.BackColor = System.Drawing.SystemColors.InfoText;
			this.k307.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k307.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k307.Location = new System.Drawing.Point(370, 107);
			this.k307.Name = "k307";
			this.k307.Size = new System.Drawing.Size(54, 44);
			this.k307.TabIndex = 18;
			this.k307.Text = "J";
			this.k307.Click += new System.EventHandler(this.key_Click);
			// 
			// k306
			// 
			this.k306.BackColor = System.Drawing.SystemColors.InfoText;
			this.k306.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k306.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k306.Location = new System.Drawing.Point(317, 107);
			this.k306.Name = "k306";
			this.k306.Size = new System.Drawing.Size(54, 44);
			this.k306.TabIndex = 17;
			this.k306.Text = "H";
			this.k306.Click += new System.EventHandler(this.key_Click);
			// 
			// k305
			// 
			this.k305.BackColor = System.Drawing.SystemColors.InfoText;
			this.k305.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k305.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k305.Location = new System.Drawing.Point(264, 107);
			this.k305.Name = "k305";
			this.k305.Size = new System.Drawing.Size(54, 44);
			this.k305.TabIndex = 16;
			this.k305.Text = "G";
			this.k305.Click += new System.EventHandler(this.key_Click);
			// 
			// k304
			// 
			this.k304.BackColor = System.Drawing.SystemColors.InfoText;
			this.k304.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k304.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k304.Location = new System.Drawing.Point(211, 107);
			this.k304.Name = "k304";
			this.k304.Size = new System.Drawing.Size(54, 44);
			this.k304.TabIndex = 15;
			this.k304.Text = "F";
			this.k304.Click += new System.EventHandler(this.key_Click);
			// 
			// k303
			// 
			this.k303.BackColor = System.Drawing.SystemColors.InfoText;
			this.k303.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k303.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k303.Location = new System.Drawing.Point(158, 107);
			this.k303.Name = "k303";
			this.k303.Size = new System.Drawing.Size(54, 44);
			this.k303.TabIndex = 14;
			this.k303.Text = "D";
			this.k303.Click += new System.EventHandler(this.key_Click);
			// 
			// k302
			// 
			this.k302.BackColor = System.Drawing.SystemColors.InfoText;
			this.k302.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k302.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k302.Location = new System.Drawing.Point(105, 107);
			this.k302.Name = "k302";
			this.k302.Size = new System.Drawing.Size(54, 44);
			this.k302.TabIndex = 13;
			this.k302.Text = "S";
			this.k302.Click += new System.EventHandler(this.key_Click);
			// 
			// k301
			// 
			this.k301.BackColor = System.Drawing.SystemColors.InfoText;
			this.k301.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k301.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k301.Location = new System.Drawing.Point(52, 107);
			this.k301.Name = "k301";
			this.k301.Size = new System.Drawing.Size(54, 44);
			this.k301.TabIndex = 12;
			this.k301.Text = "A";
			this.k301.Click += new System.EventHandler(this.key_Click);
			// 
			// k408
			// 
			this.k408.BackColor = System.Drawing.SystemColors.InfoText;
			this.k408.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k408.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k408.Location = new System.Drawing.Point(425, 158);
			this.k408.Name = "k408";
			this.k408.Size = new System.Drawing.Size(54, 44);
			this.k408.TabIndex = 31;
			this.k408.Text = "M";
			this.k408.Click += new System.EventHandler(this.key_Click);
			// 
			// k407
			// 
			this.k407.BackColor = System.Drawing.SystemColors.InfoText;
			this.k407.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k407.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k407.Location = new System.Drawing.Point(372, 158);
			this.k407.Name = "k407";
			this.k407.Size = new System.Drawing.Size(54, 44);
			this.k407.TabIndex = 30;
			this.k407.Text = "N";
			this.k407.Click += new System.EventHandler(this.key_Click);
			// 
			// k406
			// 
			this.k406.BackColor = System.Drawing.SystemColors.InfoText;
			this.k406.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k406.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k406.Location = new System.Drawing.Point(319, 158);
			this.k406.Name = "k406";
			this.k406.Size = new System.Drawing.Size(54, 44);
			this.k406.TabIndex = 29;
			this.k406.Text = "B";
			this.k406.Click += new System.EventHandler(this.key_Click);
			// 
			// k405
			// 
			this.k405.BackColor = System.Drawing.SystemColors.InfoText;
			this.k405.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k405.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k405.Location = new System.Drawing.Point(266, 158);
			this.k405.Name = "k405";
			this.k405.Size = new System.Drawing.Size(54, 44);
			this.k405.TabIndex = 28;
			this.k405.Text = "V";
			this.k405.Click += new System.EventHandler(this.key_Click);
			// 
			// k404
			// 
			this.k404.BackColor = System.Drawing.SystemColors.InfoText;
			this.k404.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k404.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k404.Location = new System.Drawing.Point(213, 158);
			this.k404.Name = "k404";
			this.k404.Size = new System.Drawing.Size(54, 44);
			this.k404.TabIndex = 27;
			this.k404.Text = "C";
			this.k404.Click += new System.EventHandler(this.key_Click);
			// 
			// k403
			// 
			this.k403.BackColor = System.Drawing.SystemColors.InfoText;
			this.k403.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k403.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k403.Location = new System.Drawing.Point(160, 158);
			this.k403.Name = "k403";
			this.k403.Size = new System.Drawing.Size(54, 44);
			this.k403.TabIndex = 26;
			this.k403.Text = "X";
			this.k403.Click += new System.EventHandler(this.key_Click);
			// 
			// k402
			// 
			this.k402.BackColor = System.Drawing.SystemColors.InfoText;
			this.k402.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k402.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k402.Location = new System.Drawing.Point(107, 158);
			this.k402.Name = "k402";
			this.k402.Size = new System.Drawing.Size(54, 44);
			this.k402.TabIndex = 25;
			this.k402.Text = "Z";
			this.k402.Click += new System.EventHandler(this.key_Click);
			// 
			// KeySelectionButton
			// 
			this.KeySelectionButton.BackColor = System.Drawing.SystemColors.InfoText;
			this.KeySelectionButton.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.KeySelectionButton.Location = new System.Drawing.Point(1, 54);
			this.KeySelectionButton.Name = "KeySelectionButton";
			this.KeySelectionButton.Size = new System.Drawing.Size(50, 44);
			this.KeySelectionButton.TabIndex = 34;
			this.KeySelectionButton.Text = "ÄßÇ";
			this.KeySelectionButton.Click += new System.EventHandler(this.KeySelectionButton_Click);
			// 
			// kSpace
			// 
			this.kSpace.BackColor = System.Drawing.SystemColors.InfoText;
			this.kSpace.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.kSpace.Location = new System.Drawing.Point(189, 210);
			this.kSpace.Name = "kSpace";
			this.kSpace.Size = new System.Drawing.Size(260, 44);
			this.kSpace.TabIndex = 36;
			this.kSpace.Text = " ";
			this.kSpace.Click += new System.EventHandler(this.key_Click);
			// 
			// k110
			// 
			this.k110.BackColor = System.Drawing.SystemColors.InfoText;
			this.k110.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k110.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k110.Location = new System.Drawing.Point(518, 3);
			this.k110.Name = "k110";
			this.k110.Size = new System.Drawing.Size(54, 44);
			this.k110.TabIndex = 46;
			this.k110.Text = "0";
			this.k110.Click += new System.EventHandler(this.key_Click);
			// 
			// k109
			// 
			this.k109.BackColor = System.Drawing.SystemColors.InfoText;
			this.k109.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k109.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k109.Location = new System.Drawing.Point(465, 3);
			this.k109.Name = "k109";
			this.k109.Size = new System.Drawing.Size(54, 44);
			this.k109.TabIndex = 45;
			this.k109.Text = "9";
			this.k109.Click += new System.EventHandler(this.key_Click);
			// 
			// k108
			// 
			this.k108.BackColor = System.Drawing.SystemColors.InfoText;
			this.k108.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k108.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k108.Location = new System.Drawing.Point(412, 3);
			this.k108.Name = "k108";
			this.k108.Size = new System.Drawing.Size(54, 44);
			this.k108.TabIndex = 44;
			this.k108.Text = "8";
			this.k108.Click += new System.EventHandler(this.key_Click);
			// 
			// k107
			// 
			this.k107.BackColor = System.Drawing.SystemColors.InfoText;
			this.k107.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k107.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k107.Location = new System.Drawing.Point(359, 3);
			this.k107.Name = "k107";
			this.k107.Size = new System.Drawing.Size(54, 44);
			this.k107.TabIndex = 43;
			this.k107.Text = "7";
			this.k107.Click += new System.EventHandler(this.key_Click);
			// 
			// k106
			// 
			this.k106.BackColor = System.Drawing.SystemColors.InfoText;
			this.k106.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k106.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k106.Location = new System.Drawing.Point(306, 3);
			this.k106.Name = "k106";
			this.k106.Size = new System.Drawing.Size(54, 44);
			this.k106.TabIndex = 42;
			this.k106.Text = "6";
			this.k106.Click += new System.EventHandler(this.key_Click);
			// 
			// k105
			// 
			this.k105.BackColor = System.Drawing.SystemColors.InfoText;
			this.k105.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k105.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k105.Location = new System.Drawing.Point(253, 3);
			this.k105.Name = "k105";
			this.k105.Size = new System.Drawing.Size(54, 44);
			this.k105.TabIndex = 41;
			this.k105.Text = "5";
			this.k105.Click += new System.EventHandler(this.key_Click);
			// 
			// k104
			// 
			this.k104.BackColor = System.Drawing.SystemColors.InfoText;
			this.k104.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k104.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k104.Location = new System.Drawing.Point(200, 3);
			this.k104.Name = "k104";
			this.k104.Size = new System.Drawing.Size(54, 44);
			this.k104.TabIndex = 40;
			this.k104.Text = "4";
			this.k104.Click += new System.EventHandler(this.key_Click);
			// 
			// k103
			// 
			this.k103.BackColor = System.Drawing.SystemColors.InfoText;
			this.k103.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k103.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k103.Location = new System.Drawing.Point(147, 3);
			this.k103.Name = "k103";
			this.k103.Size = new System.Drawing.Size(54, 44);
			this.k103.TabIndex = 39;
			this.k103.Text = "3";
			this.k103.Click += new System.EventHandler(this.key_Click);
			// 
			// k102
			// 
			this.k102.BackColor = System.Drawing.SystemColors.InfoText;
			this.k102.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k102.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k102.Location = new System.Drawing.Point(94, 3);
			this.k102.Name = "k102";
			this.k102.Size = new System.Drawing.Size(54, 44);
			this.k102.TabIndex = 38;
			this.k102.Text = "2";
			this.k102.Click += new System.EventHandler(this.key_Click);
			// 
			// k101
			// 
			this.k101.BackColor = System.Drawing.SystemColors.InfoText;
			this.k101.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k101.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k101.Location = new System.Drawing.Point(41, 3);
			this.k101.Name = "k101";
			this.k101.Size = new System.Drawing.Size(54, 44);
			this.k101.TabIndex = 37;
			this.k101.Text = "1";
			this.k101.Click += new System.EventHandler(this.key_Click);
			// 
			// MoveLeftButton
			// 
			this.MoveLeftButton.BackColor = System.Drawing.SystemColors.InfoText;
			this.MoveLeftButton.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.MoveLeftButton.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.MoveLeftButton.Location = new System.Drawing.Point(460, 210);
			this.MoveLeftButton.Name = "MoveLeftButton";
			this.MoveLeftButton.Size = new System.Drawing.Size(54, 44);
			this.MoveLeftButton.TabIndex = 48;
			this.MoveLeftButton.Tag = "";
			this.MoveLeftButton.Text = "<-";
			this.MoveLeftButton.Click += new System.EventHandler(this.key_Click);
			// 
			// MoveRightButton
			// 
			this.MoveRightButton.BackColor = System.Drawing.SystemColors.InfoText;
			this.MoveRightButton.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.MoveRightButton.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.MoveRightButton.Location = new System.Drawing.Point(513, 210);
			this.MoveRightButton.Name = "MoveRightButton";
			this.MoveRightButton.Size = new System.Drawing.Size(54, 44);
			this.MoveRightButton.TabIndex = 49;
			this.MoveRightButton.Tag = "";
			this.MoveRightButton.Text = "->";
			this.MoveRightButton.Click += new System.EventHandler(this.key_Click);
			// 
			// Caps
			// 
			this.Caps.BackColor = System.Drawing.SystemColors.ControlLight;
			this.Caps.Image = ((System.Drawing.Image)(resources.GetObject("Caps.Image")));
			this.Caps.Location = new System.Drawing.Point(3, 158);
			this.Caps.Name = "Caps";
			this.Caps.Size = new System.Drawing.Size(50, 44);
			this.Caps.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.Caps.Visible = false;
			this.Caps.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseDown);
			this.Caps.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Caps_MouseUp);
			// 
			// CapsOff
			// 
			this.CapsOff.BackColor = System.Drawing.SystemColors.ControlLight;
			this.CapsOff.Image = ((System.Drawing.Image)(resources.GetObject("CapsOff.Image")));
			this.CapsOff.Location = new System.Drawing.Point(2, 159);
			this.CapsOff.Name = "CapsOff";
			this.CapsOff.Size = new System.Drawing.Size(50, 44);
			this.CapsOff.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.CapsOff.Visible = false;
			this.CapsOff.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseDown);
			this.CapsOff.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CapsOff_MouseUp);
			// 
			// CarrigeReturn
			// 
			this.CarrigeReturn.BackColor = System.Drawing.SystemColors.ControlLight;
			this.CarrigeReturn.Image = ((System.Drawing.Image)(resources.GetObject("CarrigeReturn.Image")));
			this.CarrigeReturn.Location = new System.Drawing.Point(586, 159);
			this.CarrigeReturn.Name = "CarrigeReturn";
			this.CarrigeReturn.Size = new System.Drawing.Size(48, 92);
			this.CarrigeReturn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.CarrigeReturn.Tag = "";
			this.CarrigeReturn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseDown);
			this.CarrigeReturn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CarrigeReturn_MouseUp);
			// 
			// k409
			// 
			this.k409.BackColor = System.Drawing.SystemColors.InfoText;
			this.k409.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k409.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k409.Location = new System.Drawing.Point(478, 158);
			this.k409.Name = "k409";
			this.k409.Size = new System.Drawing.Size(54, 44);
			this.k409.TabIndex = 55;
			this.k409.Text = ",";
			this.k409.Click += new System.EventHandler(this.key_Click);
			// 
			// k410
			// 
			this.k410.BackColor = System.Drawing.SystemColors.InfoText;
			this.k410.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k410.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k410.Location = new System.Drawing.Point(531, 158);
			this.k410.Name = "k410";
			this.k410.Size = new System.Drawing.Size(54, 44);
			this.k410.TabIndex = 56;
			this.k410.Text = ".";
			this.k410.Click += new System.EventHandler(this.key_Click);
			// 
			// BackSpace
			// 
			this.BackSpace.BackColor = System.Drawing.SystemColors.ControlLight;
			this.BackSpace.Image = ((System.Drawing.Image)(resources.GetObject("BackSpace.Image")));
			this.BackSpace.Location = new System.Drawing.Point(574, 3);
			this.BackSpace.Name = "BackSpace";
			this.BackSpace.Size = new System.Drawing.Size(63, 44);
			this.BackSpace.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.BackSpace.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseDown);
			this.BackSpace.MouseUp += new System.Windows.Forms.MouseEventHandler(this.BackSpace_MouseUp);
			// 
			// k100
			// 
			this.k100.BackColor = System.Drawing.SystemColors.InfoText;
			this.k100.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k100.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k100.Location = new System.Drawing.Point(1, 3);
			this.k100.Name = "k100";
			this.k100.Size = new System.Drawing.Size(40, 44);
			this.k100.TabIndex = 59;
			this.k100.Text = "%";
			this.k100.Click += new System.EventHandler(this.key_Click);
			// 
			// k401
			// 
			this.k401.BackColor = System.Drawing.SystemColors.InfoText;
			this.k401.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k401.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k401.Location = new System.Drawing.Point(54, 158);
			this.k401.Name = "k401";
			this.k401.Size = new System.Drawing.Size(54, 44);
			this.k401.TabIndex = 60;
			this.k401.Text = "-";
			this.k401.Click += new System.EventHandler(this.key_Click);
			// 
			// k501
			// 
			this.k501.BackColor = System.Drawing.SystemColors.InfoText;
			this.k501.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k501.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k501.Location = new System.Drawing.Point(2, 210);
			this.k501.Name = "k501";
			this.k501.Size = new System.Drawing.Size(61, 44);
			this.k501.TabIndex = 61;
			this.k501.Text = "+";
			this.k501.Click += new System.EventHandler(this.key_Click);
			// 
			// k502
			// 
			this.k502.BackColor = System.Drawing.SystemColors.InfoText;
			this.k502.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k502.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k502.Location = new System.Drawing.Point(71, 210);
			this.k502.Name = "k502";
			this.k502.Size = new System.Drawing.Size(54, 44);
			this.k502.TabIndex = 62;
			this.k502.Text = "(";
			this.k502.Click += new System.EventHandler(this.key_Click);
			// 
			// k503
			// 
			this.k503.BackColor = System.Drawing.SystemColors.InfoText;
			this.k503.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k503.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k503.Location = new System.Drawing.Point(124, 210);
			this.k503.Name = "k503";
			this.k503.Size = new System.Drawing.Size(54, 44);
			this.k503.TabIndex = 63;
			this.k503.Text = ")";
			this.k503.Click += new System.EventHandler(this.key_Click);
			// 
			// k211
			// 
			this.k211.BackColor = System.Drawing.SystemColors.InfoText;
			this.k211.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k211.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k211.Location = new System.Drawing.Point(582, 54);
			this.k211.Name = "k211";
			this.k211.Size = new System.Drawing.Size(54, 44);
			this.k211.TabIndex = 68;
			this.k211.Text = "Å";
			this.k211.Click += new System.EventHandler(this.key_Click);
			// 
			// k310
			// 
			this.k310.BackColor = System.Drawing.SystemColors.InfoText;
			this.k310.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k310.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k310.Location = new System.Drawing.Point(529, 107);
			this.k310.Name = "k310";
			this.k310.Size = new System.Drawing.Size(54, 44);
			this.k310.TabIndex = 69;
			this.k310.Text = "Ö";
			this.k310.Click += new System.EventHandler(this.key_Click);
			// 
			// k311
			// 
			this.k311.BackColor = System.Drawing.SystemColors.InfoText;
			this.k311.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular);
			this.k311.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.k311.Location = new System.Drawing.Point(582, 107);
			this.k311.Name = "k311";
			this.k311.Size = new System.Drawing.Size(54, 44);
			this.k311.TabIndex = 70;
			this.k311.Text = "Ä";
			this.k311.Click += new System.EventHandler(this.key_Click);
			// 
			// ShiftLockOff
			// 
			this.ShiftLockOff.BackColor = System.Drawing.SystemColors.ControlLight;
			this.ShiftLockOff.Image = ((System.Drawing.Image)(resources.GetObject("ShiftLockOff.Image")));
			this.ShiftLockOff.Location = new System.Drawing.Point(1, 107);
			this.ShiftLockOff.Name = "ShiftLockOff";
			this.ShiftLockOff.Size = new System.Drawing.Size(50, 44);
			this.ShiftLockOff.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.ShiftLockOff.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseDown);
			this.ShiftLockOff.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ShiftLockOff_MouseUp);
			// 
			// ShiftLockOn
			// 
			this.ShiftLockOn.BackColor = System.Drawing.SystemColors.ControlLight;
			this.ShiftLockOn.Image = ((System.Drawing.Image)(resources.GetObject("ShiftLockOn.Image")));
			this.ShiftLockOn.Location = new System.Drawing.Point(0, 107);
			this.ShiftLockOn.Name = "ShiftLockOn";
			this.ShiftLockOn.Size = new System.Drawing.Size(50, 44);
			this.ShiftLockOn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.ShiftLockOn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseDown);
			this.ShiftLockOn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ShiftLockOn_MouseUp);
			// 
			// VirtualKeyboard
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.ShiftLockOn);
			this.Controls.Add(this.ShiftLockOff);
			this.Controls.Add(this.k311);
			this.Controls.Add(this.k310);
			this.Controls.Add(this.k211);
			this.Controls.Add(this.k503);
			this.Controls.Add(this.k502);
			this.Controls.Add(this.k501);
			this.Controls.Add(this.k401);
			this.Controls.Add(this.k100);
			this.Controls.Add(this.BackSpace);
			this.Controls.Add(this.k410);
			this.Controls.Add(this.k409);
			this.Controls.Add(this.CarrigeReturn);
			this.Controls.Add(this.CapsOff);
			this.Controls.Add(this.Caps);
			this.Controls.Add(this.MoveRightButton);
			this.Controls.Add(this.MoveLeftButton);
			this.Controls.Add(this.k110);
			this.Controls.Add(this.k109);
			this.Controls.Add(this.k108);
			this.Controls.Add(this.k107);
			this.Controls.Add(this.k106);
			this.Controls.Add(this.k105);
			this.Controls.Add(this.k104);
			this.Controls.Add(this.k103);
			this.Controls.Add(this.k102);
			this.Controls.Add(this.k101);
			this.Controls.Add(this.kSpace);
			this.Controls.Add(this.KeySelectionButton);
			this.Controls.Add(this.k408);
			this.Controls.Add(this.k407);
			this.Controls.Add(this.k406);
			this.Controls.Add(this.k405);
			this.Controls.Add(this.k404);
			this.Controls.Add(this.k403);
			this.Controls.Add(this.k402);
			this.Controls.Add(this.k309);
			this.Controls.Add(this.k308);
			this.Controls.Add(this.k307);
			this.Controls.Add(this.k306);
			this.Controls.Add(this.k305);
			this.Controls.Add(this.k304);
			this.Controls.Add(this.k303);
			this.Controls.Add(this.k302);
			this.Controls.Add(this.k301);
			this.Controls.Add(this.k210);
			this.Controls.Add(this.k209);
			this.Controls.Add(this.k208);
			this.Controls.Add(this.k207);
			this.Controls.Add(this.k206);
			this.Controls.Add(this.k205);
			this.Controls.Add(this.k204);
			this.Controls.Add(this.k203);
			this.Controls.Add(this.k202);
			this.Controls.Add(this.k201);
			this.Name = "VirtualKeyboard";
			this.Size = new System.Drawing.Size(637, 254);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Button k201;
		private System.Windows.Forms.Button k202;
		private System.Windows.Forms.Button k203;
		private System.Windows.Forms.Button k204;
		private System.Windows.Forms.Button k205;
		private System.Windows.Forms.Button k206;
		private System.Windows.Forms.Button k207;
		private System.Windows.Forms.Button k210;
		private System.Windows.Forms.Button k209;
		private System.Windows.Forms.Button k208;
		private System.Windows.Forms.Button k309;
		private System.Windows.Forms.Button k308;
		private System.Windows.Forms.Button k307;
		private System.Windows.Forms.Button k306;
		private System.Windows.Forms.Button k305;
		private System.Windows.Forms.Button k304;
		private System.Windows.Forms.Button k303;
		private System.Windows.Forms.Button k302;
		private System.Windows.Forms.Button k301;
		private System.Windows.Forms.Button k408;
		private System.Windows.Forms.Button k407;
		private System.Windows.Forms.Button k406;
		private System.Windows.Forms.Button k405;
		private System.Windows.Forms.Button k404;
		private System.Windows.Forms.Button k403;
		private System.Windows.Forms.Button k402;
		private System.Windows.Forms.Button KeySelectionButton;
		private System.Windows.Forms.Button kSpace;
		private System.Windows.Forms.Button k110;
		private System.Windows.Forms.Button k109;
		private System.Windows.Forms.Button k108;
		private System.Windows.Forms.Button k107;
		private System.Windows.Forms.Button k106;
		private System.Windows.Forms.Button k105;
		private System.Windows.Forms.Button k104;
		private System.Windows.Forms.Button k103;
		private System.Windows.Forms.Button k102;
		private System.Windows.Forms.Button k101;
		private System.Windows.Forms.Button MoveLeftButton;
		private System.Windows.Forms.Button MoveRightButton;
		private System.Windows.Forms.PictureBox Caps;
		private System.Windows.Forms.PictureBox CapsOff;
		private System.Windows.Forms.PictureBox CarrigeReturn;
		private System.Windows.Forms.Button k409;
		private System.Windows.Forms.Button k410;
		private System.Windows.Forms.PictureBox BackSpace;
		private System.Windows.Forms.Button k100;
		private System.Windows.Forms.Button k401;
		private System.Windows.Forms.Button k501;
		private System.Windows.Forms.Button k502;
		private System.Windows.Forms.Button k503;
		private System.Windows.Forms.Button k211;
		private System.Windows.Forms.Button k310;
		private System.Windows.Forms.Button k311;
		private System.Windows.Forms.PictureBox ShiftLockOff;
		private System.Windows.Forms.PictureBox ShiftLockOn;
	}
}
