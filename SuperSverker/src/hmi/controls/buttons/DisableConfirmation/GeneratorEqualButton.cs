namespace SuperSverker.hmi.controls.buttons.DisableConfirmation
{
    /// <summary>
    /// Summary description for GeneratorEqualButton.
    /// </summary>
    public class GeneratorEqualButton : DisableConfirmationButton
    {
        /// <summary>
        /// Generator equal button drawn with its disabled-confirmation bitmap.
        /// </summary>
        public GeneratorEqualButton():base("Gen-Equal_120x55.bmp")
        {
        }
    }
}
