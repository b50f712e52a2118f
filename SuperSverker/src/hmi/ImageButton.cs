/*
 * Loads button pictures by name from the Images resources; a resource that is not an Image yields
 * null.
 */
using System.Drawing;

namespace SuperSverker.hmi
{
	public class ImageButton: ImageButtonBase
	{
		protected override Image GetImage(string name)
		{
			return Images.ResourceManager.GetObject(name) as Image;
		}
	}
}
