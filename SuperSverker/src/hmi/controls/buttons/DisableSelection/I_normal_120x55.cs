namespace SuperSverker.hmi.controls.buttons.DisableSelection
{
    /// <summary>
    /// I normal button image
    /// </summary>
    public class I_normal_120x55 : DisableSelectionImageButton
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public I_normal_120x55()
            : base("I-normal_120x55.bmp")
        {

        }
    }
}
