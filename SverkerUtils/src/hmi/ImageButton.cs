/*
 * Loads button images by name from the Images resources; entries that are not images yield null.
 */
using System.Drawing;

namespace SverkerUtils.hmi
{
    public class ImageButton : GardeRix.hmi.ImageButtonBase
    {
        protected override Image GetImage(string name) {
            return Images.ResourceManager.GetObject(name) as Image;
        }
    }
}
