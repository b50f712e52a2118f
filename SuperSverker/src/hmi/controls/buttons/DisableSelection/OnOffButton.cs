/*
 * Selection-disabling image button, configured only by its bitmap name.
 */
namespace SuperSverker.hmi.controls.buttons.DisableSelection
{
    public class OnOffButton: DisableSelectionImageButton
    {
        public OnOffButton()
            : base("ON-OFF-dis_120x55.bmp")
        {
        }
    }
}
