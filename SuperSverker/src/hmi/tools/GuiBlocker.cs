/*
 * Shows a modal waiting image through one static GenericToolsForm holder. ShowBlocker blocks its
 * caller in ShowDialog until the form closes, then disposes the holder and clears it; while one is
 * open, further calls return at once. CloseBlocker uses Invoke when called off the form's thread
 * and ignores ObjectDisposedException if the form is already gone.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SuperSverker.hmi.tools
{
    public class GuiBlocker : UserControl
    {
		static private GenericToolsForm<GuiBlocker> m_Instance;
		public Action CloseAction;
		private IContainer components;
		private PictureBox pictureBox1;
		
		static GuiBlocker() { 

		}

        private GuiBlocker()
            : base()
        {
			// A public field; CloseBlocker calls whatever delegate it holds.
			CloseAction = Close;
            InitializeComponent();
        }

		public static void ShowBlocker()
		{
			ShowBlocker(null);
		}

		public static void ShowBlocker(Action action)
		{
			if (m_Instance == null)
			{
				m_Instance = new GenericToolsForm<GuiBlocker>(new GuiBlocker());
				if (action != null)
				{
					m_Instance.FormAction = action;
				}
				// Returns only after Close, so the dispose and the reset below run once the form
				// is closed.
				m_Instance.ShowDialog();
				m_Instance.Dispose();
				m_Instance = null;
			}
		}

		public static void CloseBlocker()
		{
			try
			{
				if (m_Instance != null)
				{
					if (m_Instance.InvokeRequired)
					{
						m_Instance.Invoke(m_Instance.Child.CloseAction);
					}
					else
					{
						m_Instance.Child.CloseAction();
					}
				}

			}
			catch (ObjectDisposedException)
			{
			}
		}

		private void Close()
		{
			if (m_Instance != null)
			{
				m_Instance.Close();
			}
		}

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
			this.pictureBox1 = new PictureBox();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Location = new Point(0, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new Size(64, 64);
			this.pictureBox1.Image = ImageContainer.ImageFactory.GetImage("Wait_64x64.bmp");
			// 
			// GuiBlocker
			// 
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.BackColor = Color.Purple;
			this.Controls.Add(this.pictureBox1);
			this.Name = "GuiBlocker";
			this.Size = new Size(64, 64);
			this.ResumeLayout(false);
		}

    }
}
