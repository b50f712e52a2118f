/*
 * Extends the TimerSettings panel with an off-delay property field placed at the panel's top
 * right, plus a caption label. InitializePanel runs the base setup and then adds the field and
 * label. It wires the field's focus events to the panel's handler, registers the field in
 * propertylist and sets fonts on every listed property. OnPaint resizes the label on each repaint
 * to fit its measured text.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SuperSverker.hmi;

namespace SuperSverker.hmi.applications
{
    using Languages;




    public class TimerSettings_OnPlusTime : TimerSettings
     {
        Label timedel;


        /// <summary>
        /// Translated once per instance when the panel is constructed.
        /// </summary>
        string DELAY = Translate.T("Off Delay:");
        public TimerSettings_OnPlusTime(Size size)
            : base(size)
        {

        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            propertylist.ElementAt(0);

            var size = e.Graphics.MeasureString(DELAY, timeLabel.Font);
            // The 5-pixel margin on each side of the measured text lets the label fit translations
            // longer than the fixed 75-pixel width set at startup.
            timeLabel.Size = new Size((int)size.Width + 5, (int)size.Height + 5);
            timeLabel.Refresh();
           
        }


        protected override void InitializePanel()
        {
            base.InitializePanel();

            //******P1
         
            var offDelay = new PropertyOffDelay(null, property_width - 47, 0);     
           

            offDelay.PropertyText = DELAY;
            offDelay.OnFocusListener += new FocusChangeHandler(EventListener_PropertyInFocus);
            offDelay.Active = true;
         
            //add time label
            timeLabel = new Label();
            timeLabel.Font = HMISettings.font_text_label;
            timeLabel.Text = offDelay.PropertyText;
            timeLabel.Size = new Size(75, timeLabel.Height);

            Controls.Add(timeLabel);
         
            Controls.Add(offDelay);
            // Sets the position after the field is added, putting its right edge 4 pixels inside
            // the panel; the right anchor keeps that edge aligned when the panel resizes.
            offDelay.Location = new Point(Size.Width - offDelay.Width -4, 0);
            offDelay.Anchor = AnchorStyles.Right;
            offDelay.BringToFront();
            
            propertylist.Add(offDelay);



            // Runs after the off-delay field is added, so it gets the text-field font along with
            // the properties the base panel added.
            foreach (BaseProperty item in propertylist)
            {
                item.Font = HMISettings.font_text_field;
            }
            
        }
        public override void SetPanelActive(bool active)
        {
            base.SetPanelActive(active);
            
        }
               
     } 
 }
