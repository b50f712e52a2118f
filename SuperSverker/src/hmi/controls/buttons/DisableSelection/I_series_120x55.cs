namespace SuperSverker.hmi.controls.buttons.DisableSelection
{
    /// <summary>
    /// I series button image
    /// </summary>
    public class I_series_120x55 : DisableSelectionImageButton
    {

        /// <summary>
        /// The base receives the bitmap file name, with a hyphen where the class name has an
        /// underscore.
        /// </summary>
        public I_series_120x55()
            : base("I-series_120x55.bmp")
        {

        }

    }

}
