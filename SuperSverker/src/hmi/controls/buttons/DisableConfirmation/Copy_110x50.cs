/*
 * A DisableConfirmationButton whose only setting is the bitmap file name handed to its base.
 */
using SuperSverker.hmi.controls.buttons.DisableConfirmation;

namespace SuperSverker.hmi.controls.buttons.DisableConfirmation
{
    public class Copy_110x50 : DisableConfirmationButton
    {
        public Copy_110x50() : base("Copy_Paste_110x50.bmp") 
        {
        }
    }
}
