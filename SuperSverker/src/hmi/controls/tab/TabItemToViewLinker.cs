/*
 * Pairs a tab button, wrapped in a new TabContainer, with the view it shows. When the container
 * reports a selection, the linker passes itself to its own Select delegate, so the owner learns
 * which pair was chosen.
 */
using System;
using SuperSverker.hmi.controls.buttons;

namespace SuperSverker.hmi.controls.tab 
{
    public class TabItemToViewLinker {
        public Action<TabItemToViewLinker> Select;  // Delegate called from TabContainer

        public TabContainer Tab { get; private set; } // Tab Item button
        public TabViewUserControl View { get; private set; } // Tab View

        public bool Enabled { get; set; }  // If current tab is action tegister = no access
        /// <summary>
        /// Reports a zero size when no view is attached, so callers can size layouts without a null
        /// check.
        /// </summary>
        public System.Drawing.Size ViewSize{ get { return View == null ? new System.Drawing.Size(0, 0) : View.Size; } }
        
        public TabItemToViewLinker(TabImageButton item, TabViewUserControl view) : this(item, view, true) {
        }

        public TabItemToViewLinker(TabImageButton item, TabViewUserControl view, bool enabled) {
            Tab = new TabContainer(item);
            Tab.Select = SelectAction;
            this.View = view;
            this.Enabled = enabled;
        }

        public void SelectAction(TabContainer container) {
            if (Select != null) {
                Select(this);
            }
        }
    }
}
