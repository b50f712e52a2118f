/*
 * Lets a tab view pass Save and Update on to its linked tab views, whose overrides do the actual
 * work.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace SuperSverker.hmi.controls.tab {
	public class TabViewUserControl: UserControl {

		public List<TabViewUserControl> LinkedTabViews { get; set; }

		public void SaveLinked() {
			LinkedTabViews.ForEach(x => x.Save());
		}

		public void UpdateLinked() {
			LinkedTabViews.ForEach(x => x.Update());
		}

		public virtual void Save() {
		}

		/// <summary>
		/// Hides Control.Update instead of overriding it.
		/// </summary>
		public new virtual void Update() {
		}

	}
}
