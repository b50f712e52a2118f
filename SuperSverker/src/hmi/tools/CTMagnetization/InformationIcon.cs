/*
 * Shows an image in a small borderless modal form on a thread of its own, and removes it when the
 * chosen key is pressed or Close is called. The constructor starts the thread at once; threadProc
 * creates ExitEvent, builds and shows the form, and ShowDialog blocks that thread until the form
 * closes. Both the key handler and Close close the form, set ExitEvent and clear iconForm, so once
 * the form is gone the thread's final wait returns and the thread ends.
 */
using SuperSverker.hmi.controls;
using System;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;

namespace SuperSverker.hmi.tools.CTMagnetization
{
    class InformationIcon
    {

        private Form iconForm;
        private Point position;
        private string imageName;
        private ManualResetEvent ExitEvent;
        private Thread thread;
        Keys closingKey;
        public InformationIcon(string name, Point Position, Keys ClosingKey)
        {
            position = Position;
            imageName = name;
            closingKey = ClosingKey;
            thread = new Thread(threadProc);
            thread.Start();
        }

        public void threadProc()
        {
            ExitEvent = new ManualResetEvent(false);
            ExitEvent.Reset();
            CreateIcon(imageName);
            ExitEvent.WaitOne();
        }


        public void Close()
        {
            // Does nothing while iconForm is null, which is the case before the icon thread has
            // created the form and after the closing key has already closed it.
            if (iconForm != null)
            {
                iconForm.InvokeIfRequired(e =>
                {
                    iconForm.Close();
                    ExitEvent.Set();
                    iconForm = null;
                });
            }
        }

        public void CreateIcon(string name)
        {
            iconForm = new Form();
            iconForm.InvokeIfRequired(e =>
            {

                // With 8 pixels of padding on every side, a 100 by 50 image gives a 116 by 66
                // panel, and the form takes that size.
                int Padding = 8;
                ImageSelector infoIcon = new ImageSelector(name);
                infoIcon.SetActiveImage(name);

                infoIcon.BackColor = HMISettings.LIGHT_BLUE;
                infoIcon.Location = new System.Drawing.Point(Padding, Padding);

                BorderPanel borderPanel = new BorderPanel();
                borderPanel.Location = new System.Drawing.Point(0, 0);
                borderPanel.Size = new Size(infoIcon.Width + Padding * 2, infoIcon.Height + Padding * 2);
                borderPanel.BackColor = HMISettings.TRAFFIC_WHITE;

                borderPanel.Controls.Add(infoIcon);

                iconForm.Controls.Clear();

                iconForm.Controls.Add(borderPanel);
                iconForm.Size = borderPanel.Size;
                iconForm.ControlBox = false;
                iconForm.FormBorderStyle = FormBorderStyle.None;
                iconForm.Text = String.Empty;
                iconForm.Location = position;
                // KeyPreview lets the form see key presses before its child controls, so the
                // closing key works whichever control has focus.
                iconForm.KeyPreview = true;

                iconForm.KeyDown += (object o, KeyEventArgs s) =>
                {
                    if (s.KeyCode == closingKey)
                    {
                        iconForm.Close();
                        ExitEvent.Set();
                        iconForm = null;
                    }
                };

                iconForm.Focus();
                iconForm.ShowDialog();
            });
        }
        public class BorderPanel : System.Windows.Forms.Panel
        {
            public BorderPanel()
            {

            }
            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                Graphics graphics = e.Graphics;
                using (Pen p = new Pen(Color.Black))
                {
                    // Draws a one-pixel black frame starting one pixel in from the panel's
                    // top-left corner.
                    graphics.DrawRectangle(p, new Rectangle(1, 1, this.Width - 2, this.Height - 2));
                }

            }
        }
    }
}
