/*
 * Groups the seven generator controls, and one setter switches all of them active or inactive
 * together.
 */
using System.Windows.Forms;

namespace SuperSverker.hmi.tools
{
	public partial class GeneratorPanel : UserControl
	{
		public GeneratorPanel()
		{
			InitializeComponent();
		}

		public bool Active
		{
			set
			{
				i1.Active = i2.Active = i3.Active = u1.Active = u2.Active = u3.Active = u4.Active = value;
			}
		}
	}
}
