namespace SuperSverker.hmi.tools.Diagram
{
    partial class Form_RefGraph
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.graphType = new System.Windows.Forms.ComboBox();
            this.lbx_Curves = new System.Windows.Forms.ListBox();
            this.panel_input = new System.Windows.Forms.Panel();
            this.panel_preview = new System.Windows.Forms.Panel();
            this.btn_Delete = new SuperSverker.hmi.controls.buttons.DisableConfirmationButton();
            this.btn_ok = new SuperSverker.hmi.controls.buttons.Confirmation.Confirm_110x50();
            this.btn_cancel = new SuperSverker.hmi.controls.buttons.Confirmation.Close_110x50();
            this.btn_add = new SuperSverker.hmi.controls.buttons.DisableConfirmationButton();
            this.SuspendLayout();
            // 
            // graphType
            // 
            this.graphType.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.graphType.Location = new System.Drawing.Point(18, 10);
            this.graphType.Name = "graphType";
            this.graphType.Size = new System.Drawing.Size(273, 29);
            this.graphType.TabIndex = 0;
            // 
            // lbx_Curves
            // 
            this.lbx_Curves.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.lbx_Curves.Location = new System.Drawing.Point(18, 285);
            this.lbx_Curves.Name = "lbx_Curves";
            this.lbx_Curves.Size = new System.Drawing.Size(599, 94);
            this.lbx_Curves.TabIndex = 6;
            this.lbx_Curves.SelectedIndexChanged += new System.EventHandler(this.lbx_Curves_SelectedIndexChanged);
            // 
            // panel_input
            // 
            this.panel_input.Location = new System.Drawing.Point(18, 45);
            this.panel_input.Name = "panel_input";
            this.panel_input.Size = new System.Drawing.Size(273, 234);
            // 
            // panel_preview
            // 
            this.panel_preview.Location = new System.Drawing.Point(297, 10);
            this.panel_preview.Name = "panel_preview";
            this.panel_preview.Size = new System.Drawing.Size(320, 269);
            // 
            // btn_Delete
            // 
            this.btn_Delete.Location = new System.Drawing.Point(230, 385);
            this.btn_Delete.Name = "btn_Delete";
            this.btn_Delete.Size = new System.Drawing.Size(110, 50);
            this.btn_Delete.TabIndex = 8;
            this.btn_Delete.Click += new System.EventHandler(this.Delete_Click);
            // 
            // btn_ok
            // 
            this.btn_ok.Location = new System.Drawing.Point(507, 385);
            this.btn_ok.Name = "btn_ok";
            this.btn_ok.Size = new System.Drawing.Size(110, 50);
            this.btn_ok.TabIndex = 7;
            this.btn_ok.Click += new System.EventHandler(this.btn_ok_Click);
            // 
            // btn_cancel
            // 
            this.btn_cancel.IsBorderActive = false;
            this.btn_cancel.Location = new System.Drawing.Point(18, 385);
            this.btn_cancel.Name = "btn_cancel";
            this.btn_cancel.Size = new System.Drawing.Size(110, 50);
            this.btn_cancel.TabIndex = 9;
            this.btn_cancel.Click += new System.EventHandler(this.btn_cancel_click);
            // 
            // btn_add
            // 
            this.btn_add.Location = new System.Drawing.Point(346, 385);
            this.btn_add.Name = "btn_add";
            this.btn_add.Size = new System.Drawing.Size(50, 50);
            this.btn_add.TabIndex = 12;
            this.btn_add.Click += new System.EventHandler(this.btn_add_Click);
            // 
            // Form_RefGraph
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.ControlBox = false;
            this.Controls.Add(this.btn_add);
            this.Controls.Add(this.btn_cancel);
            this.Controls.Add(this.btn_Delete);
            this.Controls.Add(this.btn_ok);
            this.Controls.Add(this.panel_preview);
            this.Controls.Add(this.panel_input);
            this.Controls.Add(this.lbx_Curves);
            this.Controls.Add(this.graphType);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Form_RefGraph";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Form_RefGraph";
            this.TopMost = true;
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.ComboBox graphType;
        private System.Windows.Forms.ListBox lbx_Curves;
        private System.Windows.Forms.Panel panel_input;
        private System.Windows.Forms.Panel panel_preview;
        private SuperSverker.hmi.controls.buttons.Confirmation.Confirm_110x50 btn_ok;
        private SuperSverker.hmi.controls.buttons.DisableConfirmationButton btn_Delete;
        private SuperSverker.hmi.controls.buttons.Confirmation.Close_110x50 btn_cancel;
        private SuperSverker.hmi.controls.buttons.DisableConfirmationButton btn_add;
    }
}
