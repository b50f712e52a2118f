using System.Windows.Forms;
using System.ComponentModel;

namespace GardeRix
{
    /// <summary>
    /// Empty designer control. Disposing it also disposes its component container.
    /// </summary>
    public class UserControl1 : System.Windows.Forms.UserControl
    {	// UserControl overrides dispose to clean up the component list.
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The container is created in InitializeComponent, so it is set once the
                // constructor has run.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Dpi;
        }
        #endregion
        #region Private Data Member
        private IContainer components;
        #endregion

        public UserControl1()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }
    }
}
