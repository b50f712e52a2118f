namespace SuperSverker.hmi.controls.buttons.DisableSelection
{
    /// <summary>
    /// I parallell button image
    /// </summary>
    public class I_parallel_120x55 : DisableSelectionImageButton
    {

        /// <summary>
        /// The base receives the bitmap file name, with a hyphen where the class name has an
        /// underscore.
        /// </summary>
        public I_parallel_120x55()
            : base("I-parallel_120x55.bmp")
        {

        }

    }

}
