/*
 * Provides a row control with labels for a module name, an instance number shown with a "#"
 * prefix, an application name and a status word. Each property setter checks InvokeRequired; on a
 * non-UI thread it marshals the write through a delegate bound in the constructor, otherwise it
 * writes the label directly. STATUS accepts only the keys of a fixed table, ignoring case, and
 * takes both the text and the colour from the matching entry.
 */
namespace Initialization
{ 
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;


    /// <summary>
    /// This class contains the handles for the enumeration/initialization labels
    /// </summary>
    public partial class SubmodulePanel : UserControl
    {
        
        /// <summary>
        /// Keys are upper-case because the lookup compares them against value.ToUpper(). For
        /// example, "passed" shows "PASSED" in dark green, while unknown text leaves the label
        /// unchanged.
        /// </summary>
        private Dictionary<string, Color> statusColor = new Dictionary<string,Color>();
       
        public SubmodulePanel()
        {
            InitializeComponent();
            statusColor.Add("QUERY", Color.Gray);
            statusColor.Add("PASSED", Color.FromArgb(0,96,0));
            statusColor.Add("FAILED", Color.Red);
            um += new UpdateModule(UpdateModuleText);
            ui += new UpdateInstance(UpdateInstanceText);
            us += new UpdateStatus(UpdateStatusText);
            uapp += new UpdateApplication(UpdateApplicationText);
            // The status label starts hidden, so setting STATUS changes its text and colour but
            // not its visibility.
            label_status.Hide();
        }

        #region delegates definition

        private delegate void UpdateApplication(String text);
        private delegate void UpdateInstance(String text);
        private delegate void UpdateModule(String text);
        private delegate void UpdateStatus(String text);

        private UpdateModule um;
        private UpdateInstance ui;
        private UpdateStatus us;
        private UpdateApplication uapp;

        #endregion

        #region private handlers

        private void UpdateModuleText(String text)
        {
            label_module.Text = text;
        }

        private void UpdateInstanceText(String text)
        {
            label_dip.Text = text;
        }

        private void UpdateApplicationText(String text)
        {
            label_app.Text = text;
        }

        private void UpdateStatusText(String text)
        {
            foreach (KeyValuePair<string, Color> entry in statusColor)
            {
                if (entry.Key.Equals(text.ToUpper()))
                {
                    label_status.Text = entry.Key;
                    label_status.ForeColor = entry.Value;
                }
            }
        }
        #endregion
       

        #region Public property definitions

        /// <summary>
        /// Update the MODULE label 
        /// </summary>
        public String MODULE
        {
            set
            {
                if (label_module.InvokeRequired)
                {
                    // Invoke is synchronous and blocks the caller until the UI thread has run the
                    // delegate. The return then stops the label from being touched a second time
                    // from the wrong thread.
                    this.Invoke(um, new object[]{value});
                    return;
                }
                label_module.Text = value;
            }
            get
            {
                return label_module.Text;
            }
        }

        /// <summary>
        /// Update the INSTANCE label
        /// </summary>
        public String INSTANCE
        {
            set
            {
                if (label_dip.InvokeRequired)
                {
                    // The "#" is added before marshalling because UpdateInstanceText writes its
                    // text as given.
                    this.Invoke(ui, new object[] { "#" + value});
                    return;
                }
                label_dip.Text = "#" + value;
            }
            get
            {
                // Drops the first character, which is expected to be "#". The designer default
                // "..." would return "..", and empty text throws ArgumentOutOfRangeException.
                return label_dip.Text.Substring(1);
            }
        }

        /// <summary>
        /// Update the APPLICATION label
        /// </summary>
        public String APPLICATION
        {
            set
            {
                if (label_app.InvokeRequired)
                {
                    this.Invoke(uapp, new object[] { value});
                    return;
                }
                label_app.Text = value;
            }
            get
            {
                return label_app.Text;
            }
        }

        /// <summary>
        /// Update the STATUS label
        /// </summary>
        public String STATUS
        {
            set
            {
                if (label_status.InvokeRequired)
                {
                    // UpdateStatusText repeats the same table lookup on the UI thread. A null
                    // value throws at ToUpper on either path.
                    this.Invoke(us, new object[] { value});
                    return;
                }
                foreach (KeyValuePair<string, Color> entry in statusColor)
                {
                    if (entry.Key.Equals(value.ToUpper()))
                    {
                        label_status.Text = entry.Key;
                        label_status.ForeColor = entry.Value;
                    }
                }
                
            }
            get
            {
                return label_status.Text;
            }
        }
        #endregion
    }
}
