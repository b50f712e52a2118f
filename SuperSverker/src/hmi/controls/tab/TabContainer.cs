using SuperSverker.hmi.controls.buttons;
using System;

namespace SuperSverker.hmi.controls.tab
{
    /// <summary>
    /// Wraps a tab button and raises Select when the operator picks it.
    /// </summary>
    public class TabContainer
    {
        /// <summary>
        /// The 'event' representing the tab selection
        /// </summary>
        public Action<TabContainer> Select;

        /// <summary>
        /// The content of the tab container as a <see cref="TabImageButton"/>
        /// </summary>
        public TabImageButton Content { get; private set; }

        /// <summary>
        /// Initiation of a tab container to be used in the <see cref="TabUserControl"/>
        /// </summary>
        /// <param name="content">The 'content' in form of a <see cref="TabImageButton"/> of the tab container.</param>
        public TabContainer(TabImageButton content)
        {
            Content = content;
            Content.button_event += Content_button_event;
        }

        /// <summary>
        /// Wehenver the 'content' is clicked, the event should be fired as selection towards the tab caintainer.
        /// </summary>
        /// <param name="item"></param>
        void Content_button_event(TabImageButton item)
        {
            // Clicking an already selected tab does nothing, so the view is not rebuilt for a
            // repeat click.
            if (!item.Selected && Select != null)
                Select(this);
        }
    }
}
