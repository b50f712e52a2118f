/*
 * Borderless form that hosts a given UserControl with a 1 px margin and shows it modally, centered
 * on the primary screen's working area.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GardeRix.hmi
{
	public class UCForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
       
        private System.Windows.Forms.MainMenu mainMenu1;

        public static DialogResult ModalDialog(UserControl uc)
        {
            
            UCForm frm = new UCForm(uc);
            // Centers using half sizes: a 202 x 102 form on an 800 x 600 working area is placed at
            // (299, 249).
            frm.Location = new Point(Screen.PrimaryScreen.WorkingArea.Width / 2 - frm.Width / 2, Screen.PrimaryScreen.WorkingArea.Height / 2 - frm.Height / 2);
            frm.ShowDialog();
            return frm.DialogResult;
        }

        public UserControl Child { get; private set; }

		/// <summary>
		/// After InitializeComponent, the form is sized 2 px larger than the child, replacing the
		/// designer ClientSize, and the child is moved 1 px right and down so the margin is even on
		/// every side.
		/// </summary>
		public UCForm(System.Windows.Forms.UserControl uc)
		{
            Child = uc;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            this.Controls.Add(uc);

            this.Size = new Size(Child.Width + 2, Child.Height + 2);

            uc.Location = new Point(uc.Location.X + 1, uc.Location.Y + 1);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.SuspendLayout();
            // 
            // UCForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(176, 118);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UCForm";
            this.ResumeLayout(false);

        }
		#endregion


	}
}
