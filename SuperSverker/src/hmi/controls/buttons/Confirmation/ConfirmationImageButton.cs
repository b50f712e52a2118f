using Languages;
using ImageContainer;

#if CF_170
using SuperSverker.Compact_Framework;
#endif


namespace SuperSverker.hmi.controls.buttons.Confirmation
{
    public class Recall_result_110x50 : ConfirmationImageButton
    {
       public Recall_result_110x50() : base("Recall_result_110x50.bmp") { }          
    }

    public class Deselect_all_120x55 : ConfirmationImageButton
    {
        public Deselect_all_120x55() : base("Deselect-all_120x55.bmp") { }          
    }  
}
