/*
 * Same lookup as ImageButton: images by name from Images, null for non-image entries.
 */
using System.Drawing;

namespace SverkerUtils.hmi
{
    public class LocImageButton : GardeRix.hmi.ImageButtonBase
    {
        protected override Image GetImage(string name) {
            return Images.ResourceManager.GetObject(name) as Image;
        }
    }
}
