/*
 * Two confirmation buttons that differ only in the bitmap file name each passes to
 * ConfirmationImageButton's constructor, Confirm_120x55.bmp or Confirm_110x50.bmp.
 */
using ImageContainer;
using SuperSverker.hmi.controls.buttons;

namespace SuperSverker.hmi.controls.buttons.Confirmation
{
    public class ConfirmButton : ConfirmationImageButton
    {
        public ConfirmButton() : base("Confirm_120x55.bmp")
        {
        }
    }

    public class Confirm_110x50 : ConfirmationImageButton
    {
        public Confirm_110x50()
            :
            base("Confirm_110x50.bmp")
        {
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Confirm_110x50
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Name = "Confirm_110x50";
            this.ResumeLayout(false);

        }
    }

 }
